using System;

namespace VelraTro.Security.Model
{
    /// <summary>
    /// Names the upstream provider a service pushes to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ProviderAttribute : Attribute
    {
        public ProviderAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
