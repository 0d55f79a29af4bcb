/*
 * Tests the database layer against the shared test database. It covers connections built from the
 * ini file or from given values, the typed Select helpers, transactions, reader loading, weekly
 * access lists, badge model ranges, and photos kept in a separate photo database. The constructor
 * empties PASSAGE, REPAS, PRESTATION, the access tables and every LECTEUR row except 0, so each
 * fact starts from known rows. Parallel runs are turned off by the assembly attribute in Base,
 * which these shared tables need.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using MIVENIX;
using QUAMERA;
using Xunit;
using static Tests.Base;

namespace Tests
{
    /// <summary>
    /// Connexion, lectures du contrôle d'accès et comptages des passages, sur la base de test.
    /// </summary>
    public class BaseDonneesTests
    {
        /// <summary>
        /// Subclass used only to call Exec, SelectString and getID through a DataConnectedMIVENIX
        /// built on an existing connection.
        /// </summary>
        class Connecte : DataConnectedMIVENIX
        {
            public Connecte(DataConnectionMIVENIX connexion) : base(connexion) { }
        }

        public BaseDonneesTests()
        {
            // Reader 0 is kept because the loader takes the general display values from it.
            Exec("delete from PASSAGE", "delete from REPAS", "delete from PRESTATION", "delete from ACCES", "delete from HEURE_ACCES",
                "delete from PRESTATION_LECTEUR", "delete from LECTEUR where ID <> 0", "delete from LECTEUR_TOUCHPANEL", "delete from LECTEUR_LOG");
        }

        [Fact]
        public void Connexion_du_fichier_ini_et_requetes()
        {
            DataConnectionMIVENIX c = new DataConnectionMIVENIX();
            Assert.Equal("localhost:/var/lib/firebird/3.0/data/tests/data.gdb", c.GetDBConnect());
            // Counts connect and disconnect events. Equal counts after the queries show that no
            // connection is left open between calls outside a transaction.
            int connexions = 0, deconnexions = 0;
            c.OnConnect += (s, e) => connexions++;
            c.OnDisconnect += (s, e) => deconnexions++;

            Assert.Equal(1, c.Exec("insert into REPAS (ID, DESIGNATION, HEURE_DEBUT, HEURE_FIN) values (7, 'Dîner', '12-30-1899 18:30:00', '12-30-1899 20:00:00')"));
            Assert.Equal(7, c.SelectInt("select ID from REPAS"));
            Assert.Equal(7L, c.SelectInt64("select ID from REPAS"));
            Assert.Equal("Dîner", c.SelectString("select DESIGNATION from REPAS"));
            Assert.Equal(new DateTime(1899, 12, 30, 18, 30, 0), c.SelectDateTime("select HEURE_DEBUT from REPAS"));
            Assert.Equal(7.5f, c.SelectFloat("select ID + 0.5 from REPAS"));
            Assert.Equal(7.25m, c.SelectDecimal("select cast(ID + 0.25 as numeric(9,2)) from REPAS"));
            Assert.Equal("Dîner", c.Select("select * from REPAS").Rows[0]["DESIGNATION"]);
            // A query with no rows gives null from SelectValue and 0 from SelectInt.
            Assert.Null(c.SelectValue("select ID from REPAS where ID = 0"));
            Assert.Equal(0, c.SelectInt("select ID from REPAS where ID = 0"));
            Assert.True(connexions > 0);
            Assert.Equal(connexions, deconnexions);
            Assert.True(c.isConnectionOK());

            // The expected results show that table and field names are matched regardless of case.
            Assert.True(c.tableExists("repas"));
            Assert.False(c.tableExists("INCONNUE"));
            Assert.True(c.fieldExistsInTable("REPAS", "heure_fin"));
            Assert.False(c.fieldExistsInTable("REPAS", "INCONNU"));
            // getID is expected to grow by one on each call. For REPAS, with row 7 present, it is
            // expected to give 8.
            long id = c.getID("PASSAGE");
            Assert.Equal(id + 1, c.getID("PASSAGE"));
            Assert.Equal(8, c.getID("REPAS"));

            Connecte connecte = new Connecte(c);
            Assert.Equal(1, connecte.Exec("update REPAS set DESIGNATION = 'Souper'"));
            Assert.Equal("Souper", connecte.SelectString("select DESIGNATION from REPAS"));
            // The wrapper shares the same sequence, so after two calls it gives id + 2.
            Assert.Equal(id + 2, connecte.getID("PASSAGE"));
        }

        [Fact]
        public void Connexion_par_parametres_donnes_et_photos_a_cote()
        {
            DatabaseConnectionParams parametres = new DatabaseConnectionParams { dbConnect = "localhost:/var/lib/firebird/3.0/data/tests/data.gdb", user = "client", pass = "client" };
            // Both the parameters object and the bare connection string reach the same database.
            // The count is 1 because only reader 0 is left.
            Assert.Equal(1, new DataConnectionMIVENIX(parametres).SelectInt("select count(*) from LECTEUR"));
            Assert.Equal(1, new DataConnectionMIVENIX("localhost:/var/lib/firebird/3.0/data/tests/data.gdb").SelectInt("select count(*) from LECTEUR"));

            DataConnectionMIVENIX photos = new DataConnectionMIVENIXAndPhoto().getDataConnectionPhoto();
            // The photo connection is expected to point at photos.gdb in the same folder as the
            // main database.
            Assert.Equal("localhost:/var/lib/firebird/3.0/data/tests/photos.gdb", photos.GetDBConnect());
            Assert.True(photos.tableExists("PHOTO"));
            // A missing database file gives false rather than an exception.
            Assert.False(new DataConnectionMIVENIX("localhost:/var/lib/firebird/3.0/data/tests/absente.gdb").isConnectionOK());
        }

        [Fact]
        public void Transactions_commit_garde_et_rollback_annule()
        {
            DataConnectionMIVENIX c = new DataConnectionMIVENIX();
            c.StartTransaction();
            c.Exec("insert into REPAS (ID) values (1)");
            Assert.Equal(1, c.SelectInt("select count(*) from REPAS"));
            c.Rollback();
            Assert.Equal(0, c.SelectInt("select count(*) from REPAS"));

            c.StartTransaction();
            c.Exec("insert into REPAS (ID) values (2)");
            c.Commit();
            Assert.Equal(2, c.SelectInt("select ID from REPAS"));

            // Disconnecting with a transaction open drops the uncommitted insert, so only row 2
            // remains. The expected exception shows that StartTransaction is refused afterwards.
            c.StartTransaction();
            c.Exec("insert into REPAS (ID) values (3)");
            c.Disconnect();
            Assert.ThrowsAny<Exception>(() => c.StartTransaction());
            Assert.Equal(1, c.SelectInt("select count(*) from REPAS"));
        }

        [Fact]
        public void Lecteur_connexion_acces_hebdo_modeles_et_photos()
        {
            DataConnectionMIVENIX c = new DataConnectionMIVENIX();
            // Reader 5 sets no DISPLAY_SOLDE of its own, yet display_solde is expected true,
            // matching row 0. Its own DISPLAY_SOLDE_STUDENT is 1, while row 0 sets 0.
            Exec("update TOUCHPANEL_PARAMS set DISPLAY_PHOTOS = 1", "update LECTEUR set DISPLAY_SOLDE = 1, DISPLAY_SOLDE_STUDENT = 0 where ID = 0",
                "insert into LECTEUR (ID, DESIGNATION, SERVICE, PRESTATION, REPAS, ANTI_PASS_BACK_SEC, ENTREE, SERVICE_HORS_RESA, DISPLAY_SOLDE_STUDENT) values (5, 'Self', 1, 8, 2, 30, 1, 4, 1)",
                "insert into LECTEUR_TOUCHPANEL (ID) values (5)");
            ReaderBase lecteur = new ReaderBase { Id = 5 };
            DataMIVENIXLoader.LoadReader(c, lecteur);
            Assert.Equal("Self", lecteur.name);
            // Stored codes 1 and 4 are expected to map to C_Restauration and C_Reservation, and
            // ENTREE 1 to booltrue.
            Assert.Equal(Service.C_Restauration, lecteur.service);
            Assert.Equal(8, lecteur.prestationResa);
            Assert.Equal(2, lecteur.repasResa);
            Assert.Equal(30, lecteur.AntiPassBack_sec);
            Assert.Equal(QUAMERABool.booltrue, lecteur.entree);
            Assert.Equal(Service.C_Reservation, lecteur.service_hors_resa);
            Assert.True(lecteur.display_photo);
            Assert.True(lecteur.display_solde);
            Assert.True(lecteur.display_solde_student);
            ReaderBase inconnu = new ReaderBase { Id = 99 };
            DataMIVENIXLoader.LoadReader(c, inconnu);
            // Loading an id with no LECTEUR row is expected to reset Id to 0.
            Assert.Equal(0, inconnu.Id);

            // The model is stored as its name text. Only the end of each info line is checked,
            // because its prefix is not fixed by the test.
            DataMIVENIXLoader.setReaderConnexionInfo(c, 5, "localhost:8080", ModeleTouchPanel.chipsee);
            Assert.Equal("chipsee", c.SelectString("select MODELE from LECTEUR_TOUCHPANEL where ID = 5"));
            List<string> infos = DataMIVENIXLoader.getTouchPanelConnectedInfos(c);
            Assert.Single(infos);
            Assert.EndsWith(" : 5 - Self - localhost:8080 - chipsee", infos[0]);

            // A PRESTATION with NO_CONTROL 1 is linked to reader 5, with access on Monday and
            // Tuesday from 08:00 to 10:00.
            Exec("insert into PRESTATION (ID, DESIGNATION, SERVICE, NO_CONTROL) values (8, 'Entrée', 3, 1)",
                "insert into PRESTATION_LECTEUR (PRESTATION, LECTEUR) values (8, 5)",
                "insert into ACCES (ID, PRESTATION, LUNDI, MARDI) values (1, 8, 1, 1)",
                "insert into HEURE_ACCES (ID, ACCES, HEURE_DEBUT, HEURE_FIN) values (1, 1, '12-30-1899 08:00:00', '12-30-1899 10:00:00')");
            AccesHebdoLecteurList acces = DataMIVENIXLoader.loadPrestationNoControl(c, new List<int> { 5 });
            Assert.Single(acces.list);
            Assert.Equal("lecteur:5|lun,08:00-10:00/mar,08:00-10:00/", acces.list[0].ToString());
            // A reader with no linked PRESTATION gives an empty list, not null.
            Assert.Empty(DataMIVENIXLoader.loadPrestationNoControl(c, new List<int> { 6 }).list);

            // 150 lies inside the 100-199 range and 200 outside it, which is expected to give
            // ModeleUnknown.
            Exec("delete from MODELEBADGE_FOR_BADGES", "insert into MODELEBADGE_FOR_BADGES values (100, 199, 14)");
            Assert.Equal(ModeleBadge.ModeleSYTEL, DataMIVENIXLoader.getBadgeModeleFromPlageBadge(c, 150));
            Assert.Equal(ModeleBadge.ModeleUnknown, DataMIVENIXLoader.getBadgeModeleFromPlageBadge(c, 200));
            Badge.badgeParams = null;
            // With badgeParams null, LoadBadgeParams is expected to fill Badge.badgeParams,
            // including the range flag.
            DataMIVENIXLoader.LoadBadgeParams(c, null);
            Assert.True(Badge.badgeParams.haveBadgeSytel);
        }

        /// <summary>
        /// Draws a red diagonal so the image is not blank, then encodes it in the given format.
        /// </summary>
        static byte[] Image(int cote, ImageFormat format)
        {
            using (Bitmap bitmap = new Bitmap(cote, cote))
            using (MemoryStream ms = new MemoryStream())
            {
                for (int x = 0; x < cote; x++) bitmap.SetPixel(x, x, Color.Red);
                bitmap.Save(ms, format);
                return ms.ToArray();
            }
        }

        [Fact]
        public void Photos_lues_et_grandes_photos_reduites_en_JPEG()
        {
            DataConnectionMIVENIX photos = new DataConnectionMIVENIXAndPhoto().getDataConnectionPhoto();
            photos.Exec("delete from PHOTO");
            // A 50-pixel PNG stays small, while an uncompressed 400-pixel BMP exceeds 200000
            // bytes, the size the large-photo case relies on.
            byte[] petite = Image(50, ImageFormat.Png), grande = Image(400, ImageFormat.Bmp);
            foreach (var photo in new[] { Tuple.Create(1, petite), Tuple.Create(2, grande) })
            {
                // A parameterized command carries the binary photo, which a plain SQL string could
                // not.
                FbCommand insert = new FbCommand("insert into PHOTO (INDIVIDU, PHOTO, DATE_HEURE) values (@individu, @photo, @date)");
                insert.Parameters.AddWithValue("@individu", photo.Item1);
                insert.Parameters.AddWithValue("@photo", photo.Item2);
                insert.Parameters.AddWithValue("@date", new DateTime(2026, 12, 1, 9, 30, 0));
                photos.Exec(insert);
            }
            // A small photo comes back byte for byte.
            Assert.Equal(petite, DataMIVENIXLoader.GetPhoto(photos, 1));
            Assert.Equal(new DateTime(2026, 12, 1, 9, 30, 0), DataMIVENIXLoader.havePhoto(photos, 1));
            // A missing photo gives ElvoTro.getNullDate() from havePhoto and null from GetPhoto.
            Assert.Equal(ElvoTro.getNullDate(), DataMIVENIXLoader.havePhoto(photos, 3));
            Assert.Null(DataMIVENIXLoader.GetPhoto(photos, 3));

            byte[] reduite = DataMIVENIXLoader.GetPhoto(photos, 2);
            Assert.True(grande.Length > 200000);
            // The large photo comes back as JPEG, starting with the bytes FF D8. It is shrunk from
            // 400x400 to 200x200, the 0.5 ratio traced in reduceToJpeg, while the 50x50 photo
            // keeps its size.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { reduite[0], reduite[1] });
            Assert.Equal(new Size(200, 200), DataMIVENIXLoader.GetPhotoImg(photos, 2).Size);
            Assert.Equal(new Size(50, 50), DataMIVENIXLoader.GetPhotoImg(photos, 1).Size);
        }
    }
}
