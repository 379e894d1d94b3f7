namespace Polenter.Serialization.Advanced.Binary
{
	/// <summary>
	/// Something like a System.IO.BinaryReader for reading *exactly*
	/// what the IBinaryWriter interface writes to the stream.
	/// </summary>
	public interface IBinaryReader
	{
		/// <summary>
		/// Reads the id of the element
		/// </summary>
		/// <returns></returns>
		byte ReadElementId();
		/// <summary>
		/// Reads the .NET type.
		/// </summary>
		/// <returns></returns>
		System.Type ReadType();
		/// <summary>
		/// Reads an integer.
		/// </summary>
		/// <returns></returns>
		int ReadNumber();
		/// <summary>
		/// Reads an array of integers.
		/// </summary>
		/// <returns></returns>
		int[] ReadNumbers();
		/// <summary>
		/// Reads a string.
		/// </summary>
		/// <returns></returns>
		string ReadName();
		/// <summary>
		/// Reads a simple .NET type (e. g. int, string, double).
		/// </summary>
		/// <param name="expectedType"></param>
		/// <returns></returns>
		object ReadValue(System.Type expectedType);
		/// <summary>
		/// Opens the reader on the stream. Don't close the stream here.
		/// </summary>
		/// <param name="stream"></param>
		void Open(System.IO.Stream stream);
		/// <summary>
		/// Closes the reader.
		/// </summary>
		void Close();
	}
}
