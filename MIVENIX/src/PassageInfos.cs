/*
 * Records one passage at a terminal (badge, time, service, reader and flags) as a versioned binary
 * record. Serialize writes the instance's own _versionSerialisation first and adds isSecours only
 * when that version is above 1. Deserialize reads the version and follows it, so setting version 1
 * produces a record without isSecours.
 */
using System;
using System.IO;
using QUAMERA;

namespace MIVENIX
{
    [Serializable]
    public class PassageInfos : SerializableQUAMERA
    {
        public string badge = "";
        public string ident = "";
        /// <summary>
        /// Defaults to the time of construction.
        /// </summary>
        public DateTime jourHeure = DateTime.Now;
        public int userID;
        public int prestation;
        public Service service;
        public int count;
        public bool isManuel;
        public int readerID;
        public bool isForced;
        public bool isSecours;

        /// <summary>
        /// Starts at 2; setVersionSerialisation can lower it to write the older layout.
        /// </summary>
        private int _versionSerialisation = _versionClass;
        static int _versionClass = 2;

        public void Deserialize(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // Fields must be read in exactly the order Serialize writes them.
            _versionSerialisation = reader.ReadInt32();

            badge = reader.ReadString();
            count = reader.ReadInt32();
            isForced = reader.ReadBoolean();
            isManuel = reader.ReadBoolean();
            jourHeure = new DateTime(reader.ReadInt64());
            prestation = reader.ReadInt32();
            readerID = reader.ReadInt32();
            service = (Service)reader.ReadInt32();
            userID = reader.ReadInt32();
            if (_versionSerialisation>1)
                isSecours = reader.ReadBoolean();
        }

        public void Serialize(Stream stream)
        {
            // The writer is flushed but not disposed, so the stream stays open.
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(getVersionSerialisation()); 

            writer.Write(badge);
            writer.Write(count);
            writer.Write(isForced);
            writer.Write(isManuel);
            writer.Write(jourHeure.Ticks);
            writer.Write(prestation);
            writer.Write(readerID);
            writer.Write((int)service);
            writer.Write(userID);
            if (_versionSerialisation > 1)
                writer.Write(isSecours);
            writer.Flush();
        }


        #region Serialisation
        public int getVersionSerialisation()
        {
            return _versionSerialisation;
        }
        public void setVersionSerialisation(int value)
        {
            _versionSerialisation = value;
        }
        #endregion
    }
}
