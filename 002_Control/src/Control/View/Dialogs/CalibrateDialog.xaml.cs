/*
 * Calibration window created through CreateAsync, which awaits the view model before handing back
 * the dialog. Once loaded it starts fetching camera images. Each click sends a move to the clicked
 * point, a combo box sets the power, and closing stops the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading.Tasks;
using Control.ViewModel;
using CommonCS;
using Control;

namespace Control.View.Dialogs {
	public partial class CalibrateDialog : Window {
		CalibrateVM calibrateVM;

		private CalibrateDialog() {	}

		/// <summary>
		/// A constructor cannot await, so callers must use this factory; the private constructor
		/// alone leaves the dialog uninitialised.
		/// </summary>
		public static Task<CalibrateDialog> CreateAsync() {
			var N = new CalibrateDialog();
			return N.InitializeAsync();
		}

		private async Task<CalibrateDialog> InitializeAsync() {
			InitializeComponent();

			calibrateVM = await CalibrateVM.CreateAsync();
			DataContext = calibrateVM;

			SetCalibrationPower();

			Utils.AddBehavior_DraggableThroughVisualTree(this);

			//============================================================
			KeyDown += (o1, e1) => {
				switch(e1.Key) {
					case Key.Escape:
						this.Close();
						break;
				}
			};

			CameraImage.MouseDown += imgCamera_MouseDown;

			Closed += (sender, args) => {
				calibrateVM.Stop();
			};

			return this;
		}

		Point mousePos = new Point();
		private void imgCamera_MouseDown(object sender, MouseButtonEventArgs e) {
			double x = calibrateVM.CameraImageSource.Width / 2;
			double y = calibrateVM.CameraImageSource.Height / 2;

			var pos = e.GetPosition(CameraImage);
			// Offset from the image centre: on a 640x480 source, a click at (400,300) sends
			// (80,60).
			mousePos.X = pos.X - x;
			mousePos.Y = pos.Y - y;

			calibrateVM.Server.SendMoveToMouseNoReply(mousePos, calibrateVM.ServerZoomValue, CameraCorrections.None);
		}

		//================================================================================
		Window frame;
		private void Window_Loaded(object sender, RoutedEventArgs e) {
			frame = Window.GetWindow(this);
			if(frame == null)
				return;

			calibrateVM.StartFetchingCameraImages();
		}

		private void Close_Click(object sender, RoutedEventArgs e) {
			this.Close();
		}
		//================================================================================

		private void SetCalibrationPower() {
			int power = (PowerComboBox.SelectedIndex + 1) * 10;
			// A selection change before the view model exists is skipped, and InitializeAsync
			// calls this again once it does. Index 0 gives power 10; index 2 gives 30.
			if(calibrateVM != null)
				calibrateVM.CalibrationPower = power;
		}

		private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			SetCalibrationPower();
		}
	}
}
