/*
 * Tests badge parsing against the static Badge.badgeParams. The constructor resets these to sites
 * 1 and 2 before each fact, and facts then change flags in place, so the order of steps within a
 * fact matters. Readings are built with Lu and compared through the text of toLogInfos. Refusals
 * are caught as AccesException, which gives both the code and the info text. The last fact loads
 * parameters from the test database through the shared connection in Base.
 */
using System;
using System.IO;
using MIVENIX;
using Xunit;
using static Tests.Base;

namespace Tests
{
    /// <summary>
    /// Les règles de Badge et BadgeBase hors de la fenêtre.
    /// </summary>
    public class BadgeTests
    {
        /// <summary>
        /// Joins a five-digit site and a six-digit number, then AddModuloQUAMERA appends a check
        /// digit. The tests expect "12345" to become "123459".
        /// </summary>
        static string Lu(string site5, string num6) { return Badge.AddModuloQUAMERA(site5 + num6); }

        /// <summary>
        /// Compares against the exact log line, so any change to the text of toLogInfos breaks
        /// every call.
        /// </summary>
        static void Attendu(Badge badge, int num, int site, BadgeType type, BadgeFonction fonction)
        {
            Assert.Equal("Num : " + num + " - Site : " + site + " - Type : " + type + " - " + fonction, badge.toLogInfos());
        }

        /// <summary>
        /// Assert.Throws fails the test when no exception, or another type, is raised. The info
        /// text is handed back so callers can check the message.
        /// </summary>
        static codeAcces Refus(Func<Badge> lecture, out string info)
        {
            AccesException refus = Assert.Throws<AccesException>(() => lecture());
            info = refus.info;
            return refus.Code;
        }

        /// <summary>
        /// xUnit builds a new instance for each fact, so each one starts from fresh parameters with
        /// only sites 1 and 2. Other settings keep BadgeParams' initial values.
        /// </summary>
        public BadgeTests()
        {
            Badge.badgeParams = new BadgeParams { sitesID = new[] { 1, 2 } };
        }

        [Fact]
        public void Valeurs_des_badges()
        {
            // The digits 012345 are expected to give number 12345, and the leading five digits
            // give site 1.
            Attendu(new Badge(Lu("00001", "012345")), 12345, 1, BadgeType.BadgeClient, BadgeFonction.FB_PassageClient);
            // A number starting with 9 is expected as a disposable badge without that 9: 950123
            // gives 50123.
            Attendu(new Badge(Lu("00002", "950123")), 50123, 2, BadgeType.BadgeJetable, BadgeFonction.FB_PassageClient);
            Attendu(new Badge(Lu("00001", "999904")), 999904, 1, BadgeType.BadgeTechnique, BadgeFonction.FB_CleControleDebit);
            // The built-in technical badges are expected at site 0, even though 0 is not in
            // sitesID.
            Attendu(new Badge(Badge.GetBadgeForcerRefusOK()), 999992, 0, BadgeType.BadgeTechnique, BadgeFonction.FB_ForcerRefus);
            Attendu(new Badge(Badge.GetBadgeLaisserPasserOK()), 999990, 0, BadgeType.BadgeTechnique, BadgeFonction.FB_LaisserPasser);
            // With the bool overload, "4321" is expected as client number 4321 at site 0, with no
            // site digits and no check digit.
            Attendu(new Badge("4321", true), 4321, 0, BadgeType.BadgeClient, BadgeFonction.FB_PassageClient);

            // A forgotten-badge reading is built from number 42 and individual 7, and isbadgeOubli
            // is expected to split it back into both.
            Assert.Equal("770004200007", Badge.badgeOubliNumToBadgeLu(42, 7));
            string decrypte; int num, individu;
            Assert.True(Badge.isbadgeOubli("770004200007", out decrypte, out num, out individu));
            Assert.Equal(42, num);
            Assert.Equal(7, individu);
            // Text that is too short gives false rather than an exception.
            Assert.False(Badge.isbadgeOubli("7", out decrypte, out num, out individu));
            Assert.Equal(BadgeType.BadgeOubli, Badge.newBadgeOubliTicket("770004200007").Type);

            Assert.Equal("23400566", Badge.getBadgeProxQUAMERA(1234, 56));
            Assert.Equal("00563", Badge.getBadgeProxQUAMERA(0, 56));
            // The expected matches show that the name is trimmed and its case ignored. A name that
            // matches nothing gives a plain client passage.
            Assert.Equal(BadgeFonction.FB_ForcerRefus, Badge.badgeTechniqueFromNomIndividu(" forcer refus "));
            Assert.Equal(BadgeFonction.FB_PassageClient, Badge.badgeTechniqueFromNomIndividu("DUPONT"));
            Assert.True(Badge.isInferieurToMinNumBadge("0A1234"));
            Assert.False(Badge.isInferieurToMinNumBadge("314159"));
            Assert.False(Badge.isInferieurToMinNumBadge("99900"));
            // Text that is not hexadecimal is expected to give false rather than throw.
            Assert.False(Badge.isInferieurToMinNumBadge("abc"));

            Badge lu = new Badge(Lu("00001", "012345"));
            MemoryStream flux = new MemoryStream();
            lu.Serialize(flux);
            flux.Position = 0;
            BadgeBase relu = new BadgeBase();
            // After the round trip the number, type and function survive, but the expected log
            // shows site 0. Clone, further down, keeps the site.
            relu.Deserialize(flux);
            Assert.Equal("Num : 12345 - Site : 0 - Type : BadgeClient - FB_PassageClient", relu.toLogInfos());
            Assert.Equal(lu.BadgeLu, relu.BadgeLu);
            BadgeBase copie = new BadgeBase();
            copie.clone(lu);
            Assert.Equal(lu.toLogInfos(), copie.toLogInfos());
            // Site 1 and number 12345 are expected to format as "000010123450".
            Assert.Equal("000010123450", copie.getBadgeNumFormatQUAMERA());

            // A first byte of 01 is expected to give 0, while 02 gives the last two bytes, 0x1234.
            Assert.Equal(0, BadgeKorrigo.getBadgeKorrigoIDCapt("01 00 00 05 12 34"));
            Assert.Equal(0x1234, BadgeKorrigo.getBadgeKorrigoIDCapt("02 00 00 05 12 34"));
            Assert.True(BadgeKorrigo.isBadgeKorrigo("01"));
        }

        [Fact]
        public void Regles_site_chiffrement_et_modulo()
        {
            string info;
            // Site 3 is not in sitesID, so the reading is refused as Badge_Invalide with info
            // "Code site invalide".
            Assert.Equal(codeAcces.Badge_Invalide, Refus(() => new Badge(Lu("00003", "012345")), out info));
            Assert.Equal("Code site invalide", info);
            Assert.Equal(codeAcces.Badge_Invalide, Refus(() => new Badge("12345678"), out info));

            // Listing site 0 in sitesID is not enough for client badges. Technical badge 999901
            // passes at site 0 anyway, and clients need autoriser_site_0.
            Badge.badgeParams.sitesID = new[] { 0 };
            Assert.Equal("Site 0 non accepté", (Refus(() => new Badge(Lu("00000", "012345")), out info) == codeAcces.Badge_Invalide ? info : ""));
            Attendu(new Badge(Lu("00000", "999901")), 999901, 0, BadgeType.BadgeTechnique, BadgeFonction.FB_Compteur);
            Badge.badgeParams.autoriser_site_0 = true;
            Attendu(new Badge(Lu("00000", "012345")), 12345, 0, BadgeType.BadgeClient, BadgeFonction.FB_PassageClient);

            // With this flag a plain barcode is refused. The flag is turned back off so the steps
            // below are not affected.
            Badge.badgeParams.codeBarreCrypted_only = true;
            Refus(() => new Badge(Lu("00000", "012345")), out info);
            Assert.Equal("Badge code barre client non crypté interdit", info);
            Badge.badgeParams.codeBarreCrypted_only = false;

            Badge.badgeParams.controler_modulo = true;
            string lu = Lu("00000", "012345");
            // Adds one to the last digit, wrapping 9 to 0, to make a wrong check digit.
            Refus(() => new Badge(lu.Substring(0, 11) + ((lu[11] - '0' + 1) % 10)), out info);
            Assert.Equal("Modulo incorrect", info);
            // With checking on, "314159" is still expected to give a technical badge with number
            // 0.
            Attendu(new Badge("314159"), 0, 0, BadgeType.BadgeTechnique, BadgeFonction.FB_ForcerRefus);
            Assert.Equal("123459", Badge.AddModuloQUAMERA("12345"));
            Assert.True(Badge.checkModuloQUAMERA("123459"));
            Assert.False(Badge.checkModuloQUAMERA("123458"));
        }

        [Fact]
        public void Modeles_de_badges()
        {
            // Only site 503 is accepted. "0A12356789" is expected to read the same under the
            // default model and the explicit prox model.
            Badge.badgeParams.sitesID = new[] { 503 };
            Attendu(new Badge("0A12356789"), 5678, 503, BadgeType.BadgeClient, BadgeFonction.FB_PassageClient);
            Attendu(new Badge("0A12356789", ModeleBadge.ModeleProxQUAMERA), 5678, 503, BadgeType.BadgeClient, BadgeFonction.FB_PassageClient);
            Badge.badgeParams.proxCrypted_only = true;
            string info;
            Refus(() => new Badge("0A12356789"), out info);
            Assert.Equal("Badge de prox client non crypté interdit", info);
            Badge.badgeParams.proxCrypted_only = false;

            // With the five-digit flag and site 0 allowed, "0A123456" is expected to give number
            // 345 at site 0.
            Badge.badgeParams.prox_badge_5_chiffres = true;
            Badge.badgeParams.autoriser_site_0 = true;
            Attendu(new Badge("0A123456"), 345, 0, BadgeType.BadgeClient, BadgeFonction.FB_PassageClient);

            Attendu(new Badge("126ABCDE", ModeleBadge.ModeleCRIC), 703710, 0, BadgeType.BadgeClient, BadgeFonction.FB_PassageClient);
            // Seven characters instead of eight are refused under this model.
            Assert.Equal(codeAcces.Badge_Invalide, Refus(() => new Badge("12ABCDE", ModeleBadge.ModeleCRIC), out info));
            // Hex text with spaces is accepted. The next line checks the inverse conversion of the
            // same number.
            Assert.Equal(169552957, new Badge("00 0a 1b 2c 3d 99", ModeleBadge.ModeleSTID_CarteJeuneMidiPyr).num);
            Assert.Equal("A1B2C3D", Badge.midiPyrenees_badgeLuFromBadgeNum(169552957));
            Assert.Equal(841627186, new Badge("322A3632 15B0", ModeleBadge.ModeleSTID_LorraineMultipass).num);
            // Text that is not hex is refused as Badge_Invalide and does not fail some other way.
            Assert.Equal(codeAcces.Badge_Invalide, Refus(() => new Badge("zz", ModeleBadge.ModeleSTID_LorraineMultipass), out info));
            Assert.Equal(4321, new Badge("4321", true, ModeleBadge.ModeleCRIC).num);

            Badge.badgeParams.sitesID = new int[0];
            Badge.badgeParams.codeBarreCrypted_only = true;
            // An encrypted barcode still passes with sitesID empty and crypted-only set, and the
            // expected site comes from the badge itself.
            Attendu(new Badge("913894579754", ModeleBadge.ModeleCodeBarreQUAMERA), 414731, 7, BadgeType.BadgeClient, BadgeFonction.FB_PassageClient);
        }

        [Fact]
        public void Badges_SYTEL_selon_le_modele_et_les_plages()
        {
            // A static conversion that does not depend on badgeParams.
            BadgeNumSite numSite = Badge.badgeNumFromBadgeSytel_readOnProxSTID125Khz("0ABC614E");
            Assert.Equal(801, numSite.codesite);
            Assert.Equal(17838, numSite.badgeNum);

            // Resets the parameter tables, then adds a range row. loadFromBase is expected to read
            // it into haveBadgeSytel and getModeleBadgeFromRange.
            ParametresParDefaut();
            Exec("insert into MODELEBADGE_FOR_BADGES values (17000, 17999, 14)");
            Badge.badgeParams = new BadgeParams();
            Badge.badgeParams.loadFromBase(connexion);
            Assert.True(Badge.badgeParams.haveBadgeSytel);
            Assert.Equal(ModeleBadge.ModeleSYTEL, Badge.badgeParams.getModeleBadgeFromRange(17838));
            // Inside the range, the reading is expected to give function FB_Inconnue rather than a
            // client passage.
            Attendu(new Badge("0ABC614E"), 17838, 801, BadgeType.BadgeClient, BadgeFonction.FB_Inconnue);

            Exec("delete from MODELEBADGE_FOR_BADGES");
            Badge.badgeParams = new BadgeParams();
            Badge.badgeParams.loadFromBase(connexion);
            Assert.False(Badge.badgeParams.haveBadgeSytel);
            string info;
            // Without the range row, the same reading is refused.
            Assert.Equal(codeAcces.Badge_Invalide, Refus(() => new Badge("0ABC614E"), out info));
            // Left null so that nothing run afterwards inherits parameters loaded from the
            // database.
            Badge.badgeParams = null;
        }
    }
}
