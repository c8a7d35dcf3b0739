namespace Import3D.Model
{
    /// <summary>
    /// Represents a laser - model whereas the interface is ILaser because typically
    /// we don't know the specifics of a Laser device implementing an ILaser interface.
    /// </summary>
    public class LaserModel : ILaser
    {
        /// <summary>
        /// A new laser starts disabled with an empty position; callers set both after construction.
        /// </summary>
        public LaserModel(LaserWavelengthEnum laserWavelength)
        {
            LaserWavelength = laserWavelength;
            Enabled = false;
            Position = "";
        }

        public LaserWavelengthEnum LaserWavelength { get; private set; }
        public bool Enabled { get; set; }
        public string Position { get; set; }

        /// <summary>
        /// MicrometersAnyCO2 has no case here, so it reports "Unknown laser type", as will any enum
        /// member added without a case.
        /// </summary>
        public string Name
        {
            get
            {
                switch (LaserWavelength)
                {
                    case LaserWavelengthEnum.Micrometers10_6:
                        return "10.6µm CO2";
                    case LaserWavelengthEnum.Micrometers9_3:
                        return "9.3µm CO2";
                    case LaserWavelengthEnum.Micrometers1_06:
                        return "1.06µm Fiber";
                    default:
                        return "Unknown laser type";
                }
            }
        }        
    }

}
