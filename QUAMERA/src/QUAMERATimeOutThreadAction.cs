using System;
using System.Threading;

namespace QUAMERA
{
    // polled check thread
    public abstract class QUAMERATimeOutThreadAction
    {
        protected delegate void methodDelegate();

        /// <summary>
        /// endedOK is true only with no timeout and an empty or null error.
        /// </summary>
        public class EndedEventArgs : System.EventArgs
        {
            public bool timeOutReached;
            public string erreur;
            public EndedEventArgs(bool vtimeOutReached, string verreur)
            {
                this.timeOutReached = vtimeOutReached; this.erreur = verreur;
            }
            public bool endedOK()
            { return !timeOutReached && (erreur == null || erreur == ""); }
        }
        public delegate void EndedEventHandler(object sender, EndedEventArgs e);
        event EndedEventHandler endedHandler;

        public int timeout_ms_ThreadStopProcess = 1000;
        protected int timeout_ms;
        protected bool timeOutReached = false;
        protected string erreur;

        protected methodDelegate methodeToExecute;
        private Thread controlThread;
        private Thread actionThread;

        protected AutoResetEvent actionEnded;
        protected AutoResetEvent arretDemander;

        protected abstract void action();

        /// <summary>
        /// Returns at once; the action runs on a second thread, watched by a control thread.
        /// </summary>
        public void execute(int v_timeout_ms)
        {
            // define what we will call to do work.
            timeout_ms = v_timeout_ms;
            timeOutReached = false;
            erreur = null;
            // set up and start our thread.
            controlThread = new Thread(new ThreadStart(controlMethod));
            controlThread.Start();

        }

        /// <summary>
        /// Call this to do things when its ready
        /// </summary>
        public event EndedEventHandler ended
        {
            add { endedHandler += value; }
            remove { if (endedHandler != null) { endedHandler -= value; } }
        }

        /// <summary>
        /// pour arrêter tout
        /// </summary>
        public void stop()
        { stopActionThread(); }

        protected void action_patern()
        {
            // Tell our controlling thread that we're done.
            try { actionEnded.Set(); }
            catch (ThreadAbortException msg) { erreur = msg.Message; actionEnded.Set(); }
            catch (Exception msg) { erreur = msg.Message; actionEnded.Set(); }
        }

        /// <summary>
        /// Non-blocking check, true once a stop has been signalled; the AutoResetEvent resets after
        /// it is read.
        /// </summary>
        protected bool demanderArret()
        {
            if (arretDemander == null) { return false; }
            else { return arretDemander.WaitOne(0, true); }
        }

        // actual method for calling our action and handling timeouts.
        protected void controlMethod()
        {
            // default to _not_ being done. Note -- these are shared variables (in the object) since we're running with different threads.
            actionEnded = new AutoResetEvent(false);

            // encapsulate our method call so we don't need to de-marshal its call.
            methodeToExecute = new methodDelegate(action);

            // set up our other thread to do the work.
            actionThread = new Thread(new ThreadStart(methodeToExecute));
            actionThread.Start();

            // block on our action/method ending for the timeout.
            if (actionEnded.WaitOne(timeout_ms, false))
            {// we're done executing the action fast enough.
            }
            else
            {// we ran out of time. let's kill our nice happy method action.
                // The ended event still fires after a timeout, with timeOutReached true.
                timeOutReached = true;
                stopActionThread();
            }

            if (endedHandler != null)
            {
                endedHandler.Invoke(this, new EndedEventArgs(this.timeOutReached, this.erreur));
            }

        }

        /// <summary>
        /// Gives a cooperative action timeout_ms_ThreadStopProcess ms to exit before aborting;
        /// without arretDemander it aborts at once.
        /// </summary>
        protected void stopActionThread()
        {
            if (actionThread == null) { return; }
            if (arretDemander != null)
            { arretDemander.Set();
                //s'il ne s'est pas arrete tout seul, on le stop
                if (!actionThread.Join(timeout_ms_ThreadStopProcess))
                {actionThread.Abort();}
            }
            else
            {
                actionThread.Abort();
            }
        }


    }
}
