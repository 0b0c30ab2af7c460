/*
 * Builds a process-wide table that maps 14 keys to sets of words, with every key and word read
 * through GetString2 with fixed arguments. The static constructor validates the license before the
 * table exists; if validation throws, the type cannot be initialized and any access to StopWords
 * fails. Keys match without regard to case, but each set uses the default string comparer, so
 * membership tests inside a set are ordinal and case-sensitive. Some arguments serve both as a key
 * and as a word in other sets, for example 82, 220, 480 and 488.
 */
using System.ComponentModel;
using static ResourceLookup.AesFactory;

namespace Tellevio.Helpers
{ 
    [LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
    public static class StopWordRegistry
    {
        /// <summary>
        /// readonly fixes only the reference. The dictionary and its sets stay mutable, and any
        /// change made through this field is seen by every caller.
        /// </summary>
        public static readonly Dictionary<string, HashSet<string>> StopWords;

        static StopWordRegistry()
        {
            // Validate reads the LicenseProvider attribute on this type to pick the provider it
            // checks against.
            LicenseManager.Validate(typeof(StopWordRegistry));

            // The indexer form of the initializer assigns each entry, so a repeated key would
            // replace the earlier set rather than throw as Add would, and a repeated word within
            // one set would simply be dropped. Sets share words: 166 is in the first two sets, and
            // 100, 376, 402, 522 and 548 each appear in more than one set. Set sizes run from 9
            // words (key 1420) to 15 (key 82).
            StopWords = new(StringComparer.OrdinalIgnoreCase)
            {
                [GetString2(82)] = new HashSet<string> { GetString2(90), GetString2(100), GetString2(106), GetString2(114),
                            GetString2(124), GetString2(132), GetString2(140), GetString2(150), GetString2(158),
                            GetString2(166), GetString2(174), GetString2(184), GetString2(196), GetString2(204),
                            GetString2(212) },

                [GetString2(220)] = new HashSet<string> { GetString2(228), GetString2(238), GetString2(248), GetString2(258),
                            GetString2(268), GetString2(280), GetString2(290), GetString2(302), GetString2(166),
                            GetString2(310), GetString2(320), GetString2(330), GetString2(340), GetString2(350) },

                [GetString2(360)] = new HashSet<string> { GetString2(368), GetString2(376), GetString2(384), GetString2(394),
                            GetString2(402), GetString2(410), GetString2(420), GetString2(220), GetString2(432),
                            GetString2(442), GetString2(450), GetString2(82), GetString2(456), GetString2(468) },

                [GetString2(480)] = new HashSet<string> { GetString2(488), GetString2(376), GetString2(496), GetString2(506),
                            GetString2(516), GetString2(522), GetString2(480), GetString2(528), GetString2(220),
                            GetString2(538), GetString2(100), GetString2(82), GetString2(548), GetString2(560) },

                [GetString2(570)] = new HashSet<string> { GetString2(522), GetString2(100), GetString2(578), GetString2(586),
                            GetString2(594), GetString2(402), GetString2(600), GetString2(606), GetString2(220),
                            GetString2(616), GetString2(624), GetString2(632), GetString2(548), GetString2(640) },

                [GetString2(650)] = new HashSet<string> { GetString2(658), GetString2(664), GetString2(670), GetString2(678),
                            GetString2(686), GetString2(692), GetString2(700), GetString2(710), GetString2(718),
                            GetString2(726), GetString2(736), GetString2(746), GetString2(756) },

                [GetString2(764)] = new HashSet<string> { GetString2(772), GetString2(778), GetString2(786), GetString2(794),
                            GetString2(804), GetString2(814), GetString2(822), GetString2(830), GetString2(838),
                            GetString2(848), GetString2(858), GetString2(868) },

                [GetString2(880)] = new HashSet<string> { GetString2(888), GetString2(896), GetString2(904), GetString2(912),
                            GetString2(920), GetString2(928), GetString2(938), GetString2(948), GetString2(956),
                            GetString2(964), GetString2(972) },

                [GetString2(980)] = new HashSet<string> { GetString2(988), GetString2(998), GetString2(1006), GetString2(1014),
                            GetString2(1022), GetString2(1030), GetString2(1042), GetString2(1052), GetString2(1064),
                            GetString2(1072) },

                [GetString2(1084)] = new HashSet<string> { GetString2(1092), GetString2(1102), GetString2(1110), GetString2(1118),
                            GetString2(1126), GetString2(1134), GetString2(1144), GetString2(1154), GetString2(1162),
                            GetString2(1170), GetString2(1178) },

                [GetString2(1186)] = new HashSet<string> { GetString2(1194), GetString2(1204), GetString2(1216), GetString2(1232),
                            GetString2(1244), GetString2(1252), GetString2(1260), GetString2(1272), GetString2(1288),
                            GetString2(1302), GetString2(1312) },

                [GetString2(488)] = new HashSet<string> { GetString2(1322), GetString2(1332), GetString2(1340), GetString2(1346),
                            GetString2(1352), GetString2(1360), GetString2(1370), GetString2(1380), GetString2(1388),
                            GetString2(1396), GetString2(1406) },

                [GetString2(1420)] = new HashSet<string> { GetString2(1428), GetString2(1436), GetString2(1444), GetString2(1452),
                            GetString2(1462), GetString2(1470), GetString2(1478), GetString2(1494), GetString2(1510) },

                [GetString2(1522)] = new HashSet<string> { GetString2(1530), GetString2(1540), GetString2(1550), GetString2(1562),
                            GetString2(1576), GetString2(1590), GetString2(1598), GetString2(1606), GetString2(1614),
                            GetString2(1622) }
            };
        }
    }
}
