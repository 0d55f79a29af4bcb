using System;
using System.IO;

namespace QUAMERA
{
    /// <summary>
    /// Objet échangé en binaire entre lecteurs et serveur ; la version écrite en tête permet de
    /// relire un format plus ancien.
    /// </summary>
    public interface SerializableQUAMERA
    {
        void Serialize(Stream stream);
        void Deserialize(Stream stream);
        int getVersionSerialisation();
        void setVersionSerialisation(int value);
    }

    /// <summary>
    /// Avancement d'une lecture : renvoyer false l'arrête.
    /// </summary>
    public delegate bool ProgressDelegate(int count, int index, string message);
}
