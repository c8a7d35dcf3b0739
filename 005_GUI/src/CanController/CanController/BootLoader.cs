/*
 * Loads an Intel HEX image into a 128 KB byte buffer and streams it over CAN to one node. The
 * constructor fills the buffer with 0xFF, parses the file with ReadHexFile and records whether
 * that worked. BootLoad then walks the buffer in 4-byte words, sends each word with WriteData, and
 * after every 512 words asks the node to commit a page with WriteFlashPage. All messages go out
 * through the CanUsbBase passed in, addressed to the node given to the constructor.
 */
using System;
using System.Threading;
using CanController;

using System.Windows.Forms;
using System.IO;
using System.Globalization;


namespace CanController
{
    class BootLoader : Object
    {
        const Int32 MASTER_ADDRESS = 127;
        CanUsbBase m_can;
        UInt64 m_canaddr;
        String m_filename;
        int m_NumWrites;
        int m_NumDataSent;
        int m_commandsSent;
        bool m_hexLoaded;

        /// <summary>
        /// Image indexed by absolute address, 0x20000 (131072) bytes; any byte the hex file never
        /// sets keeps the 0xFF it gets in the constructor.
        /// </summary>
        byte[] xdata;        

        public BootLoader(CanUsbBase canbus, UInt64 canaddr, String filename)
        {
            m_can = canbus;
            m_canaddr = canaddr;
            m_filename = filename;
            m_commandsSent = 0;
            m_NumWrites = 0;
            m_NumDataSent = 0;
            xdata = new byte[0x020000];
            for (int i = 0; i < 0x020000; i++)
            {
                xdata[i] = 0xff;
            }

            // The file is parsed only here, so a missing or malformed file shows up only as
            // m_hexLoaded being false, which makes BootLoad return without sending anything.
            m_hexLoaded = (ReadHexFile(m_filename, xdata) != 0);
}

        private void TellBootloaderToRunMainCode()
        {
            ConveyorMsg op = new ConveyorMsg(99, 240, new byte[] { 0, 0, 0, 0}, false);
            op.CanAddress = m_canaddr;
            
            m_can.SendData(op);

            m_commandsSent++;
        }

        public void WriteFlashPage(Int32 addr)
        {
            // The page value goes out as four bytes, low byte first; 1024 (0x400) becomes 00 04 00
            // 00.
            ConveyorMsg op = new ConveyorMsg(99, 242, new byte[] {
                        (byte) (addr & 0xff), (byte) ((addr >> 8) & 0xff), 
                        (byte) ((addr >> 16) & 0xff), (byte) ((addr >> 24) & 0xff)}, false);
            op.CanAddress = m_canaddr;
            m_can.SendData(op);
            m_commandsSent++;
            m_NumWrites++;
        }

        public void WriteData(Int32 addr, Int32 data)
        {
            // Only the low 24 bits of addr and of data fit the six payload bytes, each low byte
            // first; addr 0x000123 with data 0x00ABCDEF becomes 23 01 00 EF CD AB.
            ConveyorMsg op = new ConveyorMsg(99, 241, new byte[] {
                 (byte) (addr & 0xff), (byte) ((addr >> 8) & 0xff), (byte) ((addr >> 16) & 0xff),
                 (byte) (data & 0xff), (byte) ((data >> 8) & 0xff), (byte) ((data >> 16) & 0xff)}, false);
            
            op.CanAddress = m_canaddr;
            m_can.SendData(op);
            m_commandsSent++;
            m_NumDataSent++;
        }

        void SwitchToBootCode()
        {
        }

        void SwitchToMainCode()
        {
        }

        void GetReadyToDownloadUSB()
        {
            SwitchToBootCode();
        }

        void EndDownload()
        {
            SwitchToMainCode();
        }

        private int GetPageNum(int address)
        {
            int pagenum;
            pagenum = (address / 512);
            return (pagenum);
        }

        
        /// <summary>
        /// Returns 1 on success, and 0 when the file does not exist or anything throws while
        /// reading, such as a line that is too short, a non-hex digit or a type 2, 3 or 5 record;
        /// bytes stored before a failure stay in xdata.
        /// </summary>
        public UInt64 ReadHexFile(String filePath, byte[] xdata)
        {
            UInt64 RecordType;
            UInt64 BytesInRecord;
            UInt64 CodeByte;
            UInt64 BaseAddress = 0;
            UInt64 Address;
            char[] temp = new char[100];
            string Hexdata;
            int k;
            StreamReader reader = null;
            UInt64 result = 0;

            if (File.Exists(filePath))
            {

                try
                {
                    reader = new StreamReader(filePath);
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Length == 0)
                            continue;
                        char startcode = line[0];
                       
                        temp[0] = line[1];
                        temp[1] = line[2];
                        temp[2] = '\0';
                        Hexdata = new string(temp, 0, 2);
                        BytesInRecord = UInt32.Parse(Hexdata, NumberStyles.HexNumber);
                       
                        temp[0] = line[3];
                        temp[1] = line[4];
                        temp[2] = line[5];
                        temp[3] = line[6];
                        temp[4] = '\0';
                        Hexdata = new string(temp, 0, 4);
                        Address = UInt32.Parse(Hexdata, NumberStyles.HexNumber);
                        
                        temp[0] = line[7];
                        temp[1] = line[8];
                        temp[2] = '\0';
                        Hexdata = new string(temp, 0, 2);
                        RecordType = UInt32.Parse(Hexdata, NumberStyles.HexNumber);
                       
                        switch (RecordType)
                        {
                            case 0: //record contains data
                                // Data bytes start at character 9 with two hex digits each, so
                                // byte i sits at characters 2i+9 and 2i+10.
                                for (ulong i = 0; i < BytesInRecord; i++)
                                {
                                    k = (int)(2 * i + 9);
                                    temp[0] = line[k++];
                                    temp[1] = line[k];
                                    temp[2] = '\0';
                                    Hexdata = new string(temp, 0, 2);
                                    CodeByte = UInt32.Parse(Hexdata, NumberStyles.HexNumber);

                                    // The last type 4 value supplies the upper 16 bits and the
                                    // record offset the lower 16; base 0x0001 with offset 0x2000
                                    // gives 0x12000.
                                    UInt64 myAddress = (BaseAddress << 16);
                                    myAddress = myAddress | Address;
                                    
                                    // Bytes at or above 0x1BFC0 are dropped, which also keeps the
                                    // index inside the buffer; those addresses are later sent as
                                    // 0xFF.
                                    if (myAddress < 0x1BFC0)
                                    {
                                        xdata[myAddress] = (byte)CodeByte;
                                    }
                                    Address++;
                                }
                                break;

                            case 1: //File EOF
                                break;

                            case 2: // Extended segment address
                                throw new Exception("Whoops we didnt handle this yet");

                            case 3: // start segment address
                                throw new Exception("Whoops we didnt handle this yet");

                            case 4: // linear address
                                // The four hex digits of this record's data field become the base
                                // for every following data record, until the next type 4 record.
                                temp[0] = line[9];
                                temp[1] = line[10];
                                temp[2] = line[11];
                                temp[3] = line[12];
                                temp[4] = '\0';
                                Hexdata = new string(temp, 0, 4);
                                BaseAddress = UInt32.Parse(Hexdata, NumberStyles.HexNumber);
                                break;

                            case 5: // start linear address
                                throw new Exception("Whoops we didnt handle this yet");

                        }
                    }
                    // Reached only at the end of the file; a type 1 record does not stop the loop,
                    // so any lines after it are still parsed.
                    result = 1;
                }
                catch (Exception)
                {
                    result = 0;
                }
                finally
                {
                    if (reader != null)
                        reader.Close();

                }
            }

            return result;
        }


        /// <summary>
        /// Sends the whole 0x20000-byte image, not only the bytes the file set. It waits 200 ms
        /// after each of the 64 pages, so the download methods in CanUsbBase run it on its own
        /// thread.
        /// </summary>
        public void BootLoad()
        {
          
            UInt32 CpuData = 0;
            int Address = 0;
            int PageNum = 0;
            int WritesRunCount = 0;
           
            if (!m_hexLoaded)
            {
                return;
            }

            // This function chosen to assemble 4 byte instructions
            Address = 0;
            // Address counts words within the current page, from 0 to 511. 0x20000 bytes make
            // 32768 words, exactly 64 pages, so the last page is committed inside the loop.
            for (Int32 addr = 0; addr < 0x020000; addr += 4)
            {
                if (Address == 0)
                {
                    // Taken from the byte address of the page's first word: pages start at 0, 2048
                    // and 4096, giving 0, 1024 and 2048, up to 64512 for the last page.
                    PageNum = (addr/2);
                }
                CpuData = xdata[addr];
                CpuData |= (((UInt32)xdata[addr + 1]) << 8);
                CpuData |= (((UInt32)xdata[addr + 2]) << 16);
                CpuData |= (((UInt32)xdata[addr + 3]) << 24);

                // The address sent is the word index within the page, not the byte address, and
                // the same message is sent twice in a row.
                WriteData(Address, (Int32)CpuData);
                
                WriteData(Address, (Int32)CpuData);

                Address++;
                if (Address == 512)
                {
                    // After 512 words (2048 bytes), the node is told to write the page and gets
                    // 200 ms before the next page's words are sent.
                    WriteFlashPage(PageNum);

                    WritesRunCount++;
                    Thread.Sleep(200);
                    Address = 0;
                }
            }

            return;
        }

    }
}
