/*
 * Runs a heads-up countdown clock and the purchase and reward layer around the game's cash.
 * HudTimer counts a float time down each update and draws it as three strings, minutes, colon and
 * two-digit seconds. It rewrites the text only when the value shown changes, plays a tick or tock
 * on each new second and sounds an alarm once near zero. Cash must have Bootup called before
 * Update and DoRender, because Banner.Initialise creates the objects that Banner.Update uses. Each
 * frame, Cash.Update frees the screen locks, then updates the banner, achievement box and bonus in
 * that order. Purchase indices run 0 to 5, matching both tables and the PURCHASE_ constants.
 */
using Render;
using System;
using System.Xml.Serialization;
using Ui;
using Sce.PlayStation.Core;

namespace Evteto
{
public class HudTimer : GameUi.Component
{
	const string ID = "hudt";
	public const float BASE_XPOS =  130;
	public const float BASEY	=  30;
	public const float HUD_SIZE	=  55;

	/// <summary>
	/// In MODE_NOWT, Update returns at once and DoRender draws nothing. MODE_CONSTANT blinks the
	/// digits during the last ten seconds. MODE_COUNTDOWN blinks them for m_timeCountdown seconds
	/// after the time runs out, then falls back to MODE_NOWT.
	/// </summary>
	public enum Mode
	{
		MODE_NOWT,
		MODE_CONSTANT,
		MODE_COUNTDOWN
	};

	Mode m_mode;

	float m_timeRemaining;
	float m_timeCountdown;

	bool m_alarm;

	float m_lastAlpha;
	float m_lastYpos;
	/// <summary>
	/// These cache the values last sent to the strings. ResetDisplay sets them to -1 so that the
	/// next Update writes every one of them again.
	/// </summary>
	int m_lastMinutes;
	int m_lastSeconds;

	UiString m_minutes;
	UiString m_colon;
	UiString m_seconds;
	string m_colonBuffer;
	string m_minutesBuffer;
	string m_secondsBuffer;

	// GameUi::Component
	public override uint GetName()
	{
		// GetName and GetID hash the same ID string, so they return the same value.
		return (uint)ID.GetHashCode();
	}

	static public uint GetID()
	{
		return (uint)ID.GetHashCode ();
	}

	// GameUi::Component
	public override void Dispose()
	{
	}

	public bool HasRunOut()
	{
		return m_timeRemaining <= 0;
	}

	public float GetTime()
	{
		return m_timeRemaining;
	}

	/// <summary>
	/// Reset leaves the mode at MODE_NOWT, so the clock stays hidden until SetTimer is called.
	/// </summary>
	public HudTimer (GameUi aParent) : base(aParent)
	{
		Reset ();
	}

	public override void Update()
	{
		float dt = Globals.m_timeStep;

		float ypos = BASEY;
		float alpha = 1.0f;

		if (m_mode == Mode.MODE_NOWT)
		{
			return;
		}

		// Time is held while the monkey is picking up a gem. With no monkey present, the clock
		// always runs.
		if ((MonkeyObj.Instance() == null) || (MonkeyObj.Instance().IsPickingUpGem() == false))
		{
			m_timeRemaining = Math.Max (0, m_timeRemaining - dt);
		}

		int seconds = (int)m_timeRemaining;

		switch (m_mode)
		{
			case Mode.MODE_CONSTANT:
			{
				if (seconds < 10)
				{
					bool isVisible = Utils.frac(m_timeRemaining) > 0.5f;

					m_colon.Enable(isVisible);
					m_minutes.Enable(isVisible);
					m_seconds.Enable(isVisible);
				}
				break;
			}

			case Mode.MODE_COUNTDOWN:
			{
				// seconds is truncated, so this branch starts once less than one second is left.
				// For example, 0.6 gives 0, so the blink countdown overlaps the final second.
				if (seconds == 0)
				{
					m_timeCountdown = Math.Max(0, m_timeCountdown - dt);

					if (m_timeCountdown == 0)
					{
						m_mode = Mode.MODE_NOWT;
					}

					bool isVisible = Utils.frac(m_timeCountdown) > 0.5f;

					m_colon.Enable(isVisible);
					m_minutes.Enable(isVisible);
					m_seconds.Enable(isVisible);
				}
				break;
			}
		}

		// Worked example: 125.4 remaining gives seconds 125, which splits into minutes 2 and
		// seconds 5, drawn as "2" and "05".
		int minutes = (int) (seconds / 60);

		if (minutes != m_lastMinutes)
		{
			m_lastMinutes = minutes;

			m_minutesBuffer = minutes.ToString();
			m_minutes.SetString(m_minutesBuffer);
		}

		seconds -= (minutes * 60);

		if (seconds != m_lastSeconds)
		{
			m_lastSeconds = seconds;

			m_secondsBuffer = seconds.ToString("00");
			m_seconds.SetString(m_secondsBuffer);

			// Even seconds play the tick and odd seconds the tock. The sound plays only when the
			// seconds value changes, so once per shown second.
			if ((m_lastSeconds & 1) == 0)
			{
				AudioData.PlayEffect(AudioData.Backend.m_challengeTick);
			}
			else
			{
				AudioData.PlayEffect(AudioData.Backend.m_challengeTock);
			}
		}

		if (m_alarm == false)
		{
			// m_alarm latches, so the alarm plays once per SetTimer or ResetDisplay.
			if (m_timeRemaining < 0.5f)
			{
				m_alarm = true;
				AudioData.PlayEffect(AudioData.Backend.m_challengeAlarm);
			}
		}

		// alpha and ypos are fixed here at 1.0 and BASEY. Colour and position are therefore set
		// only on the first Update after ResetDisplay, which moves the strings up from their
		// off-screen start at -2000.
		if (alpha != m_lastAlpha)
		{
			m_lastAlpha = alpha;
			uint colour = Utils.MAKE_RGBA (255, 255, 255, (uint)(255.0f*alpha));
			m_minutes.SetColour (colour);
			m_colon.SetColour (colour);
			m_seconds.SetColour (colour);
		}

		if (ypos != m_lastYpos)
		{
			m_lastYpos = ypos;

			// The offsets 21 and 32 place the colon and seconds to the right of the minutes, with
			// the colon raised by one unit.
			m_minutes.SetPos (new Vector2 (BASE_XPOS, ypos));
			m_colon.SetPos (new Vector2 (BASE_XPOS + 21, ypos - 1.0f));
			m_seconds.SetPos (new Vector2 (BASE_XPOS + 32, ypos));
		}
	}

	public override void DoRender()
	{
		if (m_mode != Mode.MODE_NOWT)
		{
			if (m_minutes.IsVisible())
			{
				m_minutes.DoRender();
			}
			if (m_colon.IsVisible())
			{
				m_colon.DoRender();
			}
			if (m_seconds.IsVisible())
			{
				m_seconds.DoRender();
			}
		}
	}

	public override void AddToScene(ref Scene s)
	{
		return;
	}

	public void SetTimer(float aNumSeconds)
	{
		const Mode mode = Mode.MODE_COUNTDOWN;

		// The strings are re-enabled after the reset, because blinking in an earlier run may have
		// left them disabled.
		ResetDisplay ();

		m_colon.Enable(true);
		m_minutes.Enable(true);
		m_seconds.Enable(true);

		m_mode = mode;
		m_timeRemaining = aNumSeconds;
		// Three seconds of blinking after the time reaches zero.
		m_timeCountdown = 3 * 1;
		m_alarm = false;
	}

	/// <summary>
	/// Reset builds new strings. Minutes and seconds start with null text until Update fills them
	/// in.
	/// </summary>
	public void Reset()
	{
		ResetDisplay();

		m_colonBuffer = ":";
		m_minutesBuffer = null;
		m_secondsBuffer = null;
	
		float fontScale = 1.4f * Globals.m_uiScale;

		m_minutes = new UiString();
		m_minutes.Init(Globals.m_plokFont, fontScale, BASE_XPOS, -2000, 1);
		m_minutes.SetString(m_minutesBuffer);

		m_colon = new UiString();
		m_colon.Init(Globals.m_plokFont, fontScale, BASE_XPOS + 21, -2000, 1);
		m_colon.SetString(m_colonBuffer);

		m_seconds = new UiString();
		m_seconds.Init(Globals.m_plokFont, fontScale, BASE_XPOS + 32, -2000, 1);
		m_seconds.SetString(m_secondsBuffer);
	}

	public void ResetDisplay()
	{
		m_mode = Mode.MODE_NOWT;
		m_timeRemaining = 0;
		m_timeCountdown = 3 * 1;
		m_alarm = false;

		m_lastMinutes = -1;
		m_lastSeconds = -1;
		m_lastAlpha = -1;
		m_lastYpos = -1;
	}
}

public static class Cash
{
	public class IapDefinition
	{
		public string m_textId;
		public uint m_cash;
		public int m_tier;
	}
	/// <summary>
	/// Entries line up by index with s_iapNames and the PURCHASE_ constants. The character pack and
	/// level unlock grant no cash.
	/// </summary>
	public static IapDefinition[] s_iapDefinitions = new IapDefinition[]
	{
		new IapDefinition { m_textId="IAP_CASH0_PACK", m_cash=50000,   m_tier=1  },
		new IapDefinition { m_textId="IAP_CASH1_PACK", m_cash=200000,  m_tier=3  },
		new IapDefinition { m_textId="IAP_CASH2_PACK", m_cash=600000,  m_tier=5  },
		new IapDefinition { m_textId="IAP_CASH3_PACK", m_cash=1800000, m_tier=10 },
		new IapDefinition { m_textId="IAP_CHIMP_PACK", m_cash=0,       m_tier=1  },
		new IapDefinition { m_textId="IAP_LEVEL_UNLOCK", m_cash=0,     m_tier=1  }
	};

	public static string[] s_iapNames = new string[]
	{
		"banana_pack_1",
		"banana_pack_2",
		"banana_pack_3",
		"banana_pack_4",
		"chimp_pack",
		"level_unlock"
	};

	public static bool s_havePurchasedSomert = false;
	public static string s_shopErrorTitle = null;
	public static string s_shopErrorInfo = null;
	public static float s_uiTimer = 0;
	public static float s_uiPulse = 0;

	public const float CASH_PURCHASE_TIMEOUT = 10;
	public const float CASH_RESTORE_TIMEOUT = 4;

	public const int PURCHASE_NOWT = -1;
	public const int PURCHASE_CASH_SIZE_1 = 0;
	public const int PURCHASE_CASH_SIZE_2 = 1;
	public const int PURCHASE_CASH_SIZE_3 = 2;
	public const int PURCHASE_CASH_SIZE_4 = 3;
	public const int PURCHASE_CHARACTER_PACK = 4;
	public const int PURCHASE_UNLOCK_LEVELS = 5;
	public const int NUM_PURCHASES_AVAILABLE = 6;

	public static void Bootup()
	{
		Banner.Initialise ();
		AchievementBox.Initialise ();
		Bonus.Initialise ();

		s_shopErrorTitle = Globals.m_langDatabase.FindString ("shop_error_dialog_title");
		s_shopErrorInfo = Globals.m_langDatabase.FindString ("shop_error_dialog_info");
	}

	public static void Update()
	{
		// Frame time is clamped between 1/60 and 1/15 of a second, so a long stall adds at most
		// 1/15 to the timer.
		s_uiTimer = s_uiTimer + Utils.Clamp(1.0f/60.0f, (float)App.Manager.GetUpdateTime(), 1.0f/15.0f);

		// The timer wraps every 10 seconds. The sine below has a one-second period, so wrapping at
		// a whole second keeps the pulse continuous, ranging over ±0.03.
		if (s_uiTimer >= CASH_PURCHASE_TIMEOUT)
		{
			s_uiTimer -= CASH_PURCHASE_TIMEOUT;
		}
		s_uiPulse = (float)Math.Sin (s_uiTimer * 2 * (float)Math.PI) * 0.03f;

		// Both locks are cleared each frame before Banner.Update, which claims the top again
		// through MyUi.LockTop while it shows or starts a banner.
		MyUi.LockTop (MyUi.ScreenClaim.LOCK_NONE);
		MyUi.LockBot (MyUi.ScreenClaim.LOCK_NONE);

		Banner.Update ();
		AchievementBox.Update ();
		Bonus.Update ();
	}

	public static void DoRender()
	{
		Banner.DoRender();
		AchievementBox.DoRender ();
		Bonus.DoRender ();
	}

	public static bool LoseCash(uint anAmount)
	{
		if (HudScreen.Instance () != null)
		{
			HudScreen.Instance ().EnableNana (true, anAmount > 0);
		}

		// A zero amount returns false without calling Lose. The HUD counter is still enabled
		// above.
		return anAmount > 0 && Globals.m_saveData.m_cash.Lose(anAmount);
	}

	public static void AddCash(uint anAmount)
	{
		if( HudScreen.Instance() != null )
		{
			HudScreen.Instance ().EnableNana (true, anAmount > 0);
		}

		if (anAmount > 0)
		{
			Globals.m_saveData.m_cash.Collect(anAmount);
		}
	}

	public static bool PurchaseStart(int aPurchaseIndex)
	{
		// Only a valid index clears the result flag. The method returns false either way.
		if (aPurchaseIndex >= 0 && aPurchaseIndex < NUM_PURCHASES_AVAILABLE)
		{
			s_havePurchasedSomert = false;
		}

		return false;
	}

	static public uint PurchaseAmount(int aPurchaseIndex)
	{
		if (aPurchaseIndex >= 0 && aPurchaseIndex < NUM_PURCHASES_AVAILABLE)
		{
			return s_iapDefinitions[aPurchaseIndex].m_cash;
		}

		return 0;
	}

	static public string PurchaseTitle(int aPurchaseIndex)
	{
		if (aPurchaseIndex >= 0 && aPurchaseIndex < NUM_PURCHASES_AVAILABLE)
		{
			return s_iapDefinitions[aPurchaseIndex].m_textId;
		}

		return null;
	}

	static public string PurchaseCost(int aPurchaseIndex)
	{
		return "NO_IAP";
	}

	static public void PurchaseComplete(int aPurchaseIndex, int aSuccessFlag)
	{
		if (aPurchaseIndex >= 0 && aPurchaseIndex < NUM_PURCHASES_AVAILABLE && aSuccessFlag != 0)
		{
			// The first successful purchase sets flag 65536 in the purchase data.
			if (Globals.m_saveData.m_purchases.Test(65536u) == false)
			{
				Globals.m_saveData.m_purchases.Set(65536u);
			}

			switch (aPurchaseIndex)
			{
			case PURCHASE_CASH_SIZE_1:
			case PURCHASE_CASH_SIZE_2:
			case PURCHASE_CASH_SIZE_3:
			case PURCHASE_CASH_SIZE_4:
			{
				Globals.m_saveData.m_cash.Purchase(PurchaseAmount(aPurchaseIndex));
				// The cash was already added by Purchase. AddCash(0) only enables the HUD counter
				// through EnableNana and collects nothing.
				AddCash(0);
			}
			break;

			case PURCHASE_CHARACTER_PACK:
			{
				// Each of the three costumes is made available and then marked as purchased.
				Globals.m_saveData.m_purchases.MakeCostumeAvailable((int)Peek.PEEK_COSTUME);
				Globals.m_saveData.m_purchases.PurchaseCostume((int)Peek.PEEK_COSTUME);
				Globals.m_saveData.m_purchases.MakeCostumeAvailable((int)Punch.PUNCH_COSTUME);
				Globals.m_saveData.m_purchases.PurchaseCostume((int)Punch.PUNCH_COSTUME);
				Globals.m_saveData.m_purchases.MakeCostumeAvailable((int)Zap.ZAP_COSTUME);
				Globals.m_saveData.m_purchases.PurchaseCostume((int)Zap.ZAP_COSTUME);
			}
			break;

			case PURCHASE_UNLOCK_LEVELS:
			{
				Globals.m_saveData.UnlockClassicAll();
				Globals.m_saveData.UnlockChallengeAll();
			}
			break;
			}
		}
	}

	static public int PurchaseFind(uint aCashAmountRequired)
	{
		// This returns the first pack holding strictly more cash than required. For example,
		// 150000 skips 50000 and returns index 1 (200000). An exact match such as 200000 returns
		// index 2. The chimp pack at index 4 holds 0, so it never matches, and any amount of
		// 1800000 or more falls through to PURCHASE_UNLOCK_LEVELS.
		for (int purchaseIndex = PURCHASE_CASH_SIZE_1; purchaseIndex < PURCHASE_UNLOCK_LEVELS; ++purchaseIndex)
		{
			if (aCashAmountRequired < PurchaseAmount(purchaseIndex))
			{
				return purchaseIndex;
			}
		}

		return PURCHASE_UNLOCK_LEVELS;
	}

	public static void DisplayInternetWarning()
	{
	}

	/// <summary>
	/// The shop error dialog: its title and text go up as a notification.
	/// </summary>
	public static void DisplayPurchaseError()
	{
		System.Software.Notify(null, s_shopErrorTitle, s_shopErrorInfo);
	}

	public static bool HavePurchaseResult()
	{
		return s_havePurchasedSomert;
	}

	public static void ClearPurchaseResult()
	{
		s_havePurchasedSomert = false;
	}

	public static float GetButtonTime()
	{
		return s_uiTimer;
	}
	public static float GetButtonPulse()
	{
		return s_uiPulse;
	}

}
}
