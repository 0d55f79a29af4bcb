/*
 * Drives a serial-attached counter display at 1200 baud: the constructor prepares the port, start
 * opens it, and displayCount turns a number into a message that sendMessage writes. When _waitACK
 * is set, sendMessage also waits on the port for an acknowledgement. test sends 1234 with that
 * wait switched off, then restores the previous setting. Port and send failures are caught and
 * returned as false rather than thrown.
 */
using System.IO.Ports;

namespace MIVENIX
{
    /// <summary>
    /// classe de conexion sur le port serie du display quamera gauche droite
    /// </summary>
    public class CompteurQUAMERASerial : CompteurQUAMERADisplayInterface
    {
        private MIVENIXSerialPort _serialPort;
        private int _SerialBaudRate = 1200;
        private bool _waitACK = false;

        public CompteurQUAMERASerial(int v_comNumber)
        {
            _serialPort = new MIVENIXSerialPort(v_comNumber, _SerialBaudRate);
        }

        public override string ToString()
        {
            return _serialPort.PortName;
        }

        /// <summary>
        /// affiche la valeur sur l'afficheur quamera
        /// </summary>
        /// <param name="value">valeur à afficher</param>
        /// <returns>true si envoyé ok</returns>
        public bool displayCount(int value)
        {
            // Pads to four digits with no truncation: 7 gives "0007" and the message "0C0007",
            // while 12345 stays "12345" and gives "0C12345".
            string msg = value.ToString().PadLeft(4, '0');
            msg = "0C" + msg;
            return sendMessage(msg);
        }

        public bool start()
        {
            try
            {
                _serialPort.Open();
                // init always returns true, so the result here is true exactly when Open succeeds.
                return init();
            }
            catch
            {   
                return false;
            }
        }

        public void stop()
        {
            try
            {
                _serialPort.Close();
            }
            catch { }
        }

        public bool test()
        {
            bool result = false;
            // Saved and restored around the send so that test does not wait for an
            // acknowledgement, whatever the current setting.
            bool savedWaitACK = _waitACK;
            try
            {
                _waitACK = false;
                result = displayCount(1234);
            }
            catch
            {
                result = false;
            }
            _waitACK = savedWaitACK;
            return result;
        }

        private bool init()
        {
            return true;
        }

        private bool sendMessage(string msg)
        {
            try
            {
                _serialPort.sendString(msg);
                // With no acknowledgement expected, success only means the string was written
                // without an exception.
                if (_waitACK)
                    return _serialPort.waitReceiveACK(500);
                else
                    return true;
            }
            catch
            {

                return false;
            }
        }


    }
}
