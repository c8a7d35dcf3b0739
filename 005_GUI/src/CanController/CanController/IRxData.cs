namespace CanController
{
    /// <summary>
    /// A message received from the CAN bus, as a CAN card's driver hands it on.
    /// </summary>
    public interface IRxData
    {
    }
}
