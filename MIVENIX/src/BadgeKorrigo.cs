namespace MIVENIX
{
    public class BadgeKorrigo
    {
        public BadgeKorrigo()
        {
                
        }

        /// <summary>
        /// Returns 0 for any value that does not match the expected serial prefix or that fails hex
        /// parsing.
        /// </summary>
        public static int getBadgeKorrigoIDCapt(string badgelu)
        {
            try
            {
                string serial = badgelu.Substring(0, 11);
                if (serial != "02 00 00 05")
                    return 0;

                // The two bytes after the prefix, e.g. "02 00 00 05 12 34" gives 0x1234.
                return QUAMERA.QUAMERAConvert.HexToDec(badgelu.Substring(12, 5).Replace(" ", ""));
            }
            catch { return 0; }
        }

        /// <summary>
        /// Indique si le badge est un badge Korrigo (tous les badges sont acceptés)
        /// </summary>
        public static bool isBadgeKorrigo(string val)
        {
            return true;
        }

    }
}
