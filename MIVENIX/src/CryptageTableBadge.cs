using System;
using System.Text;

namespace MIVENIX
{
    /// <summary>
    /// Codage des colonnes NUM_CRP et LU_CRP de la table BADGE : decrypt(crypt(x)) redonne x.
    /// </summary>
    public class CryptageTableBadge
    {
        public static string crypt(string val)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(val));
        }

        public static string decrypt(string val)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(val));
        }
    }
}
