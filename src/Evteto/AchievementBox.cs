using System;

namespace Evteto
{
	/// <summary>
	/// The "achievement unlocked" popups; Add queues one with the achievement's name. They show
	/// one at a time, near the top of the screen, with the unlock sound.
	/// </summary>
	public static class AchievementBox
	{
		/// <summary>
		/// Ring of names waiting to show; read equal to write is empty, so MAX_BOXES - 1 can
		/// wait and a name added to a full ring is dropped.
		/// </summary>
		public const int MAX_BOXES = 8;
		public const float BOX_DURATION = 2.0f;
		public const float BOX_YPOS = 40.0f;

		private static Ui.Popup s_popup = null;
		private static string[] s_names = new string[MAX_BOXES];
		private static int s_read = 0;
		private static int s_write = 0;
		private static float s_time = 0.0f;

		/// <summary>
		/// aText is the achievement's name, already in the current language.
		/// </summary>
		public static void Add(string aText)
		{
			int lNext = (s_write + 1) % MAX_BOXES;
			if (lNext != s_read)
			{
				s_names[s_write] = aText;
				s_write = lNext;
			}
		}

		/// <summary>
		/// Called after a language change; the names were translated when added.
		/// </summary>
		public static void Refresh()
		{
		}

		public static void Initialise()
		{
			s_popup = new Ui.Popup();
			s_read = s_write = 0;
			s_time = 0.0f;
		}

		public static void Update()
		{
			if (s_popup.IsActive())
			{
				s_time += App.Manager.GetUpdateTime();
				if (s_time > BOX_DURATION)
				{
					s_popup.Hide();
				}
			}
			else if (s_read != s_write)
			{
				s_popup.Show(s_names[s_read], null, BOX_YPOS);
				s_read = (s_read + 1) % MAX_BOXES;
				s_time = 0.0f;
				AudioData.PlayEffect(AudioData.Common.m_unlockAchievement, false);
			}
			s_popup.Update();
		}

		public static void DoRender()
		{
			s_popup.DoRender();
		}
	}
}
