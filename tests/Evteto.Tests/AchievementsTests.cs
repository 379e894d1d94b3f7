using Sce.PlayStation.Core;
using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// The achievements list shows each entry earned or not with the total, follows a finger
	/// dragged over it, coasts on after release and springs back past its top.
	/// </summary>
	public class AchievementsTests
	{
		[Fact]
		public void AchievementsListShowsEarnedEntriesAndScrollsByDrag()
		{
			TestGame.Boot();
			// Awarded before the language change, whose refresh rebuilds every entry.
			Globals.m_saveData.m_achievements.m_awarded[1] = true;
			OptionsScreen.ChangeLanguage("ui/language.eng");
			UiScreen.Activate("Achievements");
			TestGame.RunUntilProcess("Achievements");
			UiScreen lScreen = UiScreen.GetScreen("Achievements");
			Ui.UiObject lRoot = TestGame.ScreenObject("Achievements");
			Ui.UiObject lFirst = lRoot.FindChild("achievement00");
			Ui.UiObject lSecond = lRoot.FindChild("achievement01");

			Assert.Equal("Achievements: 1 of 59", UiText.Get(lRoot, "total"));
			Assert.Equal(SaveData.Achievements.GetName(0), UiText.Get(lFirst, "name"));
			Assert.Equal(SaveData.Achievements.GetDescription(0), UiText.Get(lFirst, "line1"));
			Assert.False(lFirst.FindComponent("line2").m_enabled);
			Assert.Equal(" ", UiText.Get(lSecond, "line1"));
			Assert.True(lSecond.FindComponent("line2").m_enabled);

			// A finger dragged up 200 units: the slots move up by 200, 3 rows of 55 and 35 more.
			float lY = 400.0f;
			Frame(true, lY);
			for (int i = 0; i < 10; i++)
			{
				lY -= 20.0f;
				Frame(true, lY);
			}
			Assert.Equal(SaveData.Achievements.GetName(3), UiText.Get(lFirst, "name"));
			Assert.Equal(70.0f - 35.0f, lFirst.GetRect().m_min.Y, 2);

			// Let go: the list coasts on.
			for (int i = 0; i < 200; i++)
			{
				Frame(false, lY);
			}
			Assert.NotEqual(SaveData.Achievements.GetName(3), UiText.Get(lFirst, "name"));

			// Dragged down well past the top, it stops there when let go and springs back.
			lY = 100.0f;
			Frame(true, lY);
			for (int i = 0; i < 10; i++)
			{
				lY += 100.0f;
				Frame(true, lY);
			}
			Frame(false, lY);
			Assert.True(lFirst.GetRect().m_min.Y > 70.0f);
			for (int i = 0; i < 100; i++)
			{
				Frame(false, lY);
			}
			Assert.Equal(70.0f, lFirst.GetRect().m_min.Y, 2);
			Assert.Equal(SaveData.Achievements.GetName(0), UiText.Get(lFirst, "name"));

			lScreen.Pressed("back", lRoot.FindChild("back"));
			TestGame.RunUntilProcess("MainMenu");
			Assert.Equal(UiScreen.STATE_PROCESS, UiScreen.GetScreen("MainMenu").GetState());
			Globals.m_saveData.m_achievements.m_awarded[1] = false;
		}

		/// <summary>
		/// One update with the finger down or up at (160, aY); the list reads the touch itself.
		/// </summary>
		private static void Frame(bool aDown, float aY)
		{
			Input.Touch lTouch = Input.TouchFetch(0);
			lTouch.m_active = aDown;
			lTouch.m_currentPos = new Vector2(160.0f, aY);
			App.Manager.Update();
		}
	}
}
