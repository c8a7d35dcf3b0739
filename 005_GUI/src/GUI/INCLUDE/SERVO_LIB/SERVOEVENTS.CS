using System;
using System.Xml.Serialization;

namespace ServoGUI.SERVO
{
    // EventArgs class for the event of adding a servo
    class ServoAddedEventArgs : EventArgs
    {
        private Servo m_Servo;
        public Servo Servo { get { return m_Servo; } }
        public ServoAddedEventArgs(Servo servo)
        {
            m_Servo = servo;
        }
    }
}
