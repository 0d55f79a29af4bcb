/*
 * Packs one access check into a binary message and reads it back: a reader id, a badge or numeric
 * user id, and manual and forced access flags. Serialize writes a fixed header of version, reader
 * id, badge, user id and the two flags, then one complement string from getComplement. That string
 * holds the remaining options: the second badge, photo count, command number, badge format, ticket
 * flag, prestation and enrolment flag. Deserialize reads the same order and passes the string to
 * setComplement, so both methods must change together. Instances are filled through properties or
 * one of several constructors, including one built from a PassageInfos.
 */
using System;
using System.IO;
using QUAMERA;

namespace MIVENIX
{
    /// <summary>
    /// Info envoyée aux bornes 
    /// </summary>

    [Serializable]
    public class SendCheckAccesInfo : SerializableQUAMERA
    {
        private int _userId;
        private int _readerId;
        /// <summary>
        /// Sent only inside the complement, under the key "serialCommandNum", not in the fixed
        /// header.
        /// </summary>
        private int _serialCommandNum;
        private bool _isManuel;
        private bool _forceAccessAllowed;
        private bool _ticketBadge;
        private bool _isSecours;
        private bool _isKorrigoEnrol;
        /// <summary>
        /// Sent only inside the complement, under "NPhotos"; a value that does not parse on the way
        /// in becomes 0.
        /// </summary>
        private int _NPhotos;
        /// <summary>
        /// Sent only inside the complement, under "prestation", and set from the PassageInfos
        /// constructor.
        /// </summary>
        private int _prestation;


        /// <summary>
        /// Starts at the shared check access version, which Serialize always writes whatever this
        /// field holds.
        /// </summary>
        private int _versionSerialisation = CheckAccesInfos._versionClassCheckAcces;

        /// <summary>
        /// Stays empty when the manual-mode constructor fills userId instead, so a message carries
        /// either a badge or a user id from that constructor.
        /// </summary>
        private string _badge="";

        /// <summary>
        /// Sent inside the complement under "badgeOubliPass" and written even when empty, so the
        /// receiver's value is overwritten with "" in that case.
        /// </summary>
        private string _badgeOubliPass = "";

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
        public string badge
        {
            get { return _badge; }
            set { _badge = value; }
        }

        public int userId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        public int readerId
        {
            get { return _readerId; }
            set { _readerId = value; }
        }

        public int serialCommandNum
        {
            get { return _serialCommandNum; }
            set { _serialCommandNum = value; }
        }

        public bool isManuel
        {
            get { return _isManuel; }
            set { _isManuel = value; }
        }

        /// <summary>
        /// Only held in memory: a deserialized instance keeps the time it was created on the
        /// receiving side, not the sender's time.
        /// </summary>
        public DateTime dateTime
        {
            get { return _dateTime; }
            set { _dateTime = value; }
        }

        public bool forceAccessAllowed
        {
            get { return _forceAccessAllowed; }
            set { _forceAccessAllowed = value; }
        }

        public string badgeOubliPass
        {
            get { return _badgeOubliPass; }
            set { _badgeOubliPass = value; }
        }

        public bool ticketBadge
        {
            get { return _ticketBadge; }
            set { _ticketBadge = value; }
        }

        public bool isKorrigoEnrol
        {
            get { return _isKorrigoEnrol; }
            set { _isKorrigoEnrol = value; }
        }

        public int NPhotos
        {
            get { return _NPhotos; }
            set { _NPhotos = value; }
        }


        /// <summary>
        /// This reads and writes the manual flag, not _isSecours.
        /// </summary>
        public bool isSecours
        {
            get { return _isManuel; }
            set { _isManuel = value; }
        }

        public bool isFullBadgeNum
        {
            get { return _isFullBadgeNum; }
            set { _isFullBadgeNum = value; }
        }
        /// <summary>
        /// Defaults to true; only the string constructor with isBadgeNumClient set, or a complement
        /// value, turns it off.
        /// </summary>
        private bool _isFullBadgeNum=true;

        /// <summary>
        /// This is always the inverse of isFullBadgeNum, which defaults to true.
        /// </summary>
        public bool isBadgeNumClient
        {
            get { return !_isFullBadgeNum; }
        }

        /// <summary>
        /// Set once when the object is built, by the field initializer, and never touched by
        /// Deserialize or setComplement.
        /// </summary>
        private DateTime _dateTime = DateTime.Now;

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

        /// <summary>
        /// An empty value changes nothing. Keys that are absent keep their current values. Numeric
        /// values that do not parse become 0.
        /// </summary>
        public void setComplement(string value)
        {
            if (value == "" || value == null || value == string.Empty)
                return;

            // The raw value is parsed into key/value pairs; each option below is looked up by its
            // exact key.
            Complement c = new Complement(value);
            if (c.keyExists("badgeOubliPass"))
                _badgeOubliPass = c.getValue("badgeOubliPass");
            if (c.keyExists("NPhotos"))
            {
                try
                {
                    _NPhotos = int.Parse(c.getValue("NPhotos"));
                }
                catch
                {
                    _NPhotos = 0;
                }
            }
            if (c.keyExists("isFullBadgeNum"))
                _isFullBadgeNum =(c.getValue("isFullBadgeNum")=="1");
            if (c.keyExists("serialCommandNum"))
            {
                try
                {
                    _serialCommandNum = int.Parse(c.getValue("serialCommandNum"));
                }
                catch
                {
                    _serialCommandNum = 0;
                }
            }
            if (c.keyExists("ticketBadge"))
                _ticketBadge = (c.getValue("ticketBadge") == "1");
            if (c.keyExists("prestation"))
            {
                try
                {
                    _prestation = int.Parse(c.getValue("prestation"));
                }
                catch
                {
                    _prestation = 0;
                }
            }
            if (c.keyExists("isKorrigoEnrol"))
                _isKorrigoEnrol = (c.getValue("isKorrigoEnrol") == "1");
        }

        /// <summary>
        /// Every option is written each time, so the receiver sees a value for each key even when
        /// it is the default.
        /// </summary>
        private string getComplement()
        {
            // A fresh complement is built on each call, so the result always reflects the current
            // field values.
            Complement c = new Complement();
            c.setValue("badgeOubliPass", _badgeOubliPass);
            c.setValue("NPhotos", _NPhotos.ToString());
            c.setValue("serialCommandNum", _serialCommandNum.ToString());
            // Unlike ticketBadge, the bool goes straight to Complement.setValue, while
            // setComplement reads back only the text "1" as true.
            c.setValue("isFullBadgeNum", _isFullBadgeNum);
            // For example, a ticket flag of true is written as "1", which setComplement then reads
            // as true.
            c.setValue("ticketBadge", QUAMERAConvert.boolToInt(_ticketBadge).ToString());
            c.setValue("prestation", _prestation.ToString());
            c.setValue("isKorrigoEnrol", _isKorrigoEnrol);
            return c.ToString();
        }
        #endregion
        #region Constructeurs
        public SendCheckAccesInfo()
        {

        }

        /// <summary>
        /// The passage count is carried as the number of photos.
        /// </summary>
        public SendCheckAccesInfo(PassageInfos p)
        {
            _badge = p.badge;
            _NPhotos = p.count;
            _readerId = p.readerID;
            _isManuel = p.isManuel;
            _userId = p.userID;
            _forceAccessAllowed = p.isForced;
            _prestation = p.prestation;

        }
        
        /// <summary>
        /// Builds a badge-only check: user id 0, manual and forced flags false, full badge number
        /// true.
        /// </summary>
        public SendCheckAccesInfo(string v_badge, int v_readerId)
        {
            _badge = v_badge;
            _readerId = v_readerId;
        }

        /// <summary>
        /// Same as the four-argument form with forced access turned off.
        /// </summary>
        public SendCheckAccesInfo(int v_userId, int v_readerId, bool v_isManuel)
            : this(v_userId, v_readerId, v_isManuel, false)
        {}

        public SendCheckAccesInfo(int v_userId, int v_readerId, bool v_isManuel, bool v_forceAccessAllowed)
        {
            _userId = v_userId;
            _readerId = v_readerId;
            _isManuel = v_isManuel;
            _forceAccessAllowed = v_forceAccessAllowed;
        }

        /// <summary>
        /// In manual mode the ident must be a numeric user id and int.Parse throws otherwise. In
        /// that mode, forced access is also turned off.
        /// </summary>
        public SendCheckAccesInfo(string ident, int v_readerID, bool v_isManual, bool isBadgeNumClient)
        {
            if (v_isManual)
            {
                userId = int.Parse(ident);
                forceAccessAllowed = false;
            }
            else
                badge = ident;
            // When false, the flag keeps its default of true rather than being set explicitly.
            if (isBadgeNumClient)
                _isFullBadgeNum = false;
            // Set after the branch so both the manual and badge paths record the mode.
            _isManuel = v_isManual;
            _readerId = v_readerID;

        }

        #endregion

        public override string ToString()
        {
            // For example, badge "1234", user 0, reader 3, not manual gives "1234 | 0 | 3 |
            // False".
            string[] values = { _badge, _userId.ToString(), _readerId.ToString(), this.isManuel.ToString() };
            return String.Join(" | ", values);
        }
        #region Serialisation

        /// <summary>
        /// The date and time are not sent. The options beyond the fixed fields travel in the
        /// complement string.
        /// </summary>
        public void Serialize(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // The header order here, version, reader, badge, user, manual, forced, then
            // complement, is exactly the order Deserialize reads back.
            writer.Write(CheckAccesInfos._versionClassCheckAcces);
            writer.Write(_readerId);
            writer.Write(_badge);
            writer.Write(_userId);
            writer.Write(_isManuel);
            writer.Write(_forceAccessAllowed);            
            // Goes through the property, so every option key is written as one string at the end
            // of the message.
            writer.Write(complement);
            // Flushed because the writer is not disposed and the caller may read the stream right
            // after.
            writer.Flush();
        }

        public void Deserialize(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // The version is stored for callers but does not change how the rest of the message is
            // read.
            _versionSerialisation = reader.ReadInt32();
            _readerId = reader.ReadInt32();
            _badge = reader.ReadString();
            _userId = reader.ReadInt32();
            _isManuel = reader.ReadBoolean();
            _forceAccessAllowed = reader.ReadBoolean();
            // Fields missing from the complement keep their previous values, because setComplement
            // only sets the keys it finds.
            complement = reader.ReadString();
        }
        #endregion

        public int prestation
        {
            get { return _prestation; }
            set { _prestation = value; }
        }


    }
}
