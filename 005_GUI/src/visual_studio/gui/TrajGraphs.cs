/*
 * Shows a chosen motion file as ZedGraph plots in four tabs: position, velocity, acceleration and
 * an X-Y plot. A file picked in a dialog goes to ParseMotionFile, which reads a row count and then
 * tab-separated rows into the X, Y, dwell and laser arrays. It copies the dwell and laser values
 * into fixed-size buffers and calls setZGraph. Next and Previous step a numeric counter between
 * two dots in the current file name and reparse the neighbouring file if it exists. Tab changes
 * and the two checkboxes redraw only the selected tab through setZGraph, using the arrays from the
 * last parse.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using ZedGraph;
using System.Text.RegularExpressions; 
using System.IO;
using CommonCS;
using Microsoft.Win32; 
namespace ServoGUI.GUI {
	public class TrajGraphs : UserControl {
		/// <summary>
		/// Capacity of the dwells and minorDwells buffers; a file whose count line gives more rows
		/// than this makes the Array.Copy in ParseMotionFile throw.
		/// </summary>
		const int bufferSize = 4000000; // notice this is used for both minorDwells and Dwells.
		private MotionControlSettings settings;
		/// <summary>
		/// Row count from the last parsed file's first line; setZGraph passes it to every graph
		/// call as the number of entries to use.
		/// </summary>
		private uint dwellnum;
        
        /// <summary>
        /// Set by the load button and OpenFile but not by Next or Previous, so it keeps the name of
        /// the file opened from the dialog.
        /// </summary>
        string strFilePath = ""; // cache name to refresh later!
        /// <summary>
        /// Path of the file being stepped through; Next and Previous rewrite it even when the
        /// stepped-to file does not exist.
        /// </summary>
        string motionPath = ""; // cache name to refresh later!
        /// <summary>
        /// True only when the first row read after the count line has "MinorDwell" in its fourth
        /// column; setZGraph uses it to choose the major/minor graph.
        /// </summary>
        bool bMotionFileLoaded = false;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button PrevButton; 
		private System.Windows.Forms.Button NextButton;
		private System.Windows.Forms.Button BtnLoadMotionData; 
		private System.Windows.Forms.CheckBox chxShowXY;
		private System.Windows.Forms.CheckBox chxShowMarkers;

		private System.Windows.Forms.TabControl tabControl; 

		private System.Windows.Forms.TabPage tabPosition;


		private ZedGraph.ZedGraphControl zgPosition;
		private System.Windows.Forms.TabPage tabVelocity;

		private ZedGraph.ZedGraphControl zgVelocity;
		private System.Windows.Forms.TabPage tabAcc;

		private ZedGraph.ZedGraphControl zgAcc;
		private System.Windows.Forms.TabPage tabXYPlot;
		private ZedGraph.ZedGraphControl zedGraphXYPlot;
		/// <summary>
		/// Tab index saved on each tab change and restored after a parse before redrawing.
		/// </summary>
		int prevtabselected; 
		/// <summary>
		/// Fixed-size copy of Dwells handed to the graphs; entries past the current dwellnum keep
		/// values from earlier, longer files.
		/// </summary>
		private uint[] dwells;
		private int[] Xsteps;
		private int[] Ysteps;
		/// <summary>
		/// Dwells, Xsteps, Ysteps and Laser are resized to the row count on every parse;
		/// Array.Resize keeps existing elements, so any slot the file does not write keeps an
		/// earlier value unless cleared.
		/// </summary>
		private uint[] Dwells;
		/// <summary>
		/// Receives the Laser column, which GenerateGraphMajorMinor gets as its minor-dwell input.
		/// </summary>
		private uint[] minorDwells;
		private uint[] Laser;
		
		public TrajGraphs(MotionControlSettings settings_) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			settings = settings_;
			dwells = new uint[bufferSize];
			minorDwells = new uint[bufferSize];
			// Wheel events over the tab control and over this control are marked handled in the
			// two handlers below.
			tabControl.MouseWheel += new MouseEventHandler(tabControl_MouseWheel);
			this.MouseWheel += new MouseEventHandler(form_MouseWheel);
		}
		
		private void form_MouseWheel(object sender, MouseEventArgs e) {
			// WinForms delivers wheel events as HandledMouseEventArgs, so the cast holds; setting
			// Handled keeps the message from being passed on to the parent.
			HandledMouseEventArgs h = (HandledMouseEventArgs)e;
			// this only serves to catch mouse wheel
			h.Handled = true;
		}
		
		private void tabControl_MouseWheel(object sender, MouseEventArgs e)
		{
			HandledMouseEventArgs h = (HandledMouseEventArgs)e;
			// this only serves to catch mouse wheel
			h.Handled = true;
		}

		private void BtnLoadMotionData_Click(object sender, System.EventArgs e)
		{
            // The dialog starts in the TempDirectory setting; both navigation buttons are enabled
            // only after a file parses without throwing.
            strFilePath = Properties.Settings.Default.TempDirectory;
            if (OpenFile(strFilePath)) {
                NextButton.Enabled = true;
                PrevButton.Enabled = true;
            }

		}
	    private bool OpenFile(string strDirectory) 
        {
            // set default directory to the directory we're operating in...

            FileDialog fileDialog = new OpenFileDialog();

            fileDialog.InitialDirectory = strDirectory;

            fileDialog.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";

            // FilterIndex is 1-based, so 2 preselects the All files entry.
            fileDialog.FilterIndex = 2;

            fileDialog.RestoreDirectory = true;

            if (fileDialog.ShowDialog() == DialogResult.OK) {
                // Any exception from parsing, such as a count line that is not a number, is shown
                // in a message box and OpenFile returns false.
                try {
                    // This reads the dialog's CheckFileExists option, which OpenFileDialog sets to
                    // true by default.
                    if (fileDialog.CheckFileExists) {
                        strFilePath = fileDialog.FileName;
                        //store the current path...
                        motionPath = strFilePath;
                        
                        ParseMotionFile(strFilePath);
                        return true;
                    }
                } catch (Exception ex) {
                    MessageBox.Show("Error: Could not read file from disk. Original error: " + ex.Message);
                }
            }
            return false;
        }
        private void NextButton_Click(object sender, System.EventArgs e)
		{
			tabControl.Focus();
            // Next stays disabled unless the stepped-to file exists; Previous keeps its state, so
            // after a miss it can still step back.
            NextButton.Enabled = false; 
            string motionDir = Properties.Settings.Default.MotionDirectory;
            // Paths outside the MotionDirectory setting search for the counter's dot from index
            // 19, and paths inside it from the directory length plus 11, so dots in the leading
            // part are passed over.
            if (!motionPath.Contains(motionDir))
            {

                // The counter sits between the first dot found and the next one: for a path ending
                // in run.7.txt, countStr is "7" and the new path ends in run.8.txt. Anything after
                // the second dot is replaced by .txt, and a counter that is not an integer makes
                // Convert.ToInt32 throw.
                int firstDot = motionPath.IndexOf('.', 19);
                if (firstDot < 1)
                    return;
                int nextDot = motionPath.IndexOf('.', firstDot + 1);
                if (nextDot < firstDot)
                    return;
                string temp1 = motionPath.Substring(0, firstDot);
                string countStr = motionPath.Substring(firstDot + 1, nextDot - (firstDot + 1));
                Int32 count = Convert.ToInt32(countStr);
                count++;
                motionPath = temp1 + "." + count + ".txt"; 
                // motionPath is already rewritten here, so if run.8.txt is missing, a later
                // Previous computes run.7.txt again and reloads it.
                if (File.Exists(motionPath))
                {
                    ParseMotionFile(motionPath);
                    NextButton.Enabled = true;
                    PrevButton.Enabled = true;
                    return;
                }
            }
            else {
                int firstDot = motionPath.IndexOf('.', motionDir.Length + 11);
                if (firstDot < 0)
                    return;
                // motionDir is reused to hold the path up to the counter's dot.
                motionDir = motionPath.Substring(0, firstDot);
                int nextDot = motionPath.IndexOf('.', firstDot + 1);
                if (nextDot < 0)
                    return;
                string countStr = motionPath.Substring(firstDot + 1, nextDot - (firstDot + 1));
                Int32 count = Convert.ToInt32(countStr);
                count++;
                motionPath = motionDir + "." + count + ".txt";
                if (File.Exists(motionPath))
                {
                    ParseMotionFile(motionPath);
                    NextButton.Enabled = true;
                    PrevButton.Enabled = true;
                }
            }
        }

		private void PrevButton_Click(object sender, System.EventArgs e)
		{
			tabControl.Focus();
            // Mirrors NextButton_Click with the counter decremented; from run.0.txt it looks for
            // run.-1.txt.
            PrevButton.Enabled = false; 
            string motionDir = Properties.Settings.Default.MotionDirectory;
            if (!motionPath.Contains(motionDir))
            {
                int firstDot = motionPath.IndexOf('.', 19);
                if (firstDot < 1)
                    return;
                int nextDot = motionPath.IndexOf('.', firstDot + 1);
                if (nextDot < firstDot)
                    return;
                string temp1 = motionPath.Substring(0, firstDot);
                string countStr = motionPath.Substring(firstDot + 1, nextDot - (firstDot + 1));
                Int32 count = Convert.ToInt32(countStr);
                count--;
                motionPath = temp1 + "." + count + ".txt";
                if (File.Exists(motionPath))
                {
                    ParseMotionFile(motionPath);
                    NextButton.Enabled = true;
                    PrevButton.Enabled = true;
                    return;
                }
            }else {

                int firstDot = motionPath.IndexOf('.', motionDir.Length + 11);
                if (firstDot < 0)
                    return;
                motionDir = motionPath.Substring(0, firstDot);
                int nextDot = motionPath.IndexOf('.', firstDot + 1);
                if (nextDot < 0)
                    return;
                string countStr = motionPath.Substring(firstDot + 1, nextDot - (firstDot + 1));
                Int32 count = Convert.ToInt32(countStr);
                count--;
                motionPath = motionDir + "." + count + ".txt";
                if (File.Exists(motionPath))
                {
                    ParseMotionFile(motionPath);
                    PrevButton.Enabled = true;
                    NextButton.Enabled = true;
                }
            }
		}
        

		private void ParseMotionFile(string strPath)
		{
			cu.log("ServoGUI", " Motion File " + strPath);
			StreamReader readStream = null; // declare outside of brackets to do our own cleanup.
			bMotionFileLoaded = false; 
			readStream = new StreamReader (strPath);
			// using disposes the reader even when a parse or copy step throws; the exception still
			// reaches the caller.
			using(readStream)
			{
				string strnum = readStream.ReadLine();
				// The first line is the row count; the loop then reads at most that many further
				// lines.
				int num = Convert.ToInt32(strnum);
				dwellnum = (uint)num;

				// first resize our arrays as needed...
				if ( Xsteps == null) {
					Xsteps = new int[num];
				} else {
					Array.Resize<int>(ref Xsteps, num);
				}
				if ( Ysteps == null) {
					Ysteps = new int[num];
				} else {
					Array.Resize<int>(ref Ysteps, num);
				}
				if ( Dwells == null) {
					Dwells = new uint[num];
				} else {
					Array.Resize<uint>(ref Dwells, num);
				}
				if ( Laser == null) {
					Laser = new uint[num];
				} else {
					Array.Resize<uint>(ref Laser, num);
				}
				// Only Xsteps and Ysteps are zeroed; Dwells and Laser keep any values at indexes
				// the file does not fill.
				Array.Clear(Xsteps, 0, num); Array.Clear(Ysteps, 0, num);	// the last step is not in the file: not one of the file before

				/* read all of our data... */
				int skipped = 0;
				for (int line = 0; line < num; line++) 
				{
					string strline = readStream.ReadLine(); 
					// A file shorter than its count stops early; the remaining slots keep their
					// earlier values.
					if (strline == null)
						break;
					// next parse things one at at time, this could probably be changed, but we accept that right now...
					int firstTab = strline.IndexOf('\t');
					int secondTab = strline.IndexOf('\t', firstTab + 1);
					int ThirdTab = strline.IndexOf('\t', secondTab + 1);
					int fourthTab = strline.IndexOf('\t', ThirdTab + 1); // note we don't use this,yet but we may in the future
					int fifthTab = strline.IndexOf('\t', fourthTab + 1); // note we don't use this... just to show we end up with six tabs/values
					// The substring runs from after the third tab up to and including the fourth,
					// so it holds the fourth column plus its tab.
					string str = strline.Substring(ThirdTab + 1, fourthTab - ThirdTab);
					if (str.Contains("MinorDwell") && line == 0) {
						bMotionFileLoaded = true;
					}
					// Rows with no tab, or with a tab at index 0, add to skipped, so later rows
					// shift down one slot.
					if (firstTab > 0 && line >= 1)
					{
					    secondTab = strline.IndexOf('\t', firstTab + 1);
					    ThirdTab = strline.IndexOf('\t', secondTab + 1);
					    fourthTab = strline.IndexOf('\t', ThirdTab + 1); // note we don't use this,yet but we may in the future
						fifthTab = strline.IndexOf('\t', fourthTab + 1); // note we don't use this,yet but we may in the future.
						// Each field substring keeps its trailing tab, which the regex strip
						// removes.
						string dwellstr = strline.Substring(secondTab + 1, ThirdTab - secondTab);
						try {
							// Only digits, dots and minus signs survive, so "12ms" becomes "12". A
							// value that still fails to convert, including a negative or
							// fractional one for the unsigned arrays, is written to the console,
							// and that slot keeps its previous value.
							dwellstr = Regex.Replace(dwellstr, "[^0-9.-]", "");
							Dwells[line-skipped] = Convert.ToUInt32(dwellstr);
						} catch {
							Console.Write("{0} dwell {1}\n", line, dwellstr);
						}
						string Xstr = strline.Substring(0, firstTab);
						try {
							Xstr = Regex.Replace(Xstr, "[^0-9.-]", "");
							Xsteps[line-skipped] = Convert.ToInt32(Xstr);
						} catch {
							Console.Write("{0} X {1}\n", line, Xstr);
						}
						string Ystr = strline.Substring(firstTab + 1, secondTab - firstTab);
						try {
							Ystr = Regex.Replace(Ystr, "[^0-9.-]", "");
							Ysteps[line-skipped] = Convert.ToInt32(Ystr);
						} catch {
							Console.Write("{0} Y {1}\n", line, Ystr);
						}
						string Lstr = strline.Substring(ThirdTab + 1, fourthTab - ThirdTab);
						try {
							Lstr = Regex.Replace(Lstr, "[^0-9.-]", "");
							Laser[line-skipped] = Convert.ToUInt32(Lstr);
						} catch {
							Console.Write("{0} L {1}\n", line, Lstr);
						}


						// all ok, read this line...
					} else {
						skipped++;
					}
				} // end reading...

				/* all done reading, we can copy the values off... */
				if (Dwells != null)
				{
					// If this changes the selection, tabControl_Selected also redraws before the
					// call below.
					tabControl.SelectedIndex = prevtabselected;
					dwellnum = (uint)num;
					// Only the first num entries of the fixed buffers are overwritten.
					Array.Copy(Dwells,dwells, num);
					Array.Copy(Laser,minorDwells, num);
					setZGraph(strPath);
				}
			} // using
			
		} // parse moiton file

		private void tabControl_Selected(object sender, System.Windows.Forms.TabControlEventArgs e)
		{
			// Passes strFilePath, which Next and Previous leave at the dialog's file, whereas the
			// checkbox handlers pass motionPath.
			prevtabselected = tabControl.SelectedIndex;
			setZGraph(strFilePath);
		}

        private void chxShowMarkers_CheckedChanged(object sender, System.EventArgs e)
        {
            setZGraph(motionPath);
        }

        private void chxShowXY_CheckedChanged(object sender, System.EventArgs e)
        {
            setZGraph(motionPath);
        }
        private void setZGraph(string strPath) 
		{
			ZGraph zgraph = null; 
			// Indexes 0 to 3 match the order in which InitializeComponent adds the tab pages; no
			// other index draws anything.
			if (tabControl.SelectedIndex == 0) {
				// position
				zgraph = new ZGraph(zgPosition,"Position",Color.Blue, chxShowMarkers.Checked, strPath);
			} 
			if (tabControl.SelectedIndex == 1)  // velocity
			{
				zgraph = new ZGraph(zgVelocity, "Velocity",Color.Blue, chxShowMarkers.Checked, strPath);
			} 
			if (tabControl.SelectedIndex == 2) // acceleration
			{
				zgraph = new ZGraph(zgAcc, "Acceleration",Color.Blue, chxShowMarkers.Checked, strPath);
			} 
			if (tabControl.SelectedIndex == 3) // normal plot X-Y
			{
				zgraph = new ZGraph(zedGraphXYPlot, "XY Plot", Color.Blue, chxShowMarkers.Checked, strPath);
			} 
			if (zgraph != null)
			{
				// On the three time-based tabs, Show X and Y takes precedence; otherwise the
				// major/minor form is used only when the header marked MinorDwell.
				if (tabControl.SelectedIndex != 3)
				{
					// Before the first file loads Xsteps is null, so a graph object is built but
					// nothing is generated.
					if (Xsteps != null && Xsteps != null && chxShowXY.Checked)
					{
						zgraph.GenerateTrajGraph(Xsteps, Ysteps, dwells, dwellnum);
					}
					else if (Xsteps != null && Xsteps != null && !chxShowXY.Checked)
					{
						if ( minorDwells != null &&  bMotionFileLoaded) {
							zgraph.GenerateGraphMajorMinor(Xsteps, Ysteps, dwells, minorDwells, dwellnum);
						}
						else
						{
							zgraph.GenerateGraph(Xsteps, Ysteps, dwells, dwellnum);
						}
					}
				} else {
                    // The X-Y tab ignores Show X and Y and draws from the step arrays only.
                    if (Xsteps != null && Xsteps != null)
                    {
                        zgraph.GenerateXYPlot(Xsteps, Ysteps, dwellnum);
                    }
				}
			}
		} // end set ZGraph
		

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// components is the designer container; the base call disposes the child controls.
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.PrevButton = new System.Windows.Forms.Button();
			this.NextButton = new System.Windows.Forms.Button();
			this.BtnLoadMotionData = new System.Windows.Forms.Button();
			this.chxShowXY = new System.Windows.Forms.CheckBox();
			this.chxShowMarkers = new System.Windows.Forms.CheckBox();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPosition = new System.Windows.Forms.TabPage();
			this.zgPosition = new ZedGraph.ZedGraphControl();
			this.tabVelocity = new System.Windows.Forms.TabPage();
			this.zgVelocity = new ZedGraph.ZedGraphControl();
			this.tabAcc = new System.Windows.Forms.TabPage();
			this.zgAcc = new ZedGraph.ZedGraphControl();
			this.tabXYPlot = new System.Windows.Forms.TabPage();
			this.zedGraphXYPlot = new ZedGraph.ZedGraphControl();
			this.tabControl.SuspendLayout();
			this.tabPosition.SuspendLayout();
			this.tabVelocity.SuspendLayout();
			this.tabAcc.SuspendLayout();
			this.tabXYPlot.SuspendLayout();
			this.SuspendLayout();
			// 
			// PrevButton
			// 
			this.PrevButton.Enabled = false;
			this.PrevButton.Location = new System.Drawing.Point(365, 531);
			this.PrevButton.Name = "PrevButton";
			this.PrevButton.Size = new System.Drawing.Size(71, 25);
			this.PrevButton.TabIndex = 98;
			this.PrevButton.Text = "Previous";
			this.PrevButton.UseVisualStyleBackColor = true;
			this.PrevButton.Click += new System.EventHandler(this.PrevButton_Click);
			// 
			// NextButton
			// 
			this.NextButton.Enabled = false;
			this.NextButton.Location = new System.Drawing.Point(442, 531);
			this.NextButton.Name = "NextButton";
			this.NextButton.Size = new System.Drawing.Size(56, 25);
			this.NextButton.TabIndex = 97;
			this.NextButton.Text = "Next";
			this.NextButton.UseVisualStyleBackColor = true;
			this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
			// 
			// BtnLoadMotionData
			// 
			this.BtnLoadMotionData.Location = new System.Drawing.Point(365, 496);
			this.BtnLoadMotionData.Name = "BtnLoadMotionData";
			this.BtnLoadMotionData.Size = new System.Drawing.Size(133, 33);
			this.BtnLoadMotionData.TabIndex = 96;
			this.BtnLoadMotionData.Text = "Load Motion File";
			this.BtnLoadMotionData.UseVisualStyleBackColor = true;
			this.BtnLoadMotionData.Click += new System.EventHandler(this.BtnLoadMotionData_Click);
			// 
			// chxShowXY
			// 
			this.chxShowXY.AutoSize = true;
			this.chxShowXY.Checked = true;
			this.chxShowXY.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chxShowXY.Location = new System.Drawing.Point(659, 463);
			this.chxShowXY.Name = "chxShowXY";
			this.chxShowXY.Size = new System.Drawing.Size(94, 17);
			this.chxShowXY.TabIndex = 106;
			this.chxShowXY.Text = "Show X and Y";
			this.chxShowXY.UseVisualStyleBackColor = true;
			this.chxShowXY.CheckedChanged += new System.EventHandler(this.chxShowXY_CheckedChanged);
			// 
			// chxShowMarkers
			// 
			this.chxShowMarkers.AutoSize = true;
			this.chxShowMarkers.Location = new System.Drawing.Point(771, 463);
			this.chxShowMarkers.Name = "chxShowMarkers";
			this.chxShowMarkers.Size = new System.Drawing.Size(93, 17);
			this.chxShowMarkers.TabIndex = 105;
			this.chxShowMarkers.Text = "Show markers";
			this.chxShowMarkers.UseVisualStyleBackColor = true;
			this.chxShowMarkers.CheckedChanged += new System.EventHandler(this.chxShowMarkers_CheckedChanged);
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPosition);
			this.tabControl.Controls.Add(this.tabVelocity);
			this.tabControl.Controls.Add(this.tabAcc);
			this.tabControl.Controls.Add(this.tabXYPlot);
			this.tabControl.Location = new System.Drawing.Point(17, 19);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(847, 429);
			this.tabControl.TabIndex = 104;
			this.tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl_Selected);
			// 
			// tabPosition
			// 
			this.tabPosition.Controls.Add(this.zgPosition);
			this.tabPosition.Location = new System.Drawing.Point(4, 22);
			this.tabPosition.Name = "tabPosition";
			this.tabPosition.Padding = new System.Windows.Forms.Padding(3);
			this.tabPosition.Size = new System.Drawing.Size(839, 403);
			this.tabPosition.TabIndex = 0;
			this.tabPosition.Text = "Position";
			this.tabPosition.UseVisualStyleBackColor = true;
			// 
			// zgPosition
			// 
			this.zgPosition.EditButtons = System.Windows.Forms.MouseButtons.Left;
			this.zgPosition.Location = new System.Drawing.Point(12, 12);
			this.zgPosition.Name = "zgPosition";
			this.zgPosition.PanModifierKeys = System.Windows.Forms.Keys.Shift;
			this.zgPosition.ScrollGrace = 0D;
			this.zgPosition.ScrollMaxX = 0D;
			this.zgPosition.ScrollMaxY = 0D;
			this.zgPosition.ScrollMaxY2 = 0D;
			this.zgPosition.ScrollMinX = 0D;
			this.zgPosition.ScrollMinY = 0D;
			this.zgPosition.ScrollMinY2 = 0D;
			this.zgPosition.Size = new System.Drawing.Size(821, 378);
			this.zgPosition.TabIndex = 103;
			// 
			// tabVelocity
			// 
			this.tabVelocity.Controls.Add(this.zgVelocity);
			this.tabVelocity.Location = new System.Drawing.Point(4, 22);
			this.tabVelocity.Name = "tabVelocity";
			this.tabVelocity.Padding = new System.Windows.Forms.Padding(3);
			this.tabVelocity.Size = new System.Drawing.Size(839, 403);
			this.tabVelocity.TabIndex = 1;
			this.tabVelocity.Text = "Velocity";
			this.tabVelocity.UseVisualStyleBackColor = true;
			// 
			// zgVelocity
			// 
			this.zgVelocity.EditButtons = System.Windows.Forms.MouseButtons.Left;
			this.zgVelocity.Location = new System.Drawing.Point(4, 12);
			this.zgVelocity.Name = "zgVelocity";
			this.zgVelocity.PanModifierKeys = System.Windows.Forms.Keys.Shift;
			this.zgVelocity.ScrollGrace = 0D;
			this.zgVelocity.ScrollMaxX = 0D;
			this.zgVelocity.ScrollMaxY = 0D;
			this.zgVelocity.ScrollMaxY2 = 0D;
			this.zgVelocity.ScrollMinX = 0D;
			this.zgVelocity.ScrollMinY = 0D;
			this.zgVelocity.ScrollMinY2 = 0D;
			this.zgVelocity.Size = new System.Drawing.Size(830, 378);
			this.zgVelocity.TabIndex = 104;
			// 
			// tabAcc
			// 
			this.tabAcc.Controls.Add(this.zgAcc);
			this.tabAcc.Location = new System.Drawing.Point(4, 22);
			this.tabAcc.Name = "tabAcc";
			this.tabAcc.Size = new System.Drawing.Size(839, 403);
			this.tabAcc.TabIndex = 2;
			this.tabAcc.Text = "Acceleration";
			this.tabAcc.UseVisualStyleBackColor = true;
			// 
			// zgAcc
			// 
			this.zgAcc.EditButtons = System.Windows.Forms.MouseButtons.Left;
			this.zgAcc.Location = new System.Drawing.Point(4, 12);
			this.zgAcc.Name = "zgAcc";
			this.zgAcc.PanModifierKeys = System.Windows.Forms.Keys.Shift;
			this.zgAcc.ScrollGrace = 0D;
			this.zgAcc.ScrollMaxX = 0D;
			this.zgAcc.ScrollMaxY = 0D;
			this.zgAcc.ScrollMaxY2 = 0D;
			this.zgAcc.ScrollMinX = 0D;
			this.zgAcc.ScrollMinY = 0D;
			this.zgAcc.ScrollMinY2 = 0D;
			this.zgAcc.Size = new System.Drawing.Size(830, 378);
			this.zgAcc.TabIndex = 104;
			// 
			// tabXYPlot
			// 
			this.tabXYPlot.Controls.Add(this.zedGraphXYPlot);
			this.tabXYPlot.Location = new System.Drawing.Point(4, 22);
			this.tabXYPlot.Name = "tabXYPlot";
			this.tabXYPlot.Size = new System.Drawing.Size(839, 403);
			this.tabXYPlot.TabIndex = 3;
			this.tabXYPlot.Text = "X-Y Plot";
			this.tabXYPlot.UseVisualStyleBackColor = true;
			// 
			// zedGraphXYPlot
			// 
			this.zedGraphXYPlot.EditButtons = System.Windows.Forms.MouseButtons.Left;
			this.zedGraphXYPlot.Location = new System.Drawing.Point(4, 12);
			this.zedGraphXYPlot.Name = "zedGraphXYPlot";
			this.zedGraphXYPlot.PanModifierKeys = System.Windows.Forms.Keys.Shift;
			this.zedGraphXYPlot.ScrollGrace = 0D;
			this.zedGraphXYPlot.ScrollMaxX = 0D;
			this.zedGraphXYPlot.ScrollMaxY = 0D;
			this.zedGraphXYPlot.ScrollMaxY2 = 0D;
			this.zedGraphXYPlot.ScrollMinX = 0D;
			this.zedGraphXYPlot.ScrollMinY = 0D;
			this.zedGraphXYPlot.ScrollMinY2 = 0D;
			this.zedGraphXYPlot.Size = new System.Drawing.Size(830, 378);
			this.zedGraphXYPlot.TabIndex = 105;
			// 
			// TrajGraphs
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.chxShowXY);
			this.Controls.Add(this.chxShowMarkers);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.PrevButton);
			this.Controls.Add(this.NextButton);
			this.Controls.Add(this.BtnLoadMotionData);
			this.Name = "TrajGraphs";
			this.Size = new System.Drawing.Size(891, 570);
			this.tabControl.ResumeLayout(false);
			this.tabPosition.ResumeLayout(false);
			this.tabVelocity.ResumeLayout(false);
			this.tabAcc.ResumeLayout(false);
			this.tabXYPlot.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
} // end namespace ServoGUI.GUI
