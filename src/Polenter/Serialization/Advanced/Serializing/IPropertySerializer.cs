using System;
using System.IO;
using Polenter.Serialization.Core;

namespace Polenter.Serialization.Advanced.Serializing
{
	/// <summary>
	/// Transforms a Property into serialized data (like binary or xml).<br></br>
	/// </summary>
	public interface IPropertySerializer
	{
		/// <summary>
		/// Opens the serializer.
		/// </summary>
		/// <param name="stream"></param>
		void Open(Stream stream);
		/// <summary>
		/// Serializes the given property.
		/// </summary>
		/// <param name="property"></param>
		void Serialize(Property property);
		/// <summary>
		/// Closes the serializer.
		/// </summary>
		void Close();
	}

	/// <summary>
	/// Returns a string for a .NET type.
	/// </summary>
	public interface ITypeNameConverter
	{
		/// <summary>
		/// Returns a string for the given type.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		string ConvertToTypeName(Type type);
		/// <summary>
		/// Returns a .NET type which is defined by the given string.
		/// The string can be created with a method like CreateStringRepresentation."
		/// </summary>
		/// <param name="typeName"></param>
		/// <returns></returns>
		Type ConvertToType(string typeName);
	}

}
