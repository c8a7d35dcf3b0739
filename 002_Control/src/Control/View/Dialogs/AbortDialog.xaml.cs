/*
 * Shows an abort notice bound to the given view model. Once loaded inside a ModalDialogBox it
 * styles that box and wires five buttons; each clears the view model's messages and closes the
 * box, after first running Continue, ResumeAsync or Home where that button calls for it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Control.ViewModel;

namespace Control.View.Dialogs {
	public partial class AbortDialog : UserControl {

		public AbortDialogVM VM { get; private set; }

		public AbortDialog(AbortDialogVM vm) {
			this.VM = vm;
			this.DataContext = vm;
			InitializeComponent();

			Loaded += (sender, args) => {
				ModalDialogBox me = Window.GetWindow(this) as ModalDialogBox;
				// Outside a ModalDialogBox the early return leaves every button without a handler.
				if (me == null) return;

				me.BorderBrush = System.Windows.Media.Brushes.Black;
				me.mainborder.Background = this.root.Background;
				me.CloseButton.Visibility = Visibility.Collapsed;

				App.mainWindow.Activate();

				Action onButtonClicked = new Action(() => {
					VM.Messages.Clear();
					me.Close();
				});

				OKButton.Click += (o, e) => { onButtonClicked(); };
				ignoreButton.Click += (o, e) => { onButtonClicked(); };
				continueButton.Click += (o, e) => {
					VM.Continue();
					onButtonClicked();
				};
				resumeButton.Click += async (o, e) => {
					await VM.ResumeAsync();
					onButtonClicked();
				};
				rehomeButton.Click += (o, e) => {
					VM.Home();
					onButtonClicked();
				};
			};
		}
	}
}
