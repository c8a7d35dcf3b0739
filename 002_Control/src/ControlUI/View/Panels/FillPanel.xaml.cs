/*
 * Connects the reset button to clearing the preview's fill duplication collection and the fill
 * button to the preview's field fill.
 */
using System.Windows.Controls;

namespace Control.View.Panels
{
    /// <summary>
    /// Interaction logic for FillPanel.xaml
    /// </summary>
    public partial class FillPanel : UserControl
    {
        public FillPanel()
        {
            InitializeComponent();

            buttonReset.Click += (sender, args) => App.VM.Server.PreviewVM.FillPanelDuplication.Clear();
            buttonFillField.Click += (sender, args) => App.VM.Server.PreviewVM.FillField();
        }
    }
}
