/*
 * Holds one CAN frame: an identifier that packs a command above a 7-bit node number, up to 8 data
 * bytes, a timestamp and flags.
 */
using System;
using System.Text;


namespace CanController
{
    // This structure defines a CAN message. 
    public class CanData
    {
        public bool rtr;     //* Acts as Remote Transfer Request bit */
        public bool ext;     //* Specifies 29 bit identifier if nonzero */

        public byte header;
        public byte command;
        public Int32 Id;     //* 11/29 bit identifier */
        public UInt32 timestamp;          
        public UInt32 len;                // number of valid bytes in data[] 0-8

        public byte [] data = new byte[8];

        public UInt32 txflags;
        public UInt32 rxflags;

        /// <summary>
        /// Builds Id as msgtype shifted left 7 bits, OR canid; msgtype 3 with canid 5 gives 0x185.
        /// A dlc above 8, or above msg's length, makes the copy throw.
        /// </summary>
        public CanData(byte msgtype, int canid, byte[] msg, UInt16 dlc)
        {
            Id = ((msgtype << 7) | (canid));
           
            for (int i = 0; i < dlc; i++)
            {
                this.data[i] = msg[i];
            }
            this.command = msgtype;
            this.len = (UInt32)dlc;
            this.rtr = false;
            this.ext = false;

        }

        public CanData(UInt32 ID, byte[] msg, UInt16 dlc)
        {
            Id = (int)ID;
            // Recovers the command from bits 7 to 10 (mask 0x780), so Id 0x185 gives 3. This
            // matches the other constructor only when msgtype fits in 4 bits and canid fits in 7.
            command = (byte)(((Id&0x0780))>> 7);
            for (int i = 0; i < dlc; i++)
            {
                this.data[i] = msg[i];
            }
            
            this.len = (UInt32)dlc;
            this.rtr = false;
            this.ext = false;
        }


        // Default constructor...
        public CanData()
        {
            // NOP...
        }



        // Override ToString for diagnostic printing purposes.
        public override string ToString()
        {
            StringBuilder sb = new System.Text.StringBuilder();

            // Only the low 7 bits, the node number, are printed as the ID.
            int canID = ((Id & 0x0007F));

            sb.AppendFormat("ID[{0}] Cmd[{1}]  ", canID, command);
            for (int i = 0; i < this.len; i++)
            {
                sb.AppendFormat("[{0}]", data[i]);
            }
            sb.AppendFormat(" DLC=[{0}] time=[{1}]",len, timestamp);

            String s = sb.ToString();
            return s;
        }
    }
}
