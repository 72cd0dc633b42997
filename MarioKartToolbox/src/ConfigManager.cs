/*
 * The program's settings, kept as JSON in config.json beside the program. They are loaded on first
 * use (defaults when the file is absent) and written back by SaveConfig.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using LibNitroKart.MKDS;
using Newtonsoft.Json;

namespace MarioKartToolbox
{
    /// <summary>
    /// Holds one Config that the whole program shares; every caller reads and edits the same object
    /// through the Config property.
    /// </summary>
    public static class ConfigManager
    {
        /// <summary>
        /// BaseDirectory is the folder the program runs from, so the file sits beside the
        /// executable and SaveConfig needs write access there.
        /// </summary>
        private static readonly string ConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.json");

        private static Config _config;

        /// <summary>
        /// The first read loads the file; later reads return that same object, so edits made
        /// through it last until SaveConfig writes them or the program ends.
        /// </summary>
        public static Config Config => _config ?? (_config = LoadConfig());

        /// <summary>
        /// A file holding the JSON literal null gives null and falls back to defaults. Properties
        /// absent from the file keep the initial values below. Malformed JSON throws to the first
        /// reader of Config.
        /// </summary>
        private static Config LoadConfig() =>
            File.Exists(ConfigPath) ? JsonConvert.DeserializeObject<Config>(File.ReadAllText(ConfigPath)) ?? new Config() : new Config();

        /// <summary>
        /// Goes through Config, so saving before anything has read it first loads the file or the
        /// defaults, and writes those back.
        /// </summary>
        public static void SaveConfig() => File.WriteAllText(ConfigPath, JsonConvert.SerializeObject(Config, Formatting.Indented));
    }

    public class Config
    {
        public MKDSLanguage DefaultBmgLanguage { get; set; } = MKDSLanguage.English;

        // The converters make the groups expandable in the preferences' property grid; JSON ignores them.
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public DiscordRichPresenceConfig DiscordRichPresence { get; set; } = new DiscordRichPresenceConfig();

        [TypeConverter(typeof(ExpandableObjectConverter))]
        public CourseEditorConfig CourseEditor { get; set; } = new CourseEditorConfig();

        public class DiscordRichPresenceConfig
        {
            public bool Enable { get; set; } = true;

            public bool ShowCourseName { get; set; } = true;
        }

        public class CourseEditorConfig
        {
            public bool GuessCollisionValueLittleEndian { get; set; }

            [TypeConverter(typeof(ExpandableObjectConverter))]
            public Show2DConfig Show2D { get; set; } = new Show2DConfig();

            [TypeConverter(typeof(ExpandableObjectConverter))]
            public Show3DConfig Show3D { get; set; } = new Show3DConfig();

            [TypeConverter(typeof(ExpandableObjectConverter))]
            public SectionColorsConfig SectionColors { get; set; } = new SectionColorsConfig();
        }

        /// <summary>
        /// Which sections the 3D view shows; the index follows the items of the 3D "Show" menu.
        /// </summary>
        public class Show3DConfig
        {
            /// <summary>
            /// The indexer finds these by "Show" plus a MenuOrder entry, so renaming one without
            /// its MenuOrder entry makes GetProperty return null and the indexer throw.
            /// </summary>
            public bool ShowObji { get; set; } = true;
            public bool ShowPoit { get; set; } = true;
            public bool ShowKtps { get; set; } = true;
            public bool ShowKtpj { get; set; } = true;
            public bool ShowKtp2 { get; set; } = true;
            public bool ShowKtpc { get; set; } = true;
            public bool ShowKtpm { get; set; } = true;
            public bool ShowIpoi { get; set; } = true;
            public bool ShowEpoi { get; set; } = true;
            public bool ShowArea { get; set; } = true;
            public bool ShowCame { get; set; } = true;

            /// <summary>
            /// Built anew on each access. Its positions are the menu indices, so index 0 is
            /// ShowObji and 10 is ShowCame, and any index outside 0 to 10 throws.
            /// </summary>
            protected virtual string[] MenuOrder => new[]
                {"Obji", "Poit", "Ktps", "Ktpj", "Ktp2", "Ktpc", "Ktpm", "Ipoi", "Epoi", "Area", "Came"};

            public bool this[int index]
            {
                // GetType gives the runtime class, so on a Show2DConfig the lookup uses the
                // overridden order and finds ShowCpoi; this[4] reads ShowKtp2 in both views.
                get => (bool) GetType().GetProperty("Show" + MenuOrder[index]).GetValue(this);
                set => GetType().GetProperty("Show" + MenuOrder[index]).SetValue(this, value);
            }
        }

        /// <summary>
        /// The 2D view also shows checkpoints, so its menu has CPOI between KTPM and IPOI.
        /// </summary>
        public class Show2DConfig : Show3DConfig
        {
            /// <summary>
            /// ShowPointSize and ShowAngle are not in MenuOrder, so the indexer never reaches them.
            /// </summary>
            public bool ShowCpoi { get; set; } = true;
            public bool ShowPointSize { get; set; }
            public bool ShowAngle { get; set; } = true;

            /// <summary>
            /// Cpoi at index 7 moves the later sections up one, so index 8 is Ipoi here but Epoi in
            /// Show3DConfig.
            /// </summary>
            protected override string[] MenuOrder => new[]
                {"Obji", "Poit", "Ktps", "Ktpj", "Ktp2", "Ktpc", "Ktpm", "Cpoi", "Ipoi", "Epoi", "Area", "Came"};
        }

        /// <summary>
        /// The 3D view brightens these by up to half again, so no channel is above 170.
        /// </summary>
        public class SectionColorsConfig
        {
            /// <summary>
            /// With every channel at most 170, the largest brightening gives 170 × 1.5 = 255, the
            /// top of a byte; any channel above 170 would exceed it.
            /// </summary>
            public Color LocalMapColor { get; set; } = Color.FromArgb(160, 160, 160);
            public Color PoitColor { get; set; } = Color.FromArgb(0, 120, 170);
            public Color IpoiColor { get; set; } = Color.FromArgb(0, 150, 0);
            public Color EpoiColor { get; set; } = Color.FromArgb(170, 100, 0);
            public Color ObjiColor { get; set; } = Color.FromArgb(170, 0, 0);
            public Color KtpsColor { get; set; } = Color.FromArgb(0, 0, 170);
            public Color KtpjColor { get; set; } = Color.FromArgb(170, 170, 0);
            public Color Ktp2Color { get; set; } = Color.FromArgb(0, 170, 170);
            public Color KtpcColor { get; set; } = Color.FromArgb(170, 0, 170);
            public Color KtpmColor { get; set; } = Color.FromArgb(100, 0, 170);
            public Color AreaColor { get; set; } = Color.FromArgb(150, 110, 60);
            public Color CameColor { get; set; } = Color.FromArgb(120, 0, 60);
            public Color Cpoi1Color { get; set; } = Color.FromArgb(0, 130, 170);
            public Color Cpoi2Color { get; set; } = Color.FromArgb(130, 0, 170);
            public Color Cpoi1KeyColor { get; set; } = Color.FromArgb(0, 170, 60);
            public Color Cpoi2KeyColor { get; set; } = Color.FromArgb(170, 130, 0);
        }
    }
}
