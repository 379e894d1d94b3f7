/*
 * Drives one hornet from a hive's pool as a state machine. The hornet starts disabled at zero
 * scale; once the hive enables it and sets STATE_SPAWN, it grows to full size and then circles the
 * hive's swarm point on its own local offset. When its hive is disabled and is not the challenge
 * hive, the hornet jitters, flies off screen and disables itself. Every frame it reports on-screen
 * visibility to the hive and switches its collision from the hive's ShouldHit, with a 0.5 cooldown
 * after a hit.
 */
using System;
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto {

	public class CritterHornetObj: GameObj {

		public enum STATE {
			STATE_NOWT,
			STATE_WAIT_ACTIVATE,
			STATE_SPAWN,
			STATE_SWARM,
			STATE_PREPARE_TO_FLEE,
			STATE_FLEE,
		};

		private CritterHornetObj.STATE	m_state;
		private float					m_stateTime;
		private Vector2					m_startPos;
		private GameObjSpriteAnim		m_spriteAnim;
		private bool					m_collide;
		private float					m_collideTime;
		private CritterHiveObj			m_parentHive;
		private float					m_angle;
		private float					m_rotSpeedBase;
		private float					m_rotSpeedPulse;
		private float					m_moveSpeedBase;
		private float					m_moveSpeedPulse;
		private Vector2					m_locPos;

		public CritterHornetObj(EnvObject anObjectDef, Render.MeshSprite aSprite, TierIniFile.Entry anEntry, MapConfig aConfig)  : base(GameObj.Flags.IGNORE_LEVEL_COLLIDE) {

			SetObjectSpiky();
			m_spriteAnim = new GameObjSpriteAnim();
			m_spriteAnim.SetTexturePage(ref Globals.m_crittersPage);
			m_spriteAnim.Play(ref anObjectDef, "fly", 512u);

			m_pos = aSprite.pos();
			m_startPos = m_pos;
			m_locPos = new Vector2(0.0f, 0.0f);
			m_renderObj = aSprite;
			SetStart(aSprite);

			// Zero scale keeps the hornet invisible until UpdateStateSpawn grows it.
			aSprite.SetScale(new Vector2(0.0f, 0.0f));

			// Collision stuff
			GameObj localRef = this;
			m_bodies.Initialise(ref localRef, ref anEntry, aConfig.m_xOffset, aConfig.m_yOffset);
			m_rebound = new Rebound();
			m_rebound.Init(anObjectDef.GetReboundMax(), anObjectDef.GetReboundScale());

			m_parentHive = null;

			m_angle = 0.0f;
			SetState(CritterHornetObj.STATE.STATE_WAIT_ACTIVATE);

			// Random speeds per hornet keep the swarm from moving in step. Each turns 3 to 4
			// degrees per update plus up to 2 more, and has a negative move speed of -3 to -1 plus
			// up to 1.
			m_rotSpeedBase = Random.Float(3.0f, 4.0f);
			m_rotSpeedPulse = Random.Float(0.0f, 2.0f);
			m_moveSpeedBase = Random.Float(-3.0f, -1.0f);
			m_moveSpeedPulse = Random.Float(0.0f, 1.0f);
			m_collide = true;
			m_collideTime = 0.0f;
		}

		public override void Update() {
			if (!IsEnabled()) {
				return;
			}

			// Update anims
			Render.MeshSprite sprite = (Render.MeshSprite)GetRenderObj();
			m_spriteAnim.Update(ref sprite, UpdateTime());

			if (sprite.IsOnscreen()) {
				// m_parentHive has to be set through SetHive before the hornet is enabled, because
				// the collision code below reads it without a null check.
				if (m_parentHive != null) {
					m_parentHive.SetHornetVisible();
				}
			}

			switch (m_state) {
				case CritterHornetObj.STATE.STATE_WAIT_ACTIVATE:	{ UpdateStateWaitActivate(); break; }
				case CritterHornetObj.STATE.STATE_SPAWN:			{ UpdateStateSpawn(); break; }
				case CritterHornetObj.STATE.STATE_PREPARE_TO_FLEE:	{ UpdateStatePrepareToFlee(); break; }
				case CritterHornetObj.STATE.STATE_FLEE:				{ UpdateStateFlee(); break; }
				case CritterHornetObj.STATE.STATE_SWARM:			{ UpdateStateSwarm(); break; }
			}

			// While colliding, a hit on the hornet or a hive that forbids hitting turns collision
			// off for 0.5. After that, collision comes back only once the hive allows hits again.
			// PREPARE_TO_FLEE sets the cooldown to 10000, so a fleeing hornet stays harmless.
			if (m_collide) {
				if (IsObjectHit() || m_parentHive.ShouldHit() == false) {
					m_collide = false;
					m_bodies.SetCollide(false);
					m_collideTime = 0.5f;
				}
			} else {
				m_collideTime -= UpdateTime();
				if (m_collideTime <= 0.0f && m_parentHive.ShouldHit()) {
					m_collide = true;
					m_bodies.SetCollide(true);
				}
			}
			// The collision bodies follow the sprite by its offset from the start position and its
			// change in rotation since the start.
			Vector2 posDiff = m_pos - m_startPos;
			float angleDiff = sprite.rot() - GetStart().m_rotation;
			m_bodies.Animate(posDiff, angleDiff);

			// The hit flag is cleared every frame, so IsObjectHit reports only hits from the
			// current frame.
			ClearObjectHit();
		}

		public override GameObj.Type GetType() {
			return GameObj.Type.TYPE_CRITTER_HORNET;
		}

		public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal) {
			return false;
		}

		public override void SetCollide(bool aBoolean) {
		}

		public override void HandleCapture(ref Render.MeshSprite aSprite, GameObj.CaptureProcess aMessage) {

		}

		public void SetState(CritterHornetObj.STATE aNewState) {
			m_state = aNewState;
			m_stateTime = 0.0f;

			if (aNewState == CritterHornetObj.STATE.STATE_PREPARE_TO_FLEE) {
				m_collide = false;
				m_bodies.SetCollide(false);
				m_collideTime = 10000.0f;
			}
		}

		public void SetHive(CritterHiveObj aParentHive) {
			m_parentHive = aParentHive;
		}

		private void UpdateStateWaitActivate() {

		}

		/// <summary>
		/// Scale grows as 3 × time and is full after about 0.33; at time 0.2 the scale is 0.6 of
		/// the start scale.
		/// </summary>
		private void UpdateStateSpawn() {
			m_stateTime += UpdateTime();
			Render.MeshSprite sprite = (Render.MeshSprite)GetRenderObj();
			float scale = Math.Min(m_stateTime * 3.0f, 1.0f);
			sprite.SetScale(GetStart().m_scale * scale);
			if (scale >= 1.0f) {
				SetState(CritterHornetObj.STATE.STATE_SWARM);
			}
		}

		/// <summary>
		/// For 0.5 the sprite spins around the unchanged m_pos on an offset that grows to (3, 1.5)
		/// and turns six full circles per unit of time. After that, a random X flip picks the side
		/// it escapes to.
		/// </summary>
		private void UpdateStatePrepareToFlee() {
			m_stateTime += UpdateTime();
			float xDiff = Math.Min(m_stateTime * 10.0f, 3.0f);
			float yDiff = Math.Min(m_stateTime * 4.0f, 1.5f);
			float angle = m_stateTime * 360.0f * 6.0f;

			Vector2 diff = new Vector2(xDiff, yDiff);
			diff = diff.Rotate(Utils.DegreesToRadians(angle));

			Render.MeshSprite sprite = (Render.MeshSprite)GetRenderObj();
			sprite.SetPos(m_pos + diff);

			if (m_stateTime > 0.5f) {
				if (Globals.RANDOM.Next() % 2 != 0) {
					sprite.ClearFlags((int)Render.MeshSprite.Flags.FLAG_XFLIP);
				} else {
					sprite.SetFlags((int)Render.MeshSprite.Flags.FLAG_XFLIP);
				}
				SetState(CritterHornetObj.STATE.STATE_FLEE);
			}
		}

		/// <summary>
		/// Moves 420 sideways and 120 upward per unit of time, to the left unless the sprite is
		/// X-flipped. Once off screen the hornet is disabled, and Update returns at its first
		/// check.
		/// </summary>
		private void UpdateStateFlee() {
			m_stateTime += UpdateTime();

			Render.MeshSprite sprite = (Render.MeshSprite)GetRenderObj();
			Vector2 diff = new Vector2(420.0f, -120.0f);
			if (!sprite.TestFlags((int)Render.MeshSprite.Flags.FLAG_XFLIP)) {
				diff.X = diff.X * -1.0f;
			}
			diff *= UpdateTime();
			m_pos += diff;
			sprite.SetPos(m_pos);

			if (sprite.IsOnscreen() == false) {
				Disable();
			}
		}

		private void UpdateStateSwarm() {
			// A destroyed ordinary hive sends its hornets away, while the challenge hive's hornets
			// keep swarming.
			if (!m_parentHive.IsEnabled() && !m_parentHive.IsChallengeHive()) {
				SetState(CritterHornetObj.STATE.STATE_PREPARE_TO_FLEE);
			} else {
				Render.MeshSprite sprite = (Render.MeshSprite)GetRenderObj();
				// The state time is zero only on the first swarm frame, which restores the full
				// start scale after spawning.
				if (m_stateTime == 0) {
					sprite.SetScale(GetStart().m_scale);
				}
				m_stateTime += UpdateTime();

				// Swarm around parent hive
				Vector2 swarmPos = m_parentHive.GetSwarmPos();

				// Turn to face target
				float pingPong = (float)Math.Sin((m_stateTime / 0.5f) * Math.PI);
				// pingPong is a sine with a period of 1 that varies the turn and move speeds. The
				// target angle points along m_locPos, outward from the swarm point, and the base
				// move speed is negative, so each step heads back toward the swarm point and the
				// hornet loops around it.
				m_angle = TurnToFace(m_locPos, m_angle, m_rotSpeedBase - pingPong * m_rotSpeedPulse);

				// Move forward
				Vector2 move = new Vector2(m_moveSpeedBase + pingPong * m_moveSpeedPulse * (UpdateTime() * 60.0f), 0.0f);
				move = move.Rotate(Utils.DegreesToRadians(m_angle));
				m_locPos += move;
				// The position is the swarm point plus the hornet's own offset, so the hornet
				// follows the swarm as the hive moves it.
				m_pos = swarmPos + m_locPos;

				// Move to position
				sprite.SetPos(m_pos);

				FaceMonkey();
			}
		}

		/// <summary>
		/// A ±4 dead zone stops the flip from changing when the hornet is level with the monkey;
		/// the local-matrix flag is set whenever the flip changes.
		/// </summary>
		private void FaceMonkey() {
			MonkeyObj monkey = MonkeyObj.Instance();
			if (monkey != null) {
				Render.MeshSprite sprite = (Render.MeshSprite)GetRenderObj();
				Vector2 diff = m_pos - monkey.GetPos();
				if (diff.X < -4.0f && sprite.TestFlags((int)Render.MeshSprite.Flags.FLAG_XFLIP)) {
					sprite.ClearFlags((int)Render.MeshSprite.Flags.FLAG_XFLIP);
					sprite.SetFlags((int)Render.MeshSprite.Flags.FLAG_UPDATE_MATRIX_LOCAL);
				} else if (diff.X > 4.0f && !sprite.TestFlags((int)Render.MeshSprite.Flags.FLAG_XFLIP)) {
					sprite.SetFlags((int)Render.MeshSprite.Flags.FLAG_UPDATE_MATRIX_LOCAL|(int)Render.MeshSprite.Flags.FLAG_XFLIP);
				}
			}
		}

		/// <summary>
		/// Turns the vector's direction into degrees from 0 to 360, takes its difference from the
		/// current angle, and steps by the whole aRotSpeed that way, wrapping into 0 to 360. It
		/// does not stop exactly on the target. For example, with target 10 and current 300, diff
		/// -290 becomes 70, so the angle moves to 303.5 at speed 3.5.
		/// </summary>
		private float TurnToFace(Vector2 aDiffVector, float aCurrentAngle, float aRotSpeed) {
			float targetAngle = Utils.RadiansToDegrees((float)(Math.Atan2(aDiffVector.Y, aDiffVector.X)));
			if (targetAngle < 0.0f) {
				targetAngle += 360.0f;
			}
			float diff = targetAngle - aCurrentAngle;
			if (diff <= -180.0f) {
				diff += 360.0f;
			} else if (diff >= 180.0f) {
				diff = 360.0f - diff;
			}

			if (diff < 0) {
				float result = aCurrentAngle - aRotSpeed;
				if (result < 0.0f) {
					return result + 360.0f;
				} else {
					return result;
				}
			} else if (diff > 0) {
				float result = aCurrentAngle + aRotSpeed;
				if (result >= 360) {
					return result - 360.0f;
				} else {
					return result;
				}
			} else {
				return aCurrentAngle;
			}
		}
	};
}
