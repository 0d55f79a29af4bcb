/*
 * Checks that a string is a dotted IPv4 address: exactly four parts, each parsing as an integer
 * from 0 to 255. A null argument throws.
 */
using System;


namespace QUAMERA
{
	public class DMIIPAddress
	{

		public static bool isIPV4(string ip)
		{
            int val=0;
            string[] ipValues = ip.Split('.');
            if (ipValues.Length != 4) 
            { return false; }
            foreach (string ipValue in ipValues)
            { try { val = int.Parse(ipValue);
                if (val < 0 || val > 255) { return false; } }
            catch { return false; }
            }
            return true;
		}

	}
}
