using System;

namespace AnyThinkAds.ThirdParty.LitJson
{
    /// <summary>
    /// Property to give Fields or Properties an alias to use when serialising and deserialising json
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonAlias : Attribute
    {
        /// <summary>
        /// Fixed at construction because the setters are private. AcceptOriginal defaults to false
        /// when omitted.
        /// </summary>
        public String Alias { get; private set; }
        public Boolean AcceptOriginal { get; private set; }

        public JsonAlias(String aliasName, Boolean acceptOriginalName = false)
        {
            Alias = aliasName;
            AcceptOriginal = acceptOriginalName;
        }
    }
}
