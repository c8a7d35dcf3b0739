/*
 * Hands out sequential 16-bit transaction ids.
 */
using System;

namespace SuperCpu.UsbApi
{
    class TransactionId
    {
        /// <summary>
        /// Static, so every instance shares this counter and each constructor resets it.
        /// </summary>
        private static UInt16 m_Id;
        public UInt16 Id
        {
            get
            {
                return m_Id;
            }
        }

        /// <summary>
        /// Returns the current id, then advances it.
        /// </summary>
        public UInt16 Get()
        {
            UInt16 tmp = m_Id;
            m_Id++;
            return tmp;
        }

        public TransactionId()
        {
            m_Id = 0;
        }

        public TransactionId(UInt16 id)
        {
            m_Id = id;
        }
    }
}
