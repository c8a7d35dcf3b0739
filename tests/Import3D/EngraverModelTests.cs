/*
 * Checks that setting a machine id selects an engraver, and with it the field size, print queue,
 * density steps and laser positions. Unknown ids, unknown names and densities outside the range
 * throw.
 */
using System;
using Import3D.Model;
using Xunit;

namespace Tests.Import3D
{
    public class EngraverModelTests
    {
        [Fact]
        public void MachineIdSelectsTheEngraverWhoseFieldAndStepsThePrintJobUses()
        {
            // 264 is the number of XLS10MWH, as modelNumberFromName confirms below.
            var engraver = new EngraverModel(EngraverModel.BuildEngraverSpecs()) { MachineID = 264 };

            Assert.Equal("XLS10MWH", engraver.SelectedEngraver);
            Assert.Equal(40, engraver.FieldWidthInches);
            Assert.Equal(24, engraver.FieldHeightInches);
            Assert.Equal("ULSNEX", engraver.PELVEBEXPrintQueue);
            Assert.Equal(1, engraver.StepDPI(7));      // 1000 dpi
            Assert.Equal(3, engraver.StepLPI(7));      // 666 lpi
            // Two CO2 lasers, top and bottom, and one fiber laser in the third position.
            Assert.Equal(new[] { "Top", "Bottom", "Third" },
                new[] { engraver.CO2Lasers[0].Position, engraver.CO2Lasers[1].Position, engraver.FiberLasers[0].Position });
            Assert.Equal(264u, EngraverModel.modelNumberFromName("XLS10MWH"));
            // An unknown name gives 0 rather than throwing.
            Assert.Equal(0u, EngraverModel.modelNumberFromName("no such engraver"));
        }

        [Fact]
        public void UnknownMachineIdOrEngraverAndImageDensityOutsideTheEngraversRangeThrow()
        {
            var engraver = new EngraverModel(EngraverModel.BuildEngraverSpecs());

            Assert.Equal(0, engraver.StepDPI(-48));    // nothing selected yet
            Assert.Throws<ArgumentOutOfRangeException>(() => engraver.MachineID = 7);
            Assert.Throws<ArgumentOutOfRangeException>(() => engraver.SelectedEngraver = "VLS9.99");
            // A refused name leaves the selection unset.
            Assert.Null(engraver.SelectedEngraver);

            engraver.MachineID = 23;                   // VLS6.60: densities 1 to 7
            Assert.Throws<ArgumentOutOfRangeException>(() => engraver.StepDPI(-48));   // no ImageDensity in the .las
            // 8 is one above VLS6.60's highest density.
            Assert.Throws<ArgumentOutOfRangeException>(() => engraver.StepLPI(8));
        }
    }
}
