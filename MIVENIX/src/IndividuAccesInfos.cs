/*
 * Describes weekly access windows and their text encoding, plus the reply sent after a meal
 * reservation is deleted. AccesHebdo splits a string such as "lun,07:00-09:00/mar,11:30-13:30"
 * into per-day lists of AccesJour time ranges, and OK looks up the weekday of a DateTime and
 * checks whether its time of day falls in one of that day's ranges. AccesHebdoLecteur puts a
 * reader id in front of that format, and AccesHebdoLecteurList chains several such entries with
 * '[' and answers for one reader. PrestationInfos and ResaDeletedInfos carry their fields in a
 * single Complement key/value string, read or written as one binary string.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;

namespace MIVENIX
{
    /// <summary>
    /// stocke les infos d'accès d'un individu
    /// </summary>
    public class IndividuAccesInfos:QUAMERA.SerializableQUAMERA
    {
        private int _individuID ;
        private ArrayList _accesPrestations; //les prestations sont stockées en mémoire
        public void Deserialize(Stream stream)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Serialize(Stream stream)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int getVersionSerialisation()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void setVersionSerialisation(int value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

    }
    /// <summary>
    /// Info contenue pour chaque prestation à laquelle l'individu a droit
    /// </summary>
    public class IndividuAccesPrestation:QUAMERA.SerializableQUAMERA
    {
        private int _prestationID ;
        private bool _isForfait ; //contrôler les entrées à N restauration
        private bool _postpaiement ; //tenir compte de ce postpaiement dans le solde restant actuel (prévoir déjà le check sur des bornes de solde)
        private int _creditRepas ; //contrôler les forfaits
        private int _finDroit ; //de la prestation général (service)
        private int _NPassagesAutorisedSemaines ; //pour les forfaits, le nombre autorisé de passage
        private int _NPassagesDoneSemaines ; //pour les forfaits, le nombre fait de passage
        private bool [] _jourAcces ; //liste des jour de la semaine autorisés pour l'acces (lecteur ou tous)
        private bool _suspended ; //indique que l'acces à la prestest suspendu gros
        public void Deserialize(Stream stream)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Serialize(Stream stream)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int getVersionSerialisation()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void setVersionSerialisation(int value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

    }
	/// <summary>
	/// Holds a prestation id, its service and its weekly access schedule, filled from the
	/// Complement string read by Deserialize.
	/// </summary>
	public class PrestationInfos:QUAMERA.SerializableQUAMERA
        {
            int _id;
            Service _service;
            AccesHebdo _accesHebdo;

            public void Deserialize(Stream stream)
            {
                 BinaryReader reader = new BinaryReader(stream);
                 // The whole record is one length-prefixed string. The keys id and service hold
                 // integers, and accesHebdo holds text in the AccesHebdo day format. A key missing
                 // from the string leaves that field at its default, and a non-numeric id or
                 // service makes int.Parse throw.
                 string compstr = reader.ReadString();
                 QUAMERA.Complement c = new QUAMERA.Complement(compstr);
                 if (c.keyExists("id")) _id =  int.Parse(c.getValue("id"));
                 if (c.keyExists("service")) _service = (Service)int.Parse(c.getValue("service"));
                 if (c.keyExists("accesHebdo")) _accesHebdo = new AccesHebdo( c.getValue("accesHebdo"));
            }

            public void Serialize(Stream stream)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public int getVersionSerialisation()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public void setVersionSerialisation(int value)
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }


    //accès hebdo spécifique à 1 seul lecteur
    public class AccesHebdoLecteurList
    {
        //format de la chaine : lecteur:3|lun,07:00-09:00,00:00-11:00,...[lecteur:5]...
        public List<AccesHebdoLecteur> list = new List<AccesHebdoLecteur>();
        /// <summary>
        /// With no string, the list stays empty and jourHeureOpenOnLecteur returns false for every
        /// reader.
        /// </summary>
        public AccesHebdoLecteurList()
        {

        }
        public AccesHebdoLecteurList(string s)
        {
            parse(s);
        }
        public bool jourHeureOpenOnLecteur(DateTime jourheure, int lecteur)
        {
            // Only the first entry whose idlecteur matches is consulted, so a later entry for the
            // same reader is never reached. A reader with no entry gets false.
            foreach (AccesHebdoLecteur ahl in list)
            {
                if (ahl.idlecteur == lecteur)
                    return ahl.OK(jourheure);
            }
            return false;
        }
        public void parse(string s)
        {
            // Entries are separated by '['. Empty pieces, such as the one after the trailing '['
            // that ToString appends, are skipped. For example,
            // "lecteur:3|lun,07:00-09:00[lecteur:5|mar,12:00-13:00[" gives two entries, for
            // readers 3 and 5. The list is not cleared first, so calling parse twice accumulates
            // entries.
            string [] ac = s.Split('[');
            for (int i = 0; i < ac.Length; i++)
            {
                if (ac[i] != string.Empty)
                {
                    // A malformed reader prefix makes the constructor throw and stops the loop,
                    // and entries already added stay in the list.
                    AccesHebdoLecteur ahl = new AccesHebdoLecteur(ac[i]);
                    list.Add(ahl);
                }
            }
        }

        public override string ToString()
        {
            string sret = "";
            for (int i = 0; i < list.Count; i++)
            {
                // Each entry is followed by '[', including the last one, which parse tolerates by
                // skipping the empty trailing piece.
                if (list[i] != null)
                    sret += list[i].ToString() + "[";
            }
            return sret;
        }

    }
    //accès hebdo spécifique à 1 seul lecteur
    public class AccesHebdoLecteur:AccesHebdo
    {
        //format de la chaine : lecteur:3|lun,07:00-09:00,00:00-11:00,...[lecteur:5]...
        public int idlecteur;
        public AccesHebdoLecteur() 
        { 
            
        }
        public AccesHebdoLecteur(string s)
        {
            // The part before '|' is "lecteur:N" and the part after it is the AccesHebdo day
            // format. Without a '|', the constructor returns early, leaving idlecteur at 0 and
            // every day null, so OK then returns false for any time.
            string[] ac = s.Split('|');
            if (ac.Length < 2) return;
            string[] ab = ac[0].Split(':');
            // Takes the text after the first ':' as the reader number. int.Parse throws if that
            // text is missing or not numeric.
            idlecteur = int.Parse(ab[1]);

            parse(ac[1]);


        }
        public override string ToString()
        {
            // Produces the same "lecteur:N|..." text that the string constructor reads, so the
            // output goes back through AccesHebdoLecteurList.parse.
            string sret="lecteur:" + idlecteur.ToString() + "|";
            return sret + base.ToString();
        }
    }
    //accès hebdo pour une prestation
    public class AccesHebdo
    {
        //format de la chaine : lun,07:00-09:00,00:00-11:00,.../mar,07:00-09:00,00:00-11:00.../...
        public List<AccesJour> lundi;
        public List<AccesJour> mardi;
        public List<AccesJour> mercredi;
        public List<AccesJour> jeudi;
        public List<AccesJour> vendredi;
        public List<AccesJour> samedi;
        public List<AccesJour> dimanche;
        /// <summary>
        /// A day with no entry in the parsed string stays null, and every lookup treats a null day
        /// as closed all day.
        /// </summary>
        public List<AccesJour> ferie;

        //pour une journée de la semaine, retourne la liste des heures d'acceptation des accès
        private List<AccesJour> getAJ(int JourOfWeekLundi1)
        {
            // Maps 1 = Monday through 7 = Sunday and 8 = holiday to the matching list. Any other
            // number yields null, which inHeures treats as no access.
            switch (JourOfWeekLundi1) 
            {
                case 1: //lundi
                    return lundi;
                case 2: //mardi
                    return mardi;
                case 3: //mercredi
                    return mercredi;
                case 4: //jeudi
                    return jeudi;
                case 5: //vendredi
                    return vendredi;
                case 6: //samedi
                    return samedi;
                case 7: //dimanche
                    return dimanche;
                case 8: //férié
                    return ferie;
            }
            return null;
        }
        public bool OKferie(DateTime jourHeure)
        {
            // Tests the time against the holiday ranges whatever the weekday of jourHeure is.
            if (ferie == null) return false;
            return inHeures(ferie, jourHeure);
        }
        //vérifie si dt est dans la liste des heures de la journée
        private bool inHeures(List<AccesJour> AJs, DateTime Jourheure)
        {
            if (AJs == null) return false;
            foreach (AccesJour aj in AJs)
            {
                // Only TimeOfDay is compared, so the date parts of debut and fin are ignored. Both
                // bounds are inclusive: with 07:00-09:00, 07:00 and 09:00:00 pass but 09:00:01
                // does not. A range that ends earlier than it starts, such as 22:00-02:00, never
                // matches.
                if (aj.debut.TimeOfDay <= Jourheure.TimeOfDay && aj.fin.TimeOfDay >= Jourheure.TimeOfDay)
                    return true;
            }
            return false;
        }
        //renvoie true si l'heure et le jour sont dans la liste des heures de la journée
        public bool OK(DateTime jourHeure)
        {
            // The weekday of jourHeure picks the list, and its time of day is then tested against
            // that list's ranges.
            List<AccesJour> aj = getAJ(QUAMERA.QUAMERADateTime.DayOfWeek_Lundi1(jourHeure));
            return inHeures(aj, jourHeure);
        }

        public AccesHebdo()
        {

        }
        public AccesHebdo(string s)
        {
            parse(s);
        }
        public void parse(string s)
        {
            // Days are separated by '/'. Within a day, the first comma piece is the day code (lun,
            // mar, mer, jeu, ven, sam, dim or ferie) and each later piece is a debut-fin range.
            // For example, "lun,07:00-09:00,11:30-13:30/ven,12:00-14:00" gives lundi two ranges
            // and vendredi one, and leaves the other days untouched.
            string[] jours = s.Split('/');
            foreach (string ujour in jours)
            {
                string[] joursAH = ujour.Split(',');
                if (joursAH.Length == 0) continue;
                // A piece with a day code but no range, or the empty piece after ToString's
                // trailing '/', is skipped, so that day keeps its previous list (null on a new
                // object).
                if (joursAH.Length <= 1) continue;
                List<AccesJour> acshoraires = new List<AccesJour>();
                // An unknown day code still has its ranges parsed, but into a list no field keeps,
                // so they are lost. A repeated code replaces the earlier list for that day.
                string sjour = joursAH[0];
                if (sjour == "lun")
                    lundi = acshoraires;
                else if (sjour == "mar")
                    mardi = acshoraires;
                else if (sjour == "mer")
                    mercredi = acshoraires;
                else if (sjour == "jeu")
                    jeudi = acshoraires;
                else if (sjour == "ven")
                    vendredi = acshoraires;
                else if (sjour == "sam")
                    samedi = acshoraires;
                else if (sjour == "dim")
                    dimanche = acshoraires;
                else if (sjour == "ferie")
                    ferie = acshoraires;

                for (int i = 1; i < joursAH.Length; i++)
                {
                    // Each range needs a '-'. Without one, ash[1] is out of range and parse
                    // throws, and days already handled keep their new lists.
                    string[] ash = joursAH[i].Split('-');
                    AccesJour aj = new AccesJour();
                    aj.debut = QUAMERA.QUAMERADateTime.fromHeureStr(ash[0]);
                    aj.fin = QUAMERA.QUAMERADateTime.fromHeureStr(ash[1]);
                    acshoraires.Add(aj);

                }



            }
        }

        public override string ToString()
        {
            // Writes days in a fixed order, Monday to Sunday and then the holiday, each as its
            // code plus ",debut-fin" per range and a trailing '/'. Null days are left out. An
            // empty list still writes its code, as "lun/", which parse then skips, so that day
            // reads back as null.
            string sret = "";
            List<AccesJour> jourlist = null;
            if (lundi != null)
            {
                jourlist = lundi;
                sret += "lun";
                foreach (AccesJour aj in lundi)
                    sret += "," + QUAMERA.QUAMERADateTime.toStringHeure(aj.debut) + "-" + QUAMERA.QUAMERADateTime.toStringHeure(aj.fin);
                sret += "/";
            }
            if (mardi != null)
            {
                jourlist = mardi;
                sret += "mar";
                foreach (AccesJour aj in jourlist)
                    sret += "," + QUAMERA.QUAMERADateTime.toStringHeure(aj.debut) + "-" + QUAMERA.QUAMERADateTime.toStringHeure(aj.fin);
                sret += "/";
            }
            if (mercredi != null)
            {
                jourlist = mercredi;
                sret += "mer";
                foreach (AccesJour aj in jourlist)
                    sret += "," + QUAMERA.QUAMERADateTime.toStringHeure(aj.debut) + "-" + QUAMERA.QUAMERADateTime.toStringHeure(aj.fin);
                sret += "/";
            }
            if (jeudi != null)
            {
                jourlist = jeudi;
                sret += "jeu";
                foreach (AccesJour aj in jourlist)
                    sret += "," + QUAMERA.QUAMERADateTime.toStringHeure(aj.debut) + "-" + QUAMERA.QUAMERADateTime.toStringHeure(aj.fin);
                sret += "/";
            }
            if (vendredi != null)
            {
                jourlist = vendredi;
                sret += "ven";
                foreach (AccesJour aj in jourlist)
                    sret += "," + QUAMERA.QUAMERADateTime.toStringHeure(aj.debut) + "-" + QUAMERA.QUAMERADateTime.toStringHeure(aj.fin);
                sret += "/";
            }
            if (samedi != null)
            {
                jourlist = samedi;
                sret += "sam";
                foreach (AccesJour aj in jourlist)
                    sret += "," + QUAMERA.QUAMERADateTime.toStringHeure(aj.debut) + "-" + QUAMERA.QUAMERADateTime.toStringHeure(aj.fin);
                sret += "/";
            }
            if (dimanche != null)
            {
                jourlist = dimanche;
                sret += "dim";
                foreach (AccesJour aj in jourlist)
                    sret += "," + QUAMERA.QUAMERADateTime.toStringHeure(aj.debut) + "-" + QUAMERA.QUAMERADateTime.toStringHeure(aj.fin);
                sret += "/";
            }
            if (ferie != null)
            {
                jourlist = ferie;
                sret += "ferie";
                foreach (AccesJour aj in jourlist)
                    sret += "," + QUAMERA.QUAMERADateTime.toStringHeure(aj.debut) + "-" + QUAMERA.QUAMERADateTime.toStringHeure(aj.fin);
                sret += "/";
            }
            return sret;
        }
    }
    /// <summary>
    /// One access window. AccesHebdo uses only the time of day of debut and fin.
    /// </summary>
    public class AccesJour
    {
        public DateTime debut;
        public DateTime fin;
        public AccesJour()
        {
        }
        public AccesJour(DateTime deb, DateTime f)
        {
            debut = deb;
            fin = f;
        }
    }
    /// <summary>
    /// Reply to a reservation deletion: outcome, access code, meal date and an optional balance,
    /// carried as one Complement string.
    /// </summary>
    public class ResaDeletedInfos:QUAMERA.SerializableQUAMERA
    {
        public Result result;
        public codeAcces codeRetour;
        public DateTime date_repas_resa = QUAMERA.QUAMERADateTime.dateZero();
        public decimal soldeService;
        public bool displaySolde;
        public string nomprenom = "";
        private int _versionSerialisation = 1;
        private static int _versionClass = 1;
        public enum Result
        {
            notDefined,
            OK,
            resa_closed,
            resa_not_found,
            other_erreur
        }
        /// <summary>
        /// Indexed by the Result value, so its order must follow the enum: notDefined maps to an
        /// empty string and OK to the deletion message.
        /// </summary>
        private static string[] _code = { "", "réservation supprimée", "réservation fermée", "réservation non trouvée", "Erreur non définie" };
        public ResaDeletedInfos()
        {
            
        }
        public int getVersionSerialisation()
        {
            return _versionSerialisation;
        }

        public void setVersionSerialisation(int value)
        {
            _versionSerialisation = value;
        }
        public string resultToString()
        {
            // A Result outside 0 to 4, which an unchecked integer cast in Deserialize can produce,
            // throws IndexOutOfRangeException here.
            return _code[(int)result];
        }
        public override string ToString()
        {
            // The person is named only when nomprenom is not empty. A new line with the balance in
            // euros is added only when displaySolde is set. Results other than OK show
            // resultToString on a line of its own.
            if (result == Result.OK)
                return "La réservation " + QUAMERA.QUAMERAFunctions.IfThen(nomprenom != "", " de " + nomprenom, "") + " du '" + QUAMERA.QUAMERADateTime.getFrenchJourMonthShort(date_repas_resa) + "' a été supprimée" +
		QUAMERA.QUAMERAFunctions.IfThen(displaySolde,		
                        (QUAMERA.QUAMERAFunctions.newLine() + "Solde : " + QUAMERA.QUAMERAConvert.currencyToString(soldeService) + " €"),"");
            else
                return "Réservation " + QUAMERA.QUAMERAFunctions.IfThen(nomprenom != "", " de " + nomprenom, "") + "non supprimée " + QUAMERA.QUAMERAFunctions.newLine() + resultToString() +
		QUAMERA.QUAMERAFunctions.IfThen(displaySolde,
                        (QUAMERA.QUAMERAFunctions.newLine() + "Solde : " + QUAMERA.QUAMERAConvert.currencyToString(soldeService) + " €"),"");

        }

        public void Deserialize(Stream stream)
        {

            // Any failure in this block, including a malformed number or the end of the stream, is
            // rethrown as the same timeout message, and the original exception is dropped.
            try
            {
                // Sets a 2000 ms read timeout only on streams that support timeouts. The setting
                // stays on the stream after this call returns.
                if (stream.CanTimeout) stream.ReadTimeout = 2000;
                BinaryReader reader = new BinaryReader(stream);
                string compstr = reader.ReadString();
                QUAMERA.Complement c = new QUAMERA.Complement(compstr);
                // Keys absent from the string leave the current values. nomprenom is not part of
                // the record in either direction.
                if (c.keyExists("result")) result = (ResaDeletedInfos.Result)int.Parse(c.getValue("result"));
                if (c.keyExists("codeRetour")) codeRetour = (codeAcces)int.Parse(c.getValue("codeRetour"));
                if (c.keyExists("date_repas_resa")) date_repas_resa = new DateTime(long.Parse(c.getValue("date_repas_resa")));
                if (c.keyExists("soldeService")) soldeService = QUAMERA.QUAMERAConvert.stringToDecimal(c.getValue("soldeService"));
                // Only the exact text "1" reads as true.
                if (c.keyExists("displaySolde")) displaySolde = (c.getValue("displaySolde") == "1");
            }
            catch
            {
                throw new Exception("TimeOut ResaDeletedInfos.Deserialize");
            }


        }

        public void Serialize(Stream stream)
        {
            BinaryWriter sw = new BinaryWriter(stream);
            QUAMERA.Complement c = new QUAMERA.Complement();
            c.setValue("result", ((int)result).ToString());
            c.setValue("codeRetour", ((int)codeRetour).ToString());
            // The date is stored as its Ticks count, so the exact instant comes back but the
            // DateTimeKind is lost.
            c.setValue("date_repas_resa", date_repas_resa.Ticks.ToString());
            // The balance goes out through currencyToString and comes back through
            // stringToDecimal, so the precision that survives follows that formatting.
            c.setValue("soldeService", QUAMERA.QUAMERAConvert.currencyToString(soldeService));
            c.setValue("displaySolde", displaySolde);
            // The Complement is written as one length-prefixed string, matching the single
            // ReadString in Deserialize.
            sw.Write((c.ToString())); 

            // Flushing pushes the bytes to the stream before the caller goes on. The writer is not
            // disposed, so the stream stays open.
            sw.Flush();

        }
    }
}
