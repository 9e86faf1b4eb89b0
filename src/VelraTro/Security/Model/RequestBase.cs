using System;

namespace VelraTro.Security.Model
{
    /// <summary>
    /// A request that HttpClient.ExecuteAsyc sends; the class's PostRequest attribute names its path
    /// relative to EndPointBaseUri.
    /// </summary>
    public abstract class RequestBase
    {
        public abstract Uri EndPointBaseUri { get; set; }
    }
}
