/*
 * Collision settings for one material of an imported OBJ model: whether its faces collide, and
 * the KCL value they get. The collision dialog shows one binding a grid row; a row's Tag is its
 * binding, edits go through UpdateFromCell, and UpdateRow shows the binding again.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace LibNitroKart.MKDS
{
    public class KCLBinding
    {
        public string MaterialName { get; set; }
        public bool Collide { get; set; }
        public KCLValue Value { get; set; } = new KCLValue();

        /// <summary>
        /// The grid's columns, in the order of GetRow's cells. The number columns hold ints.
        /// </summary>
        public static DataGridViewColumn[] GetColumnNames() => new DataGridViewColumn[]
        {
            new DataGridViewTextBoxColumn {Name = "MaterialName", HeaderText = "Material", ReadOnly = true},
            new DataGridViewCheckBoxColumn {Name = "Collide", HeaderText = "Collide"},
            new DataGridViewTextBoxColumn {Name = "Type", HeaderText = "Type (0-31)", ValueType = typeof(int)},
            new DataGridViewTextBoxColumn {Name = "Variant", HeaderText = "Variant (0-7)", ValueType = typeof(int)},
            new DataGridViewTextBoxColumn {Name = "StagColorId", HeaderText = "Colour (0-3)", ValueType = typeof(int)},
            new DataGridViewTextBoxColumn
            {
                Name = "Description", HeaderText = "Value", ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
            }
        };

        public DataGridViewRow GetRow()
        {
            var row = new DataGridViewRow {Tag = this};
            row.Cells.AddRange(new DataGridViewTextBoxCell(), new DataGridViewCheckBoxCell(), new DataGridViewTextBoxCell(),
                new DataGridViewTextBoxCell(), new DataGridViewTextBoxCell(), new DataGridViewTextBoxCell());
            UpdateRow(row);
            return row;
        }

        public void UpdateRow(DataGridViewRow row)
        {
            row.Cells[0].Value = MaterialName;
            row.Cells[1].Value = Collide;
            row.Cells[2].Value = Value.Type;
            row.Cells[3].Value = Value.Variant;
            row.Cells[4].Value = Value.StagColorId;
            row.Cells[5].Value = Value.ToString();
        }

        /// <summary>
        /// Stores an edited cell; false when the text is not a number in the column's range.
        /// </summary>
        public bool UpdateFromCell(string columnName, object formattedValue)
        {
            switch (columnName)
            {
                case "Collide":
                    Collide = Convert.ToBoolean(formattedValue);
                    return true;
                case "Type": return SetNumber(formattedValue, 0x1F, v => Value.Type = v);
                case "Variant": return SetNumber(formattedValue, 7, v => Value.Variant = v);
                case "StagColorId": return SetNumber(formattedValue, 3, v => Value.StagColorId = v);
                default: return true;
            }
        }

        private static bool SetNumber(object formattedValue, int max, Action<int> set)
        {
            if (!int.TryParse(formattedValue?.ToString(), out int value) || value < 0 || value > max) return false;
            set(value);
            return true;
        }

        /// <summary>
        /// A collision value as a KCL plane stores it (its CollisionType): bits 0 and 1 pick the
        /// stage's collision colour (Stag.KclColor1 to 4), bits 5 to 7 the variant and bits 8 to 12
        /// the type. The other bits are kept as they are. Only the type's place is in the code;
        /// the others are not checked against a game image.
        /// </summary>
        public class KCLValue
        {
            public ushort Raw { get; set; }

            public int StagColorId
            {
                get => Raw & 3;
                set => Raw = With(0, 3, value);
            }

            public int Variant
            {
                get => (Raw >> 5) & 7;
                set => Raw = With(5, 7, value);
            }

            public int Type
            {
                get => (Raw >> 8) & 0x1F;
                set => Raw = With(8, 0x1F, value);
            }

            private ushort With(int shift, int mask, int value) => (ushort) (Raw & ~(mask << shift) | (value & mask) << shift);

            public static KCLValue FromUInt16(ushort value) => new KCLValue {Raw = value};

            /// <summary>
            /// Reads the value from four hex digits at the end of the material name, such as the
            /// "kcl_0300" that KCL.ToOBJ writes; with littleEndian the digits give the two bytes in
            /// file order, so "0003" is 0x0300. A name without them gives 0, a plain road.
            /// </summary>
            public static KCLValue FromName(string materialName, bool littleEndian)
            {
                Match match = Regex.Match(materialName ?? "", "[0-9A-Fa-f]{4}$");
                if (!match.Success) return new KCLValue();
                ushort value = ushort.Parse(match.Value, NumberStyles.HexNumber);
                return FromUInt16(littleEndian ? (ushort) (value >> 8 | value << 8) : value);
            }

            public override string ToString()
            {
                KCLCollisionType type = MKDSConst.KCLCollisionTypes[Type];
                string variant = type.BasicEffects.FirstOrDefault(effect => effect.Type == Variant)?.Name ?? $"variant {Variant}";
                return $"0x{Raw:X4}: {type} ({variant}), colour {StagColorId}";
            }
        }
    }
}
