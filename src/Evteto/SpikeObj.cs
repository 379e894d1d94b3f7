using System;
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto
{
	/// <summary>
	/// A spike (objects file type "spike"). It is spiky, so the monkey flying into it is stung,
	/// and each time the monkey runs into it it raises GameEvent.EVENT_HIT_SPIKE. The monkey
	/// goes by IsObjectSpiky, not by the type, which is TYPE_IGNORE.
	/// </summary>
	public class SpikeObj : GameObj
	{
		/// <summary>
		/// The monkey has touched it in this frame's physics steps or the last frame's: the same
		/// run into it.
		/// </summary>
		private bool m_touching;

		/// <summary>
		/// The objects file stores a pod as a spike of subtype pod (ObjectsIniFile), so a pod's
		/// definition makes a PodObj.
		/// </summary>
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
			if (objDef.GetSubType() == ObjectsIniFile.SubType.POD)
			{
				return new PodObj(ref objDef, ref sprite, ref anEntry, aConfig.m_xOffset, aConfig.m_yOffset);
			}
			return new SpikeObj(ref objDef, ref sprite, ref anEntry, aConfig.m_xOffset, aConfig.m_yOffset);
		}

		public SpikeObj(ref EnvObject anObjDef, ref MeshSprite aSprite, ref TierIniFile.Entry anEntry, float aXoffset, float aYoffset) : base(GameObj.FLAGS_DRAW)
		{
			m_renderObj = aSprite;
			m_pos = aSprite.pos();
			SetStart(aSprite);
			SetObjectSpiky();
			m_touching = false;

			GameObj me = this;
			m_bodies.Initialise(ref me, ref anEntry, aXoffset, aYoffset);
		}

		public override GameObj.Type GetType()
		{
			return Type.TYPE_IGNORE;
		}

		/// <summary>
		/// Never solid. The monkey's first touch of a run into it raises the event.
		/// </summary>
		public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal)
		{
			if (anObject.GetType() == Type.TYPE_MONKEY && !m_touching)
			{
				m_touching = true;
				GameEvent.Raise(GameEvent.EVENT_HIT_SPIKE, this);
			}
			return false;
		}

		public override void SetCollide(bool aSetting)
		{
			m_bodies.SetCollide(aSetting);
		}

		public override void HandleCapture(ref MeshSprite aSprite, CaptureProcess aMessage)
		{
		}

		/// <summary>
		/// A frame without a touch ends the run into it.
		/// </summary>
		public override void Update()
		{
			if (!IsObjectHit())
			{
				m_touching = false;
			}
			ClearObjectHit();
		}
	}
}
