namespace VelraTro.Security.Model
{
    /// <summary>
    /// A platform's reply, read from JSON by HttpClient.ExecuteAsyc.
    /// </summary>
    public abstract class ResponseBase
    {
        public abstract bool IsSuccessful { get; }
    }
}
