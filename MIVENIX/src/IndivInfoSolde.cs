/*
 * Carries a person's balances for the terminals: SoldeService is one balance for a service and
 * sub-service, and IndivInfoSolde extends IndivInfoBase with an array of them plus codeRetour and
 * NPreEncaissement. The soldeResto, soldeForfait, soldeTicket and creditRepas properties pick
 * restauration entries by sub-service, 1 or 2. IndivInfoSolde's Serialize and Deserialize append
 * the balance count, each SoldeService record, codeRetour and NPreEncaissement after the
 * IndivInfoBase record, so both ends must use these methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QUAMERA;

namespace MIVENIX
{
    [Serializable]
    public class SoldeService : SerializableQUAMERA
    {
        static int _versionClass = 1;
        private int _versionSerialisation = _versionClass;

        #region Serialisation
        public void Deserialize(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Deserialize(reader);
        }

        public void Serialize(Stream stream)
        {
            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
            Serialize(writer);
            writer.Flush();
        }

        /// <summary>
        /// Must read in the same order Serialize writes; the balance round-trips through a double,
        /// so digits beyond double precision are not kept.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            _versionSerialisation = reader.ReadInt32();
            service = (Service)reader.ReadInt32();
            sous_service = reader.ReadInt32();
            solde = (decimal)reader.ReadDouble();
            creditPassage = reader.ReadInt32();
            prepaiement = reader.ReadBoolean();
        }


        public void Serialize(BinaryWriter writer)
        {
            writer.Write(_versionClass);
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
        #endregion
        public Service service;
        public int sous_service;
        public decimal solde;
        public int creditPassage;
        public bool prepaiement;

    }
}

namespace MIVENIX
{
    //Solde de services disponibles aux bornes QUAMERA


    /// <summary>
    /// Liste de financements SCOLAIRE Ou HOTELIER
    /// </summary>

    [Serializable]
	public class IndivInfoSolde : IndivInfoBase
	{
		/// <summary>
		/// Null until set or deserialized; every lookup below treats null and an empty array alike,
		/// as no balances.
		/// </summary>
		private SoldeService[]	_soldeServices;		
        public codeAcces codeRetour;
        public int NPreEncaissement;
        
        #region Accesseurs
        /// <summary>
        /// Sums every restauration entry of the person's kind: sub-service 1 when forfait, 2
        /// otherwise. For example, entries (restauration, 1, 10) and (restauration, 2, 5) give 10
        /// for a forfait person and 5 for anyone else; no entries give 0.
        /// </summary>
        public decimal soldeResto
        {
            get
            {
                decimal solde = new decimal();
                if (_soldeServices!=null)
                {
                    foreach (SoldeService ss in _soldeServices)
                        if (ss.service == Service.C_Restauration)
                            if (_isForfait && ss.sous_service == 1)
                                solde += ss.solde;
                            else if (!_isForfait && ss.sous_service == 2)
                                solde += ss.solde;
                }

                return solde;
            }
        }

        public bool haveSoldeInfos
        {
            get
            {
                return (_soldeServices != null && _soldeServices.Length!=0);
            }
        }

        /// <summary>
        /// Takes the first restauration entry with sub-service 1, or 0 when there is none; unlike
        /// soldeResto it ignores isForfait and any later matching entries.
        /// </summary>
        public decimal soldeForfait
        {
            get
            {
                if (_soldeServices != null)
                {
                    foreach (SoldeService ss in _soldeServices)
                        if (ss.service == Service.C_Restauration && ss.sous_service == 1)
                            return ss.solde;
                }
                return new decimal (0);
            }
        }

        public decimal soldeTicket
        {
            get
            {
                if (_soldeServices != null)
                {
                    foreach (SoldeService ss in _soldeServices)
                        if (ss.service == Service.C_Restauration && ss.sous_service == 2)
                            return ss.solde;
                }
                return new decimal(0);
            }
        }

        /// <summary>
        /// Takes creditPassage from the first restauration entry with sub-service 2; -1 means there
        /// is no such entry, and ToStringDetail uses that to leave the credit out.
        /// </summary>
        public int creditRepas
        {
            get
            {
                if (_soldeServices != null)
                {
                    foreach (SoldeService ss in _soldeServices)
                        if (ss.service == Service.C_Restauration && ss.sous_service == 2)
                            return ss.creditPassage;
                }
                return -1;
            }
        }

        /// <summary>
        /// Returns the first entry matching both keys, or null.
        /// </summary>
        public SoldeService soldeService(Service service, int sous_service)
        {
            if (_soldeServices != null)
            {
                foreach (SoldeService ss in _soldeServices)
                    if (ss.service == service && ss.sous_service == sous_service)
                        return ss;
            }
            return null;
        }

		public SoldeService[] soldeServices
		{
			get{return _soldeServices;}
			set{_soldeServices=value;}
		}
		#endregion

        #region Serialisation
        /// <summary>
        /// Declared with new, so it runs only when the static type is IndivInfoSolde; through an
        /// IndivInfoBase reference only the base record is written. A null array is written as
        /// count 0.
        /// </summary>
        public new void Serialize(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            base.Serialize(writer);
            int length = 0;
            if (_soldeServices != null)
                length = _soldeServices.Length;
            writer.Write(length);
            if (_soldeServices != null)
            {
                foreach (SoldeService ss in _soldeServices)
                    ss.Serialize(writer);
            }
            writer.Write((int)codeRetour);
            writer.Write(NPreEncaissement);
            writer.Flush();
        }

        public new void Deserialize(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            base.Deserialize(reader);
            // A negative count throws. A count of 0 leaves an empty array rather than null, so
            // haveSoldeInfos is false either way.
            int length = reader.ReadInt32();
            if (length < 0)
                throw new InvalidDataException("Nombre de soldes invalide : " + length.ToString());
            List<SoldeService> soldeServices = new List<SoldeService>();
            for (int i = 0; i < length; i++)
            {
                SoldeService ss = new SoldeService();
                ss.Deserialize(reader);
                soldeServices.Add(ss);
            }
            _soldeServices = soldeServices.ToArray();

            codeRetour = (codeAcces)reader.ReadInt32();
            NPreEncaissement = reader.ReadInt32();
        }

        #endregion

        /// <summary>
        /// NPreEncaissement starts at -1 rather than 0.
        /// </summary>
        public IndivInfoSolde()
		{
            NPreEncaissement = -1;
        }

        /// <summary>
        /// Base text followed directly by codeRetour's name, then the balance of the person's kind
        /// and the meal credit when one exists.
        /// </summary>
        public string ToStringDetail()
        {
            string s = base.ToString();
            s += codeRetour.ToString();
            if (haveSoldeInfos)
            {
                if (this.isForfait)
                    s += " - Solde forfait : " + soldeForfait.ToString();
                else
                    s += " - Solde ticket : " + soldeTicket.ToString();
                if (creditRepas >= 0)
                    s += " - Crédit repas : " + creditRepas.ToString();
            }

            return s;
        }

    }
}
