namespace VelraTro.Model
{
    /// <summary>
    /// Marker for a payload read from a platform.
    /// </summary>
    public interface IResponse
    {
    }
}
