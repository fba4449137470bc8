using System;

namespace AnyThinkAds.ThirdParty.LitJson
{
    /// <summary>
    /// Stops fields and properties from being encoded or decoded on demand.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonIgnore : Attribute
    {
        public JsonIgnoreWhen Usage { get; private set; }

        /// <summary>
        /// By default the member is skipped both ways. Pass only Serializing or only Deserializing
        /// to skip one direction.
        /// </summary>
        public JsonIgnore() { Usage = JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing; }
        public JsonIgnore(JsonIgnoreWhen usage) { this.Usage = usage; }
    }
}
