/*
 * Read-only values taken from the command line: input, output and error file paths, a machine ID
 * and the owner window handle.
 */
namespace Import3D.ViewModel
{
    public interface ICommandLine
    {
        string InputFullFilename { get; }

        int MachineID { get; }

        string OutputFullFilename { get;  }

        string ErrorFullFilename { get; }

        System.IntPtr OwnerWindowHandle { get; }
    }
}
