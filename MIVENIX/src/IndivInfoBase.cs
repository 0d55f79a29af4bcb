/*
 * Holds one person known to the terminals (identity, badge, class designation, flags, message,
 * photo and a list of extra badges read) and moves it between three forms: a semicolon-separated
 * text line (toText and the string constructor), a binary record with a leading version (Serialize
 * and Deserialize over a BinaryWriter or BinaryReader) and a field-by-field copy (clone). The read
 * badges travel inside the complement string, so writing and reading complement go through
 * getComplement and setComplement. Readers must take the binary fields in exactly the order
 * Serialize writes them, since the record carries no field names.
 */
using System;
using System.Collections;
using QUAMERA;
using System.Data.OleDb;
using System.IO;

namespace MIVENIX
{
	/// <summary>
	/// Idividu disponible aux bornes
	/// </summary>
	[Serializable]
	public class IndivInfoBase : SerializableQUAMERA
	{
        /// <summary>
        /// Layout version written at the head of every binary record; _versionSerialisation starts
        /// at it and is replaced by whatever version Deserialize reads.
        /// </summary>
        static int _versionClass = 1;
        private int _versionSerialisation = _versionClass;

		//ID serveur
		protected int _ID;
		protected string _NomPrenom="";
		protected string _Badge="";
		protected bool _IsEleve;
        protected bool _isForfait;
        protected int _regime=0;
        protected int _division=0;
        protected string _divisionDes = "";
        private string _message = "";
		protected byte[] _photo;

        /// <summary>
        /// Starts at ElvoTro.getNullDate(), which havePhoto treats as having no photo.
        /// </summary>
        protected DateTime _photoDate = ElvoTro.getNullDate();
        /// <summary>
        /// Extra badge codes recognised as this person; ListIndividuInfo.add indexes each of them.
        /// Filled by addBadgeLu and setComplement.
        /// </summary>
        private ArrayList _badgeLuList = new ArrayList();
        protected bool _passageOK = false;
        protected IndividuAccesInfos _accesInfos;

        #region Serialisation
        public void setVersionSerialisation(int value)
        {
            _versionSerialisation = value;
        }
        public int getVersionSerialisation()
        {
            return _versionSerialisation;
        }

        public static int getVersionClass()
        {
            return _versionClass;
        }
        #endregion
		#region Accesseurs
		public int ID
		{
			get{return _ID;}
			set{_ID=value;}
		}
        public string NomPrenom
        {
            get { return _NomPrenom; }
            set { _NomPrenom = value; }
        }
		public string Badge
		{
			get{return _Badge;}
			set{_Badge=value;}
		}
		public bool IsEleve
		{
			get{return _IsEleve;}
			set{_IsEleve=value;}
		}
        public bool isForfait
        {
            get { return _isForfait; }
            set { _isForfait = value; }
        }

        public int regime
        {
            get { return _regime; }
            set { _regime = value; }
        }

        public int division
        {
            get { return _division; }
            set { _division = value; }
        }

        public string divisionDes
        {
            get { return _divisionDes; }
            set { _divisionDes = value; }
        }

        /// <summary>
        /// Setting it appends the decoded codes to badgeLuList rather than replacing them; reading
        /// rebuilds the text from the current list.
        /// </summary>
        public string complement
        {
            set
            {
                setComplement(value);
            }
            get
            {
                return getComplement();
            }
        }

        public ArrayList badgeLuList
        {
            get { return _badgeLuList; }
        }

        /// <summary>
        /// A linear scan means a code already present leaves the list unchanged, unlike
        /// setComplement, which appends every part as given.
        /// </summary>
        public void addBadgeLu(string badgeLu)
        {
            bool bOK = false;
            foreach (string s in _badgeLuList)
                if (s == badgeLu)
                    bOK = true;

            if (!bOK)
                _badgeLuList.Add(badgeLu);
        }
        
        public void setComplement(string value)
        {
            // Null or empty input leaves the list untouched.
            if (value == "" || value == null || value == string.Empty)
                return;

            Complement c= new Complement(value);
            string badgesLuStr="";
            if (c.keyExists("badges_lu"))
                badgesLuStr = c.getValue("badges_lu");

            if (badgesLuStr != "")
            {
                // Parts are separated by '|'. For example, "A12|B34" appends "A12" and "B34", and
                // an empty part between two separators is appended as an empty string.
                string[] badgesLu = badgesLuStr.Split('|');
                foreach (string badgeLu in badgesLu)
                    _badgeLuList.Add(badgeLu);
            }
        }

        /// <summary>
        /// Joins the list with '|', stores the result under the key badges_lu of a new Complement
        /// and returns that Complement's text; an empty list gives "".
        /// </summary>
        private string getComplement()
        {
            
            Complement c = null;
            if (_badgeLuList.Count==0)
                return "";

            string badgesLu = "";
            for (int i = 0; i < _badgeLuList.Count; i++)
                if (badgesLu == "")
                    badgesLu = _badgeLuList[i].ToString();
                else
                    badgesLu += "|" + _badgeLuList[i].ToString();
            if (badgesLu != "")
            {
                c = new Complement();
                c.setValue("badges_lu", badgesLu);
            }
            
            if (c != null)
                return c.ToString();
            else
                return "";
        }

        #endregion
        #region Photo
        public string message
        {
            set { _message = value; }
            get { return _message; }
        }

        public byte[] photo
        {
            get { return _photo; }
            set{_photo = value;}
        }

        public DateTime photoDate
        {
            set { _photoDate = value; }
            get { return _photoDate; }
        }

        /// <summary>
        /// Depends only on photoDate, not on whether photo bytes are held.
        /// </summary>
        public bool havePhoto()
        {
            return (!ElvoTro.isNullDate(_photoDate));
        }
        #endregion

        public bool passageOK
        {
            get { return _passageOK; }
            set { _passageOK = value; }
        }

        #region constructeurs
        public IndivInfoBase()
		{
		}

		public IndivInfoBase(int v_id, string v_nomPrenom, string v_badge) 
		{
			_ID=v_id;
            _NomPrenom = v_nomPrenom;
			_Badge=v_badge;
		}

        /// <summary>
        /// Expects toText's field order: ID, Badge, NomPrenom, division, divisionDes, regime, eleve
        /// flag, forfait flag and an optional message. Fewer than eight fields or a non-numeric ID
        /// throws. Empty division or regime fields leave 0, and a flag is true only for the exact
        /// text "1".
        /// </summary>
        public IndivInfoBase(string fromText)
        {
            string[] list = fromText.Split(';');
            _ID = int.Parse(list[0]);
            _Badge = list[1];
            _NomPrenom = list[2];
            if (list[3]!="")
                _division = int.Parse(list[3]);
            _divisionDes = list[4];
            if (list[5]!="")
                _regime = int.Parse(list[5]);
            _IsEleve = list[6] == "1";
            _isForfait = list[7] == "1";
            if (list.Length>8)
                _message = list[8];
        }

        public string toText()
        {
            // Field order matches what the string constructor reads back; the flags go through
            // QUAMERAConvert.boolToInt.
            return _ID.ToString() + ";" + _Badge.ToString() + ";" + _NomPrenom.ToString() + ";" + _division.ToString() + ";"
                + _divisionDes.ToString() + ";" + _regime.ToString() + ";" + QUAMERAConvert.boolToInt(_IsEleve).ToString() + ";"
                + QUAMERAConvert.boolToInt(this._isForfait).ToString() + ";" + this._message;
        }
        #endregion

		public override string ToString()
		{
            // For example, name "NOM PRENOM" with badge "123" gives "NOM PRENOM - Badge 123".
            string[] values = { _NomPrenom, _Badge };
            return String.Join(" - Badge ", values);
		}
        #region Serialisation
        public void Serialize(Stream stream)
        {
            // The writer is flushed but not disposed, so the caller's stream stays open.
            BinaryWriter writer= new BinaryWriter(stream);
            Serialize(writer);
            writer.Flush();
        }

        /// <summary>
        /// Writes the class version, not the instance's _versionSerialisation; regime, division and
        /// the photo bytes are not part of the record.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(_versionClass);
            writer.Write(_ID);
            writer.Write(_NomPrenom);
            writer.Write(_Badge);
            writer.Write(_divisionDes);
            writer.Write(_IsEleve);
            writer.Write(_isForfait);
            writer.Write(complement); 
            string s;
            // The message is cut to its first 200 characters.
            if (_message.Length > 200) 
                s=_message.Substring(0,200);
            else
                s=_message;
            writer.Write(s);
            writer.Write(1); // pas de photo serialiser ds ListIndividu
            // Deserialize reads these ticks only after reading the marker 1 written just above.
            writer.Write(_photoDate.Ticks);
        }

        public void Deserialize(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Deserialize(reader);
        }

        public void Deserialize(BinaryReader reader)
        {
            // The version read is stored, and the fields that follow are read in Serialize's order
            // whatever that version is.
            _versionSerialisation = reader.ReadInt32();
            _ID = reader.ReadInt32();
            _NomPrenom= reader.ReadString();
            _Badge= reader.ReadString();
            _divisionDes= reader.ReadString();
            _IsEleve= reader.ReadBoolean();
            _isForfait= reader.ReadBoolean(); 
            // Assigning complement appends the decoded read badges to any already in the list.
            complement = reader.ReadString();
            _message=reader.ReadString();
            // With any marker other than 1 no date is read and photoDate keeps its value; ticks
            // outside DateTime's range leave it unchanged the same way.
            if (reader.ReadInt32() == 1)
            {
                try
                {
                    _photoDate = new DateTime(reader.ReadInt64());
                }
                catch{}
            }

        }


        /// <summary>
        /// Copies every field of source into this instance. The photo bytes go into a new array,
        /// and when source has no photo this instance keeps its own.
        /// </summary>
        public void clone(IndivInfoBase source)
        {
            _versionSerialisation=source._versionSerialisation ;
            _Badge = source._Badge;
            _division = source._division;
            _ID = source._ID;
            _IsEleve = source._IsEleve;
            _isForfait = source._isForfait;
            _NomPrenom = source._NomPrenom;
            _regime = source._regime;
            _divisionDes = source._divisionDes;
            _photoDate = source._photoDate;            
            // The read badges are replaced by the source's, through the complement round trip.
            _badgeLuList.Clear();
            complement = source.complement;
            _message = source._message;
            _passageOK = source._passageOK;
            
            if (source._photo!=null)
            {
                _photo=new byte[source._photo.Length];
                for (int i=0; i<source._photo.Length;i++)
                    _photo[i]=source._photo[i];
            }

        }
        #endregion
	}
}
