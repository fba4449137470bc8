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
        clicked
    }
}
