/*
 * Touch panel hardware kinds, with unknown at zero.
 */
namespace MIVENIX
{
    public enum ModeleTouchPanel
    {
        unknown = 0,
        IOVU = 1,
        chipsee = 2,
        PCWindows = 3
    }
}
