/*
 * Binds one Servo to a panel of gauges, LEDs, text boxes, trace settings and motion buttons, and
 * opens a tuning window and trace windows on request. The servo raises RegisterUpdate for each
 * register it receives, and servo_RegisterUpdate moves that call onto the UI thread. It then
 * refreshes the matching widget, the property grid or the tuning bars. Status-bit updates also run
 * a two-stage trace state machine: button1_Click arms a trace, the trigger moves it to waiting for
 * the buffer, and new trace data opens a FormTrace. The tuning handlers preset the trace combo
 * boxes, arm a trace through button1_Click, and only then start the test motion. msgsReceived is
 * shared between the register handler and a one-second timer that drives the heartbeat LED.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ServoGUI.GUI;
using ServoGUI.SERVO;

namespace ServoGUI
{
	public partial class MotorControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Starts as Machine.Instance; TheMachine lets a caller swap it.
		/// </summary>
		private IMachine machine = Machine.Instance;
		private Servo m_Servo;
		private Bitmap hart;
		private Bitmap robot;
		/// <summary>
		/// Non-null only while a tuning window is open; tune_FormClosing resets it to null but
		/// leaves tc, so the handlers test both fields.
		/// </summary>
		private TuningForm tune;
		private TuningControl tc;
		/// <summary>
		/// Counts register updates handled on the UI thread; timer1_Tick reads it and then resets
		/// it to zero every interval.
		/// </summary>
		private int msgsReceived;
		/// <summary>
		/// Trace arming state: button1_Click sets this, and UpdateStatusBits clears it once the
		/// servo reports a trigger, setting WaitingForBufferFull instead.
		/// </summary>
		private bool WaitingForTrigger;
		private bool WaitingForBufferFull;
		/// <summary>
		/// Makes ReadFlashButton alternate between clearing and fetching the motor parameters on
		/// successive clicks.
		/// </summary>
		private bool flip;
		/// <summary>
		/// Numbers the trace windows ("Data Trace 1", "Data Trace 2", ...) and is incremented after
		/// each use.
		/// </summary>
		private int FormCounter = 1;

		public Servo Servo
		{
			get { return m_Servo; }
		}

		public IMachine TheMachine
		{
			get { return machine; }
			set { machine = value; }
		}

		/// <summary>
		/// The property grid edits servo.MotorParameters directly, so grid edits change the same
		/// object that register updates refresh.
		/// </summary>
		public MotorControl(Servo servo)
		{
			InitializeComponent();
			m_Servo = servo;
			m_Servo.ServoDiscoveredEventHandler += new EventHandler(ServoDiscoveredEventHandler);
			m_Servo.autoMessageUpdate += new Servo.AutoTuneMessageUpdate(m_Servo_autoMessageUpdate);
			propertyGrid1.SelectedObject = servo.MotorParameters;
			servo.RegisterUpdate += new Servo.RegisterUpdateEventhandler(servo_RegisterUpdate);
			// Bitmaps come from resources of the calling assembly. Any failure is swallowed and
			// leaves hart and robot null. The heartbeat flash intervals are set only if both
			// bitmaps load, because that assignment comes after them in the try block.
			try
			{
				Stream hartStream = Assembly.GetCallingAssembly().GetManifestResourceStream("ServoGUI.RESOURCES.Hart.bmp");
				hart = new Bitmap(hartStream);
				hart.MakeTransparent(Color.White);
				Stream robotStream = Assembly.GetCallingAssembly().GetManifestResourceStream("ServoGUI.RESOURCES.robot1.bmp");
				robot = new Bitmap(robotStream);
				robot.MakeTransparent(Color.White);
				heartbeat_led.flashIntervals = new int[] { 100, 250, 100, 750 };
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Copies a register's range, enable flag and best value onto a tuning track bar; the value
		/// becomes the best value.
		/// </summary>
		private void UpdateBar(PELVEBEX_TrackBar bar, int min, int max, int step, bool enable, int test, int best, int delta)
		{
			bar.Min = min;
			bar.Max = max;
			bar.Value = best;
			bar.EnableCheckBox = enable;
		}

		/// <summary>
		/// types[n] is paired with bars[n], so the two arrays must stay the same length and in the
		/// same order. Swapping two entries would load one parameter's limits into another's bar.
		/// </summary>
		private void UpdateAutoTuneWindow()
		{
			Servo.autoTuneRegisterType[] types = new Servo.autoTuneRegisterType[]
			{
				Servo.autoTuneRegisterType.AUTOTUNE_KP,
				Servo.autoTuneRegisterType.AUTOTUNE_KI,
				Servo.autoTuneRegisterType.AUTOTUNE_IL,
				Servo.autoTuneRegisterType.AUTOTUNE_KD,
				Servo.autoTuneRegisterType.AUTOTUNE_AFF,
				Servo.autoTuneRegisterType.AUTOTUNE_DFF,
				Servo.autoTuneRegisterType.AUTOTUNE_VFF,
				Servo.autoTuneRegisterType.AUTOTUNE_ALPHA,
				Servo.autoTuneRegisterType.AUTOTUNE_BETA,
				Servo.autoTuneRegisterType.AUTOTUNE_DUAL_IL,
				Servo.autoTuneRegisterType.AUTOTUNE_DUAL_KD,
				Servo.autoTuneRegisterType.AUTOTUNE_DUAL_KI,
				Servo.autoTuneRegisterType.AUTOTUNE_DUAL_KP,
				Servo.autoTuneRegisterType.AUTOTUNE_CURR_KP,
				Servo.autoTuneRegisterType.AUTOTUNE_CURR_KI,
				Servo.autoTuneRegisterType.AUTOTUNE_CURR_IL,
				Servo.autoTuneRegisterType.AUTOTUNE_CURR_KD
			};
			PELVEBEX_TrackBar[] bars = new PELVEBEX_TrackBar[]
			{
				tc.KpBar,
				tc.KiBar,
				tc.KilBar,
				tc.KdBar,
				tc.AffBar,
				tc.DffBar,
				tc.VffBar,
				tc.ObsAlphaBar,
				tc.ObsBetaBar,
				tc.DualKilBar,
				tc.DualKdBar,
				tc.DualKiBar,
				tc.DualKpBar,
				tc.CurrKpBar,
				tc.CurrKiBar,
				tc.CurrIlBar,
				tc.CurrKdBar
			};

			int min = 0;
			int max = 0;
			int step = 0;
			bool enabled = false;
			int test = 0;
			int best = 0;
			int delta = 0;
			for (int n = 0; n < types.Length; n++)
			{
				// GetVals fills min, max, enabled, test and best through ref. The same locals are
				// reused for every entry.
				m_Servo.MotorParameters.AutoTuneParams.GetVals(types[n], ref min, ref max, ref enabled, ref test, ref best);
				UpdateBar(bars[n], min, max, step, enabled, test, best, delta);
			}
		}

		private void servo_RegisterUpdate(Servo.regs registerNum)
		{
			// RegisterUpdate can be raised off the UI thread. The call is re-posted with
			// BeginInvoke and this invocation returns, so everything below runs only on the UI
			// thread.
			if (this.InvokeRequired)
			{
				try
				{
					this.BeginInvoke(new Servo.RegisterUpdateEventhandler(servo_RegisterUpdate), new object[] { registerNum });
				}
				catch (Exception ex)
				{
					Console.WriteLine(" error begin invoke {0}\n", ex.ToString());
				}
				return;
			}

			// Counted after marshalling, so every register the servo reports is counted once,
			// whichever thread raised it.
			msgsReceived++;

			switch (registerNum)
			{
				case Servo.regs.SWEEP_TESTFREQ:
				case Servo.regs.SWEEP_SAMPLE_FREQ:
				case Servo.regs.SWEEP_TORQUE:
				case Servo.regs.SWEEP_MAGNITUDE:
				case Servo.regs.SWEEP_PHASE:
					break;
				// Tuning widgets are touched only while both the form and its control exist;
				// otherwise these updates are dropped.
				case Servo.regs.TUNE_PARAMS:
					if (tune != null && tc != null)
						UpdateAutoTuneWindow();
					break;
				case Servo.regs.AUTOTUNE_ERR:
					if (tune != null && tc != null)
					{
						// Each autotune error report adds a TuneData snapshot of the servo,
						// redraws the graphs, and plots the best error against the last tested
						// value.
						tc.TuningData.Add(new TuneData(m_Servo));
						tc.UpdateGraphs();
						tc.AddErrorPointToGraph(m_Servo.AutoTuneBestError, m_Servo.MotorParameters.AutoTuneParams.LastTestVal);
					}
					break;
				case Servo.regs.PIDP:
					if (tune != null && tc != null)
						tc.KpBar.Value = (int)m_Servo.MotorParameters.PidP;
					break;
				case Servo.regs.PIDI:
					if (tune != null && tc != null)
						tc.KiBar.Value = (int)m_Servo.MotorParameters.PidI;
					break;
				case Servo.regs.PIDIL:
					if (tune != null && tc != null)
						tc.KilBar.Value = (int)m_Servo.MotorParameters.PidIL;
					break;
				case Servo.regs.PIDD:
					if (tune != null && tc != null)
						tc.KdBar.Value = (int)m_Servo.MotorParameters.PidD;
					break;
				case Servo.regs.VFF:
					if (tune != null && tc != null)
						tc.VffBar.Value = (int)m_Servo.MotorParameters.VelocityFeedForward;
					break;
				case Servo.regs.AFF:
					if (tune != null && tc != null)
						tc.AffBar.Value = (int)m_Servo.MotorParameters.AccelerationFeedForward;
					break;
				case Servo.regs.DFF:
					if (tune != null && tc != null)
						tc.DffBar.Value = (int)m_Servo.MotorParameters.DecelerationFeedForward;
					break;
				case Servo.regs.CURRENT_KI:
					if (tune != null && tc != null)
						tc.CurrKiBar.Value = (int)m_Servo.MotorParameters.CurrentLoopKi;
					break;
				case Servo.regs.CURRENT_KP:
					if (tune != null && tc != null)
						tc.CurrKpBar.Value = (int)m_Servo.MotorParameters.CurrentLoopKp;
					break;
				case Servo.regs.CURRENT_IL:
					if (tune != null && tc != null)
						tc.CurrIlBar.Value = (int)m_Servo.MotorParameters.CurrentLoopIntegralLimit;
					break;
				case Servo.regs.CURRENT_KD:
					if (tune != null && tc != null)
						tc.CurrKdBar.Value = (int)m_Servo.MotorParameters.CurrentLoopKd;
					break;
				case Servo.regs.DUAL_KI:
					if (tune != null && tc != null)
						tc.DualKiBar.Value = (int)m_Servo.MotorParameters.PositionLoopKi;
					break;
				case Servo.regs.DUAL_KP:
					if (tune != null && tc != null)
						tc.DualKpBar.Value = (int)m_Servo.MotorParameters.PositionLoopKp;
					break;
				case Servo.regs.DUAL_IL:
					if (tune != null && tc != null)
						tc.DualKilBar.Value = (int)m_Servo.MotorParameters.PositionLoopIntegralLimit;
					break;
				case Servo.regs.DUAL_KD:
					if (tune != null && tc != null)
						tc.DualKdBar.Value = (int)m_Servo.MotorParameters.PositionLoopKd;
					break;
				case Servo.regs.OBSERVER_ALPHA:
					if (tune != null && tc != null)
						tc.ObsAlphaBar.Value = (int)m_Servo.MotorParameters.ObserverAlpha;
					break;
				case Servo.regs.OBSERVER_BETA:
					if (tune != null && tc != null)
						tc.ObsBetaBar.Value = (int)m_Servo.MotorParameters.ObserverBeta;
					break;
				case Servo.regs.PIDP_RANGE:
				case Servo.regs.PIDI_RANGE:
				case Servo.regs.PIDIL_RANGE:
				case Servo.regs.PIDD_RANGE:
				case Servo.regs.VFF_RANGE:
				case Servo.regs.AFF_RANGE:
				case Servo.regs.AUTOTUNE_ENABLE_BITS:
					break;
				case Servo.regs.COMMAND:
				case Servo.regs.DATA_COMMAND:
				case Servo.regs.VELOCITY:
				case Servo.regs.ACCELERATION:
				case Servo.regs.JERK:
				case Servo.regs.FOLLOWING_ERR:
				case Servo.regs.SETTLE_TIME:
				case Servo.regs.SETTLE_WINDOW:
				case Servo.regs.MAXCURRENT:
				case Servo.regs.MAXDUTYCYCLE:
				case Servo.regs.ELECTRICAL_ANGLE:
				case Servo.regs.LED_MODE:
				case Servo.regs.MOTOR_TYPE:
				case Servo.regs.MOTOR_POLES:
				case Servo.regs.ENC_CTS_PER_REV:
				case Servo.regs.SERVO_MODE:
				case Servo.regs.HOMING_FLAG_OFFSET:
				case Servo.regs.HOMING_POSITION:
				case Servo.regs.HOMING_SPEED:
				case Servo.regs.HOMING_TIMEOUT:
				case Servo.regs.AUTOTUNE_STEPDIST:
				case Servo.regs.AUTOTUNE_STARTPOS:
				case Servo.regs.AUTOTUNE_STOPPOS:
				case Servo.regs.AUTOTUNE_CAPTURE_TIME:
				case Servo.regs.AUTOTUNE_MAX_FOL_ERR:
				case Servo.regs.ENC_CTS_PER_INCH:
				case Servo.regs.TRIGGER_TIME:
				case Servo.regs.MOTOR_ENCODER_PORT:
				case Servo.regs.LINEAR_ENCODER_PORT:
				case Servo.regs.COMMAND_ENCODER_PORT:
				case Servo.regs.HOMING_MAX_SEEK:
				case Servo.regs.TEST_1:
				case Servo.regs.TEST_2:
				case Servo.regs.TEST_3:
				case Servo.regs.TEST_4:
				case Servo.regs.TEST_5:
					// Plain configuration registers need no dedicated widget; refreshing the grid
					// re-reads every property of MotorParameters.
					propertyGrid1.Refresh();
					break;
				case Servo.regs.TRACEA_DATA:
				case Servo.regs.TRACEB_DATA:
				case Servo.regs.TRACEC_DATA:
				case Servo.regs.TRACED_DATA:
					// The bar follows the servo's upload percentage for any of the four trace
					// channels. button1_Click resets it to 0 when a new trace is armed.
					progressBar1.Value = (int)m_Servo.PercentTraceUploadComplete;
					break;
				case Servo.regs.ERROR:
					// The error text goes both to the status box and to the tuning window message
					// area. An empty message clears that area once the error is gone.
					if (m_Servo.HasError)
					{
						statusTextBox.BackColor = Color.LightCoral;
						statusTextBox.Text = m_Servo.ErrorString;
						m_Servo_autoMessageUpdate(m_Servo.ErrorString);
					}
					else
					{
						statusTextBox.BackColor = Color.Green;
						statusTextBox.Text = "No Errors";
						m_Servo_autoMessageUpdate("");
					}
					break;
				case Servo.regs.FIRMWARE_VERSION:
					titleLabel.Text = "Firmware: " + m_Servo.FWVersion;
					break;
				case Servo.regs.ACTUAL_POSITION:
					ActualPositionTextBox.Text = m_Servo.ActualPosition.ToString();
					break;
				case Servo.regs.MOTOR_POSITION:
					MotorPositionTextBox.Text = m_Servo.MotorPosition.ToString();
					break;
				case Servo.regs.COMMANDED_POSITION:
					CommandPositionTextBox.Text = m_Servo.CommandedPosition.ToString();
					break;
				case Servo.regs.STATUS_BITS:
					UpdateStatusBits();
					break;
				// Any register without a case throws here, so a new member of Servo.regs needs a
				// case (even an empty break) before the servo reports it.
				default:
					throw new Exception("The method or operation is not implemented.");
			}
		}

		/// <summary>
		/// Runs on every STATUS_BITS update. It sets each LED's Enabled from a servo flag and sets
		/// the gauges. Then it advances the trace state machine and recolors the servo on/off
		/// button.
		/// </summary>
		private void UpdateStatusBits()
		{
			posLimitLed.Enabled = m_Servo.PosLimit;
			negLimitLed.Enabled = m_Servo.NegLimit;
			homeLed.Enabled = m_Servo.Home;
			nearHomeLed.Enabled = m_Servo.NearHome;
			indexPulseLed.Enabled = m_Servo.IndexPulse;
			overCurrentLed.Enabled = m_Servo.OverCurrent;
			// The comparator LEDs sit next to the "Calibrated" and "Homed" labels and show
			// CalibrationComplete and HomeComplete.
			comparator1Led.Enabled = m_Servo.CalibrationComplete;
			comparator2Led.Enabled = m_Servo.HomeComplete;
			errorLed.Enabled = m_Servo.ErrorLed;
			servoLed.Enabled = m_Servo.ServoLed;
			cpuLed.Enabled = m_Servo.CpuLed;
			BufferFullLed.Enabled = m_Servo.IsTraceBufferFull;
			MotorCurrentGauge.Value = m_Servo.MotorCurrent;

			// Clamped to the gauge range before assignment. With the designer range of -200..200,
			// a tracking error of 350 shows as 200 and -500 shows as -200.
			float trackingError = m_Servo.TrackingError;
			if (trackingError > TrackingErrorGauge.MaxValue)
				trackingError = TrackingErrorGauge.MaxValue;
			if (trackingError < TrackingErrorGauge.MinValue)
				trackingError = TrackingErrorGauge.MinValue;
			try
			{
				TrackingErrorGauge.Value = trackingError;
			}
			catch (Exception)
			{
			}

			// While armed, the LED keeps flashing until the servo reports a trigger; then it turns
			// steady and the state moves to waiting for data. When not armed, the LED just mirrors
			// the trigger flag.
			if (WaitingForTrigger)
			{
				if (m_Servo.IsTraceTriggered)
				{
					WaitingForBufferFull = true;
					WaitingForTrigger = false;
					TriggeredLed.Flash = false;
					TriggeredLed.Enabled = true;
				}
			}
			else
			{
				TriggeredLed.Enabled = m_Servo.IsTraceTriggered;
			}

			// GotNewTraceData is cleared before reading, so one upload opens exactly one trace
			// window. The window is labelled with the data sources selected in the combo boxes at
			// this moment, not necessarily those used when arming.
			if (WaitingForBufferFull && m_Servo.GotNewTraceData)
			{
				m_Servo.GotNewTraceData = false;
				string servoName = m_Servo.Name;
				WaitingForBufferFull = false;
				double[] time, traceA, traceB, traceC, traceD;
				m_Servo.GetTraces(out time, out traceA, out traceB, out traceC, out traceD);
				FormTrace traceForm = new FormTrace(time, traceA, traceB, traceC, traceD,
					(Servo.DataSourceType)DataSourceAcomboBox.SelectedItem,
					(Servo.DataSourceType)DataSourceBcomboBox.SelectedItem,
					(Servo.DataSourceType)DataSourceCcomboBox.SelectedItem,
					(Servo.DataSourceType)DataSourceDcomboBox.SelectedItem,
					m_Servo, servoName);
				traceForm.Text = "Data Trace " + FormCounter++;
				traceForm.Show();
			}

			// The button color and text are driven by the servo's reported state rather than by
			// the check box's Checked value.
			if (m_Servo.MotorEnabled)
			{
				ServoOnOffCheckBox.BackColor = Color.Green;
				ServoOnOffCheckBox.Text = "Servo On";
			}
			else
			{
				ServoOnOffCheckBox.BackColor = Color.Red;
				ServoOnOffCheckBox.Text = "Servo Off";
			}
		}

		/// <summary>
		/// Forwards autotune messages, and the error text from servo_RegisterUpdate, to the tuning
		/// window when it is open; otherwise they are discarded.
		/// </summary>
		private void m_Servo_autoMessageUpdate(string msg)
		{
			if (tune != null)
				tune.TheTuningControl.Message(msg);
		}

		private void ServoDiscoveredEventHandler(object sender, EventArgs args)
		{
		}

		/// <summary>
		/// The Led's tickIndex picks how far the heart image is inset inside the 34-pixel LED. For
		/// example, inset 5 gives a 24x24 rectangle at (5,5), and inset 1 gives 32x32 at (1,1),
		/// which makes the heart appear to pulse. Any other index leaves a 40x40 rectangle at the
		/// origin.
		/// </summary>
		private void heartbeat_led_Paint(object sender, PaintEventArgs e)
		{
			Led led = sender as Led;
			Rectangle rect = new Rectangle(0, 0, 40, 40);
			int inset = 1;
			switch (led.tickIndex)
			{
				case 0:
					inset = 1;
					rect = new Rectangle(inset, inset, 34 - 2 * inset, 34 - 2 * inset);
					break;
				case 1:
					inset = 5;
					rect = new Rectangle(inset, inset, 34 - 2 * inset, 34 - 2 * inset);
					break;
				case 2:
					inset = 3;
					rect = new Rectangle(inset, inset, 34 - 2 * inset, 34 - 2 * inset);
					break;
				case 3:
					inset = 5;
					rect = new Rectangle(inset, inset, 34 - 2 * inset, 34 - 2 * inset);
					break;
			}
			e.Graphics.DrawImage(hart, rect);
		}

		/// <summary>
		/// Writes six selected indexes, one per line, to "&lt;servo name&gt;_gui.dat" in the
		/// current working directory. The order must match LoadTriggerSettings. I/O errors are
		/// ignored.
		/// </summary>
		private void SaveTriggerSettings()
		{
			try
			{
				StreamWriter writer = new StreamWriter(m_Servo.Name + "_gui.dat");
				writer.WriteLine(TriggerSourceComboBox.SelectedIndex);
				writer.WriteLine(SampleTimeComboBox.SelectedIndex);
				writer.WriteLine(DataSourceAcomboBox.SelectedIndex);
				writer.WriteLine(DataSourceBcomboBox.SelectedIndex);
				writer.WriteLine(DataSourceCcomboBox.SelectedIndex);
				writer.WriteLine(DataSourceDcomboBox.SelectedIndex);
				writer.Close();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Reads the six indexes back in the same order as SaveTriggerSettings. A missing file or
		/// an out-of-range index stops reading and leaves the rest of the combo boxes unchanged.
		/// Convert.ToInt16 turns a missing line (null) into 0.
		/// </summary>
		private void LoadTriggerSettings()
		{
			try
			{
				StreamReader reader = new StreamReader(m_Servo.Name + "_gui.dat");
				TriggerSourceComboBox.SelectedIndex = Convert.ToInt16(reader.ReadLine());
				SampleTimeComboBox.SelectedIndex = Convert.ToInt16(reader.ReadLine());
				DataSourceAcomboBox.SelectedIndex = Convert.ToInt16(reader.ReadLine());
				DataSourceBcomboBox.SelectedIndex = Convert.ToInt16(reader.ReadLine());
				DataSourceCcomboBox.SelectedIndex = Convert.ToInt16(reader.ReadLine());
				DataSourceDcomboBox.SelectedIndex = Convert.ToInt16(reader.ReadLine());
				reader.Close();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Arms a trace capture. It is called by the Setup Trigger button and also by the tuning
		/// handlers with null arguments, after they preset the combo boxes.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			progressBar1.Value = 0;
			SaveTriggerSettings();
			// SelectedItem holds enum values from MotorControl_Load, so the casts yield the enum's
			// numeric value. A data source of 0 is counted as unused.
			int trigger = (int)TriggerSourceComboBox.SelectedItem;
			int sourceA = (int)DataSourceAcomboBox.SelectedItem;
			int sourceB = (int)DataSourceBcomboBox.SelectedItem;
			int sourceC = (int)DataSourceCcomboBox.SelectedItem;
			int sourceD = (int)DataSourceDcomboBox.SelectedItem;
			// Counts the channels that are in use. For example, with sources A=3, B=0, C=5 and D=0
			// the servo expects 2 traces.
			m_Servo.NumTracesExpected = (sourceA == 0 ? 0 : 1) + (sourceB == 0 ? 0 : 1) + (sourceC == 0 ? 0 : 1) + (sourceD == 0 ? 0 : 1);
			// The combo index is zero-based, so the first entry sends a rate of 1, the fifth sends
			// 5, and so on.
			int sampleRate = SampleTimeComboBox.SelectedIndex + 1;
			// When all four sources are 0, the user is told and nothing is sent. The settings file
			// and NumTracesExpected have already been written by then.
			if (sourceA == 0 && sourceB == 0 && sourceC == 0 && sourceD == 0)
			{
				MessageBox.Show("Please select 1 or more trace variables!", "USER ERROR");
				return;
			}
			m_Servo.SetupTrace(trigger, sourceA, sourceB, sourceC, sourceD, sampleRate);
			// The state is reset after SetupTrace: a flashing LED, waiting for the trigger and not
			// for data, and any stale trace data flag cleared.
			TriggeredLed.Flash = true;
			TriggeredLed.Enabled = true;
			WaitingForTrigger = true;
			WaitingForBufferFull = false;
			m_Servo.GotNewTraceData = false;
		}

		private void button6_Click(object sender, EventArgs e)
		{
			m_Servo.MoveAbsoluteStart((double)numericUpDown2.Value);
		}

		/// <summary>
		/// Runs every 1000 ms. The heartbeat flashes if at least one register update arrived in the
		/// last second and goes still otherwise.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e)
		{
			if (msgsReceived > 0)
			{
				heartbeat_led.Flash = true;
				msgsReceived = 0;
			}
			else
			{
				heartbeat_led.Flash = false;
			}
		}

		/// <summary>
		/// Acts on the servo's current enabled state, not on the check box. When disabling, Stop is
		/// sent first and the UI thread sleeps 300 ms before the motor is turned off.
		/// </summary>
		private void checkBox1_CheckedChanged(object sender, EventArgs e)
		{
			if (m_Servo.MotorEnabled)
			{
				m_Servo.Stop();
				Thread.Sleep(300);
				m_Servo.MotorEnabled = false;
			}
			else
			{
				m_Servo.MotorEnabled = true;
			}
		}

		private void ReadFlashButton_Click(object sender, EventArgs e)
		{
			if (flip)
				m_Servo.ClearMotorParams();
			else
				m_Servo.GetMotorParams();
			flip = !flip;
		}

		private void WriteFlashButton_Click(object sender, EventArgs e)
		{
			m_Servo.SetMotorParams();
		}

		private void ResetButton_Click(object sender, EventArgs e)
		{
			m_Servo.Reset();
		}

		private void clearErrorButton_Click(object sender, EventArgs e)
		{
			m_Servo.ClearError();
		}

		private void MotorControl_Load(object sender, EventArgs e)
		{
			double baseRate = 10000d;
			List<string> sampleTimes = new List<string>();
			for (int n = 0; n < 255; n++)
			{
				double period = (n + 1f) / baseRate;
				double frequency = 1d / period;
				string frequencyText = string.Format("{0:0.##}", frequency);
				string durationText = string.Format("{0:0.##}", 1024d * (1d / frequency));
				sampleTimes.Add("Sample @" + frequencyText + " Hz (" + durationText + "sec)");
			}
			// The data sources must be bound before LoadTriggerSettings, or setting SelectedIndex
			// would fail and be swallowed.
			SampleTimeComboBox.DataSource = sampleTimes;
			TriggerSourceComboBox.DataSource = Enum.GetValues(typeof(Servo.TriggerType));
			DataSourceAcomboBox.DataSource = Enum.GetValues(typeof(Servo.DataSourceType));
			DataSourceBcomboBox.DataSource = Enum.GetValues(typeof(Servo.DataSourceType));
			DataSourceCcomboBox.DataSource = Enum.GetValues(typeof(Servo.DataSourceType));
			DataSourceDcomboBox.DataSource = Enum.GetValues(typeof(Servo.DataSourceType));
			LoadTriggerSettings();
		}

		private void MoveRelButton_Click(object sender, EventArgs e)
		{
			m_Servo.MoveRelativeStart((double)numericUpDown1.Value);
		}

		private void CycleButton_Click(object sender, EventArgs e)
		{
			m_Servo.Cycle((double)numericUpDown3.Value);
		}

		private void HomeAxisButton_Click(object sender, EventArgs e)
		{
			m_Servo.HomeAxis();
		}

		private void SetEncoderButton_Click(object sender, EventArgs e)
		{
			m_Servo.SetEncoder((double)numericUpDown4.Value);
		}

		private void StepMinusButton_Click(object sender, EventArgs e)
		{
			// Step- sends the negated spin-box value to the same call that Step+ uses.
			m_Servo.StepPosition((double)(-numericUpDown5.Value));
		}

		private void StepPlusButton_Click(object sender, EventArgs e)
		{
			m_Servo.StepPosition((double)numericUpDown5.Value);
		}

		/// <summary>
		/// Loads the bar with the servo's current parameter value and hooks it so any change is
		/// copied back into AutoTuneParams.
		/// </summary>
		private void AttachTuningBar(PELVEBEX_TrackBar bar, int setupValue)
		{
			bar.SetupValue = setupValue;
			bar.DataChanged += new EventHandler(Tuning_DataChanged);
		}

		/// <summary>
		/// Only one tuning window exists at a time; a second click brings it to the front. A new
		/// window gets fresh handlers on its control, and each bar is seeded from MotorParameters,
		/// truncated to int.
		/// </summary>
		private void AutoTuneButton_Click(object sender, EventArgs e)
		{
			if (tune != null)
			{
				tune.BringToFront();
				return;
			}
			tune = new TuningForm(m_Servo.Name);
			tune.FormClosing += new EventHandler(tune_FormClosing);
			tc = tune.TheTuningControl;
			tc.AutoTuneButtonPushed += new TuningControl.AutoTuneButtonDelegate(tc_AutoTuneButtonPushed);
			tc.StepResponseButtonPushed += new EventHandler(tc_StepResponseButtonPushed);
			tc.TrajectoryResponseButtonPushed += new EventHandler(tc_TrajectoryResponseButtonPushed);
			tc.OpenLoopTorqueButtonPushed += new TuningControl.OpenLoopTorqueButtonDelegate(tc_OpenLoopTorqueButtonPushed);
			tc.OpenLoopFreqButtonPushed += new TuningControl.OpenLoopFreqButtonDelegate(tc_OpenLoopFreqButtonPushed);
			tc.OpenLoopSweepFreqButtonPushed += new TuningControl.OpenLoopFreqButtonDelegate(tc_OpenLoopSweepFreqButtonPushed);

			AttachTuningBar(tc.KpBar, (int)m_Servo.MotorParameters.PidP);
			AttachTuningBar(tc.KiBar, (int)m_Servo.MotorParameters.PidI);
			AttachTuningBar(tc.KilBar, (int)m_Servo.MotorParameters.PidIL);
			AttachTuningBar(tc.KdBar, (int)m_Servo.MotorParameters.PidD);
			AttachTuningBar(tc.VffBar, (int)m_Servo.MotorParameters.VelocityFeedForward);
			AttachTuningBar(tc.AffBar, (int)m_Servo.MotorParameters.AccelerationFeedForward);
			AttachTuningBar(tc.DffBar, (int)m_Servo.MotorParameters.DecelerationFeedForward);
			AttachTuningBar(tc.DualKpBar, (int)m_Servo.MotorParameters.PositionLoopKp);
			AttachTuningBar(tc.DualKiBar, (int)m_Servo.MotorParameters.PositionLoopKi);
			AttachTuningBar(tc.DualKdBar, (int)m_Servo.MotorParameters.PositionLoopKd);
			AttachTuningBar(tc.DualKilBar, (int)m_Servo.MotorParameters.PositionLoopIntegralLimit);
			AttachTuningBar(tc.ObsAlphaBar, (int)m_Servo.MotorParameters.ObserverAlpha);
			AttachTuningBar(tc.ObsBetaBar, (int)m_Servo.MotorParameters.ObserverBeta);
			AttachTuningBar(tc.CurrKpBar, (int)m_Servo.MotorParameters.CurrentLoopKp);
			AttachTuningBar(tc.CurrKiBar, (int)m_Servo.MotorParameters.CurrentLoopKi);
			AttachTuningBar(tc.CurrIlBar, (int)m_Servo.MotorParameters.CurrentLoopIntegralLimit);
			AttachTuningBar(tc.CurrKdBar, (int)m_Servo.MotorParameters.CurrentLoopKd);
			tune.Show();
		}

		/// <summary>
		/// Sets the trigger and three data sources, leaves D as the user chose, enables the motor
		/// and arms the trace, and then starts the sweep. Arming comes before the sweep so the
		/// capture is set up before the servo starts the motion.
		/// </summary>
		private void tc_OpenLoopSweepFreqButtonPushed(int torque, int StartFrequency, int StopFrequency)
		{
			TriggerSourceComboBox.SelectedItem = Servo.TriggerType.OPEN_LOOP_START;
			DataSourceAcomboBox.SelectedItem = Servo.DataSourceType.LINEAR_ENCODER;
			DataSourceBcomboBox.SelectedItem = Servo.DataSourceType.TORQUE;
			DataSourceCcomboBox.SelectedItem = Servo.DataSourceType.MOTOR_ENCODER;
			m_Servo.MotorEnabled = true;
			button1_Click(this, null);
			m_Servo.OpenLoopSweepFreq(torque, StartFrequency, StopFrequency);
		}

		private void tune_FormClosing(object sender, EventArgs e)
		{
			tune = null;
		}

		/// <summary>
		/// Only the trigger is changed here; the data sources and sample time stay as the user left
		/// them.
		/// </summary>
		private void tc_OpenLoopFreqButtonPushed(int torque, int StartFrequency, int StopFrequency)
		{
			TriggerSourceComboBox.SelectedItem = Servo.TriggerType.OPEN_LOOP_START;
			m_Servo.MotorEnabled = true;
			button1_Click(this, null);
			m_Servo.OpenLoopFreq(torque, StartFrequency, StopFrequency);
		}

		private void tc_OpenLoopTorqueButtonPushed(int torque)
		{
			TriggerSourceComboBox.SelectedItem = Servo.TriggerType.OPEN_LOOP_START;
			m_Servo.MotorEnabled = true;
			button1_Click(this, null);
			m_Servo.OpenLoopStep(torque);
		}

		/// <summary>
		/// Sends the current parameters, then records command position, following error, linear
		/// encoder and torque. Sample index 0 becomes a rate of 1 in button1_Click, the 10000 Hz
		/// entry. The capture starts with a relative move of 10000.
		/// </summary>
		private void tc_TrajectoryResponseButtonPushed(object sender, EventArgs e)
		{
			m_Servo.SetMotorParams();
			TriggerSourceComboBox.SelectedItem = Servo.TriggerType.MOTION_START;
			DataSourceAcomboBox.SelectedItem = Servo.DataSourceType.COMMAND_POSITION;
			DataSourceBcomboBox.SelectedItem = Servo.DataSourceType.FOLLOWING_ERROR;
			DataSourceCcomboBox.SelectedItem = Servo.DataSourceType.LINEAR_ENCODER;
			DataSourceDcomboBox.SelectedItem = Servo.DataSourceType.TORQUE;
			SampleTimeComboBox.SelectedIndex = 0;
			m_Servo.MotorEnabled = true;
			button1_Click(this, null);
			m_Servo.MoveRelativeStart(10000d);
		}

		/// <summary>
		/// Sample index 5 becomes rate 6, about 1666.67 Hz (0.61 s window). The step target is
		/// absolute: the current actual position plus 10000.
		/// </summary>
		private void tc_StepResponseButtonPushed(object sender, EventArgs e)
		{
			m_Servo.SetMotorParams();
			TriggerSourceComboBox.SelectedItem = Servo.TriggerType.MOTION_START;
			DataSourceAcomboBox.SelectedItem = Servo.DataSourceType.COMMAND_POSITION;
			DataSourceBcomboBox.SelectedItem = Servo.DataSourceType.LINEAR_ENCODER;
			SampleTimeComboBox.SelectedIndex = 5;
			m_Servo.MotorEnabled = true;
			button1_Click(this, null);
			m_Servo.StepPosition(m_Servo.ActualPosition + 10000d);
		}

		/// <summary>
		/// A state of 0 only disables the motor. Any other state copies every bar into
		/// AutoTuneParams and sends them before starting the autotune.
		/// </summary>
		private void tc_AutoTuneButtonPushed(int state, int count)
		{
			if (state == 0)
			{
				m_Servo.MotorEnabled = false;
				return;
			}
			UpdateServoTuningParameters();
			m_Servo.SetTuningParams();
			m_Servo.AutoTune(state, count);
		}

		/// <summary>
		/// The bar's current value is passed for both of the last two arguments, so the test value
		/// and the best value start out equal.
		/// </summary>
		private void StoreTuningBar(Servo.autoTuneRegisterType type, PELVEBEX_TrackBar bar)
		{
			m_Servo.MotorParameters.AutoTuneParams.SetVals(type, bar.Min, bar.Max, bar.EnableCheckBox, bar.Value, bar.Value);
		}

		private void UpdateServoTuningParameters()
		{
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_KP, tc.KpBar);
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_KI, tc.KiBar);
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_IL, tc.KilBar);
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_KD, tc.KdBar);
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_DUAL_KP, tc.DualKpBar);
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_DUAL_KI, tc.DualKiBar);
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_DUAL_IL, tc.DualKilBar);
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_DUAL_KD, tc.DualKdBar);
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_VFF, tc.VffBar);
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_AFF, tc.AffBar);
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_DFF, tc.DffBar);
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_ALPHA, tc.ObsAlphaBar);
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_BETA, tc.ObsBetaBar);
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_CURR_KP, tc.CurrKpBar);
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_CURR_KI, tc.CurrKiBar);
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_CURR_IL, tc.CurrIlBar);
			StoreTuningBar(Servo.autoTuneRegisterType.AUTOTUNE_CURR_KD, tc.CurrKdBar);
			propertyGrid1.Refresh();
		}

		/// <summary>
		/// Track bar changes may be raised off the UI thread. They are re-posted with BeginInvoke
		/// so the bars and the property grid are read on the UI thread.
		/// </summary>
		private void Tuning_DataChanged(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(Tuning_DataChanged), new object[] { sender, e });
				return;
			}
			UpdateServoTuningParameters();
		}

		private void CalibrateAxisButton_Click(object sender, EventArgs e)
		{
			m_Servo.CalibrateAxis();
		}

		private void numericUpDown2_ValueChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Stores settings to flash, blocks the UI thread for one second, and then resets the
		/// microcontroller, so the reset follows the save command.
		/// </summary>
		private void button1_Click_1(object sender, EventArgs e)
		{
			m_Servo.SaveSettingsToFlash();
			Thread.Sleep(1000);
			m_Servo.Reset();
		}

		private void btnStop_Click(object sender, EventArgs e)
		{
			m_Servo.Stop();
		}

		private void m_CommandModeButton_Click(object sender, EventArgs e)
		{
			m_Servo.GotoCommandMode();
		}

		private void m_FollowModeButton_Click(object sender, EventArgs e)
		{
			m_Servo.GotoFollowMode();
		}

		private void label1_Click(object sender, EventArgs e)
		{
		}
	}
}
