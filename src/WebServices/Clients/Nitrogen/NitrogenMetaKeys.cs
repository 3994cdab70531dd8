/*
 * String constants for metadata keys that all share the "x-ads-" prefix, such as id, name, parent,
 * owner, timestamps, hash, access list, version, file size and MIME type. MetaKeyPrefix holds that
 * prefix on its own, so callers can match any key of this family.
 */
namespace Autodesk.AutoCADM.WebServices.Clients.Nitrogen
{
    public static class NitrogenMetaKeys
    {
        public const string Id = "x-ads-id";
        public const string Name = "x-ads-name";
        public const string ParentId = "x-ads-parentid";
        public const string ServiceId = "x-ads-service-id";
        public const string OwnerId = "x-ads-ownerid";
        public const string OwnerName = "x-ads-ownername";
        public const string CreatedTime = "x-ads-createdtime";
        public const string ModifiedTime = "x-ads-modifiedtime";
        public const string Hash = "x-ads-hash";
        public const string AclAllow = "x-ads-acl-allow";
        public const string Version = "x-ads-version";
        public const string FileSize = "x-ads-filesize";
        public const string MimeType = "x-ads-mimetype";
        public const string MetaKeyPrefix = "x-ads-";
    }
}
