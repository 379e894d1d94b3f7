using System;
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto
{
	/// <summary>
	/// A beetle (critters "beetle1" to "beetle4"), sitting where it is placed. The monkey
	/// touching it hits it: it raises GameEvent.EVENT_HIT_BEETLE and flies off straight away from
	/// the monkey, gone once it is off the screen.
	/// </summary>
	public class CritterBeetleObj : GameObj
	{
		public enum STATE
		{
			STATE_SIT,
			STATE_FLY
		}

		/// <summary>
		/// Game units a second, as fast as a fleeing hornet (CritterHornetObj).
		/// </summary>
		private const float FLIGHT_SPEED = 420.0f;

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
			return new CritterBeetleObj(ref sprite, ref anEntry, aConfig.m_xOffset, aConfig.m_yOffset);
		}

		public CritterBeetleObj(ref MeshSprite aSprite, ref TierIniFile.Entry anEntry, float aXoffset, float aYoffset) : base((uint)(1 << (int)Type.TYPE_CRITTER))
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
		/// Never solid. The monkey's touch hits it; from then on it meets nothing and is updated
		/// wherever the view is, as it flies out of it.
		/// </summary>
		public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal)
		{
			if (anObject.GetType() == Type.TYPE_MONKEY && m_state == STATE.STATE_SIT)
			{
				m_state = STATE.STATE_FLY;
				m_bodies.SetCollide(false);
				PromoteToGlobal();

				Vector2 away = m_pos - anObject.GetPos();
				float length = (float)Math.Sqrt(away.LengthSquared());
				m_velocity = (length > 0.0f) ? away * (FLIGHT_SPEED / length) : new Vector2(0.0f, -FLIGHT_SPEED);

				AudioData.PlayEffect(AudioData.Backend.m_critterBeetleFlight, false);
				GameEvent.Raise(GameEvent.EVENT_HIT_BEETLE, this);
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
			if (!IsEnabled() || m_state != STATE.STATE_FLY)
			{
				return;
			}

			MeshSprite sprite = (MeshSprite)m_renderObj;
			m_pos += m_velocity * UpdateTime();
			sprite.SetPos(m_pos);
			if (!sprite.IsOnscreen())
			{
				Disable();
			}
		}
	}
}
