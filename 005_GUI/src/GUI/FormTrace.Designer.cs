namespace ServoGUI
{
    partial class FormTrace
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ZedGraph.ZedGraphControl zgc;
        private System.Windows.Forms.Button ShowDerivativeButton;
        private System.Windows.Forms.Label DataLabel1;
        private System.Windows.Forms.Label DataLabel2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button m_LinButton;
        private System.Windows.Forms.Button m_LogButton;
        private System.Windows.Forms.Label DataLabel3;
        private System.Windows.Forms.Label DataLabel4;
        private System.Windows.Forms.CheckBox showMarkersCheckBox;
        private GUI.MotorSettingDisplay m_motorSettingDisplay;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTrace));
            this.zgc = new ZedGraph.ZedGraphControl();
            this.ShowDerivativeButton = new System.Windows.Forms.Button();
            this.DataLabel1 = new System.Windows.Forms.Label();
            this.DataLabel2 = new System.Windows.Forms.Label();
            this.button2 = new System.Windows.Forms.Button();
            this.m_LinButton = new System.Windows.Forms.Button();
            this.m_LogButton = new System.Windows.Forms.Button();
            this.DataLabel3 = new System.Windows.Forms.Label();
            this.DataLabel4 = new System.Windows.Forms.Label();
            this.showMarkersCheckBox = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.m_motorSettingDisplay = new ServoGUI.GUI.MotorSettingDisplay();
            this.SuspendLayout();
            // 
            // zgc
            // 
            this.zgc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.zgc.EditButtons = System.Windows.Forms.MouseButtons.Left;
            this.zgc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.zgc.IsScrollY2 = true;
            this.zgc.Location = new System.Drawing.Point(0, 0);
            this.zgc.Margin = new System.Windows.Forms.Padding(2);
            this.zgc.Name = "zgc";
            this.zgc.PanModifierKeys = System.Windows.Forms.Keys.Shift;
            this.zgc.ScrollGrace = 0;
            this.zgc.ScrollMaxX = 0;
            this.zgc.ScrollMaxY = 0;
            this.zgc.ScrollMaxY2 = 0;
            this.zgc.ScrollMinX = 0;
            this.zgc.ScrollMinY = 0;
            this.zgc.ScrollMinY2 = 0;
            this.zgc.Size = new System.Drawing.Size(641, 357);
            this.zgc.TabIndex = 49;
            // 
            // ShowDerivativeButton
            // 
            this.ShowDerivativeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ShowDerivativeButton.Location = new System.Drawing.Point(9, 380);
            this.ShowDerivativeButton.Name = "ShowDerivativeButton";
            this.ShowDerivativeButton.Size = new System.Drawing.Size(106, 28);
            this.ShowDerivativeButton.TabIndex = 50;
            this.ShowDerivativeButton.Text = "Show Derivative";
            this.ShowDerivativeButton.UseVisualStyleBackColor = true;
            this.ShowDerivativeButton.Click += new System.EventHandler(this.ShowDerivativeButton_Click);
            // 
            // DataLabel1
            // 
            this.DataLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DataLabel1.AutoSize = true;
            this.DataLabel1.Location = new System.Drawing.Point(124, 359);
            this.DataLabel1.Name = "DataLabel1";
            this.DataLabel1.Size = new System.Drawing.Size(35, 13);
            this.DataLabel1.TabIndex = 51;
            this.DataLabel1.Text = "label1";
            // 
            // DataLabel2
            // 
            this.DataLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DataLabel2.AutoSize = true;
            this.DataLabel2.Location = new System.Drawing.Point(124, 374);
            this.DataLabel2.Name = "DataLabel2";
            this.DataLabel2.Size = new System.Drawing.Size(35, 13);
            this.DataLabel2.TabIndex = 52;
            this.DataLabel2.Text = "label2";
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Location = new System.Drawing.Point(663, 391);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(67, 28);
            this.button2.TabIndex = 54;
            this.button2.Text = "Show FFT";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // m_LinButton
            // 
            this.m_LinButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LinButton.Location = new System.Drawing.Point(689, 365);
            this.m_LinButton.Name = "m_LinButton";
            this.m_LinButton.Size = new System.Drawing.Size(41, 20);
            this.m_LinButton.TabIndex = 55;
            this.m_LinButton.Text = "Lin";
            this.m_LinButton.UseVisualStyleBackColor = true;
            this.m_LinButton.Click += new System.EventHandler(this.m_LinButton_Click);
            // 
            // m_LogButton
            // 
            this.m_LogButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LogButton.Location = new System.Drawing.Point(642, 365);
            this.m_LogButton.Name = "m_LogButton";
            this.m_LogButton.Size = new System.Drawing.Size(41, 20);
            this.m_LogButton.TabIndex = 56;
            this.m_LogButton.Text = "Log";
            this.m_LogButton.UseVisualStyleBackColor = true;
            this.m_LogButton.Click += new System.EventHandler(this.m_LogButton_Click);
            // 
            // DataLabel3
            // 
            this.DataLabel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DataLabel3.AutoSize = true;
            this.DataLabel3.Location = new System.Drawing.Point(124, 389);
            this.DataLabel3.Name = "DataLabel3";
            this.DataLabel3.Size = new System.Drawing.Size(35, 13);
            this.DataLabel3.TabIndex = 57;
            this.DataLabel3.Text = "label2";
            // 
            // DataLabel4
            // 
            this.DataLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DataLabel4.AutoSize = true;
            this.DataLabel4.Location = new System.Drawing.Point(124, 404);
            this.DataLabel4.Name = "DataLabel4";
            this.DataLabel4.Size = new System.Drawing.Size(35, 13);
            this.DataLabel4.TabIndex = 58;
            this.DataLabel4.Text = "label2";
            // 
            // showMarkersCheckBox
            // 
            this.showMarkersCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.showMarkersCheckBox.AutoSize = true;
            this.showMarkersCheckBox.Location = new System.Drawing.Point(9, 357);
            this.showMarkersCheckBox.Name = "showMarkersCheckBox";
            this.showMarkersCheckBox.Size = new System.Drawing.Size(94, 17);
            this.showMarkersCheckBox.TabIndex = 59;
            this.showMarkersCheckBox.Text = "Show Markers";
            this.showMarkersCheckBox.UseVisualStyleBackColor = true;
            this.showMarkersCheckBox.CheckedChanged += new System.EventHandler(this.showMarkersCheckBox_CheckedChanged);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
            this.button1.Location = new System.Drawing.Point(736, 368);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(59, 53);
            this.button1.TabIndex = 53;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // m_motorSettingDisplay
            // 
            this.m_motorSettingDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_motorSettingDisplay.BackColor = System.Drawing.SystemColors.Control;
            this.m_motorSettingDisplay.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_motorSettingDisplay.Location = new System.Drawing.Point(646, 0);
            this.m_motorSettingDisplay.Name = "m_motorSettingDisplay";
            this.m_motorSettingDisplay.Size = new System.Drawing.Size(149, 359);
            this.m_motorSettingDisplay.TabIndex = 60;
            // 
            // FormTrace
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(795, 421);
            this.Controls.Add(this.m_motorSettingDisplay);
            this.Controls.Add(this.showMarkersCheckBox);
            this.Controls.Add(this.DataLabel4);
            this.Controls.Add(this.DataLabel3);
            this.Controls.Add(this.m_LogButton);
            this.Controls.Add(this.m_LinButton);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.DataLabel2);
            this.Controls.Add(this.DataLabel1);
            this.Controls.Add(this.ShowDerivativeButton);
            this.Controls.Add(this.zgc);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormTrace";
            this.Text = "Trace";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
