using System;
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto
{
	/// <summary>
	/// A pod (objects file type "pod", which the objects file stores as a spike of subtype pod;
	/// SpikeObj.Create makes it). The monkey touching it pops it: it raises
	/// GameEvent.EVENT_POD_POPPED and is gone.
	/// </summary>
	public class PodObj : GameObj
	{
		private bool m_popped;

		public PodObj(ref EnvObject anObjDef, ref MeshSprite aSprite, ref TierIniFile.Entry anEntry, float aXoffset, float aYoffset) : base(GameObj.FLAGS_DRAW)
		{
			m_renderObj = aSprite;
			m_pos = aSprite.pos();
			SetStart(aSprite);
			m_popped = false;

			GameObj me = this;
			m_bodies.Initialise(ref me, ref anEntry, aXoffset, aYoffset);
		}

		public override GameObj.Type GetType()
		{
			return Type.TYPE_IGNORE;
		}

		/// <summary>
		/// Never solid: the monkey passes through, popping it.
		/// </summary>
		public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal)
		{
			if (anObject.GetType() == Type.TYPE_MONKEY && !m_popped)
			{
				m_popped = true;
				m_bodies.SetCollide(false);
				Disable();
				GameEvent.Raise(GameEvent.EVENT_POD_POPPED, this);
			}
			return false;
		}

		/// <summary>
		/// A popped pod meets nothing any more.
		/// </summary>
		public override void SetCollide(bool aSetting)
		{
			m_bodies.SetCollide(aSetting && !m_popped);
		}

		public override void HandleCapture(ref MeshSprite aSprite, CaptureProcess aMessage)
		{
		}

		public override void Update()
		{
		}
	}
}
