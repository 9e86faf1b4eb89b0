namespace VelraTro.Security.Model
{
    /// <summary>
    /// The hoist cage's door as the device reports it.
    /// </summary>
    public enum DoorState
    {
        Closed = 0,
        Open = 1
    }
}
