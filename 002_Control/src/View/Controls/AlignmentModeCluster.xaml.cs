using System.Windows.Controls;

namespace Control.View.Controls
{
    /// <summary>One of the alignment mode's points: its X and Y, and the button that moves the head there.</summary>
    public partial class AlignmentModeCluster : UserControl
    {
        public AlignmentModeCluster()
        {
            InitializeComponent();
        }
    }
}
