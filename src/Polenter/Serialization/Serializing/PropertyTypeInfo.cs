using System;
using Polenter.Serialization.Core;

namespace Polenter.Serialization.Serializing
{
    /// <summary>
    /// Holds information about the value type of a property
    /// </summary>
    public sealed class PropertyTypeInfo<TProperty> where TProperty : Property
    {
        /// <summary>
        /// The actual value type comes from property.Type, and valueType is stored as the expected
        /// type. property must not be null.
        /// </summary>
        public PropertyTypeInfo(TProperty property, Type valueType)
        {
            Property = property;
            ExpectedPropertyType = valueType;
            ValueType = property.Type;
            Name = property.Name;
        }

        /// <summary>
        /// Expected and actual types are given separately. Only the name is read from property.
        /// </summary>
        public PropertyTypeInfo(TProperty property, Type expectedPropertyType, Type valueType)
        {
            Property = property;
            ExpectedPropertyType = expectedPropertyType;
            ValueType = valueType;
            Name = property.Name;
        }

        /// <summary>
        /// The expected (declared) property type
        /// </summary>
        public Type ExpectedPropertyType { get; set; }

        /// <summary>
        /// The real property value 
        /// </summary>
        public Type ValueType { get; set; }

        public string Name { get; set; }

        public TProperty Property { get; set; }
    }
}
