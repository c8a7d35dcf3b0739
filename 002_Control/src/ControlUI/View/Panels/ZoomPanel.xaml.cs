/*
 * Makes the optimal zoom button apply the preview's best-fit zoom, looking up the preview through
 * App.VM at click time.
 */
using System.Windows.Controls;

namespace Control.View.Panels
{
    /// <summary>
    /// Interaction logic for ZoomPanel.xaml
    /// </summary>
    public partial class ZoomPanel : UserControl
    {
        public ZoomPanel()
        {
            InitializeComponent();

            optimalZoomButton.Click += (sender, args) => App.VM.Server.PreviewVM.BestFitZoom();
        }
    }
}
