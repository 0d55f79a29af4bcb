/*
 * Holds one payment record and reads or writes it as a fixed binary layout through BinaryReader
 * and BinaryWriter.
 */
using System;
using System.IO;

namespace MIVENIX
{
    public class Encaissement : QUAMERA.SerializableQUAMERA
    {
        public enum Mode
        {
            unknown, cheque, CB, espece
        }
        public int individu;
        public decimal montant;
        public Mode mode;
        public Service service;
        public int sous_service;


        #region SerializableQUAMERA Members

        /// <summary>
        /// Reads in the same order Serialize writes: int, double, int, int, int, 24 bytes in all.
        /// </summary>
        public void Deserialize(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            individu = reader.ReadInt32();
            // The amount travels as a double, so a decimal with more precision than a double holds
            // comes back rounded.
            montant = (decimal)reader.ReadDouble();
            mode = (Mode)reader.ReadInt32();
            // Enums are read from raw ints with no range check, so an unknown value becomes an
            // unnamed enum value.
            service = (Service)reader.ReadInt32();
            sous_service = reader.ReadInt32();
        }

        public void Serialize(Stream stream)
        {
            BinaryWriter w = new BinaryWriter(stream);
            w.Write(individu);
            w.Write((double)montant);
            w.Write((int)mode);
            w.Write((int)service);
            w.Write(sous_service);
            // The writer is flushed but not disposed, which leaves the caller's stream open.
            w.Flush();
        }

        public int getVersionSerialisation()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void setVersionSerialisation(int value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

    }
}
