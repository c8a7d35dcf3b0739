/*
 * Alignment screen that binds a view model built from the given KVS and forwards each button to
 * it. Nine move buttons each target one of nine align points laid out as a three-by-three grid;
 * the others fire the laser, toggle the pointer diode or restore defaults. On first load it makes
 * its host window draggable and resizable, stretches itself to the main window's size and keeps
 * the host roughly centred. When the host closes, the view model saves its user data.
 */
using Control.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using CommonCS;

namespace Control.View.Dialogs {
	/// <summary>
	/// Interaction logic for AlignmentModeDialog.xaml
	/// </summary>
	public partial class AlignmentModeDialog : UserControl {
		private readonly AlignmentModeVM alignVM;

		bool bInitialized = false;
		public AlignmentModeDialog(KVS kvs) {

			alignVM = new AlignmentModeVM(kvs);
			DataContext = alignVM;

			InitializeComponent();

			MoveXY00.MoveXYButton.Click += async (sender, args) => await Move(alignVM.AlignPoint00);
			MoveXY01.MoveXYButton.Click += async (sender, args) => await Move(alignVM.AlignPoint01);
			MoveXY02.MoveXYButton.Click += async (sender, args) => await Move(alignVM.AlignPoint02);
			MoveXY10.MoveXYButton.Click += async (sender, args) => await Move(alignVM.AlignPoint10);
			MoveXY11.MoveXYButton.Click += async (sender, args) => await Move(alignVM.AlignPoint11);
			MoveXY12.MoveXYButton.Click += async (sender, args) => await Move(alignVM.AlignPoint12);
			MoveXY20.MoveXYButton.Click += async (sender, args) => await Move(alignVM.AlignPoint20);
			MoveXY21.MoveXYButton.Click += async (sender, args) => await Move(alignVM.AlignPoint21);
			MoveXY22.MoveXYButton.Click += async (sender, args) => await Move(alignVM.AlignPoint22);

			ActivateLaserButton.Click += async (sender, args) => await alignVM.FireLaser();

			TogglePointerButton.Click += (sender, args) => alignVM.ToggleDiode();

			LaserCombo.SelectionChanged += (sender, args) => alignVM.OnLaserChanged();

			DefaultButton.Click += async (sender, args) => await alignVM.DefaultsAsync();
		}

		private void OnLoad(object sender, RoutedEventArgs e) {
			// WPF can raise Loaded again when the element is re-added to the tree, so this flag
			// makes the sizing and the Closing hook run only once.
			if(this.bInitialized) return;
			this.bInitialized = true;

			Window me = Window.GetWindow(this);
			if(me == null) return;
			
			Utils.AddBehavior_Draggable(me);
			me.ResizeMode = ResizeMode.CanResizeWithGrip;

			// match size to main window
			Window mainWindow = App.mainWindow;
			Width = mainWindow.ActualWidth;
			Height = mainWindow.ActualHeight - SystemParameters.CaptionHeight - 4;
			// the dialog box, placed for the first size, grows by what its content gained, about the same centre
			var slot = (FrameworkElement)Parent;
			// Example: a 1200x800 main window with a caption height of 23 gives content of
			// 1200x773. From a 400x300 slot the box moves left by 400 and up by 236.5, and grows
			// by 800 and 473.
			me.Left -= (Width - slot.ActualWidth) / 2;
			me.Top -= (Height - slot.ActualHeight) / 2;
			me.Width = me.ActualWidth + Width - slot.ActualWidth;
			me.Height = me.ActualHeight + Height - slot.ActualHeight;

			me.Closing += (o, args) => OnClose(o, null);
		}
		private void OnClose(object sender, RoutedEventArgs args) {
			alignVM.UpdateUserData();
		}
		
		private async Task Move(AlignmentModeClusterVM align) {
			await alignVM.Move(align);
		}
	}
}
