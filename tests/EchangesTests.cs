/*
 * Tests how the exchange records between readers and server are written to a byte stream and read
 * back, and how weekly access rules and the list of individuals behave. Most records go through
 * one helper that checks the read consumes exactly the written bytes, so any mismatch in field
 * order or count fails the test. Older serialization versions are checked to come back with
 * defaults for the fields they lack. The list of individuals is also sent over a real loopback TCP
 * connection with acknowledgements, stopped early by a progress callback, searched, and saved to
 * and reloaded from a text file.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MIVENIX;
using QUAMERA;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Accès hebdomadaires et échanges entre lecteurs et serveur par de vrais flux.
    /// </summary>
    public class EchangesTests
    {
        /// <summary>
        /// Writes the record with toByte, reads it into the empty instance given by the caller, and
        /// requires the position to equal the length afterwards, so a reader that stops early or
        /// overruns fails here rather than in a later assertion.
        /// </summary>
        static T AllerRetour<T>(SerializableQUAMERA envoi, T recu) where T : SerializableQUAMERA
        {
            MemoryStream flux = new MemoryStream(SerializableQUAMERAToByte.toByte(envoi));
            recu.Deserialize(flux);
            Assert.Equal(flux.Length, flux.Position);
            return recu;
        }

        /// <summary>
        /// Each individual is marked as a pupil, carries a message, and gets one read badge formed
        /// by prefixing "0A" to its badge, which findIndividuBybadgeLu later looks up.
        /// </summary>
        static IndivInfoBase Individu(int id, string nom, string badge, string division)
        {
            IndivInfoBase individu = new IndivInfoBase(id, nom, badge) { divisionDes = division, IsEleve = true, message = "Bon appétit" };
            individu.addBadgeLu("0A" + badge);
            return individu;
        }

        [Fact]
        public void Acces_hebdomadaires()
        {
            // Days are separated by '/', and each day is followed by comma-separated ranges; the
            // unknown day "xyz" is dropped, as the expected ToString shows.
            AccesHebdo acces = new AccesHebdo("lun,08:00-10:00,14:00-16:30/dim,09:00-09:30/ferie,10:00-11:00/xyz,01:00-02:00");
            Assert.Equal("lun,08:00-10:00,14:00-16:30/dim,09:00-09:30/ferie,10:00-11:00/", acces.ToString());
            // 14 December 2026 is a Monday, so adding days from it reaches the other weekdays.
            DateTime lundi = new DateTime(2026, 12, 14);
            Assert.True(acces.OK(lundi.AddHours(9)));
            // 16:30 is the exact end of the afternoon range and is still accepted, so range ends
            // are inclusive.
            Assert.True(acces.OK(lundi.AddHours(16.5)));
            // Noon falls between the two Monday ranges.
            Assert.False(acces.OK(lundi.AddHours(12)));
            // Tuesday has no entry, so any hour is refused.
            Assert.False(acces.OK(lundi.AddDays(1).AddHours(9)));
            Assert.True(acces.OK(lundi.AddDays(6).AddHours(9.25)));
            // OKferie uses the "ferie" entry, here 10:00-11:00; a schedule without that entry
            // refuses the same hour.
            Assert.True(acces.OKferie(lundi.AddHours(10.5)));
            Assert.False(new AccesHebdo("lun,08:00-10:00").OKferie(lundi.AddHours(10.5)));

            // Each entry is "lecteur:id|schedule" ended by '[', so one string holds the rules of
            // several readers.
            AccesHebdoLecteurList lecteurs = new AccesHebdoLecteurList("lecteur:3|mar,07:00-09:00/[lecteur:5|lun,11:00-13:00/[");
            Assert.Equal("lecteur:3|mar,07:00-09:00/[lecteur:5|lun,11:00-13:00/[", lecteurs.ToString());
            Assert.True(lecteurs.jourHeureOpenOnLecteur(lundi.AddHours(12), 5));
            Assert.False(lecteurs.jourHeureOpenOnLecteur(lundi.AddHours(12), 3));
            Assert.True(lecteurs.jourHeureOpenOnLecteur(lundi.AddDays(1).AddHours(8), 3));
            // Reader 4 has no entry, so it is refused.
            Assert.False(lecteurs.jourHeureOpenOnLecteur(lundi.AddHours(12), 4));
            // Without the "lecteur:" prefix the reader id stays 0.
            Assert.Equal(0, new AccesHebdoLecteur("sans lecteur").idlecteur);
        }

        [Fact]
        public void Enregistrements_aller_retour_et_affichage()
        {
            SendCheckAccesInfo demande = new SendCheckAccesInfo("000010123457", 4) { isManuel = true, NPhotos = 2, ticketBadge = true, prestation = 8, badgeOubliPass = "77" };
            SendCheckAccesInfo demandeRecue = AllerRetour(demande, new SendCheckAccesInfo());
            // The second field of ToString stays 0 here, and the last one shows the manual flag.
            Assert.Equal("000010123457 | 0 | 4 | True", demandeRecue.ToString());
            Assert.Equal(2, demandeRecue.NPhotos);
            Assert.True(demandeRecue.ticketBadge);
            Assert.Equal(8, demandeRecue.prestation);
            Assert.Equal("77", demandeRecue.badgeOubliPass);

            CheckAccesInfos reponse = new CheckAccesInfos(demande)
            {
                codeRetour = codeAcces.Passage_Autorise, service = Service.C_Reservation, prestationDes = "Déjeuner", message = "OK",
                dateRepasResa = new DateTime(2026, 12, 15), soldeService = 12.5m, displaySolde = true, creditRepas = 3, montantPassage = 3.2m,
                codeBarre = "CB1", boissonAdd = true, individu = Individu(7, "DUPONT JEAN", "1234", "6A"), badge = new Badge("4321", true),
                countPassageOnReader = 12, countPassageOnService = 340, alarmCreditRepas = true, dateheureServeur = new DateTime(2026, 12, 14, 12, 0, 0)
            };
            CheckAccesInfos reponseRecue = AllerRetour(reponse, new CheckAccesInfos());
            // The date in the display is formatted as dd/MM/yy.
            string affichage = " - " + codeAccesStr.toString(codeAcces.Passage_Autorise) + " - OK - Badge 4321 - Individu : DUPONT JEAN - Division : 6A - Repas réservé pour le 15/12/26";
            // The sent record starts its display with prestationDes, while the received one starts
            // with a bare space, so that description does not travel through serialization.
            Assert.Equal(" Déjeuner" + affichage, reponse.ToString());
            Assert.Equal(" " + affichage, reponseRecue.ToString());
            Assert.Equal(3.2m, reponseRecue.montantPassage);
            Assert.Equal("CB1", reponseRecue.codeBarre);
            Assert.True(reponseRecue.boissonAdd && reponseRecue.alarmCreditRepas && reponseRecue.displaySolde);
            Assert.Equal(12.5m, reponseRecue.soldeService);
            Assert.Equal(new DateTime(2026, 12, 14, 12, 0, 0), reponseRecue.dateheureServeur);
            Assert.Equal("12 / 340", reponseRecue.ToStringCompte());
            // Replacing ',' with '.' keeps the check independent of the culture's decimal
            // separator.
            Assert.Contains(" - Solde : 12.5 - Crédit repas : 3", reponseRecue.ToStringSoldeInfo().Replace(',', '.'));
            Assert.Equal("0A1234", reponseRecue.individu.badgeLuList[0]);

            PassageInfos passage = new PassageInfos { badge = "1234", count = 2, isForced = true, jourHeure = new DateTime(2026, 12, 14, 12, 30, 0), prestation = 8, readerID = 4, service = Service.C_Acces, userID = 7, isSecours = true };
            PassageInfos passageRecu = AllerRetour(passage, new PassageInfos());
            // Comparing object arrays checks all nine fields in one assertion and reports the
            // whole mismatch at once.
            Assert.Equal(new object[] { "1234", 2, true, new DateTime(2026, 12, 14, 12, 30, 0), 8, 4, Service.C_Acces, 7, true },
                new object[] { passageRecu.badge, passageRecu.count, passageRecu.isForced, passageRecu.jourHeure, passageRecu.prestation, passageRecu.readerID, passageRecu.service, passageRecu.userID, passageRecu.isSecours });

            IndivInfoSolde solde = new IndivInfoSolde { ID = 7, NomPrenom = "DUPONT JEAN", Badge = "1234", codeRetour = codeAcces.Passage_Autorise, NPreEncaissement = 2,
                soldeServices = new[] { new SoldeService { service = Service.C_Restauration, sous_service = 1, solde = 8.5m, creditPassage = 4, prepaiement = true } } };
            IndivInfoSolde soldeRecu = new IndivInfoSolde();
            // Serialize is called directly here instead of toByte, so the stream must be rewound
            // to 0 before reading.
            MemoryStream fluxSolde = new MemoryStream();
            solde.Serialize(fluxSolde);
            fluxSolde.Position = 0;
            soldeRecu.Deserialize(fluxSolde);
            // The balance is found by both service and sub-service.
            Assert.Equal(8.5m, soldeRecu.soldeService(Service.C_Restauration, 1).solde);
            Assert.Equal(2, soldeRecu.NPreEncaissement);
            Assert.Equal(solde.ToStringDetail(), soldeRecu.ToStringDetail());

            IndividuResaInfos resas = new IndividuResaInfos { codeRetour = codeAcces.Passage_Autorise, individuInfos = Individu(7, "DUPONT JEAN", "1234", "6A") };
            // 5000000000 is above the int range, so the round trip shows id_mivenix keeps 64 bits.
            resas.resas.Add(new ResaInfos { id_mivenix = 5000000000L, id_web = 3, enregistrer = true, codeRetour = codeAcces.Passage_Autorise, jourReserved = new DateTime(2026, 12, 15), prestation = 8, repas = 2 });
            // The reservation gets reader 4 from this call, as the received lecteur shows.
            resas.setLecteurIfNotSetted(4);
            IndividuResaInfos resasRecues = AllerRetour(resas, new IndividuResaInfos());
            ResaInfos resaRecue = (ResaInfos)resasRecues.resas[0];
            Assert.Equal(5000000000L, resaRecue.id_mivenix);
            Assert.Equal(4, resaRecue.lecteur);
            Assert.Equal(((ResaInfos)resas.resas[0]).ToString(), resaRecue.ToString());
            Assert.Equal("DUPONT JEAN - Badge 1234", resasRecues.individuInfos.ToString());
            // dateheureServeur is filled even though the test never sets it.
            Assert.NotEqual(DateTime.MinValue, resasRecues.dateheureServeur);

            ResaDeletedInfos supprimee = AllerRetour(new ResaDeletedInfos { result = ResaDeletedInfos.Result.resa_closed, soldeService = 4.5m, displaySolde = true, nomprenom = "DUPONT" }, new ResaDeletedInfos());
            // The text combines the result, the reason for resa_closed and the balance with two
            // decimals and a euro sign, separated by CRLF.
            Assert.Equal("Réservation non supprimée \r\nréservation fermée\r\nSolde : 4.50 €", supprimee.ToString());

            Encaissement encaissement = AllerRetour(new Encaissement { individu = 7, montant = 10.5m, service = Service.C_Cafeteria, sous_service = 2 }, new Encaissement());
            Assert.Equal(new object[] { 7, 10.5m, Service.C_Cafeteria, 2 }, new object[] { encaissement.individu, encaissement.montant, encaissement.service, encaissement.sous_service });
            Assert.Equal(new[] { 1, 2 }, AllerRetour(new BadgesGeneralParams { sites = new[] { 1, 2 } }, new BadgesGeneralParams()).sites);
            // A default instance comes back with an empty sites array, not null.
            Assert.Empty(AllerRetour(new BadgesGeneralParams(), new BadgesGeneralParams()).sites);

            // PrestationInfos is read from one string of ';'-separated key=value pairs, and the
            // whole string must be consumed.
            MemoryStream prestation = new MemoryStream();
            new BinaryWriter(prestation).Write("id=8;service=3;accesHebdo=lun,08:00-10:00/");
            prestation.Position = 0;
            new PrestationInfos().Deserialize(prestation);
            Assert.Equal(prestation.Length, prestation.Position);

            // With only one count, the service count defaults to 0.
            Assert.Equal(new[] { 5, 0 }, CheckAccesCommand.countPassageReaderAndServiceFromString("5"));
            Assert.Equal("12,340", CheckAccesCommand.countPassageReaderAndServiceToString(12, 340));
            Assert.Equal("PHOTO", CheckAccesCommand.GetCommandStr(CheckAccesCommand.Command.PHOTO));
            // A missing third field becomes -1 and a missing fourth one stays empty.
            Assert.Equal("3,7,-1,", CountPassage.countPassageFromString("3,7").ToString());
            Assert.Equal("3,7,2,Midi", CountPassage.countPassageFromString("3,7,2,Midi").ToString());
        }

        [Fact]
        public void Versions_anciennes_relues()
        {
            CheckAccesInfos ancienne = new CheckAccesInfos { codeRetour = codeAcces.Badge_Inconnu, service = Service.C_Acces, alarmCreditRepas = true, dateheureServeur = new DateTime(2026, 12, 14) };
            // With version 3 the newer fields are not written; the reader gets the version from
            // the stream and leaves alarmCreditRepas false and dateheureServeur at MinValue.
            ancienne.setVersionSerialisation(3);
            CheckAccesInfos relue = AllerRetour(ancienne, new CheckAccesInfos());
            Assert.Equal(3, relue.getVersionSerialisation());
            Assert.Equal(Service.C_Acces, relue.service);
            Assert.False(relue.alarmCreditRepas);
            Assert.Equal(DateTime.MinValue, relue.dateheureServeur);

            PassageInfos passage = new PassageInfos { badge = "1234", isSecours = true };
            // Version 1 lacks isSecours, so it comes back false while the badge survives.
            passage.setVersionSerialisation(1);
            MemoryStream flux = new MemoryStream(SerializableQUAMERAToByte.toByte(passage));
            PassageInfos passageRelu = new PassageInfos();
            passageRelu.Deserialize(flux);
            Assert.Equal(1, passageRelu.getVersionSerialisation());
            Assert.False(passageRelu.isSecours);
            Assert.Equal("1234", passageRelu.badge);
        }

        /// <summary>
        /// The fourth individual reuses badge "1003"; the received list keeps three entries, and
        /// the badge lookup returns the first owner.
        /// </summary>
        static ListIndividuInfo Liste()
        {
            ListIndividuInfo liste = new ListIndividuInfo();
            liste.add(Individu(1, "MARTIN PAUL", "1001", "6A"));
            liste.add(Individu(2, "MARTIN LEA", "1002", "5B"));
            liste.add(Individu(3, "DURAND ZOE", "1003", "6A"));
            liste.add(Individu(4, "DOUBLE BADGE", "1003", "6A"));
            liste.lastListIndividuMAJ_Ticks = 42;
            return liste;
        }

        [Fact]
        public void ListIndividuInfo_echange_avec_ACK_recherches_et_fichier_texte()
        {
            // Port 0 lets the system choose a free port; the listener is stopped once the single
            // connection is accepted.
            TcpListener ecoute = new TcpListener(IPAddress.Loopback, 0);
            ecoute.Start();
            TcpClient emetteur = new TcpClient();
            emetteur.Connect(IPAddress.Loopback, ((IPEndPoint)ecoute.LocalEndpoint).Port);
            TcpClient recepteur = ecoute.AcceptTcpClient();
            ecoute.Stop();
            Exception erreurEnvoi = null;
            // The sender runs on its own thread because it waits for acknowledgements that the
            // receiver sends while reading; its exception is stored because a failure on another
            // thread would not fail the test.
            Thread envoi = new Thread(() => { try { Liste().Serialize(emetteur.GetStream(), true, 2000); } catch (Exception ex) { erreurEnvoi = ex; } });
            envoi.Start();
            ListIndividuInfo recue = new ListIndividuInfo();
            int avancement = 0;
            // The callback records the last index plus one and returns true to continue, so 3
            // means it was reached for the third entry.
            recue.Deserialize(recepteur.GetStream(), (nombre, index, message) => { avancement = index + 1; return true; }, true);
            envoi.Join();
            Assert.Null(erreurEnvoi);
            // This second send has no reader sending acknowledgements, so it must end with an
            // error within its 500 timeout; Join(5000) checks it does end.
            envoi = new Thread(() => { try { Liste().Serialize(emetteur.GetStream(), true, 500); } catch (Exception ex) { erreurEnvoi = ex; } });
            envoi.Start();
            bool sansACKTermine = envoi.Join(5000);
            emetteur.Close();
            recepteur.Close();
            Assert.True(sansACKTermine);
            Assert.NotNull(erreurEnvoi);
            Assert.Equal(3, recue.count);
            Assert.Equal(3, avancement);
            Assert.Equal(42, recue.lastListIndividuMAJ_Ticks);

            // The search matches "mar" regardless of case, and the results come back sorted by
            // name, not in insertion order.
            Assert.Equal(new[] { "MARTIN LEA", "MARTIN PAUL" }, NomsDe(recue.findIndividus("mar")));
            // An empty search returns every entry.
            Assert.Equal(3, recue.findIndividus("").Count);
            Assert.Equal("DURAND ZOE", recue.findIndividu("1003").NomPrenom);
            Assert.Equal("MARTIN LEA", recue.findIndividuBybadgeLu("0A1002").NomPrenom);
            Assert.Null(recue.findIndividu("9999"));
            Assert.Equal("MARTIN PAUL", recue.getIndividu(1).NomPrenom);
            // Division lookup keeps insertion order.
            Assert.Equal(new[] { "MARTIN PAUL", "DURAND ZOE" }, NomsDe(recue.getIndividusOfDivision("6A")));
            // Name search can be limited to a list already found, here the 6A pupils.
            Assert.Equal(new[] { "MARTIN PAUL" }, NomsDe(recue.findIndividusOfDivision("MARTIN", recue.getIndividusOfDivision("6A"))));

            // A GUID in the name keeps parallel runs from sharing the file.
            string fichier = Path.Combine(Path.GetTempPath(), "individus_" + Guid.NewGuid() + ".txt");
            recue.saveToTextFile(fichier);
            // The unreadable line is skipped on loading, as the count of 3 shows.
            File.AppendAllText(fichier, "ligne illisible\r\n");
            ListIndividuInfo chargee = new ListIndividuInfo();
            chargee.loadFromTextFile(fichier);
            recue.loadFromTextFile(fichier);
            File.Delete(fichier);
            // After reloading from the text file, the read-badge lookup no longer finds 0A1002.
            Assert.Null(recue.findIndividuBybadgeLu("0A1002"));
            Assert.Equal(3, chargee.count);
            // The message and the pupil flag survive the text file.
            Assert.Equal("Bon appétit", chargee.getIndividu(2).message);
            Assert.True(chargee.getIndividu(2).IsEleve);
        }

        [Fact]
        public void ListIndividuInfo_arretee_par_ProgressDelegate()
        {
            MemoryStream flux = new MemoryStream(SerializableQUAMERAToByte.toByte(Liste()));
            ListIndividuInfo recue = new ListIndividuInfo();
            // The callback returns false at index 1, which stops reading with a plain Exception
            // carrying "Arrêt du traitement"; by then two entries are already in the list.
            Exception arret = Assert.Throws<Exception>(() => recue.Deserialize(flux, (nombre, index, message) => index < 1));
            Assert.Equal("Arrêt du traitement", arret.Message);
            Assert.Equal(2, recue.count);
        }

        /// <summary>
        /// Turns an untyped list of individuals into names so results can be compared in order.
        /// </summary>
        static string[] NomsDe(IList individus)
        {
            string[] noms = new string[individus.Count];
            for (int i = 0; i < individus.Count; i++) noms[i] = ((IndivInfoBase)individus[i]).NomPrenom;
            return noms;
        }
    }
}
