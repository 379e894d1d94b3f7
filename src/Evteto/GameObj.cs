using System;
using Sce.PlayStation.Core;
using Render;

namespace Evteto
{
	/// <summary>
	/// Base of every object placed in a level. GameObjManager and GameObjArea chain objects
	/// through FullNext and UpdateNext and drive their updates.
	/// </summary>
	public abstract class GameObj
	{
		/// <summary>
		/// Object kinds. As a flag, a kind is (1 &lt;&lt; kind), in the low bits of the
		/// constructor flags; the FLAGS_* bits lie above them.
		/// </summary>
		public enum Type
		{
			TYPE_IGNORE = 0,
			TYPE_BACKGROUND = 1,
			TYPE_FLOWER = 2,
			TYPE_CRITTER = 3,
			TYPE_CRITTER_HORNET = 4,
			TYPE_CRITTER_TURRET_BIRD = 5
		}

		/// <summary>
		/// Steps of placing the monkey on an object that captures it.
		/// </summary>
		public enum CaptureProcess
		{
			CAPTURE_INIT,
			CAPTURE_LOCK
		}

		/// <summary>
		/// Physics flags, passed to the constructor like the FLAGS_* values.
		/// </summary>
		public static class Flags
		{
			public const uint IGNORE_GRAVITY = 1 << 19;
			public const uint IGNORE_LEVEL_COLLIDE = 1 << 20;
			public const uint IGNORE_OBJECT_COLLIDE = 1 << 21;
		}

		public const uint FLAGS_DRAW = 1 << 16;
		public const uint FLAGS_LARGE = 1 << 17;
		public const uint FLAGS_GLOBAL = 1 << 18;

		/// <summary>
		/// Rotation and scale the object was placed with.
		/// </summary>
		public class StartInfo
		{
			public float m_rotation;
			public Vector2 m_scale;
		}

		protected Vector2 m_pos;
		protected RenderObj m_renderObj;
		protected GameObjBodies m_bodies;
		protected Rebound m_rebound;

		public GameObj(uint aFlags)
		{
			throw new NotImplementedException();
		}

		public new abstract Type GetType();
		public abstract bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal);
		public abstract void SetCollide(bool aSetting);
		public abstract void HandleCapture(ref MeshSprite aSprite, CaptureProcess aMessage);
		public abstract void Update();

		public void Destroy()
		{
			throw new NotImplementedException();
		}

		public void DestroyPhysicsObjects()
		{
			throw new NotImplementedException();
		}

		public void Enable()
		{
			throw new NotImplementedException();
		}

		public void Disable()
		{
			throw new NotImplementedException();
		}

		public bool IsEnabled()
		{
			throw new NotImplementedException();
		}

		public GameObjAnim GetAnim()
		{
			throw new NotImplementedException();
		}

		public void SetAnim(ref GameObjAnim anAnim, bool aPropogate, bool aPhysics)
		{
			throw new NotImplementedException();
		}

		public void SetAnimInherit()
		{
			throw new NotImplementedException();
		}

		public bool ShouldPropogateAnim()
		{
			throw new NotImplementedException();
		}

		public GameObjSpline GetSpline()
		{
			throw new NotImplementedException();
		}

		public RenderObj GetRenderObj()
		{
			throw new NotImplementedException();
		}

		public void GetBBox(out Box2f aBox)
		{
			throw new NotImplementedException();
		}

		public void SetBBox(GameObj aBBoxSource)
		{
			throw new NotImplementedException();
		}

		public void ClearBBox()
		{
			throw new NotImplementedException();
		}

		public bool HasUpdatedBbox()
		{
			throw new NotImplementedException();
		}

		public uint GetFlags()
		{
			throw new NotImplementedException();
		}

		public GameObj GetChild(uint anIndex)
		{
			throw new NotImplementedException();
		}

		public int GetNumChildren()
		{
			throw new NotImplementedException();
		}

		public GameObj GetParent()
		{
			throw new NotImplementedException();
		}

		public Vector2 GetPos()
		{
			throw new NotImplementedException();
		}

		public GameObj GetFullNext()
		{
			throw new NotImplementedException();
		}

		public void SetFullNext(GameObj aNext)
		{
			throw new NotImplementedException();
		}

		public GameObj GetUpdateNext()
		{
			throw new NotImplementedException();
		}

		public void SetUpdateNext(GameObj aNext)
		{
			throw new NotImplementedException();
		}

		public bool HasUpdated(uint anUpdateIndex)
		{
			throw new NotImplementedException();
		}

		public void SetUpdated(uint anUpdateIndex)
		{
			throw new NotImplementedException();
		}

		public void PreUpdate()
		{
			throw new NotImplementedException();
		}

		public void PostUpdate()
		{
			throw new NotImplementedException();
		}

		public bool IsObjectGlobal()
		{
			throw new NotImplementedException();
		}

		public void SetObjectGlobal()
		{
			throw new NotImplementedException();
		}

		public void PromoteToGlobal()
		{
			throw new NotImplementedException();
		}

		public void SetArea(ref GameObjArea anArea)
		{
			throw new NotImplementedException();
		}

		public void SetStart(MeshSprite aSprite)
		{
			throw new NotImplementedException();
		}

		public StartInfo GetStart()
		{
			throw new NotImplementedException();
		}

		public void SetStartPos(Vector2 aPos)
		{
			throw new NotImplementedException();
		}

		public bool IsObjectHit()
		{
			throw new NotImplementedException();
		}

		public void ClearObjectHit()
		{
			throw new NotImplementedException();
		}

		public void SetObjectSpiky()
		{
			throw new NotImplementedException();
		}

		public void SetExplodeable()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Seconds this object advances in the current update.
		/// </summary>
		public float UpdateTime()
		{
			throw new NotImplementedException();
		}

		public void UpdateHierarchy(MeshSprite aSprite)
		{
			throw new NotImplementedException();
		}

		public void UpdateHierarchy(MeshSprite aSprite, GameObjBodies aBodies)
		{
			throw new NotImplementedException();
		}
	}
}
