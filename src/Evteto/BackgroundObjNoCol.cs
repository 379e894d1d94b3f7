/*
 * Background scenery object that takes no part in collisions: it reports itself as ignorable,
 * refuses every collision test and ignores collide settings. The constructor adopts an existing
 * sprite as its render object and start state, attaches an animation built from the object
 * definition and level entry, applies the entry's enable rule, and on village maps registers
 * itself with the map by source name. Each Update drives the animation and any spline on that
 * sprite, then copies the sprite position back into m_pos.
 */
using System;
using GameFile=Evteto.GameFiles.TierIniFile;

using Sce.PlayStation.Core;

using Render;

namespace Evteto
{
	public class BackgroundObjNoCol : GameObj
	{
		public override Type GetType()
		{
			return Type.TYPE_IGNORE;
		}

		public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal)
		{
			return false;
		}

		public override void SetCollide(bool aSetting){}

		public MeshSprite GetSprite()
		{
			return(MeshSprite)m_renderObj;
		}

		public BackgroundObjNoCol (ref EnvObject anObjDef, ref MeshSprite aSprite, ref GameFile.Entry anEntry, float aXoffset, float aYoffset)
			: base (2)
		{
			m_renderObj = aSprite;
			m_pos = new Vector2(aSprite.x(), aSprite.y());
			SetStart(aSprite);

			GameObjAnim anim = GameObjAnim.Create(ref anObjDef, ref aSprite, ref anEntry);
			SetAnim(ref anim, anObjDef.IsPropogateSet(), anObjDef.IsPhysicsSet());

			// Disabled when the entry forces it off, or when the entry defers to the default and
			// the object definition is not enabled.
			if ((anEntry.m_enable == GameFile.Enable.ENABLE_OVERRIDE_FALSE) || (anEntry.m_enable == GameFile.Enable.ENABLE_DEFAULT && !anObjDef.IsEnabled()))
			{
				Disable();
			}

			// Held in a local because the Map setters take a ref argument and this cannot be
			// passed by ref.
			GameObj me = this;
			if (Map.Fetch().IsVillage())
			{
				switch (anEntry.m_source)
				{
				case "perfect":{
					Map.Fetch().SetPerfect(ref me);
				}break;
					
				case "totem_enter":
				case "totem_gold":
				{
					if (anEntry.m_source == "totem_enter")
					{
						Map.Fetch().SetTotem(ref me);
					}
					else
					{
						Map.Fetch().SetTotemGold(ref me);
					}
				}break;

				}
			}
		}

		//Update
		public override void Update()
		{
			// Keeps animating while disabled if an animation trigger is still active.
			if (IsEnabled() || (GetAnim() != null && GetAnim().IsTriggerActive()))
			{
				MeshSprite sprite = (MeshSprite)GetRenderObj();
				GameObj me = this;

				if (GetAnim() != null)
					GetAnim().Update(ref me, ref sprite, false);

				if (GetSpline() != null)
				{
					GameObjAnim anim = GetAnim();
					GetSpline().Update(ref me, ref sprite, false, ref anim);
				}

				UpdateHierarchy(sprite);
				m_pos = sprite.pos();
			}
		}

		public override void HandleCapture(ref MeshSprite aDestSprite, CaptureProcess aMessage)
		{
			switch(aMessage)
			{
			case CaptureProcess.CAPTURE_INIT:
			case CaptureProcess.CAPTURE_LOCK:
				{
					MeshSprite sprite = (MeshSprite)m_renderObj;
					float rot = sprite.rot();
					
					// position
					Vector2 pos = new Vector2(0.0f, Globals.m_monkeyCollisSize * (-Map.ART_SCALE * 0.5f));
					pos = pos.Rotate(Utils.DegreesToRadians(rot));
					pos += sprite.pos();
					aDestSprite.SetPos(pos);
					aDestSprite.SetRotation(rot);
				}break;
			}
		}
	}
}
