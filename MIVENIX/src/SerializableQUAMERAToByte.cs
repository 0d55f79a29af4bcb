/*
 * Converts any SerializableQUAMERA to a byte array through a MemoryStream, and fills an existing
 * instance back from such an array.
 */
using System.IO;
using QUAMERA;

namespace MIVENIX
{
	/// <summary>
	/// Description résumée de SerializableQUAMERAToByte.
	/// </summary>
	public static class SerializableQUAMERAToByte
	{
		public static byte[] toByte(SerializableQUAMERA val)
		{
			MemoryStream ms = new MemoryStream();
			val.Serialize(ms);
			return ms.ToArray();
		}

		public static void fromByte(byte[] bytes, SerializableQUAMERA val)
		{
			MemoryStream ms = new MemoryStream(bytes);
			val.Deserialize(ms);
		}
	}
}
