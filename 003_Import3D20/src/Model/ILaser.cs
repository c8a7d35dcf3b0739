/*
 * Describes a laser by its wavelength, an enabled flag, a position text and a display name.
 */
namespace Import3D.Model
{
    public interface ILaser
    {
        LaserWavelengthEnum LaserWavelength { get; }
        bool Enabled { get; set; }
        string Position { get; set; }
        string Name { get; }
    }

    public enum LaserWavelengthEnum {
        Micrometers10_6,
        Micrometers9_3,
        Micrometers1_06,
        MicrometersAnyCO2
    }
}
