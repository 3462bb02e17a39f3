/*
 * Up is 0 and the default, and Down is 1, by declaration order.
 */
namespace Commons
{
    public enum MoveDirection
    {
        Up,
        Down
    }
}
