using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Render;

namespace Evteto
{
	/// <summary>
	/// Base of every object placed in a level. GameObjManager and GameObjArea chain objects
	/// through FullNext and UpdateNext and drive their updates. Tier.Load links an object to the
	/// parent its tier entry names; the object keeps its animation, its spline movement, its
	/// physics bodies and the pose it was placed with.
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
			TYPE_CRITTER_TURRET_BIRD = 5,
			TYPE_MONKEY = 6,
			TYPE_HAMMOC = 7,
			TYPE_PICKUP = 8,
			TYPE_CAMERA = 9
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
		/// Physics flags, passed to the constructor like the FLAGS_* values. An object with
		/// IGNORE_LEVEL_COLLIDE passes through the level's bodies (Globals.COLLISION_BACKGROUND),
		/// one with IGNORE_OBJECT_COLLIDE through the bodies of everything but the level and the
		/// monkey (Globals.COLLISION_MONKEY). IGNORE_GRAVITY concerns bodies that fall; the bodies
		/// GameObjBodies makes are moved by the game and do not.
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
		/// Position, rotation and scale the object was placed with.
		/// </summary>
		public class StartInfo
		{
			public Vector2 m_pos;
			public float m_rotation;
			public Vector2 m_scale;
		}

		protected Vector2 m_pos;
		protected RenderObj m_renderObj;
		protected GameObjBodies m_bodies;
		protected Rebound m_rebound;

		private uint m_flags;
		private bool m_enabled;
		private bool m_objectHit;
		private bool m_spiky;
		private bool m_explodeable;
		private StartInfo m_start;
		private GameObj m_fullNext;
		private GameObj m_updateNext;
		private uint m_updateIndex;
		private GameObjArea m_area;
		private GameObj m_parent;
		private List<GameObj> m_children;
		private GameObjAnim m_anim;
		private bool m_animPropogate;
		private bool m_animPhysics;
		private bool m_animInherit;
		private GameObjSpline m_spline;
		private bool m_hasBBox;
		private Box2f m_bbox;

		public GameObj(uint aFlags)
		{
			m_flags = aFlags;
			m_enabled = true;
			m_pos = Vector2.Zero;
			m_start = new StartInfo();
			m_start.m_scale = Vector2.One;
			m_children = new List<GameObj>();
			m_bodies = new GameObjBodies();
			m_rebound = new Rebound();
			m_bbox.Reset();
		}

		public new abstract Type GetType();
		public abstract bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal);
		public abstract void SetCollide(bool aSetting);
		public abstract void HandleCapture(ref MeshSprite aSprite, CaptureProcess aMessage);
		public abstract void Update();

		/// <summary>
		/// The contact callback of the physics world (Physics.Engine.SetCollisCallback); the
		/// user data of a body's fixtures is its GameObj. Objects whose bodies have collision
		/// off, or whose flags keep them apart, do not meet and pass through each other. Objects
		/// that meet are both marked hit and both asked through CollideWith (each with the normal
		/// pointing away from itself); the contact is solid only if both answer true. A body
		/// that belongs to no object is solid.
		/// </summary>
		public static bool Collide(object anObject1, object anObject2, ref Vector2 aPos, ref Vector2 aNormal)
		{
			GameObj obj1 = anObject1 as GameObj;
			GameObj obj2 = anObject2 as GameObj;
			if (obj1 == null || obj2 == null)
			{
				return true;
			}
			if (!obj1.m_bodies.IsColliding() || !obj2.m_bodies.IsColliding() || obj1.Ignores(obj2) || obj2.Ignores(obj1))
			{
				return false;
			}

			obj1.m_objectHit = true;
			obj2.m_objectHit = true;
			Vector2 reverseNormal = aNormal * -1.0f;
			bool solid1 = obj1.CollideWith(ref obj2, ref aPos, ref aNormal);
			bool solid2 = obj2.CollideWith(ref obj1, ref aPos, ref reverseNormal);
			return solid1 && solid2;
		}

		private bool Ignores(GameObj anOther)
		{
			int category = anOther.m_bodies.GetCategory();
			if ((m_flags & Flags.IGNORE_LEVEL_COLLIDE) != 0 && category == Globals.COLLISION_BACKGROUND)
			{
				return true;
			}
			if ((m_flags & Flags.IGNORE_OBJECT_COLLIDE) != 0 && category != Globals.COLLISION_BACKGROUND && category != Globals.COLLISION_MONKEY)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Removes the object's bodies and hides it. Safe to call more than once.
		/// </summary>
		public void Destroy()
		{
			DestroyPhysicsObjects();
			Disable();
		}

		public void DestroyPhysicsObjects()
		{
			m_bodies.Destroy();
		}

		public void Enable()
		{
			m_enabled = true;
			if (m_renderObj != null)
			{
				m_renderObj.Enable(true);
			}
		}

		/// <summary>
		/// A disabled object is not drawn.
		/// </summary>
		public void Disable()
		{
			m_enabled = false;
			if (m_renderObj != null)
			{
				m_renderObj.Enable(false);
			}
		}

		public bool IsEnabled()
		{
			return m_enabled;
		}

		public GameObjAnim GetAnim()
		{
			return m_anim;
		}

		/// <summary>
		/// aPropogate: the animation moves the children too; aPhysics: it moves the object's
		/// bodies (see UpdateHierarchy).
		/// </summary>
		public void SetAnim(ref GameObjAnim anAnim, bool aPropogate, bool aPhysics)
		{
			m_anim = anAnim;
			m_animPropogate = aPropogate;
			m_animPhysics = aPhysics;
		}

		/// <summary>
		/// From now on UpdateHierarchy carries the object along with its parent's animation.
		/// </summary>
		public void SetAnimInherit()
		{
			m_animInherit = true;
		}

		public bool ShouldPropogateAnim()
		{
			return m_animPropogate;
		}

		public GameObjSpline GetSpline()
		{
			return m_spline;
		}

		/// <summary>
		/// Sets the object moving along a path. Its box then covers the whole path, so the
		/// object is updated wherever along it the object is.
		/// </summary>
		public void SetSpline(GameObjSpline aSpline)
		{
			m_spline = aSpline;
			Box2f sprite;
			GetBBox(out sprite);
			m_spline.GetBBox(out m_bbox);
			Vector2 half = (sprite.m_max - sprite.m_min) * 0.5f;
			m_bbox.m_min = m_bbox.m_min - half;
			m_bbox.m_max = m_bbox.m_max + half;
			m_hasBBox = true;
		}

		public RenderObj GetRenderObj()
		{
			return m_renderObj;
		}

		/// <summary>
		/// The box set for the object (HasUpdatedBbox), else its render object's, else its
		/// position.
		/// </summary>
		public void GetBBox(out Box2f aBox)
		{
			if (m_hasBBox)
			{
				aBox = m_bbox;
			}
			else if (m_renderObj != null)
			{
				m_renderObj.GetBbox(out aBox);
			}
			else
			{
				aBox = new Box2f();
				aBox.Reset();
				aBox.Combine(m_pos);
			}
		}

		/// <summary>
		/// Takes the box of aBBoxSource (an ancestor that moves) as this object's box.
		/// </summary>
		public void SetBBox(GameObj aBBoxSource)
		{
			aBBoxSource.GetBBox(out m_bbox);
			m_hasBBox = true;
		}

		public void ClearBBox()
		{
			m_hasBBox = false;
		}

		/// <summary>
		/// True while the object has a box of its own (SetBBox, SetSpline) rather than its render
		/// object's; such an object is updated even while its area is off screen.
		/// </summary>
		public bool HasUpdatedBbox()
		{
			return m_hasBBox;
		}

		public uint GetFlags()
		{
			return m_flags;
		}

		/// <summary>
		/// Makes this object a child of aParent.
		/// </summary>
		public void SetParent(GameObj aParent)
		{
			m_parent = aParent;
			aParent.m_children.Add(this);
		}

		public GameObj GetChild(uint anIndex)
		{
			return m_children[(int)anIndex];
		}

		public int GetNumChildren()
		{
			return m_children.Count;
		}

		public GameObj GetParent()
		{
			return m_parent;
		}

		public Vector2 GetPos()
		{
			return m_pos;
		}

		public GameObj GetFullNext()
		{
			return m_fullNext;
		}

		public void SetFullNext(GameObj aNext)
		{
			m_fullNext = aNext;
		}

		public GameObj GetUpdateNext()
		{
			return m_updateNext;
		}

		public void SetUpdateNext(GameObj aNext)
		{
			m_updateNext = aNext;
		}

		public bool HasUpdated(uint anUpdateIndex)
		{
			return m_updateIndex == anUpdateIndex;
		}

		public void SetUpdated(uint anUpdateIndex)
		{
			m_updateIndex = anUpdateIndex;
		}

		/// <summary>
		/// The manager calls PreUpdate, Update, PostUpdate in turn; nothing needs doing before
		/// or after an object's own Update at this level.
		/// </summary>
		public void PreUpdate()
		{
		}

		public void PostUpdate()
		{
		}

		public bool IsObjectGlobal()
		{
			return (m_flags & FLAGS_GLOBAL) != 0;
		}

		public void SetObjectGlobal()
		{
			m_flags |= FLAGS_GLOBAL;
		}

		/// <summary>
		/// Moves the object from its area to the manager's global list, which is updated every
		/// frame wherever the view is.
		/// </summary>
		public void PromoteToGlobal()
		{
			if (!IsObjectGlobal())
			{
				GameObj me = this;
				if (m_area != null)
				{
					m_area.RemoveObj(ref me);
				}
				Globals.m_gameObjManager.AddToGlobalList(me);
			}
		}

		public void SetArea(ref GameObjArea anArea)
		{
			m_area = anArea;
		}

		/// <summary>
		/// Takes the sprite's position, rotation and scale as the pose the object was placed
		/// with; animations and bodies move relative to it.
		/// </summary>
		public void SetStart(MeshSprite aSprite)
		{
			m_start.m_pos = aSprite.pos();
			m_start.m_rotation = aSprite.rot();
			m_start.m_scale = aSprite.scale();
		}

		public StartInfo GetStart()
		{
			return m_start;
		}

		/// <summary>
		/// Places the object, and its sprite, at aPos and takes that as its start position.
		/// </summary>
		public void SetStartPos(Vector2 aPos)
		{
			m_pos = aPos;
			m_start.m_pos = aPos;
			MeshSprite sprite = m_renderObj as MeshSprite;
			if (sprite != null)
			{
				sprite.SetPos(aPos);
			}
		}

		/// <summary>
		/// True once a body of this object has met another object's since ClearObjectHit.
		/// </summary>
		public bool IsObjectHit()
		{
			return m_objectHit;
		}

		public void ClearObjectHit()
		{
			m_objectHit = false;
		}

		/// <summary>
		/// Marks the object as one that hurts the monkey.
		/// </summary>
		public void SetObjectSpiky()
		{
			m_spiky = true;
		}

		public bool IsObjectSpiky()
		{
			return m_spiky;
		}

		/// <summary>
		/// Marks the object as one that bursts when the monkey hits it (the nests).
		/// </summary>
		public void SetExplodeable()
		{
			m_explodeable = true;
		}

		public bool IsExplodeable()
		{
			return m_explodeable;
		}

		/// <summary>
		/// Seconds this object advances in the current update: the game's fixed step times the
		/// steps of this frame (Globals.m_timeStep, m_timeTicks).
		/// </summary>
		public float UpdateTime()
		{
			return Globals.m_timeStep * Globals.m_timeTicks;
		}

		/// <summary>
		/// Once SetAnimInherit has been called, carries the sprite along with the parent's
		/// sprite: the object's placed offset from the parent (plus its own animation) turned by
		/// the parent's turn since it was placed.
		/// </summary>
		public void UpdateHierarchy(MeshSprite aSprite)
		{
			MeshSprite parentSprite = (m_parent != null) ? m_parent.m_renderObj as MeshSprite : null;
			if (m_animInherit && parentSprite != null)
			{
				GameObjAnim.Status status = (m_anim != null) ? m_anim.GetStatus() : null;
				Vector2 offset = m_start.m_pos - m_parent.m_start.m_pos;
				float rotation = m_start.m_rotation;
				if (status != null)
				{
					offset = offset + status.m_pos;
					rotation = rotation + status.m_rotation;
				}
				float turn = parentSprite.rot() - m_parent.m_start.m_rotation;
				aSprite.SetPos(parentSprite.pos() + offset.Rotate(Utils.DegreesToRadians(turn)));
				aSprite.SetRotation(rotation + turn);
			}
		}

		/// <summary>
		/// As UpdateHierarchy(aSprite); when the object's animation moves its physics, the
		/// bodies then follow the sprite.
		/// </summary>
		public void UpdateHierarchy(MeshSprite aSprite, GameObjBodies aBodies)
		{
			UpdateHierarchy(aSprite);
			if (m_animPhysics)
			{
				aBodies.Animate(aSprite.pos() - m_start.m_pos, aSprite.rot() - m_start.m_rotation);
			}
		}
	}
}
