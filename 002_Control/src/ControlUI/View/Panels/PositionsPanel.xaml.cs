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
        }
    }
}
