using System;
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto
{
	/// <summary>
	/// A chimp critter ("cyrus", "lindy", …; its image on the chimp page), sitting where it is
	/// placed. In Lost and Found it is a lost chimp: it adds itself to the challenge, whose HUD
	/// locator shows where the one being looked for is, and the monkey touching that one has
	/// found it (LostAndFoundChallenge.SetCharTouch).
	/// </summary>
	public class CritterChimpObj : GameObj
	{
		/// <summary>
		/// Its index in the Lost and Found challenge, -1 in any other play.
		/// </summary>
		private int m_index;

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
			return new CritterChimpObj(ref sprite, ref anEntry, aConfig.m_xOffset, aConfig.m_yOffset);
		}

		public CritterChimpObj(ref MeshSprite aSprite, ref TierIniFile.Entry anEntry, float aXoffset, float aYoffset) : base((uint)(1 << (int)Type.TYPE_CRITTER))
		{
			m_renderObj = aSprite;
			m_pos = aSprite.pos();
			SetStart(aSprite);

			GameObj me = this;
			m_bodies.Initialise(ref me, ref anEntry, aXoffset, aYoffset);

			m_index = -1;
			if (ChallengeMode.IsLostAndFound())
			{
				m_index = ((LostAndFoundChallenge)Globals.m_gameAppState.GetChallengeMode()).AddChimp(m_pos);
			}
		}

		public override GameObj.Type GetType()
		{
			return Type.TYPE_CRITTER;
		}

		/// <summary>
		/// Never solid. The monkey touching the chimp being looked for finds it.
		/// </summary>
		public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal)
		{
			if (anObject.GetType() == Type.TYPE_MONKEY && m_index >= 0)
			{
				LostAndFoundChallenge challenge = (LostAndFoundChallenge)Globals.m_gameAppState.GetChallengeMode();
				if (challenge.GetChar() == m_index)
				{
					challenge.SetCharTouch();
				}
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

		public override void Update()
		{
		}
	}
}
