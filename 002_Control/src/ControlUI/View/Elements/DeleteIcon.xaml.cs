namespace Control.View.Elements
{
	/// <summary>
	/// Interaction logic for DeleteIcon.xaml
	/// </summary>
	public partial class DeleteIcon
	{
		public DeleteIcon()
		{
			// InitializeComponent loads the XAML markup; without it the icon renders empty.
			InitializeComponent();
		}
	}
}
