using System;

namespace VelraTro.Security.Model
{
    /// <summary>
    /// Keeps the property out of the request body.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NotParameterAttribute : Attribute
    {
    }
}
