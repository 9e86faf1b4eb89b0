namespace VelraTro.Model
{
    /// <summary>
    /// Marker for a payload sent to a platform.
    /// </summary>
    public interface IRequest
    {
    }
}
