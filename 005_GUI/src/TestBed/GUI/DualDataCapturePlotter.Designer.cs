namespace ServoGUI.GUI
{
    partial class DualDataCapturePlotter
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DualDataCapturePlotter));
            this.SampleTimeComboBox = new System.Windows.Forms.ComboBox();
            this.vistaButton1 = new VistaButtonTest.VistaButton();
            this.zedGraphControl1 = new ZedGraph.ZedGraphControl();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.ShowCommandCheckBox = new System.Windows.Forms.CheckBox();
            this.LinearPositionCheckBox = new System.Windows.Forms.CheckBox();
            this.ErrorCheckBox = new System.Windows.Forms.CheckBox();
            this.TorqueCheckBox = new System.Windows.Forms.CheckBox();
            this.ErrorLinesCheckBox = new System.Windows.Forms.CheckBox();
            this.TorqueLinesCheckBox = new System.Windows.Forms.CheckBox();
            this.ErrorMultiplierBox = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.FeedForwardCheckBox = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.m_FpgaTriggerDelay = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorMultiplierBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_FpgaTriggerDelay)).BeginInit();
            this.SuspendLayout();
            // 
            // SampleTimeComboBox
            // 
            this.SampleTimeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SampleTimeComboBox.FormattingEnabled = true;
            this.SampleTimeComboBox.Location = new System.Drawing.Point(281, 511);
            this.SampleTimeComboBox.Name = "SampleTimeComboBox";
            this.SampleTimeComboBox.Size = new System.Drawing.Size(203, 21);
            this.SampleTimeComboBox.TabIndex = 2;
            // 
            // vistaButton1
            // 
            this.vistaButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.vistaButton1.BackColor = System.Drawing.Color.Transparent;
            this.vistaButton1.ButtonText = "Trigger";
            this.vistaButton1.Location = new System.Drawing.Point(171, 500);
            this.vistaButton1.Name = "vistaButton1";
            this.vistaButton1.Size = new System.Drawing.Size(104, 32);
            this.vistaButton1.TabIndex = 1;
            this.vistaButton1.Click += new System.EventHandler(this.vistaButton1_Click);
            // 
            // zedGraphControl1
            // 
            this.zedGraphControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.zedGraphControl1.IsShowHScrollBar = true;
            this.zedGraphControl1.IsShowPointValues = true;
            this.zedGraphControl1.IsShowVScrollBar = true;
            this.zedGraphControl1.Location = new System.Drawing.Point(26, 16);
            this.zedGraphControl1.Name = "zedGraphControl1";
            this.zedGraphControl1.ScrollGrace = 0D;
            this.zedGraphControl1.ScrollMaxX = 0D;
            this.zedGraphControl1.ScrollMaxY = 0D;
            this.zedGraphControl1.ScrollMaxY2 = 0D;
            this.zedGraphControl1.ScrollMinX = 0D;
            this.zedGraphControl1.ScrollMinY = 0D;
            this.zedGraphControl1.ScrollMinY2 = 0D;
            this.zedGraphControl1.Size = new System.Drawing.Size(909, 460);
            this.zedGraphControl1.TabIndex = 0;
            this.zedGraphControl1.Paint += new System.Windows.Forms.PaintEventHandler(this.zedGraphControl1_Paint);
            this.zedGraphControl1.Resize += new System.EventHandler(this.zedGraphControl1_Resize);
            // 
            // checkBox1
            // 
            this.checkBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(3, 500);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(94, 17);
            this.checkBox1.TabIndex = 3;
            this.checkBox1.Text = "Show Markers";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // ShowCommandCheckBox
            // 
            this.ShowCommandCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ShowCommandCheckBox.AutoSize = true;
            this.ShowCommandCheckBox.Checked = true;
            this.ShowCommandCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ShowCommandCheckBox.Location = new System.Drawing.Point(490, 500);
            this.ShowCommandCheckBox.Name = "ShowCommandCheckBox";
            this.ShowCommandCheckBox.Size = new System.Drawing.Size(113, 17);
            this.ShowCommandCheckBox.TabIndex = 4;
            this.ShowCommandCheckBox.Text = "Command Position";
            this.ShowCommandCheckBox.UseVisualStyleBackColor = true;
            this.ShowCommandCheckBox.CheckedChanged += new System.EventHandler(this.ShowCommandCheckBox_CheckedChanged);
            // 
            // LinearPositionCheckBox
            // 
            this.LinearPositionCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LinearPositionCheckBox.AutoSize = true;
            this.LinearPositionCheckBox.Checked = true;
            this.LinearPositionCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.LinearPositionCheckBox.Location = new System.Drawing.Point(490, 518);
            this.LinearPositionCheckBox.Name = "LinearPositionCheckBox";
            this.LinearPositionCheckBox.Size = new System.Drawing.Size(95, 17);
            this.LinearPositionCheckBox.TabIndex = 5;
            this.LinearPositionCheckBox.Text = "Linear Position";
            this.LinearPositionCheckBox.UseVisualStyleBackColor = true;
            this.LinearPositionCheckBox.CheckedChanged += new System.EventHandler(this.LinearPositionCheckBox_CheckedChanged);
            // 
            // ErrorCheckBox
            // 
            this.ErrorCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ErrorCheckBox.AutoSize = true;
            this.ErrorCheckBox.Location = new System.Drawing.Point(720, 500);
            this.ErrorCheckBox.Name = "ErrorCheckBox";
            this.ErrorCheckBox.Size = new System.Drawing.Size(48, 17);
            this.ErrorCheckBox.TabIndex = 6;
            this.ErrorCheckBox.Text = "Error";
            this.ErrorCheckBox.UseVisualStyleBackColor = true;
            this.ErrorCheckBox.CheckedChanged += new System.EventHandler(this.ErrorCheckBox_CheckedChanged);
            // 
            // TorqueCheckBox
            // 
            this.TorqueCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.TorqueCheckBox.AutoSize = true;
            this.TorqueCheckBox.Location = new System.Drawing.Point(609, 518);
            this.TorqueCheckBox.Name = "TorqueCheckBox";
            this.TorqueCheckBox.Size = new System.Drawing.Size(60, 17);
            this.TorqueCheckBox.TabIndex = 7;
            this.TorqueCheckBox.Text = "Torque";
            this.TorqueCheckBox.UseVisualStyleBackColor = true;
            this.TorqueCheckBox.CheckedChanged += new System.EventHandler(this.TorqueCheckBox_CheckedChanged);
            // 
            // ErrorLinesCheckBox
            // 
            this.ErrorLinesCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ErrorLinesCheckBox.AutoSize = true;
            this.ErrorLinesCheckBox.Location = new System.Drawing.Point(784, 500);
            this.ErrorLinesCheckBox.Name = "ErrorLinesCheckBox";
            this.ErrorLinesCheckBox.Size = new System.Drawing.Size(73, 17);
            this.ErrorLinesCheckBox.TabIndex = 8;
            this.ErrorLinesCheckBox.Text = "ErrorLines";
            this.ErrorLinesCheckBox.UseVisualStyleBackColor = true;
            this.ErrorLinesCheckBox.CheckedChanged += new System.EventHandler(this.ErrorLinesCheckBox_CheckedChanged);
            // 
            // TorqueLinesCheckBox
            // 
            this.TorqueLinesCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.TorqueLinesCheckBox.AutoSize = true;
            this.TorqueLinesCheckBox.Location = new System.Drawing.Point(784, 518);
            this.TorqueLinesCheckBox.Name = "TorqueLinesCheckBox";
            this.TorqueLinesCheckBox.Size = new System.Drawing.Size(85, 17);
            this.TorqueLinesCheckBox.TabIndex = 9;
            this.TorqueLinesCheckBox.Text = "TorqueLines";
            this.TorqueLinesCheckBox.UseVisualStyleBackColor = true;
            this.TorqueLinesCheckBox.CheckedChanged += new System.EventHandler(this.TorqueLinesCheckBox_CheckedChanged);
            // 
            // ErrorMultiplierBox
            // 
            this.ErrorMultiplierBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ErrorMultiplierBox.Location = new System.Drawing.Point(3, 517);
            this.ErrorMultiplierBox.Name = "ErrorMultiplierBox";
            this.ErrorMultiplierBox.Size = new System.Drawing.Size(76, 20);
            this.ErrorMultiplierBox.TabIndex = 10;
            this.ErrorMultiplierBox.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(86, 519);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "Error Multiplier";
            // 
            // FeedForwardCheckBox
            // 
            this.FeedForwardCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.FeedForwardCheckBox.AutoSize = true;
            this.FeedForwardCheckBox.Location = new System.Drawing.Point(610, 500);
            this.FeedForwardCheckBox.Name = "FeedForwardCheckBox";
            this.FeedForwardCheckBox.Size = new System.Drawing.Size(91, 17);
            this.FeedForwardCheckBox.TabIndex = 12;
            this.FeedForwardCheckBox.Text = "Feed Forward";
            this.FeedForwardCheckBox.UseVisualStyleBackColor = true;
            this.FeedForwardCheckBox.CheckedChanged += new System.EventHandler(this.FeedForwardCheckBox_CheckedChanged);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
            this.button1.Location = new System.Drawing.Point(873, 482);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(59, 53);
            this.button1.TabIndex = 54;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // m_FpgaTriggerDelay
            // 
            this.m_FpgaTriggerDelay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_FpgaTriggerDelay.DecimalPlaces = 4;
            this.m_FpgaTriggerDelay.Location = new System.Drawing.Point(281, 485);
            this.m_FpgaTriggerDelay.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_FpgaTriggerDelay.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_FpgaTriggerDelay.Name = "m_FpgaTriggerDelay";
            this.m_FpgaTriggerDelay.Size = new System.Drawing.Size(70, 20);
            this.m_FpgaTriggerDelay.TabIndex = 55;
            this.m_FpgaTriggerDelay.Value = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this.m_FpgaTriggerDelay.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(361, 487);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(119, 13);
            this.label2.TabIndex = 56;
            this.label2.Text = "Trigger Delay (seconds)";
            // 
            // DualDataCapturePlotter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_FpgaTriggerDelay);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.FeedForwardCheckBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ErrorMultiplierBox);
            this.Controls.Add(this.TorqueLinesCheckBox);
            this.Controls.Add(this.ErrorLinesCheckBox);
            this.Controls.Add(this.TorqueCheckBox);
            this.Controls.Add(this.ErrorCheckBox);
            this.Controls.Add(this.LinearPositionCheckBox);
            this.Controls.Add(this.ShowCommandCheckBox);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.SampleTimeComboBox);
            this.Controls.Add(this.vistaButton1);
            this.Controls.Add(this.zedGraphControl1);
            this.Name = "DualDataCapturePlotter";
            this.Size = new System.Drawing.Size(953, 545);
            this.Load += new System.EventHandler(this.DualDataCapturePlotter_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ErrorMultiplierBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_FpgaTriggerDelay)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private ZedGraph.ZedGraphControl zedGraphControl1;
        private VistaButtonTest.VistaButton vistaButton1;
        private System.Windows.Forms.ComboBox SampleTimeComboBox;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox ShowCommandCheckBox;
        private System.Windows.Forms.CheckBox LinearPositionCheckBox;
        private System.Windows.Forms.CheckBox ErrorCheckBox;
        private System.Windows.Forms.CheckBox TorqueCheckBox;
        private System.Windows.Forms.CheckBox ErrorLinesCheckBox;
        private System.Windows.Forms.CheckBox TorqueLinesCheckBox;
        private System.Windows.Forms.NumericUpDown ErrorMultiplierBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox FeedForwardCheckBox;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.NumericUpDown m_FpgaTriggerDelay;
        private System.Windows.Forms.Label label2;
    }
}
