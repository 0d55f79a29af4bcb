using System;

namespace QUAMERA
{
    /// <summary>
    /// Journal du programme sur la sortie console.
    /// </summary>
    public static class QUAMERAConsole
    {
        public static bool Active = true;

        public static void WriteLine(string msg)
        {
            if (Active) Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + msg);
        }
    }

    public static class QUAMERAConsoleCE
    {
        /// <summary>
        /// Niveau de débogage détaillé : addLineIfDebug2 n'écrit que s'il est actif.
        /// </summary>
        public static bool Debug2 = false;

        public static void addLine(string msg)
        { QUAMERAConsole.WriteLine(msg); }

        public static void addLineIfDebug2(string msg)
        { if (Debug2) addLine(msg); }
    }

    public class MsgEventArgs : EventArgs
    {
        public string msg;

        public MsgEventArgs(string v_msg)
        { msg = v_msg; }
    }
}
