/*
 * Holds one process-wide object database in static state. Create, CreateFromMKDSConst, Load and
 * Reload set the current database and its file path. Save writes it back as XML to that path, and
 * GetObjiEntryByIndex looks up an object type by its id. Each entry carries the object's name,
 * required files, category and its MKDSObjiArguments, which the XML serializer stores alongside
 * the rest.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using LibLevelEditor.UI.CustomUITypeEditor;

namespace LibNitroKart.MKDS.ObjectDatabase
{
    /// <summary>
    /// Thrown by GetObjiEntryByIndex when no entry has the requested id.
    /// </summary>
    public class ObjiNotFoundException : Exception
    {
        public ObjiNotFoundException(string message)
            : base(message) { }
    }

    /// <summary>
    /// Thrown by Save and GetObjiEntryByIndex when no database has been created or loaded.
    /// </summary>
    public class DatabaseNotLoadedException : Exception
    {
        public DatabaseNotLoadedException(string message)
            : base(message) { }
    }

    public class NameConflictException : Exception
    {
        public NameConflictException(string message)
            : base(message) { }
    }

    [XmlRoot("ObjiDatabase")]
    public class MKDSObjiDatabase
    {
        [XmlArray("Objects")]
        [XmlArrayItem("Object")]
        public List<MKDSObjiDatabaseEntry> Entries = new List<MKDSObjiDatabaseEntry>();

        /// <summary>
        /// Shared by all static methods; Reload and Save use whichever path was set last.
        /// </summary>
        private static MKDSObjiDatabase _db;
        private static string _path;

        /// <summary>
        /// Builds the database in memory only; nothing is written to disk until Save.
        /// </summary>
        public static void CreateFromMKDSConst(string path)
        {
            _path = path;
            _db = new MKDSObjiDatabase();

            // i counts every slot, null ones too, so an object's id is its position in
            // MKDSConst.ObjectNames even after gaps.
            ushort i = 0;
            foreach (var objName in MKDSConst.ObjectNames)
            {
                // Null names are skipped but still use up an id. Each kept object starts needing a
                // model file named after it and has the eight default settings.
                if (objName != null)
                    _db.Entries.Add(new MKDSObjiDatabaseEntry()
                    {
                        RequiredFiles = new[] { objName + ".nsbmd" },
                        Name = objName,
                        Arguments = MKDSObjiArguments.GetDefaultArguments(),
                        ObjiId = i
                    });

                i++;
            }
        }

        public static void Create(string path)
        {
            _path = path;
            _db = new MKDSObjiDatabase();
        }

        public static void Reload()
        {
            // Rereads the last path. If reading or parsing throws, the previous database stays in
            // place, because _db is only assigned on success.
            _db = FromXml(_path);
        }

        public static void Load(string path)
        {
            // The path is stored before reading, so even a failed load makes later Save calls
            // target this path.
            _path = path;
            _db = FromXml(_path);
        }

        public static void Save()
        {
            if (_db == null)
                throw new DatabaseNotLoadedException("The MKDS Object Database hasn't been loaded yet!");
            byte[] m = _db.ToXml();
            File.WriteAllBytes(_path, m);
        }

        public static void Save(string newPath)
        {
            // Later Save and Reload calls also use the new path.
            _path = newPath;
            Save();
        }

        public static MKDSObjiDatabaseEntry GetObjiEntryByIndex(ushort id)
        {
            if (_db == null)
                throw new DatabaseNotLoadedException("The MKDS Object Database hasn't been loaded yet!");

            // If several entries share an id, the first one in list order wins.
            var item = _db.Entries.FirstOrDefault(x => x.ObjiId == id);
            if (item == null)
                throw new ObjiNotFoundException("There is no Object that goes by that name in the database.");

            return item;
        }

        private static MKDSObjiDatabase FromXml(string path)
        {
            var m = new MemoryStream(File.ReadAllBytes(path));
            return FromXml(m);
        }

        private static MKDSObjiDatabase FromXml(MemoryStream m)
        {
            var xs = new XmlSerializer(typeof(MKDSObjiDatabase));
            // StreamReader defaults to UTF-8, matching the StreamWriter used by ToXml.
            var tr = new StreamReader(m);
            var db = (MKDSObjiDatabase)xs.Deserialize(tr);
            tr.Close();
            return db;
        }

        private byte[] ToXml()
        {
            var m = new MemoryStream();
            var xs = new XmlSerializer(typeof(MKDSObjiDatabase));
            using (TextWriter tr = new StreamWriter(m))
            {
                xs.Serialize(tr, this);
                tr.Close();
            }
            // ToArray still works after the writer has closed the MemoryStream.
            return m.ToArray();
        }
    }

    public class MKDSObjiDatabaseEntry
    {
        [Category("Object"), ReadOnly(true)]
        [Description("Internal id of the object")]
        public ushort ObjiId { get; set; }

        [Category("Object")]
        [Description("Friendly name of this object type.")]
        public string Name { get; set; }

        [Category("Object")]
        [Description("Required files for this object type.")]
        public string[] RequiredFiles { get; set; }

        [Category("Object")]
        [Description("Specify whether the object type needs a route or not.")]
        public bool RouteRequired { get; set; }

        [Category("Object"), Editor(typeof(MultiLineTextEditor), typeof(UITypeEditor))]
        public string Description { get; set; }

        [Category("Object")]
        public MKDSObjiCategory Category { get; set; }

        /// <summary>
        /// Not serialized itself; it exposes Arguments.Entries so the grid can edit the setting
        /// list, while Arguments is what goes to XML.
        /// </summary>
        [XmlIgnore]
        [Category("Object"), DisplayName("Arguments")]
        [Description("List of the various arguments of this specific object type.")]
        public List<MKDSObjiArgument> ArgumentsList { get { return Arguments.Entries; } }

        public static string GetIconByCategory(MKDSObjiCategory category)
        {
            return "";
        }

        /// <summary>
        /// Hidden from the grid but serialized, carrying the setting list into the XML file.
        /// </summary>
        [Browsable(false)]
        public MKDSObjiArguments Arguments = new MKDSObjiArguments();
    }
}
