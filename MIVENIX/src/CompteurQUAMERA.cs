using System.IO;
using QUAMERA;

namespace MIVENIX
{
    /// <summary>
    /// Balance of one service and sub-service, serialized with a leading class version so older
    /// streams can still be read.
    /// </summary>
    public class soldeService : SerializableQUAMERA
    {
        static private int _versionClass = 1;
        /// <summary>
        /// Holds the version read from the stream, which can differ from _versionClass; Serialize
        /// always writes _versionClass instead.
        /// </summary>
        private int _versionSerialisation = _versionClass;

        public Service service;
        public int sous_service;
        public decimal solde;
        public int creditPassage;
        public bool prepaiement;

        #region Impl interface serialisable
        public void Deserialize(Stream stream)
        {
            // The reader is not disposed, so the caller's stream stays open.
            BinaryReader reader = new BinaryReader(stream);
            this.Deserialize(reader);

        }
        public void Serialize(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            Serialize(writer);
            writer.Flush();
        }
        /// <summary>
        /// Field order must match Serialize exactly: version, service, sub-service, balance,
        /// passage credit, prepayment.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            //Lecture de la version de la class pour la rétrocompatibilité
            _versionSerialisation = reader.ReadInt32();
            //Lecture des données
            service = (Service)reader.ReadInt32();
            sous_service = reader.ReadInt32();
            // The balance travels as a double, so decimal precision beyond double is lost in a
            // round trip.
            solde = (decimal)(reader.ReadDouble());
            creditPassage = reader.ReadInt32();
            prepaiement = reader.ReadBoolean();
        }
        /// <summary>
        /// Any new field must be appended after the existing ones and _versionClass raised, so
        /// Deserialize can branch on the stored version.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(_versionClass);    //On écrit tjs la version courante de la class
            writer.Write((int)service);
            writer.Write(sous_service);
            writer.Write((double)solde);
            writer.Write(creditPassage);
            writer.Write(prepaiement);
        }
        
        public int getVersionSerialisation()
        {
            return _versionSerialisation;
        }
        public void setVersionSerialisation(int value)
        {
            _versionSerialisation = value;
        }
        #endregion Impl interface serialisable
    }
    
    /// <summary>
    /// Passage counter that forwards display, start, stop and test to its display interface and
    /// tracks the last shown count.
    /// </summary>
    public class CompteurQUAMERA : Periph,CompteurQUAMERADisplayInterface
    {
        
        private CompteurQUAMERADisplayInterface _displayCompteur;
        private int _currentRepas;

        private int[] _readerList;

        //Variable static du dernier passage de la base utilisé par tous les compteurs
        private static long _lastPassageID = 0;
        private static object lock_lastPassageID = new object();

        private bool _withPassageRegul = true;
        /// <summary>
        /// Starts at -1 so that the first displayCount call, even with zero, always reaches the
        /// display.
        /// </summary>
        private int _currentCount = -1;

        #region Constructeurs
        public CompteurQUAMERA(CompteurQUAMERADisplayInterface v_displayCompteur)
            : base(0)
        {
            _displayCompteur = v_displayCompteur;
        }
        public CompteurQUAMERA(CompteurQUAMERADisplayInterface v_displayCompteur,int[] v_readerList)
            : base(0)
        {
            _displayCompteur = v_displayCompteur;
            _readerList = v_readerList;
        }
        #endregion Constructeurs

        #region Methodes
        /// <summary>
        /// Affiche le compteur, uniquement si la valeur a changé
        /// </summary>
        public bool displayCount(int value)
        {
            bool returnValue = true;
            if (_displayCompteur != null)
            {
                // Only a changed value is sent to the display, and only then is the state updated.
                if (_currentCount != value)
                {
                    returnValue = _displayCompteur.displayCount(value);
                    if (returnValue == false)
                        state = States.Non_Reponse;
                    else
                        state = States.Reponse_OK;
                }
            }
            // Recorded even when the display failed or is null, so a failed value is not resent
            // until the count changes again.
            _currentCount = value;
            return returnValue;
        }
        public int currentCount
        {
            get {return _currentCount;}
        }
        public int getCountPassage(DataConnectionMIVENIX vdataconnection)
        {
            return DataMIVENIXLoader.getCountPassage(vdataconnection, _service, _withPassageRegul, getReaderIDList());
        }

        public bool start()
        {

            // Throws if the counter was built with a null display; CompteurManager.start catches
            // and logs this.
            if (_displayCompteur.start())
            {
                state = States.Reponse_OK;
                return true;
            }
            else
            {
                state = States.Non_Reponse;
                return false;
            }
        }
        public void stop()
        {
            _displayCompteur.stop();

        }
        public override bool test()
        {
            return _displayCompteur.test();
        }

        #endregion Methodes

        #region Overrides

        public override string ToString()
        {
            string returnValue = "";
            // An id of zero or an empty name is left out of the label.
            if (_id != 0)
                returnValue = _id.ToString() + " - ";
            if (_name != "")
                returnValue = returnValue + _name.ToString() + " - ";
            if (_displayCompteur != null)
                returnValue += _displayCompteur.ToString();
            return returnValue ;
        }
        #endregion Overrides

        #region Utilities
        /// <summary>
        /// Utilitaire local pour voir si un passage a été rajouté dans la table des passages
        /// Le dernier passage lu est stocker en static local pour tous les compteurs
        /// </summary>
        /// <returns>true si un nouveau passage a été enregistré</returns>
        public static bool newPassageAdded(DataConnectionMIVENIX vdataconnection)
        {
            long lastPassageID = DataMIVENIXLoader.lastPassageAdded(vdataconnection);
            // Shared by all counters, so only one caller per new passage gets true; the others get
            // false for the same passage. The comparison is inside the lock for that.
            lock (lock_lastPassageID)
            {
                if (lastPassageID > _lastPassageID)
                {
                    _lastPassageID = lastPassageID;
                    return true;
                }
                else
                    return false;
            }
        }

        private int[] getReaderIDList()
        {
            // A missing reader list is passed to the query as an empty array rather than null.
            if (_readerList == null)
                return new int[0];
            return _readerList;
        }
        #endregion Utilities
    }
}
