/*
 * A bird on a nest throws a homing rock whenever the monkey is inside its target box. It flies off
 * when hit, when its nest is missing or disabled, or after a short wait on the credits map. The
 * constructor converts the target box to screen coordinates and creates a disabled CritterRockObj,
 * which entering STATE_SHOOT fires. Each Update runs sprite, object and spline animation first,
 * then the state machine, then copies the sprite position into m_pos and clears the hit flag. The
 * nest is taken from the bird's children on the first update.
 */
using System;
using Render;
using Sce.PlayStation.Core;
using Evteto;
using Evteto.GameFiles;

namespace Evteto
{
	//------------------------------------------------------------
	// CritterTurretBirdObj
	//------------------------------------------------------------
	public class CritterTurretBirdObj : GameObj
	{
		public enum STATE
		{
			STATE_NOWT = 0,
			STATE_FIND_NEST,
			STATE_WAIT_SHOOT,
			STATE_ANGRY,
			STATE_SHOOT,
			STATE_FLY_OFF
		};

		STATE m_state;
		float m_stateTime;
		
		GameObjSpriteAnim m_spriteAnim;
		
		bool m_collide;
		uint m_sfxHandle;

		GameObj m_nest;
		CritterRockObj m_rock;
		Box2f m_targetBox;

		EnvObject.Anim m_idleAnim;		
		EnvObject.Anim m_angryAnim;		
		EnvObject.Anim m_flyAnim;		
		EnvObject.Anim m_fireAnim;		
		/// <summary>
		/// Each bird clones its own entry and creates its own rock.
		/// </summary>
		EnvObject m_rockObject;
		TierIniFile.Entry m_rockEntry;
		
		//-----------------------------------------------------------------
		// Create
		//-----------------------------------------------------------------
		public static CritterTurretBirdObj Create( TierIniFile aTier, TierIniFile.Entry anEntry, MapConfig aConfig  )
		{
			// Returns null and creates nothing when the entry's source has no object definition or
			// no sprite can be made.
			EnvObject env = EnvObject.Find( anEntry.m_source );
			if ( env == null )
				return null;
			
			MeshSprite sprite = env.CreateSprite( anEntry, aConfig );
			if( sprite == null )
				return null;
			
			CritterTurretBirdObj critter = new CritterTurretBirdObj( env, sprite, anEntry, aConfig );
			
			MeshSprite sprConfig = (MeshSprite)critter.GetRenderObj();
			GameObjAnim anim = GameObjAnim.Create( ref env, ref sprConfig, ref anEntry );
			critter.SetAnim( ref anim, env.IsPropogateSet(), env.IsPhysicsSet() );
			
			return critter;
		}
		
		//-----------------------------------------------------------------
		// Construct
		//-----------------------------------------------------------------
		public CritterTurretBirdObj( EnvObject anObjectDef, MeshSprite aSprite, TierIniFile.Entry anEntry, MapConfig aConfig ) : base( (uint)(1<<(int)Type.TYPE_CRITTER_TURRET_BIRD) )
		{
			m_pos = aSprite.pos();			
			m_renderObj = aSprite;
			
			SetStart(aSprite);
			
			m_sfxHandle = 0;
			
			m_spriteAnim = new GameObjSpriteAnim();

			m_spriteAnim.SetTexturePage( ref Globals.m_crittersPage );

			m_idleAnim = new EnvObject.Anim();
			m_angryAnim = new EnvObject.Anim();
			m_flyAnim = new EnvObject.Anim();
			m_fireAnim = new EnvObject.Anim();
			
			m_idleAnim = anObjectDef.FindImageAnim( "idle" );
			m_angryAnim = anObjectDef.FindImageAnim( "angry" );
			m_flyAnim = anObjectDef.FindImageAnim( "fly" );
			m_fireAnim = anObjectDef.FindImageAnim( "fire" );
			
			m_spriteAnim.Play( ref m_idleAnim, 512 );
			
			TexturePage.Frame frame = m_spriteAnim.GetCurrentFrame();
			if ( frame != null ) 
			{
				// Scales the sprite so the first idle frame's original size maps to the definition
				// size times MAP_SCALE, then applies the entry scale; with no frame, only the
				// entry scale is used.
				Vector2 tmpVec = anObjectDef.GetSize() * Map.MAP_SCALE / frame.m_origSize;
				aSprite.SetScale( tmpVec * anEntry.m_scale );
			}
			else
			{
				aSprite.SetScale( new Vector2( anEntry.m_scale, anEntry.m_scale ) );
			}
			
			GameObj tmp = this;
			m_bodies.Initialise( ref tmp, ref anEntry, aConfig.m_xOffset, aConfig.m_yOffset );
			
			m_rebound.Init( anObjectDef.GetReboundMax(), anObjectDef.GetReboundScale() );
			
			SetState( STATE.STATE_FIND_NEST );
			
			m_targetBox.m_min = anEntry.m_targetRectPos;
			m_targetBox.m_max = m_targetBox.m_min + anEntry.m_targetRecSize;
			
			// mirror range?
			if( anEntry.IsFlipTierX() )
			{
				// Negating X mirrors the box, and the swap keeps min below max: min 10 and max 50
				// become -10 and -50, then -50 and -10.
				m_targetBox.m_min.X *= -1.0f;
				m_targetBox.m_max.X *= -1.0f;
				
				float tmpX = m_targetBox.m_min.X;
				m_targetBox.m_min.X = m_targetBox.m_max.X;
				m_targetBox.m_max.X = tmpX;
			}
			
			// screen coords
			m_targetBox.m_min = m_targetBox.m_min * Map.MAP_SCALE;
			m_targetBox.m_max = m_targetBox.m_max * Map.MAP_SCALE;
			
			Vector2 offset = new Vector2( aConfig.m_xOffset, aConfig.m_yOffset );
			m_targetBox.m_min = m_targetBox.m_min + offset;
			m_targetBox.m_max = m_targetBox.m_max + offset;
			
			// create rock
			CritterRockObj rock = null;

			if ( m_rockObject == null )
			{
				m_rockEntry = anEntry.Clone();
				m_rockEntry.m_source = "rock";
				m_rockObject = EnvObject.Find( m_rockEntry.m_source );
			}
			if ( m_rockObject != null )
			{
				MeshSprite tmpSprite = m_rockObject.CreateSprite( m_rockEntry, aConfig );
				if( tmpSprite != null )
				{
					// The rock starts disabled at depth 0 and is added to the global object
					// manager; the bird keeps a reference only to fire it.
					tmpSprite.SetDepth( 0.0f );
					rock = new CritterRockObj( m_rockObject, tmpSprite, m_rockEntry, aConfig );
					rock.Disable();
					Globals.m_gameObjManager.AddObj( rock );
				}
			}
			m_rock = rock;

			Map.Fetch().TrackNewInstance(Map.TRACK_BIRDS);
		}
		
		//-----------------------------------------------------------------
		// Update
		//-----------------------------------------------------------------
		public override void Update()
		{
			MeshSprite sprite = (MeshSprite)GetRenderObj();
			m_spriteAnim.Update( ref sprite, UpdateTime() );
			
			GameObj thisGo = this;
			if (GetAnim()!=null)
			{
				GetAnim().Update(ref thisGo, ref sprite, IsObjectHit());
			}

			if (GetSpline()!=null)
			{
				GameObjAnim tmpAnim = GetAnim();
				GetSpline().Update(ref thisGo, ref sprite, IsObjectHit(), ref tmpAnim);
			}
			// Animation and hierarchy run before the state machine, so the states see this frame's
			// hit flag and sprite state.
			UpdateHierarchy( sprite, m_bodies );

			switch ( m_state )
			{
				case STATE.STATE_FIND_NEST:	UpdateStateFindNest(); break;
				case STATE.STATE_WAIT_SHOOT: UpdateStateWaitShoot(); break;
				case STATE.STATE_ANGRY: UpdateStateAngry(); break;
				case STATE.STATE_SHOOT: UpdateStateShoot(); break;
				case STATE.STATE_FLY_OFF: UpdateStateFlyOff(); break;
			}
			
			// m_pos is read back from the sprite after the states run, so a state that moves the
			// bird must also set the sprite position, as UpdateStateFlyOff does.
			m_pos = sprite.pos();
			ClearObjectHit();
		}
		
		public override Type GetType()
		{
			return Type.TYPE_CRITTER_TURRET_BIRD;
		}
		
		public override bool CollideWith( ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal ) { return false; }

		public override void SetCollide(bool aBoolean) {}
		public override void HandleCapture( ref MeshSprite aSprite, CaptureProcess aMessage ) {}

		void SetState( STATE aNewState )
		{
			m_state = aNewState;
			m_stateTime = 0.0f;

			// FIND_NEST and WAIT_SHOOT have no entry actions, so callers returning to waiting
			// switch to the idle animation themselves.
			switch ( m_state )
			{
				case STATE.STATE_FLY_OFF:		
				{
					AudioData.PlayEffect(AudioData.Backend.m_critterBirdSquawk, false);
					
					m_spriteAnim.Flush();
					m_spriteAnim.Play( ref m_flyAnim, 512 );
					
					m_bodies.SetCollide( false );
				}
				break;
				
				case STATE.STATE_ANGRY:		
				{
					AudioData.PlayEffect(AudioData.Backend.m_critterBirdSquawk, false);
					
					m_spriteAnim.Flush();
					m_spriteAnim.Play( ref m_angryAnim, 512 );
				}
				break;
				
				case STATE.STATE_SHOOT:		
				{
					AudioData.PlayEffect(AudioData.Backend.m_critterBirdThrow, false);
					
					// launch the rock
					if ( m_rock != null )
					{
						MeshSprite sprite = (MeshSprite)m_renderObj;
						// The throw point is 14 units in front of the bird, mirrored when the
						// sprite is X-flipped, and 36 units up: a flipped bird at (200,300) throws
						// from (186,264).
						float xScalar = ( sprite.TestFlags((uint)MeshSprite.Flags.FLAG_XFLIP ) ) ? -1.0f : 1.0f;						
						Vector2 startPos = m_pos + new Vector2( 14.0f * xScalar, -36.0f );
						m_rock.SetFire( startPos );
												
						GameObj thisGo = this;
						GetAnim().BroadcastEffects( ref thisGo, "fire" );
					}
					
					m_spriteAnim.Flush();
					m_spriteAnim.Play( ref m_fireAnim, 512 );
				}
				break;
			}
		}
		
		void UpdateStateFindNest()
		{
			// Runs for a single update. It enables collision and records a nest only when the bird
			// has exactly one child; otherwise m_nest stays null and the bird flies off on the
			// next update.
			m_bodies.SetCollide(true);
			
			m_nest = null;
			if ( GetNumChildren() == 1 )
			{
				m_nest = GetChild( 0 );
			}
			SetState(STATE.STATE_WAIT_SHOOT);
		}
		
		void UpdateStateWaitShoot()
		{
			FaceMonkey();
			
			// True when there is no nest or the nest is disabled, so the bird flies off.
			bool flyOff = !( m_nest != null && m_nest.IsEnabled() == true );
			bool nestFightMore = false;
			
			// A nest with more than one child never sends the bird off; a disabled nest of that
			// kind makes it angry instead.
			if ( m_nest != null && m_nest.GetNumChildren() > 1 )
			{
				flyOff = false;
				nestFightMore = !m_nest.IsEnabled();
			}
		
			// On the credits map the bird leaves after 0.75 of waiting time; waiting time
			// accumulates only here.
			if( Globals.m_creditsMapFlag )
			{
				m_stateTime += UpdateTime();
				if( m_stateTime > 0.75f )
				{
					flyOff = true;
				}
			}

			// Checks run in priority order: leaving, being hit, anger, then shooting when the
			// monkey is in the target box.
			if ( flyOff == true )
			{
				GameObj obj = this;
				if ( GetAnim() != null )
				{
					GetAnim().TriggerCollision( ref obj, m_pos );
				}	
				
				SetState( STATE.STATE_FLY_OFF );
			}
			else if ( IsObjectHit() )
			{
				SetState( STATE.STATE_FLY_OFF );
			}
			else if ( nestFightMore )
			{
				SetState( STATE.STATE_ANGRY );
			}
			else if ( IsMonkeyInRange() )
			{
				SetState( STATE.STATE_SHOOT );
			}
		}
		
		/// <summary>
		/// Repeats the waiting checks except the range test, and after 1 unit of update time
		/// returns to waiting with the idle animation. The rock can therefore be thrown again once
		/// per such interval while the monkey stays in range.
		/// </summary>
		void UpdateStateShoot()
		{
			m_stateTime += UpdateTime();
			FaceMonkey();
			
			bool flyOff = !( m_nest != null && m_nest.IsEnabled() == true );
			bool nestFightMore = false;
			
			if ( m_nest != null && m_nest.GetNumChildren() > 1 )
			{
				flyOff = false;
				nestFightMore = !m_nest.IsEnabled();
			}
			
			if ( flyOff == true )
			{
				GameObj obj = this;
				if ( GetAnim() != null )
				{
					GetAnim().TriggerCollision( ref obj, m_pos );
				}
				
				SetState( STATE.STATE_FLY_OFF );
			}
			else if ( IsObjectHit() )
			{
				SetState( STATE.STATE_FLY_OFF );
			}
			else if ( nestFightMore )
			{
				SetState( STATE.STATE_ANGRY );
			}
			else if( m_stateTime > 1.0f )
			{
				m_spriteAnim.Flush();
				m_spriteAnim.Play( ref m_idleAnim, 512 );
				SetState( STATE.STATE_WAIT_SHOOT );
			}
		}
		
		void UpdateStateAngry()
		{
			// This state is entered only when the nest has more than one child and is disabled, so
			// m_nest is not null here. The squawk effect starts again on every update while angry.
			FaceMonkey();
			StartUpset();
			
			if( m_nest.IsEnabled() )
			{
				m_spriteAnim.Flush();
				m_spriteAnim.Play( ref m_idleAnim, 512 );
				SetState( STATE.STATE_WAIT_SHOOT );
			}
			else
			{
				// The bird flies off as soon as any one of the nest's children is disabled.
				for( uint counter = 0; counter < m_nest.GetNumChildren(); counter++ )
				{
					GameObj child = m_nest.GetChild( counter );
					if ( child.IsEnabled() == false )
					{
						GameObj obj = this;
						if ( GetAnim() != null )
						{
							GetAnim().TriggerCollision( ref obj, m_pos );
						}
						SetState( STATE.STATE_FLY_OFF );
						break;
					}
				}
			}
		}
		
		void UpdateStateFlyOff()
		{
			StartSound();
			
			MeshSprite sprite = (MeshSprite)m_renderObj;
			
			// The bird disables itself once its sprite was not on screen, but it still moves
			// during this update.
			if( sprite.WasOnscreen() == false )
			{
				ClearBBox();
				Disable();
			}
			
			float xScalar = ( sprite.TestFlags((uint)MeshSprite.Flags.FLAG_XFLIP ) ) ? -1.0f : 1.0f;
			// Moves 3 units sideways in the facing direction and 1.4 up per update; the flee
			// effect also starts again on every update.
			m_pos += new Vector2( 3.0f * xScalar, -1.4f );

			sprite.SetPos( m_pos );
		}
		
		void FaceMonkey()
		{
		}
		
		bool IsMonkeyInRange()
		{
			// With no monkey, nothing is in range.
			MonkeyObj monkey = MonkeyObj.Instance();
			return monkey != null && m_targetBox.IsInside( monkey.GetPos() );
		}
		
		void StartSound()
		{
			m_sfxHandle = AudioData.PlayEffect( AudioData.Backend.m_critterBirdFlee, false );
		}
		
		void StartUpset()
		{
			m_sfxHandle = AudioData.PlayEffect( AudioData.Backend.m_critterBirdSquawk, false );
		}

		void StopSound()
		{
		}
	}
	
} // namespace
