using Newtonsoft.Json;

namespace Autodesk.AutoCADM.WebServices.Clients.Nitrogen
{
    /// <summary>
    /// A file of the cloud storage service, as its listings carry it.
    /// </summary>
    public class NitrogenFile
    {
        /// <summary>
        /// The file's id.
        /// </summary>
        [JsonProperty(NitrogenMetaKeys.Id)]
        public string Id { get; set; }

        /// <summary>
        /// The file's name.
        /// </summary>
        [JsonProperty(NitrogenMetaKeys.Name)]
        public string Name { get; set; }

        /// <summary>
        /// The id of the folder that holds the file.
        /// </summary>
        [JsonProperty(NitrogenMetaKeys.ParentId)]
        public string ParentId { get; set; }

        /// <summary>
        /// The file's size in bytes.
        /// </summary>
        [JsonProperty(NitrogenMetaKeys.FileSize)]
        public long FileSize { get; set; }

        /// <summary>
        /// When the file was last written, as the service gives it.
        /// </summary>
        [JsonProperty(NitrogenMetaKeys.ModifiedTime)]
        public string ModifiedTime { get; set; }
    }
}
