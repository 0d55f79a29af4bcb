using System;
using System.Threading;

namespace QUAMERA
{
    /// <summary>
    /// Runs a handler once at each listed time of day, checking the clock every delayCheck_ms
    /// milliseconds.
    /// </summary>
    public class TimerDoActionOfDay
    {
        event EventHandler doAction;

        DateTime[] _actionTimes;
        bool[] _dones;
        System.Threading.Timer _timer;
        int _delayCheck_ms;
        System.DateTime currentDay = System.DateTime.Today.Date;

        /// <summary>
        /// effectue une action a 1 ou plusieurs heure spécifiée dans la journée
        /// </summary>
        /// <param name="actionTimesListStr">listes des heures formaté en HH:mm !!! 04:50;12:00;16:15 ....</param>
        /// <param name="delayCheck_ms">frequence de controle de l'heure courante</param>
        /// <param name="onTime">methode a éxecuter</param>
        public TimerDoActionOfDay(string actionTimesListStr, int delayCheck_ms, System.EventHandler onTime)
        {
            _delayCheck_ms = delayCheck_ms;
            // setActionTimes also sets the done flags for today; an unparsable list gives zero
            // times and the timer never starts.
            setActionTimes(actionTimesListStr);
            this.doAction += onTime;
            start();
        }

        public TimerDoActionOfDay(DateTime[] actionTimes, int delayCheck_ms, System.EventHandler onTime)
        {
            _delayCheck_ms = delayCheck_ms;
            _actionTimes = actionTimes;
            _dones = new bool[_actionTimes.Length];
            setActionTimesOftoday();
            this.doAction += onTime;
            start();
        }

        /// <summary>
        /// Moves every time onto today's date; times already past are marked done so they do not
        /// fire at startup or when the list is set again.
        /// </summary>
        private void setActionTimesOftoday()
        {
            for (int ix=0; ix<_actionTimes.Length;ix++)
            {
                _actionTimes[ix] = DateTime.Now.Date.AddHours(_actionTimes[ix].Hour).AddMinutes(_actionTimes[ix].Minute);
                _dones[ix] = _actionTimes[ix]<DateTime.Now;
            }

        }

        private void start()
        {
            if (_actionTimes==null || _actionTimes.Length==0) {return;}
            if (_timer == null)
            {
                _timer = new System.Threading.Timer(new System.Threading.TimerCallback(checkTime), null, _delayCheck_ms, _delayCheck_ms);
            }
            else { _timer.Change(_delayCheck_ms, _delayCheck_ms); }
        }

        public void stop()
        { if (_timer != null) { _timer.Change(-1, -1); } }

        private void checkTime(object state)
        {
            bool execute;
            // At midnight the times are moved to the new day and their done flags reset, so the
            // times passed since midnight still fire.
            if (DateTime.Today.Date != this.currentDay)
            { currentDay = DateTime.Today.Date; setActionTimesOftoday(); Array.Clear(_dones, 0, _dones.Length); }
            execute=false;
            for (int ix = 0; ix < _actionTimes.Length; ix++)
            {
                if (!_dones[ix] && QUAMERADateTime.timeElapsed_ms(_actionTimes[ix]) > 0) { _dones[ix] = true; execute = true; }
            }
            // Several times falling due in one check fire the handler only once; it runs on a
            // timer thread.
            if (execute && doAction!=null) { doAction.Invoke(null, null); }
        }

        public void setActionTimes(string actionTimesStr)
        {
            try
            {
                // Entries are split on ';', or on ',' when no ';' is present; any invalid entry
                // empties the whole list.
                if (actionTimesStr == "") { _actionTimes = new DateTime[0]; return; }
                char sep = ';';
                if (actionTimesStr.IndexOf(sep) == -1) { sep = ','; }
                string[] astr = actionTimesStr.Split(sep);
                _actionTimes = new DateTime[astr.Length];
                for (int ix = 0; ix < astr.Length; ix++)
                { _actionTimes[ix] = DateTime.ParseExact(astr[ix], "HH:mm", System.Globalization.CultureInfo.CurrentCulture); }
            }
            catch { _actionTimes = new DateTime[0]; }
            _dones = new bool[_actionTimes.Length];
            setActionTimesOftoday();
        }

        /// <summary>
        /// Always joins with ',', which setActionTimes also accepts.
        /// </summary>
        public string getActionTimesStr()
        {
            string res = "";
            try
            {
                if (_actionTimes == null || _actionTimes.Length == 0) { return ""; }
                for (int ix = 0; ix < _actionTimes.Length; ix++)
                { res += _actionTimes[ix].ToString("HH:mm"); if (ix != _actionTimes.Length - 1) { res += ","; } }
            }
            catch { }
            return res;
        }


    }
}
