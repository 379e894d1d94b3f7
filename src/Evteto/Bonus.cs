using System;
using Sce.PlayStation.Core;

namespace Evteto
{
	/// <summary>
	/// The bonus popup ("crystal bonus"); SaveData starts it with a costume not yet bought
	/// (StartChimp) when enough levels are done. The offer waits until notifications are
	/// allowed, then shows the costume's shop icon over everything (layout "PopupBonus"); its
	/// claim button gives the costume, free, and saves. While it is active, UI taps are blocked
	/// (UiScreen.ObjectUpdate), so the popup reads its own taps.
	/// </summary>
	public static class Bonus
	{
		/// <summary>
		/// Seconds the popup takes to fade in, and out once claimed.
		/// </summary>
		public const float FADE_TIME = 0.25f;

		/// <summary>
		/// A touch lifted within this many units of where it started is a tap (as UiScreen's).
		/// </summary>
		public const float TAP_DISTANCE = 20.0f;

		private static bool s_active;
		private static bool s_notifications;
		/// <summary>
		/// The costume offered (waiting or showing), or -1.
		/// </summary>
		private static int s_costume;
		private static bool s_claimed;
		private static float s_alpha;
		private static bool s_pressed;
		private static Vector2 s_pressPos;
		private static Vector2 s_lastPos;
		private static Ui.UiObject s_object = null;

		public static void Initialise()
		{
			s_active = false;
			s_notifications = false;
			s_costume = -1;
			s_claimed = false;
			s_alpha = 0.0f;
			s_pressed = false;
			s_object = new Ui.UiObject(null, "PopupBonus");
		}

		/// <summary>
		/// Shows a waiting offer once notifications are allowed, fades the popup and takes its
		/// claim.
		/// </summary>
		public static void Update()
		{
			if (!s_active)
			{
				if (s_costume >= 0 && s_notifications)
				{
					Render.TexturePage.Frame icon = SaveData.GetIapCostumeIcon(s_costume);
					s_object.SetFrame("icon", ref icon);
					s_active = true;
					s_claimed = false;
					s_alpha = 0.0f;
					s_pressed = false;
					AudioData.PlayEffect(AudioData.Common.m_unlockLevel, false);
				}
				return;
			}

			// The frame time counts 1/60 s at least and 1/15 s at most, as the screens count it.
			float step = Utils.Clamp(1.0f / 60.0f, App.Manager.GetUpdateTime(), 1.0f / 15.0f) / FADE_TIME;
			if (s_claimed)
			{
				s_alpha = Math.Max(0.0f, s_alpha - step);
				if (s_alpha <= 0.0f)
				{
					s_active = false;
					s_costume = -1;
				}
			}
			else
			{
				s_alpha = Math.Min(1.0f, s_alpha + step);
				if (s_alpha >= 1.0f && IsTap())
				{
					string name;
					Ui.UiObject button = s_object.FindTap(s_lastPos, out name);
					if (button != null && button.GetName() == "claim")
					{
						Claim();
					}
				}
			}
			s_object.Dispatch("actv", new Ui.MessageParam(s_alpha), true);
		}

		public static void DoRender()
		{
			if (s_active)
			{
				s_object.DoRender();
			}
		}

		public static bool IsActive()
		{
			return s_active;
		}

		/// <summary>
		/// Called after a language change: the popup's texts again.
		/// </summary>
		public static void Refresh()
		{
			s_object.Refresh();
		}

		/// <summary>
		/// The main menu allows the offer to show once it has faded in.
		/// </summary>
		public static void EnableNotifications(bool anEnable)
		{
			s_notifications = anEnable;
		}

		/// <summary>
		/// aCostume is one of SaveData.IAP_COSTUMES_*; it is offered unless an offer is already
		/// waiting or showing.
		/// </summary>
		public static void StartChimp(int aCostume)
		{
			if (s_costume < 0)
			{
				s_costume = aCostume;
			}
		}

		/// <summary>
		/// The costume offered is the player's, and the popup fades out.
		/// </summary>
		private static void Claim()
		{
			Globals.m_saveData.m_purchases.MakeCostumeAvailable(s_costume);
			Globals.m_saveData.m_purchases.PurchaseCostume(s_costume);
			SaveData.Game.Save();
			s_claimed = true;
			AudioData.PlayEffect(AudioData.Common.m_buttonPurchase, false);
		}

		/// <summary>
		/// True on the update a touch lifts near where it started; s_lastPos is where.
		/// </summary>
		private static bool IsTap()
		{
			if (Input.GetNumTouches() > 0)
			{
				Input.Touch touch = Input.TouchFetch(0);
				if (!s_pressed)
				{
					s_pressed = true;
					s_pressPos = touch.GetStartPos();
				}
				s_lastPos = touch.GetCurrentPos();
				return false;
			}
			if (s_pressed)
			{
				s_pressed = false;
				return (s_pressPos - s_lastPos).LengthSquared() < TAP_DISTANCE * TAP_DISTANCE;
			}
			return false;
		}
	}
}
