/*
 * Enumerates animation phases, play and time modes, and layout element parameters.
 */
namespace UIAnimatorCore 
{
    public enum AnimSetupType {
        Intro,
        Loop,
        Outro
    }

    public enum AnimationPlayMode{
        OPTIMAL,
        CONTINUOUS
    }

    /// <summary>
    /// GAME_TIME has value 0, so it is the default.
    /// </summary>
    public enum PlayTimeMode{
        GAME_TIME,
        REAL_TIME
    }

    public enum LayoutElementParam
    {
        MIN, PREFFERED, FLEXIBLE
    }
}
