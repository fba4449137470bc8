/*
 * Lists four move directions, numbered 0 to 3 starting from Up.
 */
namespace EvlaLio.SubGames.Sub2048
{
    public enum MoveDirection
    {
        Up,
        Down,
        Left,
        Right
    }
}
