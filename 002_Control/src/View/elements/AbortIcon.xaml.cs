using System.Windows.Controls;

namespace Control.View.Elements
{
    /// <summary>The warning sign beside an abort's message.</summary>
    public partial class AbortIcon : UserControl
    {
        public AbortIcon()
        {
            InitializeComponent();
        }
    }
}
