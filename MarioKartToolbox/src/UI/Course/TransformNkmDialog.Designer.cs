namespace MarioKartToolbox.UI.Course
{
    partial class TransformNkmDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.button1 = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cameCheckbox = new System.Windows.Forms.CheckBox();
            this.areaCheckbox = new System.Windows.Forms.CheckBox();
            this.ktpmCheckbox = new System.Windows.Forms.CheckBox();
            this.ktpcCheckbox = new System.Windows.Forms.CheckBox();
            this.poitCheckbox = new System.Windows.Forms.CheckBox();
            this.objiCheckbox = new System.Windows.Forms.CheckBox();
            this.ktpsCheckbox = new System.Windows.Forms.CheckBox();
            this.ktp2Checkbox = new System.Windows.Forms.CheckBox();
            this.ktpjCheckbox = new System.Windows.Forms.CheckBox();
            this.cpoiCheckbox = new System.Windows.Forms.CheckBox();
            this.ipoiCheckbox = new System.Windows.Forms.CheckBox();
            this.epoiCheckbox = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.propertyGrid1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(288, 299);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Transformation";
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.HelpVisible = false;
            this.propertyGrid1.Location = new System.Drawing.Point(6, 19);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.propertyGrid1.Size = new System.Drawing.Size(273, 273);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.ToolbarVisible = false;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(455, 317);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "Apply";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cameCheckbox);
            this.groupBox2.Controls.Add(this.areaCheckbox);
            this.groupBox2.Controls.Add(this.ktpmCheckbox);
            this.groupBox2.Controls.Add(this.ktpcCheckbox);
            this.groupBox2.Controls.Add(this.poitCheckbox);
            this.groupBox2.Controls.Add(this.objiCheckbox);
            this.groupBox2.Controls.Add(this.ktpsCheckbox);
            this.groupBox2.Controls.Add(this.ktp2Checkbox);
            this.groupBox2.Controls.Add(this.ktpjCheckbox);
            this.groupBox2.Controls.Add(this.cpoiCheckbox);
            this.groupBox2.Controls.Add(this.ipoiCheckbox);
            this.groupBox2.Controls.Add(this.epoiCheckbox);
            this.groupBox2.Location = new System.Drawing.Point(306, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(224, 299);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Apply to";
            // 
            // cameCheckbox
            // 
            this.cameCheckbox.AutoSize = true;
            this.cameCheckbox.Checked = true;
            this.cameCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cameCheckbox.Location = new System.Drawing.Point(15, 275);
            this.cameCheckbox.Name = "cameCheckbox";
            this.cameCheckbox.Size = new System.Drawing.Size(62, 17);
            this.cameCheckbox.TabIndex = 11;
            this.cameCheckbox.Text = "Camera";
            this.cameCheckbox.UseVisualStyleBackColor = true;
            // 
            // areaCheckbox
            // 
            this.areaCheckbox.AutoSize = true;
            this.areaCheckbox.Checked = true;
            this.areaCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.areaCheckbox.Location = new System.Drawing.Point(15, 252);
            this.areaCheckbox.Name = "areaCheckbox";
            this.areaCheckbox.Size = new System.Drawing.Size(116, 17);
            this.areaCheckbox.TabIndex = 10;
            this.areaCheckbox.Text = "Area (Half working)";
            this.areaCheckbox.UseVisualStyleBackColor = true;
            // 
            // ktpmCheckbox
            // 
            this.ktpmCheckbox.AutoSize = true;
            this.ktpmCheckbox.Checked = true;
            this.ktpmCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ktpmCheckbox.Location = new System.Drawing.Point(15, 229);
            this.ktpmCheckbox.Name = "ktpmCheckbox";
            this.ktpmCheckbox.Size = new System.Drawing.Size(93, 17);
            this.ktpmCheckbox.TabIndex = 9;
            this.ktpmCheckbox.Text = "Mission Points";
            this.ktpmCheckbox.UseVisualStyleBackColor = true;
            // 
            // ktpcCheckbox
            // 
            this.ktpcCheckbox.AutoSize = true;
            this.ktpcCheckbox.Checked = true;
            this.ktpcCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ktpcCheckbox.Location = new System.Drawing.Point(15, 206);
            this.ktpcCheckbox.Name = "ktpcCheckbox";
            this.ktpcCheckbox.Size = new System.Drawing.Size(95, 17);
            this.ktpcCheckbox.TabIndex = 8;
            this.ktpcCheckbox.Text = "Cannon Points";
            this.ktpcCheckbox.UseVisualStyleBackColor = true;
            // 
            // poitCheckbox
            // 
            this.poitCheckbox.AutoSize = true;
            this.poitCheckbox.Checked = true;
            this.poitCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.poitCheckbox.Location = new System.Drawing.Point(15, 183);
            this.poitCheckbox.Name = "poitCheckbox";
            this.poitCheckbox.Size = new System.Drawing.Size(60, 17);
            this.poitCheckbox.TabIndex = 7;
            this.poitCheckbox.Text = "Routes";
            this.poitCheckbox.UseVisualStyleBackColor = true;
            // 
            // objiCheckbox
            // 
            this.objiCheckbox.AutoSize = true;
            this.objiCheckbox.Checked = true;
            this.objiCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.objiCheckbox.Location = new System.Drawing.Point(15, 160);
            this.objiCheckbox.Name = "objiCheckbox";
            this.objiCheckbox.Size = new System.Drawing.Size(62, 17);
            this.objiCheckbox.TabIndex = 6;
            this.objiCheckbox.Text = "Objects";
            this.objiCheckbox.UseVisualStyleBackColor = true;
            // 
            // ktpsCheckbox
            // 
            this.ktpsCheckbox.AutoSize = true;
            this.ktpsCheckbox.Checked = true;
            this.ktpsCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ktpsCheckbox.Location = new System.Drawing.Point(15, 93);
            this.ktpsCheckbox.Name = "ktpsCheckbox";
            this.ktpsCheckbox.Size = new System.Drawing.Size(80, 17);
            this.ktpsCheckbox.TabIndex = 5;
            this.ktpsCheckbox.Text = "Start Points";
            this.ktpsCheckbox.UseVisualStyleBackColor = true;
            // 
            // ktp2Checkbox
            // 
            this.ktp2Checkbox.AutoSize = true;
            this.ktp2Checkbox.Checked = true;
            this.ktp2Checkbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ktp2Checkbox.Location = new System.Drawing.Point(15, 137);
            this.ktp2Checkbox.Name = "ktp2Checkbox";
            this.ktp2Checkbox.Size = new System.Drawing.Size(53, 17);
            this.ktp2Checkbox.TabIndex = 4;
            this.ktp2Checkbox.Text = "KTP2";
            this.ktp2Checkbox.UseVisualStyleBackColor = true;
            // 
            // ktpjCheckbox
            // 
            this.ktpjCheckbox.AutoSize = true;
            this.ktpjCheckbox.Checked = true;
            this.ktpjCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ktpjCheckbox.Location = new System.Drawing.Point(15, 114);
            this.ktpjCheckbox.Name = "ktpjCheckbox";
            this.ktpjCheckbox.Size = new System.Drawing.Size(103, 17);
            this.ktpjCheckbox.TabIndex = 3;
            this.ktpjCheckbox.Text = "Respawn Points";
            this.ktpjCheckbox.UseVisualStyleBackColor = true;
            // 
            // cpoiCheckbox
            // 
            this.cpoiCheckbox.AutoSize = true;
            this.cpoiCheckbox.Checked = true;
            this.cpoiCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cpoiCheckbox.Location = new System.Drawing.Point(15, 70);
            this.cpoiCheckbox.Name = "cpoiCheckbox";
            this.cpoiCheckbox.Size = new System.Drawing.Size(85, 17);
            this.cpoiCheckbox.TabIndex = 2;
            this.cpoiCheckbox.Text = "Checkpoints";
            this.cpoiCheckbox.UseVisualStyleBackColor = true;
            // 
            // ipoiCheckbox
            // 
            this.ipoiCheckbox.AutoSize = true;
            this.ipoiCheckbox.Checked = true;
            this.ipoiCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ipoiCheckbox.Location = new System.Drawing.Point(15, 47);
            this.ipoiCheckbox.Name = "ipoiCheckbox";
            this.ipoiCheckbox.Size = new System.Drawing.Size(83, 17);
            this.ipoiCheckbox.TabIndex = 1;
            this.ipoiCheckbox.Text = "Item Routes";
            this.ipoiCheckbox.UseVisualStyleBackColor = true;
            // 
            // epoiCheckbox
            // 
            this.epoiCheckbox.AutoSize = true;
            this.epoiCheckbox.Checked = true;
            this.epoiCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.epoiCheckbox.Location = new System.Drawing.Point(15, 24);
            this.epoiCheckbox.Name = "epoiCheckbox";
            this.epoiCheckbox.Size = new System.Drawing.Size(95, 17);
            this.epoiCheckbox.TabIndex = 0;
            this.epoiCheckbox.Text = "Enemy Routes";
            this.epoiCheckbox.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(106, 317);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(343, 26);
            this.label1.TabIndex = 3;
            this.label1.Text = "WARNING: This operation might go wrong. \r\nSaving before doing this is suggested in case you made other changes.";
            // 
            // TransformNkmDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(545, 350);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "TransformNkmDialog";
            this.Text = "Transform All Points";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox epoiCheckbox;
        private System.Windows.Forms.CheckBox ktpjCheckbox;
        private System.Windows.Forms.CheckBox cpoiCheckbox;
        private System.Windows.Forms.CheckBox ipoiCheckbox;
        private System.Windows.Forms.CheckBox areaCheckbox;
        private System.Windows.Forms.CheckBox ktpmCheckbox;
        private System.Windows.Forms.CheckBox ktpcCheckbox;
        private System.Windows.Forms.CheckBox poitCheckbox;
        private System.Windows.Forms.CheckBox objiCheckbox;
        private System.Windows.Forms.CheckBox ktpsCheckbox;
        private System.Windows.Forms.CheckBox ktp2Checkbox;
        private System.Windows.Forms.CheckBox cameCheckbox;
        private System.Windows.Forms.Label label1;
    }
}
