/*
 * Edits, previews and saves the sound effect id that each pair of collision type and basic effect
 * uses. Loading the form builds a tree from MKDSConst.KCLCollisionTypes and adds one entry per
 * basic effect, which goes both into _entries and into a node's Tag. The property grid edits that
 * same object, so saving only has to walk _entries, write each id to ARM9 and then save the ROM. A
 * preview turns the id into a sequence number according to the effect kind and plays it with one
 * player, which is stopped on reselection, on Stop and on closing.
 */
using LibNitro.SND;
using LibNitro.SND.Player;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.Rom;
using MarioKartToolbox.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MarioKartToolbox.UI.ARM9
{
    public class CollisionEffectEditor : Form
    {
        /// <summary>
        /// Read once in the constructor from the ROM's sound_data.sdat and shared by every preview.
        /// </summary>
        private MKDS _rom;
        private SDAT _sdat;

        /// <summary>
        /// Holds only the latest preview player. It stays null until the first preview that finds a
        /// sequence.
        /// </summary>
        private SimpleSequencePlayer _sequencePlayer;

        private IContainer components;
        private SplitContainer splitContainer1;
        private TreeView treeView1;
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButton1;
        private GroupBox groupBox1;
        private Button playSeBtn;
        private PropertyGrid propertyGrid1;
        private Button stopSeBtn;
        private ComboBox drivingStateCb;

        public CollisionEffectEditor(MKDS rom)
        {
            _rom = rom;
            _sdat = new SDAT(~_rom.FSRoot["/data/sound/sound_data.sdat"]);

            InitializeComponent();
        }
        /// <summary>
        /// KclType and KclBasicEffect are hidden from the grid but form the key for the write-back.
        /// Description and KclEffect are shown read-only, so SoundEffectId is the only editable
        /// value.
        /// </summary>
        public class CollisionSoundEffectEntry
        {
            [Browsable(false)]
            public int KclType { get; set; }
            [Browsable(false)]
            public int KclBasicEffect { get; set; }
            [ReadOnly(true)]
            public string Description { get; set; }
            [ReadOnly(true)]
            public KCLCollisionType.Effect KclEffect { get; set; }
            public ushort SoundEffectId {get;set;}
        }
        /// <summary>
        /// Holds one entry per tree leaf, in tree order. UpdateARM9 walks this list, not the tree.
        /// </summary>
        List<CollisionSoundEffectEntry> _entries = new List<CollisionSoundEffectEntry>();

        private void CreateCollisionTreeView()
        {
            foreach (KCLCollisionType colType in MKDSConst.KCLCollisionTypes)
            {
                // This returns instead of skipping, so the first type above 0x16 and every type
                // after it in the list are left out, whatever their numbers.
                if(colType.Type > 0x16)
                {
                    return;
                }
                TreeNode mainNode = new TreeNode(colType.ToString());


                foreach (KCLCollisionType.KCLEffect effect in colType.BasicEffects)
                {
                    CollisionSoundEffectEntry entry = new CollisionSoundEffectEntry()
                    {
                        KclType = colType.Type,
                        KclBasicEffect = effect.Type,
                        KclEffect = colType.ExpectedEffect,
                        Description = $"{effect} ({colType})",
                        SoundEffectId = _rom.ARM9.GetSoundEffectArchiveIdFromCollisionType(colType.Type, effect.Type)
                    };
                    _entries.Add(entry);

                    // The Tag is the same object that is kept in _entries, so edits made in the
                    // grid reach the write-back with no copying.
                    mainNode.Nodes.Add(new TreeNode(effect.ToString()) { Tag = entry });
                }

                treeView1.Nodes.Add(mainNode);
            }
        }

        private void CollisionEffectEditor_Load(object sender, EventArgs e)
        {
            CreateCollisionTreeView();
            // PlaySE casts SelectedIndex to uint. An unset box gives -1, which would become
            // 4294967295.
            drivingStateCb.SelectedIndex = 0;
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Stopping first keeps an earlier preview from playing on after the selection changes.
            _sequencePlayer?.Stop();
            if(treeView1.SelectedNode?.Tag is CollisionSoundEffectEntry)
            {
                propertyGrid1.SelectedObject = treeView1.SelectedNode.Tag;
                propertyGrid1.Enabled = true;

                CollisionSoundEffectEntry entry = treeView1.SelectedNode.Tag as CollisionSoundEffectEntry;
                // Any effect other than None can be previewed, but only Road lookups use the
                // driving state.
                playSeBtn.Enabled = entry.KclEffect != KCLCollisionType.Effect.None;
                stopSeBtn.Enabled = entry.KclEffect != KCLCollisionType.Effect.None;
                drivingStateCb.Enabled = (entry.KclEffect == KCLCollisionType.Effect.Road);
            }
            else
            {
                propertyGrid1.SelectedObject = null;
                propertyGrid1.Enabled = false;

                playSeBtn.Enabled = false;
                stopSeBtn.Enabled = false;
                drivingStateCb.Enabled = false;
            }
        }

        private void UpdateARM9()
        {
            foreach(CollisionSoundEffectEntry entry in _entries)
            {
                // Writes every entry, whether it was edited or not.
                _rom.ARM9.SetSoundEffectArchiveIdFromCollisionType(entry.KclType, entry.KclBasicEffect, entry.SoundEffectId);
            }
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            UpdateARM9();

            // ARM9 is updated first so that the saved ROM holds the edited ids.
            _rom.Save();
        }

        private void PlaySE(object sender, EventArgs e)
        {
            if (propertyGrid1.SelectedObject is CollisionSoundEffectEntry)
            {
                try
                {
                    uint drivingState = (uint)drivingStateCb.SelectedIndex;

                    CollisionSoundEffectEntry entry = (CollisionSoundEffectEntry)propertyGrid1.SelectedObject;

                    // For a Road entry with Drifting selected, the road lookup gets state 1. A
                    // Wall lookup ignores the state, and any other effect gives -1.
                    int seId =
                        entry.KclEffect == KCLCollisionType.Effect.Road
                        ? _rom.ARM9.GetRoadCollisionSoundEffectSequenceById(entry.SoundEffectId, drivingState)
                        : entry.KclEffect == KCLCollisionType.Effect.Wall
                        ? _rom.ARM9.GetWallCollisionSoundEffectSequenceById(entry.SoundEffectId)
                        : -1;

                    // The old player stops even when no new sequence is found.
                    _sequencePlayer?.Stop();
                    if (seId != -1)
                    {
                        _sequencePlayer = new SimpleSequencePlayer(_sdat, 0, seId);
                        _sequencePlayer.Play();
                    }
                }
                catch { }
            }
        }

        private void StopSE(object sender, EventArgs e)
        {
            _sequencePlayer?.Stop();
        }

        private void CollisionEffectEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            _sequencePlayer?.Stop();
        }

        private void CollisionEffectEditor_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.F1)
            {
                // F1 toggles playback: it plays when no player exists or the player is idle, and
                // stops otherwise.
                if(_sequencePlayer == null || !_sequencePlayer.IsPlaying)
                {
                    playSeBtn.PerformClick();
                }
                else
                {
                    stopSeBtn.PerformClick();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets KeyPreview so that F1 reaches the form's KeyDown handler from any focused control.
        /// It also wires the handlers for Load, FormClosing, AfterSelect and the three buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this.treeView1 = new TreeView();
            this.groupBox1 = new GroupBox();
            this.drivingStateCb = new ComboBox();
            this.stopSeBtn = new Button();
            this.propertyGrid1 = new PropertyGrid();
            this.playSeBtn = new Button();
            this.toolStrip1 = new ToolStrip();
            this.toolStripButton1 = new ToolStripButton();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Location = new Point(0, 28);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox1);
            this.splitContainer1.Size = new Size(469, 425);
            this.splitContainer1.SplitterDistance = 216;
            this.splitContainer1.TabIndex = 1;
            // 
            // treeView1
            // 
            this.treeView1.Dock = DockStyle.Fill;
            this.treeView1.Location = new Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(216, 425);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterSelect += new TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.drivingStateCb);
            this.groupBox1.Controls.Add(this.stopSeBtn);
            this.groupBox1.Controls.Add(this.propertyGrid1);
            this.groupBox1.Controls.Add(this.playSeBtn);
            this.groupBox1.Location = new Point(2, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(243, 412);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Collision Effect";
            // 
            // drivingStateCb
            // 
            this.drivingStateCb.Enabled = false;
            this.drivingStateCb.FormattingEnabled = true;
            this.drivingStateCb.Items.AddRange(new object[] {
            "Driving",
            "Drifting",
            "Landing",
            "Spin Turn"});
            this.drivingStateCb.Location = new Point(127, 384);
            this.drivingStateCb.Name = "drivingStateCb";
            this.drivingStateCb.Size = new Size(110, 21);
            this.drivingStateCb.TabIndex = 4;
            // 
            // stopSeBtn
            // 
            this.stopSeBtn.Location = new Point(67, 383);
            this.stopSeBtn.Name = "stopSeBtn";
            this.stopSeBtn.Size = new Size(54, 23);
            this.stopSeBtn.TabIndex = 2;
            this.stopSeBtn.Text = "Stop SE";
            this.stopSeBtn.UseVisualStyleBackColor = true;
            this.stopSeBtn.Click += new EventHandler(this.StopSE);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Enabled = false;
            this.propertyGrid1.Location = new Point(6, 19);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = PropertySort.NoSort;
            this.propertyGrid1.Size = new Size(231, 358);
            this.propertyGrid1.TabIndex = 1;
            this.propertyGrid1.ToolbarVisible = false;
            // 
            // playSeBtn
            // 
            this.playSeBtn.Enabled = false;
            this.playSeBtn.Location = new Point(6, 383);
            this.playSeBtn.Name = "playSeBtn";
            this.playSeBtn.Size = new Size(55, 23);
            this.playSeBtn.TabIndex = 0;
            this.playSeBtn.Text = "Play SE";
            this.playSeBtn.UseVisualStyleBackColor = true;
            this.playSeBtn.Click += new EventHandler(this.PlaySE);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.toolStripButton1});
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(471, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = Resources.disk_black;
            this.toolStripButton1.ImageTransparentColor = Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new Size(23, 22);
            this.toolStripButton1.Text = "toolStripButton1";
            this.toolStripButton1.Click += new EventHandler(this.toolStripButton1_Click);
            // 
            // CollisionEffectEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(471, 455);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.splitContainer1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.Name = "CollisionEffectEditor";
            this.Text = "Collision Effect Editor";
            this.FormClosing += new FormClosingEventHandler(this.CollisionEffectEditor_FormClosing);
            this.Load += new EventHandler(this.CollisionEffectEditor_Load);
            this.KeyDown += new KeyEventHandler(this.CollisionEffectEditor_KeyDown);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
