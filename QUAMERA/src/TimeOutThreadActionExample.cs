using System;
using System.Threading;

namespace QUAMERA
{
    /// <summary>
    /// exemple de classe héritiére avec timeout sur action() 
    /// et activation d'un evenement à la fin => thread_ended();
    /// plusieurs étapes ... pour arriver finalement à action()
    /// => execute(timepout_ms) puis controlMethode() [thread de controle timeOut et de validation] 
    ///    puis action() [sur thread parralele]
    /// </summary>
    public class QUAMERATimeOutThreadActionExample : QUAMERATimeOutThreadAction
    {
        public string data;

        /// <summary>
        /// Polls the stop signal once a second and always signals actionEnded, even after an
        /// exception.
        /// </summary>
        protected override void action()
        {
            try
            {
                // Created inside the action, so a stop before this line finds no event and aborts
                // the thread.
                arretDemander = new AutoResetEvent(false);
                for (int ix = 0; ix < 10; ix++)
                {
                    if (arretDemander.WaitOne(0, true))
                    { break; }
                    data = data + " - " + ix.ToString();
                    //mettre ici le code de l'action a limité dans le temps
                    System.Threading.Thread.Sleep(1000);
                }
                actionEnded.Set();
            }
            catch (ThreadAbortException msg) { data += msg.Message; actionEnded.Set(); }
            catch (Exception msg) { data += msg.Message; actionEnded.Set(); }
        }
    }

    /// <summary>
    /// pour tester 
    /// </summary>
    public class Test_QUAMERATimeOutThreadActionExample
    {
        private QUAMERATimeOutThreadActionExample action;

        public void execute(int timeOut_ms)
        {
            action = new QUAMERATimeOutThreadActionExample();
            // The handler runs on the control thread, not the caller's.
            action.ended += new QUAMERATimeOutThreadAction.EndedEventHandler(this.thread_ended);
            action.data = "initialisation";
            action.execute(timeOut_ms);
        }

        public void stop()
        { action.stop(); }

        private void thread_ended(object sender, QUAMERATimeOutThreadAction.EndedEventArgs e)
        {
            System.Console.WriteLine("Action terminé , timeOut atteind : " + e.timeOutReached.ToString());
            if (!string.IsNullOrEmpty(e.erreur)) { System.Console.WriteLine("Action terminé avec erreur : " + e.erreur);}
            System.Console.WriteLine(action.data);
        }
    }
}
