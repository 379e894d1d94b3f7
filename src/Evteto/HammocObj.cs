namespace Evteto
{
	/// <summary>
	/// A vine hammock the monkey is launched from.
	/// </summary>
	public class HammocObj
	{
		/// <summary>
		/// An extra object kept outside the object lists; GameObjManager.Destroy destroys it.
		/// </summary>
		public static GameObj s_extraNearest = null;
	}
}
