using System;

namespace MIVENIX
{
    /// <summary>
    /// Construit les infos d'un badge lu ou généré par le système
    /// </summary>
    public class Badge : BadgeBase
    {
        /// <summary>
        /// Shared by every Badge. When null, site filtering, site-0 rejection, crypted-only rules
        /// and modulo checks are all skipped.
        /// </summary>
        public static BadgeParams badgeParams;

        /// <summary>
        /// utilisé uniquement pour retrouver le badge dans la BD lorsque le badge entré n'est pas connu dans la table des badges connus
        /// </summary>
        public int individuTableBadge = 0;


        #region constructeurs
        /// <summary>
        /// Construit un badge sans affecter des infos liés à la valeur du badge (ie WTF0123...)
        /// </summary>
        public Badge()
        {
            _Type = BadgeType.BadgeClient;
            _Fonction = BadgeFonction.FB_PassageClient;
            _site = 0;
        }
        public Badge(string badgeLu, bool isNum) //constructeur badge proximité
        {
            checkbadge(badgeLu, isNum);
        }
        public Badge(string badgeLu)
        {
            checkbadge(badgeLu, false);
        }
        public Badge(string v_badgeLu, ModeleBadge modelbadge) //constructeur badge proximité avec un modèle particulier (SYTEL par exemple)
        {
            checkbadge(v_badgeLu, false, modelbadge);
        }
        public Badge(string v_badgeLu, bool isNum, ModeleBadge modelbadge) //constructeur badge proximité
        {
            checkbadge(v_badgeLu, isNum, modelbadge);
        }

        public Badge(string v_badgeLu, int v_num, BadgeFonction v_Fonction, BadgeType v_Type)
            : base(v_badgeLu, v_num, v_Fonction, v_Type) { }

        private void checkbadge(string badgeLu, bool isNum)
        {
            _BadgeLu = badgeLu;
            if (isNum)
                setBadgeAsBadgeNum(badgeLu);
            else
            {
                // A proximity read starting with "?A" is first tried as a SYTEL badge. If it is
                // one, num and site are already set.
                if (isBadgeSYTEL_On_STIDProx125())
                    return;

                // The second character 'A' marks a proximity read, which is converted to the QUAMERA
                // numeric form before checking.
                if (badgeLu.Length > 2 && badgeLu[1] == 'A')
                {
                    badgeLu = proxToQUAMERA(badgeLu);
                    checkbadge(badgeLu, isNum, true);
                }
                else
                    checkbadge(badgeLu, isNum, false);
            }
        }

        private void checkbadge(string badgeLu, bool isNum, bool isProx)
        {
            try
            {
                _BadgeLu = badgeLu;
                if (isNum)
                    setBadgeAsBadgeNum(badgeLu);
                else
                {
                    if (isBadgeSYTEL_On_STIDProx125())
                        return;

                    if (badgeLu.Length > 2 && badgeLu[1] == 'A')
                    {
                        isProx = true;
                        badgeLu = proxToQUAMERA(badgeLu);
                    }

                    bool haveParams = badgeParams != null;
                    bool decrypted = _IsCrypted;
                    // A plain value whose site is not accepted is retried decrypted. If that also
                    // fails, the read is rejected.
                    if (!ValidSiteID(badgeLu))
                    {
                        _BadgeDecrypt = Cryptage.Decrypte(badgeLu);
                        decrypted = true;
                        if (!ValidSiteID(_BadgeDecrypt))
                            throw new AccesException(codeAcces.Badge_Invalide, "Code site invalide");
                    }

                    GetBadgeTypeFonction();
                    // An unknown Fonction or NoBadge means the number fell outside every known range.
                    if (_Fonction == BadgeFonction.FB_Inconnue || _Type == BadgeType.NoBadge)
                        throw new AccesException(codeAcces.Badge_Invalide);

                    // Site 0 is allowed for technical badges even when autoriser_site_0 is off.
                    if (haveParams && !badgeParams.autoriser_site_0 && _Type != BadgeType.BadgeTechnique && _site == 0)
                        throw new AccesException(codeAcces.Badge_Invalide, "Site 0 non accepté");

                    // Crypted-only rules apply just to client badges read in clear form.
                    if (!decrypted && haveParams && _Type == BadgeType.BadgeClient)
                    {
                        if (!isProx && badgeParams.codeBarreCrypted_only)
                            throw new AccesException(codeAcces.Badge_Invalide, "Badge code barre client non crypté interdit");
                        if (isProx && badgeParams.proxCrypted_only)
                            throw new AccesException(codeAcces.Badge_Invalide, "Badge de prox client non crypté interdit");
                    }

                    // The modulo is checked on the decrypted value when there is one. Proximity
                    // reads are never modulo-checked.
                    if (haveParams && badgeParams.controler_modulo && !isProx)
                    {
                        string badgeToCheck = badgeLu;
                        if (_BadgeDecrypt != string.Empty)
                            badgeToCheck = _BadgeDecrypt;
                        if (!checkModuloQUAMERA(badgeToCheck))
                            throw new AccesException(codeAcces.Badge_Invalide, "Modulo incorrect");
                    }
                }
            }
            catch (Exception)
            {
                // Any failure on the standard force-refuse value still produces a technical
                // force-refuse badge, so it works whatever the site and rules.
                if (badgeLu == BADGE_forcerRefus_std)
                {
                    _Fonction = BadgeFonction.FB_ForcerRefus;
                    _Type = BadgeType.BadgeTechnique;
                }
                else
                    throw;
            }
        }

        public void checkbadge(string v_badgeLu, bool isNum, ModeleBadge modelbadge)
        {
            if (isNum)
            {
                setBadgeAsBadgeNum(v_badgeLu);
                return;
            }

            switch (modelbadge)
            {
                case ModeleBadge.ModeleUnknown:
                    checkbadge(v_badgeLu, false);
                    break;
                case ModeleBadge.ModeleSTID_CarteJeuneMidiPyr:
                    setBadgeMidiPyrenees(v_badgeLu);
                    break;
                case ModeleBadge.ModeleSTID_LorraineMultipass:
                    setBadgeLorraineMultipass(v_badgeLu);
                    break;
                case ModeleBadge.ModeleSYTEL:
                    if (!isBadgeSYTEL_On_STIDProx125())
                        checkbadge(v_badgeLu, false);
                    break;
                case ModeleBadge.ModeleCodeBarreQUAMERA:
                case ModeleBadge.ModeleCodeBarreQUAMERA12:
                    // With no site list, the value is decrypted up front and marked crypted. The
                    // inner check then sees the decrypted form and does not decrypt again.
                    if (badgeParams == null || badgeParams.sitesID == null || badgeParams.sitesID.Length == 0)
                    {
                        _IsCrypted = true;
                        checkbadge(Cryptage.Decrypte(v_badgeLu), false);
                    }
                    else
                        checkbadge(v_badgeLu, false);
                    break;
                case ModeleBadge.ModeleProxQUAMERA:
                    checkbadge(v_badgeLu, false, true);
                    break;
                case ModeleBadge.ModeleCRIC:
                    setBadgeCRIC(v_badgeLu);
                    break;
                case ModeleBadge.ModeleCartePuce:
                case ModeleBadge.ModeleHandKey:
                case ModeleBadge.ModeleDCN:
                case ModeleBadge.ModeleProxLattes:
                case ModeleBadge.ModeleCodeBarreQUAMERA10:
                case ModeleBadge.ModeleARD:
                case ModeleBadge.ModeleSTID_MyFare:
                default:
                    checkbadge(v_badgeLu, false);
                    break;
            }
        }

        /// <summary>
        /// Purely numeric entry: the whole string becomes the number, with site 0 and a client
        /// pass.
        /// </summary>
        private void setBadgeAsBadgeNum(string badgeLu)
        {
            _Fonction = BadgeFonction.FB_PassageClient;
            _Type = BadgeType.BadgeClient;
            _BadgeDecrypt = badgeLu;
            _IsCrypted = false;
            _site = 0;
            try
            {
                // Null, non-numeric or out-of-range int input all end as Badge_Invalide. Null gets
                // its own message.
                _num = int.Parse(badgeLu);
            }
            catch
            {
                if (badgeLu != null)
                    throw new AccesException(codeAcces.Badge_Invalide, "badge : " + badgeLu);
                throw new AccesException(codeAcces.Badge_Invalide, "pas de badge");
            }
        }

        /// <summary>
        /// Construction d'un badge d'oubli de ticket
        /// </summary>
        /// <param name="v_badgelu"></param>
        /// <returns></returns>
        public static Badge newBadgeOubliTicket(string v_badgelu)
        {
            Badge b = new Badge();
            b._BadgeLu = v_badgelu;
            b.Fonction = BadgeFonction.FB_PassageClient;
            b.Type = BadgeType.BadgeOubli;
            return b;
        }

        /// <summary>
        /// Length 10: 5-digit site then 4-digit number. Length 12: 5-digit site then 6-digit
        /// number. The last character (modulo) is ignored. Example: "000010123457" gives site 1,
        /// num 12345. Sets _site and _num as a side effect.
        /// </summary>
        private bool ValidSiteID(string val)
        {
            string siteID, badgeID;
            if (val.Length == 10)
            {
                siteID = val.Substring(0, 5);
                badgeID = val.Substring(5, 4);
            }
            else if (val.Length == 12)
            {
                siteID = val.Substring(0, 5);
                badgeID = val.Substring(5, 6);
            }
            else throw new AccesException(codeAcces.Badge_Invalide);

            try
            {
                _site = int.Parse(siteID);
                _num = int.Parse(badgeID);
            }
            catch 
            { 
                throw new AccesException(codeAcces.Badge_Invalide); 
            }

            bool found = false;
            // Site 0, no parameters, or an empty site list all accept the site without filtering.
            if (_site == 0)
                return true;

            else if (badgeParams == null)
                return true;

            else if (badgeParams.sitesID == null || badgeParams.sitesID.Length == 0)
                return true;			// on ne filtre pas le site !!!

            else
            {
                for (int i = 0; i < badgeParams.sitesID.Length; i++)
                {
                    if (badgeParams.sitesID[i] == _site)
                        found = true;
                }
                return found;
            }
        }
        void GetBadgeTypeFonction()
        {
            _Type = BadgeType.NoBadge;
            _Fonction = BadgeFonction.FB_PassageClient;

            // A 4-digit number from a 10-character badge always lands in the client range.
            if (num >= 0 && num <= 899999)								// 00xxxx ... 89xxxx
                _Type = BadgeType.BadgeClient;

            else if (num >= 900000 && num <= 999899)						// 90xxxx ... 99xxxx
            {
                _Type = BadgeType.BadgeJetable;
                // Disposable badges are renumbered from 0. Example: 950123 becomes 50123.
                _num -= 900000;
            }
            else if (num >= 999900 && num <= 999989)						// 99xxFF ... 99xxFF
                SetFonctionBadgeTech(num - 999900);

            else if (num >= 999990 && num <= 999999)						// 9999FF ... 9999FF
                SetFonctionBadgeTech(num - 999990);

            else
                _Fonction = BadgeFonction.FB_Inconnue;
        }

        /// <summary>
        /// Ajoute le modulo à un badge
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static string AddModuloQUAMERA(string num)
        {
            return num + getModuloQUAMERA(num).ToString();
        }

        /// <summary>
        /// récupère le module sans concaténation
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static int getModuloQUAMERA(string num)
        {
            // Digit at index i (counted from the left) is weighted 2 when i is odd and 1 when i is
            // even. A two-digit product adds its digits, e.g. 7*2=14 counts 5. Example: "12345"
            // sums 1+4+3+8+5=21, so the check digit is (10-1)%10=9.
            int checkSum = 0;
            int tempMod = 0;
            for (int i = (num.Length - 1); i >= 0; i--)
            {
                string data = num[i].ToString();
                // Throws FormatException on any non-digit character.
                tempMod = (int.Parse(data) * (((i + 2) % 2) + 1));
                checkSum += tempMod % 10 + tempMod / 10;
            }

            checkSum = (10 - checkSum % 10) % 10;
            return checkSum;
        }

        /// <summary>
        /// vérifie le modulo du discriminant quamera
        /// </summary>
        /// <param name="badgeWithModulo"></param>
        /// <returns></returns>
        public static bool checkModuloQUAMERA(string badgeWithModulo)
        {
            // The last character is taken as the check digit. An empty string throws.
            string badgeWithouMod = badgeWithModulo.Substring(0, badgeWithModulo.Length - 1);
            return AddModuloQUAMERA(badgeWithouMod) == badgeWithModulo;
        }

        /// <summary>
        /// Retourne le badge prox : code site modulo 500 (omis pour le site 0), badge sur 4 chiffres puis modulo
        /// </summary>
        /// <param name="site"></param>
        /// <param name="badgeIndividu"></param>
        /// <returns></returns>
        public static string getBadgeProxQUAMERA(int site, int badgeIndividu)
        {
            // The check digit covers the full site, while only site%500 is printed. Example: site
            // 1234, badge 56 gives the modulo of "12340056", which is 6, and the result
            // "23400566".
            int siteTmp = site % 500;

            int mod = getModuloQUAMERA(site.ToString() + badgeIndividu.ToString().PadLeft(4, '0'));
            string ret = "";

            if (site != 0)
                ret = siteTmp.ToString();

            ret += badgeIndividu.ToString().PadLeft(4, '0') + mod.ToString();

            return ret;
        }

        void SetFonctionBadgeTech(int vnum)
        {
            _Type = BadgeType.BadgeTechnique;
            _Fonction = GetDefaultFonction(vnum);
        }
        static BadgeFonction GetDefaultFonction(int vNum)
        {
            switch (vNum)
            {
                case 0: return BadgeFonction.FB_LaisserPasser;
                case 1: return BadgeFonction.FB_Compteur;
                case 2: return BadgeFonction.FB_ForcerRefus;
                case 3: return BadgeFonction.FB_CleControleAcces;
                case 4: return BadgeFonction.FB_CleControleDebit;
                case 5: return BadgeFonction.FB_CleControleReservation;
                case 6: return BadgeFonction.FB_EssaiOuverture;
                case 7: return BadgeFonction.FB_AccesContinue;
                default: return BadgeFonction.FB_Inconnue;
            }
        }
        /// <summary>
        /// Unknown functions map to 0, the same code as LaisserPasser.
        /// </summary>
        static int getNumBadgeTech(BadgeFonction fonction)
        {
            switch (fonction)
            {
                case BadgeFonction.FB_LaisserPasser: return 0;
                case BadgeFonction.FB_Compteur: return 1;
                case BadgeFonction.FB_ForcerRefus: return 2;
                case BadgeFonction.FB_CleControleAcces: return 3;
                case BadgeFonction.FB_CleControleDebit: return 4;
                case BadgeFonction.FB_CleControleReservation: return 5;
                case BadgeFonction.FB_EssaiOuverture: return 6;
                case BadgeFonction.FB_AccesContinue: return 7;
                default: return 0;
            }
        }

        /// <summary>
        /// Renvoi le badge FORCER REFUS (99999 0001). Cette méthode créée le badge à partir de 
        /// l'ID en dynamique. il est donc obsolète de réutiliser ce badge de la BD et de calculer le modulo.
        /// On le "crée de toute pièce"
        /// </summary>
        /// <returns></returns>
        public static string GetBadgeForcerRefusOK()
        {
            // "0000099999" + code is 11 digits, so with its modulo it is the 12-character form:
            // site 0, number 99999x, then the check digit.
            string numBadge = "0000099999" + getNumBadgeTech(BadgeFonction.FB_ForcerRefus).ToString();
            return AddModuloQUAMERA(numBadge);
        }

        /// <summary>
        /// Renvoi le badge LAISSER PASSER (99999 0000). Cette méthode créée le badge à partir de 
        /// l'ID en dynamique. il est donc obsolète de réutiliser ce badge de la BD et de calculer le modulo.
        /// On le "crée de toute pièce"
        /// </summary>
        /// <returns></returns>
        public static string GetBadgeLaisserPasserOK()
        {
            string numBadge = "0000099999" + getNumBadgeTech(BadgeFonction.FB_LaisserPasser).ToString();
            return AddModuloQUAMERA(numBadge);
        }

        public static string proxToQUAMERA(string value)
        {
            string ret = "";
            try
            {
                // Reads shorter than 5 characters, and any read that throws during slicing, are
                // returned unchanged.
                if (value.Length < 5)
                    ret = value;
                else if (badgeParams != null && badgeParams.prox_badge_5_chiffres)
                {
                    // 5-digit mode keeps everything after the 4th character, left-padded to 12.
                    // Example: "0A123456" gives "000000003456".
                    ret = value.Substring(4).PadLeft(12, '0');
                }
                else
                {
                    char c5 = '5';
                    // Default mode builds a 12-character QUAMERA form. Example: "0A1235678" gives
                    // "005030005678". The site digit becomes '0' instead of '5' when characters
                    // 3-4 are "00".
                    if (value.Substring(3, 2) == "00")
                        c5 = '0';

                    if (value.Substring(5, 2) == "99")
                        ret = "00" + c5 + "0" + value[4] + "99" + value.Substring(5);
                    else
                        ret = "00" + c5 + "0" + value[4] + "00" + value.Substring(5);
                }
            }
            catch { ret = value; }
            return ret;
        }
        /// <summary>
        /// Gère le badge SYTEL_on_STIDProx125 (par ex 22 CF D53C 23 00 A 08 39 71 06 01 01 00 00 00 00)
        /// </summary>
        /// <param name="badgeLu"></param>
        /// <returns></returns>
        public static BadgeNumSite badgeNumFromBadgeSytel_readOnProxSTID125Khz(string badgeLu)
        {
            // on garde les 8 derniers digits décimaux
            long longVal = QUAMERA.QUAMERAConvert.HexToDec64(badgeLu);
            // Keeps the last 8 decimal digits: 3 for site and 5 for number. Example: ...12345678
            // gives site 123, badge 45678.
            longVal = longVal % (long)Math.Pow(10, 8);
            return new BadgeNumSite()
            {
                // on récupère les 5 derniers digits : numéro du badge
                badgeNum = (int)(longVal % (long)Math.Pow(10, 5)),
                // on récupère les premiers digits : code site
                codesite = (int)(longVal / (long)Math.Pow(10, 5))
            };
        }

        /// <summary>
        /// Détermine si le badge traité est un badge SYTEL lu sur un lecteur prox STID 125 kHz
        /// </summary>
        /// <returns></returns>
        private bool isBadgeSYTEL_On_STIDProx125()
        {
            bool isBadgeSytel = false;
            if (_BadgeLu.Length > 2 && _BadgeLu[1] == 'A')
            {
                if (badgeParams != null && badgeParams.haveBadgeSytel)
                {
                    try
                    {
                        //22 CF D53C 23 00 A 08 39 71 06 01 01 00 00 00 00
                        BadgeNumSite badgeNumSite = badgeNumFromBadgeSytel_readOnProxSTID125Khz(_BadgeLu);
                        // A zero badge number is never treated as SYTEL, so the normal checks run
                        // instead.
                        if (badgeNumSite.badgeNum == 0) return false;

                        // on regarde si ce badge correspond à un range défini
                        ModeleBadge modeBadge = badgeParams.getModeleBadgeFromRange(badgeNumSite.badgeNum);

                        // il doit être défini comme Sytel ou renvoyer ModeleUnknown (dans ecs en général) si pas de range et badgeparam.modefbadge Sytel
                        if (modeBadge == ModeleBadge.ModeleSYTEL || ((modeBadge == ModeleBadge.ModeleUnknown) && badgeParams.modelebadge == ModeleBadge.ModeleSYTEL))
                        {
                            _num = badgeNumSite.badgeNum;
                            _site = badgeNumSite.codesite;
                            isBadgeSytel = true;
                        }
                    }
                    catch { }
                }
            }
            return isBadgeSytel;
        }

        private void setBadgeCRIC(string v_badgeLu)
        {
            string prox16 = "";
            if (v_badgeLu.Length >= 6)
                prox16 = v_badgeLu.Substring(v_badgeLu.Length - 6);
            // il faut que l'octet 2 soit à 6 (stid)
            if (prox16.Length == 0 || prox16[0] != '6')
                checkbadge(v_badgeLu, false);
            else
            {
                _Fonction = BadgeFonction.FB_PassageClient;
                _Type = BadgeType.BadgeClient;
                _num = SetBadgeCRIC(v_badgeLu);
            }
        }
        public static int SetBadgeCRIC(string v_badgeLu)
        {
            string prox16 = "";
            // The number is the last 5 hex characters. Shorter input parses an empty string and is
            // rejected.
            if (v_badgeLu.Length >= 5)
                prox16 = v_badgeLu.Substring(v_badgeLu.Length - 5);
            try
            {
                return QUAMERA.QUAMERAConvert.HexToDec(prox16);
            }
            catch { throw new AccesException(codeAcces.Badge_Invalide); }
        }

        private void setBadgeMidiPyrenees(string v_badgeLu)
        {
            _Fonction = BadgeFonction.FB_PassageClient;
            _Type = BadgeType.BadgeClient;
            _num = SetBadgeMidiPyrenees(v_badgeLu);
        }
        public static int SetBadgeMidiPyrenees(string v_badgeLu)
        {
            string prox16 = "";
            string lower = v_badgeLu.ToLower();
            for (int i = 0; i < lower.Length; i++)
            {
                char c = lower[i];
                // Non-hex characters such as spaces are skipped, and only the first 10 hex digits
                // are kept.
                if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f'))
                    prox16 += c;
                if (prox16.Length >= 10) break; //ici car selon les modules de lectures, le champ peut être plus long (en test !), on s'arrete aux 10 premiers digits
            }
            try
            {
                return QUAMERA.QUAMERAConvert.HexToDec(prox16);
            }
            catch { throw new AccesException(codeAcces.Badge_Invalide); }
        }

        public static BadgeFonction badgeTechniqueFromNomIndividu(string nom)
        {
            string t = nom.ToUpper().Trim();
            if (t == "FORCER REFUS")
                return BadgeFonction.FB_ForcerRefus;
            else if (t == "LAISSER PASSER")
                return BadgeFonction.FB_LaisserPasser;
            else if (t == "CONTROLE DEBIT")
                return BadgeFonction.FB_CleControleDebit;
            else if (t == "CONTROLE ACCES")
                return BadgeFonction.FB_CleControleAcces;
            else if (t == "CONTROLE RESERVATION")
                return BadgeFonction.FB_CleControleReservation;
            else if (t == "ESSAI OUVERTURE")
                return BadgeFonction.FB_EssaiOuverture;
            else if (t == "COMPTEUR")
                return BadgeFonction.FB_Compteur;
            // Any unrecognised name counts as an ordinary client pass.
            return BadgeFonction.FB_PassageClient;
        }

        /// <summary>
        /// Transforme un badgenum de MidiPyrenees en badgelu (le numéro du pyrenees dans son format hexa)
        /// </summary>
        /// <param name="badgenum"></param>
        /// <returns></returns>
        public static string midiPyrenees_badgeLuFromBadgeNum(int badgenum)
        {
            return QUAMERA.QUAMERAConvert.DecToHex(badgenum);
        }
        /// <summary>
        /// Transforme un badgenum car5 traité en proximité
        /// 33 2E A014 5B 00 A 13 71 21 21 21 60 10 10 02 20 65 34
        /// 322A3632 15B0
        /// =>15B0
        /// </summary>
        /// <param name="v_badgeLu"></param>
        private void setBadgeLorraineMultipass(string v_badgeLu)
        {
            _Fonction = BadgeFonction.FB_PassageClient;
            _Type = BadgeType.BadgeClient;
            _num = SetBadgeLorraineMultipass(v_badgeLu);
        }
        /// <summary>
        /// extrait le numéro de badge Lorraine Multipass
        /// </summary>
        /// <param name="v_badgeLu"></param>
        /// <returns></returns>
        public static int SetBadgeLorraineMultipass(string v_badgeLu)
        {
            string prox16 = "";
            string lower = v_badgeLu.ToLower();
            for (int i = 0; i < lower.Length; i++)
            {
                char c = lower[i];
                // Same filtering as the Midi-Pyrénées reader, but limited to the first 8 hex
                // digits.
                if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f'))
                    prox16 += c;
                if (prox16.Length >= 8) break; //ici car selon les modules de lectures, le champ peut être plus long (!), on s'arrete aux 8 premier digits
            }
            try
            {
                return QUAMERA.QUAMERAConvert.HexToDec(prox16);
            }
            catch { throw new AccesException(codeAcces.Badge_Invalide); }
        }

        /// <summary>
        /// Si c'est un badge crypté, badgeDecrypt contient le badge décrypté
        /// </summary>
        /// <param name="badgeLu"></param>
        /// <param name="badgeDecrypt"></param>
        /// <param name="num"></param>
        /// <param name="badgeIndividu"></param>
        /// <returns></returns>
        public static bool isbadgeOubli(string badgeLu, out string badgeDecrypt, out int num, out int badgeIndividu)
        {
            num = 0;
            badgeIndividu = 0;
            badgeDecrypt = "";
            try
            {
                badgeDecrypt = badgeLu;
                // A value not already starting with "77" is decrypted before testing. Any
                // exception, such as one from a short string, returns false.
                if (badgeDecrypt.Substring(0, 2) != "77")
                    badgeDecrypt = Cryptage.Decrypte(badgeLu);
                if (badgeDecrypt.Substring(0, 2) == "77")
                {
                    // Layout: "77" + 5-digit num + 5-digit individual. Example: num 42, individual
                    // 7 is "770004200007".
                    num = int.Parse(badgeDecrypt.Substring(2, 5));
                    badgeIndividu = int.Parse(badgeDecrypt.Substring(7, 5));
                    return true;
                }
                return false;
            }
            catch { return false; }
        }

        public static string badgeOubliNumToBadgeLu(int num, int badgeIndiv)
        {
            //NE PAS CRYPTER LE BADGELU ICI
            return "77" + QUAMERA.QUAMERAString.padLeftOrTrunc(num.ToString(), 5, '0') + QUAMERA.QUAMERAString.padLeftOrTrunc(badgeIndiv.ToString(), 5, '0');
        }

        #endregion
        public static bool isBadge(string badgeLu)
        {
            // Length alone decides: at least 8 characters is a badge, at most 6 is a typed number,
            // and 7 is neither.
            return badgeLu.Length >= 8;
        }
        public static bool isDebugEndChar(char c)
        {
            return c == '*';
        }

        public static bool isBadgeNum(string badgeLu)
        {
            return badgeLu.Length <= 6;
        }

        public const int MIN_BADGE_NUM = 99900;
        public static bool isInferieurToMinNumBadge(string badge)
        {
            int n = 0;
            try
            {
                string badge2 = badge;
                // A leading "0A" is stripped before parsing. Non-numeric input returns false.
                if (badge.IndexOf("0A") == 0)
                    badge2 = badge.Substring(2, badge.Length - 2);

                n = int.Parse(badge2);

            }
            catch
            {
                return false;
            }
            // The two reserved codes are excluded even though they are below the minimum.
            if (n < MIN_BADGE_NUM && n.ToString() != BADGE_forcerRefus_std && n.ToString() != BADGE_config_defaut)
            {
                return true;
            }
            return false;
        }

        public const string BADGE_forcerRefus_std = "314159";
        public const string BADGE_config_defaut = "314160";
    }
}
