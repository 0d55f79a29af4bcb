/*
 * Drives a two-line, 20-character customer display over a serial port at 9600 baud, 8N1.
 * displayMessage cuts and cleans each line, clears the screen, then sends one frame: ESC, 'F', 40
 * padded characters and a carriage return. A temporary message also arms a one-shot timer, and
 * when it fires the two permanent lines are shown again. The port opens on demand, and the first
 * successful open shows the permanent message.
 */
using System;
using System.IO.Ports;
using System.Threading;

namespace MIVENIX
{
    public class AfficheurPos
    {
        /// <summary>
        /// Delay in milliseconds used by the overloads that take no delay argument.
        /// </summary>
        private int _displayMsgDelay_ms = 3000;
        private string _permanentMessageL1 = "";
        private string _permanentMessageL2 = "";
        public int displayMsgDelay_ms
        {
            get { return _displayMsgDelay_ms; }
            set { _displayMsgDelay_ms = value; }
        }
        public string permanentMessageL1
        {
            get { return _permanentMessageL1; }
            set { _permanentMessageL1 = value; }
        }
        public string permanentMessageL2
        {
            get { return _permanentMessageL2; }
            set { _permanentMessageL2 = value; }
        }

        private SerialPort _com;
        private const byte _carPerLine = 20;
        private const int _nLines = 2;
        /// <summary>
        /// The same width is used to cut and to pad, so each line ends up exactly 20 characters
        /// long.
        /// </summary>
        private const int _ncar = _carPerLine;
        private const byte effaceCar = 12;
        private Timer _timerTempMsg;
        private bool _firtsOpen = true;
        private bool _closeComAfterSend = false;

        public AfficheurPos(int _comNum)
        {
            _com = new SerialPort("COM" + _comNum.ToString());
            _com.BaudRate = 9600;
            _com.DataBits = 8;
            _com.Parity = Parity.None;
            _com.StopBits = StopBits.One;

            // Created disarmed (infinite due time and period); only displayTempMessage arms it.
            _timerTempMsg = new Timer(new TimerCallback(timerDelayElapsed), null, Timeout.Infinite, Timeout.Infinite);

        }

        public void open()
        {
            if (!_com.IsOpen)
            {
                _com.Open();
                // The flag is cleared before displayWaitMessage runs. That call reaches open()
                // again, which returns at once because the port is already open.
                if (_firtsOpen)
                {
                    _firtsOpen = false;
                    displayWaitMessage();
                }
            }
        }
        public void close()
        {
            if (_com.IsOpen)
                _com.Close();
        }
        public void displayMessage(string line1, string line2)
        {
            // Cutting here, before formatLine pads, keeps each line at most _ncar characters, so
            // the 40-character copy below stays aligned.
            line1 = QUAMERA.QUAMERAString.SubString(line1, 0, _ncar);
            line2 = QUAMERA.QUAMERAString.SubString(line2, 0, _ncar);

            // The timer thread and the caller may send at once: one frame at a time.
            lock (_com)
            {
                open();
                clear();
                //0x1F (charset 7 bits maxi)
                //0x46 affichage deffilant (on peut pas imposer la largeur du texte, l'autre ligne est effacée si trop longue, retour à la ligne si trop longue)
                //0x47 affichage décallé

                // A = char(27), F = char(70)
                byte[] lineToSend = new byte[_carPerLine * _nLines + 3];

                // formatage addresse + adaptation à l'alphabet de l'afficheur
                string l1Format = formatLine(line1);
                string l2Format = formatLine(line2);
                byte[] tmpBuffer = QUAMERA.QUAMERAConvert.stringToBytes(l1Format + l2Format);
                // Frame layout: bytes 0-1 header, 2..41 text, 42 carriage return, 43 bytes in all
                // (20*2+3).
                Array.Copy(tmpBuffer, 0, lineToSend, 2, _carPerLine * _nLines);

                lineToSend[0] = 27; //checksum pas d'application alors on déclare 27 fixe
                lineToSend[1] = (byte)'F';
                lineToSend[_carPerLine * _nLines + 2] = 13;

                _com.Write(lineToSend, 0, lineToSend.Length);

                if (_closeComAfterSend)
                    close();
            }
        }
        private string formatLine(string val)
        {
            string tmp = "";
            val = QUAMERA.QUAMERAString.replaceAccent(val);
            for (int i = 0; i < val.Length; i++)
            {
                // Accents are replaced first. Every other character outside letters, digits and ,
                // . - ' becomes a space, so the length stays the same.
                if (QUAMERA.QUAMERAString.isAlphaNum(val[i]) || val[i] == ',' || val[i] == '.' || val[i] == '-' || val[i] == '\'')
                    tmp += val[i];
                else
                    tmp += ' ';
            }
            tmp = tmp.PadRight(_ncar, ' ');
            return tmp;
        }

        public void displayTempMessage(string[] lines)
        {
            // An empty array shows nothing. Elements after the second are ignored.
            if (lines.Length > 1)
                displayTempMessage(lines[0], lines[1], _displayMsgDelay_ms);
            else if (lines.Length > 0)
                displayTempMessage(lines[0], "", _displayMsgDelay_ms);
        }
        public void displayTempMessage(string line1, string line2)
        {
            displayTempMessage(line1, line2, _displayMsgDelay_ms);
        }

        public void displayTempMessage(string line1, string line2, int delay_ms)
        {
            displayMessage(line1, line2);
            // Change restarts the countdown, so a new temporary message before expiry pushes back
            // the return to the permanent text. The infinite period makes it fire once.
            _timerTempMsg.Change(delay_ms, Timeout.Infinite);
        }

        public void displayWaitMessage()
        {
            displayMessage(_permanentMessageL1, _permanentMessageL2);
        }

        public void clear()
        {
            lock (_com)
            {
                open();
                // Control byte 12 clears the display. Re-entering the lock from displayMessage is
                // allowed because Monitor locks are reentrant.
                byte[] buff = new byte[1] { effaceCar };//efface l'écran
                _com.Write(buff, 0, buff.Length);
            }
        }


        private void timerDelayElapsed(object state)
        {
            try
            {
                // Runs on a thread-pool thread, where an unhandled exception would end the
                // process, so port errors are swallowed.
                displayWaitMessage();
            }
            catch { }
        }
    }
}
