using System;
using System.IO;
using Import3D;
using Import3D.Model;
using Xunit;

namespace Tests.Import3D
{
    public class PrintParamsTests
    {
        [Fact]
        public void LoadReadsTheEngraverSectionOfConvert3DLasKeepingDefaultsForMissingOrBadValues()
        {
            string oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
            // The program's path, with Windows separators: on Linux one file name in the temporary folder.
            string las = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\PELVEBEX\\Convert3D.las";
            try
            {
                File.WriteAllText(las, "[VLS4.60]\r\nCenterImage=1\r\nImageDensity=54\r\nPrintDir=85\r\nRastMarkingAdj=-5\r\n" +
                    "Reduction=lots\r\nVectorSimplify=3\r\nLaserWatts1=30\r\nPenPowers=10 20 30\r\nPenZDisp=-1 2\r\nPenColorOrder=3 1 2\r\n");
                EngraverModel.BuildEngraverSpecs();
                var pp = new PrintParams("part Z 1.00 mm");

                Assert.True(pp.Load());

                Assert.Equal(21u, pp.ModelType);
                Assert.True(pp.CenterImage);
                Assert.Equal(54u, pp.ImageDensity);
                Assert.Equal((uint)'U', pp.PrintDirection);
                Assert.Equal(-5, pp.RastMarkingAdj);
                Assert.Equal(3u, pp.VectorSimplification);
                Assert.Equal(30u, pp.LaserID1);
                Assert.Equal(0u, pp.Reduction);
                Assert.Equal(10u, pp.MaterialThickness);
                Assert.Equal(new uint[] { 10, 20, 30, 0 }, new[] { pp.PenParams[0].nPower1, pp.PenParams[1].nPower1, pp.PenParams[2].nPower1, pp.PenParams[3].nPower1 });
                Assert.Equal(new[] { -1, 2 }, new[] { pp.PenParams[0].nZDisp, pp.PenParams[1].nZDisp });
                Assert.Equal(new uint[] { 3, 1, 2, 0 }, new[] { pp.ColorOrder[0], pp.ColorOrder[1], pp.ColorOrder[2], pp.ColorOrder[3] });
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldDataHome);
                File.Delete(las);
            }
        }
    }
}
