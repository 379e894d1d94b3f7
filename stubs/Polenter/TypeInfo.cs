// Stands in for Polenter SharpSerializer (Polenter.Serialization.Serializing.TypeInfo): only the members
// the game's SharpSerializer fragments in src/Polenter use.
using System;

namespace Polenter.Serialization.Serializing
{
	/// <summary>
	/// Meta information about a type, kept in a TypeInfoCollection keyed by Type.
	/// </summary>
	public class TypeInfo
	{
		public Type Type { get; set; }
	}
}
