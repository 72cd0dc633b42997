/*
 * Tools > Character Kart Editor: a kart list and a character list, the chosen kart with its tires
 * and driver in a 3D view (the tires and the driver's seat can be dragged), and a property grid on
 * the chosen kart and character: tire and seat offsets, physical and menu parameters, the unlock
 * grid. Save puts each changed file back into its archive and saves the image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LibFoundation.FileSystem;
using LibFoundation.Math;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.CharacterKart;
using LibNitroKart.MKDS.Rom;
using MarioKartToolbox.UI.InteractiveRenderControl.RenderEntities;
using MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.CharacterKart;

namespace MarioKartToolbox.UI.CharacterKart
{
    using InteractiveRenderControl = LibLevelEditor.UI.InteractiveRenderControl.InteractiveRenderControl;

    public class KartEditor : Form
    {
        private readonly MKDS _rom;
        /// <summary>
        /// Maps each archive path to its unpacked contents. They are read once here and shared: the
        /// parameter files are read from these same directories, Save compares against them, and
        /// the render groups draw from them.
        /// </summary>
        private readonly Dictionary<string, FSDirectory> _archives = new Dictionary<string, FSDirectory>();

        /// <summary>
        /// The six parsed parameter files are kept for the whole session. The grid edits them in
        /// place through Selection, and Save serializes them again.
        /// </summary>
        private readonly KartOffsetData _offsets;
        private readonly KartPhysicalParam _kartPhysical;
        private readonly CharPhysicalParam _charPhysical;
        private readonly KartMenuParam _kartMenu;
        private readonly CharMenuParam _charMenu;
        private readonly KartAppear _appear;

        /// <summary>
        /// The tire and character groups are given the same _offsets instance the grid edits, so a
        /// changed offset shows in the view on the next redraw.
        /// </summary>
        private readonly KartRenderGroup3D _kartGroup;
        private readonly TiresRenderGroup3D _tiresGroup;
        private readonly CharacterRenderGroup3D _characterGroup;

        private readonly InteractiveRenderControl _renderControl;
        private readonly ListBox _kartList;
        private readonly ListBox _characterList;
        private readonly PropertyGrid _propertyGrid;

        public KartEditor(MKDS rom)
        {
            // Set before anything else, since Save is the only place the image is written back.
            _rom = rom;
            // Only these three archives are loaded. Every file that Read or Write asks for must
            // name one of them as its Archive, or the dictionary lookup throws
            // KeyNotFoundException.
            foreach (string path in new[]
                     {
                         CharacterKartLocator.KartModelMenuArchive, CharacterKartLocator.KartModelMainAArchive,
                         CharacterKartLocator.KartModelMainBArchive
                     })
                _archives[path] = rom.GetArchiveContents(path);

            // These reads must follow the archive loop, because Read looks the file up in
            // _archives.
            _offsets = new KartOffsetData(Read(CharacterKartLocator.KartOffsetDataFile));
            _kartPhysical = new KartPhysicalParam(Read(CharacterKartLocator.KartPhysicalParamFile));
            _charPhysical = new CharPhysicalParam(Read(CharacterKartLocator.CharPhysicalParamFile));
            _kartMenu = new KartMenuParam(Read(CharacterKartLocator.KartMenuParamFile));
            _charMenu = new CharMenuParam(Read(CharacterKartLocator.CharMenuParamFile));
            _appear = new KartAppear(Read(CharacterKartLocator.KartAppearFile));

            FSDirectory menu = _archives[CharacterKartLocator.KartModelMenuArchive];
            _kartGroup = new KartRenderGroup3D(menu);
            _tiresGroup = new TiresRenderGroup3D(menu, _offsets);
            _characterGroup = new CharacterRenderGroup3D(menu, _archives[CharacterKartLocator.KartModelMainAArchive],
                _archives[CharacterKartLocator.KartModelMainBArchive], _offsets);
            // The three groups are held by one entity, so the kart, its tires and the driver are
            // drawn and picked together.
            var entity = new KartOffsetRenderEntity3D();
            entity.AddRenderGroup(_kartGroup);
            entity.AddRenderGroup(_tiresGroup);
            entity.AddRenderGroup(_characterGroup);

            _kartList = new ListBox {Dock = DockStyle.Fill, IntegralHeight = false};
            // One list item is made per kart offset entry, so list index i is kart id i and names
            // come from the message files by that id.
            _kartList.Items.AddRange(Enumerable.Range(0, _offsets.Karts.Length)
                .Select(i => MKDSMessageFiles.GetKartMessageById(i)).ToArray());
            _characterList = new ListBox {Dock = DockStyle.Bottom, Height = 200, IntegralHeight = false};
            // The character count is fixed at 13. Indices 0 to 12 are used directly as indices
            // into each kart's Characters, the character physical entries and the menu weights.
            _characterList.Items.AddRange(Enumerable.Range(0, 13)
                .Select(i => MKDSMessageFiles.GetCharacterMessageById(i)).ToArray());
            var cpuModel = new CheckBox {Text = "CPU model", Dock = DockStyle.Bottom};
            // This handler reads _renderControl when it runs, not when it is made. The field is
            // only assigned further down, which works because the box cannot be clicked before the
            // constructor returns.
            cpuModel.CheckedChanged += (s, e) =>
            {
                _characterGroup.ShowCpuModel = cpuModel.Checked;
                _renderControl.Invalidate();
            };
            var saveButton = new Button {Text = "Save", Dock = DockStyle.Bottom};
            saveButton.Click += saveButton_Click;
            var lists = new Panel {Dock = DockStyle.Left, Width = 180};
            // The Fill list is added first, so the Bottom controls added after it are docked first
            // and the list takes the height that remains.
            lists.Controls.Add(_kartList);
            lists.Controls.Add(_characterList);
            lists.Controls.Add(cpuModel);
            lists.Controls.Add(saveButton);

            _propertyGrid = new PropertyGrid {Dock = DockStyle.Right, Width = 320};
            _propertyGrid.PropertyValueChanged += (s, e) => _renderControl.Invalidate();
            _renderControl = new InteractiveRenderControl {Dock = DockStyle.Fill};
            // A drag reports each step as a selection change; the grid shows the new offsets.
            _renderControl.SelectionChanged += (s, e) => _propertyGrid.Refresh();

            // The Fill control is added before the Right and Left ones, so it is docked last and
            // gets the space left between them.
            Controls.Add(_renderControl);
            Controls.Add(_propertyGrid);
            Controls.Add(lists);
            _renderControl.RenderEntities.Add(entity);

            // Both handlers are attached before the indices are set, so the two assignments below
            // run ShowSelection and fill the view and the grid.
            _kartList.SelectedIndexChanged += (s, e) => ShowSelection();
            _characterList.SelectedIndexChanged += (s, e) => ShowSelection();
            // While this line runs, the character list still has no selection. ShowSelection then
            // uses character 0, and the next line runs it again with the same result.
            _kartList.SelectedIndex = 0;
            _characterList.SelectedIndex = 0;

            ClientSize = new Size(1000, 600);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Character Kart Editor";
        }

        private byte[] Read((string Archive, string Name) file) => ~_archives[file.Archive][file.Name];

        private void ShowSelection()
        {
            // A list with nothing selected gives -1, which is raised to 0. For example, kart -1
            // and character 4 show kart 0 with character 4.
            int kart = Math.Max(_kartList.SelectedIndex, 0);
            int character = Math.Max(_characterList.SelectedIndex, 0);
            // The kart id is shared by all three groups; only the character group also needs the
            // character.
            _kartGroup.KartId = _tiresGroup.KartId = _characterGroup.KartId = kart;
            _characterGroup.CharacterId = character;
            // Clearing drops any objects picked in the view for the previous kart or character.
            _renderControl.SelectedObjects.Clear();
            // A new Selection is bound to these two indices. The grid reads and writes through it
            // into the shared parameter objects, so nothing needs copying back.
            _propertyGrid.SelectedObject = new Selection(this, kart, character);
            _renderControl.Invalidate();
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // This collects the archive paths that hold at least one file whose bytes differ. Only
            // those archives are packed back into the image, but Save runs even when the set is
            // empty.
            var changed = new HashSet<string>();
            Write(CharacterKartLocator.KartOffsetDataFile, _offsets.Write(), changed);
            Write(CharacterKartLocator.KartPhysicalParamFile, _kartPhysical.Write(), changed);
            Write(CharacterKartLocator.CharPhysicalParamFile, _charPhysical.Write(), changed);
            Write(CharacterKartLocator.KartMenuParamFile, _kartMenu.Write(), changed);
            Write(CharacterKartLocator.CharMenuParamFile, _charMenu.Write(), changed);
            Write(CharacterKartLocator.KartAppearFile, _appear.Write(), changed);
            foreach (string archive in changed)
                _rom.SetArchiveContents(archive, _archives[archive]);
            _rom.Save();
        }

        private void Write((string Archive, string Name) file, byte[] data, HashSet<string> changed)
        {
            FSEntry entry = _archives[file.Archive][file.Name];
            // A file whose serialized bytes equal the stored ones leaves its archive out of the
            // changed set.
            if ((~entry).SequenceEqual(data))
                return;
            entry ^= data;
            changed.Add(file.Archive);
        }

        /// <summary>
        /// What the grid shows for the chosen kart and character.
        /// </summary>
        private class Selection
        {
            /// <summary>
            /// The editor reference gives access to its private parameter objects. The two indices
            /// stay fixed for this instance, and ShowSelection makes a new one for each choice.
            /// </summary>
            private readonly KartEditor _editor;
            private readonly int _kart;
            private readonly int _character;

            public Selection(KartEditor editor, int kart, int character)
            {
                _editor = editor;
                _kart = kart;
                _character = character;
            }

            [Category("Kart"), TypeConverter(typeof(ExpandableObjectConverter))]
            public KartOffsetData.KartEntry.KartTires Tires => _editor._offsets.Karts[_kart].Tires;

            [Category("Kart"), DisplayName("Driver Seat Position"), Description("Where the chosen character sits in this kart.")]
            public Vector3 Seat
            {
                // The seat is stored per kart and character pair, so the same character can sit
                // differently in each kart.
                get { return _editor._offsets.Karts[_kart].Characters[_character].Position; }
                set { _editor._offsets.Karts[_kart].Characters[_character].Position = value; }
            }

            [Category("Kart"), DisplayName("Physical Parameters"), TypeConverter(typeof(ExpandableObjectConverter))]
            public KartPhysicalParam.KartEntry KartPhysical => _editor._kartPhysical.Entries[_kart];

            [Category("Kart"), DisplayName("Menu Parameters"), TypeConverter(typeof(ExpandableObjectConverter))]
            public KartMenuParam.KartEntry KartMenu => _editor._kartMenu.Entries[_kart];

            [Category("Character"), DisplayName("Physical Parameters"), TypeConverter(typeof(ExpandableObjectConverter))]
            public CharPhysicalParam.CharacterEntry CharacterPhysical => _editor._charPhysical.Entries[_character];

            [Category("Character"), DisplayName("Menu Weight")]
            public ushort CharacterMenuWeight
            {
                // Menu weights are indexed by character only and are the same whatever kart is
                // chosen.
                get { return _editor._charMenu.Weights[_character]; }
                set { _editor._charMenu.Weights[_character] = value; }
            }

            [Category("Unlocks"), DisplayName("Unlock Grid")]
            public byte[][] UnlockFlags => _editor._appear.UnlockFlags;
        }
    }
}
