/*
 * Pairs a site code with a badge number as two plain integers.
 */
namespace MIVENIX
{
    public struct BadgeNumSite
    {
        public int codesite;
        public int badgeNum;
    }
}
