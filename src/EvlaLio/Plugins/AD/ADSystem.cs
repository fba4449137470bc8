namespace EvlaLio.Plugins.AD
{
    /// <summary>
    /// Ordinals follow declaration order; adding kinds anywhere but the end changes stored or
    /// mapped integer values.
    /// </summary>
    public enum ADType
    {
        Reward,
        Interstitial,
        Video,
        Banner,
        Native,
        Splash
    }

    public enum PlayADResultType
    {
        failure,
        successed,
        clicked,
        Unknow,
        Success = successed
    }

    /// <summary>
    /// Values for ADRequest.channel; Any is the default ad 0.
    /// </summary>
    public static class ADChannelType
    {
        public const int Any = 0;
    }
}
