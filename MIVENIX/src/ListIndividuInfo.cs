/*
 * Keeps the list of people available to the terminals, plus SortedList indexes over it by name,
 * ID, badge, read badge and class designation, which add fills and clear empties together. Lookups
 * by key go through the indexes, while division queries scan the list and can hide people whose
 * passageOK is set. The list travels as a binary stream, made of a header (version, last-update
 * ticks, count) and then one IndivInfoBase record per person with an optional one-byte ACK after
 * each, and also as a text file with one toText line per person.
 */
using System;
using System.Collections;
using QUAMERA;
using System.IO;

namespace MIVENIX
{

	/// <summary>
	/// Liste des individus disponibles aux bornes
	/// </summary>
	[Serializable]
	public class ListIndividuInfo : SerializableQUAMERA
	{
        private ArrayList _individus=new ArrayList();
		
        //Les individus sont indexés en tri par NomPrenom
        private SortedList _Names=new SortedList();
		//Les individus sont indexés en tri par par ID
		private SortedList _individusID=new SortedList();
        //Les individus sont indexés en tri par Badge
        private SortedList _Badges=new SortedList();
        //Les individus sont indexés en tri par badge lu
        private SortedList _badgesLu = new SortedList();

        /// <summary>
        /// Used only as a set of designations: key and value are the same string.
        /// </summary>
        private SortedList _divisions = new SortedList();

        /// <summary>
        /// When true (the default), division queries leave out people whose passageOK is set.
        /// </summary>
        private bool _withoutPassageOK = true;

        static int _versionClass = 1;
        private int _versionSerialisation = _versionClass;

        /// <summary>
        /// Byte exchanged after each person when the ACK handshake is on in Serialize and
        /// Deserialize.
        /// </summary>
        private const byte ACK = 6;

        //Dernière mise à jour
        private long _lastListIndividuMAJ_Ticks = 0;

        #region Serialisation
        public void setVersionSerialisation(int value)
        {
            _versionSerialisation = value;
        }
        public int getVersionSerialisation()
        {
            return _versionSerialisation;
        }

        #endregion

		#region Accesseurs
        public SortedList badgesLu
        {
            get { return _badgesLu; }
        }

        public bool withoutPassageOK
        {
            set { _withoutPassageOK = value; }
        }

        public ArrayList individus
		{
			get{return _individus;}
		}

		public int count
		{
			get{return _individus.Count;}
		}

        /// <summary>
        /// Recherche des idividus par élève / personnel ou sélection entière
        /// </summary>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public ArrayList findIndividus(string pattern)
        {
            // An empty pattern returns the internal list itself, not a copy.
            if (pattern == "")
                return _individus;
            else
            {
                bool containApostrophe = pattern.IndexOf('\'') >= 0;
                ArrayList l = new ArrayList();
                int len = pattern.Length;
                string pat = pattern.ToLower();
                IList keys = _Names.GetKeyList();
                // Compares the lowercased start of each name key with the lowercased pattern, in
                // key order. Once a prefix sorts after the pattern the loop stops, unless the
                // pattern contains an apostrophe, in which case every key is checked. For example,
                // pattern "du" over keys "DUA", "DUB" and "FAC" adds the first two and stops at
                // "fa". Keys shorter than the pattern are skipped.
                for (int i = 0; i < keys.Count; i++)
                {
                    if (keys[i].ToString() == "N'MARTEL LUCIE")
                        System.Threading.Thread.Sleep(1);
                    if (keys[i].ToString().Length >= len)
                    {
                        string testVal = keys[i].ToString().Substring(0, len).ToLower();
                        int compare = testVal.CompareTo(pat);
                        if (compare == 0)
                            l.Add(_Names.GetByIndex(i));
                        else if (compare > 0 && !containApostrophe)
                        {
                            break;
                        }
                    }
                }
                return l;
            }
        }

        /// <summary>
        /// Keeps the people of the given list whose name starts with pattern (case-sensitive), with
        /// the same passageOK filter as getIndividusOfDivision.
        /// </summary>
        public ArrayList findIndividusOfDivision(string pattern, IList individusOfDivision)
        {
            ArrayList l = new ArrayList();
            foreach (IndivInfoBase ind in individusOfDivision)
                if (!_withoutPassageOK || !ind.passageOK)
                    if (ind.NomPrenom.IndexOf(pattern) == 0)
                        l.Add(ind);
                
            return l;
        }
   
        /// <summary>
        /// Looks up the main badge only; read badges are looked up by findIndividuBybadgeLu.
        /// </summary>
        public IndivInfoBase findIndividu(string badge)
        {
            if (_Badges.ContainsKey(badge))
                return (IndivInfoBase)_Badges.GetByIndex(_Badges.IndexOfKey(badge));
            else
               return null;

        }

        public IndivInfoBase findIndividuBybadgeLu(string badgeLu)
        {
            if (_badgesLu.ContainsKey(badgeLu))
                return (IndivInfoBase)_badgesLu.GetByIndex(_badgesLu.IndexOfKey(badgeLu));
            else
               return null;

        }


		public IndivInfoBase getIndividu(int v_individuID)
		{
			if (_individusID.ContainsKey(v_individuID))
				return (IndivInfoBase)_individusID.GetByIndex(_individusID.IndexOfKey(v_individuID));
			else
				return null;
		}

		/// <summary>
		/// A person whose badge is already indexed is skipped without notice, while a duplicate
		/// non-zero ID throws. Any failure is rethrown with the person's text prepended.
		/// </summary>
		public void add(IndivInfoBase v_indiv)
		{
			try
			{
				if (v_indiv.Badge!="" && _Badges.ContainsKey(v_indiv.Badge))
					return ;//ERREUR
				if (v_indiv.ID!=0 && _individusID.ContainsKey(v_indiv.ID))
					throw new Exception("identifiant déjà présent");
				_individus.Add(v_indiv);
			    try
                {
                    // When the name is already a key, the person is indexed under the name plus a
                    // space plus the badge instead; a person with no badge is then not indexed by
                    // name at all.
                    _Names.Add(v_indiv.NomPrenom, v_indiv);
                }
                catch
                {
                    if (v_indiv.Badge!="")
					    _Names.Add(v_indiv.NomPrenom + " " + v_indiv.Badge, v_indiv);
                }

				// An id of 0 is not indexed by id. A duplicate id was refused above, before the
				// person was added to the list.
				if (v_indiv.ID!=0)
					_individusID.Add(v_indiv.ID, v_indiv);
				if (v_indiv.Badge!="")
					_Badges.Add(v_indiv.Badge,v_indiv);

                // A read badge that is already indexed passes to the person added last.
                if (v_indiv.badgeLuList.Count > 0)
                {
                    foreach (string badgeLu in v_indiv.badgeLuList)
                        if (_badgesLu.ContainsKey(badgeLu))
                            _badgesLu[badgeLu] = v_indiv;
                        else
                            _badgesLu.Add(badgeLu, v_indiv);
                }
                // Each designation is recorded once, including an empty one.
                if (!_divisions.ContainsKey(v_indiv.divisionDes))
                    _divisions.Add(v_indiv.divisionDes,v_indiv.divisionDes);
				
			}
			catch (Exception e)
			{
				throw new Exception("Erreur ajout individu " + v_indiv.ToString() + " : " + e.Message);
			}
		}

        public void clear()
        {
            _individus.Clear();
            _Names.Clear();
            _individusID.Clear();
            _Badges.Clear();
            _badgesLu.Clear();
            _divisions.Clear();
        }

        /// <summary>
        /// Scans the whole list; with withoutPassageOK true (the default), people whose passageOK
        /// is set are left out.
        /// </summary>
        public ArrayList getIndividusOfDivision(string v_division)
        {

            ArrayList l = new ArrayList();
            foreach (IndivInfoBase ind in individus)
                if (ind.divisionDes == v_division)
                    if (!_withoutPassageOK || !ind.passageOK)
                         l.Add(ind);
            return l;
        }

        /// <summary>
        /// Returns the designations in sorted order, each listed once.
        /// </summary>
        public IList getDivisionsDesignationList()
        {
            return _divisions.GetKeyList();
        }

        #endregion
        #region Serialisation
        public void Serialize(Stream stream)
        {
            Serialize(stream, false, 0);
        }

        /// <summary>
        /// Sends the header and then each individual. When waitACK is set, it blocks after each one
        /// until the peer answers with the ACK byte, at most timeoutACK_ms on a stream with timeouts.
        /// </summary>
        public void Serialize(Stream stream, bool waitACK, int timeoutACK_ms)
		{
            // Reader and writer wrap the same stream, so ACK bytes are read from the connection
            // the records go to; neither one is disposed, so the stream stays open.
            BinaryWriter writer = new BinaryWriter(stream);
            BinaryReader readerACK = null;
            int old_timeout = 0;
            try
            {
                if (waitACK)
                {
                    readerACK = new BinaryReader(stream);
                    // The read timeout is changed only on streams that support timeouts, and the
                    // finally block restores it even when waiting fails.
                    if (stream.CanTimeout)
                    {
                        old_timeout = stream.ReadTimeout;
                        stream.ReadTimeout = timeoutACK_ms;
                    }
                }

                writer.Write(_versionClass);
                writer.Write(_lastListIndividuMAJ_Ticks);
                writer.Write(_individus.Count);

                foreach (IndivInfoBase ind in _individus)
                {
                    ind.Serialize(writer);

                    if (waitACK)
                        doWaitACK(readerACK, timeoutACK_ms, ind);
                }

                writer.Flush();
            }
            finally
            {
                if (waitACK && stream.CanTimeout)
                    stream.ReadTimeout = old_timeout;
            }        
		}

        /// <summary>
        /// Any byte other than ACK, an end of stream or a timeout is logged and rethrown, which
        /// ends Serialize.
        /// </summary>
        private void doWaitACK(BinaryReader readerACK, int timeoutACK_ms, IndivInfoBase ind)
        {
            try
            {
                if (readerACK.ReadByte() != ACK)
                    throw new Exception("Erreur communication (doWaitACK)");
            }
            catch (Exception e)
            {
                QUAMERAConsoleCE.addLineIfDebug2( "TimeOut doWaitACK " + e.Message);
                throw e;
            }
        }


        public void Deserialize(Stream stream)
        {
            Deserialize(stream, null);
        }
		
        public void Deserialize(Stream stream, ProgressDelegate progress)
		{
            Deserialize(stream, progress, false);
        }

        /// <summary>
        /// Entries are added to whatever the list already holds; call clear first to get a fresh
        /// list.
        /// </summary>
        public void Deserialize(Stream stream, ProgressDelegate progress, bool sendACK)
        {
            
            BinaryReader reader = new BinaryReader(stream);
            BinaryWriter writer=null;
            if (sendACK)
                writer = new BinaryWriter(stream);

            _versionSerialisation = reader.ReadInt32();
            _lastListIndividuMAJ_Ticks = reader.ReadInt64();
            

            int Count = reader.ReadInt32();
            QUAMERAConsoleCE.addLineIfDebug2( " - ListIndividu.Deserialize : Nombre = " + Count.ToString());
            // After each person, progress (if given) receives the total and the zero-based index,
            // and a false answer throws and stops the load.
            for (int i = 0; i < Count; i++)
			{
				IndivInfoBase ind=new IndivInfoBase();
			    try
				{
				    ind.Deserialize(reader);
                    // The ACK goes out right after a record is read and before add, so the sender
                    // can write the next record; a failing add still throws after the ACK was
                    // sent.
                    if (sendACK)
                        writer.Write(ACK);
				    add(ind);

                }
				catch (Exception e)
				{
                    // Any read or add error is logged and rethrown with its message, which stops
                    // the load and keeps the people read so far.
                    string m="";
                    try{
					    m = e.Message;
                    }catch{}
					QUAMERAConsoleCE.addLine("Erreur ListIndividu.Deserialize " + m);
					throw new Exception("Erreur ListIndividu.Deserialize " + m);
				}

				//Notifier l'avancement 
				if( progress!= null )
					if( !progress(Count, i, string.Empty) )
						throw new Exception("Arrêt du traitement");
			}
            QUAMERAConsoleCE.addLineIfDebug2(" - Fin ListIndividu.Deserialize ");
		}
		#endregion
        #region Load / save txt file
        /// <summary>
        /// Clears the list first; lines that fail to parse or to add are skipped without notice.
        /// </summary>
        public void loadFromTextFile(string filename)
        {
            clear();
            StreamReader s = new StreamReader(filename);
            try
            {
                string line;
                while ((line = s.ReadLine())!=null)
                {
                    try
                    {
                        IndivInfoBase ib = new IndivInfoBase(line);
                        add(ib);
                    }
                    catch { }
                }
            }
            finally
            {
                s.Close();
            }
        }

        /// <summary>
        /// Writes one toText line per person, so read badges, photo and passageOK are not saved.
        /// </summary>
        public void saveToTextFile(string filename)
        {
            using (StreamWriter s = new StreamWriter(filename))
            {
                foreach (IndivInfoBase ind in individus)
                {
                    s.WriteLine(ind.toText());
                }
                s.Close();
            }
        }
        #endregion

        #region Constructeurs
        public ListIndividuInfo()
        {
        }
        #endregion

        #region Accesseurs

        /// <summary>
        /// Travels in the binary header; Deserialize replaces it with the sender's value.
        /// </summary>
        public long lastListIndividuMAJ_Ticks
        {
            get
            {
                return _lastListIndividuMAJ_Ticks;
            }
            set
            {
                _lastListIndividuMAJ_Ticks = value;
            }
        }
        #endregion
    }
}
