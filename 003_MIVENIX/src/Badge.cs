/*
 * Parses a scanned badge string into a site number, a badge number, a type and a function, and
 * declares the shared enums and delegates used for access results. The Badge constructor accepts
 * either a plain integer string or a 10- or 12-character code. Prox codes whose second character
 * is 'A' are first rewritten by proxToQUAMERA. When the raw site is not in the static site list,
 * the code goes through Decrypte and is checked again. Until LoadSiteID has filled that list,
 * every site is accepted, and any failure inside the constructor surfaces as an AccesException
 * carrying Badge_Invalide.
 */
using System;
using System.Data;
using System.IO;


namespace MIVENIX
{
    #region delegate et Eventargs

    public delegate void CheckAccesResultEventHandler(object sender,CheckAccesInfosEventArgs e);
    public delegate void EventBadge(object sender, BadgeEventArgs e);
    public delegate void EventMessage(string val);
    public delegate CheckAccesInfos SendCheckAccesInfosDelegate(SendCheckAccesInfo _input);
  
    public enum BadgeFonction  
    {
        FB_Inconnue                  = 0,
        FB_PassageClient             = 1,
        FB_LaisserPasser             = 2,
        FB_ForcerRefus               = 3, 
        FB_CleControleAcces          = 4,
        FB_CleControleDebit          = 5,
        FB_CleControleReservation    = 6,
        FB_Compteur                  = 7,
        FB_TicketPM                  = 8,
        FB_EssaiOuverture            = 9,
        FB_AccesContinue             = 10,
        FB_End                       = 11, // dernière fonction
    }
    public enum BadgeType
    {
        BadgeClient      = 0 , //QUAMERA intentionnellement : TYPE_PRESENCE = 0 
        BadgeJetable     = 1 ,
        BadgeTechnique   = 2 ,
        NoBadge          = 3
    }

    /// <summary>
    /// identifiant des codes retour 
    /// présent sur le WS
    /// </summary>
    public enum codeAcces
    {
        Passage_Autorise        = 0,   // OK : autorisation d'accès au service " "
        Droits_Epuises          = 1,   // ECHEC : plus de droits pour ce service " "
        Service_Ferme           = 2,   // ECHEC : service fermé (contrôlé par le champ MIVENIX.General.Application.Acces=false)	" "
        Mauvais_Jour            = 3,   // ECHEC : mauvais jour pour le service " "
        Mauvaise_Heure          = 4,   // ECHEC : mauvaise heure pour le service " "
        Badge_Inconnu           = 5,   // ECHEC : badge inconnu	" " IgnoreBadgeInconnu: Volontairement pas compté pour être affiché en rouge temporairement (1min) lors du contrôle d'accès
        Badge_Invalide          = 6,   // ECHEC : checksum invalide	" "
        Individu_Suspendu       = 7,   // ECHEC : compte suspendu pour accès au service " "
        PrestationInterdite     = 8,   // ECHEC : accès refusé pour le service " "
        Badge_Usage             = 9,
        Deja_Passe              = 10,  // N/A " "
        Badge_Jet_Interdit      = 11,
        Tarif_Indisponible      = 12,
        Badge_Inapplicable      = 13,
        Parking_Complet         = 14,
        Resa_Fermee             = 15,
        Deja_Reserve            = 16,
        Resa_Obligatoire        = 17,
        Lecteur_Occupe          = 18,
        BadgeNonPasse           = 19,
        Touche_Inconnue         = 20,
        Touche_Interdite        = 21,
        Aucun_Article           = 22,
        Erreur_com              = 23,
        Resa_max_Atteind        = 24,
        DateResaDepassee        = 25,
        Montant_Invalide        = 26,
        Pas_acces               = 27,
        Hors_Horaire            = 28,
        Quota_Semaine           = 29,
        Mauvais_Lecteur         = 30,
        Pas_De_Passage          = 31,
        Refus_Autorisation      = 32,
        HorsHoraire_Prestation  = 33,
        Lecteur_inconnu         = 34,
        No_lecteur_resa         = 35,
        No_resa_repas           = 36,
        Erreur_inconnue         = 37,
        Service_inconnu         = 38,
        Pas_de_Reponse          = 39,
        Badge_Inactif           = 40,
        Badge_NotInit           = 41,
        Lecteur_Ferme           = 42,
        Autre_Refus             = 43,
        BJ_Inactif              = 44,

        PresenceSaved           = 45, // sauvegardé en attente d'envoi OK : Ce n'est pas un code d'erreur
        NoAction                = 46, // sauvegardé en attente d'envoi OK : Ce n'est pas un code d'erreur

        // Codes Internes : ne sont produit uniquement par le programme client : pas selon l'état du badge
        DatabaseNonConnecte     = 47,  // ECHEC : la base de données n'est plus connectée
        DataBaseError           = 48,  // ECHEC : mauvais résultats ou exception DataBase
        ErreurCreatePassage     = 49,  // échec de création du passage
        session_inconnue        = 50,  //Echec :envoi de passage 
        passe_inconnu           = 51,   //Echec : envoi de résultat de passage
        Non_traiter             = 52, //non trait 
        Badge_technique         = 53,
          
        ServerNotConnected      = 54,
        CalendrierNoAcces       = 55,
        End                     = 56
    }
    public enum Service
    {
        C_NoService             =0, 
        C_Restauration          =1   ,
        C_Frais                 =2  , // obsolete
        C_Acces                 =3  ,
        C_Reservation           =4  ,
        C_Cafeteria             =5  , // interne
        C_TousServices          =6  , // interne
        C_Photocopie            =7  , // obsolete
        C_boisson               =8,    // obsolete
        c_foyer                 =9,   // obsolete
        c_retard                =10,  // interne
        c_serviceEnd            =11   // interne
    }
    /// <summary>
    /// A synchroniser avec la structure .NET System.DayOfWeek
    /// </summary>
    public enum JourSemaine
    {
        dimanche ,
        lundi,
        mardi,
        mercredi,
        jeudi,
        vendredi,
        samedi
    }
    /// <summary>
    /// type de lecteur de badge
    /// </summary>
    public enum BadgeReaderType
    {
        unknown       =0,
        barcode       =1,
        prox          =2,
        proxMyFare    =3,
        prox_bi_techno=4
    }
    #endregion

    #region classBadgeBase

    /// <summary>
    /// Holds the decoded badge fields. _site, _BadgeDecrypt and _IsCrypted can only be set by
    /// subclasses or clone.
    /// </summary>
    public class BadgeBase
    {
        protected int         _site;
        protected int         _num;
        protected BadgeFonction _Fonction ;
        protected BadgeType _Type ;
        protected string _BadgeLu ="" ;
        protected string _BadgeDecrypt ="" ;
        protected bool        _IsCrypted ;

        public int num { get { return _num; } }
        public string BadgeLu { get { return _BadgeLu; } }

        public BadgeType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public BadgeFonction Fonction
        {
            get { return _Fonction; }
            set { _Fonction = value; }
        }

        public BadgeBase() {}

        public BadgeBase(string v_badgeLu, int v_num, BadgeFonction v_Fonction, BadgeType v_Type) 
        {
            _BadgeLu = v_badgeLu;
            _num = v_num;
            _Fonction = v_Fonction;
            _Type = v_Type;
        }
        
        /// <summary>
        /// Copies all seven fields from source. Serialize, by contrast, persists only four of them.
        /// </summary>
        public void clone(BadgeBase source)
        {
            _site = source._site;
            _num = source._num;
            _IsCrypted = source._IsCrypted;
            _Type = source._Type;
            _Fonction = source._Fonction;
            _BadgeLu = source._BadgeLu;
            _BadgeDecrypt = source._BadgeDecrypt;
        }
        /// <summary>
        /// Writes num, the raw read string, the type and the function, in that order. Deserialize
        /// reads them back in the same order, so the two methods must change together.
        /// </summary>
        public  void Serialize(Stream stream)
        {
              BinaryWriter writer = new BinaryWriter(stream);
              writer.Write(_num);
              writer.Write(_BadgeLu);
              writer.Write((int)_Type);
              writer.Write((int)_Fonction);

        }
        /// <summary>
        /// Site, decrypted value and crypted flag are not in the stream, so they keep whatever
        /// values they had before this call.
        /// </summary>
        public  void Deserialize(Stream stream)
        {
             BinaryReader reader = new BinaryReader(stream);
             _num = reader.ReadInt32();
             _BadgeLu = reader.ReadString();
             _Type = (BadgeType)reader.ReadInt32();
             _Fonction = (BadgeFonction)reader.ReadInt32();

        }
    }
    #endregion

    #region classBadge
   
    public class Badge: BadgeBase
    {

        #region constructeur
       
        /// <summary>
        /// With isNum true the string must parse as an Int32 and becomes a client passage badge on
        /// site 0, with no range or site check. Otherwise the code goes through prox rewriting,
        /// site validation, an optional Decrypte retry and type/function classification.
        /// </summary>
        public Badge(string badgeLu,bool isNum)
        {
            try
            {
                // _BadgeLu keeps the string exactly as received, even when badgeLu is rewritten
                // below.
                _BadgeLu = badgeLu;
                if (isNum)
                   {
                    _Type = BadgeType.BadgeClient;
                    _Fonction = BadgeFonction.FB_PassageClient;
                    _site = 0;
                    _num = Int32.Parse(BadgeLu);
                   }
                   else
                   {
                     // Example: "XA12345678" becomes "0050345678", which then goes through the
                     // site check like any other code.
                     if (badgeLu.Length > 2 && badgeLu[1] == 'A')
                         badgeLu = proxToQUAMERA(badgeLu);
                     // ValidSiteID throws on any length other than 10 or 12 and on non-numeric
                     // parts. The raw value must therefore already have that shape before Decrypte
                     // is ever tried. Decrypte runs only when the raw value parses but its site is
                     // not accepted.
                     if (!ValidSiteID(badgeLu))
                     {
                         _BadgeDecrypt = Decrypte(badgeLu);
                         if (!ValidSiteID(_BadgeDecrypt))
                                throw new AccesException(codeAcces.Badge_Invalide);
                     }
                     // This works on _num, which the last successful ValidSiteID call left from
                     // the decrypted value if one was needed.
                     GetBadgeTypeFonction();
                     // A number above 999999, or a technical offset with no mapped function, ends
                     // here.
                     if (Fonction == BadgeFonction.FB_Inconnue || Type == BadgeType.NoBadge)
                         throw new AccesException(codeAcces.Badge_Invalide);
                   }

                

             }
             catch
             {
                 // Every exception from the try block, including parse errors and the
                 // AccesException thrown above, is replaced by a Badge_Invalide exception. The
                 // message carries badgeLu, which may already be the prox-rewritten form rather
                 // than the raw input.
                 if (badgeLu != null)
                     throw new AccesException(codeAcces.Badge_Invalide, "badge : " + badgeLu);
                 else
                      throw new AccesException(codeAcces.Badge_Invalide, "pas de badge");

              }
        }
        public Badge(string badgeLu)
            : this(badgeLu,false)
        {
        }
        public Badge(string v_badgeLu, int v_num, BadgeFonction v_Fonction, BadgeType v_Type) 
            : base(v_badgeLu, v_num, v_Fonction, v_Type)
        {
        }
        #endregion
        /// <summary>
        /// List of accepted site numbers, shared by all Badge instances and replaced wholesale by
        /// each LoadSiteID call.
        /// </summary>
        static int[] sitesID;

        /// <summary>
        /// Only the first column of each row is read. A value that does not parse is stored as 0,
        /// which matches nothing new because site 0 is always accepted anyway. An empty table still
        /// sets SiteIDLoaded, after which only site 0 passes.
        /// </summary>
        public static void LoadSiteID(DataTable ListID)
        {
            sitesID = new int[ListID.Rows.Count];
            for (int i = 0; i < ListID.Rows.Count; i++)
            {
                try
                {
                    sitesID[i] = Int32.Parse(ListID.Rows[i][0].ToString());
                }
                catch
                {
                    sitesID[i] = 0;
                }
            }
            SiteIDLoaded = true;

        }

        /// <summary>
        /// Public and writable, so it can be set without LoadSiteID. The null check in ValidSiteID
        /// then rejects every non-zero site.
        /// </summary>
        public static bool SiteIDLoaded = false;
       
        /// <summary>
        /// Splits a code into a five-digit site and a badge number and stores both in _site and
        /// _num as a side effect, even when it returns false. Length 10 takes four number digits
        /// (positions 5–8) and length 12 takes six (positions 5–10). In both cases the last
        /// character is not parsed.
        /// </summary>
        private bool ValidSiteID(string val)
        {
            string sSiteID;
            string sNumBadge;
            bool found = false;

            if (val.Length == 10)
            {
                sSiteID = val.Substring(0, 5);
                sNumBadge = val.Substring(5, 4);
            }
            else if (val.Length == 12)
            {
                sSiteID = val.Substring(0, 5);
                sNumBadge = val.Substring(5, 6);
            }
            else
                throw new AccesException(codeAcces.Badge_Invalide);

            // Example: "000009999020" gives site "00000" = 0 and number "999902" = 999902.
            _site = Int32.Parse(sSiteID);
            _num = Int32.Parse(sNumBadge);

            // Site 0 is accepted before the site list is consulted.
            if (_site == 0) 
                return true;
            if (!SiteIDLoaded)
                return true;
            if (sitesID == null) 
                return false;

            for (int j = 0; j < sitesID.Length; j++)
                if (sitesID[j] == _site) 
                    found = true;

            return found;
        }
        /// <summary>
        /// Classifies _num by range and may rewrite it. Ten-character codes yield at most 9999, so
        /// they always land in the client range.
        /// </summary>
        private void GetBadgeTypeFonction()
        {
            // NoBadge stays only when the number is outside every range below, and in that case
            // the function becomes FB_Inconnue too.
            _Type = BadgeType.NoBadge;
            _Fonction = BadgeFonction.FB_PassageClient;
            if ((num >= 0) && (num <= 899999))
                _Type = BadgeType.BadgeClient;
            else if ((num >= 900000) && (num <= 999899))
            {
                _Type = BadgeType.BadgeJetable;
                // Disposable badges keep only their offset, for example 900123 becomes 123.
                _num = num - 900000;
            }
            else if ((num >= 999900) && (num <= 999989))
                SetFonctionBadgeTech(num - 999900);

            else if ((num >= 999990) && (num <= 999999))
               SetFonctionBadgeTech(num - 999990);
            else
                _Fonction = BadgeFonction.FB_Inconnue;
            
        }
        /// <summary>
        /// Works from the last character to the first. Each step subtracts the codes already
        /// accumulated in X from the current character, lifts the result to non-negative in steps
        /// of 10 and prepends it to X. It then removes the seed, reorders the digits and re-appends
        /// the last digit.
        /// </summary>
        public static string Decrypte(string val)
        {
            // Seed character. It takes part in every subtraction, and because new characters are
            // prepended it stays last until it is removed below.
            string X = "@";
             int j;
            for (int i = val.Length - 1; i >= 0; i--)
            {
                j = val[i] - 36;
                for (int k = X.Length - 1; k >= 0; k--)
                    j = j - (X[k] - 10);
                while (j < 0)
                    j = j + 10;
                X = ((char)(j + 48)) + X;
            }
             string W="";

            // Copies all but the last character, which drops the seed.
            for(int i = 0 ;i < X.Length-1;i++)
                W=W+X[i];

            X=W;
            // The last digit selects the reordering. If it is not a digit, neither branch runs, S
            // stays empty and the result is that single character.
            int tmp = X[X.Length - 1] - 48;
            string S ="";
            if( tmp  >=0 && tmp<=4)
            {
                // Odd positions take from the first half and even positions from the second half.
                // Example: "1234" (last digit 4) becomes "1324".
                for (int i = 1; i <= X.Length; i++)
                    if (i % 2 == 0)
                        S = S + X[X.Length / 2 + i / 2 - 1];
                    else
                        S = S + X[i / 2];

            }
            else if( tmp  >=5 && tmp<=9)
            {
                for (int i = 1; i <= X.Length; i++)
                    if (i % 2 == 1)
                        S = S + X[X.Length / 2 + i / 2 - 1];
                    else
                        S = S + X[i / 2 - 1];
            }
             // Spaces are skipped, and the last character of S is dropped because the selector
             // digit is appended again below.
             string P ="";
            for (int i = 0; i < S.Length-1; i++)
                if (S[i] != ' ')
                    P = P + S[i];

            P = P + (char)(tmp+48);  
            return P;

       }

        private void SetFonctionBadgeTech(int vnum)
        {
            _Type = BadgeType.BadgeTechnique;
            _Fonction = GetDefaultFonction(vnum);
        }
        /// <summary>
        /// Maps a technical-badge offset to its function; only 0–7 are defined.
        /// </summary>
        static BadgeFonction GetDefaultFonction(int vNum)
        {
            switch(vNum)
            {
               case(0): return (BadgeFonction.FB_LaisserPasser); 
               case(1): return (BadgeFonction.FB_Compteur); 
               case(2): return (BadgeFonction.FB_ForcerRefus); 
               case(3): return (BadgeFonction.FB_CleControleAcces); 
               case(4): return (BadgeFonction.FB_CleControleDebit); 
               case(5): return (BadgeFonction.FB_CleControleReservation); 
               case(6): return (BadgeFonction.FB_EssaiOuverture); 
               case(7): return (BadgeFonction.FB_AccesContinue); 
            default: return (BadgeFonction.FB_Inconnue); 

            }
        }

        /// <summary>
        /// Inverse of GetDefaultFonction. Any unmapped function returns 0, the same number as
        /// FB_LaisserPasser.
        /// </summary>
        static int getNumBadgeTech(BadgeFonction fonction)
        {
            switch(fonction)
            {
               case(BadgeFonction.FB_LaisserPasser): return (0); 
               case(BadgeFonction.FB_Compteur): return (1);        
               case(BadgeFonction.FB_ForcerRefus): return (2);     
               case(BadgeFonction.FB_CleControleAcces): return (3); 
               case(BadgeFonction.FB_CleControleDebit): return (4);  
               case(BadgeFonction.FB_CleControleReservation): return (5);  
               case(BadgeFonction.FB_EssaiOuverture): return (6);    
               case(BadgeFonction.FB_AccesContinue): return (7);    
               default:return 0;
            }
        }
        public static string GetBadgeForcerRefusOK()
        {

            // Builds "000009999020". In the constructor this parses as site 0 and number 999902,
            // which gives a technical FB_ForcerRefus badge.
            return "000009999"+getNumBadgeTech(BadgeFonction.FB_ForcerRefus).ToString().PadLeft(2,'0')+"0";
        }

        /// <summary>
        /// Strings shorter than five characters are returned unchanged. Longer ones have their
        /// first four characters replaced by "0050" while keeping their length.
        /// </summary>
        public static string proxToQUAMERA(string value)
        {

            string op;
            if (value.Length < 5)
                op =op=value;
            else
                op ="0050" + value.Substring(4);

            return op;
        }

    }
    #endregion

}
