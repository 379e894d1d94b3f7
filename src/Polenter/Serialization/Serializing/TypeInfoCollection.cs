using System;
using System.Collections.ObjectModel;

namespace Polenter.Serialization.Serializing
{
    /// <summary>
    /// Holds meta information about types.
    /// It is used in the serialization process.
    /// </summary>
    public sealed class TypeInfoCollection:KeyedCollection<Type ,TypeInfo>
    {
        /// <summary>
        /// Returns null if the supplied type cannot be found
        /// </summary>
        public TypeInfo TryGetTypeInfo(Type type)
        {
            // The Contains check avoids the KeyNotFoundException the indexer throws for an unknown
            // type.
            if (Contains(type) == false) return null;
            return this[type];
        }

        /// <summary>
        /// Items are keyed by their Type, so adding a second TypeInfo with the same Type throws.
        /// </summary>
        protected override Type GetKeyForItem(TypeInfo item)
        {
            return item.Type;
        }
    }
}
