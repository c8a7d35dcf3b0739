/*
 * Passes one device record from a smart device list query reply to event handlers. The record is
 * fixed when the object is constructed.
 */
using System;
using CAN.SuperCpu;
using SuperCpu.UsbApi;

namespace ServoGUI
{
    public class SmartDeviceListQueryEventArgs : EventArgs
    {
        private SmartDeviceListQueryDevice m_Device;

        public SmartDeviceListQueryEventArgs(SmartDeviceListQueryDevice device)
        {
            m_Device = device;
        }

        public SmartDeviceListQueryDevice Device
        {
            get { return m_Device; }
        }


   }
}
