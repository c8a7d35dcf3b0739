namespace ServoGUI.GUI
{
    /// <summary>
    /// The motion generator's last entries, shared by the motion and trajectory views.
    /// </summary>
    public class MotionControlSettings
    {
        public int Motion { get; set; }
        public int Distance { get; set; }
        public int Speed { get; set; }
        public int JerkLimit { get; set; }
        public int TimeToRamp { get; set; }
        public int Margin { get; set; }
        public bool DisplayPacketInfo { get; set; }
        public bool DisplayHex { get; set; }
        public bool PacketCompression { get; set; }
        public bool FireLaser { get; set; }
    }
}
