using Control.View.Controls;

namespace Control.View.Elements
{
	/// <summary>
	/// Interaction logic for CaretMarker.xaml
	/// </summary>
	public partial class CaretMarker
	{
		public CaretMarker()
		{
			// InitializeComponent loads the XAML markup; without it nothing is drawn.
			InitializeComponent();
		}
	}
}
