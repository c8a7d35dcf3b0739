/*
 * Deflection settings panel that builds and binds a view model from the given KVS; its Apply and
 * Defaults buttons call the view model's Apply and DefaultsAsync.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonCS;
using Control.ViewModel;

namespace Control.View.Dialogs {
	/// <summary>
	/// Interaction logic for DeflectionsDialog.xaml
	/// </summary>
	public partial class DeflectionsDialog : UserControl {
		private readonly DeflectionsDialogVM VM;
		public DeflectionsDialog(KVS kvs) {
			
			VM = new DeflectionsDialogVM(kvs);
			DataContext = VM;

			InitializeComponent();
			applyButton.Click += (sender, args) => VM.Apply();

			defaultsButton.Click += async (sender, args) => await VM.DefaultsAsync();
		}
	}
}
