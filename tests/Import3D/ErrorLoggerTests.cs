using System;
using System.IO;
using GalaSoft.MvvmLight.Messaging;
using Import3D;
using Import3D.ViewModel;
using Xunit;

namespace Tests.Import3D
{
    public class ErrorLoggerTests
    {
        class CommandLine : ICommandLine
        {
            public string InputFullFilename { get; set; }
            public int MachineID { get; set; }
            public string OutputFullFilename { get; set; }
            public string ErrorFullFilename { get; set; }
            public IntPtr OwnerWindowHandle { get; set; }
        }

        [Fact]
        public void NotificationsAreAppendedToTheErrorFileNamedOnTheCommandLine()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string errorFile = Path.Combine(folder, "err.tmp");
            new ErrorLogger(new CommandLine { ErrorFullFilename = errorFile });

            Messenger.Default.Send(new NotificationMessage("Input file part.stl does not exist"));
            Messenger.Default.Send(new NotificationMessage("Unsupported machine ID 7"));

            Assert.Equal(new[] { "Input file part.stl does not exist", "Unsupported machine ID 7" }, File.ReadAllLines(errorFile));
            Directory.Delete(folder, true);    // the logger stays registered: later messages find no folder and are dropped
        }
    }
}
