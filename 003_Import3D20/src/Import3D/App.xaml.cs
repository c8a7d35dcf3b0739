using System.Windows;

namespace Import3D
{
    /// <summary>
    /// Import3D, started by Control's import as
    /// Import3D.exe "3d-file" machine-id "output-file" "error-file" owner-window-handle:
    /// exits 0 with the slice written to the output file as an EMF print job, -2 when cancelled, -1 on errors (told in the error file).
    /// </summary>
    public partial class App : Application
    {
    }
}
