/*
 * Stores a list of site numbers and moves it through a binary record: an Int32 version, an Int32
 * count, then one Int32 per site, written by Serialize and read back in the same order by
 * Deserialize.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MIVENIX
{
	[Serializable]
	public class BadgesGeneralParams:QUAMERA.SerializableQUAMERA
	{
		private int _versionSerialisation=1;
		private static int _versionClass =1;
		public int[] sites;

		public int getVersionSerialisation()
		{
			return _versionSerialisation;
		}

		public void setVersionSerialisation(int value)
		{
			_versionSerialisation = value;
		}
		public void Deserialize(System.IO.Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
			_versionSerialisation = reader.ReadInt32();

			// A version of zero or less ends the read here, leaving sites as it was.
			if (_versionSerialisation > 0)
			{
				int lsites = reader.ReadInt32();
				if (lsites < 0) throw new InvalidDataException("Nombre de sites invalide : " + lsites.ToString());
				List<int> lues = new List<int>();
				for(int i=0;i<lsites;i++)
				{
					lues.Add(reader.ReadInt32());
				}
				sites = lues.ToArray();
			}
		}

		public void Serialize(System.IO.Stream stream)
		{
			BinaryWriter sw=new BinaryWriter(stream);
			sw.Write(_versionClass); //version serialisation

			// A null array is written as count 0, so it reads back as an empty array rather than
			// null.
			if (sites != null)
			{
				sw.Write(sites.Length);
				for(int i=0;i<sites.Length;i++)
					sw.Write(( sites[i]) ) ;	

			}
			else 
				sw.Write(0);

			sw.Flush();

		}

		public void saveToFile()
		{
		}
		public void loadfromFile()
		{
		}
		public BadgesGeneralParams()
		{
		}
	}
}
