using System.Windows.Controls;

namespace Control.View.Panels
{
    /// <summary>
    /// Interaction logic for FocusPanel.xaml
    /// </summary>
    public partial class FocusPanel : UserControl
    {
        /// <summary>
        /// ControlPanel wires this panel's goXYButton and goZButton.
        /// </summary>
        public FocusPanel()
        {
            InitializeComponent();
        }
    }
}
