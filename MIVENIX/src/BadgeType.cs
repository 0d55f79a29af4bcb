/*
 * Badge categories; BadgeTable casts integers from the TYPE_BADGE column to these values.
 */
namespace MIVENIX
{
    public enum BadgeType
    {
        BadgeClient = 0,
        BadgeJetable = 1,
        BadgeTechnique = 2,
        BadgeOubli = 3,
        NoBadge = 4
    }
}
