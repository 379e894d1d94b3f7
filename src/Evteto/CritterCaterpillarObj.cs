using System;
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto
{
	/// <summary>
	/// A caterpillar (critter "caterpillar"), sitting where it is placed, on its branch. The
	/// monkey touching it knocks it off: it falls under the world's gravity, and on reaching the
	/// ground, the bottom of the level, it raises GameEvent.EVENT_CATERPILLAR_HIT_GROUND and is
	/// gone.
	/// </summary>
	public class CritterCaterpillarObj : GameObj
	{
		public enum STATE
		{
			STATE_SIT,
			STATE_FALL
		}

		private STATE m_state;
		/// <summary>
		/// Game units a second.
		/// </summary>
		private Vector2 m_velocity;

		public static GameObj Create(ref TierIniFile aTier, ref TierIniFile.Entry anEntry, ref MapConfig aConfig)
		{
			EnvObject objDef = EnvObject.Find(anEntry.m_source);
			if (objDef == null)
			{
				return null;
			}
			MeshSprite sprite = objDef.CreateSprite(anEntry, aConfig);
			if (sprite == null)
			{
				return null;
			}
			return new CritterCaterpillarObj(ref sprite, ref anEntry, aConfig.m_xOffset, aConfig.m_yOffset);
		}

		public CritterCaterpillarObj(ref MeshSprite aSprite, ref TierIniFile.Entry anEntry, float aXoffset, float aYoffset) : base((uint)(1 << (int)Type.TYPE_CRITTER))
		{
			m_renderObj = aSprite;
			m_pos = aSprite.pos();
			SetStart(aSprite);
			m_state = STATE.STATE_SIT;
			m_velocity = Vector2.Zero;

			GameObj me = this;
			m_bodies.Initialise(ref me, ref anEntry, aXoffset, aYoffset);
		}

		public override GameObj.Type GetType()
		{
			return Type.TYPE_CRITTER;
		}

		/// <summary>
		/// Never solid. The monkey's touch knocks it off; from then on it meets nothing and is
		/// updated wherever the view is, as it falls out of it.
		/// </summary>
		public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal)
		{
			if (anObject.GetType() == Type.TYPE_MONKEY && m_state == STATE.STATE_SIT)
			{
				m_state = STATE.STATE_FALL;
				m_bodies.SetCollide(false);
				PromoteToGlobal();
				AudioData.PlayEffect(AudioData.Backend.m_critterCaterpillar, false);
			}
			return false;
		}

		public override void SetCollide(bool aSetting)
		{
			m_bodies.SetCollide(aSetting && m_state == STATE.STATE_SIT);
		}

		public override void HandleCapture(ref MeshSprite aSprite, CaptureProcess aMessage)
		{
		}

		public override void Update()
		{
			if (!IsEnabled() || m_state != STATE.STATE_FALL)
			{
				return;
			}

			float time = UpdateTime();
			m_velocity += StartConfig.s_box2d.m_gravity * (Physics.Engine.DefaultUnitsPerMetre() * time);
			m_pos += m_velocity * time;
			((MeshSprite)m_renderObj).SetPos(m_pos);

			if (m_pos.Y >= Globals.m_gameObjManager.GetBBox().m_max.Y)
			{
				Disable();
				GameEvent.Raise(GameEvent.EVENT_CATERPILLAR_HIT_GROUND, this);
			}
		}
	}
}
