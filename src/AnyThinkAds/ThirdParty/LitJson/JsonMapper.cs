/*
 * Factory delegates and JsonIgnoreWhen flags; Serializing | Deserializing (3) ignores both ways.
 */
using System;

namespace AnyThinkAds.ThirdParty.LitJson
{
    internal delegate Object FactoryFunc();

    public delegate T FactoryFunc<T>();

    [Flags]
    public enum JsonIgnoreWhen
    {
        Never = 0,
        Serializing = 1,
        Deserializing = 2
    }
}
