using System;
using Sce.PlayStation.Core;
using Evteto.GameFiles;

namespace Evteto
{
	/// <summary>
	/// The physics bodies of one game object, built from the colliders of its definition.
	/// </summary>
	public class GameObjBodies
	{
		public void Initialise(ref GameObj anObj, ref TierIniFile.Entry anEntry, float aXoffset, float aYoffset)
		{
			throw new NotImplementedException();
		}

		public void SetCollide(bool aSetting)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Moves the bodies by the change of the object's position and angle since it was placed.
		/// </summary>
		public void Animate(Vector2 aPosDiff, float anAngleDiff)
		{
			throw new NotImplementedException();
		}
	}
}
