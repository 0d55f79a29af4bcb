using System;
using System.IO;
using QUAMERA;

namespace MIVENIX
{
    /// <summary>
    /// Contient les infos d'un badge lu ou généré par le système
    /// </summary>
    public class BadgeBase
    {
        #region constructeurs

        /// <summary>
        /// The parameterless constructor leaves _Fonction and _Type at their enum defaults.
        /// </summary>
        public BadgeBase() { }
        public BadgeBase(string v_badgeLu, int v_num, BadgeFonction v_Fonction, BadgeType v_Type)
        {
            _BadgeLu = v_badgeLu;
            _num = v_num;
            _Fonction = v_Fonction;
            _Type = v_Type;
        }
        protected int _site = 0;
        protected int _num = 0;
        protected BadgeFonction _Fonction;
        protected BadgeType _Type;
        protected bool _IsCrypted = false;
        #endregion

        #region methodes
        /// <summary>
        /// Copies every field, including _site, _IsCrypted and _BadgeDecrypt, unlike Serialize.
        /// </summary>
        public void clone(BadgeBase source)
        {
            _site = source._site;
            _num = source._num;
            _IsCrypted = source._IsCrypted;
            _Type = source._Type;
            _Fonction = source._Fonction;
            _BadgeLu = source._BadgeLu;
            _BadgeDecrypt = source._BadgeDecrypt;
        }
        /// <summary>
        /// sauvegarde le badge dans un stream (fichier, mémoire...)
        /// </summary>
        /// <param name="stream"></param>
        public void Serialize(Stream stream)
        {
            // Only num, BadgeLu, Type and Fonction are written. Site, crypted flag and decrypted
            // value are lost on a round trip. The order must stay identical to Deserialize.
            BinaryWriter w = new BinaryWriter(stream);
            w.Write(_num);
            // BinaryWriter.Write(string) throws on null, so BadgeLu must not be set to null before
            // saving.
            w.Write(_BadgeLu);
            w.Write((int)_Type);
            w.Write((int)_Fonction);
        }
        /// <summary>
        /// Restore le badge depuis un stream (fichier, mémoire...)
        /// </summary>
        /// <param name="stream">le flux (fichier, mémoire)</param>
        public void Deserialize(Stream stream)
        {
            // The reader must consume fields in the exact order Serialize wrote them.
            BinaryReader reader = new BinaryReader(stream);
            _num = reader.ReadInt32();
            _BadgeLu = reader.ReadString();
            _Type = (BadgeType)reader.ReadInt32();
            _Fonction = (BadgeFonction)reader.ReadInt32();
        }
        #endregion

        #region accesseurs
        /// <summary>
        /// Numéro dans le site (ce numéro est affecté au client lorsqu'il entre)
        /// </summary>
        public int num { get { return _num; } set { _num = value; } }
        /// <summary>
        /// retourne la chaine affichée sur le terminal pour le badge lu (ex 314159 pour le badge forcer refus en dev)
        /// </summary>
        public string BadgeLu { get { return _BadgeLu; } set { _BadgeLu = value; } }
        /// <summary>
        /// type du badge (voir la classe enum BadgeType)
        /// </summary>
        public BadgeType Type { get { return _Type; } set { _Type = value; } }
        /// <summary>
        /// type de fonction associé au badge (passage client, bloquer, écran secrété...)
        /// </summary>
        public BadgeFonction Fonction { get { return _Fonction; } set { _Fonction = value; } }


        /// <summary>
        /// Retourne le numéro du badge dans le format utilisé pour la base (site + badge num + '0')
        /// </summary>
        /// <returns></returns>
        public string getBadgeNumFormatQUAMERA()
        {
            // Builds 5-digit site + 6-digit number + '0'. Example: site 12, num 345 gives
            // "000120003450".
            return _site.ToString().PadLeft(5, '0') + _num.ToString().PadLeft(6, '0') + '0';
        }
        protected string _BadgeLu = "";
        /// <summary>
        /// Numéro du badge décrypté 
        /// </summary>
        protected string _BadgeDecrypt = "";
        #endregion

        #region debugInfo
        public string toLogInfos()
        {
            return "Num : " + _num.ToString() + " - Site : " + _site.ToString() + " - Type : " + _Type.ToString() + " - " + _Fonction.ToString();
        }
        #endregion
    }
}
