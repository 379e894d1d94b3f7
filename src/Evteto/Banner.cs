using System;
using Ui;
using Sce.PlayStation.Core;

// banners are the thin 'something or other unlocked' popups

namespace Evteto
{
/// <summary>
/// Queue of scrolling banners: a ring of MAX_BANNERS strings, read and write indices equal when
/// empty; a full ring overwrites without a check.
/// </summary>
public static class Banner
{
	public static bool s_bannerActive = false;
	public static int s_bannerRead = 0;
	public static int s_bannerWrite = 0;

	// hardwired constants ?
	public const int BANNER_LOCKS_UI = 1;
	public const int MAX_BANNERS = 8;
	public const int MAX_BUFFER_SIZE = 96;

	public const int TIP_LEVEL_GAP = 2;
	public const int LOG_HINT_MESSAGE = 1;

	public static float s_xpos = 0;
	public static float s_xposOld = 0;
	public static float s_width = 0;

	public const float BANNER_SPEED = 150;
	public const float BANNER_TIME = 10;
	public const float BANNER_CLIP_PADDING = -10;
	public const float BANNER_STRING_PADDING = 85; // Left-Right

	public static Ui.UiObject s_object = null;
	public static Ui.UiString s_objectString = null;
	public static Ui.Line s_objectLine = null;

	public static string[] s_bannerStrings = new string[MAX_BANNERS];
	public static string[] s_bannerBuffer = new string[MAX_BANNERS];

	public static uint s_eolCount;

	public static string s_lastChallengeFailHash;
	public static ushort s_lastChallengeFailCount;
	public static ushort s_lastChallengeFailTimer;
	public static ushort s_lastChallengeFailLevel;
	public static ushort s_lastChallengeFailWorld;

	public static void ResetLastChallenge()
	{
		s_lastChallengeFailCount = 0;
		s_lastChallengeFailTimer = 0;
		// 0xffff marks no level or world recorded.
		s_lastChallengeFailLevel = 0xffff;
		s_lastChallengeFailWorld = 0xffff;
	}

	public static void Initialise()
	{
		// Banner starts just off the right edge of the screen.
		s_xpos = s_xposOld = StartConfig.s_render.m_width;
		s_width = 200;
		s_bannerActive = false;
		s_bannerRead = 0;
		s_bannerWrite = 0;

		s_eolCount = 0;

		ResetLastChallenge ();

		s_object = new Ui.UiObject (null, "PopupUnlock");

		Ui.UiObject.Component comp = s_object.FindComponent("line");
		s_objectLine = (Ui.Line)comp.m_renderObj;
		comp = s_object.FindComponent ("text");
		s_objectString = (Ui.UiString)comp.m_renderObj;
		// The line sprite is drawn without additive blending.
		s_objectLine.GetSprite(1).ClearFlags((UInt16)Render.Sprite.Flags.FLAG_ADDITIVE);
	}

	public static void Update()
	{
		if (s_bannerActive)
		{
			MyUi.LockTop(MyUi.ScreenClaim.TOP_BANNER);

			// Moves left at 150 units per second; once the whole width plus padding has left the
			// screen it resets right and frees the slot.
			s_xpos -= BANNER_SPEED * App.Manager.GetUpdateTime();

			if (s_xpos < -(s_width + BANNER_CLIP_PADDING))
			{
				s_xpos = StartConfig.s_render.m_width;
				s_bannerActive = false;
			}

			// The object moves by the delta since the last frame, so s_xposOld must follow s_xpos.
			s_object.Move(new Vector2(s_xpos - s_xposOld, 0));

			s_xposOld = s_xpos;
		}
		else if (s_bannerRead != s_bannerWrite)
		{
			// Next banner starts only when the top of the screen can be claimed, or always in mode
			// 2.
			if (MyUi.LockTop(MyUi.ScreenClaim.TOP_BANNER) || Globals.m_playData.m_mode == PlayData.MODE_CHALLENGE)
			{
				if( MonkeyObj.Instance() != null )
				{
					MonkeyObj.Instance().QueueUnlockSound ();
				}

				s_objectString.SetString(s_bannerStrings[s_bannerRead]);
				s_objectString.IsVisible();

				// Width is measured after setting the text so the line and the off-screen test fit
				// this string.
				s_width = s_objectString.GetSize().X + BANNER_STRING_PADDING;
				s_objectLine.SetTotalWidth(s_width);

				s_bannerRead += 1;
				if (s_bannerRead == MAX_BANNERS)
				{
					s_bannerRead = 0;
				}

				s_bannerActive = true;
			}
		}
	}

	public static void HINT_LOG(string s)
	{
	}

	public static void DoRender()
	{
		if (s_bannerActive)
		{
			s_object.DoRender();
		}
	}

	public static void AddBufferedBanner()
	{
		// Reads the buffer slot at the current write index, matching where Buffer(null, ...)
		// stored it.
		AddBanner(s_bannerBuffer[s_bannerWrite]);
	}

	public static void AddBanner(string aString)
	{
		s_bannerStrings[s_bannerWrite] = aString;
		s_bannerWrite += 1;
		if (s_bannerWrite == MAX_BANNERS)
		{
			s_bannerWrite = 0;
		}
	}

	/// <summary>
	/// Chooses at most one tip after a level and queues it; returns true when a banner was added.
	/// </summary>
	public static bool EndOfLevelTips()
	{
		if( s_bannerActive )
		{
			return false;
		}

		// Flag 131072 marks that the shop tip was shown; it is held back until the player has any
		// cash, and shown once.
		if (Globals.m_saveData.m_purchases.Test(131072u) == false)
		{
			if (Globals.m_saveData.m_cash.GetCurrent() == 0)
			{
				// wait for first purchase
				return false;
			}

			// toggle on first unlock
			Globals.m_saveData.m_purchases.Set(131072u);

			AddAbilityBanner("SHOP_OPEN_TIP");
			return true;
		}

		HINT_LOG("DECIDING ON HINT MESSAGE\n");

		string tipToShow = null;

		if (Globals.m_playData.m_mode == PlayData.MODE_CLASSIC)
		{
			ResetLastChallenge();

			++s_eolCount;

			// Mode 1 offers a tip only every TIP_LEVEL_GAP levels; the counter resets only when a
			// tip is chosen.
			if (s_eolCount < TIP_LEVEL_GAP)
			{
				return false;
			}

			HINT_LOG(" + gem quest\n");

			//gem quest?
			MonkeyObj monkey = MonkeyObj.Instance();

			if (monkey != null && monkey.GetStingCount() > 4)
			{
				// habitual killer?
				tipToShow = "ITEM_SHIELD_TIP2";
				// 'shields can be used in any level'
			}

			Map map = Map.Fetch();

			// Later checks override earlier ones, so a gem shortfall beats the shield tip.
			if (map.GetGemCurrent() < 5)
			{
				tipToShow = "ITEM_CRYSTALEYE_TIP1";
				// 'crystal eye shows gems in current level'
			}
			else if (map.IsPerfect() == false)
			{
				int totalBananas = map.GetBananaTotal();
				int currentBananas = map.GetBananaCurrent();

				if (currentBananas == totalBananas)
				{
					tipToShow = "ITEM_MAGNET_TIP1";
					// 'magnet collects any remaining bananas'
				}
				else if (map.GetBananaCollected() == totalBananas)
				{
					tipToShow = "ITEM_SHIELD_TIP3";
					// 'shields can be used in any level (for unreachable stings)'
				}
				else if ((currentBananas + (map.TrackTotal(Map.TRACK_BEETLES) - map.TrackCurrent(Map.TRACK_BEETLES))) == totalBananas)
				{
					tipToShow = "ITEM_BUGBOMB_TIP1";
					// 'bug bomb removes all stings from a level (might help)'
				}
				else if ((currentBananas + (map.TrackTotal(Map.TRACK_HIVES) - map.TrackCurrent(Map.TRACK_HIVES))) == totalBananas)
				{
					tipToShow = "ITEM_IRONSKULL_TIP4";
					// 'iron skull removes all small banans from level (but speeds you up)'
				}
			}

			// reset counter once a tip is offered
			if (tipToShow != null)
			{
				s_eolCount = 0;
			}
		}
		else
		{
			// reset
			s_eolCount = 0;

			if (Globals.m_gameAppState.HasFailedChallenge())
			{
				// check that it's not just a new attempt at the same challenge
				if (ChallengeMode.GetCurrent().m_type == s_lastChallengeFailHash)
				{
					// Time-outs use their own counter; these two types fall through to the normal
					// count instead.
					if (Globals.m_gameAppState.GetChallengeMode().RanOutOfTime() && s_lastChallengeFailHash != "BeetleDrive" && s_lastChallengeFailHash != "HoneyPot")
					{
						s_lastChallengeFailCount = 0; // reset

						// hack to boost hint use on high time-out puzzles
						// NOTE - not for beetle drive or honey pots
						++s_lastChallengeFailTimer;

						// need *2 fails, not including normal inc on skill counters
						if (s_lastChallengeFailTimer >= 2)
						{
							s_lastChallengeFailTimer = 0;

							tipToShow = "ITEM_CLOCKEXTEND_TIP1";
							// 'time extension adds 90 seconds'
						}
					}
					else
					{
						s_lastChallengeFailTimer = 0; // reset

						++s_lastChallengeFailCount;

						if (s_lastChallengeFailCount >= 2)
						{
							s_lastChallengeFailCount = 0;

							switch (s_lastChallengeFailHash)
							{
								case "junglebells":
									tipToShow = "ITEM_CLOCKEXTEND_TIP1";
									// 'time extension adds 90 seconds'
									break;
								case "NestBuster":
									tipToShow = "ITEM_IRONSKULL_TIP2";
									// 'iron skulls get rid of (normal) eggs'
									break;
								case "HoneyPot":
									tipToShow = "ITEM_IRONSKULL_TIP3";
									HINT_LOG("   + set as HASH_ITEM_IRONSKULL_TIP2\n");
									// 'iron skull smashes up nests without upsetting the bees'
									break;
								case "stinginthetail":
									tipToShow = "ITEM_SHIELD_TIP2";
									HINT_LOG("   + set as HASH_ITEM_SHIELD_TIP2\n");
									// 'shields can be used in any level'
									break;
								case "BeetleDrive":
									tipToShow = "ITEM_BUGBOMB_TIP2";
									HINT_LOG("   + set as HASH_ITEM_BUGBOMB_TIP2\n");
									// 'bug bomb kills all stings, even on unreachable level'
									break;
								case "mardymonkey":
									tipToShow = "ITEM_SHIELD_TIP3";
									HINT_LOG("   + set as HASH_ITEM_SHIELD_TIP3\n");
									// 'shields can be used in level to deal with unreachable stings'
									break;
								case "onpar":
									tipToShow = "ITEM_PROJECTION_TIP1";
									HINT_LOG("   + set as HASH_ITEM_PROJECTION_TIP1\n");
									// 'project sight to see where you've been'
									break;
							default:
								break;
							}
						}
					}
				}
				else
				{
					// ignore previous fails
					s_lastChallengeFailCount = 0;
					s_lastChallengeFailTimer = 0;
				}

				// Remembered after the check so the next fail compares against this one.
				s_lastChallengeFailHash = ChallengeMode.GetCurrent().m_type;
				s_lastChallengeFailLevel = Globals.m_playData.m_level;
				s_lastChallengeFailWorld = Globals.m_playData.m_world;
			}
			else
			{
				ResetLastChallenge();
			}
		}

		if (tipToShow != null)
		{
			AddAbilityBanner(tipToShow);
			return true;
		}

		return false;
	}

	public static void AddAbilityBanner(string aStringHash)
	{
		AddBanner(Globals.m_langDatabase.FindString(aStringHash));
	}

	/// <summary>
	/// With null, the string is stored in the slot at the write index for AddBufferedBanner;
	/// otherwise it is returned unchanged.
	/// </summary>
	public static string Buffer(string buffer, string aString)
	{
		// use local buffer if null reference
		if (buffer == null)
		{
			s_bannerBuffer[s_bannerWrite] = aString;
			return (s_bannerBuffer[s_bannerWrite]);
		}
		else
		{
			buffer = aString;
			return buffer;
		}
	}
}
}
