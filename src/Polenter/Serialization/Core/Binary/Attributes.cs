/*
 * Distinct byte codes from 101 to 110, one for each attribute kind named here, used by the binary
 * serialization format to tag its data.
 */
namespace Polenter.Serialization.Core.Binary
{
    public class Attributes
    {
        public const byte DimensionCount = 101;
        public const byte ElementType = 102;
        public const byte Indexes = 103;
        public const byte KeyType = 104;
        public const byte Length = 105;
        public const byte LowerBound = 106;
        public const byte Name = 107;
        public const byte Type = 108;
        public const byte Value = 109;
        public const byte ValueType = 110;
    }
}
