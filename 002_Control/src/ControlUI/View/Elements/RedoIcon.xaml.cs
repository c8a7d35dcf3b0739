namespace Control.View.Elements
{
	/// <summary>
	/// Interaction logic for RedoIcon.xaml
	/// </summary>
	public partial class RedoIcon
	{
		public RedoIcon()
		{
			// InitializeComponent loads the XAML markup; without it the icon renders empty.
			InitializeComponent();
		}
	}
}
