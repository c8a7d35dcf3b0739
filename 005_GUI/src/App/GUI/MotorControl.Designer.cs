using System;
using System.Text;
using System.Windows.Forms;
using System.Threading;

namespace ServoGUI
{
	public partial class MotorControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private Led homeLed;
		private Led negLimitLed;
		private Led indexPulseLed;
		private Led posLimitLed;
		private Led errorLed;
		private Led servoLed;
		private Led cpuLed;
		private Led heartbeat_led;
		private Led nearHomeLed;
		private System.Windows.Forms.TextBox ActualPositionTextBox;
		private System.Windows.Forms.TextBox CommandPositionTextBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button SetupTriggerButton;
		private System.Windows.Forms.ComboBox DataSourceAcomboBox;
		private System.Windows.Forms.ComboBox DataSourceBcomboBox;
		private System.Windows.Forms.ComboBox TriggerSourceComboBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private Led TriggeredLed;
		private System.Windows.Forms.ComboBox SampleTimeComboBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private Widgets.AquaGauge TrackingErrorGauge;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button WriteFlashButton;
		private System.Windows.Forms.Button ReadFlashButton;
		private System.Windows.Forms.PropertyGrid propertyGrid1;
		private System.Windows.Forms.Label titleLabel;
		private Widgets.AquaGauge MotorCurrentGauge;
		private System.Windows.Forms.Button HomeAxisButton;
		private System.Windows.Forms.Button AutoTuneButton;
		private System.Windows.Forms.RichTextBox statusTextBox;
		private System.Windows.Forms.Button MoveRelButton;
		private System.Windows.Forms.Button ResetButton;
		private System.Windows.Forms.Button MoveAbsButton;
		private System.Windows.Forms.Button CycleButton;
		private System.Windows.Forms.NumericUpDown numericUpDown1;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.CheckBox ServoOnOffCheckBox;
		private System.Windows.Forms.Button clearErrorButton;
		private Led BufferFullLed;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Button SetEncoderButton;
		private System.Windows.Forms.Button StepPlusButton;
		private System.Windows.Forms.Button StepMinusButton;
		private System.Windows.Forms.Button CalibrateAxisButton;
		private System.Windows.Forms.NumericUpDown numericUpDown2;
		private System.Windows.Forms.NumericUpDown numericUpDown3;
		private System.Windows.Forms.NumericUpDown numericUpDown4;
		private System.Windows.Forms.NumericUpDown numericUpDown5;
		private System.Windows.Forms.Button SaveFlashButton;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label17;
		private Led comparator2Led;
		private Led comparator1Led;
		private Led overCurrentLed;
		private System.Windows.Forms.TextBox MotorPositionTextBox;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Button btnStop;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.ComboBox DataSourceCcomboBox;
		private System.Windows.Forms.ComboBox DataSourceDcomboBox;
		private System.Windows.Forms.Button m_FollowModeButton;
		private System.Windows.Forms.Button m_CommandModeButton;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ActualPositionTextBox = new System.Windows.Forms.TextBox();
			this.CommandPositionTextBox = new System.Windows.Forms.TextBox();
			this.SampleTimeComboBox = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.DataSourceAcomboBox = new System.Windows.Forms.ComboBox();
			this.DataSourceBcomboBox = new System.Windows.Forms.ComboBox();
			this.TriggerSourceComboBox = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.SetupTriggerButton = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_FollowModeButton = new System.Windows.Forms.Button();
			this.m_CommandModeButton = new System.Windows.Forms.Button();
			this.SaveFlashButton = new System.Windows.Forms.Button();
			this.CalibrateAxisButton = new System.Windows.Forms.Button();
			this.ResetButton = new System.Windows.Forms.Button();
			this.HomeAxisButton = new System.Windows.Forms.Button();
			this.AutoTuneButton = new System.Windows.Forms.Button();
			this.WriteFlashButton = new System.Windows.Forms.Button();
			this.ReadFlashButton = new System.Windows.Forms.Button();
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.titleLabel = new System.Windows.Forms.Label();
			this.statusTextBox = new System.Windows.Forms.RichTextBox();
			this.MoveRelButton = new System.Windows.Forms.Button();
			this.MoveAbsButton = new System.Windows.Forms.Button();
			this.CycleButton = new System.Windows.Forms.Button();
			this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.MotorCurrentGauge = new Widgets.AquaGauge();
			this.TrackingErrorGauge = new Widgets.AquaGauge();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.ServoOnOffCheckBox = new System.Windows.Forms.CheckBox();
			this.TriggeredLed = new Led();
			this.nearHomeLed = new Led();
			this.heartbeat_led = new Led();
			this.cpuLed = new Led();
			this.servoLed = new Led();
			this.errorLed = new Led();
			this.posLimitLed = new Led();
			this.indexPulseLed = new Led();
			this.negLimitLed = new Led();
			this.homeLed = new Led();
			this.clearErrorButton = new System.Windows.Forms.Button();
			this.BufferFullLed = new Led();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.SetEncoderButton = new System.Windows.Forms.Button();
			this.StepPlusButton = new System.Windows.Forms.Button();
			this.StepMinusButton = new System.Windows.Forms.Button();
			this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDown3 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDown4 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDown5 = new System.Windows.Forms.NumericUpDown();
			this.label13 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.comparator2Led = new Led();
			this.comparator1Led = new Led();
			this.overCurrentLed = new Led();
			this.MotorPositionTextBox = new System.Windows.Forms.TextBox();
			this.label18 = new System.Windows.Forms.Label();
			this.btnStop = new System.Windows.Forms.Button();
			this.label19 = new System.Windows.Forms.Label();
			this.label20 = new System.Windows.Forms.Label();
			this.DataSourceCcomboBox = new System.Windows.Forms.ComboBox();
			this.DataSourceDcomboBox = new System.Windows.Forms.ComboBox();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown5)).BeginInit();
			this.SuspendLayout();
			// 
			// ActualPositionTextBox
			// 
			this.ActualPositionTextBox.Location = new System.Drawing.Point(9, 224);
			this.ActualPositionTextBox.Name = "ActualPositionTextBox";
			this.ActualPositionTextBox.Size = new System.Drawing.Size(88, 20);
			this.ActualPositionTextBox.TabIndex = 11;
			this.ActualPositionTextBox.Text = "0";
			this.ActualPositionTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// CommandPositionTextBox
			// 
			this.CommandPositionTextBox.Location = new System.Drawing.Point(8, 263);
			this.CommandPositionTextBox.Name = "CommandPositionTextBox";
			this.CommandPositionTextBox.Size = new System.Drawing.Size(88, 20);
			this.CommandPositionTextBox.TabIndex = 12;
			this.CommandPositionTextBox.Text = "0";
			this.CommandPositionTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// SampleTimeComboBox
			// 
			this.SampleTimeComboBox.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.SampleTimeComboBox.FormattingEnabled = true;
			this.SampleTimeComboBox.Location = new System.Drawing.Point(266, 451);
			this.SampleTimeComboBox.Name = "SampleTimeComboBox";
			this.SampleTimeComboBox.Size = new System.Drawing.Size(160, 21);
			this.SampleTimeComboBox.TabIndex = 9;
			// 
			// label4
			// 
			this.label4.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(220, 455);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(42, 13);
			this.label4.TabIndex = 8;
			this.label4.Text = "Sample";
			// 
			// DataSourceAcomboBox
			// 
			this.DataSourceAcomboBox.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.DataSourceAcomboBox.FormattingEnabled = true;
			this.DataSourceAcomboBox.Location = new System.Drawing.Point(452, 426);
			this.DataSourceAcomboBox.Name = "DataSourceAcomboBox";
			this.DataSourceAcomboBox.Size = new System.Drawing.Size(160, 21);
			this.DataSourceAcomboBox.TabIndex = 7;
			// 
			// DataSourceBcomboBox
			// 
			this.DataSourceBcomboBox.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.DataSourceBcomboBox.FormattingEnabled = true;
			this.DataSourceBcomboBox.Location = new System.Drawing.Point(452, 451);
			this.DataSourceBcomboBox.Name = "DataSourceBcomboBox";
			this.DataSourceBcomboBox.Size = new System.Drawing.Size(160, 21);
			this.DataSourceBcomboBox.TabIndex = 6;
			// 
			// TriggerSourceComboBox
			// 
			this.TriggerSourceComboBox.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.TriggerSourceComboBox.FormattingEnabled = true;
			this.TriggerSourceComboBox.Location = new System.Drawing.Point(266, 426);
			this.TriggerSourceComboBox.Name = "TriggerSourceComboBox";
			this.TriggerSourceComboBox.Size = new System.Drawing.Size(160, 21);
			this.TriggerSourceComboBox.TabIndex = 5;
			// 
			// label3
			// 
			this.label3.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(432, 455);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(14, 13);
			this.label3.TabIndex = 4;
			this.label3.Text = "B";
			// 
			// label2
			// 
			this.label2.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(432, 433);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(14, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "A";
			// 
			// label1
			// 
			this.label1.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(220, 434);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Trigger";
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// SetupTriggerButton
			// 
			this.SetupTriggerButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.SetupTriggerButton.Location = new System.Drawing.Point(804, 427);
			this.SetupTriggerButton.Name = "SetupTriggerButton";
			this.SetupTriggerButton.Size = new System.Drawing.Size(89, 32);
			this.SetupTriggerButton.TabIndex = 1;
			this.SetupTriggerButton.Text = "Setup Trigger";
			this.SetupTriggerButton.UseVisualStyleBackColor = true;
			this.SetupTriggerButton.Click += new System.EventHandler(this.button1_Click);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(37, 122);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(61, 13);
			this.label5.TabIndex = 14;
			this.label5.Text = "Near Home";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(37, 57);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(68, 13);
			this.label6.TabIndex = 15;
			this.label6.Text = "Positive Limit";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(37, 76);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(74, 13);
			this.label7.TabIndex = 16;
			this.label7.Text = "Negative Limit";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(30, 33);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(56, 13);
			this.label8.TabIndex = 17;
			this.label8.Text = "CPU  LED";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(30, 17);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(59, 13);
			this.label9.TabIndex = 18;
			this.label9.Text = "Servo LED";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(30, 2);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(53, 13);
			this.label10.TabIndex = 19;
			this.label10.Text = "Error LED";
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(37, 99);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(35, 13);
			this.label11.TabIndex = 20;
			this.label11.Text = "Home";
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(37, 145);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(62, 13);
			this.label12.TabIndex = 21;
			this.label12.Text = "Index Pulse";
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(11, 208);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(77, 13);
			this.label14.TabIndex = 23;
			this.label14.Text = "Actual Position";
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(5, 247);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(106, 13);
			this.label15.TabIndex = 24;
			this.label15.Text = "Commanded Position";
			// 
			// panel1
			// 
			this.panel1.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.m_FollowModeButton);
			this.panel1.Controls.Add(this.m_CommandModeButton);
			this.panel1.Controls.Add(this.SaveFlashButton);
			this.panel1.Controls.Add(this.CalibrateAxisButton);
			this.panel1.Controls.Add(this.ResetButton);
			this.panel1.Controls.Add(this.HomeAxisButton);
			this.panel1.Controls.Add(this.AutoTuneButton);
			this.panel1.Controls.Add(this.WriteFlashButton);
			this.panel1.Controls.Add(this.ReadFlashButton);
			this.panel1.Controls.Add(this.propertyGrid1);
			this.panel1.Location = new System.Drawing.Point(252, 76);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(649, 348);
			this.panel1.TabIndex = 27;
			// 
			// m_FollowModeButton
			// 
			this.m_FollowModeButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.m_FollowModeButton.Location = new System.Drawing.Point(594, 314);
			this.m_FollowModeButton.Name = "m_FollowModeButton";
			this.m_FollowModeButton.Size = new System.Drawing.Size(46, 22);
			this.m_FollowModeButton.TabIndex = 37;
			this.m_FollowModeButton.Text = "Follow";
			this.m_FollowModeButton.UseVisualStyleBackColor = true;
			this.m_FollowModeButton.Click += new System.EventHandler(m_FollowModeButton_Click);
			// 
			// m_CommandModeButton
			// 
			this.m_CommandModeButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.m_CommandModeButton.Location = new System.Drawing.Point(524, 314);
			this.m_CommandModeButton.Name = "m_CommandModeButton";
			this.m_CommandModeButton.Size = new System.Drawing.Size(64, 22);
			this.m_CommandModeButton.TabIndex = 36;
			this.m_CommandModeButton.Text = "Command";
			this.m_CommandModeButton.UseVisualStyleBackColor = true;
			this.m_CommandModeButton.Click += new System.EventHandler(m_CommandModeButton_Click);
			// 
			// SaveFlashButton
			// 
			this.SaveFlashButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.SaveFlashButton.Location = new System.Drawing.Point(151, 313);
			this.SaveFlashButton.Name = "SaveFlashButton";
			this.SaveFlashButton.Size = new System.Drawing.Size(118, 22);
			this.SaveFlashButton.TabIndex = 35;
			this.SaveFlashButton.Text = "Store and Reset uC";
			this.SaveFlashButton.UseVisualStyleBackColor = true;
			this.SaveFlashButton.Click += new System.EventHandler(this.button1_Click_1);
			// 
			// CalibrateAxisButton
			// 
			this.CalibrateAxisButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.CalibrateAxisButton.Location = new System.Drawing.Point(398, 313);
			this.CalibrateAxisButton.Name = "CalibrateAxisButton";
			this.CalibrateAxisButton.Size = new System.Drawing.Size(56, 22);
			this.CalibrateAxisButton.TabIndex = 34;
			this.CalibrateAxisButton.Text = "Calibrate";
			this.CalibrateAxisButton.UseVisualStyleBackColor = true;
			this.CalibrateAxisButton.Click += new System.EventHandler(this.CalibrateAxisButton_Click);
			// 
			// ResetButton
			// 
			this.ResetButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.ResetButton.Location = new System.Drawing.Point(275, 313);
			this.ResetButton.Name = "ResetButton";
			this.ResetButton.Size = new System.Drawing.Size(68, 22);
			this.ResetButton.TabIndex = 33;
			this.ResetButton.Text = "Reset uC";
			this.ResetButton.UseVisualStyleBackColor = true;
			this.ResetButton.Click += new System.EventHandler(this.ResetButton_Click);
			// 
			// HomeAxisButton
			// 
			this.HomeAxisButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.HomeAxisButton.Location = new System.Drawing.Point(349, 313);
			this.HomeAxisButton.Name = "HomeAxisButton";
			this.HomeAxisButton.Size = new System.Drawing.Size(43, 22);
			this.HomeAxisButton.TabIndex = 31;
			this.HomeAxisButton.Text = "Home";
			this.HomeAxisButton.UseVisualStyleBackColor = true;
			this.HomeAxisButton.Click += new System.EventHandler(this.HomeAxisButton_Click);
			// 
			// AutoTuneButton
			// 
			this.AutoTuneButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.AutoTuneButton.Location = new System.Drawing.Point(460, 313);
			this.AutoTuneButton.Name = "AutoTuneButton";
			this.AutoTuneButton.Size = new System.Drawing.Size(41, 22);
			this.AutoTuneButton.TabIndex = 32;
			this.AutoTuneButton.Text = "Auto";
			this.AutoTuneButton.UseVisualStyleBackColor = true;
			this.AutoTuneButton.Click += new System.EventHandler(this.AutoTuneButton_Click);
			// 
			// WriteFlashButton
			// 
			this.WriteFlashButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.WriteFlashButton.Location = new System.Drawing.Point(78, 313);
			this.WriteFlashButton.Name = "WriteFlashButton";
			this.WriteFlashButton.Size = new System.Drawing.Size(67, 22);
			this.WriteFlashButton.TabIndex = 30;
			this.WriteFlashButton.Text = "Write Data";
			this.WriteFlashButton.UseVisualStyleBackColor = true;
			this.WriteFlashButton.Click += new System.EventHandler(this.WriteFlashButton_Click);
			// 
			// ReadFlashButton
			// 
			this.ReadFlashButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.ReadFlashButton.Location = new System.Drawing.Point(3, 313);
			this.ReadFlashButton.Name = "ReadFlashButton";
			this.ReadFlashButton.Size = new System.Drawing.Size(69, 22);
			this.ReadFlashButton.TabIndex = 29;
			this.ReadFlashButton.Text = "Read Data";
			this.ReadFlashButton.UseVisualStyleBackColor = true;
			this.ReadFlashButton.Click += new System.EventHandler(this.ReadFlashButton_Click);
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.Anchor = (System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
									| System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right));
			this.propertyGrid1.Location = new System.Drawing.Point(3, 3);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(645, 305);
			this.propertyGrid1.TabIndex = 0;
			this.propertyGrid1.ToolbarVisible = false;
			// 
			// titleLabel
			// 
			this.titleLabel.BackColor = System.Drawing.SystemColors.Control;
			this.titleLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.titleLabel.Location = new System.Drawing.Point(252, 5);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(148, 19);
			this.titleLabel.TabIndex = 28;
			this.titleLabel.Text = "Version";
			// 
			// statusTextBox
			// 
			this.statusTextBox.Anchor = (System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
									| System.Windows.Forms.AnchorStyles.Right));
			this.statusTextBox.BackColor = System.Drawing.Color.Gray;
			this.statusTextBox.Font = new System.Drawing.Font("Arial Black", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.statusTextBox.Location = new System.Drawing.Point(518, 5);
			this.statusTextBox.Name = "statusTextBox";
			this.statusTextBox.Size = new System.Drawing.Size(383, 65);
			this.statusTextBox.TabIndex = 33;
			this.statusTextBox.Text = "Not Attached";
			// 
			// MoveRelButton
			// 
			this.MoveRelButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.MoveRelButton.Location = new System.Drawing.Point(7, 428);
			this.MoveRelButton.Name = "MoveRelButton";
			this.MoveRelButton.Size = new System.Drawing.Size(89, 22);
			this.MoveRelButton.TabIndex = 34;
			this.MoveRelButton.Text = "Move Relative";
			this.MoveRelButton.UseVisualStyleBackColor = true;
			this.MoveRelButton.Click += new System.EventHandler(this.MoveRelButton_Click);
			// 
			// MoveAbsButton
			// 
			this.MoveAbsButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.MoveAbsButton.Location = new System.Drawing.Point(7, 450);
			this.MoveAbsButton.Name = "MoveAbsButton";
			this.MoveAbsButton.Size = new System.Drawing.Size(89, 22);
			this.MoveAbsButton.TabIndex = 35;
			this.MoveAbsButton.Text = "Move Absolute";
			this.MoveAbsButton.UseVisualStyleBackColor = true;
			this.MoveAbsButton.Click += new System.EventHandler(this.button6_Click);
			// 
			// CycleButton
			// 
			this.CycleButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.CycleButton.Location = new System.Drawing.Point(7, 406);
			this.CycleButton.Name = "CycleButton";
			this.CycleButton.Size = new System.Drawing.Size(89, 22);
			this.CycleButton.TabIndex = 36;
			this.CycleButton.Text = "Cycle +/-";
			this.CycleButton.UseVisualStyleBackColor = true;
			this.CycleButton.Click += new System.EventHandler(this.CycleButton_Click);
			// 
			// numericUpDown1
			// 
			this.numericUpDown1.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.numericUpDown1.Location = new System.Drawing.Point(100, 429);
			this.numericUpDown1.Maximum = new decimal(new int[] {
									1000000000,
									0,
									0,
									0});
			this.numericUpDown1.Minimum = new decimal(new int[] {
									1000000000,
									0,
									0,
									-2147483648});
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new System.Drawing.Size(114, 20);
			this.numericUpDown1.TabIndex = 37;
			this.numericUpDown1.Value = new decimal(new int[] {
									10000,
									0,
									0,
									0});
			// 
			// MotorCurrentGauge
			// 
			this.MotorCurrentGauge.BackColor = System.Drawing.Color.Transparent;
			this.MotorCurrentGauge.DialColor = System.Drawing.Color.Lavender;
			this.MotorCurrentGauge.DialText = "Motor Current";
			this.MotorCurrentGauge.Glossiness = 11.36364F;
			this.MotorCurrentGauge.Location = new System.Drawing.Point(110, 184);
			this.MotorCurrentGauge.MaxValue = 4F;
			this.MotorCurrentGauge.MinValue = 0F;
			this.MotorCurrentGauge.Name = "MotorCurrentGauge";
			this.MotorCurrentGauge.RecommendedValue = 0F;
			this.MotorCurrentGauge.Size = new System.Drawing.Size(136, 136);
			this.MotorCurrentGauge.TabIndex = 29;
			this.MotorCurrentGauge.ThresholdPercent = 50F;
			this.MotorCurrentGauge.Value = 0F;
			// 
			// TrackingErrorGauge
			// 
			this.TrackingErrorGauge.BackColor = System.Drawing.Color.Transparent;
			this.TrackingErrorGauge.DialColor = System.Drawing.Color.Lavender;
			this.TrackingErrorGauge.DialText = "Tracking Error";
			this.TrackingErrorGauge.Glossiness = 11.36364F;
			this.TrackingErrorGauge.Location = new System.Drawing.Point(110, 55);
			this.TrackingErrorGauge.MaxValue = 200F;
			this.TrackingErrorGauge.MinValue = -200F;
			this.TrackingErrorGauge.Name = "TrackingErrorGauge";
			this.TrackingErrorGauge.RecommendedValue = 0F;
			this.TrackingErrorGauge.Size = new System.Drawing.Size(136, 136);
			this.TrackingErrorGauge.TabIndex = 26;
			this.TrackingErrorGauge.ThresholdPercent = 30F;
			this.TrackingErrorGauge.Value = 0F;
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// ServoOnOffCheckBox
			// 
			this.ServoOnOffCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
			this.ServoOnOffCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ServoOnOffCheckBox.Location = new System.Drawing.Point(252, 33);
			this.ServoOnOffCheckBox.Name = "ServoOnOffCheckBox";
			this.ServoOnOffCheckBox.Size = new System.Drawing.Size(112, 37);
			this.ServoOnOffCheckBox.TabIndex = 42;
			this.ServoOnOffCheckBox.Text = "Servo Off";
			this.ServoOnOffCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.ServoOnOffCheckBox.UseVisualStyleBackColor = true;
			this.ServoOnOffCheckBox.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// TriggeredLed
			// 
			this.TriggeredLed.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.TriggeredLed.BackColor = System.Drawing.Color.Transparent;
			this.TriggeredLed.ColorOff = System.Drawing.SystemColors.Control;
			this.TriggeredLed.ColorOn = System.Drawing.Color.DeepSkyBlue;
			this.TriggeredLed.Location = new System.Drawing.Point(899, 425);
			this.TriggeredLed.Name = "TriggeredLed";
			this.TriggeredLed.Size = new System.Drawing.Size(21, 21);
			this.TriggeredLed.TabIndex = 14;
			// 
			// nearHomeLed
			// 
			this.nearHomeLed.BackColor = System.Drawing.Color.Transparent;
			this.nearHomeLed.ColorOff = System.Drawing.SystemColors.Control;
			this.nearHomeLed.ColorOn = System.Drawing.Color.Red;
			this.nearHomeLed.Location = new System.Drawing.Point(14, 122);
			this.nearHomeLed.Name = "nearHomeLed";
			this.nearHomeLed.Size = new System.Drawing.Size(17, 17);
			this.nearHomeLed.TabIndex = 10;
			// 
			// heartbeat_led
			// 
			this.heartbeat_led.BackColor = System.Drawing.Color.Transparent;
			this.heartbeat_led.ColorOff = System.Drawing.SystemColors.Control;
			this.heartbeat_led.ColorOn = System.Drawing.Color.Red;
			this.heartbeat_led.Location = new System.Drawing.Point(3, 171);
			this.heartbeat_led.Name = "heartbeat_led";
			this.heartbeat_led.Size = new System.Drawing.Size(34, 34);
			this.heartbeat_led.TabIndex = 9;
			this.heartbeat_led.Paint += new System.Windows.Forms.PaintEventHandler(this.heartbeat_led_Paint);
			// 
			// cpuLed
			// 
			this.cpuLed.BackColor = System.Drawing.Color.Transparent;
			this.cpuLed.ColorOff = System.Drawing.SystemColors.Control;
			this.cpuLed.ColorOn = System.Drawing.Color.ForestGreen;
			this.cpuLed.Location = new System.Drawing.Point(14, 33);
			this.cpuLed.Name = "cpuLed";
			this.cpuLed.Size = new System.Drawing.Size(10, 10);
			this.cpuLed.TabIndex = 8;
			// 
			// servoLed
			// 
			this.servoLed.BackColor = System.Drawing.Color.Transparent;
			this.servoLed.ColorOff = System.Drawing.SystemColors.Control;
			this.servoLed.ColorOn = System.Drawing.Color.RoyalBlue;
			this.servoLed.Location = new System.Drawing.Point(14, 17);
			this.servoLed.Name = "servoLed";
			this.servoLed.Size = new System.Drawing.Size(10, 10);
			this.servoLed.TabIndex = 7;
			// 
			// errorLed
			// 
			this.errorLed.BackColor = System.Drawing.Color.Transparent;
			this.errorLed.ColorOff = System.Drawing.SystemColors.Control;
			this.errorLed.ColorOn = System.Drawing.Color.Red;
			this.errorLed.FlashIntervals = "100 300 100 700";
			this.errorLed.Location = new System.Drawing.Point(14, 2);
			this.errorLed.Name = "errorLed";
			this.errorLed.Size = new System.Drawing.Size(10, 10);
			this.errorLed.TabIndex = 6;
			// 
			// posLimitLed
			// 
			this.posLimitLed.BackColor = System.Drawing.Color.Transparent;
			this.posLimitLed.ColorOff = System.Drawing.SystemColors.Control;
			this.posLimitLed.ColorOn = System.Drawing.Color.Red;
			this.posLimitLed.Location = new System.Drawing.Point(14, 53);
			this.posLimitLed.Name = "posLimitLed";
			this.posLimitLed.Size = new System.Drawing.Size(17, 17);
			this.posLimitLed.TabIndex = 5;
			// 
			// indexPulseLed
			// 
			this.indexPulseLed.BackColor = System.Drawing.Color.Transparent;
			this.indexPulseLed.ColorOff = System.Drawing.SystemColors.Control;
			this.indexPulseLed.ColorOn = System.Drawing.Color.Red;
			this.indexPulseLed.Location = new System.Drawing.Point(14, 145);
			this.indexPulseLed.Name = "indexPulseLed";
			this.indexPulseLed.Size = new System.Drawing.Size(17, 17);
			this.indexPulseLed.TabIndex = 4;
			// 
			// negLimitLed
			// 
			this.negLimitLed.BackColor = System.Drawing.Color.Transparent;
			this.negLimitLed.ColorOff = System.Drawing.SystemColors.Control;
			this.negLimitLed.ColorOn = System.Drawing.Color.Red;
			this.negLimitLed.Location = new System.Drawing.Point(14, 76);
			this.negLimitLed.Name = "negLimitLed";
			this.negLimitLed.Size = new System.Drawing.Size(17, 17);
			this.negLimitLed.TabIndex = 3;
			// 
			// homeLed
			// 
			this.homeLed.BackColor = System.Drawing.Color.Transparent;
			this.homeLed.ColorOff = System.Drawing.SystemColors.Control;
			this.homeLed.ColorOn = System.Drawing.Color.Red;
			this.homeLed.Location = new System.Drawing.Point(14, 99);
			this.homeLed.Name = "homeLed";
			this.homeLed.Size = new System.Drawing.Size(17, 17);
			this.homeLed.TabIndex = 2;
			// 
			// clearErrorButton
			// 
			this.clearErrorButton.Location = new System.Drawing.Point(447, 45);
			this.clearErrorButton.Name = "clearErrorButton";
			this.clearErrorButton.Size = new System.Drawing.Size(65, 25);
			this.clearErrorButton.TabIndex = 34;
			this.clearErrorButton.Text = "Clear Error";
			this.clearErrorButton.UseVisualStyleBackColor = true;
			this.clearErrorButton.Click += new System.EventHandler(this.clearErrorButton_Click);
			// 
			// BufferFullLed
			// 
			this.BufferFullLed.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.BufferFullLed.BackColor = System.Drawing.Color.Transparent;
			this.BufferFullLed.ColorOff = System.Drawing.SystemColors.Control;
			this.BufferFullLed.ColorOn = System.Drawing.Color.ForestGreen;
			this.BufferFullLed.Location = new System.Drawing.Point(899, 450);
			this.BufferFullLed.Name = "BufferFullLed";
			this.BufferFullLed.Size = new System.Drawing.Size(21, 21);
			this.BufferFullLed.TabIndex = 43;
			// 
			// progressBar1
			// 
			this.progressBar1.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.progressBar1.Location = new System.Drawing.Point(804, 458);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(89, 11);
			this.progressBar1.TabIndex = 44;
			// 
			// SetEncoderButton
			// 
			this.SetEncoderButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.SetEncoderButton.Location = new System.Drawing.Point(8, 384);
			this.SetEncoderButton.Name = "SetEncoderButton";
			this.SetEncoderButton.Size = new System.Drawing.Size(89, 22);
			this.SetEncoderButton.TabIndex = 45;
			this.SetEncoderButton.Text = "Set Encoder";
			this.SetEncoderButton.UseVisualStyleBackColor = true;
			this.SetEncoderButton.Click += new System.EventHandler(this.SetEncoderButton_Click);
			// 
			// StepPlusButton
			// 
			this.StepPlusButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.StepPlusButton.Location = new System.Drawing.Point(9, 359);
			this.StepPlusButton.Name = "StepPlusButton";
			this.StepPlusButton.Size = new System.Drawing.Size(46, 22);
			this.StepPlusButton.TabIndex = 46;
			this.StepPlusButton.Text = "Step+";
			this.StepPlusButton.UseVisualStyleBackColor = true;
			this.StepPlusButton.Click += new System.EventHandler(this.StepPlusButton_Click);
			// 
			// StepMinusButton
			// 
			this.StepMinusButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.StepMinusButton.Location = new System.Drawing.Point(9, 339);
			this.StepMinusButton.Name = "StepMinusButton";
			this.StepMinusButton.Size = new System.Drawing.Size(46, 22);
			this.StepMinusButton.TabIndex = 47;
			this.StepMinusButton.Text = "Step-";
			this.StepMinusButton.UseVisualStyleBackColor = true;
			this.StepMinusButton.Click += new System.EventHandler(this.StepMinusButton_Click);
			// 
			// numericUpDown2
			// 
			this.numericUpDown2.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.numericUpDown2.Location = new System.Drawing.Point(100, 451);
			this.numericUpDown2.Maximum = new decimal(new int[] {
									1000000000,
									0,
									0,
									0});
			this.numericUpDown2.Minimum = new decimal(new int[] {
									1000000000,
									0,
									0,
									-2147483648});
			this.numericUpDown2.Name = "numericUpDown2";
			this.numericUpDown2.Size = new System.Drawing.Size(114, 20);
			this.numericUpDown2.TabIndex = 48;
			this.numericUpDown2.ValueChanged += new System.EventHandler(this.numericUpDown2_ValueChanged);
			// 
			// numericUpDown3
			// 
			this.numericUpDown3.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.numericUpDown3.Location = new System.Drawing.Point(100, 407);
			this.numericUpDown3.Maximum = new decimal(new int[] {
									1000000000,
									0,
									0,
									0});
			this.numericUpDown3.Minimum = new decimal(new int[] {
									1000000000,
									0,
									0,
									-2147483648});
			this.numericUpDown3.Name = "numericUpDown3";
			this.numericUpDown3.Size = new System.Drawing.Size(114, 20);
			this.numericUpDown3.TabIndex = 49;
			this.numericUpDown3.Value = new decimal(new int[] {
									100000,
									0,
									0,
									0});
			// 
			// numericUpDown4
			// 
			this.numericUpDown4.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.numericUpDown4.Location = new System.Drawing.Point(100, 385);
			this.numericUpDown4.Maximum = new decimal(new int[] {
									1000000000,
									0,
									0,
									0});
			this.numericUpDown4.Minimum = new decimal(new int[] {
									1000000000,
									0,
									0,
									-2147483648});
			this.numericUpDown4.Name = "numericUpDown4";
			this.numericUpDown4.Size = new System.Drawing.Size(114, 20);
			this.numericUpDown4.TabIndex = 50;
			// 
			// numericUpDown5
			// 
			this.numericUpDown5.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.numericUpDown5.Location = new System.Drawing.Point(61, 350);
			this.numericUpDown5.Maximum = new decimal(new int[] {
									1000000000,
									0,
									0,
									0});
			this.numericUpDown5.Minimum = new decimal(new int[] {
									1000000000,
									0,
									0,
									-2147483648});
			this.numericUpDown5.Name = "numericUpDown5";
			this.numericUpDown5.Size = new System.Drawing.Size(50, 20);
			this.numericUpDown5.TabIndex = 51;
			this.numericUpDown5.Value = new decimal(new int[] {
									1000,
									0,
									0,
									0});
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(107, 2);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(67, 13);
			this.label13.TabIndex = 57;
			this.label13.Text = "Over Current";
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(107, 17);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(54, 13);
			this.label16.TabIndex = 56;
			this.label16.Text = "Calibrated";
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(107, 33);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(41, 13);
			this.label17.TabIndex = 55;
			this.label17.Text = "Homed";
			// 
			// comparator2Led
			// 
			this.comparator2Led.BackColor = System.Drawing.Color.Transparent;
			this.comparator2Led.ColorOff = System.Drawing.SystemColors.Control;
			this.comparator2Led.ColorOn = System.Drawing.Color.Lime;
			this.comparator2Led.Location = new System.Drawing.Point(91, 33);
			this.comparator2Led.Name = "comparator2Led";
			this.comparator2Led.Size = new System.Drawing.Size(10, 10);
			this.comparator2Led.TabIndex = 54;
			// 
			// comparator1Led
			// 
			this.comparator1Led.BackColor = System.Drawing.Color.Transparent;
			this.comparator1Led.ColorOff = System.Drawing.SystemColors.Control;
			this.comparator1Led.ColorOn = System.Drawing.Color.Lime;
			this.comparator1Led.Location = new System.Drawing.Point(91, 17);
			this.comparator1Led.Name = "comparator1Led";
			this.comparator1Led.Size = new System.Drawing.Size(10, 10);
			this.comparator1Led.TabIndex = 53;
			// 
			// overCurrentLed
			// 
			this.overCurrentLed.BackColor = System.Drawing.Color.Transparent;
			this.overCurrentLed.ColorOff = System.Drawing.SystemColors.Control;
			this.overCurrentLed.ColorOn = System.Drawing.Color.Lime;
			this.overCurrentLed.FlashIntervals = "100 300 100 700";
			this.overCurrentLed.Location = new System.Drawing.Point(91, 2);
			this.overCurrentLed.Name = "overCurrentLed";
			this.overCurrentLed.Size = new System.Drawing.Size(10, 10);
			this.overCurrentLed.TabIndex = 52;
			// 
			// MotorPositionTextBox
			// 
			this.MotorPositionTextBox.Location = new System.Drawing.Point(7, 318);
			this.MotorPositionTextBox.Name = "MotorPositionTextBox";
			this.MotorPositionTextBox.Size = new System.Drawing.Size(88, 20);
			this.MotorPositionTextBox.TabIndex = 58;
			this.MotorPositionTextBox.Text = "0";
			this.MotorPositionTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(12, 302);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(74, 13);
			this.label18.TabIndex = 59;
			this.label18.Text = "Motor Position";
			// 
			// btnStop
			// 
			this.btnStop.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.btnStop.BackColor = System.Drawing.Color.Maroon;
			this.btnStop.ForeColor = System.Drawing.SystemColors.ButtonFace;
			this.btnStop.Location = new System.Drawing.Point(117, 339);
			this.btnStop.Name = "btnStop";
			this.btnStop.Size = new System.Drawing.Size(97, 34);
			this.btnStop.TabIndex = 61;
			this.btnStop.Text = "STOP";
			this.btnStop.UseVisualStyleBackColor = false;
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			// 
			// label19
			// 
			this.label19.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(618, 431);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(14, 13);
			this.label19.TabIndex = 62;
			this.label19.Text = "C";
			// 
			// label20
			// 
			this.label20.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.label20.AutoSize = true;
			this.label20.Location = new System.Drawing.Point(618, 458);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(15, 13);
			this.label20.TabIndex = 63;
			this.label20.Text = "D";
			// 
			// DataSourceCcomboBox
			// 
			this.DataSourceCcomboBox.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.DataSourceCcomboBox.FormattingEnabled = true;
			this.DataSourceCcomboBox.Location = new System.Drawing.Point(638, 426);
			this.DataSourceCcomboBox.Name = "DataSourceCcomboBox";
			this.DataSourceCcomboBox.Size = new System.Drawing.Size(160, 21);
			this.DataSourceCcomboBox.TabIndex = 64;
			// 
			// DataSourceDcomboBox
			// 
			this.DataSourceDcomboBox.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.DataSourceDcomboBox.FormattingEnabled = true;
			this.DataSourceDcomboBox.Location = new System.Drawing.Point(638, 453);
			this.DataSourceDcomboBox.Name = "DataSourceDcomboBox";
			this.DataSourceDcomboBox.Size = new System.Drawing.Size(160, 21);
			this.DataSourceDcomboBox.TabIndex = 65;
			// 
			// MotorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.Controls.Add(this.DataSourceDcomboBox);
			this.Controls.Add(this.DataSourceCcomboBox);
			this.Controls.Add(this.label20);
			this.Controls.Add(this.label19);
			this.Controls.Add(this.btnStop);
			this.Controls.Add(this.label18);
			this.Controls.Add(this.MotorPositionTextBox);
			this.Controls.Add(this.label13);
			this.Controls.Add(this.label16);
			this.Controls.Add(this.label17);
			this.Controls.Add(this.comparator2Led);
			this.Controls.Add(this.comparator1Led);
			this.Controls.Add(this.overCurrentLed);
			this.Controls.Add(this.numericUpDown5);
			this.Controls.Add(this.numericUpDown4);
			this.Controls.Add(this.numericUpDown3);
			this.Controls.Add(this.numericUpDown2);
			this.Controls.Add(this.StepMinusButton);
			this.Controls.Add(this.StepPlusButton);
			this.Controls.Add(this.SetEncoderButton);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.BufferFullLed);
			this.Controls.Add(this.clearErrorButton);
			this.Controls.Add(this.ServoOnOffCheckBox);
			this.Controls.Add(this.numericUpDown1);
			this.Controls.Add(this.statusTextBox);
			this.Controls.Add(this.MotorCurrentGauge);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.CycleButton);
			this.Controls.Add(this.MoveAbsButton);
			this.Controls.Add(this.MoveRelButton);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.TriggeredLed);
			this.Controls.Add(this.TrackingErrorGauge);
			this.Controls.Add(this.SampleTimeComboBox);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label15);
			this.Controls.Add(this.DataSourceAcomboBox);
			this.Controls.Add(this.label14);
			this.Controls.Add(this.DataSourceBcomboBox);
			this.Controls.Add(this.TriggerSourceComboBox);
			this.Controls.Add(this.label12);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.SetupTriggerButton);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.CommandPositionTextBox);
			this.Controls.Add(this.ActualPositionTextBox);
			this.Controls.Add(this.nearHomeLed);
			this.Controls.Add(this.heartbeat_led);
			this.Controls.Add(this.cpuLed);
			this.Controls.Add(this.servoLed);
			this.Controls.Add(this.errorLed);
			this.Controls.Add(this.posLimitLed);
			this.Controls.Add(this.indexPulseLed);
			this.Controls.Add(this.negLimitLed);
			this.Controls.Add(this.homeLed);
			this.MinimumSize = new System.Drawing.Size(922, 480);
			this.Name = "MotorControl";
			this.Size = new System.Drawing.Size(918, 476);
			this.Load += new System.EventHandler(this.MotorControl_Load);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown5)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
