using Sce.PlayStation.Core;
using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// The options screen sets the music volume from its slider and the language from its
	/// buttons; back saves both and a new load gives them back.
	/// </summary>
	public class OptionsTests
	{
		[Fact]
		public void MusicVolumeAndLanguageChosenInOptionsAreSavedAndLoadedBack()
		{
			TestGame.Boot();
			UiScreen.Activate("Options");
			TestGame.RunUntilProcess("Options");
			UiScreen lOptions = UiScreen.GetScreen("Options");
			Ui.UiObject lRoot = TestGame.ScreenObject("Options");

			// A finger on the middle of the music track, handed to the slider as UiScreen does.
			Ui.UiObject lMusic = lRoot.FindChild("slider_music");
			Box2f lTrack = lMusic.GetRect();
			lMusic.Dispatch("drag", new Ui.MessageParam(new Vector2(lTrack.m_min.X + lTrack.m_max.X * 0.5f, lTrack.m_min.Y)));
			lOptions.Pressed("slider_music", lMusic);
			Assert.Equal(0.5f, Globals.m_saveData.m_options.m_musicVolume, 3);
			Assert.Equal(0.5f, AudioData.m_bgmPlayer.Volume, 3);

			// French relabels this screen and the others.
			lOptions.Pressed("french", lRoot.FindChild("french"));
			Assert.Equal("Musique", UiText.Get(lRoot, "music_label"));
			Assert.Equal("Retour", UiText.Get(lRoot.FindChild("back"), "label"));
			Assert.Equal("Classique", UiText.Get(TestGame.ScreenObject("MainMenu").FindChild("classic"), "label"));

			lOptions.Pressed("back", lRoot.FindChild("back"));
			TestGame.RunUntilProcess("MainMenu");
			Assert.Equal(UiScreen.STATE_PROCESS, UiScreen.GetScreen("MainMenu").GetState());

			Globals.m_saveData = null;
			SaveData.Game.Load();
			Assert.Equal(0.5f, Globals.m_saveData.m_options.m_musicVolume, 3);
			Assert.Equal("fre", Globals.m_saveData.m_options.m_language);

			OptionsScreen.ChangeLanguage("ui/language.eng");
			OptionsScreen.SetMusicVolume(1.0f);
			SaveData.Game.Save();
		}
	}
}
