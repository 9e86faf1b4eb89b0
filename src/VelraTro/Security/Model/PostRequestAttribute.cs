using System;

namespace VelraTro.Security.Model
{
    /// <summary>
    /// Sends the request as a POST to the path, its body in the content type
    /// (application/x-www-form-urlencoded or application/json).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PostRequestAttribute : Attribute
    {
        public PostRequestAttribute(string path, string contentType)
        {
            Path = path;
            ContentType = contentType;
        }

        public string Path { get; }

        public string ContentType { get; }
    }
}
