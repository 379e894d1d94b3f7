using System.IO;
using System.Collections.Generic;

namespace Polenter.Serialization.Advanced.Xml
{
	/// <summary>
	/// Reads xml.
	/// </summary>
	public interface IXmlReader
	{
		/// <summary>
		/// Reads an element.
		/// </summary>
		/// <returns></returns>
		string ReadElement();
		/// <summary>
		/// Returns an enumerator to iterate the xml child elements
		/// </summary>
		/// <returns></returns>
		IEnumerable<string> ReadSubElements();
		/// <summary>
		/// Returns the attribute with the given name as string.
		/// </summary>
		/// <param name="attributeName"></param>
		/// <returns></returns>
		string GetAttributeAsString(string attributeName);
		/// <summary>
		/// Returns the attribute with the given name as Type.
		/// </summary>
		/// <param name="attributeName"></param>
		/// <returns></returns>
		System.Type GetAttributeAsType(string attributeName);
		/// <summary>
		/// Returns the attribute with the given name as integer.
		/// </summary>
		/// <param name="attributeName"></param>
		/// <returns></returns>
		int GetAttributeAsInt(string attributeName);
		/// <summary>
		/// Returns the attribute with the given name as array of integers.
		/// </summary>
		/// <param name="attributeName"></param>
		/// <returns></returns>
		int[] GetAttributeAsArrayOfInt(string attributeName);
		/// <summary>
		/// Returns the attribute with the given name as an object of the given type.
		/// Can be used to read simple values (like an integer).
		/// </summary>
		/// <param name="attributeName"></param>
		/// <param name="expectedType"></param>
		/// <returns></returns>
		object GetAttributeAsObject(string attributeName, System.Type expectedType);
		/// <summary>
		/// Opens the reader on the given stream. Don't close the stream here.
		/// </summary>
		/// <param name="stream"></param>
		void Open(Stream stream);
		/// <summary>
		/// Closes the reader.
		/// </summary>
		void Close();
	}

}
