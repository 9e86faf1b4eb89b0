namespace VelraTro.Security.Upstream.ELDEVEL
{
    /// <summary>
    /// The hoist cage's door as the provider numbers it; LifterService maps DoorState by number.
    /// </summary>
    public enum CageStatus
    {
        Closed = 0,
        Open = 1
    }
}
