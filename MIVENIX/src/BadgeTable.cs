/*
 * Finds the BADGE row for a badge number as read and turns it into a Badge, and finds the read
 * number back from an individual code. Three static flags cache the table layout: encrypted when a
 * NUM_CRP column exists, decimal as read from PARAM_BADGES, and whether an INACTIF column exists.
 * Each flag starts as notDefined and, once set, is not queried again for the rest of the process,
 * so both lookups set the flags they need before relying on them.
 */
using System;
using QUAMERA;
using System.Data;

namespace MIVENIX
{
    public class BadgeTable
    {
        private static QUAMERABool _tableIsCrypted = QUAMERABool.notDefined;
        public static QUAMERABool tableIsCrypted
        {
            get { return BadgeTable._tableIsCrypted; }
        }
        private static QUAMERABool _tableIsDecimal = QUAMERABool.notDefined;
        public static QUAMERABool tableIsDecimal
        {
            get { return BadgeTable._tableIsDecimal; }
        }
        private static QUAMERABool _inactifExists = QUAMERABool.notDefined;
        public static QUAMERABool inactifExists
        {
            get { return BadgeTable._inactifExists; }
            set { BadgeTable._inactifExists = value; }
        }
        /// <summary>
        /// A stored value of 1 gives true and any other value false; a failing query also gives
        /// true.
        /// </summary>
        public static void setTableIsdecimal(DMISQLInterface dataconnection)
        {
            if (tableIsDecimal == QUAMERABool.notDefined)
            {
                try
                {
                    _tableIsDecimal = QUAMERABoolConvert.fromBool(dataconnection.SelectInt("select TABLEBADGE_ISDECIMAL from PARAM_BADGES") == 1);
                }
                catch
                {
                    _tableIsDecimal = QUAMERABool.booltrue;
                }
            }
        }

        /// <summary>
        /// There is no try here, so a failing query reaches the caller and leaves the flag
        /// notDefined, to be queried again on the next call.
        /// </summary>
        public static void setTableIsCrypted(DMISQLInterface dataconnection)
        {
            if (tableIsCrypted == QUAMERABool.notDefined)
                _tableIsCrypted = QUAMERABoolConvert.fromBool(dataconnection.SelectInt(QUAMERAFirebird.fieldExistsInTable_sql("BADGE", "NUM_CRP")) > 0);
        }

        /// <summary>
        /// Returns null when nothing matches, when several active rows match, or on any error
        /// except AccesException, which is rethrown so an inactive badge reaches the caller as
        /// Badge_Inactif.
        /// </summary>
        public static Badge getBadgeNumFromTableBADGE( DMISQLInterface dataconnection, string v_badgeLu)
        {
            try
            {
                if (inactifExists == QUAMERABool.notDefined)
                    inactifExists = QUAMERABoolConvert.fromBool(dataconnection.SelectInt(QUAMERAFirebird.fieldExistsInTable_sql("BADGE", "INACTIF")) > 0);
                Badge b = null;
                setTableIsdecimal(dataconnection);
                bool debut = false;
                string badgeSans0 = "";
                string badgeSans0A = string.Empty;
                // For a value starting with "0A", keeps what follows those two characters with its
                // leading zeros removed: "0A00123456" gives "123456".
                if (v_badgeLu.IndexOf("0A") == 0)
                {
                    string badgeApres0A = v_badgeLu.Substring(2, v_badgeLu.Length - 2);
                    foreach (char c in badgeApres0A)
                    {
                        if (c != '0') debut = true;
                        if (debut) badgeSans0A += c.ToString();
                    }
                }
                debut = false;
                // Strips leading zeros from the whole value: "000123456" gives "123456", a value
                // of only zeros gives an empty string, and "0A00123456" gives "A00123456" because
                // the 'A' stops the stripping.
                foreach (char c in v_badgeLu)
                {
                    if (c != '0') debut = true;
                    if (debut) badgeSans0 += c.ToString();
                }
                string sql;
                setTableIsCrypted(dataconnection);
                
                sql = "select * from BADGE ";
                DataTable dt = null;
                // Encrypted table: LU_CRP must equal the encrypted stripped value or the encrypted
                // raw value; no partial matching follows in this branch.
                if (tableIsCrypted == QUAMERABool.booltrue)
                {
                    sql += " where (LU_CRP = "
                          + QUAMERAFirebird.quotedStr(CryptageTableBadge.crypt(badgeSans0))
                          + " or LU_CRP = "
                          + QUAMERAFirebird.quotedStr(CryptageTableBadge.crypt(v_badgeLu))
                          + ")";            
                         
                    
                    dt = dataconnection.Select(sql);

                }
                else
                {
                    string s = " BADGE_NUM = " + QUAMERAFirebird.quotedStr(v_badgeLu);
                    // Stripped variants join the query only when at least 6 characters remain, so
                    // a read such as "0012" is matched only exactly as read.
                    if (badgeSans0.Length >= 6)
                        s = s + " or BADGE_NUM = " + QUAMERAFirebird.quotedStr(badgeSans0);
                    if (badgeSans0A.Length >= 6)
                        s = s + " or BADGE_NUM = " + QUAMERAFirebird.quotedStr(badgeSans0A);
                    dt = dataconnection.Select(sql + " where (" + s + ")");                  
                    if (dt.Rows.Count == 0)
                    {
                        // With modulo checking off, the last digit counts as a check digit:
                        // "0012345678" keeps its last 8 characters "12345678", drops one to get
                        // "1234567" and adds BADGE_NUM like "%1234567_". Conditions accumulate, so
                        // each retry still includes the earlier exact matches.
                        if (!Badge.badgeParams.controler_modulo)
                        {
                            //le dernier chiffre est le modulo
                            string badgeSansModulo = v_badgeLu;
                            if (v_badgeLu.Length > 8)
                                badgeSansModulo = v_badgeLu.Substring(v_badgeLu.Length - 8, 8);
                            badgeSansModulo = badgeSansModulo.Substring(0, badgeSansModulo.Length - 1);
                            s = s + " or BADGE_NUM like " + QUAMERAFirebird.quotedStr("%" + badgeSansModulo + "_");
                            dt = dataconnection.Select(sql + " where (" + s + ")");                  
                        }
                        // Last resort, only for reads longer than 5 characters: any BADGE_NUM that
                        // contains the raw value.
                        if (dt.Rows.Count == 0)
                            if (v_badgeLu.Length > 5)
                            {
                                s = s + " or BADGE_NUM like " + QUAMERAFirebird.quotedStr("%" + v_badgeLu + "%");
                                dt = dataconnection.Select(sql + " where (" + s + ")");
                            }
                    }
                }
                


                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow r;
                    // With several matches, only rows with INACTIF 0 or null count, and when all
                    // are inactive the first one is reported as inactive; without an INACTIF
                    // column, any duplicate means no badge.
                    if (dt.Rows.Count > 1)
                    {
                        if (inactifExists == QUAMERABool.booltrue)
                        {
                            DataRow[] rows = dt.Select(" (INACTIF = 0 or INACTIF is null) ");
                            if (rows.Length > 1)
                            {
                                QUAMERAConsole.WriteLine("Info : Plusieurs badges ds table BADGES - Badge lu " + v_badgeLu + " - sql : " + sql);
                                return null;
                            }
                            else r = rows.Length == 1 ? rows[0] : dt.Rows[0];
                        }
                        else
                        {
                            QUAMERAConsole.WriteLine("Info : Plusieurs badges ds table BADGES - Badge lu " + v_badgeLu + " - sql : " + sql);
                            return null;
                        }
                    }
                    else
                        r = dt.Rows[0];
                    // When the matching columns are null, the badge keeps code 0, a client passage
                    // and a client badge type.
                    int codeArticle = 0;
                    BadgeFonction fonction = BadgeFonction.FB_PassageClient ;
                    BadgeType type = BadgeType.BadgeClient;
                    // Checked only when the INACTIF column exists.
                    if ((inactifExists == QUAMERABool.booltrue) && QUAMERADataRow.getbool(r, "INACTIF"))
                    {
                        QUAMERAConsole.WriteLine("Badge lu inactif : " + v_badgeLu);
                        throw new AccesException(codeAcces.Badge_Inactif);
                    }

                    // An empty NUM_CRP leaves code 0; a decrypted value that is not an integer
                    // throws here and the method returns null.
                    if (tableIsCrypted == QUAMERABool.booltrue)
                    {
                        string crp = QUAMERADataRow.getString(r, "NUM_CRP");
                        if (crp != string.Empty)
                            codeArticle = System.Int32.Parse(CryptageTableBadge.decrypt(crp));
                    }
                    else if (!(r["BADGE"] == System.DBNull.Value))
                        codeArticle = (int)r["BADGE"];
                   
                    // Stored integers are cast directly, so they must match the enum numbers.
                    if (!(r["FONCTION_BADGES_TECH"] == System.DBNull.Value))
                        fonction = (BadgeFonction)((int)r["FONCTION_BADGES_TECH"]);
                    if (!(r["TYPE_BADGE"] == System.DBNull.Value))
                        type = (BadgeType)((int)r["TYPE_BADGE"]);
                    b = new Badge(v_badgeLu, codeArticle, fonction, type);
                    b.individuTableBadge = QUAMERADataRow.getInt_CheckExists( r, "individu");
                }

                return b;
            }
            catch (AccesException)
            {
                throw;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// In a plain table, returns BADGE_NUM of the row whose BADGE equals the code; in an
        /// encrypted table, encrypts the code, matches it against NUM_CRP and decrypts that row's
        /// LU_CRP.
        /// </summary>
        public static string getBadgeLuFromBadgeIndiv(DMISQLInterface dataconnection, int badgeIndividu)
        {
            setTableIsCrypted(dataconnection);
            setTableIsdecimal(dataconnection);
            if (tableIsCrypted == QUAMERABool.boolfalse)
                return dataconnection.SelectString("select BADGE_NUM from BADGE where BADGE = " + badgeIndividu.ToString());
            else
            {
                string c = CryptageTableBadge.crypt(badgeIndividu.ToString());
                string lu_crypte = dataconnection.SelectString("select LU_CRP from BADGE where NUM_CRP = " + QUAMERAFirebird.ToSQLString(c));
                return CryptageTableBadge.decrypt(lu_crypte);                
            }
        }
    }
}
