namespace Control.View.Elements
{
	/// <summary>
	/// Interaction logic for ImportScratchPad.xaml
	/// </summary>
	public partial class ImportScratchPad
	{
		public ImportScratchPad()
		{
			// InitializeComponent loads the XAML markup; without it the element stays empty.
			InitializeComponent();
		}
	}
}
