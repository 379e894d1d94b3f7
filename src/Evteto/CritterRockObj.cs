/*
 * A rock waits disabled until SetFire places it and aims it at the monkey. After that, each Update
 * turns it by up to 15 degrees toward the monkey, moves it 6.5 units, spins its sprite and carries
 * its collision bodies along. A hit puts it back in the waiting state and disables it, so the same
 * rock can be fired again.
 */
using System;
using Render;
using Sce.PlayStation.Core;
using Evteto.GameFiles;

namespace Evteto
{
	//------------------------------------------------------------
	// Homing rock thrown at the monkey
	//------------------------------------------------------------
	public class CritterRockObj : GameObj
	{
		public enum STATE
		{
			STATE_NOWT = 0,
			STATE_WAIT_ACTIVATE,
			STATE_HOMING_MISSILE,
		};

		STATE m_state;
		float m_stateTime;

		Vector2 m_startPos;
		float m_angle;
		
		/// <summary>
		/// Tracks whether the bodies currently collide, so the bodies' SetCollide is called only
		/// when that changes.
		/// </summary>
		bool m_collide;

		//-----------------------------------------------------------------
		// Create
		//-----------------------------------------------------------------
		public CritterRockObj( EnvObject anObjectDef, MeshSprite aSprite, TierIniFile.Entry anEntry, MapConfig aConfig ) : base( (uint)(1<<(int)Type.TYPE_CRITTER) )
		{
			SetObjectSpiky();
			m_pos = aSprite.pos();
			m_startPos = m_pos;
			m_renderObj = aSprite;
			SetStart(aSprite);

			GameObj tmp = this;
			m_bodies.Initialise( ref tmp, ref anEntry, aConfig.m_xOffset, aConfig.m_yOffset );
			// Bodies start without collision and are switched on at the first homing update after
			// a fire.
			m_bodies.SetCollide(false);
			m_collide = false;

			m_rebound = new Rebound(); m_rebound.Init( anObjectDef.GetReboundMax(), anObjectDef.GetReboundScale() );
			SetState(STATE.STATE_WAIT_ACTIVATE);
		}

		//-----------------------------------------------------------------
		// Update
		//-----------------------------------------------------------------
		public override void Update()
		{
			// A disabled rock neither moves nor spins.
			if (IsEnabled()==false) return;

			switch (m_state)
			{
				case STATE.STATE_WAIT_ACTIVATE:	UpdateStateWaitActivate(); break;
				case STATE.STATE_HOMING_MISSILE:	UpdateStateHomingMissile(); break;
			}

			MeshSprite sprite = (MeshSprite)GetRenderObj();
			float rot = sprite.rot();
			rot += 4.0f;
			sprite.SetRotation(rot);
			
			// Bodies are moved by the offset and rotation from the start position and rotation,
			// not from the previous frame.
			Vector2 diffPos = m_pos - m_startPos;
			float diffAngle = sprite.rot() - GetStart().m_rotation;
			m_bodies.Animate( diffPos, diffAngle );
			
			// Clearing the hit flag here means any one hit is seen by at most one update.
			ClearObjectHit();
		}
	
		public override Type GetType()
		{
			return Type.TYPE_CRITTER;
		}
		
		public override bool CollideWith( ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal ) { return false; }

		public override void SetCollide(bool aBoolean) {}
		public override void HandleCapture( ref MeshSprite aSprite, CaptureProcess aMessage ) {}

		public void SetFire( Vector2 aStartPos )
		{
			m_pos = aStartPos;
			// The angle is measured from the monkey to the rock, and the move vector points along
			// negative X rotated by it, so the rock heads toward the monkey. For example, a rock
			// at (100,0) with the monkey at (0,0) gets angle 0 and moves to (93.5,0).
			m_angle = GetTargetAngle( m_pos - MonkeyObj.Instance().GetPos() );
			SetState(STATE.STATE_HOMING_MISSILE);
			Enable();
		}

		void SetState( STATE aNewState )
		{
			m_state = aNewState;
			m_stateTime = 0.0f;
		}

		void UpdateStateWaitActivate()
		{
		}
		
		void UpdateStateHomingMissile()
		{
			m_stateTime += UpdateTime();
			
			// A hit ends the flight before any movement, so the rock stays where it struck.
			if( IsObjectHit() )
			{
				SetState( STATE.STATE_WAIT_ACTIVATE );
				Disable();
				m_bodies.SetCollide( false );
				m_collide = false;
				return;
			}
		
			if ( !m_collide )
			{
				m_bodies.SetCollide(true);
				m_collide = true;
			}

			// Turn towards target
			m_angle = TurnToFace( m_pos  - MonkeyObj.Instance().GetPos(), m_angle, 15 );
			
			Vector2 move = new Vector2( -6.5f, 0.0f );
			move = move.Rotate( Utils.DegreesToRadians(m_angle) );
			m_pos += move;
			MeshSprite sprite = (MeshSprite)GetRenderObj();
			sprite.SetPos( m_pos );
		}

		//-----------------------------------------------------------------
		// GetTargetAngle, using arctan
		//-----------------------------------------------------------------
		float GetTargetAngle( Vector2 aDiffVector )
		{
			float newAngle = (Utils.RadiansToDegrees( (float)Math.Atan2( aDiffVector.Y, aDiffVector.X ) ) );
			if ( newAngle < 0.0f )
				newAngle += 360.0f;
			return newAngle;
		}
	
		//-----------------------------------------------------------------
		// TurnToFace, turning by at most aRotSpeed degrees
		//-----------------------------------------------------------------
		float TurnToFace( Vector2 aDiffVector, float aCurrentAngle, float aRotSpeed )
		{
			float newAngle = (Utils.RadiansToDegrees( (float)Math.Atan2( aDiffVector.Y, aDiffVector.X ) ) );
			if ( newAngle < 0.0f )
				newAngle += 360.0f;
			
			// The difference is wrapped into -180 to 180 so the turn goes the shorter way. From
			// 350 toward 10, the difference -340 becomes 20, the turn is capped at 15, and 365
			// wraps to 5.
			float diffAngle = newAngle - aCurrentAngle;
			if ( diffAngle <= -180.0f )
				diffAngle += 360.0f;
			else if ( diffAngle >= 180.0f )
				diffAngle -= 360.0f;
			
			if (diffAngle < 0.0f)
			{
				float resultAngle = aCurrentAngle - System.Math.Min( aRotSpeed, -diffAngle );
				if ( resultAngle < 0.0f )
					return resultAngle + 360.0f;
				return resultAngle;
			}
			else if (diffAngle > 0.0f)
			{
				float resultAngle = aCurrentAngle + System.Math.Min( aRotSpeed, diffAngle );
				if ( resultAngle >= 360.0f )
					return resultAngle - 360.0f;
				
				return resultAngle;
			}
			return aCurrentAngle;
		}
		
	}
}
