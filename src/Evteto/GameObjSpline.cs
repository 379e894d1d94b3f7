using System;
using Render;

namespace Evteto
{
	/// <summary>
	/// Moves a game object along the spline its tier entry names.
	/// </summary>
	public class GameObjSpline
	{
		public void Update(ref GameObj anObj, ref MeshSprite aSprite, bool aTouching, ref GameObjAnim anAnim)
		{
			throw new NotImplementedException();
		}
	}
}
