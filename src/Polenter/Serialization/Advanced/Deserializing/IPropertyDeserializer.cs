using System.IO;

namespace Polenter.Serialization.Advanced.Deserializing
{
	/// <summary>
	/// Reads text and transforms it into a property.
	/// </summary>
	public interface IPropertyDeserializer
	{
		/// <summary>
		/// Opens the deserializer.
		/// </summary>
		/// <param name="stream"></param>
		void Open(Stream stream);
		/// <summary>
		/// Returns a property built from the given stream.
		/// </summary>
		/// <returns></returns>
		Core.Property Deserialize();
		/// <summary>
		/// Closes the deserializer.
		/// </summary>
		void Close();
	}

}
