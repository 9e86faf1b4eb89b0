namespace VelraTro.Model
{
    /// <summary>
    /// Text format an object is written in by ToString(SerializerFormat).
    /// </summary>
    public enum SerializerFormat
    {
        Json,
        Xml
    }
}
