/*
 * Event argument classes that carry a badge read, an identified person or an access-check result
 * from a reader to its handlers. Values are fixed at construction, except serialCommandNum and
 * isBadgeNumClient, which handlers can set.
 */
using System;
using System.Windows.Forms;
namespace MIVENIX
{
    /// <summary>
    /// Constructors chain so each longer overload reuses a shorter one: the error-code overload
    /// calls the head-number overload, which sets the badge and reader. Fields that an overload
    /// does not set stay at 0, false or codeAcces.NotDefined, and the badge-only overload leaves
    /// readerID at 0.
    /// </summary>
    public class BadgeEventArgs : EventArgs
    {
        private string _badge;
        public string badge
        {
            get
            {
                return this._badge;
            }
        }
        private int _readerID;
        public int readerID
        {
            get
            {
                return this._readerID;
            }
        }
        private int _readerHeadNum;
        public int readerHeadNum
        {
            get
            {
                return this._readerHeadNum;
            }
        }
        private int _serialCommandNum = 0;
        public int serialCommandNum
        {
            get { return this._serialCommandNum; }
            set { _serialCommandNum = value; }
        }
        public const int ReaderHeadNum_SerialCommand_defaut = 100;
        private codeAcces _codeErreur = codeAcces.NotDefined;
        public codeAcces codeErreur
        {
            get { return this._codeErreur; }
        }

        private bool _isBadgeNumClient;
        public bool isBadgeNumClient
        {
            get { return _isBadgeNumClient; }
            set { _isBadgeNumClient = value; }
        }


        public BadgeEventArgs(string v_badge, int v_readerID)
            : base()
        {
            this._badge = v_badge;
            this._readerID = v_readerID;
        }
        /// <summary>
        /// The only overload that sets isBadgeNumClient; the others leave it false, though the
        /// setter can change it later.
        /// </summary>
        public BadgeEventArgs(string v_badge, int v_readerID, bool v_isBadgeNumClient)
            : base()
        {
            this._badge = v_badge;
            this._readerID = v_readerID;
            _isBadgeNumClient = v_isBadgeNumClient;
        }
        public BadgeEventArgs(string v_badge)
            : base()
        {
            this._badge = v_badge;
        }
        public BadgeEventArgs(string v_badge, int v_readerID, int v_readerHeadNum)
            : this(v_badge, v_readerID)
        {
            this._readerHeadNum = v_readerHeadNum;
        }
        public BadgeEventArgs(string v_badge, int v_readerID, int v_readerHeadNum, codeAcces v_codeErreur)
            : this(v_badge, v_readerID, v_readerHeadNum)
        {
            this._codeErreur = v_codeErreur;
        }
    }

    /// <summary>
    /// Carries a person's id and, when known, the reader; the one-argument overload leaves readerID
    /// at 0. serialCommandNum starts at 0 and can be set.
    /// </summary>
    public class IndividuEventArgs : EventArgs
    {
        private long _id;
        private int _readerID;
        public long id
        {
            get
            {
                return this._id;
            }
        }
        public int readerID
        {
            get
            {
                return this._readerID;
            }
        }
        private int _serialCommandNum = 0;
        public IndividuEventArgs(long v_id) 
        {
            this._id = v_id;
        }
        public IndividuEventArgs(long v_id, int v_readerID)
        {
            this._id = v_id;
            this._readerID = v_readerID;
        }
        public int serialCommandNum
        {
            get
            {
                return this._serialCommandNum;
            }
            set { _serialCommandNum = value; }
        }
    }
    /// <summary>
    /// Reports the access result code returned for a reader; both values are set once, in the
    /// constructor.
    /// </summary>
    public class CheckAccesEventArgs : EventArgs
    {

        private int _readerID;
        public int readerID
        {
            get
            {
                return this._readerID;
            }
        }
        private codeAcces _codeRetour;
        public codeAcces codeRetour
        {
            get
            {
                return this._codeRetour;
            }
        }
        public CheckAccesEventArgs(codeAcces v_codeRetour, int v_readerID)
        {
            this._codeRetour = v_codeRetour;
            this._readerID = v_readerID;
        }
    }
  
}
