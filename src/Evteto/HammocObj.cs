using System;
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto
{
	/// <summary>
	/// A vine hammock the monkey is launched from (objects file type "vine"). It counts itself in
	/// the map and has the bodies of its definition; the monkey falling onto them is caught
	/// (MonkeyObj) and sits on it, placed by HandleCapture.
	/// </summary>
	public class HammocObj : GameObj
	{
		/// <summary>
		/// An extra object kept outside the object lists; GameObjManager.Destroy destroys it.
		/// </summary>
		public static GameObj s_extraNearest = null;

		public override GameObj.Type GetType()
		{
			return Type.TYPE_HAMMOC;
		}

		/// <summary>
		/// Never solid: whether the monkey is caught is its own decision.
		/// </summary>
		public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal)
		{
			return false;
		}

		public override void SetCollide(bool aSetting)
		{
			m_bodies.SetCollide(aSetting);
		}

		/// <summary>
		/// The village's top hammock (Map.GetVillagePos): the monkey caught by it is home.
		/// </summary>
		public bool IsHome()
		{
			return GetStart().m_pos.X == Map.Fetch().GetVillagePos().X && GetStart().m_pos.Y == Map.Fetch().GetVillagePos().Y;
		}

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
			return new HammocObj(ref objDef, ref sprite, ref anEntry, aConfig.m_xOffset, aConfig.m_yOffset);
		}

		public HammocObj(ref EnvObject anObjDef, ref MeshSprite aSprite, ref TierIniFile.Entry anEntry, float aXoffset, float aYoffset) : base(GameObj.FLAGS_DRAW)
		{
			m_renderObj = aSprite;
			m_pos = aSprite.pos();
			SetStart(aSprite);

			GameObjAnim anim = GameObjAnim.Create(ref anObjDef, ref aSprite, ref anEntry);
			SetAnim(ref anim, anObjDef.IsPropogateSet(), true);

			GameObj me = this;
			m_bodies.Initialise(ref me, ref anEntry, aXoffset, aYoffset);
			m_rebound.Init(anObjDef.GetReboundMax(), anObjDef.GetReboundScale());

			Map.Fetch().AddHammoc(m_pos);
		}

		/// <summary>
		/// A hammock moved by its animation or path carries its bodies, and the monkey sitting
		/// on it, along.
		/// </summary>
		public override void Update()
		{
			MeshSprite sprite = (MeshSprite)m_renderObj;
			GameObj me = this;
			if (GetAnim() != null)
			{
				GetAnim().Update(ref me, ref sprite, false);
			}
			if (GetSpline() != null)
			{
				GameObjAnim anim = GetAnim();
				GetSpline().Update(ref me, ref sprite, false, ref anim);
			}
			UpdateHierarchy(sprite, m_bodies);
			m_pos = sprite.pos();
		}

		/// <summary>
		/// Seats the monkey's sprite on the hammock: half the monkey's collision size above its
		/// middle, turned with it.
		/// </summary>
		public override void HandleCapture(ref MeshSprite aSprite, CaptureProcess aMessage)
		{
			switch (aMessage)
			{
			case CaptureProcess.CAPTURE_INIT:
			case CaptureProcess.CAPTURE_LOCK:
				{
					MeshSprite sprite = (MeshSprite)m_renderObj;
					float rotation = sprite.rot();
					Vector2 pos = new Vector2(0.0f, Globals.m_monkeyCollisSize * (-Map.ART_SCALE * 0.5f));
					pos = pos.Rotate(Utils.DegreesToRadians(rotation));
					aSprite.SetPos(sprite.pos() + pos);
					aSprite.SetRotation(rotation);
				}
				break;
			}
		}
	}
}
