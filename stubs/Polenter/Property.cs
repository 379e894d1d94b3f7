// Stands in for Polenter SharpSerializer (Polenter.Serialization.Core.Property): only the members the
// game's SharpSerializer fragments in src/Polenter use.
using System;

namespace Polenter.Serialization.Core
{
	/// <summary>
	/// A serialized member: its name and the type of its value.
	/// </summary>
	public abstract class Property
	{
		public string Name { get; set; }
		public Type Type { get; set; }
	}
}
