using System;
using QUAMERA;

namespace MIVENIX
{
    /// <summary>
    /// Contrôle d'un badge lu : d'abord dans la table BADGE si demandé, sinon selon le modèle chargé.
    /// </summary>
    public class BadgeControl
    {
        /// <summary>
        /// Un badge inactif de la table BADGE lève AccesException (Badge_Inactif).
        /// </summary>
        public static Badge getBadge(string badgeLu, bool withTableBadge, DMISQLInterface dataConnection)
        {
            if (withTableBadge)
            {
                Badge badge = BadgeTable.getBadgeNumFromTableBADGE(dataConnection, badgeLu);
                if (badge != null)
                    return badge;
            }
            return new Badge(badgeLu, Badge.badgeParams.modelebadge);
        }
    }
}
