using System.Windows.Controls;

namespace Control.View.Panels
{
    /// <summary>
    /// Interaction logic for JobInfoView.xaml
    /// </summary>
    public partial class JobInfoView : UserControl
    {
        /// <summary>
        /// Only loads its XAML. No handlers are attached here.
        /// </summary>
        public JobInfoView()
        {
            InitializeComponent();
        }
    }
}
