using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Box2D.XNA;
using Render;

namespace Evteto
{
	/// <summary>
	/// The player's monkey. One exists while a level is played; Instance returns it, or null.
	/// Tier.Load makes it at the level's chimp start, and it first sits in the hammock below. A
	/// touch that starts on it aims it (STATE_AIMING) through the launch pointer: it will fly the
	/// way it is dragged, the drag's length giving the power, while the vine pulls it back the
	/// other way. Released outside the compass's inner ring, it is launched as a dynamic body:
	/// it flies under gravity, bounces off solid objects, collects the pickups it touches and is
	/// caught by the next hammock it falls onto. Lost out of the bottom or a side of the level,
	/// it is put back in the hammock it left. Caught by the home hammock, it has finished
	/// (STATE_FINISHED).
	/// </summary>
	public class MonkeyObj : GameObj
	{
		public enum State
		{
			STATE_AIMING,
			STATE_FINISHED,
			/// <summary>
			/// Made, not yet seated: the first update puts it in the hammock below its start.
			/// </summary>
			STATE_START,
			STATE_SITTING,
			STATE_FLYING
		}

		/// <summary>
		/// What the shop's items let it do, one for each item (s_abilityItems).
		/// </summary>
		public enum Ability
		{
			AUTOOPEN_FLOWER,
			BANANA_MAGNET,
			GEM_EYE,
			SHIELD,
			IRON_SKULL,
			LAUNCH_PREVIEW,
			CLOCK_EXTEND,
			BUG_BOMB,
			NUM_ABILITIES
		}

		/// <summary>
		/// The item (SaveData.IAP_ITEM_*) behind each Ability.
		/// </summary>
		private static int[] s_abilityItems = new int[]
		{
			SaveData.IAP_ITEM_GREEN_FINGERS,
			SaveData.IAP_ITEM_BANANA_MAGNET,
			SaveData.IAP_ITEM_HILITE_GEMS,
			SaveData.IAP_ITEM_SHIELD,
			SaveData.IAP_ITEM_IRON_SKULL,
			SaveData.IAP_ITEM_LAUNCH_PREVIEW,
			SaveData.IAP_ITEM_CLOCK_EXTEND,
			SaveData.IAP_ITEM_BUG_REPELLENT
		};

		/// <summary>
		/// Launch speed at full power, metres a second: up to about two and a half hammocks of
		/// the climb (150 units apart) up.
		/// </summary>
		public const float LAUNCH_SPEED = 22.0f;
		/// <summary>
		/// Share of its speed it keeps bouncing off a solid object.
		/// </summary>
		private const float RESTITUTION = 0.5f;
		/// <summary>
		/// Hitting something at this speed or more (metres a second) is a hard hit.
		/// </summary>
		private const float HARD_HIT_SPEED = 10.0f;
		/// <summary>
		/// Seconds sitting untouched before it falls asleep.
		/// </summary>
		private const float SLEEP_TIME = 10.0f;
		/// <summary>
		/// Seconds it stays happy after landing from a flight that collected something.
		/// </summary>
		private const float HAPPY_TIME = 2.0f;
		/// <summary>
		/// Seconds a gem takes to pick up.
		/// </summary>
		private const float GEM_PICKUP_TIME = 1.0f;
		/// <summary>
		/// Seconds after a sting in which it cannot be stung again.
		/// </summary>
		private const float STING_TIME = 1.0f;
		/// <summary>
		/// Bananas dropped by a sting.
		/// </summary>
		private const int STING_BANANAS = 1;
		/// <summary>
		/// A banana is worth its place in the flight's run, up to this.
		/// </summary>
		private const int MAX_RUN_VALUE = 9;
		/// <summary>
		/// The launch preview shows where the monkey will be every PREVIEW_STEP seconds of its
		/// flight, for PREVIEW_TIME seconds.
		/// </summary>
		private const float PREVIEW_STEP = 0.1f;
		private const float PREVIEW_TIME = 1.0f;

		private static MonkeyObj s_instance = null;

		private State m_state;
		private HammocObj m_hammoc;
		private HammocObj m_caughtBy;
		private float m_radius;
		private float m_stateTime;
		private bool m_wasTouching;
		private Vector2 m_aimDir;
		private float m_aimLength;
		private bool m_hasLastAim;
		private Vector2 m_lastAimDir;
		private float m_lastAimLength;
		private bool m_asleep;
		private bool m_chaseHold;
		private bool m_collectedInFlight;
		private int m_bananaRun;
		private List<MapSpline> m_flightStrings = new List<MapSpline>();
		private float m_happyTime;
		private float m_gemTime;
		private float m_stingTime;
		private int m_stingCount;
		private bool m_unlockSound;
		private bool m_endZoomAnim;
		private bool[] m_abilityUsed = new bool[(int)Ability.NUM_ABILITIES];
		private Vector2[] m_preview = new Vector2[(int)(PREVIEW_TIME / PREVIEW_STEP)];
		private GameObj m_burst;
		private PickupObj m_medal;
		private TexturePage m_page;

		public static MonkeyObj Instance()
		{
			// GameObjManager.Destroy disables it with its level; it is never disabled in play.
			if (s_instance != null && !s_instance.IsEnabled())
			{
				return null;
			}
			return s_instance;
		}

		public MonkeyObj(Vector2 aStartPos) : base(GameObj.FLAGS_DRAW | GameObj.FLAGS_GLOBAL)
		{
			s_instance = this;
			m_state = State.STATE_START;
			m_chaseHold = ChallengeMode.IsChase();
			m_radius = Globals.m_monkeyCollisSize * Map.ART_SCALE * 0.5f;

			Costumes.Load(Globals.m_saveData.m_purchases.GetCostumeEquipped());
			m_page = Costumes.GetTexturePage();
			TexturePage.Frame frame = m_page.FindFrame("sit");
			MeshSprite sprite = new MeshSprite();
			Parent parent = Map.Instance().GetParent();
			sprite.SetParent(ref parent, 1.0f);
			sprite.SetFrame(frame);
			sprite.SetDepth(-1.0f);
			float size = Globals.m_monkeySpriteSize * Map.ART_SCALE;
			sprite.SetScale(new Vector2(size / frame.m_origSize.X, size / frame.m_origSize.Y));
			m_renderObj = sprite;
			SetStartPos(aStartPos);

			GameObj me = this;
			m_bodies.InitialiseDynamic(ref me, aStartPos, m_radius, RESTITUTION, Globals.COLLISION_MONKEY);
		}

		public override GameObj.Type GetType()
		{
			return Type.TYPE_MONKEY;
		}

		/// <summary>
		/// Called from the physics step for each body it touches while it flies (sitting, it
		/// meets nothing). A hammock below it as it falls catches it; a pickup is collected; a
		/// spiky critter stings; a solid prop is hit (a nest bursts). Only props are solid; it
		/// bounces off them (RESTITUTION).
		/// </summary>
		public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal)
		{
			if (m_state != State.STATE_FLYING)
			{
				return false;
			}
			Vector2 velocity = m_bodies.GetBody().GetLinearVelocity();
			switch (anObject.GetType())
			{
			case Type.TYPE_HAMMOC:
				// aNormal points from the monkey to the hammock.
				if (velocity.Y > 0.0f && aNormal.Y > 0.5f && m_caughtBy == null)
				{
					m_caughtBy = (HammocObj)anObject;
				}
				return false;

			case Type.TYPE_PICKUP:
				((PickupObj)anObject).Collect(this);
				return false;

			case Type.TYPE_BACKGROUND:
				{
					// How fast it is moving into the prop, metres a second (0 once it bounces off).
					float speed = Math.Max(0.0f, velocity.X * aNormal.X + velocity.Y * aNormal.Y);
					BackgroundObj prop = anObject as BackgroundObj;
					if (prop != null)
					{
						prop.Hit(ref aPos, speed);
						if (prop.IsCollideNever())
						{
							return false;
						}
					}
					if (anObject.IsExplodeable())
					{
						m_burst = anObject;
					}
					else if (speed > 1.0f)
					{
						AudioData.PlayEffect(speed >= HARD_HIT_SPEED ? AudioData.Backend.m_impact_branch_heavy : AudioData.Backend.m_impact_branch, false);
					}
					if (speed > 0.0f && aNormal.Y < -0.5f)
					{
						Globals.m_saveData.m_achievements.MonkeyHitHead(speed >= HARD_HIT_SPEED);
					}
					return true;
				}
			}

			if (anObject.IsObjectSpiky() && m_stingTime <= 0.0f)
			{
				Sting(anObject);
			}
			return false;
		}

		/// <summary>
		/// Sitting, it meets nothing.
		/// </summary>
		public override void SetCollide(bool aSetting)
		{
			m_bodies.SetCollide(aSetting);
		}

		/// <summary>
		/// The monkey captures nothing itself.
		/// </summary>
		public override void HandleCapture(ref MeshSprite aSprite, GameObj.CaptureProcess aMessage)
		{
		}

		public override void Update()
		{
			float time = UpdateTime();
			m_stateTime += time;
			m_happyTime = Math.Max(0.0f, m_happyTime - time);
			m_gemTime = Math.Max(0.0f, m_gemTime - time);
			m_stingTime = Math.Max(0.0f, m_stingTime - time);

			if (m_unlockSound)
			{
				m_unlockSound = false;
				AudioData.PlayEffect(AudioData.Common.m_unlockLevel, false);
			}
			if (m_burst != null)
			{
				m_burst.Destroy();
				m_burst = null;
				AudioData.PlayEffect(AudioData.Backend.m_impact_nest_explode, false);
			}

			// In a challenge the screens before and after it take the touches, not the monkey.
			bool touching = Input.GetNumTouches() > 0 && (Globals.m_gameAppState.GetChallengeMode() == null || Globals.m_gameAppState.IsChallengeActive());
			bool pressed = touching && !m_wasTouching;
			m_wasTouching = touching;

			switch (m_state)
			{
			case State.STATE_START:
				UpdateStart();
				break;
			case State.STATE_SITTING:
				UpdateSitting(pressed, time);
				break;
			case State.STATE_AIMING:
				UpdateAiming(touching);
				break;
			case State.STATE_FLYING:
				UpdateFlying();
				break;
			case State.STATE_FINISHED:
				Seat();
				break;
			}

			if (m_medal != null)
			{
				m_medal.SetStartPos(m_pos - new Vector2(0.0f, m_radius * 2.0f));
			}
		}

		/// <summary>
		/// Seats it in the hammock nearest below its start, as if it had always sat there; with
		/// none below, it falls from its start.
		/// </summary>
		private void UpdateStart()
		{
			HammocObj nearest = null;
			float nearestDistance = float.MaxValue;
			for (GameObj obj = Globals.m_gameObjManager.GetFullList(); obj != null; obj = obj.GetFullNext())
			{
				if (obj.GetType() == Type.TYPE_HAMMOC && obj.GetPos().Y >= m_pos.Y)
				{
					float distance = (obj.GetPos() - m_pos).LengthSquared();
					if (distance < nearestDistance)
					{
						nearest = (HammocObj)obj;
						nearestDistance = distance;
					}
				}
			}
			if (nearest != null)
			{
				SitIn(nearest);
			}
			else
			{
				SetState(State.STATE_FLYING);
			}
		}

		/// <summary>
		/// Waits for a touch on it to start aiming; left alone, it falls asleep.
		/// </summary>
		private void UpdateSitting(bool aPressed, float aTime)
		{
			Seat();
			LaunchPointer pointer = GetLaunchPointer();
			if (aPressed && !m_chaseHold && (Input.TouchFetch(0).GetStartPos() - GetScreenPos()).LengthSquared() < Globals.m_compassOuter * Globals.m_compassOuter)
			{
				WakeUp();
				if (m_hasLastAim)
				{
					pointer.LastAim(GetScreenPos(), m_lastAimDir, m_lastAimLength);
				}
				m_aimLength = 0.0f;
				AudioData.PlayEffect(AudioData.Backend.m_vineStretch, false);
				SetState(State.STATE_AIMING);
				return;
			}
			if (aPressed)
			{
				WakeUp();
			}
			else if (!m_asleep && m_stateTime >= SLEEP_TIME)
			{
				m_asleep = true;
				AudioData.PlayEffect(AudioData.Backend.m_sleepStart, false);
				AudioData.PlayEffect(AudioData.Backend.m_sleepLoop, true);
			}
			if (m_asleep)
			{
				Globals.m_saveData.m_achievements.MonkeySleep(aTime);
			}
			SetFrame(m_asleep ? "sleep" : (IsHappy() ? "happy" : "sit"));
		}

		/// <summary>
		/// While the finger stays down the pointer follows it and the monkey is pulled back away
		/// from it (up to Globals.m_vineStretchLimit metres at full power); when it lifts, the
		/// monkey is launched, or stays if the finger lifted inside the compass's inner ring.
		/// </summary>
		private void UpdateAiming(bool aTouching)
		{
			Seat();
			LaunchPointer pointer = GetLaunchPointer();
			Vector2 screenPos = GetScreenPos();
			Vector2 pull = Input.TouchFetch(0).GetCurrentPos() - screenPos;
			float length = (float)Math.Sqrt(pull.LengthSquared());
			if (length > 0.0f)
			{
				m_aimDir = pull * (1.0f / length);
				m_aimLength = length;
				pointer.Aim(screenPos, m_aimDir, m_aimLength);
			}
			if (IsAbilityEnabled(Ability.LAUNCH_PREVIEW))
			{
				UseAbility(Ability.LAUNCH_PREVIEW);
				Preview(pointer);
			}

			if (aTouching)
			{
				float stretch = pointer.GetPower() * Globals.m_vineStretchLimit * Physics.Engine.DefaultUnitsPerMetre();
				MeshSprite sprite = GetSprite();
				sprite.SetPos(sprite.pos() - m_aimDir * stretch);
				SetFrame("aim");
			}
			else if (m_aimLength < Globals.m_compassInner)
			{
				pointer.Clear();
				SetState(State.STATE_SITTING);
			}
			else
			{
				Launch(pointer);
			}
		}

		/// <summary>
		/// The launch preview: where the launch aimed now would carry it, under the world's
		/// gravity, through nothing in its way, on the screen.
		/// </summary>
		private void Preview(LaunchPointer aPointer)
		{
			float angle = Utils.DegreesToRadians(aPointer.GetAngle());
			Vector2 velocity = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * (aPointer.GetPower() * LAUNCH_SPEED);
			Vector2 gravity = Physics.Engine.GetEngine().World().Gravity;
			for (int i = 0; i < m_preview.Length; i++)
			{
				float time = (i + 1) * PREVIEW_STEP;
				Vector2 pos = m_pos + (velocity * time + gravity * (0.5f * time * time)) * Physics.Engine.DefaultUnitsPerMetre();
				m_preview[i] = pos.Vector2Transform(Map.Fetch().GetParent().m_matrix);
			}
			aPointer.Preview(m_preview);
		}

		/// <summary>
		/// Follows its body; the hammock that caught it in the step seats it.
		/// </summary>
		private void UpdateFlying()
		{
			b2Body body = m_bodies.GetBody();
			m_pos = body.GetPosition() * Physics.Engine.DefaultUnitsPerMetre();
			MeshSprite sprite = GetSprite();
			sprite.SetPos(m_pos);
			sprite.SetRotation(0.0f);
			if (body.GetLinearVelocity().X < 0.0f)
			{
				sprite.SetFlags((uint)MeshSprite.Flags.FLAG_XFLIP | (uint)MeshSprite.Flags.FLAG_UPDATE_MATRIX_LOCAL);
			}
			else if (body.GetLinearVelocity().X > 0.0f)
			{
				sprite.ClearFlags((uint)MeshSprite.Flags.FLAG_XFLIP);
				sprite.SetFlags((uint)MeshSprite.Flags.FLAG_UPDATE_MATRIX_LOCAL);
			}
			SetFrame("fly");

			if (m_caughtBy != null)
			{
				Land(m_caughtBy);
			}
			else if (IsLost())
			{
				Globals.m_saveData.m_achievements.MonkeyFall();
				EndFlight();
				if (m_hammoc != null)
				{
					SitIn(m_hammoc);
				}
			}
		}

		/// <summary>
		/// Wholly out of the level's box (GameObjManager.GetBBox): below its lowest object, or
		/// past its left or right side.
		/// </summary>
		private bool IsLost()
		{
			Box2f level = Globals.m_gameObjManager.GetBBox();
			return m_pos.Y - m_radius > level.m_max.Y || m_pos.X + m_radius < level.m_min.X || m_pos.X - m_radius > level.m_max.X;
		}

		private void Launch(LaunchPointer aPointer)
		{
			float angle = Utils.DegreesToRadians(aPointer.GetAngle());
			float power = aPointer.GetPower();
			aPointer.StopAiming();
			m_hasLastAim = true;
			m_lastAimDir = m_aimDir;
			m_lastAimLength = m_aimLength;

			Seat();
			b2Body body = m_bodies.GetBody();
			body.SetTransform(m_pos * (1.0f / Physics.Engine.DefaultUnitsPerMetre()), 0.0f);
			body.SetLinearVelocity(new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * (power * LAUNCH_SPEED));
			m_bananaRun = 0;
			m_collectedInFlight = false;
			SetState(State.STATE_FLYING);

			if (power < Globals.m_monkeyReleaseLow)
			{
				AudioData.PlayEffect(AudioData.Backend.m_vineReleaseLow, false);
			}
			else if (power < Globals.m_monkeyReleaseMid)
			{
				AudioData.PlayEffect(AudioData.Backend.m_vineReleaseMid, false);
			}
			else
			{
				AudioData.PlayEffect(AudioData.Backend.m_vineReleaseHigh, false);
			}
			TriggerParticle(GetLaunchParticle(), m_pos);
			Globals.m_saveData.m_achievements.MonkeyTwang(power);
			GameEvent.Raise(GameEvent.EVENT_TWANG, this);
		}

		/// <summary>
		/// The launch effect of the costume worn, or of the green fingers ability.
		/// </summary>
		private int GetLaunchParticle()
		{
			if (IsAbilityEnabled(Ability.AUTOOPEN_FLOWER))
			{
				return Globals.LAUNCH_GREEN_FINGERS;
			}
			switch (Globals.m_saveData.m_purchases.GetCostumeEquipped())
			{
			case SaveData.IAP_COSTUMES_SUPER_CHUCK:
				return Globals.LAUNCH_SUPER_CHUCK;
			case SaveData.IAP_COSTUMES_SUPER_LINDY:
				return Globals.LAUNCH_SUPER_LINDY;
			}
			return Globals.LAUNCH_STANDARD;
		}

		/// <summary>
		/// Caught by aHammoc after a flight: the landing events and achievement; happy if the
		/// flight collected something; home if it is the home hammock.
		/// </summary>
		private void Land(HammocObj aHammoc)
		{
			EndFlight();
			SitIn(aHammoc);
			AudioData.PlayEffect(AudioData.Backend.m_chimpCaptureStart, false);
			if (m_collectedInFlight)
			{
				m_happyTime = HAPPY_TIME;
			}
			Globals.m_saveData.m_achievements.MonkeyLand();
			GameEvent.Raise(GameEvent.EVENT_MONKEY_HIT_HAMMOC, aHammoc);
			GameEvent.Raise(GameEvent.EVENT_MONKEY_LANDED, aHammoc);
			if (aHammoc.IsHome())
			{
				SetState(State.STATE_FINISHED);
			}
		}

		/// <summary>
		/// A string of bananas begun in the flight and not finished is failed.
		/// </summary>
		private void EndFlight()
		{
			for (int i = 0; i < m_flightStrings.Count; i++)
			{
				if (m_flightStrings[i].m_collectedCount < m_flightStrings[i].m_total)
				{
					Globals.m_saveData.m_achievements.BananaStringFailed();
					TriggerParticle(Globals.BANANA_FAIL, m_pos);
				}
			}
			m_flightStrings.Clear();
		}

		/// <summary>
		/// Sits in aHammoc, stopped, meeting nothing.
		/// </summary>
		private void SitIn(HammocObj aHammoc)
		{
			m_hammoc = aHammoc;
			m_caughtBy = null;
			SetCollide(false);
			SetState(State.STATE_SITTING);
			MeshSprite sprite = GetSprite();
			sprite.ClearFlags((uint)MeshSprite.Flags.FLAG_XFLIP);
			sprite.SetFlags((uint)MeshSprite.Flags.FLAG_UPDATE_MATRIX_LOCAL);
			aHammoc.HandleCapture(ref sprite, CaptureProcess.CAPTURE_INIT);
			Seat();
			SetFrame("sit");
		}

		/// <summary>
		/// Keeps it on its hammock, its body with it at rest.
		/// </summary>
		private void Seat()
		{
			MeshSprite sprite = GetSprite();
			m_hammoc.HandleCapture(ref sprite, CaptureProcess.CAPTURE_LOCK);
			m_pos = sprite.pos();
			b2Body body = m_bodies.GetBody();
			body.SetTransform(m_pos * (1.0f / Physics.Engine.DefaultUnitsPerMetre()), 0.0f);
			body.SetLinearVelocity(Vector2.Zero);
		}

		private void SetState(State aState)
		{
			m_state = aState;
			m_stateTime = 0.0f;
			SetCollide(aState == State.STATE_FLYING);
		}

		private void WakeUp()
		{
			m_stateTime = 0.0f;
			if (m_asleep)
			{
				m_asleep = false;
				AudioData.Stop(AudioData.Backend.m_sleepLoop);
				AudioData.PlayEffect(AudioData.Backend.m_sleepEnd, false);
			}
		}

		/// <summary>
		/// A shield, while one is held, takes the sting: it is used up in a burst of stars and
		/// nothing else happens.
		/// </summary>
		private void Sting(GameObj aCritter)
		{
			m_stingTime = STING_TIME;
			if (IsAbilityEnabled(Ability.SHIELD))
			{
				UseAbility(Ability.SHIELD);
				TriggerParticle(Globals.ABILITY_SHIELD, m_pos);
				return;
			}
			m_stingCount++;
			AudioData.PlayEffect(AudioData.Backend.m_chimpSpike[Random.U32((uint)AudioData.Backend.m_chimpSpike.Length)], false);
			if (Map.Fetch().GetBananaCurrent() > 0)
			{
				Map.Fetch().DropBananas(STING_BANANAS);
				TriggerParticle(Globals.BANANA_DROP, m_pos);
			}
			GameEvent.Raise(GameEvent.EVENT_HIT_LADYBIRD, aCritter);
		}

		private LaunchPointer GetLaunchPointer()
		{
			return (LaunchPointer)Globals.m_gameUi.FindComponent(LaunchPointer.GetID());
		}

		/// <summary>
		/// Where it is on the screen, in UI units.
		/// </summary>
		private Vector2 GetScreenPos()
		{
			return m_pos.Vector2Transform(Map.Fetch().GetParent().m_matrix);
		}

		private void SetFrame(string aName)
		{
			GetSprite().SetAnimFrame(m_page.FindFrame(aName));
		}

		private static void TriggerParticle(int aParticle, Vector2 aPos)
		{
			Globals.ParticlesEngine().TriggerFile(Globals.m_particlesHash[aParticle], Map.Fetch().GetParent(), aPos.X, aPos.Y);
		}

		/// <summary>
		/// A banana collected at aPos: part of the flight's run.
		/// </summary>
		public void PickupBanana(Vector2 aPos, bool aLarge)
		{
			m_collectedInFlight = true;
			TriggerParticle(aLarge ? Globals.BANANA_LARGE : Globals.BANANA_SMALL, aPos);
			PickupBananaRun(1, true);
			Map map = Map.Fetch();
			if (map.GetBananaCollected() == map.GetBananaTotal())
			{
				AudioData.PlayEffect(AudioData.Backend.m_collectBananaAll, false);
			}
		}

		/// <summary>
		/// aCount nanas collected: shown over the monkey and flown to the counter. With aRun they
		/// are the next of the flight's run of bananas, worth aCount times their place in it (up
		/// to MAX_RUN_VALUE), each place with its own sound.
		/// </summary>
		public void PickupBananaRun(int aCount, bool aRun)
		{
			int value = aCount;
			if (aRun)
			{
				m_bananaRun++;
				value = aCount * Math.Min(m_bananaRun, MAX_RUN_VALUE);
				AudioData.PlayEffect(AudioData.Backend.m_collectBanana[Math.Min(m_bananaRun, AudioData.Backend.m_collectBanana.Length) - 1], false);
			}
			else
			{
				AudioData.PlayEffect(AudioData.Backend.m_collectBanana[0], false);
			}

			int points = -1;
			switch (value)
			{
			case 100:
				points = Points.SCORE_PLUS100;
				break;
			case 200:
				points = Points.SCORE_PLUS200;
				break;
			case 1000:
				points = Points.SCORE_PLUS1000;
				break;
			case 10000:
				points = Points.SCORE_PLUS10000;
				break;
			default:
				if (value >= 1 && value <= MAX_RUN_VALUE)
				{
					points = Points.SCORE_PLUS1 + value - 1;
				}
				break;
			}
			((Points)Globals.m_gameUi.FindComponent(Points.GetID())).Start(points, GetScreenPos());
			((DropBananas)Globals.m_gameUi.FindComponent(DropBananas.GetID())).PickupBananas(value);
		}

		/// <summary>
		/// A string of bananas finished at aPos.
		/// </summary>
		public void PickupString(Vector2 aPos)
		{
			TriggerParticle(Globals.BANANA_BUNCH, aPos);
		}

		/// <summary>
		/// A banana of aString, not its last, collected in this flight.
		/// </summary>
		public void TouchString(MapSpline aString)
		{
			if (!m_flightStrings.Contains(aString))
			{
				m_flightStrings.Add(aString);
			}
		}

		public void PickupGem(Vector2 aPos)
		{
			m_collectedInFlight = true;
			m_gemTime = GEM_PICKUP_TIME;
			TriggerParticle(Globals.GEM_APPEAR, aPos);
			AudioData.PlayEffect(AudioData.Backend.m_collectGem, false);
		}

		public void PickupOther()
		{
			m_collectedInFlight = true;
			AudioData.PlayEffect(AudioData.Backend.m_collectItem, false);
		}

		public State GetState()
		{
			return m_state;
		}

		/// <summary>
		/// A butterfly from a flower it opened joins it.
		/// </summary>
		public void AddButterfly()
		{
			ButterflyObj.Gain(1);
		}

		/// <summary>
		/// In a chase it waits in its hammock for the countdown's GO.
		/// </summary>
		public void ClearChaseHold()
		{
			m_chaseHold = false;
		}

		public bool IsChaseHold()
		{
			return m_chaseHold;
		}

		/// <summary>
		/// The hammock it sits in, or was last launched from.
		/// </summary>
		public GameObj GetLaunchHammoc()
		{
			return m_hammoc;
		}

		public MeshSprite GetSprite()
		{
			return (MeshSprite)m_renderObj;
		}

		public Vector2 GetSpriteScale()
		{
			return GetSprite().scale();
		}

		/// <summary>
		/// Stings taken in this level.
		/// </summary>
		public int GetStingCount()
		{
			return m_stingCount;
		}

		public bool HasReachedHome()
		{
			return m_state == State.STATE_FINISHED;
		}

		/// <summary>
		/// An ability is there while its item is equipped (the shop equips what it sells) and
		/// one is held, and for the rest of the level once one is used; the shield's only while
		/// one is held.
		/// </summary>
		public bool IsAbilityEnabled(Ability anAbility)
		{
			SaveData.Purchase purchases = Globals.m_saveData.m_purchases;
			int item = s_abilityItems[(int)anAbility];
			return (m_abilityUsed[(int)anAbility] && anAbility != Ability.SHIELD) || (purchases.Test(1u << item) && purchases.GetItemCount(item) > 0);
		}

		/// <summary>
		/// The first use in a level uses up one item; each hit a shield takes uses up one.
		/// </summary>
		public void UseAbility(Ability anAbility)
		{
			if (!m_abilityUsed[(int)anAbility] || anAbility == Ability.SHIELD)
			{
				m_abilityUsed[(int)anAbility] = true;
				Globals.m_saveData.m_purchases.UseItem(s_abilityItems[(int)anAbility]);
			}
		}

		public bool IsEndZoomAnim()
		{
			return m_endZoomAnim;
		}

		/// <summary>
		/// It cheers while the level's end closes in on it.
		/// </summary>
		public void SetEndZoomAnim()
		{
			m_endZoomAnim = true;
			SetFrame("happy");
		}

		public bool IsFlying()
		{
			return m_state == State.STATE_FLYING;
		}

		/// <summary>
		/// Happy for a while after landing from a flight that collected something.
		/// </summary>
		public bool IsHappy()
		{
			return m_happyTime > 0.0f;
		}

		public bool IsPickingUpGem()
		{
			return m_gemTime > 0.0f;
		}

		/// <summary>
		/// The challenge's medal, shown over its head from now on.
		/// </summary>
		public void PickupMedal(ref PickupObj aMedal)
		{
			m_medal = aMedal;
			m_medal.SetStartPos(m_pos - new Vector2(0.0f, m_radius * 2.0f));
		}

		/// <summary>
		/// The unlock sound plays at its next update.
		/// </summary>
		public void QueueUnlockSound()
		{
			m_unlockSound = true;
		}
	}
}
