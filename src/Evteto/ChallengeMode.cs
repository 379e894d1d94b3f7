/*
 * Base class for a running challenge. Create reads the current challenge from play and game data
 * and builds the matching subclass, and each subclass drives a shared ChallengeHud through Update
 * and DoRender. The base Update eases the HUD in during the intro, fades it while the game is
 * paused, then advances the HUD timer. Static helpers use ChallengeDef.s_definitions to say which
 * challenge is active and to translate between types, indices, names, icons and language strings.
 * Digit frames and the medal pickup live in static fields shared by all instances.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Imaging;
using Render;

namespace Evteto
{
	public abstract class ChallengeMode
	{
		public const int INDEX_GEM_QUEST		= 0;
		public const int INDEX_TIME_ATTACK		= 1;
		public const int INDEX_JUNGLE_BELLS		= 2;
		public const int INDEX_CHASE			= 3;
		public const int INDEX_NEST_BUSTER		= 4;
		public const int INDEX_ON_PAR			= 5;
		public const int INDEX_VICIOUS_VINES	= 6;
		public const int INDEX_POD_POP			= 7;
		public const int INDEX_MARDY_MONKEY		= 8;
		public const int INDEX_STING_IN_THE_TAIL = 9;
		public const int INDEX_LOST_AND_FOUND 	= 10;
		public const int INDEX_BEETLE_DRIVE 	= 11;
		public const int INDEX_CATERPILLAR_SQUASH = 12;
		public const int INDEX_POISON_APPLE 	= 13;
		public const int INDEX_HONEY_POT		= 14;
		/// <summary>
		/// NUM_INDEX is one past the highest index and counts INDEX_GEM_QUEST.
		/// </summary>
		public const int NUM_INDEX 				= 15;

		/// <summary>
		/// Seconds the clock extension item adds to a challenge's timer.
		/// </summary>
		public const float CLOCK_EXTEND_TIME	= 90.0f;
	
		public abstract string GetName();
		public abstract int GetIndex();
		
		/// <summary>
		/// Each Is* helper is false outside challenge mode, and it compares the current type with
		/// exact case, unlike Create, which lowercases the type first.
		/// </summary>
		public static bool IsJungleBells()
		{
			return Globals.m_playData.m_mode == PlayData.MODE_CHALLENGE && GetCurrent().m_type == "JungleBells";
		}
		
		public static bool IsNestBuster()
		{
			return Globals.m_playData.m_mode == PlayData.MODE_CHALLENGE && GetCurrent().m_type == "NestBuster";
		}
		
		public static bool IsPodPop()
		{
			return Globals.m_playData.m_mode == PlayData.MODE_CHALLENGE && GetCurrent().m_type == "PodPop";
		}		

		public static bool IsStingInTheTail()
		{
			return Globals.m_playData.m_mode == PlayData.MODE_CHALLENGE && GetCurrent().m_type == "StingInTheTail";
		}	

		public static bool IsLostAndFound()
		{
			return Globals.m_playData.m_mode == PlayData.MODE_CHALLENGE && GetCurrent().m_type == "LostAndFound";
		}		

		public static bool IsCaterpillarSquash()
		{
			return Globals.m_playData.m_mode == PlayData.MODE_CHALLENGE && GetCurrent().m_type == "CaterpillarSquash";
		}		

		public static bool IsPoisonApple()
		{
			return Globals.m_playData.m_mode == PlayData.MODE_CHALLENGE && GetCurrent().m_type == "PoisonApple";
		}			

		public static bool IsViciousVines()
		{
			return Globals.m_playData.m_mode == PlayData.MODE_CHALLENGE && GetCurrent().m_type == "ViciousVines";
		}
		
		public static bool IsChase()
		{
			return Globals.m_playData.m_mode == PlayData.MODE_CHALLENGE && GetCurrent().m_type == "Chase";
		}
		
		public static bool IsHoneyPot()
		{
			return Globals.m_playData.m_mode == PlayData.MODE_CHALLENGE && GetCurrent().m_type == "HoneyPot";
		}

		public int GetBananaBonus()
		{
			return m_hud.GetNanas();
		}

		public bool RanOutOfTime()
		{
			return m_hud.TimerRanOut();
		}

		/// <summary>
		/// The run starts: a timed challenge takes the clock extension, if one is held.
		/// </summary>
		public void ExtendTimer()
		{
			MonkeyObj monkey = MonkeyObj.Instance();
			// The ability is spent only when the HUD's ExtendTimer returns true; otherwise the
			// ability stays enabled.
			if( monkey != null && monkey.IsAbilityEnabled( MonkeyObj.Ability.CLOCK_EXTEND ) && m_hud.ExtendTimer( CLOCK_EXTEND_TIME ) )
			{
				monkey.UseAbility( MonkeyObj.Ability.CLOCK_EXTEND );
			}
		}
		
		/// <summary>
		/// Returns true while m_introFrac is above 0. introTimeFrac reaches 1 after a third of a
		/// unit of accumulated update time (0.1 gives 0.3), and the intro fraction is the remainder
		/// passed through LerpQuadratic.
		/// </summary>
		public bool UpdateIntro()
		{
			if( m_introFrac > 0.0f )
			{
				m_introTime += App.Manager.GetUpdateTime();
				
				float introTimeFrac = Math.Min( m_introTime * 3.0f, 1.0f );
				
				m_introFrac = Utils.LerpQuadratic( 1.0f - introTimeFrac );
				return true;
			}
			return false;
		}
		
		public ChallengeMode()
		{
			m_introTime = 0.0f;
			m_introFrac = 1.0f;
			m_lerp = 0.0f;
			m_alpha = 1.0f;
			
			m_hud = new ChallengeHud();
		}
		
		public static void InitialiseNumFrames()
		{
			// The lookups run once, keyed on the first slot; if the "num0" frame is not found,
			// they repeat on the next call.
			if(s_numFrames[0] == null)
			{
				const string suffixChars = "_CBONUS";
				const string numStr = "num?";
				
				for( uint counter = 0; counter < 10; counter ++ )
				{
					s_numFrames[counter] = Globals.m_uiPage2.FindFrame( numStr.Substring(0,3) + counter.ToString() );
				}
				
				for( uint counter = 0; counter < (uint)suffixChars.Length; counter ++ )
				{
					// Suffix characters fill slots 10 to 16 in string order, so slot 10 holds
					// "num_" and slot 11 holds "numC".
					s_numFrames[10 + counter] = Globals.m_uiPage2.FindFrame( numStr.Substring(0,3) + suffixChars[(int)counter]);
				}
			}
		}
		
		public virtual void Update()
		{
			if( UpdateIntro() == true )
			{
				// While the intro runs, the HUD slide value rises from 0 toward 1 as m_introFrac
				// falls from 1.
				m_lerp = 1.0f - m_introFrac;
			}

			if( Globals.m_gameAppState.IsPaused() )
			{
				// Alpha changes by 4 per unit of update time, so a full fade in either direction
				// takes a quarter of that unit; once it is back at 1 it stays there.
				m_alpha = Math.Max( m_alpha - App.Manager.GetUpdateTime() * 4.0f, 0.0f );
			}
			else if( m_alpha < 1.0f )
			{
				m_alpha = Math.Min( m_alpha + App.Manager.GetUpdateTime() * 4.0f, 1.0f );
			}
			
			// The HUD timer advances by the global time step, not by the update time used for the
			// fades above.
			m_hud.UpdateTimer( Globals.m_timeStep );
			m_hud.Update( m_lerp, m_alpha );
		}

		public virtual void DoRender()
		{
			m_hud.DoRender( );
		}
		
		public virtual void RenderIntroHud(float anAlpha)
		{
			// Draws the HUD at the given alpha with no slide offset, without touching the intro or
			// fade state kept by Update.
			m_hud.Update( 0.0f, anAlpha );
			m_hud.DoRender();
		}

		public static ChallengeMode Create()
		{
			GameData.Challenge challenge = GetCurrent();
			// Clears the medal pickup left by any previous challenge before the new one is built.
			s_pickupObj = null;
			InitialiseNumFrames();

			if( challenge.m_type != null )
			{
				// Types match case-insensitively here. A null type, or one with no case below,
				// falls through to a Time Attack challenge.
				switch ( challenge.m_type.ToLower() )
				{
				case "chase":
					return new ChaseChallenge( challenge );
					
				case "junglebells":
					return new JungleBellsChallenge( challenge );

				case "mardymonkey":
					return new MardyMonkeyChallenge( challenge );
				
				case "onpar":
					return new OnParChallenge( challenge );
				
				case "stinginthetail":
					return new StingInTheTailChallenge( challenge );
				
				case "timeattack":
					return new TimeAttackChallenge( challenge );
				
				case "viciousvines":
					return new ViciousVinesChallenge( challenge );
				
				case "nestbuster":
					return new NestBusterChallenge( challenge );
				
				case "podpop":
					return new PodPopChallenge( challenge );
				
				case "lostandfound":
					return new LostAndFoundChallenge( challenge );
					
				case "beetledrive":
					return new BeetleDriveChallenge( challenge );
					
				case "caterpillarsquash":
					return new CaterpillarSquashChallenge( challenge );
					
				case "poisonapple":
					return new PoisonAppleChallenge( challenge );
					
				case "honeypot":
					return new HoneyPotChallenge( challenge );
					
				default:
					break;
				}
			}
			return new TimeAttackChallenge( challenge );
		}

		public static string GetTypeFromIndex( int anIndex ) 
		{
			// Returns null when no entry has that index, for example INDEX_GEM_QUEST.
			for ( uint counter = 0; counter < ChallengeDef.s_definitions.Length; counter ++ )
			{
				if ( anIndex == ChallengeDef.s_definitions[ counter ].m_index )
				{
					return ChallengeDef.s_definitions[ counter ].m_idHash;
				}
			}
			return null;
		}
		
		public static uint GetIndexFromType( string aType ) 
		{
			for ( uint counter = 0; counter < ChallengeDef.s_definitions.Length; counter ++ )
			{
				if ( aType == ChallengeDef.s_definitions[ counter ].m_idHash )
				{
					return (uint)ChallengeDef.s_definitions[ counter ].m_index;
				}
			}
			// A type not in the table yields 0, the same value as INDEX_GEM_QUEST.
			return 0;
		}
		
		public static string GetName( string aType ) 
		{
			for ( uint counter = 0; counter < ChallengeDef.s_definitions.Length; counter ++ )
			{
				if ( aType == ChallengeDef.s_definitions[ counter ].m_idHash )
				{
					return ChallengeDef.s_definitions[ counter ].m_name;
				}
			}
			return "timeattack";
		}		
		
		public static string GetIconHash( string aType ) 
		{
			for ( uint counter = 0; counter < ChallengeDef.s_definitions.Length; counter ++ )
			{
				if ( aType == ChallengeDef.s_definitions[ counter ].m_idHash )
				{
					return ChallengeDef.s_definitions[ counter ].m_iconHash;
				}
			}
			// Unknown types fall back to the Time Attack icon, the same challenge Create falls
			// back to.
			return "challenge_timeattack";
		}			
		
		public static TexturePage.Frame GetIcon( string aType )
		{
			return Globals.m_uiPage2.FindFrame( GetIconHash( aType ) );
		}
		
		public static TexturePage.Frame GetIndexIcon( uint anIndex )
		{
			// anIndex is a position in s_definitions, not an INDEX_ constant: position 0 is Chase,
			// while INDEX_CHASE is 3.
			return Globals.m_uiPage2.FindFrame( ChallengeDef.s_definitions[ anIndex ].m_iconHash );
		}		
		
		public static void CreateIconMeshes()
		{
			for( uint counter = 0; counter < ChallengeDef.s_definitions.Length; counter ++ )
			{
				TexturePage.Frame frame = Globals.m_uiPage2.FindFrame( ChallengeDef.s_definitions[ counter ].m_iconHash );
				Meshes.AddFrame( frame );
			}
		}
		
		public static PickupObj CreateMedalObj()
		{
			TexturePage.Frame frame = GetIcon( GetCurrent().m_type );
			// The medal is placed at the origin and kept in s_pickupObj, so GetMedalObj returns it
			// until the next Create clears it.
			s_pickupObj = new Evteto.PickupObj( ref frame, Sce.PlayStation.Core.Vector2.Zero ); 
			return s_pickupObj;
		}
		
		public static PickupObj GetMedalObj()
		{
			return s_pickupObj;
		}
		
		public static string GetString( string aType, string aSuffix )
		{
			// Type "PodPop" with suffix "title" looks up "challenge_PodPop_title".
			return Globals.m_langDatabase.FindString( "challenge_" + GetName( aType ) + "_" + aSuffix );
		}		

		public static GameData.Challenge GetCurrent()
		{
			// With no challenge selected, a blank Challenge is returned; otherwise the world,
			// level and challenge indices from play data are used as they stand.
			if( Globals.m_playData.m_challenge == PlayData.INVALID_CHALLENGE )
			{
				return new GameData.Challenge();
			}
			return Globals.m_gameData.m_worlds[Globals.m_playData.m_world].m_levels[Globals.m_playData.m_level].m_challenges[Globals.m_playData.m_challenge];
		}
	
		public void Dispose()
		{
			m_hud.Dispose();
		}
		
		public static Render.TexturePage.Frame[] s_numFrames = new Render.TexturePage.Frame[17];		// 10 digits and the 7 suffix characters
		/// <summary>
		/// Shared by all challenges; it is set by CreateMedalObj and cleared by Create.
		/// </summary>
		public static PickupObj s_pickupObj = null;
		
		protected ChallengeHud m_hud;
		
		/// <summary>
		/// The constructor starts m_introFrac at 1 and m_introTime at 0, so the intro runs once per
		/// instance; m_alpha is the pause fade and m_lerp the HUD slide, both passed to
		/// ChallengeHud.Update.
		/// </summary>
		private float m_introTime;
		private float m_introFrac;
		private float m_alpha;
		private float m_lerp;
	}
}
