using System;
using System.Collections.Generic;
using System.Data;

namespace MIVENIX
{
    /// <summary>
    /// classe des lectures realisées sur un lecteur
    /// </summary>
    public class PassageCompteurOnreader
    {
        public int readerID;
        /// <summary>
        /// -1 marks a reader that has not been counted yet. setValue overwrites it.
        /// </summary>
        public int count = -1;

        public override string ToString()
        {
            return "lecteur " + readerID.ToString() + " = " + count.ToString();
        }

        public PassageCompteurOnreader(int v_readerID)
        {
            readerID = v_readerID;
        }
    }
    /// <summary>
    /// contient la liste des lectures faites sur les lecteurs
    /// </summary>
    public class PassageCompteurOnreaderList
    {
        /// <summary>
        /// somme de tous les comptages
        /// </summary>
        /// <returns></returns>
        public int getCount()
        {
            int res = 0;
            foreach (KeyValuePair<int, PassageCompteurOnreader> passage in _passageOnreaderList)
                res += passage.Value.count;
            return res;
        }

        /// <summary>
        /// valeur des lecture pour le lecteur passé en parametre
        /// </summary>
        /// <param name="v_readerID"></param>
        /// <returns></returns>
        public int getCount(int v_readerID)
        {
            if (_passageOnreaderList.ContainsKey(v_readerID))
                return _passageOnreaderList[v_readerID].count;
            else
                return 0;
        }

        /// <summary>
        /// somme de toutes les lectures des lecteurs passés en paramettres
        /// </summary>
        /// <param name="v_readersID"></param>
        /// <returns></returns>
        public int getCount(List<int> v_readersID)
        {
            int res = 0;
            foreach (int id in v_readersID)
                res += getCount(id);
            return res;
        }

        /// <summary>
        /// initialise un compteur passage associé a un lecteur
        /// </summary>
        /// <param name="v_readerID"></param>
        public void setValue(int v_readerID, int v_count)
        {
            if (!_passageOnreaderList.ContainsKey(v_readerID))
                _passageOnreaderList.Add(v_readerID, new PassageCompteurOnreader(v_readerID));
            _passageOnreaderList[v_readerID].count = v_count;
        }

        public void clear()
        {
            _passageOnreaderList.Clear();
        }

        /// <summary>
        /// Entries are concatenated with no separator. An empty list renders as "0" so the display
        /// is never blank.
        /// </summary>
        public override string ToString()
        {
            string res = "";
            foreach (PassageCompteurOnreader onreader in _passageOnreaderList.Values)
                res += onreader.ToString();
            if (res == "")
                res = "0";
            return res;
        }
        private Dictionary<int, PassageCompteurOnreader> _passageOnreaderList = new Dictionary<int, PassageCompteurOnreader>();
    }

    /// <summary>
    /// classe de comptage des passages
    /// permet d'utiliser le cache , sauf si un nouveau passage ou que le repas courant change
    /// </summary>
    public class PassageCompteur
    {
        public PassageCompteur(DataConnectionMIVENIX vdataconnection, Service v_service, List<int> v_lecteursIDInCount)
        {
            _dataconnection = vdataconnection;
            _service = v_service;
            _lecteursIDInCount = v_lecteursIDInCount;
        }

        public PassageCompteurOnreaderList getCountPassage()
        {
            return getCountPassage(DateTime.Now);
        }

        /// <summary>
        /// Updated both by the meal check and through the ref argument of the database count.
        /// </summary>
        public int currentRepas
        {
            get { return _currentRepas; }
        }

        /// <summary>
        /// jourheure is passed to the database queries. The 60-second throttle and the reset of
        /// _lastCheckCount use the wall clock, not jourheure.
        /// </summary>
        public PassageCompteurOnreaderList getCountPassage(DateTime jourheure)
        {
            bool doCountDB = false;

            //premier comptage ?
            if (_passageOnreaderList == null)
            {
                _passageOnreaderList = new PassageCompteurOnreaderList();
                doCountDB = true;
            }
            //test si pas de passages ajoutés en base
            else
                doCountDB = newPassageAdded();

            //test si repas en resto a changé en base
            if (!doCountDB && _service == Service.C_Restauration && QUAMERA.QUAMERADateTime.timeElapsedSec(_lastCheckCount) > 60)
            {
                _lastCheckCount = DateTime.Now;
                int newRepas = DataMIVENIXLoader.getCurrentRepasWithCompte(_dataconnection, jourheure, true);
                // Comparing before assigning is required: swapping the two lines would never
                // detect a change.
                doCountDB = _currentRepas != newRepas;
                _currentRepas = newRepas;
            }

            //force le comptage depuis une autre application
            if (!doCountDB && forceDoCountDB)
            {
                doCountDB = true;
                forceDoCountDB = false;
            }

            //comptage en base
            if (doCountDB)
            {
                // The cache is cleared before refilling, so readers missing from the new result
                // disappear instead of keeping stale counts.
                _passageOnreaderList.clear();
                // Each row holds [readerID, count]. For example {{3, 12}, {5, 7}} stores reader 3
                // = 12 and reader 5 = 7.
                int[,] counts = DataMIVENIXLoader.getCountPassageByReader(_dataconnection, _service, jourheure, ref _currentRepas);
                //on boucle sur tous les retours du comptage
                for (int i = counts.GetLowerBound(0); i <= counts.GetUpperBound(0); i++)
                {
                    int readerID = counts[i, 0];
                    int count = counts[i, 1];
                    //si on est interssé par le comptage sur ce lecteur on le met dans la liste
                    if (_lecteursIDInCount == null || _lecteursIDInCount.Count == 0 || _lecteursIDInCount.Contains(readerID))
                        _passageOnreaderList.setValue(readerID, count);
                }
            }
            //sinon c'est cache passerelle

            return _passageOnreaderList;
        }

        /// <summary>
        /// lecture de la table controle pour connaitre le dernier passage ajouté dans la table passages,
        /// si c'est plus grand que le dernier passage lu , renvoi vrai
        /// </summary>
        /// <returns></returns>
        private bool newPassageAdded()
        {
            long lastPassage = DataMIVENIXLoader.lastPassageAdded(_dataconnection);
            if (lastPassage > _lastPassageID)
            {
                _lastPassageID = lastPassage;
                return true;
            }
            return false;
        }

        private DateTime _lastCheckCount = QUAMERA.QUAMERADateTime.dateZero();
        private Service _service = Service.C_Restauration;
        private long _lastPassageID = 0;

        // variable passée en static en static car le comptage DB est partagé pour tous les compteurs
        //  lorsque ce comptage est effectué , il refresh cette variable static
        //  du coup c'est comme si les autres processus avaient ajoutés un passage
        //  du coup tous les compteurs sont mis à jour sans surcharge des sql sur la base
        private static bool _forceDoCountDB = false;
        public static bool forceDoCountDB
        {
            get
            {
                return _forceDoCountDB;
            }
            set
            {
                lock (lock_forceDoCountDB)
                {
                    _forceDoCountDB = value;
                }
            }
        }
        private static object lock_forceDoCountDB = new object();

        private int _currentRepas;
        private DataConnectionMIVENIX _dataconnection;
        private List<int> _lecteursIDInCount;
        private PassageCompteurOnreaderList _passageOnreaderList;

    }

    /// <summary>
    /// classe de gestion des compteurs de réservation restant
    /// </summary>
    public class CompteurResaDejeuner
    {
        /// <summary>
        /// Static and shared by every caller. Changing it after the first call does not reload the
        /// meal hours already cached.
        /// </summary>
        public static int idRepas = 2;
        /// <summary>
        /// With onlyResaRestant, the left join keeps only reservations that no other passage
        /// references, i.e. those not yet used. A prestation of 0 means every prestation.
        /// </summary>
        public static int getCountResasOfDejeuner(DataConnectionMIVENIX dataconnection, bool onlyResaRestant,int prestation)
        {
            if (_compteurResa == null)
            {
                _compteurResa = new CompteurResaDejeuner();
                _compteurResa.loadfrombase(dataconnection);
            }

            DateTime jourrepas = _compteurResa.currentDateRepasResa(dataconnection);
            string sql = " select count(p.id) as CountPassages " +
            " from PASSAGE p " +
            QUAMERA.QUAMERAFunctions.IfThen(onlyResaRestant, " left join passage p2 on p2.reservation = p.id ", "") +
            " where ((p.refus=0)or(p.refus>0 and p.forced=1)) " +
            " and p.service = 4 " +
            " and p.DATE_REPAS_RESA = " + QUAMERA.QUAMERAFirebird.ToSQLJour(jourrepas) +
            QUAMERA.QUAMERAFunctions.IfThen(prestation != 0,"and p.prestation = " + prestation.ToString(),"")+
            " and p.idrepas= " + idRepas.ToString() +
            QUAMERA.QUAMERAFunctions.IfThen(onlyResaRestant, " and p2.RESERVATION is null ", "");
            return dataconnection.SelectInt(sql);
        }

        public static DateTime getCurrentDateRepasResa(DataConnectionMIVENIX connection)
        {
            if (_compteurResa == null)
            {
                _compteurResa = new CompteurResaDejeuner();
                _compteurResa.loadfrombase(connection);
            }
            return _compteurResa.currentDateRepasResa(connection);
        }

        public struct CompteResaInfos
        {
            public int resaRestantes;
            public int resaUsed;
            public DateTime dateRepasResa;
        }

        /// <summary>
        /// The query groups on the consuming passage's service. The group whose service is NULL
        /// means reservations not yet used, and every other group counts as used.
        /// </summary>
        public static CompteResaInfos getCountResasRestantOfDejeuner(DataConnectionMIVENIX dataconnection)
        {
            if (_compteurResa == null)
            {
                _compteurResa = new CompteurResaDejeuner();
                _compteurResa.loadfrombase(dataconnection);
            }

            DateTime jourrepas = _compteurResa.currentDateRepasResa(dataconnection);
            string sql = " select count(p.id) as CountPassages , p2.service as service" +
            " from PASSAGE p " +
            " left join passage p2 on p2.reservation = p.id " +
            " where ((p.refus=0)or(p.refus>0 and p.forced=1)) " +
            " and p.service = 4 " +
            " and p.DATE_REPAS_RESA = " + QUAMERA.QUAMERAFirebird.ToSQLJour(jourrepas) +
            " and p.idrepas= " + idRepas.ToString() +
            " group by p2.service ";
            DataTable counts = dataconnection.Select(sql);
            CompteResaInfos res = new CompteResaInfos();
            res.resaRestantes = 0;
            res.resaUsed = 0;
            res.dateRepasResa = jourrepas;
            foreach (DataRow count in counts.Rows)
            {
                // For example, rows (8, NULL) and (5, 1) give resaRestantes = 8 and resaUsed = 5.
                if (count[1] == DBNull.Value)
                    res.resaRestantes += Convert.ToInt32(count[0]);
                else
                    res.resaUsed += Convert.ToInt32(count[0]);
            }
            return res;
        }

        private static CompteurResaDejeuner _compteurResa = null;
        /// <summary>
        /// Default hours, replaced by loadfrombase with the REPAS row. Seconds are dropped.
        /// </summary>
        private TimeSpan _endDejeunerTime = new TimeSpan(14, 0, 0);
        private TimeSpan _startDejeunerTime = new TimeSpan(11, 0, 0);
        /// <summary>
        /// Starts at "now", so the first call after the end of the meal already moves on to the
        /// next meal day.
        /// </summary>
        private DateTime _currentDateRepasResa = DateTime.Now;
        private static object lock_currentDateRepasResa = new object();

        private CompteurResaDejeuner()
        {
        }

        /// <summary>
        /// Expects exactly one REPAS row for idRepas. An empty result throws when Rows[0] is
        /// accessed.
        /// </summary>
        private void loadfrombase(DataConnectionMIVENIX connection)
        {
            DataTable heures = connection.Select("select HEURE_DEBUT, HEURE_FIN from REPAS where id = " + idRepas.ToString());
            DateTime dt = (DateTime)heures.Rows[0][0];
            _startDejeunerTime = new TimeSpan(dt.Hour, dt.Minute, 0);
            dt = (DateTime)heures.Rows[0][1];
            _endDejeunerTime = new TimeSpan(dt.Hour, dt.Minute, 0);
        }

        private DateTime currentDateRepasResa(DataConnectionMIVENIX connection)
        {
            // Once the end hour has passed on or after the stored day, the next meal day is
            // fetched again on every call that afternoon.
            if (_currentDateRepasResa.Date <= DateTime.Now.Date && _endDejeunerTime < DateTime.Now.TimeOfDay)
            {
                //on doit recalculer le jour du repas
                lock (lock_currentDateRepasResa)
                {
                    _currentDateRepasResa = DataMIVENIXLoader.getNextJourOfRepas(connection, idRepas);
                }
            }
            return _currentDateRepasResa;
        }

    }
}
