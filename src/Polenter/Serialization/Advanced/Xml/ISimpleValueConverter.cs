using System;

namespace Polenter.Serialization.Advanced.Xml
{
	/// <summary>
	/// Converts a simple value like an integer or string into
	/// a string representation which can be stored in the xml file.<br></br>
	/// </summary>
	public interface ISimpleValueConverter
	{
		/// <summary>
		/// Converts the given value to its string representation
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		string ConvertToString(object value);
		/// <summary>
		/// Converts the given string to a value of the given type
		/// </summary>
		/// <param name="text"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		object ConvertFromString(string text,Type type);
	}

}
