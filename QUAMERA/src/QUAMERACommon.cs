using System.Diagnostics;

namespace QUAMERA
{
    /// <summary>
    /// Starts the shutdown command with no delay.
    /// </summary>
    public static class QUAMERACommon
    {
        // Shuts down Windows and turns off the computer. 
        public static void shutdownWindows()
        {
            Process prog = new Process();

            prog.StartInfo.FileName = "shutdown";
            prog.StartInfo.Arguments = "/s /t 0";
            prog.Start();
        }
    }
}
