using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ServoGUI;
using ServoGUI.SERVO;
using Xunit;

namespace Tests.ServoGUI
{
    /// <summary>
    /// The trace window on a known trace of 1024 samples 100 µs apart: A a sine of amplitude 1000 on frequency bin 64,
    /// B a ramp of 2 a sample, C a constant 500, D the sample's number.
    /// </summary>
    public class FormTraceTests : IDisposable
    {
        const int N = 1024;
        readonly double[] time = Enumerable.Range(0, N).Select(i => i * 0.1).ToArray();
        readonly double[] a = Enumerable.Range(0, N).Select(i => 1000 * Math.Sin(2 * Math.PI * 64 * i / N)).ToArray();
        readonly double[] b = Enumerable.Range(0, N).Select(i => 2.0 * i).ToArray();
        readonly double[] c = Enumerable.Repeat(500.0, N).ToArray();
        readonly double[] d = Enumerable.Range(0, N).Select(i => (double)i).ToArray();
        readonly FormTrace trace;

        public FormTraceTests()
        {
            trace = new FormTrace(time, a, b, c, d, Servo.DataSourceType.MOTOR_CURRENT, Servo.DataSourceType.COMMAND_POSITION,
                Servo.DataSourceType.TORQUE, Servo.DataSourceType.FOLLOWING_ERROR, new Servo(), "X-Axis");
            trace.Show();
        }

        static FormTrace[] Windows(string text)
        {
            return Application.OpenForms.OfType<FormTrace>().Where(f => f.Text == text).ToArray();
        }

        static string Stats(FormTrace window, string label)
        {
            return MainFormTests.Find<Label>(window, label).Text;
        }

        [Fact]
        public void SaveDataWritesTheTraceAsCsvWithTimeInSeconds()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            MainFormTests.ChooseFile(MainFormTests.Find<Button>(trace, "button1"), path);

            string[] lines = File.ReadAllLines(path);
            File.Delete(path);
            Assert.Equal(N + 1, lines.Length);
            Assert.Equal("time,MOTOR_CURRENT,COMMAND_POSITION,TORQUE,FOLLOWING_ERROR", lines[0]);
            Assert.Equal("0.0003," + a[3] + ",6,500,3", lines[4]);
        }

        [Fact]
        public void ShowFftGivesTheSpectraOfTheHanningWindowedTraces()
        {
            MainFormTests.Find<Button>(trace, "button2").PerformClick();

            FormTrace windowed = Windows("DATAA and DATAB with Hanning ").Single();
            Assert.StartsWith("dataA min=-", Stats(windowed, "DataLabel1"));
            MainFormTests.Find<Button>(windowed, "ShowDerivativeButton").PerformClick();    // of a window of two traces too
            Assert.Single(Windows("derivatives"));
            FormTrace[] spectra = Windows("Mag and Phase ");
            Assert.Equal(2, spectra.Length);
            // A sine on bin 64: A·N/4 there and A·N/8 on either side (and the same on the mirrored bins): avg 1000
            Assert.Matches(@"^Magnitude min=[0-9.E+-]+ max=2\.56E\+05 avg=1000 span=2\.56E\+05$", Stats(spectra[0], "DataLabel1"));
            // the windowed ramp 2i: its sum, N²/2, at bin 0
            Assert.Matches(@"^Magnitude min=[0-9.E+-]+ max=5\.2429E\+05 avg=1160\.9 ", Stats(spectra[1], "DataLabel1"));
        }

        [Fact]
        public void ShowDerivativeGivesEachTracesSteps()
        {
            MainFormTests.Find<Button>(trace, "ShowDerivativeButton").PerformClick();

            FormTrace derivatives = Windows("derivatives").Single();
            Assert.Equal("d/dt-COMMAND_POSITION min=2 max=2 avg=2 span=0", Stats(derivatives, "DataLabel2"));
        }

        public void Dispose()
        {
            foreach (Form window in Application.OpenForms.OfType<FormTrace>().ToArray())
                window.Close();
        }
    }
}
