using Polenter.Serialization.Advanced.Binary;
using Sce.PlayStation.Core;

namespace Polenter.Serialization
{
	/// <summary>
	/// Selects the binary layout, so data must be read back in the same mode it was written with.
	/// </summary>
	public enum BinarySerializationMode
	{
		/// <summary>
		/// Optimized for getting serialized data size as small as possible.
		/// </summary>
		SizeOptimized,
		/// <summary>
		/// Like a data packet.
		/// Optimized for the maximal speed while serializing/deserializing your data.
		/// </summary>
		Burst
	}

}
