/*
 * Reboots or powers off the device by calling ExitWindowsEx from aygshell.dll with the EWX_REBOOT
 * or EWX_POWEROFF flag. The call's result is ignored.
 */
using System.Runtime.InteropServices;


namespace QUAMERA
{
    public class DMICEComputer
    {
        const uint EWX_REBOOT = 0x00000002;
        const uint EWX_POWEROFF = 0x00000008;

        [System.Runtime.InteropServices.DllImport("aygshell.dll")]
        extern static bool ExitWindowsEx(uint uFlags, int dwReserved);

        public static void reboot()
        { DMICEComputer.ExitWindowsEx(EWX_REBOOT, 0); }

        public static void turnOff()
        { DMICEComputer.ExitWindowsEx(EWX_POWEROFF, 0); }

        public void test()
        {    }


    }

}
