/*
 * Binds buttons to the preview's relocation undo, redo and move-to-carriage actions. Undo and redo
 * are given the preview's current relocation, which is looked up through App.VM on each click.
 */
using System.Windows.Controls;

namespace Control.View.Panels
{
    /// <summary>
    /// Interaction logic for PositionsPanel.xaml
    /// </summary>
    public partial class PositionsPanel : UserControl
    {
        public PositionsPanel()
        {
            InitializeComponent();

            buttonUndo.Click += (sender, args) => App.VM.Server.PreviewVM.RelocationUndoRedo.Undo(App.VM.Server.PreviewVM.Relocation);
            buttonRedo.Click += (sender, args) => App.VM.Server.PreviewVM.RelocationUndoRedo.Redo(App.VM.Server.PreviewVM.Relocation);
            buttonToHead.Click += (sender, args) => App.VM.Server.PreviewVM.RelocateToCarriagePosition();
        }
    }
}
