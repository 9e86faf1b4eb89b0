namespace VelraTro.Model
{
    /// <summary>
    /// Marker for a plain data object that is serialized as it is.
    /// </summary>
    public interface IEntity
    {
    }
}
