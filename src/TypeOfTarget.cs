/*
 * Three target kinds: none, a fixed place, or a moving one.
 */
namespace Autodrive
{
    internal enum TypeOfTarget
    {
        None,
        StaticTarget,
        MovingTarget
    }
}
