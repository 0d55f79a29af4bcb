/*
 * Joins two byte arrays into a new array, first to and then toadd. {1,2} and {3} give {1,2,3}. A
 * null argument throws.
 */
namespace QUAMERA
{
    public class QUAMERAByte
    {
        public static byte[] addBytes(byte[] to, byte[] toadd)
        {
            byte[] res = new byte[to.Length + toadd.Length];
            int offset = 0;
            
            for (int ix = 0; ix < to.Length; ix++)
            { res[ix] = to[ix]; }
            offset = to.Length;
            for (int ix = 0; ix < toadd.Length; ix++)
            { res[offset + ix] = toadd[ix]; }
            return res;
        }


    }
}
