/*
 * Runs a hive critter as a timed state machine that owns a fixed pool of hornets. On its first
 * update the hive reads its lives as a chain of single-child objects, then guards while spawning
 * hornets one at a time. A flying monkey that comes close, or a hit on the hive, moves the swarm
 * point from the hive toward the monkey's launch hammock and back again. Hornets read that point
 * through GetSwarmPos and ask ShouldHit whether they may hurt. Each lost life raises the hornet
 * target, and losing the last life disables the hive and awards a banana.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto {

	public class CritterHiveObj: GameObj {

		// Fixed hive stats
		public enum STATE {
			STATE_NOWT,
			STATE_FIND_HIVE,
			STATE_GUARD_HIVE,
			STATE_SWARM_READY,
			STATE_SWARM_ATTACK,
			STATE_SWARM_RETURN,
			/// <summary>
			/// MAX_HIVE_LIVES and MAX_HORNETS are only read as int caps through casts, not as
			/// states: MAX_HORNETS sizes the hornet pool and caps the target count, and
			/// MAX_HIVE_LIVES limits how deep the chain of hive pieces is followed.
			/// </summary>
			MAX_HIVE_LIVES = 4,
			MAX_HORNETS = 6,
		};

		/// <summary>
		/// These timers use the units of UpdateTime. A hornet spawns once more than 0.5 has passed
		/// since the last one, and the monkey's approach only counts after 0.5 in guard.
		/// </summary>
		static private float GUARD_SPAWN_TIME = 0.5f;
		static private float GUARD_ACTIVE_TIME = 0.5f;
		static private float SWARM_READY_TIME = 0.5f;
		/// <summary>
		/// The outward flight lasts 3.5 and the return 0.5, so a hit during the attack rescales the
		/// elapsed time by 0.5 / 3.5 to keep the same path fraction.
		/// </summary>
		static private float SWARM_ATTACK_TIME = 3.5f;
		static private float SWARM_RETURN_TIME = 0.5f;

		// Dynamic hive stuff
		private CritterHiveObj.STATE	m_state;
		/// <summary>
		/// SetState resets this to zero. It counts up in most states, but counts down in
		/// SWARM_RETURN, where it starts at the return fraction.
		/// </summary>
		private float					m_stateTime;
		private float					m_spawnTime;
		private bool					m_isChallengeHive;
		/// <summary>
		/// This is the number of chained hive pieces found. HasBeenHit detects a hit when the
		/// current lives count differs from m_hiveLast.
		/// </summary>
		private int						m_hiveTotal;
		private int						m_hiveLast;
		/// <summary>
		/// Hive pieces in chain order: index i holds the piece i + 1 levels below the hive.
		/// </summary>
		private List<GameObj>			m_hiveObjects;
		/// <summary>
		/// The hornets circle this point. It rests at the hive position and moves toward
		/// m_swarmTarget during an attack.
		/// </summary>
		private Vector2					m_swarmPos;
		private Vector2					m_swarmTarget;
		/// <summary>
		/// m_hornetsCurrent is the next pool index to spawn and also the count already released;
		/// spawning stops once it reaches m_hornetsTarget.
		/// </summary>
		private int						m_hornetsCurrent;
		private int						m_hornetsTarget;
		/// <summary>
		/// The constructor fills this with MAX_HORNETS entries. An entry is null when its sprite
		/// could not be made.
		/// </summary>
		private List<CritterHornetObj>	m_hornetObjects;
		/// <summary>
		/// Zero means no sound is held; the sound helpers test against it before starting or
		/// stopping.
		/// </summary>
		private uint					m_sfxHandle;
		private bool					m_sfxAngry;
		private float					m_sfxVolume;
		private static float			m_sfxTargetVolume;
		private float					m_sfxIniVolume;
		private float					m_angryTime;

		// Stats for debugging
		static public int				m_visibleHornets;
		static public int				m_angryHornets;

		/// <summary>
		/// Returns null when the entry's source has no object definition or the definition gives no
		/// sprite. Otherwise it builds the hive and attaches the definition's animation to the
		/// hive's own sprite.
		/// </summary>
		public static CritterHiveObj Create(ref TierIniFile aTier, ref TierIniFile.Entry anEntry, ref MapConfig aConfig) {
			EnvObject obj_def = EnvObject.Find(anEntry.m_source);
			if (obj_def == null) {
				return null;
			}
			Render.MeshSprite sprite = obj_def.CreateSprite(anEntry, aConfig);
			if (sprite == null) {
				return null;
			}
			CritterHiveObj hive_obj = new CritterHiveObj(obj_def, sprite, anEntry, aConfig);
			Render.MeshSprite hive_sprite = (Render.MeshSprite)hive_obj.GetRenderObj();
			GameObjAnim obj_anim = GameObjAnim.Create(ref obj_def, ref hive_sprite, ref anEntry);
			hive_obj.SetAnim(ref obj_anim, obj_def.IsPropogateSet(), obj_def.IsPhysicsSet());
			return hive_obj;
		}

		public CritterHiveObj(EnvObject anObjectDef, Render.MeshSprite aSprite, TierIniFile.Entry anEntry, MapConfig aConfig)  : base(GameObj.Flags.IGNORE_GRAVITY) {

			aSprite.ClearFlags((int)Render.MeshSprite.Flags.FLAG_YFLIP);
			m_pos = aSprite.pos();
			m_renderObj = aSprite;
			SetStart(aSprite);

			// Stat stuff
			m_spawnTime = 0.0f;
			m_hiveTotal = m_hiveLast = 0;
			m_hornetsCurrent = m_hornetsTarget = 0;
			m_isChallengeHive = false;

			// Initial state
			SetState(CritterHiveObj.STATE.STATE_FIND_HIVE);

			// Sfx stuff
			m_sfxHandle = 0;
			m_sfxAngry = false;
			m_sfxVolume = m_sfxTargetVolume = m_sfxIniVolume = 1.0f;		// Until we establish otherwise
			m_angryTime = 0.0f;

			m_visibleHornets = 0;

			// Hornet stuff
			m_swarmPos = m_pos;

			// Lists
			m_hornetObjects = new List<CritterHornetObj>();
			m_hiveObjects = new List<GameObj>();

			// Create a full compliment of hornet objects then we don't have to juggle them and no sprites are created at runtime
			// Once a hornet has been spawned, it's left running forever
			for (int i = 0; i < (int)CritterHiveObj.STATE.MAX_HORNETS; i++) {
				// When sprite creation fails, null is stored at this index, so the pool indices
				// still line up with the spawn count.
				CritterHornetObj hornet_obj = null;
				Render.MeshSprite hornet_sprite = anObjectDef.CreateSprite(anEntry, aConfig);
				if (hornet_sprite != null) {
					// Hornet stuff
					hornet_obj = new CritterHornetObj(anObjectDef, hornet_sprite, anEntry, aConfig);
					hornet_obj.SetHive(this);
					// The hornet stays disabled until the guard state enables it and sets
					// STATE_SPAWN.
					hornet_obj.Disable();
					Globals.m_gameObjManager.AddObj(hornet_obj);
				}
				m_hornetObjects.Add(hornet_obj);
			}

			// Increment bananas for hives
			Map map = Map.Fetch();
			// Each hive counts as one banana for the map; HasBeenHit collects it when the last
			// life goes.
			map.AddBanana();
			map.TrackNewInstance(Map.TRACK_HIVES);
		}

		/// <summary>
		/// Once disabled, for example after its last life is lost, the hive stops running its state
		/// machine.
		/// </summary>
		public override void Update() {
			if (IsEnabled()) {
				switch(m_state) {
					case CritterHiveObj.STATE.STATE_NOWT:			{ break; }
					case CritterHiveObj.STATE.STATE_FIND_HIVE:		{ UpdateStateFindHive(); break; }
					case CritterHiveObj.STATE.STATE_GUARD_HIVE:		{ UpdateStateGuardHive(); break; }
					case CritterHiveObj.STATE.STATE_SWARM_READY:	{ UpdateStateSwarmReady(); break; }
					case CritterHiveObj.STATE.STATE_SWARM_ATTACK:	{ UpdateStateSwarmAttack(); break; }
					case CritterHiveObj.STATE.STATE_SWARM_RETURN:	{ UpdateStateSwarmReturn(); break; }
				}
			}
		}

		/// <summary>
		/// TYPE_IGNORE, together with the no-op collision overrides, keeps the hive body inert; the
		/// lives come from its child pieces.
		/// </summary>
		public override GameObj.Type GetType() {
			return GameObj.Type.TYPE_IGNORE;
		}

		public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal) {
			return false;
		}

		public override void SetCollide(bool aBoolean) {
		}

		public override void HandleCapture(ref Render.MeshSprite aSprite, GameObj.CaptureProcess aMessage) {

		}

		public void SetSwarmPos(Vector2 aPos) {
			m_swarmPos = aPos;
		}

		public Vector2 GetSwarmPos() {
			return m_swarmPos;
		}

		/// <summary>
		/// Called every frame of SWARM_ATTACK, so m_angryHornets grows by one per attack frame, not
		/// by one per hornet.
		/// </summary>
		public void SetIsAngry() {
			m_angryTime = 0.5f;
			m_angryHornets += 1;
		}

		public void SetHornetVisible() {
			m_visibleHornets += 1;
		}

		public bool IsChallengeHive() {
			return m_isChallengeHive;
		}

		/// <summary>
		/// Hornets call this to switch their collision on and off. A challenge hive leaves the
		/// answer to the challenge mode and never hits when no challenge is active. Any other hive
		/// hits except in GUARD_HIVE, SWARM_READY and SWARM_RETURN.
		/// </summary>
		public bool ShouldHit() {
			if (IsChallengeHive()) {
				if (Globals.m_gameAppState.IsChallengeActive()) {
					StingInTheTailChallenge eventMode = (StingInTheTailChallenge)Globals.m_gameAppState.GetChallengeMode();
					return eventMode.ShouldHitPlayer();
				}
				return false;
			}
			return (m_state != CritterHiveObj.STATE.STATE_SWARM_RETURN && m_state != CritterHiveObj.STATE.STATE_GUARD_HIVE && m_state != CritterHiveObj.STATE.STATE_SWARM_READY);
		}

		// Set our state machine
		private void SetState(CritterHiveObj.STATE aNewState) {
			m_state = aNewState;
			m_stateTime = 0.0f;
			switch (m_state) {
				// The target is taken once, on entering the attack. Without a monkey or hammock,
				// the previous target is kept.
				case CritterHiveObj.STATE.STATE_SWARM_ATTACK: {
					MonkeyObj monkey = MonkeyObj.Instance();
					// No monkey? No swarm
					if (monkey != null && monkey.GetLaunchHammoc() != null) {
						m_swarmTarget = monkey.GetLaunchHammoc().GetPos();
					}
					break;
				}
			}
		}

		// Find out how many lives a hive has
		private int GetHiveLives() {
			for (int i = 0; i < m_hiveTotal; i++) {
				if (m_hiveObjects[i].IsEnabled()) {
					return m_hiveTotal - i;
				}
			}
			return 0;
		}

		/// <summary>
		/// Runs for one frame only. It walks down single-child links from the hive, at most
		/// MAX_HIVE_LIVES deep, records each piece, and then switches to GUARD_HIVE. A piece with
		/// zero or several children ends the chain. Setting m_hiveLast to the total means no hit is
		/// reported until a piece is disabled.
		/// </summary>
		private void UpdateStateFindHive() {

			GameObj hive_one = this;
			m_hiveTotal = 0;
			while (hive_one != null && hive_one.GetNumChildren() == 1 && m_hiveTotal < (int)CritterHiveObj.STATE.MAX_HIVE_LIVES) {
				hive_one = hive_one.GetChild(0);
				m_hiveObjects.Add(hive_one);
				m_hiveTotal += 1;
			}
			m_hiveLast = m_hiveTotal;
			m_hornetsTarget = 1;			// One hornet until they're angry

			SetState(CritterHiveObj.STATE.STATE_GUARD_HIVE);

			// Only the hive that the challenge accepts in SetHive becomes the challenge hive, and
			// it releases the whole pool.
			if (ChallengeMode.IsStingInTheTail()) {
				StingInTheTailChallenge eventMode = (StingInTheTailChallenge)Globals.m_gameAppState.GetChallengeMode();
				if (eventMode.SetHive(this)) {
					m_isChallengeHive = true;
					m_hornetsTarget = (int)CritterHiveObj.STATE.MAX_HORNETS;
					// The challenge moves the swarm after the monkey over the whole level, so its
					// hornets are updated wherever the view is, not only while they are on screen.
					for (int i = 0; i < m_hornetObjects.Count; i++) {
						if (m_hornetObjects[i] != null) {
							m_hornetObjects[i].PromoteToGlobal();
						}
					}
				}
			} else if (Globals.m_creditsMapFlag == true) {
				// On the credits map a hive starts with three hornets instead of one.
				m_hornetsTarget = 3;
			}

			// The bug bomb: every hornet counts as out already, so none comes out of the hive.
			MonkeyObj monkey = MonkeyObj.Instance();
			if (!m_isChallengeHive && monkey != null && monkey.IsAbilityEnabled(MonkeyObj.Ability.BUG_BOMB)) {
				monkey.UseAbility(MonkeyObj.Ability.BUG_BOMB);
				// HasBeenHit never raises the target above MAX_HORNETS, so for this hive the spawn
				// test current < target stays false for good.
				m_hornetsCurrent = (int)CritterHiveObj.STATE.MAX_HORNETS;
				Globals.ParticlesEngine().TriggerFile(Globals.m_particlesHash[Globals.ABILITY_BUG_BOMB], Map.Fetch().GetParent(), m_pos.X, m_pos.Y);
			}
		}

		private void UpdateStateGuardHive() {

			// Spawn hornets
			m_spawnTime += UpdateTime();
			// At most one hornet is released per frame. With the target at 3, the second and third
			// come out just over 0.5 apart.
			if (m_spawnTime > CritterHiveObj.GUARD_SPAWN_TIME && m_hornetsCurrent < m_hornetsTarget) {
				// A hornet that is still enabled from earlier is counted but not respawned.
				if (!m_hornetObjects[m_hornetsCurrent].IsEnabled()) {
					m_hornetObjects[m_hornetsCurrent].Enable();
					m_hornetObjects[m_hornetsCurrent].SetState(CritterHornetObj.STATE.STATE_SPAWN);
				}
				m_hornetsCurrent += 1;
				m_spawnTime = 0.0f;
			}

			UpdateSound();

			// Has the hive been hit
			if (HasBeenHit()) {
				// A hit goes straight to SWARM_ATTACK, skipping the ready pause, and the proximity
				// check below is not reached this frame.
				SetState(CritterHiveObj.STATE.STATE_SWARM_ATTACK);
				return;
			}

			// Become active after a while
			m_stateTime += UpdateTime();
			// Challenge hives skip the proximity trigger, so here only a hit starts their attack.
			if (!m_isChallengeHive && m_stateTime > CritterHiveObj.GUARD_ACTIVE_TIME) {
				MonkeyObj monkey = MonkeyObj.Instance();
				if (monkey != null && monkey.IsFlying() && monkey.GetLaunchHammoc() != null) {
					// The swarm triggers when the flying monkey comes within 100 units. Squared
					// lengths are compared to avoid a square root. The iron skull does not upset
					// the bees.
					if ((m_pos - monkey.GetPos()).LengthSquared() < (100.0f * 100.0f)) {
						// UseAbility is called instead of starting the swarm, so the hive stays in
						// GUARD_HIVE this frame.
						if (monkey.IsAbilityEnabled(MonkeyObj.Ability.IRON_SKULL)) {
							monkey.UseAbility(MonkeyObj.Ability.IRON_SKULL);
						} else {
							SetState(CritterHiveObj.STATE.STATE_SWARM_READY);
						}
					}
				}
			}
		}

		/// <summary>
		/// Pauses for SWARM_READY_TIME before attacking; a hit during the pause attacks at once.
		/// </summary>
		private void UpdateStateSwarmReady() {

			UpdateSound();

			// Has the hive been hit
			if (HasBeenHit()) {
				SetState(CritterHiveObj.STATE.STATE_SWARM_ATTACK);
				return;
			}

			m_stateTime += UpdateTime();
			if (m_stateTime > CritterHiveObj.SWARM_READY_TIME) {
				SetState(CritterHiveObj.STATE.STATE_SWARM_ATTACK);
			}
		}

		private void UpdateStateSwarmAttack() {

			SetIsAngry();
			UpdateSound();

			// A hit during the attack turns the swarm back early. For example, a hit 1.75 into the
			// 3.5 attack gives 1.75 × 0.5 / 3.5 = 0.25, which is the same halfway point of the 0.5
			// return, so the swarm turns back from where it is instead of jumping.
			if (HasBeenHit()) {
				// Calculate time in this state
				float oldStateTime = m_stateTime;

				// Lead straight back
				SetState(CritterHiveObj.STATE.STATE_SWARM_RETURN);

				// Set up the state time as a proportion of the swarm return time
				m_stateTime = (oldStateTime * CritterHiveObj.SWARM_RETURN_TIME) * (1.0f / CritterHiveObj.SWARM_ATTACK_TIME);

				return;
			}

			m_stateTime += UpdateTime();
			// On timeout the return timer starts full at 0.5, a fraction of 1, so the return
			// begins at the target.
			if (m_stateTime > CritterHiveObj.SWARM_ATTACK_TIME) {
				SetState(CritterHiveObj.STATE.STATE_SWARM_RETURN);
				m_stateTime = CritterHiveObj.SWARM_RETURN_TIME;
				return;
			}

			// The time fraction runs from 0 to 1 (1.75 / 3.5 = 0.5 halfway). LerpQuadratic eases
			// it, and Lerp then places the swarm point between the hive and the target.
			float lerp = Utils.LerpQuadratic(m_stateTime * (1.0f / SWARM_ATTACK_TIME));
			Vector2 swarmPos = Utils.Lerp(m_pos, m_swarmTarget, lerp);
			SetSwarmPos(swarmPos);
		}

		/// <summary>
		/// The timer runs down, so the eased fraction falls from its starting value to 0 and the
		/// swarm point slides back onto the hive. Below zero the hive returns to guard, which
		/// resets the timer.
		/// </summary>
		private void UpdateStateSwarmReturn() {

			UpdateSound();
			// The result is ignored here; the call keeps m_hiveLast current and still handles a
			// hive destroyed during the return.
			HasBeenHit();

			m_stateTime -= UpdateTime();
			if (m_stateTime < 0.0f) {
				SetState(CritterHiveObj.STATE.STATE_GUARD_HIVE);
				return;
			}

			float lerp = Utils.LerpQuadratic(m_stateTime * (1.0f / SWARM_RETURN_TIME));
			Vector2 swarmPos = Utils.Lerp(m_pos, m_swarmTarget, lerp);
			SetSwarmPos(swarmPos);
		}

		public void UpdateSound() {
		}

		/// <summary>
		/// When switching away from the angry loop, that loop is stopped first. A new looping
		/// effect starts only when no handle is held, and its base volume is recorded only if it
		/// started.
		/// </summary>
		private void StartNormalSound() {
			if (m_sfxAngry) {
				m_sfxAngry = false;
				StopSound();
			}
			if (m_sfxHandle <= 0) {
				// Start the normal swarm sfx
				m_sfxHandle = AudioData.PlayEffect(AudioData.Backend.m_critterHornet, true);
				if (m_sfxHandle > 0) {
					m_sfxIniVolume = AudioData.GetVolume(AudioData.Backend.m_critterHornet);
				}
			}
		}

		/// <summary>
		/// Works like StartNormalSound for the attack loop, but also restarts the loop if the held
		/// handle has stopped playing.
		/// </summary>
		private void StartAngrySound() {
			if (!m_sfxAngry) {
				m_sfxAngry = true;
				StopSound();
			}
			if (m_sfxHandle <= 0 || !AudioData.IsPlaying((int)m_sfxHandle)) {
				// Start the angry swarm sfx
				m_sfxHandle = AudioData.PlayEffect(AudioData.Backend.m_critterHornetAttack, true);
				m_sfxIniVolume = AudioData.GetVolume(AudioData.Backend.m_critterHornetAttack);
			}
		}

		private void StopSound() {
			if (m_sfxHandle > 0) {
				AudioData.Stop((int)m_sfxHandle);
				m_sfxHandle = 0;
			}
		}

		// Returns true if they're the same
		private bool UpdateVolume() {
			// Moves m_sfxVolume toward m_sfxTargetVolume by 0.5 per unit of UpdateTime and returns
			// false while still moving. A step that would pass the target snaps to it instead. For
			// example, going from 1.0 toward 0.6 with a frame time of 0.5 gives 0.75 (false), then
			// 0.6 (true).
			if (m_sfxVolume < m_sfxTargetVolume) {
				m_sfxVolume += 0.5f * UpdateTime();
				if (m_sfxVolume <= m_sfxTargetVolume) {
					AudioData.SetVolume(AudioData.Backend.m_critterHornet, m_sfxVolume);
					return false;
				}
				m_sfxVolume = m_sfxTargetVolume;
			} else if (m_sfxVolume > m_sfxTargetVolume) {
				m_sfxVolume -= 0.5f * UpdateTime();
				if (m_sfxVolume >= m_sfxTargetVolume) {
					AudioData.SetVolume(AudioData.Backend.m_critterHornet, m_sfxVolume);
					return false;
				}
				m_sfxVolume = m_sfxTargetVolume;
			} else {
				AudioData.SetVolume(AudioData.Backend.m_critterHornet, m_sfxVolume);
			}
			return true;
		}

		/// <summary>
		/// Treats any change in the lives count since the last call as a hit, reacts to it, and
		/// returns true on that change.
		/// </summary>
		private bool HasBeenHit() {

			int lives = GetHiveLives();
			MonkeyObj skull = MonkeyObj.Instance();
			// Only a hit that leaves lives standing is upgraded. The remaining pieces, from index
			// total - lives to the end, are destroyed; with four pieces and three left, that is
			// pieces 1 to 3.
			if (m_hiveLast != lives && lives > 0 && skull != null && skull.IsAbilityEnabled(MonkeyObj.Ability.IRON_SKULL)) {
				// The iron skull smashes the whole hive at one hit.
				skull.UseAbility(MonkeyObj.Ability.IRON_SKULL);
				for (int i = m_hiveTotal - lives; i < m_hiveTotal; i++) {
					m_hiveObjects[i].Destroy();
				}
				lives = 0;
			}
			if (m_hiveLast != lives) {

				m_hiveLast = lives;
				// Each lost life brings two more hornets, capped at the pool size: 1, 3, 5, then
				// 6.
				m_hornetsTarget = Math.Min(m_hornetsTarget + 2, (int)CritterHiveObj.STATE.MAX_HORNETS);

				// Disabling the hive ends its Update. Its hornets then see a disabled hive and
				// flee, unless it is the challenge hive.
				if (lives == 0) {

					// Hive destroyed
					StopSound();
					Disable();

					// New weight banana
					if (Globals.m_playData.m_mode != (int)Game.MODE_E.MODE_PLAYING_END_RELAY) {
						Map map = Map.Fetch();
						map.CollectBanana();
						map.TrackRemoved(Map.TRACK_HIVES);
						MonkeyObj monkey = MonkeyObj.Instance();
						monkey.PickupBananaRun(100, false);

						// Update achievements
						Globals.m_saveData.m_achievements.CollectBanana();
					}
				}
				return true;
			}
			return false;
		}
	};
}
