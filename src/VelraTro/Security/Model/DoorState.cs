namespace VelraTro.Security.Model
{
    public enum DoorState
    {
        Closed = 0,
        Open = 1
    }
}
