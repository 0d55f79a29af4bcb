/*
 * Reader peripheral for a touch panel whose connection info begins with its IP address.
 */
using System;
using System.Net;


namespace MIVENIX
{
    public class TouchPanel : ReaderBase
    {

        protected IPAddress _IP;
        public TouchPanel(int v_id) : base(v_id)
        {
            typePeriph = Periph.type.TouchPanel;
            _name = "TouchPanel " + v_id.ToString();
        }
        public IPAddress IP
        {
            get  { return _IP;  }
        }
        /// <summary>
        /// Keeps the text before the first ':' as the address, so "host:port" yields host; if that
        /// text is not a valid IP, TryParse sets _IP to null.
        /// </summary>
        protected override void setconnexionInfo(string value)
        {
            base.setconnexionInfo(value);

            string s;
            s = _connexionInfo.Split(new char[] { ':' })[0];
            IPAddress.TryParse(s, out _IP);
        }

        /// <summary>
        /// Appends the address, or nothing when none was parsed.
        /// </summary>
        public override string ToStringDetails()
        {
            return base.ToStringDetails() + " - " + (_IP != null ? _IP.ToString() : "");
        }
    }
}
