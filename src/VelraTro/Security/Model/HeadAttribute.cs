using System;

namespace VelraTro.Security.Model
{
    /// <summary>
    /// Sends the property as a request header of the given name instead of in the body.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class HeadAttribute : Attribute
    {
        public HeadAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
