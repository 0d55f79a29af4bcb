/*
 * Tests the counting queries of DataMIVENIXLoader, the cached counts of PassageCompteur and the
 * lunch reservation counts of CompteurResaDejeuner, using PASSAGE and REPAS rows inserted with
 * literal SQL. xUnit builds a new instance for each test, so the constructor clears the tables and
 * resets the PASSAGE generator before every test. Rows get explicit IDs, and the generator is then
 * set by hand to the highest ID. lastPassageAdded, and the cache of PassageCompteur, read the
 * generator, so a row inserted without moving it stays unseen by the cache.
 */
using System;
using System.Collections.Generic;
using MIVENIX;
using QUAMERA;
using Xunit;
using static Tests.Base;

namespace Tests
{
    /// <summary>
    /// Comptages des passages, repas courant, compteurs en cache et réservations du déjeuner.
    /// </summary>
    public class PassagesTests
    {
        /// <summary>
        /// A quoted 'MM-dd-yyyy' literal for today, as produced by ToSQLJour.
        /// </summary>
        static readonly string aujourdhui = QUAMERAFirebird.ToSQLJour(DateTime.Today);
        /// <summary>
        /// One connection object is shared by every test in the class and passed as the first
        /// argument to each loader.
        /// </summary>
        static readonly DataConnectionMIVENIX c = new DataConnectionMIVENIX();

        /// <summary>
        /// Only the base columns go into the insert. autres is a SET clause applied by a second
        /// update, and an empty string skips that update.
        /// </summary>
        static void Passage(int id, Service service, int repas, int lecteur, string autres = "")
        {
            Exec("insert into PASSAGE (ID, JOUR, SERVICE, IDREPAS, LECTEUR) values (" + id + ", " + aujourdhui + ", " + (int)service + ", " + repas + ", " + lecteur + ")");
            if (autres != "") Exec("update PASSAGE set " + autres + " where ID = " + id);
        }

        /// <summary>
        /// Start and end times are stored on 12-30-1899, the date that ToSQLHeure also uses for
        /// values that are only a time of day.
        /// </summary>
        static void Repas(int id, string debut, string fin, int noComptePassage = 0)
        {
            Exec("insert into REPAS (ID, HEURE_DEBUT, HEURE_FIN, NO_COMPTE_PASSAGE) values (" + id + ", '12-30-1899 " + debut + "', '12-30-1899 " + fin + "', " + noComptePassage + ")");
        }

        static DateTime AujourdhuiA(int heure)
        {
            return DateTime.Today.AddHours(heure);
        }

        /// <summary>
        /// Runs before each test.
        /// </summary>
        public PassagesTests()
        {
            Exec("delete from PASSAGE", "delete from REPAS", "delete from PRESTATION", "delete from ACCES", "delete from HEURE_ACCES", "set generator PASSAGE to 0");
        }

        [Fact]
        public void Comptages_des_passages()
        {
            // The meal spans the whole day, so DateTime.Now falls inside it when
            // getCountPassageByReader is called below.
            Repas(1, "00:00:00", "23:59:59");
            Passage(1, Service.C_Restauration, 1, 3, "PRESTATION = 8");
            Passage(2, Service.C_Restauration, 1, 3, "REFUS = 1");
            Passage(3, Service.C_Restauration, 1, 4, "REFUS = 1, FORCED = 1");
            Passage(4, Service.C_Restauration, 1, 4, "TYPE_PASSAGE = 1");
            Passage(5, Service.C_Restauration, 2, 3);
            Passage(6, Service.C_Reservation, 2, 3, "DATE_REPAS_RESA = " + aujourdhui);
            Passage(7, Service.C_Reservation, 2, 3, "DATE_REPAS_RESA = " + QUAMERAFirebird.ToSQLJour(DateTime.Today.AddDays(1)));
            Exec("set generator PASSAGE to 7");

            // The five restauration rows differ in REFUS, FORCED, TYPE_PASSAGE and PRESTATION. The
            // flag moves the count from two to three.
            Assert.Equal(2, DataMIVENIXLoader.getCountPassage(c, Service.C_Restauration, false, null));
            Assert.Equal(3, DataMIVENIXLoader.getCountPassage(c, Service.C_Restauration, true, null));
            // The two reservation rows differ only in DATE_REPAS_RESA, and only one of them counts
            // for today.
            Assert.Equal(1, DataMIVENIXLoader.getCountPassage(c, Service.C_Reservation, false, null));
            // No row has IDREPAS 0, so meal 0 cannot be a row filter. The 2 come from reader 3's
            // rows 1, 2 and 5, which span meals 1 and 2.
            Assert.Equal(2, DataMIVENIXLoader.getCountPassageOfRepas(c, 0, Service.C_Restauration, false, new[] { 3 }, DateTime.Today));
            Assert.Equal(1, DataMIVENIXLoader.getCountPassageOfRepas(c, 1, Service.C_Restauration, false, new[] { 4, 5 }, DateTime.Today));
            Assert.Equal(1, DataMIVENIXLoader.getCountPassageOfPrestation(c, Service.C_Restauration, false, null, 8));
            // Only row 7 has a meal date of tomorrow.
            Assert.Equal(1, DataMIVENIXLoader.getCountResasOfRepas(c, 2, false, null, DateTime.Today.AddDays(1)));
            // The result equals the generator value set above and is a long.
            Assert.Equal(7L, DataMIVENIXLoader.lastPassageAdded(c));

            int repas = 0;
            // repas receives the current meal, here 1. Each result row pairs a reader with its
            // count: reader 3 with 1 and reader 4 with 2.
            int[,] parLecteur = DataMIVENIXLoader.getCountPassageByReader(c, Service.C_Restauration, DateTime.Now, ref repas);
            Assert.Equal(1, repas);
            Assert.Equal(new int[,] { { 3, 1 }, { 4, 2 } }, parLecteur);
        }

        [Fact]
        public void Repas_courant_prestation_et_jour_suivant()
        {
            Repas(1, "11:00:00", "14:00:00");
            // Meal 2 has NO_COMPTE_PASSAGE 1. At 19h it is the only meal whose hours match, yet
            // the result is 0 with false and 1 with true; at 8h, before any meal, it is 0.
            Repas(2, "18:00:00", "20:00:00", 1);
            Assert.Equal(1, DataMIVENIXLoader.getCurrentRepasWithCompte(c, AujourdhuiA(12), false));
            Assert.Equal(0, DataMIVENIXLoader.getCurrentRepasWithCompte(c, AujourdhuiA(19), false));
            Assert.Equal(1, DataMIVENIXLoader.getCurrentRepasWithCompte(c, AujourdhuiA(19), true));
            Assert.Equal(0, DataMIVENIXLoader.getCurrentRepasWithCompte(c, AujourdhuiA(8), true));

            // Day columns in Monday-first order, indexed by DayOfWeek_Lundi1 minus 1, where Monday
            // is 1.
            string[] jours = { "LUNDI", "MARDI", "MERCREDI", "JEUDI", "VENDREDI", "SAMEDI", "DIMANCHE" };
            // Prestation 9 reaches a meal through ACCES (VALEUR 9) and HEURE_ACCES. Its
            // 11:30–13:30 window lies inside meal 1 (11–14) but not meal 2, hence 9 for meal 1 and
            // 0 for meal 2.
            Exec("insert into PRESTATION (ID, SERVICE) values (9, 1)",
                "insert into ACCES (ID, VALEUR, REGROUPEMENT) values (2, 9, 1)",
                "insert into HEURE_ACCES (ID, ACCES, HEURE_DEBUT, HEURE_FIN) values (2, 2, '12-30-1899 11:30:00', '12-30-1899 13:30:00')");
            Assert.Equal(9, DataMIVENIXLoader.getPrestationOfRepas(c, 1));
            Assert.Equal(0, DataMIVENIXLoader.getPrestationOfRepas(c, 2));
            // While no day column is set, there is no next day and AccesException is thrown with
            // No_resa_repas.
            AccesException aucunJour = Assert.Throws<AccesException>(() => DataMIVENIXLoader.getNextJourOfRepas(c, 1));
            Assert.Equal(codeAcces.No_resa_repas, aucunJour.Code);
            // With only today's weekday allowed, the answer is a week later, so today itself is
            // never returned.
            Exec("update ACCES set " + jours[QUAMERADateTime.DayOfWeek_Lundi1(DateTime.Today) - 1] + " = 1");
            Assert.Equal(DateTime.Today.AddDays(7), DataMIVENIXLoader.getNextJourOfRepas(c, 1).Date);
            // Allowing the day after tomorrow as well gives today + 2, the nearest allowed day.
            Exec("update ACCES set " + jours[QUAMERADateTime.DayOfWeek_Lundi1(DateTime.Today.AddDays(2)) - 1] + " = 1");
            Assert.Equal(DateTime.Today.AddDays(2), DataMIVENIXLoader.getNextJourOfRepas(c, 1).Date);
        }

        [Fact]
        public void PassageCompteur_garde_ses_comptes_jusqu_au_passage_ou_repas_suivant()
        {
            Repas(1, "11:00:00", "14:00:00");
            Repas(3, "15:00:00", "17:00:00");
            Passage(1, Service.C_Restauration, 1, 3);
            Passage(2, Service.C_Restauration, 1, 4);
            Exec("set generator PASSAGE to 2");
            // null means every reader. lecteur4 counts only reader 4.
            PassageCompteur tous = new PassageCompteur(c, Service.C_Restauration, null);
            PassageCompteur lecteur4 = new PassageCompteur(c, Service.C_Restauration, new List<int> { 4 });
            Assert.Equal(2, tous.getCountPassage(AujourdhuiA(12)).getCount());
            Assert.Equal(2, tous.getCountPassage(AujourdhuiA(12)).getCount());
            Assert.Equal(1, lecteur4.getCountPassage(AujourdhuiA(12)).getCount());
            // getCount(3) is the count for reader 3, which is 0 for a counter limited to reader 4.
            Assert.Equal(0, lecteur4.getCountPassage(AujourdhuiA(12)).getCount(3));

            Passage(3, Service.C_Restauration, 1, 3);
            // Row 3 is in the table, but the generator has not moved, so the cached 2 is returned.
            Assert.Equal(2, tous.getCountPassage(AujourdhuiA(12)).getCount());
            Exec("set generator PASSAGE to 3");
            // The generator now reads 3, so the counter recounts. Reader 3 has rows 1 and 3, hence
            // getCount(3) = 2.
            Assert.Equal(3, tous.getCountPassage(AujourdhuiA(12)).getCount());
            Assert.Equal(2, tous.getCountPassage(AujourdhuiA(12)).getCount(3));
            Assert.Equal(1, lecteur4.getCountPassage(AujourdhuiA(12)).getCount());

            Passage(4, Service.C_Restauration, 3, 4);
            Passage(5, Service.C_Restauration, 3, 4);
            // The generator is still at 3, yet at 16h the current meal changes to 3, which
            // triggers a recount: rows 4 and 5 give 2.
            Assert.Equal(2, lecteur4.getCountPassage(AujourdhuiA(16)).getCount());
            Assert.Equal(3, lecteur4.currentRepas);

            Passage(6, Service.C_Restauration, 1, 3);
            // The flag is static, so it applies to every PassageCompteur, tous included. It forces
            // a database count that picks up row 6: rows 1, 2, 3 and 6 give 4.
            PassageCompteur.forceDoCountDB = true;
            Assert.Equal(4, tous.getCountPassage(AujourdhuiA(12)).getCount());
        }

        [Fact]
        public void CompteurResaDejeuner_reservations_restantes_et_utilisees()
        {
            Repas(2, "00:00:00", "23:59:59");
            string jour = "DATE_REPAS_RESA = " + aujourdhui;
            // Rows 10–12 are reservations for today. Row 12 is refused, and only row 10 has
            // prestation 8. Row 13 uses reservation 10 through RESERVATION.
            Passage(10, Service.C_Reservation, 2, 3, jour + ", PRESTATION = 8");
            Passage(11, Service.C_Reservation, 2, 3, jour);
            Passage(12, Service.C_Reservation, 2, 3, jour + ", REFUS = 1");
            Passage(13, Service.C_Restauration, 2, 3, "RESERVATION = 10");
            Assert.Equal(DateTime.Today, CompteurResaDejeuner.getCurrentDateRepasResa(c).Date);
            // Rows 10 and 11 count with false. With true only 11 counts, and with prestation 8
            // nothing counts, since row 10, the only one with prestation 8, has been used by row
            // 13.
            Assert.Equal(2, CompteurResaDejeuner.getCountResasOfDejeuner(c, false, 0));
            Assert.Equal(1, CompteurResaDejeuner.getCountResasOfDejeuner(c, true, 0));
            Assert.Equal(0, CompteurResaDejeuner.getCountResasOfDejeuner(c, true, 8));
            CompteurResaDejeuner.CompteResaInfos infos = CompteurResaDejeuner.getCountResasRestantOfDejeuner(c);
            Assert.Equal(1, infos.resaRestantes);
            Assert.Equal(1, infos.resaUsed);
        }
    }
}
