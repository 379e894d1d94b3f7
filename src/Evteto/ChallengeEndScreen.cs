/*
 * Shows the end-of-challenge overlay and drives it through a timed state machine. ACTIVATE awards
 * the medal on success, WAIT_FEEDBACK pauses one second, and ACTIVATE_OVERLAY fills in the texts
 * via StartScreen and fades in. PROCESS then waits, and on success COLLECT_BONUS drains the banana
 * bonus into the cash total before WAIT_BONUS moves on. m_bonus is shared between StartScreen, the
 * collection state and Pressed, which pays whatever remains straight into Cash. Buttons lead to
 * DEACTIVATE, which fades the overlay out and may quit the game.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Ui;

namespace Evteto
{
	public class ChallengeEndScreen: UiScreen
	{
		// States
		public		const		int				STATE_WAIT_FEEDBACK			= 6;
		public		const		int				STATE_ACTIVATE_OVERLAY		= 7;
		public		const		int				STATE_COLLECT_BONUS			= 8;
		public		const		int				STATE_WAIT_BONUS			= 9;

		/// <summary>
		/// m_bonus is the banana bonus still to pay out; m_counter counts collection frames and
		/// picks which of them go through the dropping-banana pickup.
		/// </summary>
		private		uint						m_bonus, m_counter;
		private		bool						m_quitFlag;
		/// <summary>
		/// m_ypos is how far the panel has already slid; m_targetPos is how far it should slide, as
		/// set in UpdateStateProcess.
		/// </summary>
		private		float						m_ypos, m_targetPos;
		private		string						m_bonusBuffer;
				
		//--------------------------------------------------
		/**
		  *
		  *
		  */
		public ChallengeEndScreen(): base("MenuChallengeEndScreen")
		{
			// Starts fully transparent; ACTIVATE_OVERLAY raises the alpha later.
			m_uiObjects[0].Dispatch("actv", new MessageParam(0.0f), true);
			m_ypos = 0.0f;
			m_targetPos = 0.0f;
			m_bonus = 0;
			m_quitFlag = false;

			// In quick play, quit and quickplay stay but back is hidden; otherwise back stays and
			// the other two are hidden.
			if (Globals.m_playData.m_quickPlay)
				m_uiObjects[0].Enable("back", false);
			else
			{
				m_uiObjects[0].Enable("quit", false);
				m_uiObjects[0].Enable("quickplay", false);
			}
		}


		//--------------------------------------------------
		/** Render
		  *
		  *
		  */
		public override void DoRender()
		{
			base.DoRender();
		}


		//--------------------------------------------------
		/** Update
		  *
		  *
		  */
		public override void Update()
		{
			base.Update();

			switch (GetState())
			{
				case STATE_ACTIVATE:
					UpdateStateActivate();
					break;
				case STATE_DEACTIVATE:
					UpdateStateDeactivate();
					break;
				case STATE_PROCESS:
					UpdateStateProcess();
					break;
				case STATE_WAIT_FEEDBACK:
					UpdateStateWaitFeedback();
					break;
				case STATE_ACTIVATE_OVERLAY:
					UpdateStateActivateOverlay();
					break;
				case STATE_COLLECT_BONUS:
					UpdateStateCollectBonus();
					break;
				case STATE_WAIT_BONUS:
					UpdateStateWaitBonus();
					break;
			}
			
		}


		//-----------------------------
		/** Update State - Activate
		  *
		  */
		private void UpdateStateActivate()
		{
			HudScreen.Instance().EnableButton(false);

			MonkeyObj monkey = MonkeyObj.Instance();

			if (monkey != null) 
			{
				if (Globals.m_gameAppState.HasCompletedChallenge()) 
				{
					PickupObj medal = ChallengeMode.GetMedalObj();
					if (medal != null) 
					{
						medal.Enable();
						monkey.PickupMedal(ref medal);
					}
				}
			}
			SetState(STATE_WAIT_FEEDBACK);
		}


		//-----------------------------
		/** Update State - Deactivate
		  *
		  */
		private	void UpdateStateDeactivate()
		{
			// Update the opaqueness
			float	alpha = System.Math.Min(GetStateTime() * 4.0f, 1.0f);
			// Alpha rises four times per second, so the overlay fades out over 0.25 s; quitting
			// waits until it is fully gone.
			m_uiObjects[0].Dispatch("actv", new MessageParam(1.0f - alpha), true);

			if (alpha >= 1.0f)
			{
				SetState(STATE_NOWT);
				if (m_quitFlag)
					Globals.m_gameAppState.Quit();
			}
		}


		//-----------------------------
		/** Update State - Process
		  *
		  */
		private	void UpdateStateProcess()
		{
			// Commit the cash (could have a few stored up)
			Cash.AddCash(0);

			// On failure this state never ends by itself and the player leaves through a button;
			// on success it waits 3 s, then picks how far to slide the panel from the monkey's
			// on-screen height.
			if (GetStateTime() >  3.0f && Globals.m_gameAppState.HasCompletedChallenge())
			{
				Vector2 v = MonkeyObj.Instance().GetPos().Clone();
				v = v.Vector2Transform(Map.Fetch().GetParent().m_matrix);
				float yp = v.Y;
				// Worked cases: y=150 gives target 100, y=280 gives -40, and y=230 or anything
				// outside 106..298 leaves 0, so there is no slide.
				if (yp >= 106.0f && yp < 298.0f)
				{
					if (v.Y < 206.0f)
						m_targetPos = 100.0f;
					if (v.Y > 258.0f)
						m_targetPos -= 40.0f;
				}
				SetState(STATE_COLLECT_BONUS);
			}
		}


		//-----------------------------
		/** Update State - WaitFeedback
		  *
		  */
		private	void UpdateStateWaitFeedback()
		{
			if (GetStateTime() > 1.0f)
				SetState(STATE_ACTIVATE_OVERLAY);
		}


		//-----------------------------
		/** Update State - ActivateOverlay
		  *
		  */
		private	void UpdateStateActivateOverlay()
		{
			if (IsFirstUpdate())
			{
				StartScreen();
			}

			// Update the opaqueness
			float	alpha = System.Math.Min(GetStateTime() * 2.0f, 1.0f);
			// Fades in over 0.5 s; StartScreen runs once on the first update, so the texts and
			// bonus are set before they show.
			m_uiObjects[0].Dispatch("actv", new MessageParam(alpha), true);

			if (alpha >= 1.0f)
				SetState(STATE_PROCESS);
		}


		//-----------------------------
		/** Update State - CollectBonus
		  *
		  */
		private void UpdateStateCollectBonus()
		{
			// Shift up or down
			if (m_ypos != m_targetPos)
			{
				// The slide eases in over 0.5 s; each frame moves the components by the change
				// since the last frame, so the total move equals m_targetPos.
				float	alpha = System.Math.Min(GetStateTime() * 2.0f, 1.0f);
				float ypos = Utils.LerpQuadratic(alpha) * m_targetPos;
				Vector2 delta = new Vector2(0.0f, ypos - m_ypos);

				uint numComps = (uint)m_uiObjects[0].GetNumComponents();
				for (uint i=0; i<numComps; i++)
				{
					UiObject.Component comp = m_uiObjects[0].GetComponent((int)i);
					// Buttons stay put; only the rest of the panel moves.
					switch (comp.GetName())
					{
						case "back":
						case "quit":
						case "quickplay":
						case "replay":
						case "shop":
							break;
						default:
							comp.Move(delta);
							break;
					}
				}
				m_ypos = ypos;
			}

			// Collect in the banana's
			uint incBonus = (uint)System.Math.Max(m_bonus / 45, 1);
			incBonus = (uint)System.Math.Min(incBonus, m_bonus);
			m_bonus -= incBonus;
			m_counter++;
			// Short circuit and spit out a banana sound and DropBanana for every other bonus banana we add to the total
			DropBananas pickup = (DropBananas)Globals.m_gameUi.FindComponent(DropBananas.GetID());
			// Every eighth frame (counter 8, 16, ...) hands the payment to the banana pickup with
			// a sound instead of adding it to Cash directly.
			if (pickup != null && (m_counter & 0x7) == 0)
			{
				pickup.PickupBananas((int)incBonus);
				AudioData.PlayEffect(AudioData.Backend.m_eolGemCount, false);
			}
			else
				Cash.AddCash(incBonus);

			m_bonusBuffer = m_bonus.ToString();
			m_uiObjects[0].SetString("bonus", m_bonusBuffer);
			
			// Finished?
			if (m_bonus == 0)
				SetState(STATE_WAIT_BONUS);
		}


		//-----------------------------
		/** Update State - WaitBonus
		  *
		  */
		private void UpdateStateWaitBonus()
		{
			//Move on to next screen after a few seconds
			if (GetStateTime() > 3.0f)
			{
				// Quick play restarts in the mode given by the larger of the unlocked classic and
				// challenge counts; otherwise it clears the challenge and returns to
				// ChallengeInfo, as the back button does.
				if (Globals.m_playData.m_quickPlay)
				{
					// QUICK PLAY! Go for last played mode
					Globals.m_playData.SetQuickPlayMode((uint)System.Math.Max(Globals.m_saveData.NumUnlockedClassic(), Globals.m_saveData.NumUnlockedChallenge()));
					HudScreen.Instance().EnableButton(false);
					SetState(STATE_DEACTIVATE);
					Globals.m_gameAppState.RestartButton();
				}
				else
				{
					Globals.m_playData.m_challenge = PlayData.INVALID_CHALLENGE;
					Globals.m_gameAppState.ResetChallenge();
					HudScreen.Instance().SetButtonSolid(false);
					UiScreen.Activate("ChallengeInfo");
				}
			}
		}


		//-----------------------------
		/** Pressed
		  *
		  */
		public override int Pressed(string aName, UiObject aUiObject)
		{
			// Collect any bonus
			Cash.AddCash(m_bonus);
			// The bonus is paid in full on any press before the state check, so a press during
			// collection still pays the whole remainder even though the press is then ignored.
			m_bonus = 0;

			if ((GetState() == STATE_WAIT_BONUS) || (GetState() == STATE_ACTIVATE_OVERLAY) || (GetState() == STATE_COLLECT_BONUS))
				return PRESSED_NOWT;
			
			switch (aName)
			{
				case "back":
					Globals.m_playData.m_challenge = PlayData.INVALID_CHALLENGE;
					Globals.m_gameAppState.ResetChallenge();
					HudScreen.Instance().SetButtonSolid(false);
					UiScreen.Activate("ChallengeInfo");
					return PRESSED_NO;
				case "quit":
					Globals.m_playData.m_challenge = PlayData.INVALID_CHALLENGE;
					SetState(STATE_DEACTIVATE);
					// Fades to black over 0.25 s alongside the overlay fade; m_quitFlag makes
					// UpdateStateDeactivate call Quit once that fade ends.
					Fade.Global().FadeDown(0.25f, 0x000000, 0.0f, 1.0f);
					m_quitFlag = true;
					return PRESSED_NO;
				case "quickplay":
				case "replay":
				case "restart":
					if (aName == "quickplay")
						Globals.m_playData.SetQuickPlayMode((uint)System.Math.Max(Globals.m_saveData.NumUnlockedClassic(), Globals.m_saveData.NumUnlockedChallenge()));
					HudScreen.Instance().EnableButton(false);
					SetState(STATE_DEACTIVATE);
					Globals.m_gameAppState.RestartButton();
					return PRESSED_YES;
			}
		
			return PRESSED_NOWT;
		}


		//--------------------------------------------------
		/** StartScreen
		  *
		  *
		  */
		private void StartScreen()
		{
			// Set up the shade
			m_uiObjects[0].Dispatch("conf", new MessageParam((int)Globals.m_playData.m_challenge), false);

			m_bonus = 0;
			string title = null, info = null;
			if (Globals.m_gameAppState.HasCompletedChallenge())
			{
				title = Globals.m_langDatabase.FindString("text_challenge_completed");
				info = ChallengeMode.GetString(ChallengeMode.GetCurrent().m_type, "completed");
				m_uiObjects[0].Enable("restart", false);

				// A bonus above 10000 is treated as none; 10000 itself is kept.
				m_bonus = (uint)Globals.m_gameAppState.GetChallengeMode().GetBananaBonus();
				if (m_bonus > 10000)
					m_bonus = 0;
				Globals.m_saveData.m_achievements.AddBananaScore(m_bonus);
			}
			else
			{
				Map.StartDrift();

				title = Globals.m_langDatabase.FindString("text_challenge_failed");
				info = ChallengeMode.GetString(ChallengeMode.GetCurrent().m_type, "failed");
				m_uiObjects[0].Enable("restart", true);

				if (Globals.m_gameAppState.GetChallengeMode().RanOutOfTime())
					info = Globals.m_langDatabase.FindString("challenge_out_of_time");
			}
						
			m_bonusBuffer = m_bonus.ToString();
			m_uiObjects[0].SetString("title", title);
			m_uiObjects[0].SetString("info", info);
			m_uiObjects[0].SetString("bonus", m_bonusBuffer);

			// Saving comes after the banana score is recorded, so the achievement update is stored
			// too.
			SaveData.Game.Save();

			Banner.EndOfLevelTips();

			HudScreen.Instance().EnableButton(true);
			HudScreen.Instance().SetButtonSolid(true);
		}
	}
}
