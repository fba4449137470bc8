/*
 * Names four swipe directions; SwipeLeft, value 0, is the default.
 */
namespace EvlaLio.Plugins
{
    public enum GestureType
    {
        SwipeLeft,
        SwipeRight,
        SwipeUp,
        SwipeDown
    }
}
