/*
 * Loads the game's sound effects once into a static table keyed by sample index, and plays them
 * through static methods. The sample-index constants in Backend, Common and Boot are the keys. The
 * AudioData constructor, run once through the static INST field, builds a SoundEffect for each
 * index it registers; each one opens a WAV file, creates its player and picks a base volume for
 * that index. PlayEffect, SetVolume, Stop, GetVolume and IsPlaying look up by the same index,
 * which doubles as the handle PlayEffect returns. Effect volume is the per-index base times the
 * saved effects option. Music uses one background player, created on the first PlayMusic call.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;


namespace Evteto
{
	//------------------------------------------------------------------------------
	// Summary:
	///  AudioData
	//------------------------------------------------------------------------------
	public class AudioData
	{
		/// <summary>
		/// Sample indices for in-game sounds. Each value is a key in m_sfx, so it must differ from
		/// every other index in Backend, Common and Boot, because Dictionary.Add in the constructor
		/// throws on a repeated key. The arrays hold groups of variants, and their values are
		/// repeated as literal case labels in SoundEffect because array elements are not constants.
		/// </summary>
		public class Backend
		{
			// add new sample indices to the bottom!
			
			public const int m_gameBgVillage = 5;
			public const int m_eolCheer = 6;
			public const int m_eolGemCount = 7;
			public const int m_eolPerfect = 8;
			public const int m_eolPersonalBest = 9;
			public const int m_chimpCaptureStart = 10;
			public const int m_chimpCaptureEnd = 11;
			public const int m_vineStretch = 12;
			public const int m_vineReleaseLow = 13;
			public const int m_vineReleaseMid = 14;
			public const int m_vineReleaseHigh = 15;
			/// <summary>
			/// Indices 0 to 4. The SoundEffect switch names entries 1 to 4 by literal value, so
			/// changing these values also means changing the switch.
			/// </summary>
			public static int[] m_gameBgJungleSounds = { 0, 1, 2, 3, 4 };
			/// <summary>
			/// Indices 16 to 22, one per entry. The constructor registers them in order with the
			/// files for the first through seventh pickup sounds.
			/// </summary>
			public static int[] m_collectBanana = { 16, 17, 18, 19, 20, 21, 22 };
			public const int m_collectBananaAll = 23;
			public const int m_collectGem = 24;
			public const int m_collectCoin = 25;
			public const int m_collectItem = 26;
			public const int m_collectFlower = 27;
			public const int m_sleepStart = 28;
			public const int m_sleepLoop = 29;
			public const int m_sleepEnd = 30;
			/// <summary>
			/// Indices 31 to 34, also written as literals in the SoundEffect switch, which gives
			/// them base volume 0.7. Entries 1 and 3 load the same file but get separate players.
			/// </summary>
			public static int[] m_chimpSpike = { 31, 32, 33, 34 };
			public const int m_chimpPolish = 35;
			public const int m_chimpJuggle = 36;
			public const int m_chimpPickBum = 37;
			public const int m_chimpFly = 38;
			public const int m_chimpRolling = 39;
			public const int m_toadstoolBounceFlat = 40;
			public const int m_toadstoolBounceRound = 41;
			public const int m_plungerLoad = 42;
			public const int m_plungerLaunch = 43;
			public const int m_toadstoolMorph = 44;
			public const int m_itemMagnet = 45;
			public const int m_critterSpider = 46;
			public const int m_critterCaterpillar = 47;
			public const int m_critterBirdSquawk = 48;
			public const int m_critterBirdFlee = 49;
			public const int m_critterBirdThrow = 50;
			public const int m_critterFrog = 51;
			public const int m_critterHornet = 52;
			public const int m_critterHornetAttack = 53;
			public const int m_critterBeetleFlight = 54;
			public const int m_challengeTick = 55;
			public const int m_challengeTock = 56;
			public const int m_challengeAlarm = 57;
			public const int m_levelEndRumble = 58;
			public const int m_levelEndCrash = 59;
			/// <summary>
			/// Each level ambience has a _soft twin at index + 4 that loads the same file. The
			/// twins differ only in the base volume SoundEffect picks: m_level_jungle plays at 1.0,
			/// m_level_jungle_soft at 0.5, and m_level_storm at 1.0 against 0.3 for its soft twin.
			/// </summary>
			public const int m_level_jungle = 67;
			public const int m_level_jungle2 = 68;
			public const int m_level_storm = 69;
			public const int m_level_waterfall = 70;
			public const int m_level_jungle_soft = 71;
			public const int m_level_jungle2_soft = 72;
			public const int m_level_storm_soft = 73;
			public const int m_level_waterfall_soft = 74;
			public const int m_impact_branch = 75;
			public const int m_impact_leaves = 76;
			public const int m_impact_rock = 77;
			public const int m_impact_nest_explode = 78;
			public const int m_impact_nest = 79;
			public const int m_impact_water = 80;
			public const int m_impact_branch_heavy = 81;
			public const int m_impact_leaves_heavy = 82;
			public const int m_impact_rock_heavy = 83;
			public const int m_level_enter_cradle = 84;
			public const int m_event_special_map_change = 85;
			public const int m_event_branch_creek = 86;
		}
		
		/// <summary>
		/// Interface sound indices 60 to 65, sharing the m_sfx key space with Backend.
		/// </summary>
		public class Common
		{
			// add new sample indices to the bottom!
			
			public const int m_buttonYes = 60;
			public const int m_buttonNo = 61;
			public const int m_buttonSwipe = 62;
			public const int m_buttonPurchase = 63;
			public const int m_unlockAchievement = 64;
			public const int m_unlockLevel = 65;
		}
		
		/// <summary>
		/// Shares the m_sfx key space; 66 follows Common's last index.
		/// </summary>
		public class Boot
		{
			// add new sample indices to the bottom!
			
			public const int m_yippee = 66;
		}
		
		/// <summary>
		/// One loaded sound: its file name, the Sound built from it, a single player and a base
		/// volume m_vol that later volume changes multiply. Because it is a struct, reading an
		/// entry from m_sfx yields a copy, and assigning the copy's own fields such as m_vol does
		/// not change the stored entry.
		/// </summary>
		public struct SoundEffect
		{
			public string m_filename;
			public Sound m_sound;
			public SoundPlayer m_soundPlayer;
			public float m_vol;
			/// <summary>
			/// Loads "/Application/Resources/SFX/&lt;filename&gt;.wav", creates one player for it
			/// and sets the base volume from aSampleIndex. It runs inside the AudioData
			/// constructor, so it also drives the loading render below.
			/// </summary>
			public SoundEffect(string filename,int aSampleIndex)
			{
				m_filename = filename;
				m_sound = new Sound("/Application/Resources/SFX/" + filename + ".wav");
				m_soundPlayer = m_sound.CreatePlayer();
				
				// Chooses m_vol per index; any index not listed gets 1.0, including index 0.
				// Literal labels stand for array entries (1 to 4 for m_gameBgJungleSounds, 31 to
				// 34 for m_chimpSpike) because C# case labels must be constants.
				switch(aSampleIndex)
				{
				case 1:
				case 4:
					m_vol = 0.1f;
					break;
				
				
				case 2:
				case Backend.m_level_waterfall_soft:
					m_vol = 0.15f;
					break;
				
				
				case Backend.m_collectBananaAll:
				case Backend.m_level_waterfall:
					m_vol = 0.2f;	
					break; 
				
				
				case Backend.m_eolPersonalBest:
				case Backend.m_itemMagnet:
				case Backend.m_critterSpider:
				case Backend.m_level_storm_soft:
				case Backend.m_impact_branch:
				case Backend.m_impact_branch_heavy:
					m_vol = 0.3f;
					break;
				
				
				case 3:
				case Backend.m_critterHornet:
				case Boot.m_yippee:
				case Backend.m_level_jungle2_soft:
				case Backend.m_impact_water:
					m_vol = 0.4f;
					break;
				
				
				case Backend.m_eolGemCount:
				case Backend.m_eolPerfect:
				case Backend.m_chimpCaptureStart:
				case Backend.m_chimpCaptureEnd:
				case Backend.m_collectGem:
				case Backend.m_sleepLoop:
				case Backend.m_chimpJuggle:
				case Backend.m_critterFrog:
				case Backend.m_critterHornetAttack:
				case Common.m_buttonYes:
				case Common.m_buttonNo:
				case Common.m_unlockAchievement:
				case Common.m_unlockLevel:
				case Backend.m_level_jungle_soft:
					m_vol = 0.5f;
					break;
				
				
				case Backend.m_eolCheer:
				case Backend.m_levelEndRumble:
					m_vol = 0.6f;
					break;
				
				
				case Backend.m_gameBgVillage:
					m_vol = 0.8f;
					break;
				
				
				case Backend.m_collectFlower:
				case Backend.m_level_jungle2:
					m_vol = 0.9f;
					break; 
				
				
				case Backend.m_vineReleaseLow:
				case Backend.m_sleepStart:
				case Backend.m_sleepEnd:
				case 31:
				case 32:
				case 33:
				case 34:
				case Backend.m_chimpPolish:
				case Backend.m_chimpPickBum:
				case Backend.m_chimpFly:
					m_vol = 0.7f;
					break;
				
					
				default:
					m_vol = 1.0f;
					break;
				}
				
				// Starts the player at the base volume alone. The saved effects option is only
				// applied when PlayEffect runs.
				m_soundPlayer.Volume = m_vol;
				
				// Post-increment makes the test pass at counts 0, 6, 12 and so on. So the 1st,
				// 7th, 13th… effect constructed calls DoLoadingRender between loads. The call is
				// skipped while Globals.m_bootAppState is null.
				if (s_effectCount++ % 6 == 0 && Globals.m_bootAppState != null)
				{
					Globals.m_bootAppState.DoLoadingRender();
				}
			}
				
			/// <summary>
			/// Shared by all SoundEffect values and never reset, so the every-sixth cadence carries
			/// on across any later constructions.
			/// </summary>
			private static int s_effectCount = 0;
		}
				
		/// <summary>
		/// Builds each registered effect into m_sfx, one entry per index. It reads
		/// Globals.m_saveData.m_options, so save data must exist before AudioData's static fields
		/// are first used. Each index may be added only once; a repeated key makes Add throw and
		/// stops loading.
		/// </summary>
		public AudioData()
		{
			s_numEntries = 0;
			
			// Seeds the static music volume from the saved option. PlayMusic applies this value on
			// every call.
			m_musicVolume = 1.0f * Globals.m_saveData.m_options.m_musicVolume;
			m_sfxVolume = 1.0f * Globals.m_saveData.m_options.m_effectsVolume;
			
			s_numIndexEntries = 0;
			
			// Keys are cast to uint because m_sfx is keyed by uint. The same int is passed to
			// SoundEffect to choose its base volume.
			m_sfx.Add((uint)Backend.m_gameBgJungleSounds[0], new SoundEffect("005_env_jungle_incidental", Backend.m_gameBgJungleSounds[0]));
			m_sfx.Add((uint)Backend.m_gameBgJungleSounds[1], new SoundEffect("006_env_jungle_incidental", Backend.m_gameBgJungleSounds[1]));
			m_sfx.Add((uint)Backend.m_gameBgJungleSounds[2], new SoundEffect("007_env_jungle_incidental", Backend.m_gameBgJungleSounds[2]));
			m_sfx.Add((uint)Backend.m_gameBgJungleSounds[3], new SoundEffect("013_env_jungle_incidental", Backend.m_gameBgJungleSounds[3]));
			m_sfx.Add((uint)Backend.m_gameBgJungleSounds[4], new SoundEffect("014_env_jungle_incidental", Backend.m_gameBgJungleSounds[4]));
			
			m_sfx.Add((uint)Backend.m_gameBgVillage, new SoundEffect("004_env_chimp_village", Backend.m_gameBgVillage));
			
			m_sfx.Add((uint)Backend.m_eolCheer, new SoundEffect("001_els_chimp_village_celebration", Backend.m_eolCheer));
			
			m_sfx.Add((uint)Backend.m_eolGemCount, new SoundEffect("002_els_gem_count_sound", Backend.m_eolGemCount));
			
			m_sfx.Add((uint)Backend.m_eolPerfect, new SoundEffect("007_els_perfect_fanfair", Backend.m_eolPerfect));
			
			m_sfx.Add((uint)Backend.m_eolPersonalBest, new SoundEffect("008_els_best_fanfair", Backend.m_eolPersonalBest));
			
			m_sfx.Add((uint)Backend.m_chimpCaptureStart, new SoundEffect("015_env_enter_branch_ride", Backend.m_chimpCaptureStart));
			
			m_sfx.Add((uint)Backend.m_chimpCaptureEnd, new SoundEffect("016_env_exit_branch_ride", Backend.m_chimpCaptureEnd));
			
			m_sfx.Add((uint)(Backend.m_sleepStart), new SoundEffect("008_cs_chimp_fall_asleep", Backend.m_sleepStart));
			
			m_sfx.Add((uint)(Backend.m_sleepLoop), new SoundEffect("007_cs_chimp_snoring", Backend.m_sleepLoop));
						
			m_sfx.Add((uint)(Backend.m_sleepEnd), new SoundEffect("009_cs_chimp_wake_up", Backend.m_sleepEnd));
			
			m_sfx.Add((uint)(Backend.m_vineStretch), new SoundEffect("001_vin_vine_stretch", Backend.m_vineStretch));
			
			m_sfx.Add((uint)(Backend.m_vineReleaseLow) , new SoundEffect("002_vin_vine_release_gentle", Backend.m_vineReleaseLow));
			
			m_sfx.Add((uint)(Backend.m_vineReleaseMid), new SoundEffect("003_vin_vine_release_mild", Backend.m_vineReleaseMid));
			
			m_sfx.Add((uint)(Backend.m_vineReleaseHigh), new SoundEffect("004_vin_vine_release_max", Backend.m_vineReleaseHigh));
			
			m_sfx.Add((uint)(Backend.m_collectBanana[0]), new SoundEffect("001_coll_1st_banana", Backend.m_collectBanana[0]));
			
			m_sfx.Add((uint)(Backend.m_collectBanana[1]), new SoundEffect("002_coll_2nd_banana", Backend.m_collectBanana[1]));
			
			m_sfx.Add((uint)(Backend.m_collectBanana[2]), new SoundEffect("003_coll_3rd_banana", Backend.m_collectBanana[2]));
			
			m_sfx.Add((uint)(Backend.m_collectBanana[3]), new SoundEffect("004_coll_4th_banana", Backend.m_collectBanana[3]));
			
			m_sfx.Add((uint)(Backend.m_collectBanana[4]), new SoundEffect("005_coll_5th_banana", Backend.m_collectBanana[4]));
			
			m_sfx.Add((uint)(Backend.m_collectBanana[5]), new SoundEffect("006_coll_6th_banana", Backend.m_collectBanana[5]));
			
			m_sfx.Add((uint)(Backend.m_collectBanana[6]), new SoundEffect("007_coll_7th_banana", Backend.m_collectBanana[6]));
			
			m_sfx.Add((uint)(Backend.m_collectBananaAll), new SoundEffect("008_coll_8th_bonus_banana", Backend.m_collectBananaAll));
			
			m_sfx.Add((uint)(Backend.m_collectGem), new SoundEffect("009_coll_gem", Backend.m_collectGem));
			
			m_sfx.Add((uint)(Backend.m_collectCoin), new SoundEffect("010_coll_coin", Backend.m_collectCoin));
			
			m_sfx.Add((uint)(Backend.m_collectItem), new SoundEffect("011_coll_special_item", Backend.m_collectItem));
			
			m_sfx.Add((uint)(Backend.m_collectFlower), new SoundEffect("008_env_flower_opens", Backend.m_collectFlower));
			
			m_sfx.Add((uint)(Backend.m_chimpSpike[0]), new SoundEffect("004_cs_chimp_flinch_1", Backend.m_chimpSpike[0]));
			
			m_sfx.Add((uint)(Backend.m_chimpSpike[1]), new SoundEffect("005_cs_chimp_flinch_2", Backend.m_chimpSpike[1]));
			
			m_sfx.Add((uint)(Backend.m_chimpSpike[2]), new SoundEffect("006_cs_chimp_flinch_3", Backend.m_chimpSpike[2]));
			
			// Same file as entry 1, but it still gets its own Sound and player, so the two can
			// play or stop independently.
			m_sfx.Add((uint)(Backend.m_chimpSpike[3]), new SoundEffect("005_cs_chimp_flinch_2", Backend.m_chimpSpike[3]));
					
			m_sfx.Add((uint)(Backend.m_chimpPolish), new SoundEffect("011_cs_chimp_polish", Backend.m_chimpPolish));
			
			m_sfx.Add((uint)(Backend.m_chimpJuggle), new SoundEffect("010_cs_chimp_juggle", Backend.m_chimpJuggle));
			
			m_sfx.Add((uint)(Backend.m_chimpPickBum), new SoundEffect("013_cs_thorny_chimp", Backend.m_chimpPickBum));
			
			m_sfx.Add((uint)(Backend.m_chimpFly), new SoundEffect("012_cs_chimp_fly", Backend.m_chimpFly));
			
			m_sfx.Add((uint)(Backend.m_chimpRolling), new SoundEffect("010_imp_chimp_roll", Backend.m_chimpRolling));
						
			m_sfx.Add((uint)(Backend.m_toadstoolBounceFlat), new SoundEffect("001_mush_flat_mushroom", Backend.m_toadstoolBounceFlat));
						
			m_sfx.Add((uint)(Backend.m_toadstoolBounceRound), new SoundEffect("002_mush_round_mushroom", Backend.m_toadstoolBounceRound));
						
			m_sfx.Add((uint)(Backend.m_plungerLoad), new SoundEffect("003_mush_plunger_mushroom", Backend.m_plungerLoad));
						
			m_sfx.Add((uint)(Backend.m_plungerLaunch), new SoundEffect("012_cs_chimp_fly", Backend.m_plungerLaunch));
						
			m_sfx.Add((uint)(Backend.m_toadstoolMorph), new SoundEffect("004_mush_pod_to_mush_morph", Backend.m_toadstoolMorph));
			
			m_sfx.Add((uint)(Backend.m_itemMagnet), new SoundEffect("012_coll_magnet", Backend.m_itemMagnet));
			
			m_sfx.Add((uint)(Backend.m_critterSpider), new SoundEffect("001_crit_spiders", Backend.m_critterSpider));
			
			m_sfx.Add((uint)(Backend.m_critterCaterpillar), new SoundEffect("002_crit_caterpillar", Backend.m_critterCaterpillar));
			
			m_sfx.Add((uint)(Backend.m_critterBirdSquawk), new SoundEffect("003_crit_bird_squawk", Backend.m_critterBirdSquawk));
			
			m_sfx.Add((uint)(Backend.m_critterBirdFlee), new SoundEffect("004_haz_bird_flying_away", Backend.m_critterBirdFlee));
			
			m_sfx.Add((uint)(Backend.m_critterBirdThrow), new SoundEffect("003_haz_bird_throws_rock", Backend.m_critterBirdThrow));
			
			m_sfx.Add((uint)(Backend.m_critterFrog), new SoundEffect("004_crit_frog", Backend.m_critterFrog));
			
			m_sfx.Add((uint)(Backend.m_critterHornet), new SoundEffect("005_crit_bees_buzz", Backend.m_critterHornet));
			
			m_sfx.Add((uint)(Backend.m_critterHornetAttack), new SoundEffect("006_crit_angry_bees", Backend.m_critterHornetAttack));
			
			m_sfx.Add((uint)(Backend.m_critterBeetleFlight), new SoundEffect("007_crit_beetle_take_flight", Backend.m_critterBeetleFlight));
			
			m_sfx.Add((uint)(Backend.m_challengeTick), new SoundEffect("001_chal_tick", Backend.m_challengeTick));
			
			m_sfx.Add((uint)(Backend.m_challengeTock), new SoundEffect("002_chal_tock", Backend.m_challengeTock));
			
			m_sfx.Add((uint)(Backend.m_challengeAlarm), new SoundEffect("003_chal_alarm", Backend.m_challengeAlarm));
			
			m_sfx.Add((uint)(Backend.m_levelEndRumble), new SoundEffect("010_env_stone_totem_move", Backend.m_levelEndRumble));
			
			m_sfx.Add((uint)(Common.m_buttonYes), new SoundEffect("001_fe_button_feedback_pos", Common.m_buttonYes));
			
			m_sfx.Add((uint)(Common.m_buttonNo), new SoundEffect("002_fe_button_feedback_back", Common.m_buttonNo));
			
			m_sfx.Add((uint)(Common.m_buttonSwipe), new SoundEffect("003_fe_menu_swipe", Common.m_buttonSwipe));
			
			m_sfx.Add((uint)(Common.m_buttonPurchase), new SoundEffect("004_fe_purchase_item", Common.m_buttonPurchase));
			
			m_sfx.Add((uint)(Common.m_unlockAchievement), new SoundEffect("005_els_acheivement_unlock", Common.m_unlockAchievement));
			
			m_sfx.Add((uint)(Common.m_unlockLevel), new SoundEffect("006_els_level_challenge_unlock", Common.m_unlockLevel));
			
			m_sfx.Add((uint)(Boot.m_yippee), new SoundEffect("Yippee_Logo", Boot.m_yippee));
			
			m_sfx.Add((uint)(Backend.m_level_jungle), new SoundEffect("002_env_jungle_enviroment", Backend.m_level_jungle));
			
			// Same file as m_level_jungle. The separate index gives it its own player and the 0.5
			// base volume, so both can run at once.
			m_sfx.Add((uint)(Backend.m_level_jungle_soft), new SoundEffect("002_env_jungle_enviroment", Backend.m_level_jungle_soft));
			
			m_sfx.Add((uint)(Backend.m_level_jungle2), new SoundEffect("003_env_jungle_enviroment", Backend.m_level_jungle2));
			
			m_sfx.Add((uint)(Backend.m_level_jungle2_soft), new SoundEffect("003_env_jungle_enviroment", Backend.m_level_jungle2_soft));
			
			m_sfx.Add((uint)(Backend.m_level_storm), new SoundEffect("009_env_storm", Backend.m_level_storm));
			
			m_sfx.Add((uint)(Backend.m_level_storm_soft), new SoundEffect("009_env_storm", Backend.m_level_storm_soft));
			
			m_sfx.Add((uint)(Backend.m_level_waterfall), new SoundEffect("001_env_waterfall", Backend.m_level_waterfall));
			
			m_sfx.Add((uint)(Backend.m_level_waterfall_soft), new SoundEffect("001_env_waterfall", Backend.m_level_waterfall_soft));
			
			m_sfx.Add((uint)(Backend.m_impact_branch), new SoundEffect("001_imp_evteto_on_branch", Backend.m_impact_branch));
			
			m_sfx.Add((uint)(Backend.m_impact_branch_heavy), new SoundEffect("002_imp_evteto_on_branch_heavy", Backend.m_impact_branch_heavy));
			
			m_sfx.Add((uint)(Backend.m_impact_rock), new SoundEffect("003_imp_evteto_on_rock", Backend.m_impact_rock));
			
			m_sfx.Add((uint)(Backend.m_impact_rock_heavy), new SoundEffect("004_imp_evteto_on_rock_heavy", Backend.m_impact_rock_heavy));
			
			m_sfx.Add((uint)(Backend.m_impact_leaves), new SoundEffect("005_imp_evteto_on_leaves", Backend.m_impact_leaves));
			
			m_sfx.Add((uint)(Backend.m_impact_leaves_heavy), new SoundEffect("006_imp_evteto_on_leaves_heavy", Backend.m_impact_leaves_heavy));
			
			m_sfx.Add((uint)(Backend.m_impact_nest), new SoundEffect("007_imp_evteto_through_nest", Backend.m_impact_nest));
			
			m_sfx.Add((uint)(Backend.m_impact_nest_explode), new SoundEffect("012_imp_evteto_hit_nest", Backend.m_impact_nest_explode));
			
			m_sfx.Add((uint)(Backend.m_impact_water), new SoundEffect("013_imp_evteto_splash", Backend.m_impact_water));
			
			m_sfx.Add((uint)(Backend.m_level_enter_cradle), new SoundEffect("015_env_enter_branch_ride", Backend.m_level_enter_cradle));
			
			m_sfx.Add((uint)(Backend.m_event_special_map_change), new SoundEffect("002_inc_map_change", Backend.m_event_special_map_change));
			
			m_sfx.Add((uint)(Backend.m_event_branch_creek), new SoundEffect("003_inc_branch_creek", Backend.m_event_branch_creek));
		}
		
		/// <summary>
		/// Plays the effect for aSampleIndex and returns that index as the handle for Stop,
		/// SetVolume and IsPlaying. The dictionary indexer throws KeyNotFoundException for an index
		/// the constructor did not add.
		/// </summary>
		public static uint PlayEffect(int aSampleIndex,bool aLoopFlag = false)
		{
			SoundEffect sfx = m_sfx[(uint)aSampleIndex];
			
			// Volume is recomputed on every call as base times the saved effects option. For
			// example, m_buttonYes has base 0.5, so with the option at 0.8 it plays at 0.4. This
			// replaces any earlier SetVolume or SetVolumeSfx value for this effect.
			sfx.m_soundPlayer.Volume = sfx.m_vol * Globals.m_saveData.m_options.m_effectsVolume;
			sfx.m_soundPlayer.Loop = aLoopFlag;
			
			// An effect that is already playing is not restarted. The volume and loop flag set
			// above are still applied to its player.
			if(sfx.m_soundPlayer.Status == SoundStatus.Playing) return (uint)aSampleIndex;
			
			sfx.m_soundPlayer.Play();
			
			return (uint)aSampleIndex;
		}
		
		/// <summary>
		/// Sets the handle's player volume to volume times the saved effects option, ignoring the
		/// base m_vol. SetVolume(h, 0.5) with the option at 0.8 gives 0.4 for any effect. The value
		/// lasts until PlayEffect recomputes it.
		/// </summary>
		public static void SetVolume(int handle,float volume)
		{
			SoundEffect sfx = m_sfx[(uint)handle];
			
			if(sfx.m_soundPlayer != null)
			{
				sfx.m_soundPlayer.Volume = volume * Globals.m_saveData.m_options.m_effectsVolume;
			}
			else
			{
				// With no player, the scaled value is only stored in the shared m_sfxVolume.
				m_sfxVolume = volume * Globals.m_saveData.m_options.m_effectsVolume;
			}
		}
		
		/// <summary>
		/// Rescales all loaded effects at once to base × volume. The argument is not stored, so the
		/// next PlayEffect of an effect goes back to base × saved option.
		/// </summary>
		public static void SetVolumeSfx(float volume)
		{
			foreach(SoundEffect sfx in m_sfx.Values)
			{
				sfx.m_soundPlayer.Volume = sfx.m_vol * volume;
			}
		}
		
		/// <summary>
		/// Stops the handle's player. The entry stays loaded, so PlayEffect can start it again.
		/// </summary>
		public static void Stop(int handle)
		{
			SoundEffect sfx = m_sfx[(uint)handle];
			
			if(sfx.m_soundPlayer != null)
			{
				sfx.m_soundPlayer.Stop();
			}
		}
		
		/// <summary>
		/// Reports the player's current volume, which already includes the base and whatever
		/// scaling was last applied. Returns 1.0 when there is no player.
		/// </summary>
		public static float GetVolume(int aSampleIndex)
		{
			SoundEffect sfx = m_sfx[(uint)aSampleIndex];
			if(sfx.m_soundPlayer != null)
			{
				return sfx.m_soundPlayer.Volume;
			}
			else
			{
				return 1.0f;
			}
		}
		
		/// <summary>
		/// True only while the handle's player reports Playing; false when it has no player.
		/// </summary>
		public static bool IsPlaying(int handle)
		{
			SoundEffect sfx = m_sfx[(uint)handle];
			
			if(sfx.m_soundPlayer != null && sfx.m_soundPlayer.Status == SoundStatus.Playing)
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// The first call creates the player at m_musicVolume. Later calls restore m_musicVolume
		/// and resume if stopped. aLoopFlag is used only on that first call.
		/// </summary>
		public static void PlayMusic(bool aLoopFlag)
		{
			if(m_bgmPlayer != null)
			{
				// A track that is already playing is left running rather than restarted.
				if(m_bgmPlayer.Status != BgmStatus.Playing)
				{
					m_bgmPlayer.Play();
				}
				
				// Applied on every call, so a volume set directly on m_bgmPlayer is replaced by
				// m_musicVolume.
				m_bgmPlayer.Volume = m_musicVolume;
			}
			else
			{
				// This path loads the front-end theme. m_musicTrack and m_bgmPlayer then stay set,
				// so later calls take the branch above.
				m_musicTrack = new Bgm("/Application/Resources/music/front_end_music_theme.mp3");
				m_bgmPlayer = m_musicTrack.CreatePlayer();
				m_bgmPlayer.Volume = m_musicVolume;
				m_bgmPlayer.Play();
				m_bgmPlayer.Loop = aLoopFlag;
			}
		}
		
		/// <summary>
		/// Stores the level for later PlayMusic calls and applies it now if the player exists. It
		/// does not write the saved option.
		/// </summary>
		public static void SetVolumeMusic(float volume)
		{			
			m_musicVolume = volume;
			
			if(m_bgmPlayer != null)
			{
				m_bgmPlayer.Volume = volume;
			}
		}
		
		/// <summary>
		/// Stops without releasing the player, so the next PlayMusic calls Play on the same player
		/// instead of loading the file again.
		/// </summary>
		public static void StopMusic()
		{
			if(m_bgmPlayer != null)
			{
				m_bgmPlayer.Stop();
			}
		}
		
		/// <summary>
		/// Maps sample index to loaded effect. Its initializer comes before INST, and static
		/// initializers run in textual order, so the table exists when the constructor fills it.
		/// Moving INST above this line would leave m_sfx null in the constructor.
		/// </summary>
		public static Dictionary<uint, SoundEffect> m_sfx = new Dictionary<uint,SoundEffect>();
		
		/// <summary>
		/// Creating this instance is what loads all effects. Static initialization runs it before
		/// any static field of AudioData is first read.
		/// </summary>
		private static AudioData INST = new AudioData();
		
		/// <summary>
		/// These initializers run after INST's constructor, so anything the constructor stored in
		/// them would be reset to null.
		/// </summary>
		public static BgmPlayer m_bgmPlayer = null;	
		public static Bgm m_musicTrack = null;
		
		public bool[] s_hasLoaded;
		public int s_numEntries;
		private int s_numIndexEntries;
		private Evteto.GameFiles.AudioIniFile.IndexEntry m_indexEntries;
		
		
		/// <summary>
		/// They have no initializers, so they keep the values the AudioData constructor assigns.
		/// </summary>
		public static float m_sfxVolume;
		public static float m_musicVolume;
	};
}
