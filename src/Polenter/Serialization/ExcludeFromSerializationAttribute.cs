using System;

namespace Polenter.Serialization
{
    /// <summary>
    /// Used for marking properties which should not be serialized
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class ExcludeFromSerializationAttribute : Attribute
    {

    }
}
