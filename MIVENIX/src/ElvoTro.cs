/*
 * Holds shared settings and helpers: currency rounding whose mode is read from an ini file, a
 * null-date sentinel, and the mapping between Service values and their display names.
 * MIVENIX_Common is the process-wide instance that holds the rounding settings.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;

using QUAMERA;

namespace MIVENIX
{
    public class ElvoTro
    {
        public const string DuplexIniFileName = "duplex.ini";

        public bool ArrondiVrai = false;
        public bool ArrondiVraiRemisePrincipe = false;

        public ElvoTro()
        {
        }

        /// <summary>
        /// Looks for the General section, then general. Only the value 1 turns a flag on, and a
        /// missing section leaves both flags unchanged.
        /// </summary>
        public void LoadFromIniFile(string fileName)
        {
            IniFile iniFile = new IniFile(fileName);

            string sectionGeneral = "General";
            if (!iniFile.SectionExists(sectionGeneral))
                sectionGeneral = "general";

            if (iniFile.SectionExists(sectionGeneral))
            {
                this.ArrondiVrai = iniFile.GetValue(sectionGeneral, "ArrondiVrai") == "1";
                this.ArrondiVraiRemisePrincipe = iniFile.GetValue(sectionGeneral, "ArrondiVraiRemisePrincipe") == "1";
            }
        }

        static decimal RoundCentime(decimal val)
        {
            return Math.Round(val, 2);
        }

        static decimal TruncCentime(decimal val)
        {
            // Truncates toward zero to the cent. For example, 12.349 gives 12.34 and -12.349
            // gives -12.34.
            return Math.Truncate(val * 100) / 100;
        }

        /// <summary>
        /// ArrondiVrai selects rounding, and Math.Round on decimals rounds halves to even, so 2.345
        /// gives 2.34 and 2.355 gives 2.36. Otherwise the value is truncated toward zero.
        /// </summary>
        public decimal RoundCurrency(decimal val)
        {
            if (ArrondiVrai)
                return RoundCentime(val);
            else
                return TruncCentime(val);
        }



    
      
        
        /// <summary>
        /// The null date is zero ticks, the smallest DateTime, so isNullDate holds only for that
        /// exact value.
        /// </summary>
        public static System.DateTime getNullDate()
        {
            return new System.DateTime((long)0);
        }

        public static bool isNullDate(System.DateTime value)
        {
            return value.CompareTo(getNullDate()) <= 0;
        }



        public static ElvoTro MIVENIX_Common = new ElvoTro();


        /// <summary>
        /// Indexed by the numeric Service value, so serviceToString and serviceFromString both
        /// depend on this order; a name not in the list maps to C_NoService.
        /// </summary>
        public static string[] servicesDesignation = new string[] {
        "Non défini",
        "Restauration",
        "Produits",
        "Acces",
        "Réservation",
        "Cafeteria",
        "Tout services",
        "Photocopie",
        "Boisson",
        "Foyer",
        "Retard"
        };

        public static Service serviceFromString(string designation)
        {
            int i = Array.IndexOf(servicesDesignation, designation);
            if (i >= 0)
                return (Service)i;
            else
                return Service.C_NoService;
        }

        public static string serviceToString(Service service)
        {
            return servicesDesignation[(int)service];
        }


    }

    
}
