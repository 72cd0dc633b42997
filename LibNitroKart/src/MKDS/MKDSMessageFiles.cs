/*
 * Loads the common, kart-select and mission message files for each language from a ROM's
 * compressed archives and looks up display strings in them. Init stores the default language and
 * fills three static arrays of seven slots, indexed by the language's integer value; a slot stays
 * null when its archive is absent or cannot be loaded. Init must run before any lookup, because
 * each Get method throws NullReferenceException when the array or the requested language's slot is
 * null. Course, character and kart ids go through fixed tables that map an id to a message index,
 * where -1 marks an id with no message; mission ids index the message list directly.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LibNitro.IO;
using LibNitroKart.MKDS.MissionRun;
using LibNitroKart.MKDS.Rom;

namespace LibNitroKart.MKDS {
    public class MKDSMessageFiles {
        /// <summary>
        /// Maps a course id to its message index in common.bmg. The table has 55 entries, so ids 0
        /// to 54 are valid: id 1 gives message 76, while id 0 holds -1 and makes
        /// GetCourseMessageById throw KeyNotFoundException.
        /// </summary>
        private static readonly int[] _courseMessageTable = {
           -1, 76, -1, -1, -1, -1, -1, -1, -1,
            68, 61, 62, 67, 63, 64, 69, 66, 54, 48, 56, 45, -1,
            46, 74, 52, 55, 58, 49, 50, 60, 53, 47, 59, 51,
            57, 65, 70, 71, 72, 73, 75, -1, 77, 78,
            79, 80, 81, 82, -1, -1, -1, -1, -1, -1, -1
        };

        /// <summary>
        /// Maps a character id from 0 to 12 to its message index in the same common.bmg that
        /// courses use, so id 0 gives message 20.
        /// </summary>
        private static readonly int[] _characterMessageTable = {
            20, 25, 24, 27, 22,
            26, 23, 21, 29,
            28, 30, 31, 32
        };

        /// <summary>
        /// Maps a kart id to its message index in kart_select.bmg. There are 36 indexes in rows of
        /// three, then -1 at id 36, which GetKartMessageById answers with a fixed string instead of
        /// a message.
        /// </summary>
        private static readonly int[] _kartMessageTable = {
              6,  7,  8,
             21, 22, 23,
             18, 19, 20,
             27, 28, 29,
             12, 13, 14,
             24, 25, 26,
             15, 16, 17,
              9, 10, 11,
             33, 34, 35,
             30, 31, 32,
             36, 37, 38,
             39, 40, 41,
              -1
        };

        private static BMG[] _commonBmgs;
        private static BMG[] _kartSelectBmgs;
        private static BMG[] _missionBmgs;
        /// <summary>
        /// Used whenever a lookup passes no language; InitCommonBmg may replace it when the chosen
        /// language has no common.bmg.
        /// </summary>
        private static MKDSLanguage _defaultLanguage = MKDSLanguage.English;

        /// <summary>
        /// Each loader allocates its array afresh, so calling Init again replaces all messages
        /// loaded before. The default is stored first because InitCommonBmg reads it to pick a
        /// fallback.
        /// </summary>
        public static void Init(Rom.MKDS rom, MKDSLanguage defaultLanguage) {
            _defaultLanguage = defaultLanguage;

            InitCommonBmg(rom);
            InitKartSelectBmg(rom);
            InitMissionBmg(rom);
        }

        private static void StaffRollTest(Rom.MKDS rom) {
            var bmg = new BMG(~rom.GetArchiveContents("/data/Scene/StaffRoll.carc")["staffRoll.bmg"]);

            bmg.Messages[0] =
                new BMG.BMGMessage(
                    "[#080104002A00][#080100000100][#080102000000]THIS WAS EDITED[#080101000C00]");
            bmg.Messages.RemoveAt(34);

            System.IO.File.WriteAllBytes(
                @"D:\UserData\SampleUser\_vsHome\rom\Mario Kart DS (Europe) (En,Fr,De,Es,It)\test_a.bmg",
                bmg.Write());
        }

        private static void MissionRunTest(Rom.MKDS rom) {
            new MissionRunList(~rom.GetArchiveContents("/data/Scene/Menu.carc")["mission.mr"]);
            new MissionTable(~rom.GetArchiveContents("/data/Main2D.carc")["missionTable.mtbl"]);
        }

        /// <summary>
        /// Gives the two-letter code used in archive names, so German reads /data/Main2D_ge.carc.
        /// Any value not listed gets the English code.
        /// </summary>
        private static string GetLanguageString(MKDSLanguage lang) {
            switch (lang) {
                case MKDSLanguage.English:
                    return "us";
                case MKDSLanguage.Italian:
                    return "it";
                case MKDSLanguage.German:
                    return "ge";
                case MKDSLanguage.French:
                    return "fr";
                case MKDSLanguage.Spanish:
                    return "es";
                case MKDSLanguage.Japanese:
                    return "ja";
                case MKDSLanguage.Korean:
                    return "kr";
                default:
                    return "us";
            }
        }

        /// <summary>
        /// Loads one language's common.bmg from /data/Main2D_&lt;code&gt;.carc into the slot
        /// numbered by that language.
        /// </summary>
        private static void InitCommonBmg(Rom.MKDS rom, MKDSLanguage lang) {
            try {
                var langString = GetLanguageString(lang);

                if (rom.FSRoot.ContainsEntry($"/data/Main2D_{langString}.carc") ||
                    rom.FSRoot.ContainsEntry($"/data/Main2D_{langString}_arc")) {
                    //if archive isn't valid, entry will be left as null
                    _commonBmgs[(int)lang] =
                        new BMG(~rom.GetArchiveContents($"/data/Main2D_{langString}.carc")["common.bmg"]);
                }
            } catch {
                // An archive that cannot be read leaves this language's entry null, and the
                // other languages still load.
            }
        }

        private static void InitCommonBmg(Rom.MKDS rom) {
            try {
                // Seven slots, one for each language loaded below, indexed by (int)lang.
                _commonBmgs = new BMG[7];

                InitCommonBmg(rom, MKDSLanguage.English);
                InitCommonBmg(rom, MKDSLanguage.Italian);
                InitCommonBmg(rom, MKDSLanguage.German);
                InitCommonBmg(rom, MKDSLanguage.French);
                InitCommonBmg(rom, MKDSLanguage.Spanish);
                InitCommonBmg(rom, MKDSLanguage.Japanese);
                InitCommonBmg(rom, MKDSLanguage.Korean);

                // When the default language has no common.bmg, English is chosen if slot 0 loaded.
                // Otherwise the first loaded slot is chosen only when Japanese is also missing,
                // and Japanese is chosen in every other case. Example: default French with only
                // Italian loaded gives firstLoaded 1 and Italian; with only German and Japanese
                // loaded it gives Japanese; with nothing loaded it gives Japanese, so later
                // lookups still throw.
                if (_commonBmgs[(int)_defaultLanguage] == null) {
                    int firstLoaded = Array.FindIndex(_commonBmgs, bmg => bmg != null);
                    _defaultLanguage = _commonBmgs[0] != null
                        ? MKDSLanguage.English
                        : _commonBmgs[(int)MKDSLanguage.Japanese] == null && firstLoaded >= 0
                            ? (MKDSLanguage)firstLoaded
                            : MKDSLanguage.Japanese;
                }
            } catch {
            }
        }

        /// <summary>
        /// Same pattern as the common loader, reading kart_select.bmg from
        /// /data/CharacterKartSelect_&lt;code&gt;.carc.
        /// </summary>
        private static void InitKartSelectBmg(Rom.MKDS rom, MKDSLanguage lang) {
            try {
                var langString = GetLanguageString(lang);

                if (rom.FSRoot.ContainsEntry($"/data/CharacterKartSelect_{langString}.carc") ||
                    rom.FSRoot.ContainsEntry($"/data/CharacterKartSelect_{langString}_arc")) {
                    //if archive isn't valid, entry will be left as null
                    _kartSelectBmgs[(int)lang] =
                        new BMG(
                            ~rom.GetArchiveContents($"/data/CharacterKartSelect_{langString}.carc")["kart_select.bmg"]);
                }
            } catch {
                // An archive that cannot be read leaves this language's entry null, and the
                // other languages still load.
            }
        }

        /// <summary>
        /// This loader does not change the default language, so a lookup that uses the default can
        /// still find its kart-select slot null.
        /// </summary>
        private static void InitKartSelectBmg(Rom.MKDS rom) {
            try {
                _kartSelectBmgs = new BMG[7];

                InitKartSelectBmg(rom, MKDSLanguage.English);
                InitKartSelectBmg(rom, MKDSLanguage.Italian);
                InitKartSelectBmg(rom, MKDSLanguage.German);
                InitKartSelectBmg(rom, MKDSLanguage.French);
                InitKartSelectBmg(rom, MKDSLanguage.Spanish);
                InitKartSelectBmg(rom, MKDSLanguage.Japanese);
                InitKartSelectBmg(rom, MKDSLanguage.Korean);
            } catch {
            }
        }

        /// <summary>
        /// Reads mission.bmg from /data/Scene/Menu_&lt;code&gt;.carc into the slot for that
        /// language.
        /// </summary>
        private static void InitMissionBmg(Rom.MKDS rom, MKDSLanguage lang) {
            try {
                var langString = GetLanguageString(lang);

                if (rom.FSRoot.ContainsEntry($"/data/Scene/Menu_{langString}.carc") ||
                    rom.FSRoot.ContainsEntry($"/data/Scene/Menu_{langString}_arc")) {
                    //if archive isn't valid, entry will be left as null
                    _missionBmgs[(int)lang] =
                        new BMG(~rom.GetArchiveContents($"/data/Scene/Menu_{langString}.carc")["mission.bmg"]);
                }
            } catch {
                // An archive that cannot be read leaves this language's entry null, and the
                // other languages still load.
            }
        }

        private static void InitMissionBmg(Rom.MKDS rom) {
            try {
                _missionBmgs = new BMG[7];

                InitMissionBmg(rom, MKDSLanguage.English);
                InitMissionBmg(rom, MKDSLanguage.Italian);
                InitMissionBmg(rom, MKDSLanguage.German);
                InitMissionBmg(rom, MKDSLanguage.French);
                InitMissionBmg(rom, MKDSLanguage.Spanish);
                InitMissionBmg(rom, MKDSLanguage.Japanese);
                InitMissionBmg(rom, MKDSLanguage.Korean);
            } catch {
            }
        }

        /// <summary>
        /// Resolves lang, checks its kart-select slot, then maps id through _kartMessageTable. An
        /// id outside 0 to 36 throws IndexOutOfRangeException from the table.
        /// </summary>
        public static string GetKartMessageById(int id, MKDSLanguage? lang = null) {
            if (lang == null)
                lang = _defaultLanguage;

            // The null-conditional makes an array that Init has not yet allocated raise the same
            // exception as an empty slot.
            if (_kartSelectBmgs?[(int)lang] == null) {
                throw new NullReferenceException("KartSelect BMG was not initialized!");
            }

            var i = _kartMessageTable[id];

            if (i == -1)
                return "STANDARD HH";

            return _kartSelectBmgs[(int)lang].Messages[_kartMessageTable[id]].ToString();
        }

        /// <summary>
        /// Reads from common.bmg, so it depends on InitCommonBmg. Ids outside 0 to 12 throw
        /// IndexOutOfRangeException, and a -1 entry would throw KeyNotFoundException.
        /// </summary>
        public static string GetCharacterMessageById(int id, MKDSLanguage? lang = null) {
            if (lang == null)
                lang = _defaultLanguage;

            if (_commonBmgs?[(int)lang] == null) {
                throw new NullReferenceException("Common BMG was not initialized!");
            }

            var i = _characterMessageTable[id];

            if (i == -1)
                throw new KeyNotFoundException();

            return _commonBmgs[(int)lang].Messages[i].ToString();
        }

        public static string GetCourseMessageById(int id, MKDSLanguage? lang = null) {
            if (lang == null)
                lang = _defaultLanguage;

            if (_commonBmgs?[(int)lang] == null) {
                throw new NullReferenceException("Common BMG was not initialized!");
            }

            var i = _courseMessageTable[id];

            if (i == -1)
                throw new KeyNotFoundException();

            var result = _commonBmgs[(int)lang].Messages[i].ToString();
            // Each pair of special characters in a course name is replaced by a plain-text
            // platform prefix followed by a space, so the result reads as ordinary text.
            result =
                result.Replace("\uE037\uE038", "SNES ")
                      .Replace("\uE03B\uE03C", "N64 ")
                      .Replace("\uE039\uE03A", "GBA ")
                      .Replace("\uE03D\uE03E", "GCN ")
                      .Replace("ゥウ", "Wii U ")
                      .Replace("ィイ", "3DS ")
                      .Replace("\uE03F\uE040", "Wii ");

            return result;
        }

        /// <summary>
        /// Unlike the other lookups, there is no mapping table here: id is the message index
        /// itself. An id outside the message list returns an empty string instead of throwing.
        /// </summary>
        public static string GetMissionMessageById(int id, MKDSLanguage? lang = null) {
            if (lang == null)
                lang = _defaultLanguage;

            if (_missionBmgs?[(int)lang] == null) {
                throw new NullReferenceException("Mission BMG was not initialized!");
            }

            if (id >= _missionBmgs[(int)lang].Messages.Count || id < 0)
                return "";

            // Strips every bracketed tag of the form [#...] and then turns newlines into spaces,
            // so "[#AB]Win\nthree" becomes "Win three".
            return
                new Regex(@"\[\#([^\]]+)\]")
                    .Replace(_missionBmgs[(int)lang].Messages[id].ToString(), "")
                    .Replace('\n', ' ');
        }
    }
}
