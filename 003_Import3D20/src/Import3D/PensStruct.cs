/*
 * Holds one pen's settings and serializes them into a fixed 108-byte record, which PrintJobView
 * concatenates for eight pens into its PENS command.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Import3D
{
    public class PensStruct
    {
        public uint nKHz { get; set; }
        public uint nSimmer { get; set; }
        public uint nWaveForm { get; set; }
        public uint nPower3 { get; set; }
        public uint nPower2 { get; set; }
        public uint nColorOrder { get; set; }
        public int nColorID { get; set; }
        public uint nState { get; set; }
        public int nDefLaserMode { get; set; }
        public uint nSpeed { get; set; }
        public uint nPower1 { get; set; }
        public uint nPPI { get; set; }
        public int nZDisp { get; set; }
        public int nMode { get; set; }
        public int nModeNormal { get; set; }
        public int nModeOther { get; set; }
        public int nAirAssist { get; set; }
        public uint nLaserSel { get; set; }

        /// <summary>
        /// BitConverter writes in the machine's byte order; each value fills four bytes starting at
        /// index.
        /// </summary>
        void WriteLittleEndian(int index, UInt32 value)
        {
            BitConverter.GetBytes(value).CopyTo(_bytes, index);
        }
        
        readonly private byte[] _bytes;
        
        public PensStruct()
        {
            // The buffer is allocated once and zeroed by the runtime; offsets 36 through 71 are
            // never written, so they stay zero in every record.
            _bytes = new byte[108];
        }

        public byte[] Bytes
        {
            // Each read rewrites the shared buffer from the current properties and returns that
            // same array, so a caller holding it sees what later reads wrote; copy it if it must
            // stay fixed.
            get
            {
                WriteLittleEndian(0, nKHz);
                WriteLittleEndian(4, nSimmer);
                WriteLittleEndian(8, nWaveForm);
                WriteLittleEndian(12, nPower3);
                WriteLittleEndian(16, nPower2);
                WriteLittleEndian(20, nColorOrder);
                // Signed fields are cast to uint and keep their bit pattern: nColorID = -1 becomes
                // bytes FF FF FF FF.
                WriteLittleEndian(24, (uint)nColorID);
                WriteLittleEndian(28, nState);
                WriteLittleEndian(32, (uint)nDefLaserMode);
                WriteLittleEndian(72, nSpeed);
                WriteLittleEndian(76, nPower1);
                WriteLittleEndian(80, nPPI);
                WriteLittleEndian(84, (uint)nZDisp);
                WriteLittleEndian(88, (uint)nMode);
                WriteLittleEndian(92, (uint)nModeNormal);
                WriteLittleEndian(96, (uint)nModeOther);
                WriteLittleEndian(100, (uint)nAirAssist);
                WriteLittleEndian(104, nLaserSel);
                
                return _bytes;
            }
        }
    }
}
