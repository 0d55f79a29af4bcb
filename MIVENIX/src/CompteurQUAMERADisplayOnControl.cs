/*
 * Shows counter values as text on a Windows Forms control, or writes them to QUAMERAConsole when
 * no control is given.
 */
using System.Windows.Forms;
using QUAMERA;

namespace MIVENIX
{
    public class CompteurQUAMERADisplayOnControl : CompteurQUAMERADisplayInterface 
    {

        private Control _displayControl;
        private string _name = "Compteur";

        public CompteurQUAMERADisplayOnControl(string name, Control displayControl)
        {
            _displayControl = displayControl;
            _name = name;
        }

        /// <summary>
        /// Returns "QUAMERAConsole" whatever the name or the control.
        /// </summary>
        public override string ToString()
        {
            return "QUAMERAConsole";
        }

        /// <summary>
        /// Shows the name and the value, for example "Compteur : 12" for the value 12, and always
        /// reports success.
        /// </summary>
        public bool displayCount(int value)
        {
            display(_name + " : " + value.ToString());
            return true;
        }

        /// <summary>
        /// Windows Forms controls may only be changed on their own thread, so a call from another
        /// thread goes through Invoke, which runs the assignment on the UI thread and waits for it
        /// to finish.
        /// </summary>
        private void display( string msg)
        {
            if (_displayControl == null)
                QUAMERAConsole.WriteLine(msg);
            else
            {
                MethodInvoker action = delegate
                {
                    _displayControl.Text = msg;
                };
                if (_displayControl.InvokeRequired)
                    _displayControl.Invoke(action);
                else
                    action();
            }
        }

        #region CompteurQUAMERADisplayInterface Members

        public bool start()
        {
            display(_name + " démarré");
            return true;
        }

        /// <summary>
        /// Nothing is held open, so stopping does nothing, and test below always succeeds.
        /// </summary>
        public void stop()
        {
        }

        public bool test()
        {
            return true;
        }

        #endregion
    }
}
