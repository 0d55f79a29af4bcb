using System;
using System.IO;

namespace MIVENIX
{
	/// <summary>
	/// Verification d'un accès.
	/// </summary>
	public class CheckAccesInfos : QUAMERA.SerializableQUAMERA
	{
		/// <summary>
		/// Starts at the current class version; Serialize writes it as the header and uses it to
		/// decide which trailing fields follow, so a lowered value yields the older format.
		/// </summary>
		private int _versionSerialisation = _versionClassCheckAcces;

		private SendCheckAccesInfo _input = null;
		private codeAcces _codeRetour;
		private IndivInfoBase _individu = null;
		private decimal _soldeService;
		private bool _displaySolde;
		private decimal _montantRepas = 0;
		private decimal _montantPassage = 0;
		private DateTime _finDroits;
		/// <summary>
		/// -1 means no meal credit is tracked; creditRepasExists treats any value of 0 or more as
		/// present, so 0 is a real credit of zero.
		/// </summary>
		private int _creditRepas = -1;
		private bool _alarmCreditRepas;
		private string _message = "";
		private string _messageLog = "";
		private int _countPassageOnReader = -1;
		private int _countPassageOnService = -1;
		private BadgeBase _badge = null;
		private bool _forceAccessAllowed;
		private Service _service = Service.C_Restauration;
		private DateTime _dateRepasResa;
		private string _prestationDes = "";
		private DateTime _dateheureServeur;
		private string _codeBarre = "";
		/// <summary>
		/// -1 means not set, and NPhotosMax then falls back to the meal credit.
		/// </summary>
		private int _NPhotosMax = -1;
		private bool _boissonAdd;
 
		public string essaiNouveauChamp = "_essaiNouveauChamp";
		public void setVersionSerialisation(int value) { _versionSerialisation = value; }
		public int getVersionSerialisation() { return _versionSerialisation; }
		public codeAcces codeRetour {get{return _codeRetour;} set{_codeRetour = value;}}
		public IndivInfoBase individu {get{return _individu;} set{_individu = value;}}
		public decimal soldeService {get{return _soldeService;} set{_soldeService = value;}}
		public bool displaySolde {get{return _displaySolde;} set{_displaySolde = value;}}
		public decimal montantRepas {get{return _montantRepas;} set{_montantRepas = value;}}
		public decimal montantPassage {get{return _montantPassage;} set{_montantPassage = value;}}
		public DateTime finDroits {get{return _finDroits;} set{_finDroits = value;}}
		public int creditRepas {get{return _creditRepas;} set{_creditRepas = value;}}
		public bool alarmCreditRepas {get{return _alarmCreditRepas;} set{_alarmCreditRepas = value;}}
		/// <summary>
		/// With no explicit value this returns _creditRepas, which may itself be -1.
		/// </summary>
		public int NPhotosMax { get { if (_NPhotosMax == -1) return _creditRepas; else return _NPhotosMax; } set { _NPhotosMax = value; } }
		public string message {get{return _message;} set{_message = value;}}
		public string messageLog { get { return _messageLog; } set { _messageLog = value; } }
		public BadgeBase badge { get { return _badge; } set { _badge = value; } }
		public bool forceAccessAllowed { get { return _forceAccessAllowed; } set { _forceAccessAllowed = value; } }
		public int countPassageOnService {get{return _countPassageOnService;} set{_countPassageOnService = value;}}
		public int countPassageOnReader {get{return _countPassageOnReader;} set{_countPassageOnReader = value;}}
		public DateTime dateRepasResa {get{return _dateRepasResa;} set{_dateRepasResa = value;}}
		/// <summary>
		/// Returns 0 when no input request is attached.
		/// </summary>
		public int readerId {get{if (_input != null) return _input.readerId; else return 0;}}
		public Service service { get { return _service; } set { _service = value; } }
		public DateTime dateheureServeur { get { return _dateheureServeur; } set { _dateheureServeur = value; } }
		public string prestationDes { get { return _prestationDes; } set { _prestationDes = value; } }
		public string codeBarre { get { return _codeBarre; } set { _codeBarre = value; } }
		public bool boissonAdd { get { return _boissonAdd; } set { _boissonAdd = value; } }
		public SendCheckAccesInfo inputInfos { get { return _input; } set { _input = value; } }

		/// <summary>
		/// Round-trips through a key/value string so these fields travel as one serialized string
		/// without changing the binary layout.
		/// </summary>
		public string complement {get{return getComplement();}set{setComplement(value);}}
		public void setComplement(string value)
		{
			// An empty or null string leaves every field unchanged rather than resetting it.
			if (value == "" || value == null || value == string.Empty) return;
			QUAMERA.Complement cp = new QUAMERA.Complement(value);
			if (cp.keyExists("montantPassage")) montantPassage = QUAMERA.QUAMERAConvert.stringToDecimal(cp.getValue("montantPassage"));
			if (cp.keyExists("montantRepas")) montantRepas = QUAMERA.QUAMERAConvert.stringToDecimal(cp.getValue("montantRepas"));
			if (cp.keyExists("codeBarre")) _codeBarre = cp.getValue("codeBarre");
			if (cp.keyExists("boissonAdd")) _boissonAdd = (cp.getValue("boissonAdd") == "1");
		}
		private string getComplement()
		{
			QUAMERA.Complement cp = new QUAMERA.Complement();
			// Zero amounts, an empty bar code and a false flag are omitted, so reading the string
			// back leaves those fields at their current values.
			if (montantPassage != 0) cp.setValue("montantPassage", montantPassage.ToString());
			if (montantRepas != 0) cp.setValue("montantRepas", montantRepas.ToString());
			if (_codeBarre != "") cp.setValue("codeBarre", _codeBarre);
			if (_boissonAdd) cp.setValue("boissonAdd", QUAMERA.QUAMERAConvert.boolToInt(_boissonAdd).ToString());
			return cp.ToString();
		}

	
		public CheckAccesInfos()
		{
			// Sets the end of rights 1000 days in the past as a "no end date" marker;
			// finDroitsExists treats anything older than 900 days as absent, leaving a 100-day
			// margin.
			_finDroits = System.DateTime.Now.AddDays(-1000);
			_creditRepas = -1;
		}
		public CheckAccesInfos(SendCheckAccesInfo vinput):this()
		{
			_input = vinput;
		}
		public CheckAccesInfos(PassageInfos vpassageInfos)
			: this()
		{
			_input = new SendCheckAccesInfo(vpassageInfos);
		}


		/// <summary>
		/// Field order here must match Deserialize exactly; fields for versions 2 to 6 are appended
		/// only at the end, so older readers can stop after the badge block.
		/// </summary>
		public void Serialize(Stream stream)
		{
			int oui = 1;
			int non = 0;
			BinaryWriter sw = new BinaryWriter(stream);
			sw.Write(_versionSerialisation); //version serialisation
			sw.Write((int)_codeRetour);
			sw.Write(_displaySolde);
			// The balance travels as a double, so decimal precision beyond double is lost on the
			// round trip.
			sw.Write((double)_soldeService);
			sw.Write(_creditRepas);
			sw.Write(_finDroits.Ticks);
			sw.Write(_forceAccessAllowed);
			sw.Write(_message);
			sw.Write(_countPassageOnReader);
			sw.Write(_countPassageOnService);
			sw.Write(complement);
		
			// Flushes buffered bytes before the nested objects write straight to the underlying
			// stream; without it their bytes could land ahead of these fields.
			sw.Flush();
			// A 1 or 0 int flag precedes each optional object so the reader knows whether to read
			// it.
			if (_individu != null)
			{
				sw.Write(oui);
				_individu.Serialize(stream);
			}
			else sw.Write(non);
			if (_badge != null)
			{
				sw.Write(oui);
				_badge.Serialize(stream);
			}
			else sw.Write(non);
			
			//VERSION 2 (ajout d'un nouveau champ)
			if (_versionSerialisation > 1) sw.Write(essaiNouveauChamp);

			//VERSION 3
			if (_versionSerialisation > 2) sw.Write((int)_service);

			//VERSION 4
			if (_versionSerialisation > 3) sw.Write(_alarmCreditRepas);
			//VERSION 5
			if (_versionSerialisation > 4) sw.Write(_dateRepasResa.Ticks);

			//VERSION 6
			if (_versionSerialisation > 5) sw.Write(_dateheureServeur.Ticks);
		}
		/// <summary>
		/// The version read from the stream drives which trailing fields are read; the absent ones
		/// keep their defaults.
		/// </summary>
		public void Deserialize(Stream stream)
		{
			int oui = 0;
			BinaryReader reader = new BinaryReader(stream);
			_versionSerialisation = reader.ReadInt32();
			
			_codeRetour = (codeAcces)reader.ReadInt32();
			_displaySolde = reader.ReadBoolean();
			_soldeService = (decimal) reader.ReadDouble();
			_creditRepas = reader.ReadInt32();
			_finDroits = new DateTime(reader.ReadInt64());
			_forceAccessAllowed = reader.ReadBoolean();
			_message = reader.ReadString();
			_countPassageOnReader = reader.ReadInt32();
			_countPassageOnService = reader.ReadInt32();
			// Goes through the complement setter, so amounts, bar code and drink flag are filled
			// from the string.
			complement= reader.ReadString();
			
			// Any value other than 1 means the object is absent and nothing more is read for it.
			oui = reader.ReadInt32();
			if (oui == 1)
			{
				_individu = new IndivInfoBase();
				_individu.Deserialize(stream);
			}

			oui = reader.ReadInt32();
			if (oui == 1)
			{
				_badge = new BadgeBase();
				_badge.Deserialize(stream);
			}

			if (_versionSerialisation > 1) essaiNouveauChamp = reader.ReadString();
			if (_versionSerialisation > 2) _service = (Service) reader.ReadInt32();
			if (_versionSerialisation > 3) _alarmCreditRepas = reader.ReadBoolean();
			if (_versionSerialisation > 4) _dateRepasResa = new DateTime(reader.ReadInt64());
			if (_versionSerialisation > 5) _dateheureServeur = new DateTime(reader.ReadInt64());
		}
		public bool finDroitsExists()
		{
			// True only when the date is within the last 900 days or later, which excludes the
			// -1000-day default set by the constructor.
			return (_finDroits > DateTime.Now.AddDays(-900));
		}
		public bool creditRepasExists()
		{
			return (_creditRepas >= 0);
		}
		private string getActivatedStr(bool value)
		{
			if (value) return "activé";
			else return "désactivé";
		}
		/// <summary>
		/// The individual's name takes priority, then a disposable badge number, then the label of
		/// a technical badge's function; returns an empty string if none applies.
		/// </summary>
		public string GetBadgeTypeDisplay_Or_Nomprenom(bool addDivision)
		{
			string s = "";
			if (individu != null && individu.NomPrenom != "") 
			{
				if (addDivision && individu.divisionDes.Length > 0) s = individu.divisionDes + " " + individu.NomPrenom;
				else s = individu.NomPrenom; 
			}
			else if (badge != null && badge.Type == BadgeType.BadgeJetable) s = "Badge jetable " + badge.num.ToString();
			else if (badge != null && badge.Type == BadgeType.BadgeTechnique) 
			{
				switch (badge.Fonction)
				{
					case BadgeFonction.FB_Compteur: s = "Compteur"; break;
					case BadgeFonction.FB_LaisserPasser: s = "Laisser passer"; break;
					case BadgeFonction.FB_ForcerRefus: s = "Forcer refus"; break;
					case BadgeFonction.FB_EssaiOuverture: s = "Essai ouverture"; break;
					case BadgeFonction.FB_CleControleDebit: s = "Contrôle financier"; break;
					case BadgeFonction.FB_CleControleAcces: s = "Contrôle des horaires"; break;
					case BadgeFonction.FB_CleControleReservation: s = "Contrôle résa"; break;
				}
			}
			return s;
		}
		public void Test(IndivInfoBase v_individu, SendCheckAccesInfo v_input)
		{
			_individu = v_individu;
			_input = v_input;
			_soldeService = (decimal)10.25;
			_codeRetour = codeAcces.Passage_Autorise;
			_finDroits = DateTime.Now;
		}
		public override string ToString()
		{
			string s = "";

			s = s + " " + _prestationDes;
			s = s + " - " + codeAccesStr.toString(_codeRetour);

			if (message != "") s = s + " - " + message;
			if (_badge != null) s = s + " - " + "Badge " + _badge.num.ToString();
			if (_individu != null) s = s + " - " + "Individu : " + _individu.NomPrenom + " - " + "Division : " + _individu.divisionDes;
			else if (_input != null) s = s + " - " + "Lecteur : " + _input.readerId.ToString();
			if (codeRetour == codeAcces.Passage_Autorise && service == Service.C_Reservation) s = s + " - " + "Repas réservé pour le " + dateRepasResa.ToString("dd/MM/yy");

			return s;
		}
		public string ToStringFormat()
		{
			string s = "";

			s = s + QUAMERA.QUAMERAString.padRightOrTrunc(_prestationDes, 12);

			if (_badge != null) s = s + " - " + QUAMERA.QUAMERAString.padRightOrTrunc(_badge.num.ToString(),12);
			else s = s + " - " + QUAMERA.QUAMERAString.padRightOrTrunc("", 12);

			if (_individu != null) s = s + " - " + QUAMERA.QUAMERAString.padRightOrTrunc(_individu.NomPrenom, 22);
			else if (_badge != null && _badge.Type == BadgeType.BadgeJetable) s = s + " - " + QUAMERA.QUAMERAString.padRightOrTrunc("Badge jetable", 22);
			else s = s + " - " + QUAMERA.QUAMERAString.padRightOrTrunc("", 22);

			// Refused passages show the code and message padded to 23 characters, plus the log
			// message; allowed reservation passages show the meal date instead.
			if (codeRetour != codeAcces.Passage_Autorise)
			{
				s = s + " - " + QUAMERA.QUAMERAString.padRightOrTrunc(codeAccesStr.toString(_codeRetour) + " " + message, 23);
				if (messageLog != string.Empty) s = s + " - " + messageLog;
			}
			else if (_service == Service.C_Reservation) s = s + " - " + "Repas réservé pour le " + _dateRepasResa.ToString("dd/MM/yy");

			// For unknown, invalid or inapplicable badges, the raw badge value read is appended to
			// help identify it.
			if (inputInfos != null && (codeRetour == codeAcces.Badge_Inconnu || codeRetour == codeAcces.Badge_Invalide || codeRetour == codeAcces.Badge_Inapplicable))
			{
				s = s + " - " + "Badge lu : " + inputInfos.badge;
			}
			return s;
		}
		public string ToStringDetail()
		{
			string s = ToString();

			if (montantPassage > 0) s = s + " - " + "Mt : " + montantPassage.ToString();
			if (displaySolde) s = s + " - " + "Solde : " + _soldeService.ToString();
			if (creditRepasExists()) s = s + " - " + "Crédit repas : " + _creditRepas.ToString();
			if (finDroitsExists()) s = s + " - " + "Fin de droits : " + _finDroits.ToString("dd/MM/yy");

			return s;
		}
		public string ToStringSoldeInfo()
		{
			string s = "";

			if (displaySolde) s = s + " - " + "Solde : " + _soldeService.ToString();
			if (creditRepasExists()) s = s + " - " + "Crédit repas : " + _creditRepas.ToString();
			if (finDroitsExists()) s = s + " - " + "Fin de droits : " + _finDroits.ToString("dd/MM/yy");

			return s;
		}
		public string ToStringCompte()
		{
			// Format is "reader / service", for example "12 / 340".
			return _countPassageOnReader.ToString() + " / " + _countPassageOnService.ToString();
		}
	
		/// <summary>
		/// Current format version written by Serialize; raising it means appending new fields at
		/// the end of both Serialize and Deserialize.
		/// </summary>
		public static int _versionClassCheckAcces = 6;
	}

	//classe de dialogue entre l'appareil de supervision et le serveur
	//l'appareil de supervision envoie un ordre au serveur 
	//il récupère le résultat dans la foulée
	//les commandes peuvent être accompagnée d'une valeur éventuelle
	public class CheckAccesCommand
	{

		public enum Command
		{
			NO_COMMAND = 0,
			ACK,// demande de mise en place de synchronisattion au lecteur
			QUIT,//arret de la transmission
			CHECK_ACCES,//verifier le badge pour un passage
			CHECK_ACCES_RESULT,//resultat CheckAccesInfos de la demande CHECK_ACCES
			PHOTO,//demande photo d'un badge
			PHOTO_RESULT_NO_PHOTO,//résultat envoyé au lecteur de la demande PHOTO
			PHOTO_RESULT,//résultat envoyé en retour de la demande PHOTO
			LIST_INDIVIDU,//envoi de la liste des individus au demandeur
			LIST_INDIVIDU_WITH_HAVEPHOTO,//envoi de la liste des individus au demandeur
			LIST_INDIVIDU_RESULT,//résultat envoyé en retour de la demande LIST_INDIVIDU
			GET_CONFIG,//demander la configuration
			GET_CONFIG_RESULT,//résultat des paramètres envoyé en retour de la demande GETCONFIG
			GET_CONFIG_NO_RESULT,//résultat des paramètres envoyé en retour de la demande GETCONFIG
			GET_TOUCHPANEL_CONFIG,//demander la touchpanel configuration
			GET_TOUCHPANEL_CONFIG_RESULT,//résultat des paramètres de la touchpanel envoyé en retour de la demande
			GET_COUNT_PASSAGE,//demander le count des passages
			GET_COUNT_PASSAGE_RESULT,//résultat count des passages envoyé en retour de la demande
			ASK_ACTION_TODO,//demander au serveur s'il mettre à jour les photos ou toutes les photos
			ACTION_LOAD_ALL_PHOTO,//demande de charger toutes les photos du serveur vers le lecteur
			ACTION_LOAD_INDIVIDU,
			ACTION_LOAD_MAJ,
			ACTION_GET_CONFIG,
			ACTION_RESTART,
			LOAD_MAJ,//demande du lecteur de recevoir les individus modifiés
			LOAD_MAJ_RESULT,//result des individus modifiés
			MESSAGE,//pour spécifier un message
			TEST_CONNEXION,//pour savoir si être sur serveur ou pas
			SAVE_PASSAGE_DONE,//sauvegarde du passage fait au lecteur dans la base
			SAVE_PASSAGE_DONE_NO_REPONSE,//sauvegarde du passage fait au lecteur dans la base
			GET_INDIVIDU_INFOSSOLDE,//retourne juste les infos de solde de l'individu
			SAVE_PRE_ENCAISSEMENT,
			NACK,
			GET_COUNT_PASSAGE_READER,
			GET_INDIVIDU_RESA_INFOS,
			SAVE_INDIVIDU_RESA,
			SENDFILE,
			LOAD_FICHIER_BADGES,
			DELETE_NEXT_RESA,
			DELETE_NEXT_RESA_RESULT,
			LOAD_FICHIER_INDIVIDUS,
			DISPLAY_CHECK_ACCES_RESULT,
			STOP_SERVER,
			RELAYS_ALWAYS_OPEN,
			RELAYS_ALWAYS_CLOSE,
			RELAYS_ACTIVE,
			ENROLLER_BADGE,
			GET_INDIVIDU_INFOS,
		}

		public CheckAccesCommand()
		{
		}

		/// <summary>
		/// Parses "reader,service"; a missing or non-numeric part becomes 0, so "5" gives {5, 0}.
		/// </summary>
		public static int[]  countPassageReaderAndServiceFromString (string v_countStr)
		{
			string[] c= v_countStr.Split(',');
			int[] v= new int[2];
			try
			{
				v[0] = int.Parse(c[0]);
			}
			catch
			{
				v[0] = 0;
			}
			try
			{
				v[1] = int.Parse(c[1]);
			}
			catch
			{
				v[1] = 0;
			}
			return v;

		}
		public static string countPassageReaderAndServiceToString (int v_countreader, int v_countservice)
		{
			return v_countreader.ToString() + "," + v_countservice.ToString() ;
		}
		public static string GetCommandStr(CheckAccesCommand.Command cmd)
		{
			return cmd.ToString();
		}

	}
}
