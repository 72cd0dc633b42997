/*
 * Builds collision settings for an imported OBJ model, one binding per distinct material. The user
 * edits each binding in a grid, and Generate then rebuilds the course's collision from the model
 * and these bindings. Grid rows carry their binding in Tag: edits are validated and written into
 * the binding, then the row is refreshed from it. The colour-index cell is tinted with the stage's
 * collision colours whenever rows are added or that cell changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LibNitroKart.MKDS;
using LibLevelEditor.IO;
using LibLevelEditor.Data;
using LibNitroKart.MKDS.Course;

namespace MarioKartToolbox.UI.Course
{
    public partial class CollisionDialog : Form
    {
        private OBJ _obj;
        /// <summary>
        /// Same object as course.Collision, so FromOBJ acts on the course's own collision data.
        /// </summary>
        private KCL _kcl;
        private readonly MKDSCourse _course;

        /// <summary>
        /// Keyed by material name. Names are made distinct before insertion, so Add never meets a
        /// duplicate key.
        /// </summary>
        private Dictionary<string, KCLBinding> _kclBindings = new Dictionary<string, KCLBinding>();
        public CollisionDialog(OBJ obj, MKDSCourse course)
        {
            _obj = obj;
            _kcl = course.Collision;
            _course = course;

            // Keeps the order in which each material first appears across the faces, which becomes
            // the row order in the grid.
            List<string> materialNames = new List<string>();
            foreach (OBJ.OBJFace face in _obj.Faces)
            {
                if (!materialNames.Contains(face.Material))
                {
                    materialNames.Add(face.Material);
                }
            }

            foreach (var mat in materialNames)
            {
                // Every material starts with collision on and a value guessed from its name, using
                // the byte-order option from the editor config.
                _kclBindings.Add(mat, new KCLBinding() { Value = KCLBinding.KCLValue.FromName(mat, ConfigManager.Config.CourseEditor.GuessCollisionValueLittleEndian), Collide = true, MaterialName = mat } );
            }

            InitializeComponent();
        }

        private void CollisionDialog_Load(object sender, EventArgs e)
        {
            // Setting TopMost on and then off brings the dialog to the front without keeping it
            // above other windows.
            TopMost = true;
            TopMost = false;

            dataGridView1.Rows.Clear();
            // Columns must exist before rows are added. Their names are what UpdateFromCell and
            // the StagColorId lookups match against.
            dataGridView1.Columns.AddRange(KCLBinding.GetColumnNames());

            foreach (var binding in _kclBindings)
            {
                dataGridView1.Rows.Add(binding.Value.GetRow());
            }
        }

        private void dataGridView1_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            var row = dataGridView1.Rows[e.RowIndex];
            var binding = (KCLBinding)row.Tag;

            // Cancelling keeps the cell in edit mode when the binding rejects the typed value, so
            // the binding and the cell never hold different values.
            e.Cancel = !binding.UpdateFromCell(dataGridView1.Columns[e.ColumnIndex].Name, e.FormattedValue);
            
        }

        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            var row = dataGridView1.Rows[e.RowIndex];
            var binding = (KCLBinding)row.Tag;
            ApplyStagColor(row);

            // Rewrites the row from the binding, so the cell shows the value the binding actually
            // stored.
            binding.UpdateRow(row);
            
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Builds collision from the current bindings; Cancel closes without calling this,
            // leaving the collision untouched.
            _kcl.FromOBJ(_obj, _kclBindings);
            Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if(dataGridView1.Columns[e.ColumnIndex].Name == "StagColorId")
            {
                ApplyStagColor(dataGridView1.Rows[e.RowIndex]);
            }
        }

        /// <summary>
        /// Index 0 to 3 picks the matching stage collision colour, while any other integer or a
        /// non-integer value gives white. Any exception, such as a missing StagColorId column, is
        /// swallowed and leaves the colour as it was.
        /// </summary>
        private void ApplyStagColor(DataGridViewRow row)
        {
            try
            {
                var value = row.Cells["StagColorId"].Value;

                if (value is int colorId)
                {
                    switch (colorId)
                    {
                        case 0: 
                            row.Cells["StagColorId"].Style.BackColor = _course.MapData.Stage.KclColor1;
                            break;
                        case 1:
                            row.Cells["StagColorId"].Style.BackColor = _course.MapData.Stage.KclColor2;
                            break;
                        case 2:
                            row.Cells["StagColorId"].Style.BackColor = _course.MapData.Stage.KclColor3;
                            break;
                        case 3:
                            row.Cells["StagColorId"].Style.BackColor = _course.MapData.Stage.KclColor4;
                            break;
                        default:
                            row.Cells["StagColorId"].Style.BackColor = System.Drawing.Color.White;
                            break;
                    }
                }
                else
                {
                    row.Cells["StagColorId"].Style.BackColor = System.Drawing.Color.White;
                }
            }
            catch
            {
            }
        }

        private void dataGridView1_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Covers the whole block in one event, from RowIndex up to RowIndex + RowCount - 1.
            for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
            {
                ApplyStagColor(dataGridView1.Rows[i]);
            }

        }
    }
}
