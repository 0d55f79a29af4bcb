/*
 * Gives stateless string helpers that use CRLF newlines, and classifies the running platform. Any
 * of the three Win32 platform IDs maps to Win32, Windows CE is split by major version, and
 * everything else is other.
 */
using System;


namespace QUAMERA
{
    public enum WinCEVersion
    {
        other, Win32, WinCE6, WinCE5
    }

    /// <summary>
    /// Newline and platform helpers.
    /// </summary>
    public class QUAMERAFunctions
    {
        public static string newLine()
        { return "\r\n"; }

        /// <summary>
        /// The newline is prefixed, not appended: AddNewLine("a") returns "\r\na".
        /// </summary>
        public static string AddNewLine(string line)
        { return "\r\n" + line; }

        /// <summary>
        /// Both strings are evaluated as arguments before the choice, unlike the ?: operator
        /// written inline.
        /// </summary>
        public static string IfThen(bool condition, string valeurSiVrai, string valeurSiFaux)
        { return condition ? valeurSiVrai : valeurSiFaux; }

        /// <summary>
        /// Desktop Windows reports Win32; Windows CE major versions 5 and 6 are told apart,
        /// anything else is other.
        /// </summary>
        public static WinCEVersion getWinCEVersion()
        { if(System.Environment.OSVersion.Platform == PlatformID.Win32NT ||
                System.Environment.OSVersion.Platform == PlatformID.Win32S ||
                System.Environment.OSVersion.Platform == PlatformID.Win32Windows)
            { return WinCEVersion.Win32; }
            else if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            { switch (System.Environment.OSVersion.Version.Major)
                { case 6: return WinCEVersion.WinCE6;
                    case 5: return WinCEVersion.WinCE5;
                    // A Windows CE major version other than 5 or 6, such as 7, ends up here.
                    default: return WinCEVersion.other; 
                } 
            }
            else { return WinCEVersion.other; }
        }

    }


}
