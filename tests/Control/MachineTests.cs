/*
 * Checks how the machine's comma-separated position reply becomes X, Y, Z and R, and when the
 * panel shows.
 */
using Control.ViewModel;
using Xunit;

namespace Tests.Control
{
    public class MachineTests
    {
        [Fact]
        public void TheMachinePositionsPanelShowsTheFourPositionsOfTheReplyAndHidesWhenThereAreNone()
        {
            Position pos = Position.Parse("1000, -20,300,4");
            Assert.Equal(new[] { 1000, -20, 300, 4 }, new[] { pos.nX, pos.nY, pos.nZ, pos.nR });
            Assert.True(pos.ShowPositions);

            // Fewer than four values hide the panel.
            Assert.False(Position.Parse("1,2,3").ShowPositions);
            Assert.False(Position.Parse(null).ShowPositions);
        }
    }
}
