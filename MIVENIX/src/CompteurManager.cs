/*
 * Starts each counter's display and then polls the database on a one-shot System.Threading.Timer.
 * On each tick, a check shared by all counters asks whether a newer passage exists. Only then is
 * each counter recounted, its display refreshed and OnCountChange raised when its count changed.
 * Polling begins only after start is called with a non-empty list, and stop ends it by disposing
 * the timer.
 */
using System;
using System.Collections.Generic;
using System.Threading;


using QUAMERA;

namespace MIVENIX
{
    public class CompteurManager
    {
        private List<CompteurQUAMERA> _compteurList;
        private Timer _timer;
        private int _timerInterval_ms = 1000;
        /// <summary>
        /// Private backing delegate for the public OnCountChange event; it is null while nobody is
        /// subscribed, hence the null test before raising it.
        /// </summary>
        private event CountChangeEventDelegate OnCountChangeEvent;

        private DataConnectionMIVENIX _dataConnection;

        #region Constructeurs

        public CompteurManager(DataConnectionMIVENIX vdataConnection, List<CompteurQUAMERA> v_compteurList)
        {
            _compteurList = v_compteurList;
            _dataConnection = vdataConnection;
        }

        #endregion
        #region Methodes

        public void start()
        {
            // With a null or empty list nothing is started and no timer is created, so no polling
            // ever happens.
            if (_compteurList != null && _compteurList.Count > 0)
            {
                foreach (CompteurQUAMERA compteur in _compteurList)
                {
                    // A throw from one counter is logged and the loop goes on, so the other
                    // counters still start and the timer is still armed.
                    try
                    {
                        compteur.start();
                    }
                    catch (Exception ex)
                    {
                        QUAMERAConsole.WriteLine("Erreur au démarrage du compteur :" + ex.Message);
                    }
                }
                
                // Calling start again reuses the existing timer with a fresh due time rather than
                // creating a second callback loop; the infinite period makes each tick fire once
                // until re-armed.
                if (_timer != null)
                    _timer.Change(_timerInterval_ms, Timeout.Infinite);
                else
                    _timer = new Timer(
                        new TimerCallback(timerCheckCountOnTimer), null, _timerInterval_ms, Timeout.Infinite);
            }

        }
        public void stop()
        {
            try
            {
                // Errors from a single counter are swallowed so the remaining ones are still
                // stopped.
                foreach (CompteurQUAMERA compteur in _compteurList)
                {
                        try
                        {
                            compteur.stop();
                        }
                        catch { }
                }

                if (_timer == null)
                    return;
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                _timer.Dispose();
                _timer = null;
            }
            catch (Exception ex)
            {
                DisplayMsg("Erreur compteur : " + ex.Message, QUAMERAConsole.LogLevel.ERROR);
            }
        }


        #endregion Methodes

        #region Accesseurs
        public event CountChangeEventDelegate OnCountChange
        {
            add { OnCountChangeEvent += value; }
            remove { OnCountChangeEvent -= value; }
        }

        public List<CompteurQUAMERA> compteurList
        {
            get { return _compteurList; }
        }

        #endregion Accesseurs
        #region Overrides
        public string test()
        {
            string returnValue = "";
            // One line per counter; a counter with id 3 and name A gives "3 - A - " plus its
            // display text and " : OK ".
            foreach (CompteurQUAMERA val in _compteurList)
                if (val.test())
                    returnValue = returnValue + val.ToString() + " : OK " + Environment.NewLine;
                else
                    returnValue = returnValue + val.ToString() + " : Echec " + Environment.NewLine;
            return returnValue;
        }
        #endregion Overrides
        #region Utilities
        /// <summary>
        /// Teste la connexion a la BDD et affiche les nouveaux repas sur les compteurs.
        /// </summary>
        private void checkCount()
        {
            try
            {
                // The last seen passage id is static, so recounting happens only when it grows:
                // stored 41, database 42 gives true and stores 42, then the next tick with 42 runs
                // no counts.
                if (CompteurQUAMERA.newPassageAdded(_dataConnection))
                {
                    int savCount;
					int newCount;
                    foreach (CompteurQUAMERA compteur in _compteurList)
                    {
                        // currentCount starts at -1, so a first count of 0 still differs and is
                        // shown and reported.
                        savCount = compteur.currentCount;
                        newCount = compteur.getCountPassage(_dataConnection);
						if (newCount != savCount)
						{
							// displayCount itself stores the new value and sets the counter's
							// state; the event fires whether or not the display answered.
							compteur.displayCount(newCount);
							if (OnCountChangeEvent != null)
								OnCountChangeEvent(compteur, new CountChangeEventArgs(newCount,compteur.Id));
						}
					}
                }
            }
            catch(Exception ex)
            {
                // Since the newer passage id was already stored, counters skipped by an exception
                // are recounted only after another passage arrives.
                DisplayMsg("Erreur compteur : " + ex.Message, QUAMERAConsole.LogLevel.ERROR);
            }
        }

        private void timerCheckCountOnTimer(object target)
        {
            checkCount();
            // Re-armed after the check, so a slow query delays the next tick instead of stacking;
            // stop sets _timer to null to end the loop, and may dispose it meanwhile.
            Timer timer = _timer;
            if (timer != null)
                try { timer.Change(1000, Timeout.Infinite); }
                catch (ObjectDisposedException) { }
        }
        #endregion Utilities
        #region Logging
        protected void DisplayMsg(String msg, QUAMERA.QUAMERAConsole.LogLevel msgType)
        {
            QUAMERA.QUAMERAConsole.WriteLine(msg, msgType);
        }
        #endregion Logging


        #region ThreadTest
        private bool _threadtest;

        /// <summary>
        /// Switches the timer to 150 ms ticks; the callback's own re-arm then puts it back to a
        /// single 1000 ms delay.
        /// </summary>
        public void Threadtest(bool value)
        {
            _threadtest = value;
            if (_timer != null)
                _timer.Change(150, 150);
        }
        #endregion ThreadTest

    }
}
