namespace ServoGUI.SERVO
{
    public static class GlobalVar
    {
        /// <summary>
        /// Number of Sensors on each board,
        /// AT73MCXX has 4
        /// AT73MCXXA has 2
        /// </summary>
        private static int sensorPerMotor = 4;
        public static int SensorsPerMotor
        {
            get { return sensorPerMotor; }
        }

        /// <summary>
        /// This is the encoder counts per revolution
        /// </summary>
        private static double countsPerRev = 768;
        public static double CountsPerRev
        {
            get { return countsPerRev; }
        }

        /// <summary>
        /// This is the number of mm per 1 Revolution
        /// </summary>
        private static double mmPerRev = 81.64;
        public static double MillimetersPerRev
        {
            get { return mmPerRev; }
        }

        //"Pixies", "Cts" and "Counts" are equivalent!
        private static double pixiesPerCount = 25000;
        public static double PixiesPerCount
        {
            get { return pixiesPerCount; }
        }
    }
}
