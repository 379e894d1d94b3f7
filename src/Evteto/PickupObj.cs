using System;
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto
{
	/// <summary>
	/// A collectable: a level pickup of the objects file (type "pickup", its kind the
	/// definition's subtype), which counts itself in the map and is collected once when the
	/// monkey touches it, or one shown with a single texture frame, such as the challenge medal,
	/// which stays hidden until the challenge end shows it.
	/// </summary>
	public class PickupObj : GameObj
	{
		/// <summary>
		/// Seconds between the sparkles the crystal eye shows at a gem.
		/// </summary>
		private const float GEM_EYE_TIME = 2.0f;
		/// <summary>
		/// Units a second a banana pulled by the magnet flies to the monkey.
		/// </summary>
		private const float MAGNET_SPEED = 600.0f;

		private ObjectsIniFile.SubType m_subType;
		private bool m_collected;
		private int m_gemIndex;
		/// <summary>
		/// The string of bananas the pickup belongs to (its tier entry's "spline"), or null, and
		/// its place in it.
		/// </summary>
		private MapSpline m_string;
		private int m_stringIndex;
		private float m_eyeTime;
		/// <summary>
		/// The magnet's trail behind the banana it pulls, or 0.
		/// </summary>
		private uint m_magnetHandle;

		public PickupObj(ref TexturePage.Frame aFrame, Vector2 aPos) : base(GameObj.FLAGS_DRAW | GameObj.FLAGS_GLOBAL)
		{
			m_subType = ObjectsIniFile.SubType.MEDAL;
			m_collected = true;
			MeshSprite sprite = new MeshSprite();
			Parent parent = Map.Instance().GetParent();
			sprite.SetParent(ref parent, 1.0f);
			sprite.SetFrame(aFrame);
			sprite.SetDepth(-1.0f);
			m_renderObj = sprite;
			SetStartPos(aPos);
			Disable();
		}

		public PickupObj(ref EnvObject anObjDef, ref MeshSprite aSprite, ref TierIniFile.Entry anEntry, float aXoffset, float aYoffset) : base(GameObj.FLAGS_DRAW)
		{
			m_renderObj = aSprite;
			m_pos = aSprite.pos();
			SetStart(aSprite);
			m_subType = anObjDef.GetSubType();
			m_collected = false;

			GameObjAnim anim = GameObjAnim.Create(ref anObjDef, ref aSprite, ref anEntry);
			SetAnim(ref anim, anObjDef.IsPropogateSet(), true);

			GameObj me = this;
			m_bodies.Initialise(ref me, ref anEntry, aXoffset, aYoffset);

			Map map = Map.Fetch();
			switch (m_subType)
			{
			case ObjectsIniFile.SubType.BANANA:
			case ObjectsIniFile.SubType.BANANA_SMALL:
				map.AddBanana();
				if (anEntry.m_spline != null)
				{
					m_string = map.AddSpline(anEntry.m_spline);
					m_stringIndex = m_string.m_total - 1;
				}
				break;
			case ObjectsIniFile.SubType.GEM:
				m_gemIndex = map.GetGemTotal();
				map.AddGem();
				break;
			}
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
			return new PickupObj(ref objDef, ref sprite, ref anEntry, aConfig.m_xOffset, aConfig.m_yOffset);
		}

		public override GameObj.Type GetType()
		{
			return Type.TYPE_PICKUP;
		}

		/// <summary>
		/// Never solid: the monkey passes through, collecting it (Collect).
		/// </summary>
		public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal)
		{
			return false;
		}

		/// <summary>
		/// A collected pickup meets nothing any more.
		/// </summary>
		public override void SetCollide(bool aSetting)
		{
			m_bodies.SetCollide(aSetting && !m_collected);
		}

		public override void HandleCapture(ref MeshSprite aSprite, CaptureProcess aMessage)
		{
		}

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

			MonkeyObj monkey = MonkeyObj.Instance();
			if (m_collected || monkey == null)
			{
				return;
			}
			if (m_subType == ObjectsIniFile.SubType.GEM && monkey.IsAbilityEnabled(MonkeyObj.Ability.GEM_EYE))
			{
				// The crystal eye: the gem sparkles now and then.
				m_eyeTime -= UpdateTime();
				if (m_eyeTime <= 0.0f)
				{
					m_eyeTime = GEM_EYE_TIME;
					monkey.UseAbility(MonkeyObj.Ability.GEM_EYE);
					Globals.ParticlesEngine().TriggerFile(Globals.m_particlesHash[Globals.ABILITY_GEM_EYE], Map.Fetch().GetParent(), m_pos.X, m_pos.Y);
				}
			}
			if (m_string != null && m_string.m_magnet != 0)
			{
				Pull(monkey, sprite);
			}
		}

		/// <summary>
		/// The magnet pulls the banana to aMonkey, its trail behind it, and it is collected there.
		/// </summary>
		private void Pull(MonkeyObj aMonkey, MeshSprite aSprite)
		{
			Vector2 toMonkey = aMonkey.GetPos() - m_pos;
			float distance = (float)Math.Sqrt(toMonkey.LengthSquared());
			float step = MAGNET_SPEED * UpdateTime();
			if (distance <= step)
			{
				Collect(aMonkey);
				return;
			}
			m_pos += toMonkey * (step / distance);
			aSprite.SetPos(m_pos);

			Particles.Engine2D particles = Globals.ParticlesEngine();
			if (m_magnetHandle != 0 && particles.IsRunning(m_magnetHandle))
			{
				particles.SetContinuous(m_magnetHandle, m_pos.X, m_pos.Y);
			}
			else
			{
				m_magnetHandle = particles.TriggerFile(Globals.m_particlesHash[Globals.BANANA_MAGNET], Map.Fetch().GetParent(), m_pos.X, m_pos.Y);
			}
		}

		/// <summary>
		/// The monkey has touched the pickup: the first touch collects it, into the map's
		/// counters, the achievements and the monkey's pickups; it then disappears.
		/// </summary>
		public void Collect(MonkeyObj aMonkey)
		{
			if (m_collected)
			{
				return;
			}
			m_collected = true;
			m_bodies.SetCollide(false);
			Disable();

			Map map = Map.Fetch();
			switch (m_subType)
			{
			case ObjectsIniFile.SubType.BANANA:
			case ObjectsIniFile.SubType.BANANA_SMALL:
				map.CollectBanana();
				Globals.m_saveData.m_achievements.CollectBanana();
				aMonkey.PickupBanana(m_pos, m_subType == ObjectsIniFile.SubType.BANANA);
				if (m_string != null)
				{
					m_string.m_collectedCount++;
					m_string.m_collectedMask |= (ushort)(1 << m_stringIndex);
					if (m_string.m_collectedCount == m_string.m_total)
					{
						map.CollectSpline();
						Globals.m_saveData.m_achievements.CollectBunch();
						aMonkey.PickupString(m_pos);
					}
					else
					{
						aMonkey.TouchString(m_string);
						// The banana magnet pulls in the rest of a string once one is collected.
						if (m_string.m_magnet == 0 && aMonkey.IsAbilityEnabled(MonkeyObj.Ability.BANANA_MAGNET))
						{
							m_string.m_magnet = 1;
							aMonkey.UseAbility(MonkeyObj.Ability.BANANA_MAGNET);
							AudioData.PlayEffect(AudioData.Backend.m_itemMagnet, false);
						}
					}
				}
				break;
			case ObjectsIniFile.SubType.GEM:
				map.CollectGem(m_gemIndex);
				Globals.m_saveData.m_achievements.CollectOther();
				aMonkey.PickupGem(m_pos);
				break;
			case ObjectsIniFile.SubType.POISON:
				if (ChallengeMode.IsPoisonApple())
				{
					((PoisonAppleChallenge)Globals.m_gameAppState.GetChallengeMode()).TouchedApple();
				}
				Globals.m_saveData.m_achievements.CollectOther();
				aMonkey.PickupOther();
				break;
			default:
				Globals.m_saveData.m_achievements.CollectOther();
				aMonkey.PickupOther();
				break;
			}
		}
	}
}
