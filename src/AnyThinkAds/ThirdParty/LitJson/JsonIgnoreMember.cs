using System;
using System.Collections.Generic;

namespace AnyThinkAds.ThirdParty.LitJson
{
    /// <summary>
    /// Used to skip fields by their name
    /// Can be used on classes and structs
    /// </summary>
    [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class, AllowMultiple = true)]
    public class JsonIgnoreMember : Attribute
    {
        public HashSet<String> Members { get; private set; }

        /// <summary>
        /// The params array is treated as a collection, so both constructors share one body.
        /// Duplicate names collapse in the HashSet, and a null collection throws.
        /// </summary>
        public JsonIgnoreMember(params String[] members) : this((ICollection<String>)members) { }

        public JsonIgnoreMember(ICollection<String> members)
        {
            this.Members = new HashSet<string>(members);
        }
    }
}
