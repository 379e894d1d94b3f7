using System;
using Ui;

namespace Evteto
{
	/// <summary>
	/// Registered by Game as "ChallengeInfo": shown over a challenge level before it is played
	/// and again after the end screen's back (ResetChallenge, PlayData's challenge cleared). It
	/// names the level and shows its five challenges as icons icon0..icon4 under taps
	/// challenge0..challenge4, and the chosen one's icon, title and goal. While the level is as
	/// loaded for that challenge, the challenge's HUD is drawn as it will start
	/// (ChallengeMode.RenderIntroHud) and "play" starts it; a challenge picked otherwise is played
	/// on the level loaded again for it. "quit" fades out to the main menu.
	/// </summary>
	public class ChallengeInfoScreen : UiScreen
	{
		/// <summary>
		/// The challenge this play's level was loaded for; the screens are made per load.
		/// </summary>
		private int m_loadedChallenge;
		private bool m_quitFlag;
		private float m_alpha;

		public ChallengeInfoScreen() : base("MenuChallengeInfoScreen")
		{
			m_loadedChallenge = Globals.m_playData.m_challenge;
			m_quitFlag = false;
			m_alpha = 0.0f;
			m_uiObjects[0].Dispatch("actv", new MessageParam(0.0f), true);
		}

		public override void DoRender()
		{
			base.DoRender();

			if (IsLoadedChallenge())
			{
				Globals.m_gameAppState.GetChallengeMode().RenderIntroHud(m_alpha);
			}
		}

		public override void Update()
		{
			base.Update();

			switch (GetState())
			{
				case STATE_ACTIVATE:
					if (IsFirstUpdate())
					{
						m_quitFlag = false;
						ShowChallenge();
					}
					m_alpha = Math.Min(GetStateTime() * 4.0f, 1.0f);
					m_uiObjects[0].Dispatch("actv", new MessageParam(m_alpha), true);
					if (m_alpha >= 1.0f)
					{
						SetState(STATE_PROCESS);
					}
					break;

				case STATE_DEACTIVATE:
					m_alpha = 1.0f - Math.Min(GetStateTime() * 4.0f, 1.0f);
					m_uiObjects[0].Dispatch("dact", new MessageParam(m_alpha), true);
					if (m_alpha <= 0.0f)
					{
						SetState(STATE_NOWT);
						if (m_quitFlag)
						{
							Globals.m_gameAppState.Quit();
						}
					}
					break;
			}
		}

		public override int Pressed(string aName, UiObject aUiObject)
		{
			if (GetState() != STATE_PROCESS)
			{
				return PRESSED_NOWT;
			}

			for (int i = 0; i < GameData.NUM_CHALLENGES_PER_LEVEL; i++)
			{
				if (aName == "challenge" + i)
				{
					Globals.m_playData.m_challenge = (byte)i;
					ShowChallenge();
					return PRESSED_YES;
				}
			}

			switch (aName)
			{
				case "play":
					if (Globals.m_playData.m_challenge == PlayData.INVALID_CHALLENGE)
					{
						return PRESSED_NOWT;
					}
					SetState(STATE_DEACTIVATE);
					if (IsLoadedChallenge())
					{
						Globals.m_gameAppState.StartChallenge();
					}
					else
					{
						HudScreen.Instance().EnableButton(false);
						Globals.m_gameAppState.RestartButton();
					}
					return PRESSED_YES;

				case "quit":
					Globals.m_playData.m_challenge = PlayData.INVALID_CHALLENGE;
					HudScreen.Instance().EnableButton(false);
					SetState(STATE_DEACTIVATE);
					Fade.Global().FadeDown(0.25f, 0x000000, 0.0f, 1.0f);
					m_quitFlag = true;
					return PRESSED_NO;
			}

			return PRESSED_NOWT;
		}

		/// <summary>
		/// Whether the challenge chosen is the one the level is loaded for, not yet played.
		/// </summary>
		private bool IsLoadedChallenge()
		{
			return Globals.m_playData.m_challenge == m_loadedChallenge && Globals.m_gameAppState.IsChallengeIntro();
		}

		/// <summary>
		/// The level, its challenges and the chosen one; with none chosen, the title asks for one
		/// and "play" is hidden.
		/// </summary>
		private void ShowChallenge()
		{
			int world = Globals.m_playData.m_world;
			int levelIndex = Globals.m_playData.m_level;
			GameData.Level level = Globals.m_gameData.m_worlds[world].m_levels[levelIndex];

			m_uiObjects[0].CopyString("level_number", string.Format(Globals.m_langDatabase.FindString("INTRO_LEVEL_NUMBER"), world + 1, levelIndex + 1));
			m_uiObjects[0].CopyString("level_name", Globals.m_langDatabase.FindString(level.m_titleString));

			for (int i = 0; i < GameData.NUM_CHALLENGES_PER_LEVEL; i++)
			{
				Render.TexturePage.Frame icon = ChallengeMode.GetIcon(level.m_challenges[i].m_type);
				m_uiObjects[0].SetFrame("icon" + i, ref icon);
			}

			bool chosen = Globals.m_playData.m_challenge != PlayData.INVALID_CHALLENGE;
			m_uiObjects[0].Enable("icon", chosen);
			m_uiObjects[0].Enable("info", chosen);
			m_uiObjects[0].Enable("play", chosen);
			if (chosen)
			{
				string type = level.m_challenges[Globals.m_playData.m_challenge].m_type;
				Render.TexturePage.Frame icon = ChallengeMode.GetIcon(type);
				m_uiObjects[0].SetFrame("icon", ref icon);
				m_uiObjects[0].CopyString("title", ChallengeMode.GetString(type, "title"));
				m_uiObjects[0].CopyString("info", ChallengeMode.GetString(type, "goal"));
			}
			else
			{
				m_uiObjects[0].CopyString("title", Globals.m_langDatabase.FindString("CHALLENGE_INFO_PICK"));
			}
		}
	}
}
