using System;
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto
{
	/// <summary>
	/// The animations of one game object, from its definition's anim lines.
	/// </summary>
	public class GameObjAnim
	{
		/// <summary>
		/// What fired a trigger.
		/// </summary>
		public enum Statement
		{
			USER
		}

		/// <summary>
		/// The animated values at the current time.
		/// </summary>
		public class Status
		{
			public Vector2 m_scale;
		}

		public static GameObjAnim Create(ref EnvObject anObjDef, ref MeshSprite aSprite, ref TierIniFile.Entry anEntry)
		{
			throw new NotImplementedException();
		}

		public Status GetStatus()
		{
			throw new NotImplementedException();
		}

		public bool IsTriggerActive()
		{
			throw new NotImplementedException();
		}

		public void SetPos(Vector2 aPos, float aVelocity)
		{
			throw new NotImplementedException();
		}

		public void Update(ref GameObj anObj, ref MeshSprite aSprite, bool aTouching)
		{
			throw new NotImplementedException();
		}

		public void Broadcast(ref GameObj anObj, string aMessage)
		{
			throw new NotImplementedException();
		}

		public void BroadcastEffects(ref GameObj anObj, string aMessage)
		{
			throw new NotImplementedException();
		}

		public void StopAnims()
		{
			throw new NotImplementedException();
		}

		public void Trigger(ref GameObj anObj, Statement aStatement, float aValue1, float aValue2, Vector2 aVec)
		{
			throw new NotImplementedException();
		}

		public void TriggerCollision(ref GameObj anObj, Vector2 aPos)
		{
			throw new NotImplementedException();
		}
	}
}
