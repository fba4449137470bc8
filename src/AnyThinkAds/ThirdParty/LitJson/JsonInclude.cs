using System;

namespace AnyThinkAds.ThirdParty.LitJson
{
    /// <summary>
    /// Used to include a field or a property in json serialisation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonInclude : Attribute
    {
    }
}
