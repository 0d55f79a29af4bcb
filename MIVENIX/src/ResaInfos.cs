/*
 * Carries meal reservations between client and server in a versioned binary format. A ResaInfos is
 * one reservation request or result, with its reserved day, meal, reader and return code.
 * IndividuResaInfos groups the reservations of one individual with optional individual details and
 * a server timestamp. Each class writes its version number first, and Deserialize must read the
 * fields in exactly the order Serialize writes them. IndividuResaInfos hands each entry to the
 * ResaInfos reader and writer overloads, so all entries share one stream.
 */
using System;
using System.Collections;
using System.IO;
using QUAMERA;

namespace MIVENIX
{
    public class ResaInfos : SerializableQUAMERA
	{
		public  int id_web;
		public  long id_mivenix;
		public  int individu;
		public  int prestation;
		public  DateTime jourReserved;
        public  DateTime jourOfResa;
		public  int repas;
		public  int lecteur;
		public  bool enregistrer;
        public  bool doDelete;
        /// <summary>
        /// Stays NotDefined until a reply sets it; ToString treats NotDefined as a request that has
        /// not been answered yet.
        /// </summary>
        public codeAcces codeRetour = codeAcces.NotDefined;
        [QUAMERAStringOutputAttribute(QUAMERAStringFormat.CURRENCY)]
        public decimal montant;
        private static int _versionClass = 1;
        private int _versionSerialisation = _versionClass;
        /// <summary>
        /// Chooses the wording from enregistrer alone and adds the day, the prestation and the
        /// individual id.
        /// </summary>
        public string ToStringDetail() 
        {
            if (enregistrer)
                return "Repas réservé pour le " + jourReserved.ToString("dddd dd MMMM") + " - Prestation : " + prestation.ToString()+ " - IndividuID : " + individu.ToString(); 
            else
                return "Non réservé : " + codeRetour.ToString() + " (" + jourReserved.ToString("dddd dd MMMM") + " - Prestation : " + prestation.ToString() + " - IndividuID : " + individu.ToString() + ")";
        }

        /// <summary>
        /// Cases are checked in order: a deletion request comes first, then a confirmed reservation
        /// (enregistrer with Passage_Autorise), then an unanswered request, and otherwise a refusal
        /// with its code. Days print as weekday, day and month in the current culture.
        /// </summary>
        public override string ToString()
        {
            if (doDelete)
                return  "Demande de suppression de la réservation : " + jourReserved.ToString("dddd dd MMMM");
            else if (enregistrer && codeRetour == codeAcces.Passage_Autorise)
                return "Repas réservé pour le " + jourReserved.ToString("dddd dd MMMM");
            else 
            {
                if (codeRetour == codeAcces.NotDefined)
                    return "Demande enregistrée pour le : " + jourReserved.ToString("dddd dd MMMM");
                else
                    return "Non réservé : " + codeRetour.ToString() + " (" + jourReserved.ToString("dddd dd MMMM") + ")";
            }
        }
        #region Serialisation
        /// <summary>
        /// The version is read but does not change the layout; individu and montant are not in the
        /// stream, so they keep their default values here.
        /// </summary>
        public void Deserialize(System.IO.BinaryReader reader)
        {
            _versionSerialisation = reader.ReadInt32();

            id_mivenix = reader.ReadInt64();		
            id_web = reader.ReadInt32();
            //codeRetour
            codeRetour = (codeAcces)reader.ReadInt32();
            enregistrer = reader.ReadBoolean();
            doDelete = reader.ReadBoolean();
            // Dates travel as Ticks, so their DateTimeKind is not kept.
            jourOfResa = new DateTime(reader.ReadInt64());
            jourReserved = new DateTime(reader.ReadInt64());
            lecteur = reader.ReadInt32();
            prestation = reader.ReadInt32();
            repas = reader.ReadInt32();


        }

        /// <summary>
        /// The reader is not disposed, so the stream stays open for whatever follows.
        /// </summary>
        public void Deserialize(Stream stream)
        {
            System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
            Deserialize(reader);

        }

        public void Serialize(System.IO.BinaryWriter writer)
        {
            writer.Write(getVersionSerialisation());

            writer.Write(id_mivenix);
            writer.Write(id_web);
            writer.Write((int)codeRetour);
            writer.Write(enregistrer);
            writer.Write(doDelete);
            writer.Write(jourOfResa.Ticks);
            writer.Write(jourReserved.Ticks);
            writer.Write(lecteur);
            writer.Write(prestation);
            writer.Write(repas);

        }

        /// <summary>
        /// Flushes but does not dispose the writer, which leaves the stream open.
        /// </summary>
        public void Serialize(Stream stream)
        {
            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
            Serialize(writer);
            writer.Flush();
            
        }

        public int getVersionSerialisation()
        {
            return _versionSerialisation;
        }

        public void setVersionSerialisation(int value)
        {
            _versionSerialisation = value;
        }
        #endregion
        public ResaInfos()
        {
        }
	};

    public class IndividuResaInfos : SerializableQUAMERA	
    {
        public ArrayList resas = new ArrayList();
        public IndivInfoBase individuInfos = null;
        public codeAcces codeRetour;
        private DateTime _dateheureServeur;

        public DateTime dateheureServeur
        {
            get { return _dateheureServeur; }
            set { _dateheureServeur = value; }
        }
        private static int _versionClass = 2;
        private int _versionSerialisation = _versionClass;
        /// <summary>
        /// Sets the reader only on entries still at 0 and keeps those that were already assigned.
        /// </summary>
        public void setLecteurIfNotSetted( int lecteurID)
        {
            foreach (ResaInfos rin in resas)
                if (rin.lecteur == 0)
                    rin.lecteur = lecteurID;
        }
        #region Serialisation
        /// <summary>
        /// Layout: version, return code, entry count, each entry, an int flag of 1 when individual
        /// details follow, then the server time in Ticks when the version is above 1. The version
        /// comes from the stream, so version 1 data without a time still reads. Entries are
        /// appended to the existing list.
        /// </summary>
        public void Deserialize(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);

            _versionSerialisation = reader.ReadInt32();
            codeRetour =   (codeAcces) reader.ReadInt32();
            Int32 c = reader.ReadInt32();
            ResaInfos resa;
            for (int i = 0; i < c; i++)
            {
                resa = new ResaInfos();
                resa.Deserialize(reader);
                resas.Add(resa);
            }
            bool b = reader.ReadInt32() == 1;
            if (b)
            {
                individuInfos = new IndivInfoBase();
                individuInfos.Deserialize(reader);
            }
            if (_versionSerialisation > 1)
                    _dateheureServeur = new DateTime(reader.ReadInt64());
       }

        public void Serialize(Stream stream)
        {
            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
            writer.Write(getVersionSerialisation());

            writer.Write((int)codeRetour);
            
            writer.Write(resas.Count);
            // Every element of resas must be a ResaInfos, or the cast in this loop throws.
            foreach (ResaInfos r in resas)
                r.Serialize(writer);


            if (individuInfos == null)
                writer.Write(0);
            else
            {
                writer.Write(1);
                individuInfos.Serialize(writer);
            }
            // Setting the version to 1 with setVersionSerialisation leaves the time out of the
            // output; a null time is replaced by the current local time, which also changes the
            // field.
            if (_versionSerialisation > 1)
            {
                if (QUAMERADateTime.isNull( _dateheureServeur ))
                    _dateheureServeur = DateTime.Now;
                writer.Write(_dateheureServeur.Ticks);
            }
            writer.Flush();
        }
        public int getVersionSerialisation()
        {
            return _versionSerialisation;
        }

        public void setVersionSerialisation(int value)
        {
            _versionSerialisation = value;
        }
        #endregion
	};
}
