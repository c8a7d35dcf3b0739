/*
 * Runs the estimate on the page that is selected in the print queue's selected job. The Page
 * property resolves that page when the button is clicked, not when the panel is built.
 */
using Control.ViewModel;
using System.Windows.Controls;
using Page = Control.ViewModel.Page;


namespace Control.View.Panels
{
    /// <summary>
    /// Interaction logic for EstimatorPanel.xaml
    /// </summary>
    public partial class EstimatorPanel : UserControl
    {
        public EstimatorPanel()
        {
            InitializeComponent();

            estimateButton.Click += (sender, args) => Page.ProcessEstimateClick();
        }

        #region Properties

        private Server Server { get { return App.VM.Server; } }
        private Page Page { get { return Server.PrintQueue.SelectedJob.SelectedPage; } }

        #endregion


    }
}
