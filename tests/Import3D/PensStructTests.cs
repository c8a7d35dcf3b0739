using System;
using System.Linq;
using Import3D;
using Xunit;

namespace Tests.Import3D
{
    public class PensStructTests
    {
        [Fact]
        public void BytesAreThe108ByteLittleEndianPenRecord()
        {
            var pen = new PensStruct
            {
                nKHz = 1, nSimmer = 2, nWaveForm = 3, nPower3 = 4, nPower2 = 5, nColorOrder = 6, nColorID = 7, nState = 8,
                nDefLaserMode = 9, nSpeed = 10, nPower1 = 11, nPPI = 12, nZDisp = -13, nMode = 14, nModeNormal = 15,
                nModeOther = 16, nAirAssist = 17, nLaserSel = 18
            };

            var bytes = pen.Bytes;

            Assert.Equal(108, bytes.Length);
            var offsets = new[] { 0, 4, 8, 12, 16, 20, 24, 28, 32, 72, 76, 80, 84, 88, 92, 96, 100, 104 };
            Assert.Equal(new uint[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, unchecked((uint)-13), 14, 15, 16, 17, 18 },
                offsets.Select(offset => BitConverter.ToUInt32(bytes, offset)));
            Assert.All(bytes.Skip(36).Take(36), b => Assert.Equal(0, b));
        }
    }
}
