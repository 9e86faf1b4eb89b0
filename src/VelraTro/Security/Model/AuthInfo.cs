namespace VelraTro.Security.Model
{
    /// <summary>
    /// The account a push is made under: the provider's registration address and its keys.
    /// </summary>
    public class AuthInfo
    {
        public string EndPoint { get; set; }

        public string AppKey { get; set; }

        public string AppSecret { get; set; }
    }
}
