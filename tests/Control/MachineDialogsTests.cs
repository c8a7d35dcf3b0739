using System.Collections.Generic;
using CommonCS;
using Control.ViewModel;
using Imported;
using Xunit;

namespace Tests.Control
{
    /// <summary>
    /// The System dialog's machine jobs whose logic runs without WPF. Camera calibration, the alignment mode's view model,
    /// the Z calibration, Machine and the serial number's own view model, the stress test and the software update steps
    /// cannot run here: they reach Server (whose class cannot load under Mono), WPF types, or the translated texts
    /// (MainWindowVM, which holds a Server); the Machine tab's buttons and the serial number's are told of changes by
    /// their bases, ModelInfo and WriterVM.
    /// </summary>
    public class MachineDialogsTests
    {
        [Fact]
        public void TheDeflectionsAreShownFromTheServersRecordWithThePulseDelaysInMicroseconds()
        {
            // A key absent from the record (Lens30ID1) reads as 0, and a value that does not parse
            // ("bad") leaves 0.
            var vm = new DeflectionsDialogVM(new KVS
            {
                ["Version"] = "3", ["CombinedBeam"] = "-4", ["Lens20ID1"] = "11", ["Lens20ID8"] = "18", ["Lens30ID3"] = "-33",
                ["PulseDelaySeconds1"] = "0.000012", ["PulseDelaySeconds2"] = "bad",
            });
            Assert.Equal(11, vm.Deflection20_ID1);
            Assert.Equal(18, vm.Deflection20_ID8);
            Assert.Equal(-33, vm.Deflection30_ID3);
            Assert.Equal(0, vm.Deflection30_ID1);
            Assert.Equal(-4, vm.CombinedBeam);
            // 0.000012 s is 12 µs; comparing to 6 decimals absorbs the rounding of the scaling.
            Assert.Equal(12, vm.PulseDelayMicroSeconds1, 6);
            Assert.Equal(0, vm.PulseDelayMicroSeconds2);
        }

        [Fact]
        public void AnAlignmentPointIsShownInInchesFromItsMilsAndSavedInMils()
        {
            // The value is "x,y" in mils: 12500 mils is 12.5 inches, -250 is -0.25.
            var point = new AlignmentModeClusterVM(new KVS { ["XY12"] = "12500,-250" }, "XY12");
            Assert.Equal(12.5, point.XInches);
            Assert.Equal(-0.25, point.YInches);

            point.XInches = 3.1416;
            // 3.1416 inches is 3141.6 mils, kept as 3141: truncated, not rounded; Y stays as read.
            Assert.Equal(new PointT<int>(3141, -250), point.Mils());

            // A value without a y gives the origin.
            Assert.Equal(new PointT<int>(0, 0), new AlignmentModeClusterVM(new KVS { ["XY12"] = "12500" }, "XY12").Mils());
        }

        [Fact]
        public void AWrittenModelIsBeingWrittenUntilTheMachineReportsIt()
        {
            var model = new ModelWriterVM();
            model.Update(Model.PX);
            Assert.Equal(Model.PX, model.SelectedModel);          // the machine's model until the user picks another
            Assert.Equal(WriterVM.State.Initial, model.WritingState);

            model.SelectedModel = Model.XLS10;
            // Once the user has picked a model, a report of another one does not overwrite the
            // pick.
            model.Update(Model.PX);
            Assert.Equal(Model.XLS10, model.SelectedModel);

            model.StartWriting();
            // While writing, a report of the old model keeps the state at Writing; only the
            // written model ends it.
            model.Update(Model.PX);
            Assert.Equal(WriterVM.State.Writing, model.WritingState);
            model.Update(Model.XLS10);
            Assert.Equal(WriterVM.State.WriteSucceeded, model.WritingState);
        }

        [Fact]
        public void TheMachineTabsCalibrationButtonsFollowAFixtureOrSuperSpeedChange()
        {
            var machine = new ModelInfo(Model.PX);          // Machine's base, which the machine's report sets: Machine needs WPF
            var changed = new List<string>();
            machine.PropertyChanged += (sender, args) => changed.Add(args.PropertyName);

            machine.FixtureType = FIXTURE_TYPES.FIXTURE_ROTARY;
            machine.SuperSpeedInstalled = true;
            // Every listed name must be among the notifications; others may come as well.
            Assert.Superset(new HashSet<string>
            {
                "CanCalibrateLens", "ZHeightButtonToolTip", "RotaryAvailableForUse", "RotaryButtonToolTip",
                "CuttingTableAvailableForUse", "TableButtonToolTip", "SuperSpeedAvailableForUse", "SuperspeedButtonToolTip",
            }, new HashSet<string>(changed));
        }

        [Fact]
        public void TheSerialNumbersWriteButtonIsToldWhenAWriteStarts()
        {
            var serial = new WriterVM();                    // SerialNumberVM's base: SerialNumberVM needs WPF's brushes
            var changed = new List<string>();
            serial.PropertyChanged += (sender, args) => changed.Add(args.PropertyName);

            serial.StartWriting();
            // Without this notification the write button would not re-read whether it can write.
            Assert.Contains("CanWrite", changed);
        }
    }
}
