/*
 * Event arguments for progress reports. Each holds either a percentage, a percentage with a
 * message, or a cancel flag with a message, and none can change after construction. Static helpers
 * turn a value and a maximum into a percentage.
 */
using System;

namespace QUAMERA
{
    public class ProgressPourcentEventArgs : System.EventArgs
    {
        double _pourcent;
        public double pourcent { get { return _pourcent; } }

        string _msg;
        public string msg { get { return _msg; } }

        bool _cancel;
        public bool cancel { get { return _cancel; } }

        public ProgressPourcentEventArgs(double v_pourcent)
        {
            _pourcent = v_pourcent;
        }

        public ProgressPourcentEventArgs(double v_pourcent,string vmsg)
        {
            _pourcent = v_pourcent;
            _msg=vmsg;
        }

        public ProgressPourcentEventArgs(bool vcancel, string vmsg)
        {
            _cancel = vcancel;
            _msg = vmsg;
        }

        /// <summary>
        /// A max of 0 gives Infinity or NaN rather than throwing.
        /// </summary>
        public static double getPourcentFromDouble(double val, double max)
        { return (100 * val) / max; }

        /// <summary>
        /// 100*val is computed in int before the division, so 25 of 200 gives 12.5. val beyond
        /// int.MaxValue/100 wraps in that product.
        /// </summary>
        public static double getPourcentFromInt(int val, int max)
        { return (double)(100 * val) / max; }
    }
}
