using System;
using Sce.PlayStation.Core;

namespace Evteto
{
	/// <summary>
	/// The app state that plays a level (Globals.m_gameAppState), in classic or challenge mode.
	/// </summary>
	public class Game : App.State
	{
		/// <summary>
		/// Compared with PlayData's mode, so it keeps clear of PlayData.MODE_* (0 to 2) and
		/// Definitions.MODE_TUTORIAL (3).
		/// </summary>
		public enum MODE_E
		{
			MODE_PLAYING_END_RELAY = 4
		}

		/// <summary>
		/// The fixed step of the game's time, in seconds: AppMain holds each pass of its loop to
		/// 30 ms, so a pass usually makes one step.
		/// </summary>
		public const float TIME_STEP = 0.03f;

		/// <summary>
		/// Longest frame counted, so a stall makes at most two steps (the clamp UiScreen and
		/// Cash use for their own timers).
		/// </summary>
		public const float MAX_FRAME_TIME = 1.0f / 15.0f;

		/// <summary>
		/// Share of the distance left that the view covers per step while it follows the monkey.
		/// </summary>
		public const float CAMERA_EASE = 0.25f;

		/// <summary>
		/// Where this play's challenge is: none (classic play, or the run is over and
		/// "ChallengeInfo" is up again), shown by "ChallengeInfo" before play, running, or ended.
		/// </summary>
		private const int CHALLENGE_NONE = 0;
		private const int CHALLENGE_INTRO = 1;
		private const int CHALLENGE_ACTIVE = 2;
		private const int CHALLENGE_COMPLETED = 3;
		private const int CHALLENGE_FAILED = 4;

		private ChallengeMode m_challengeMode;
		private uint m_ambience;
		private ClearScreen m_clearScreen;
		private bool m_pauseFlag;
		private bool m_endOfLevel;
		private bool m_shownEndWorldScreen;
		private bool m_cameraModsDisallowed;
		private bool m_returning;
		private int m_challengeState;
		/// <summary>
		/// A challenge's restart: the level loads again once the screen has faded out.
		/// </summary>
		private bool m_challengeRestart;

		/// <summary>
		/// Set by Quit and Reload; the state changes at the end of the frame's update, once
		/// nothing of the level is in use any more.
		/// </summary>
		private App.State m_nextState;

		/// <summary>
		/// Made once, by BootUp, after the UI layout has loaded. The end screens show a level's
		/// gems with the level status handler, in a row of their own layout.
		/// </summary>
		public Game()
		{
			Globals.UiEngine().AddHandler("WidgetLevelStatusEnd", Ui.WidgetLevelStatusHandler.Install);
		}

		/// <summary>
		/// Starts the level LoadingScreen has built: the in-game screens (the HUD, the end
		/// screens and the shop as "Pause"), the open iris, the view on the monkey and the time.
		/// </summary>
		public override void SwitchTo()
		{
			Globals.m_gameState = Globals.GAMESTATE_BACKEND;

			m_endOfLevel = false;
			m_shownEndWorldScreen = false;
			m_cameraModsDisallowed = false;
			m_returning = false;
			m_nextState = null;
			Globals.m_scaledWithKeys = false;

			Globals.m_timeStep = TIME_STEP;
			Globals.m_timeAccumulate = 0.0f;
			Globals.m_timeTicks = 0;
			Globals.m_gameTime = 0.0f;

			m_clearScreen = new ClearScreen();
			m_clearScreen.SetSize(1.0f);

			UiScreen.AddScreen("Hud", new HudScreen());
			UiScreen.AddScreen("ClassicEnd", new ClassicEndScreen());
			UiScreen.AddScreen("ClassicEndWorld", new ClassicEndWorldScreen());
			UiScreen.AddScreen("ChallengeEnd", new ChallengeEndScreen());
			UiScreen.AddScreen("ChallengeInfo", new ChallengeInfoScreen());
			UiScreen.AddScreen("Pause", new ShopScreen());
			UiScreen.Activate("Hud");

			m_challengeState = CHALLENGE_NONE;
			m_challengeRestart = false;
			if (m_challengeMode != null)
			{
				m_challengeState = CHALLENGE_INTRO;
				UiScreen.Activate("ChallengeInfo");
			}

			StartCamera();

			AudioData.StopMusic();
			UpdateVolume();

			Fade.Global().FadeUp(0.5f);
		}

		/// <summary>
		/// Leaves the level: its screens, HUD parts, objects, bodies, map and sound go.
		/// </summary>
		public override void SwitchFrom()
		{
			UiScreen.Close();

			Globals.m_gameUi.Dispose();
			Globals.m_gameUi = null;

			Globals.m_gameObjManager.Destroy();
			Physics.Engine.GetEngine().RemoveAllBodies();
			if (Map.Fetch() != null)
			{
				Map.Destroy();
			}

			AudioData.Stop((int)m_ambience);

			// The challenge's HUD and its event handlers go with its level. The end screen saved
			// before its banana bonus was banked; the save keeps the bonus.
			if (m_challengeMode != null)
			{
				m_challengeMode.Dispose();
				SaveData.Game.Save();
			}
			GameEvent.AddHandler(null);

			m_pauseFlag = false;
			Globals.m_hideHudFlag = false;
			Globals.m_scaledWithKeys = false;
		}

		/// <summary>
		/// One frame. The world (physics, the view, the map, objects) moves on unless the game is
		/// paused; the HUD parts, the screens and the overlays always run, since the pause's own
		/// screens and the credits' intro live there.
		/// </summary>
		public override void Update()
		{
			UpdateTime();

			if (!IsPaused())
			{
				for (int i = 0; i < Globals.m_timeTicks; i++)
				{
					Physics.Engine.GetEngine().UpdateWorld(Globals.m_timeStep);
				}

				// The view and the map move first, so the sprites see the map's stamp this frame.
				UpdateCamera();
				Map.Instance().Update();

				// The render list is refilled here rather than emptied after drawing, so a paused
				// game still draws its level.
				Globals.m_gameObjManager.ClearRenderList();
				Globals.m_gameObjManager.UpdateGlobals();
				Globals.m_gameObjManager.Update();
				Globals.m_gameObjManager.UpdateGlobalsVisibility();

				// A challenge decides its own end; in classic play the level ends once the
				// monkey is in the end box or caught by the home hammock.
				MonkeyObj monkey = MonkeyObj.Instance();
				if (!m_endOfLevel && m_challengeMode == null && monkey != null && (IsEndOfLevel() || monkey.HasReachedHome()))
				{
					m_endOfLevel = true;
					((EndOfLevel)Globals.m_gameUi.FindComponent(EndOfLevel.GetID())).Start();
				}
			}
			UpdateChallenge();
			GhostData.Update();

			Globals.m_gameUi.Update();
			Globals.ParticlesEngine().Update();

			UiScreen.UpdateActive();
			Cash.Update();
			System.Software.Update();
			Fade.Global().Update(App.Manager.GetUpdateTime());

			if (m_nextState != null)
			{
				App.State nextState = m_nextState;
				m_nextState = null;
				App.Manager.ChangeState(nextState);
			}
		}

		/// <summary>
		/// The level (backgrounds and objects) in the map's view, its effects, the iris, the HUD
		/// parts, then the screens and the overlays on top.
		/// </summary>
		public override void DoRender()
		{
			Globals.RenderEngine().Clear(0, Utils.MAKE_RGBA(0, 0, 0, 255));

			UiScreen.RenderActive(true);

			Render.Scene scene = new Render.Scene(Render.Scene.NUM_DEFAULT_ENTRIES);
			Map.Instance().AddToScene(ref scene);
			Globals.m_gameObjManager.AddToScene(scene);
			Globals.m_gameUi.AddToScene(ref scene);
			scene.Update();
			scene.Render();

			GhostData.DoRender();
			Globals.ParticlesEngine().DoRender();

			if (m_clearScreen.IsVisible())
			{
				m_clearScreen.DoRender();
			}

			Globals.m_gameUi.DoRender();
			if (m_challengeState >= CHALLENGE_ACTIVE)
			{
				m_challengeMode.DoRender();
			}

			UiScreen.RenderActive(false);
			Cash.DoRender();
			System.Software.DoRender();
			UiScreen.RenderAllText();

			Fade.Global().DoRender();
		}

		/// <summary>
		/// The challenge runs (its HUD, timer and checks; while paused it fades its HUD and its
		/// timer stands still) from "play" until it is completed or failed. A challenge's restart
		/// reloads the level once the screen has faded out.
		/// </summary>
		private void UpdateChallenge()
		{
			if (IsChallengeActive())
			{
				m_challengeMode.Update();
			}

			if (m_challengeRestart && !Fade.Global().IsFading())
			{
				m_challengeRestart = false;
				Reload();
			}
		}

		/// <summary>
		/// Sets the frame's time: the frame time (clamped to at least one step and at most
		/// MAX_FRAME_TIME) is added up, and each whole TIME_STEP in it is a tick. While paused
		/// the step is zero and no tick passes, so whatever runs on the game's time stands still.
		/// </summary>
		private void UpdateTime()
		{
			Globals.m_gameTicks++;

			if (IsPaused())
			{
				Globals.m_timeStep = 0.0f;
				Globals.m_timeTicks = 0;
				return;
			}

			Globals.m_timeStep = TIME_STEP;
			Globals.m_timeAccumulate += Utils.Clamp(TIME_STEP, App.Manager.GetUpdateTime(), MAX_FRAME_TIME);
			Globals.m_timeTicks = (int)(Globals.m_timeAccumulate / TIME_STEP);
			Globals.m_timeAccumulate -= Globals.m_timeTicks * TIME_STEP;
			Globals.m_gameTime += Globals.m_timeTicks * TIME_STEP;
		}

		/// <summary>
		/// The view starts with the monkey (or the level's start) where the camera keeps it at
		/// rest, the level's left edge at the screen's.
		/// </summary>
		private void StartCamera()
		{
			Map map = Map.Instance();
			Vector2 start = MonkeyObj.Instance() != null ? MonkeyObj.Instance().GetPos() : map.GetStartPos();
			map.ResetRotAndScale();
			map.SetPos(0.0f, ClampView(Globals.m_monkeyLimitBottom - start.Y));
			map.Update();
		}

		/// <summary>
		/// The view follows the monkey up and down. In flight it keeps the monkey's screen y
		/// within m_monkeyLimitTop..m_monkeyLimitBottom; otherwise it brings the monkey down to
		/// m_monkeyLimitBottom, so the way up is in view. It eases by CAMERA_EASE of the distance
		/// left each step, never goes below the level's bottom, and stays where it is once camera
		/// moves are disallowed (the end of level zoom).
		/// </summary>
		private void UpdateCamera()
		{
			MonkeyObj monkey = MonkeyObj.Instance();
			if (monkey == null || m_cameraModsDisallowed)
			{
				m_returning = false;
				return;
			}

			Map map = Map.Instance();
			Vector2 screenPos = monkey.GetPos().Vector2Transform(map.GetMatrix());
			float offset = 0.0f;
			if (screenPos.Y < Globals.m_monkeyLimitTop || !monkey.IsFlying())
			{
				offset = (monkey.IsFlying() ? Globals.m_monkeyLimitTop : Globals.m_monkeyLimitBottom) - screenPos.Y;
			}
			else if (screenPos.Y > Globals.m_monkeyLimitBottom)
			{
				offset = Globals.m_monkeyLimitBottom - screenPos.Y;
			}

			Vector4 pos = map.GetMatrix().GetPos();
			float diff = ClampView(pos.Y + offset) - pos.Y;
			float move = diff * (1.0f - (float)Math.Pow(1.0f - CAMERA_EASE, Globals.m_timeTicks));
			if (move != 0.0f)
			{
				map.SetPos(pos.X, pos.Y + move);
			}
			m_returning = Math.Abs(diff - move) > 1.0f;
		}

		/// <summary>
		/// aY, the view's screen offset, kept so the screen shows nothing below the level: its
		/// bottom edge is never above the screen's bottom. Upwards the view goes where the
		/// monkey goes, to the home hammock at the level's top and above.
		/// </summary>
		private float ClampView(float aY)
		{
			Box2f level = Globals.m_gameObjManager.GetBBox();
			return Math.Max(StartConfig.s_render.m_height - level.m_max.Y * Map.Instance().GetScale(), aY);
		}

		/// <summary>
		/// Starts the ambient sound of the level; anAudioEnv is an AudioData sample index.
		/// </summary>
		public void AudioConfigure(int anAudioEnv)
		{
			m_ambience = AudioData.PlayEffect(anAudioEnv, true);
		}

		public ChallengeMode GetChallengeMode()
		{
			return m_challengeMode;
		}

		/// <summary>
		/// The challenge LoadingScreen made for this play, or null in classic play.
		/// </summary>
		public void SetChallengeMode(ChallengeMode aChallengeMode)
		{
			m_challengeMode = aChallengeMode;
		}

		/// <summary>
		/// Challenge bits of the current play; the tier reader puts them in the high half of each
		/// entry's remix flags. A challenge play has the bit of its challenge, classic play the
		/// bit of INDEX_GEM_QUEST (SaveData.GetChallengeFlag).
		/// </summary>
		public uint GetChallengeMask()
		{
			if (Globals.m_playData.m_mode == PlayData.MODE_CHALLENGE)
			{
				return SaveData.GetChallengeFlag((int)ChallengeMode.GetIndexFromType(ChallengeMode.GetCurrent().m_type));
			}
			return SaveData.GetChallengeFlag(ChallengeMode.INDEX_GEM_QUEST);
		}

		public bool IsChallengeActive()
		{
			return m_challengeState == CHALLENGE_ACTIVE;
		}

		/// <summary>
		/// True while "ChallengeInfo" shows the challenge the level was loaded for, before play.
		/// </summary>
		public bool IsChallengeIntro()
		{
			return m_challengeState == CHALLENGE_INTRO;
		}

		/// <summary>
		/// "ChallengeInfo"'s play: the challenge runs from the next frame, with the clock
		/// extension on its timer if one is held.
		/// </summary>
		public void StartChallenge()
		{
			m_challengeState = CHALLENGE_ACTIVE;
			m_challengeMode.ExtendTimer();
		}

		/// <summary>
		/// The running challenge is won: its medal goes into the save (the medals won may unlock
		/// challenge levels) and the end screen shows, which saves.
		/// </summary>
		public void ChallengeCompleted()
		{
			if (m_challengeState != CHALLENGE_ACTIVE)
			{
				return;
			}
			m_challengeState = CHALLENGE_COMPLETED;
			Globals.m_playData.m_completed = true;
			Globals.m_saveData.ChallengeLevelCompleted(Globals.m_gameData, Globals.m_playData);
			UiScreen.Activate("ChallengeEnd");
		}

		public void ChallengeFailed()
		{
			if (m_challengeState != CHALLENGE_ACTIVE)
			{
				return;
			}
			m_challengeState = CHALLENGE_FAILED;
			UiScreen.Activate("ChallengeEnd");
		}

		/// <summary>
		/// Map.Update asks every frame; classic play has no challenge to complete.
		/// </summary>
		public bool HasCompletedChallenge()
		{
			if (m_challengeMode == null)
			{
				return false;
			}
			return m_challengeState == CHALLENGE_COMPLETED;
		}

		public bool HasFailedChallenge()
		{
			return m_challengeState == CHALLENGE_FAILED;
		}

		/// <summary>
		/// The run is over and "ChallengeInfo" shows again: the level is no longer as loaded for
		/// a challenge, so the one picked there is played on the level loaded again.
		/// </summary>
		public void ResetChallenge()
		{
			m_challengeState = CHALLENGE_NONE;
		}

		/// <summary>
		/// The monkey has reached the end: its body (of the monkey's collision size) overlaps the
		/// map's end box, above the village's top hammock. The end area round the village is not
		/// asked: it reaches down past the village's lower hammocks, where the monkey still has
		/// the home hammock to reach.
		/// </summary>
		public bool IsEndOfLevel()
		{
			MonkeyObj monkey = MonkeyObj.Instance();
			if (monkey == null)
			{
				return false;
			}
			return Map.Instance().IsInEndBox(monkey.GetPos(), Globals.m_monkeyCollisSize * Map.ART_SCALE * 0.5f);
		}

		public bool IsPaused()
		{
			return m_pauseFlag;
		}

		public void SetPauseFlag()
		{
			m_pauseFlag = true;
		}

		public void ClearPauseFlag()
		{
			m_pauseFlag = false;
		}

		/// <summary>
		/// True while the view is still moving to bring the monkey back to its place on screen.
		/// </summary>
		public bool IsReturning()
		{
			return m_returning;
		}

		/// <summary>
		/// The iris over the level, open (size 1) until the end of level closes it.
		/// </summary>
		public ClearScreen GetClearScreen()
		{
			return m_clearScreen;
		}

		/// <summary>
		/// The view stops following the monkey, for the end of level zoom.
		/// </summary>
		public void SetCameraModsDisallowed()
		{
			m_cameraModsDisallowed = true;
		}

		/// <summary>
		/// Whether this play's end of world screen (or the credits that follow the last world)
		/// has been shown, so the end of level screen opens at once.
		/// </summary>
		public bool HasShownEndWorldScreen()
		{
			return m_shownEndWorldScreen;
		}

		public void SetShownEndWorldScreen()
		{
			m_shownEndWorldScreen = true;
		}

		/// <summary>
		/// Records the classic level just finished: its results (the gems are marked in PlayData
		/// as they are collected) go into PlayData, then into the save.
		/// </summary>
		public void UpdateClassic()
		{
			Map map = Map.Instance();
			Globals.m_playData.m_bananaPercent = (byte)map.GetBananaPercentage(map.GetBananaCurrent());
			Globals.m_playData.m_splinePercent = (byte)map.GetSplinePercentage(map.GetSplineCollected());
			Globals.m_playData.m_completed = true;

			Globals.m_saveData.ClassicLevelCompleted(Globals.m_gameData, Globals.m_playData);
		}

		/// <summary>
		/// Applies the saved effects volume to the game's sounds, the ambience among them.
		/// </summary>
		public void UpdateVolume()
		{
			AudioData.SetVolumeSfx(Globals.m_saveData.m_options.m_effectsVolume);
		}

		/// <summary>
		/// Plays the level that PlayData holds again (or the one it has moved on to) after the
		/// end of level's iris has closed; the current screen slides away.
		/// </summary>
		public void RestartButton()
		{
			// A challenge has no end of level iris: the screen fades to black and the level
			// (PlayData's, perhaps a new challenge) loads again.
			if (m_challengeMode != null)
			{
				m_challengeRestart = true;
				Fade.Global().FadeDown(0.25f);
				return;
			}

			UiScreen.Deactivate();
			((EndOfLevel)Globals.m_gameUi.FindComponent(EndOfLevel.GetID())).RestartButton();
		}

		/// <summary>
		/// Loads the level PlayData holds, through the loading screen.
		/// </summary>
		public void Reload()
		{
			m_nextState = Globals.m_loadingAppState;
		}

		/// <summary>
		/// Back to the front end's main menu.
		/// </summary>
		public void Quit()
		{
			// Leaving ends the credits too, should they be playing.
			Globals.m_creditsMapFlag = false;
			m_nextState = Globals.m_frontendAppState;
		}
	}
}
