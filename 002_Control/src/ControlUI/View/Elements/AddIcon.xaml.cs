namespace Control.View.Elements
{
	/// <summary>
	/// Interaction logic for AddIcon.xaml
	/// </summary>
	public partial class AddIcon
	{
		public AddIcon()
		{
			// InitializeComponent loads the XAML markup; without it the icon renders empty.
			InitializeComponent();
		}
	}
}
