namespace Polenter.Serialization.Core
{
	/// <summary>
	/// Descripes the artificial type of a PropertyArt.
	/// </summary>
	public enum PropertyArt
	{
		/// <summary>
		/// Zero is the default value, so an unset PropertyArt reads as Unknown.
		/// </summary>
		Unknown,
		/// <summary>
		/// A simple .NET value like 2, "it" or ClassA.MyEnumValue.
		/// </summary>
		Simple,
		/// <summary>
		/// A "normal" .NET class.
		/// </summary>
		Complex,
		/// <summary>
		/// All objects that implements the IEnumerable interface.
		/// </summary>
		Collection,
		/// <summary>
		/// All objects that implements the IDictionary interface.
		/// </summary>
		Dictionary,
		/// <summary>
		/// Only one dimension arrays.
		/// </summary>
		SingleDimensionalArray,
		/// <summary>
		/// More than one dimension arrays.
		/// </summary>
		MultiDimensionalArray,
		/// <summary>
		/// An object with a null reference.
		/// </summary>
		Null,
		/// <summary>
		/// An object pointing to another object with the same reference.
		/// </summary>
		Reference
	}

}
