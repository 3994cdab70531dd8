using Newtonsoft.Json;

namespace Autodesk.AutoCADM.WebServices.Clients.Nitrogen
{
    /// <summary>
    /// A folder of the cloud storage service, as its listings carry it.
    /// </summary>
    public class NitrogenFolder
    {
        /// <summary>
        /// The folder's id.
        /// </summary>
        [JsonProperty(NitrogenMetaKeys.Id)]
        public string Id { get; set; }

        /// <summary>
        /// The folder's name.
        /// </summary>
        [JsonProperty(NitrogenMetaKeys.Name)]
        public string Name { get; set; }

        /// <summary>
        /// The id of the folder that holds this one.
        /// </summary>
        [JsonProperty(NitrogenMetaKeys.ParentId)]
        public string ParentId { get; set; }
    }
}
