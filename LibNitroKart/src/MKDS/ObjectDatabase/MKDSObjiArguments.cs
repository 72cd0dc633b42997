/*
 * Turns an object's raw setting bytes into an editable property table and writes edits back.
 * Entries is an ordered list of setting descriptions. GetArguments walks that list over a
 * little-endian copy of obji.Args and adds one typed property per entry, keyed by its position
 * ("0", "1", ...). It also hooks the table's SetValue event so that every edit calls SetArguments.
 * SetArguments walks the same list in the same order with the same alignment rules, so each key
 * lands back at the byte offset it was read from. GetDefaultArguments supplies eight 16-bit
 * settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Xml.Serialization;
using LibEndianBinaryIO;
using LibFoundation.ComponentModel;
using LibLevelEditor.UI;
using LibLevelEditor.UI.CustomUITypeEditor;
using static LibNitroKart.MKDS.NKM.Obji;

namespace LibNitroKart.MKDS.ObjectDatabase
{
    /// <summary>
    /// Describes one setting: how its bytes are read, its label and help text in the property grid,
    /// whether it is shown, and whether integers are shown in hex.
    /// </summary>
    public class MKDSObjiArgument
    {
        public MKDSObjiArgumentType Type { get; set; }
        public string Name { get; set; }
        [Editor(typeof(MultiLineTextEditor), typeof(UITypeEditor))]
        public string Description { get; set; }
        /// <summary>
        /// Hidden settings still get a property and are still read and written; only their
        /// visibility in the grid changes.
        /// </summary>
        public bool Hide = false;
        /// <summary>
        /// Only affects integer types; Fx16, Boolean and Itembox settings never get the hex
        /// converter (see GetPropertyAttributes).
        /// </summary>
        public bool Hex = true;
    }

    public class MKDSObjiArguments
    {
        /// <summary>
        /// Order matters: a setting's byte offset comes from the sizes and alignment of all the
        /// entries before it.
        /// </summary>
        [XmlArray("Entries")]
        [XmlArrayItem("Argument")]
        public List<MKDSObjiArgument> Entries = new List<MKDSObjiArgument>();

        /// <summary>
        /// Eight UInt16 entries cover 16 bytes, each with Hex on and Hide off.
        /// </summary>
        public static MKDSObjiArguments GetDefaultArguments()
        {
            var arg = new MKDSObjiArguments();

            arg.Entries.Add(new MKDSObjiArgument()
            {
                Name = "Setting 1",
                Type = MKDSObjiArgumentType.UInt16
            });

            arg.Entries.Add(new MKDSObjiArgument()
            {
                Name = "Setting 2",
                Type = MKDSObjiArgumentType.UInt16
            });

            arg.Entries.Add(new MKDSObjiArgument()
            {
                Name = "Setting 3",
                Type = MKDSObjiArgumentType.UInt16
            });

            arg.Entries.Add(new MKDSObjiArgument()
            {
                Name = "Setting 4",
                Type = MKDSObjiArgumentType.UInt16
            });

            arg.Entries.Add(new MKDSObjiArgument()
            {
                Name = "Setting 5",
                Type = MKDSObjiArgumentType.UInt16
            });

            arg.Entries.Add(new MKDSObjiArgument()
            {
                Name = "Setting 6",
                Type = MKDSObjiArgumentType.UInt16
            });

            arg.Entries.Add(new MKDSObjiArgument()
            {
                Name = "Setting 7",
                Type = MKDSObjiArgumentType.UInt16
            });

            arg.Entries.Add(new MKDSObjiArgument()
            {
                Name = "Setting 8",
                Type = MKDSObjiArgumentType.UInt16
            });

            return arg;
        }

        /// <summary>
        /// Rebuilds the whole argument block from the table on every edit, not just the changed
        /// value. It starts from a zeroed buffer, so padding bytes and any bytes past the last
        /// entry are written back as zero.
        /// </summary>
        private void SetArguments(PropertyTable bag, ObjiEntry obji)
        {
            // Two bytes per element of obji.Args, the same size GetArguments reads from.
            var tArr = new byte[obji.Args.Length * 2];
            var bw = new EndianBinaryWriterEx(new MemoryStream(tArr), Endianness.LittleEndian);

            int idx = 0;
            foreach (var entry in Entries)
            {
                switch (entry.Type)
                {
                    case MKDSObjiArgumentType.UInt16:
                        // 16-bit types start on an even offset. After a Byte at offset 0 the
                        // position is 1, so it advances by 2 - 1 = 1 to offset 2, matching the
                        // padding GetArguments skipped.
                        if (bw.BaseStream.Position % 2 != 0)
                            bw.BaseStream.Position += 2 - (bw.BaseStream.Position % 2);
                        bw.Write((ushort)bag[idx.ToString()]);
                        break;
                    case MKDSObjiArgumentType.Int16:
                        if (bw.BaseStream.Position % 2 != 0)
                            bw.BaseStream.Position += 2 - (bw.BaseStream.Position % 2);
                        bw.Write((short)bag[idx.ToString()]);
                        break;
                    case MKDSObjiArgumentType.Fx16:
                        if (bw.BaseStream.Position % 2 != 0)
                            bw.BaseStream.Position += 2 - (bw.BaseStream.Position % 2);
                        bw.WriteFx16((float)bag[idx.ToString()]);
                        break;
                    case MKDSObjiArgumentType.Byte:
                        bw.Write((byte)bag[idx.ToString()]);
                        break;
                    case MKDSObjiArgumentType.SByte:
                        bw.Write((sbyte)bag[idx.ToString()]);
                        break;
                    case MKDSObjiArgumentType.Boolean:
                        // Booleans take a single byte, stored as 1 for true and 0 for false.
                        bw.Write(((bool)bag[idx.ToString()]) ? (byte)1 : (byte)0);
                        break;
                    case MKDSObjiArgumentType.Itembox:
                        // The item box value is written as its underlying 16-bit number.
                        bw.Write((ushort)(MKDSItembox)bag[idx.ToString()]);
                        break;
                }

                idx++;
                // Same stop rule as GetArguments, so entries that got no property in the table are
                // never looked up.
                if (bw.BaseStream.Position >= tArr.Length) break;
            }

            // Copies the full buffer back, overwriting every byte of obji.Args.
            System.Buffer.BlockCopy(tArr, 0, obji.Args, 0, tArr.Length);
        }

        /// <summary>
        /// Integer settings get the hex converter only when Hex is set; floats, booleans and the
        /// item box enum always use their default editor.
        /// </summary>
        private Attribute[] GetPropertyAttributes(MKDSObjiArgument arg)
        {
            if (arg.Type != MKDSObjiArgumentType.Fx16 && arg.Type != MKDSObjiArgumentType.Boolean && arg.Type != MKDSObjiArgumentType.Itembox && arg.Hex)
                return new Attribute[]
                {
                    new BrowsableAttribute(!arg.Hide),
                    new TypeConverterAttribute(typeof(HexTypeConverter)),
                    new DisplayNameAttribute(arg.Name),
                    new DescriptionAttribute(arg.Description)
                };
            else
                return new Attribute[]
                {
                    new BrowsableAttribute(!arg.Hide),
                    new DisplayNameAttribute(arg.Name),
                    new DescriptionAttribute(arg.Description)
                };
        }

        /// <summary>
        /// Reads from a copy of the bytes, but the returned table keeps a reference to obji, so
        /// later edits write straight into its Args.
        /// </summary>
        public PropertyTable GetArguments(ObjiEntry obji)
        {
            var tArr = new byte[obji.Args.Length * 2];
            System.Buffer.BlockCopy(obji.Args, 0, tArr, 0, tArr.Length);
            var br = new EndianBinaryReaderEx(new MemoryStream(tArr), Endianness.LittleEndian);

            var bag = new PropertyTable();
            // The handler captures bag and obji, so any value change re-encodes all settings into
            // that same entry.
            bag.SetValue += (sender, args) => SetArguments(bag, obji);
            int idx = 0;

            foreach (var entry in Entries)
            {
                switch (entry.Type)
                {
                    case MKDSObjiArgumentType.UInt16:
                        // Same even-offset padding as SetArguments, so both sides agree on where
                        // each 16-bit value sits.
                        if (br.BaseStream.Position % 2 != 0)
                            br.BaseStream.Position += 2 - (br.BaseStream.Position % 2);
                        bag.Properties.Add(new PropertySpec(idx.ToString(), typeof(ushort)));
                        bag[idx.ToString()] = br.ReadUInt16();
                        break;
                    case MKDSObjiArgumentType.Int16:
                        if (br.BaseStream.Position % 2 != 0)
                            br.BaseStream.Position += 2 - (br.BaseStream.Position % 2);
                        bag.Properties.Add(new PropertySpec(idx.ToString(), typeof(short)));
                        bag[idx.ToString()] = br.ReadInt16();
                        break;
                    case MKDSObjiArgumentType.Fx16:
                        if (br.BaseStream.Position % 2 != 0)
                            br.BaseStream.Position += 2 - (br.BaseStream.Position % 2);
                        bag.Properties.Add(new PropertySpec(idx.ToString(), typeof(float)));
                        // ReadFx16 yields the float shown in the grid; SetArguments turns it back
                        // into bytes with WriteFx16.
                        bag[idx.ToString()] = br.ReadFx16();
                        break;
                    case MKDSObjiArgumentType.Byte:
                        bag.Properties.Add(new PropertySpec(idx.ToString(), typeof(byte)));
                        bag[idx.ToString()] = br.ReadByte();
                        break;
                    case MKDSObjiArgumentType.SByte:
                        bag.Properties.Add(new PropertySpec(idx.ToString(), typeof(sbyte)));
                        bag[idx.ToString()] = br.ReadSByte();
                        break;
                    case MKDSObjiArgumentType.Boolean:
                        bag.Properties.Add(new PropertySpec(idx.ToString(), typeof(bool)));
                        // Any nonzero byte reads as true; writing back stores 1.
                        bag[idx.ToString()] = br.ReadByte() != 0;
                        break;
                    case MKDSObjiArgumentType.Itembox:
                        bag.Properties.Add(new PropertySpec(idx.ToString(), typeof(MKDSItembox)));
                        bag[idx.ToString()] = (MKDSItembox)br.ReadUInt16();
                        break;
                }

                // Each case adds exactly one property, so position idx in Properties is the one
                // just added.
                bag.Properties[idx].Attributes = GetPropertyAttributes(entry);
                idx++;
                // Stops once the buffer is used up: with 16 bytes, eight UInt16 entries fit and a
                // ninth entry would get no property.
                if (br.BaseStream.Position >= tArr.Length) break;
            }

            return bag;
        }
    }
}
