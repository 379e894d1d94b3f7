using System;
using Sce.PlayStation.Core;
using Render;

namespace Evteto
{
	/// <summary>
	/// HUD of a challenge, owned by ChallengeMode (m_hud): an optional timer, countdown, count-up,
	/// lives and locator, added by the challenge's constructor and then fixed by Finalise. Numbers
	/// are drawn with the digit frames of ChallengeMode.s_numFrames ('C' the timer's colon, '_'
	/// a separator, "BONUS" the reward's label). The parts sit in a row under the
	/// HUD screen's top bar; in the intro (lerp 0) the row is drawn larger lower down, under the
	/// challenge's goal, with the reward on offer, and it slides up as the lerp reaches 1.
	/// </summary>
	public class ChallengeHud
	{
		/// <summary>
		/// Sprites enough for the longest row: timer, a count-up and the reward, or ten lives.
		/// </summary>
		private const int MAX_SPRITES = 24;
		private const string SUFFIX_CHARS = "_CBONUS";

		/// <summary>
		/// Screen y of the row in play and in the intro.
		/// </summary>
		private const float PLAY_YPOS = 56.0f;
		private const float INTRO_YPOS = 262.0f;
		/// <summary>
		/// Frame scale of the row in the intro, against Globals.m_uiScale in play.
		/// </summary>
		private const float INTRO_SCALE = 0.6f;
		/// <summary>
		/// Gap left and right of the row.
		/// </summary>
		private const float EDGE = 12.0f;
		/// <summary>
		/// The reward line is this far below the row.
		/// </summary>
		private const float REWARD_GAP = 28.0f;
		/// <summary>
		/// Share of a digit frame's width one character advances.
		/// </summary>
		private const float DIGIT_ADVANCE = 0.8f;
		/// <summary>
		/// Alpha of a life already lost.
		/// </summary>
		private const float LOST_ALPHA = 0.3f;
		/// <summary>
		/// The locator keeps this far inside the screen's edges.
		/// </summary>
		private const float LOCATOR_EDGE = 24.0f;

		private Sprite[] m_sprites = new Sprite[MAX_SPRITES];
		private int m_numSprites;

		private bool m_hasTimer;
		private float m_timeRemaining;
		private int m_lastSeconds;
		private bool m_alarm;

		private TexturePage.Frame m_countdownIcon;
		private int m_countdown;

		private bool m_hasCountup;
		private int m_countupMax;
		private int m_countup;

		private TexturePage.Frame m_livesIcon;
		private int m_numLives;
		private int m_lives;

		private bool m_hasLocator;
		private bool m_locatorVisible;
		private Vector2 m_locatorPos;

		private int m_nanas;

		public ChallengeHud()
		{
			for (int i = 0; i < MAX_SPRITES; i++)
			{
				m_sprites[i] = new Sprite();
			}
			m_numSprites = 0;
			m_hasTimer = false;
			m_hasCountup = false;
			m_hasLocator = false;
			m_numLives = 0;
			m_nanas = 0;
		}

		/// <summary>
		/// A count of things left, shown after anIcon. aType is the counter's kind
		/// (Banana.BananaType, 0 plain); every kind is drawn as a plain count.
		/// </summary>
		public void AddCountdown(TexturePage.Frame anIcon, int aType)
		{
			m_countdownIcon = anIcon;
			m_countdown = 0;
		}

		/// <summary>
		/// A count of things used out of aMax, shown as used, separator, max.
		/// </summary>
		public void AddCountup(int aMax)
		{
			m_hasCountup = true;
			m_countupMax = aMax;
			m_countup = 0;
		}

		public void AddLives(TexturePage.Frame anIcon, int aNumLives)
		{
			m_livesIcon = anIcon;
			m_numLives = Math.Min(aNumLives, MAX_SPRITES);
			m_lives = m_numLives;
		}

		/// <summary>
		/// A marker at the map position UpdateLocator gives, kept inside the screen's edges when
		/// that position is off screen.
		/// </summary>
		public void AddLocator()
		{
			m_hasLocator = true;
			m_locatorVisible = false;
		}

		/// <summary>
		/// A countdown of aSeconds, which ticks each second as HudTimer does and sounds the
		/// alarm in its last half second.
		/// </summary>
		public void AddTimer(float aSeconds)
		{
			m_hasTimer = true;
			m_timeRemaining = aSeconds;
			m_lastSeconds = (int)aSeconds;
			m_alarm = false;
		}

		/// <summary>
		/// aSeconds more on the timer; false if there is no timer.
		/// </summary>
		public bool ExtendTimer(float aSeconds)
		{
			if (!m_hasTimer)
			{
				return false;
			}
			m_timeRemaining += aSeconds;
			m_lastSeconds = (int)m_timeRemaining;
			return true;
		}

		/// <summary>
		/// The parts are all added: the reward is the challenge's nanas.
		/// </summary>
		public void Finalise(GameData.Challenge aChallenge)
		{
			m_nanas = (int)aChallenge.m_numNanas;
		}

		public void Dispose()
		{
			for (int i = 0; i < MAX_SPRITES; i++)
			{
				m_sprites[i].Dispose();
			}
		}

		public void DoRender()
		{
			for (int i = 0; i < m_numSprites; i++)
			{
				if (m_sprites[i].IsVisible())
				{
					m_sprites[i].DoRender();
				}
			}
		}

		/// <summary>
		/// Lays the parts out for aLerp (0 the intro, 1 play) and the fade anAlpha.
		/// </summary>
		public void Update(float aLerp, float anAlpha)
		{
			m_numSprites = 0;

			float scale = Utils.Lerp(INTRO_SCALE, Globals.m_uiScale, aLerp);
			float ypos = Utils.Lerp(INTRO_YPOS, PLAY_YPOS, aLerp);
			float xpos = EDGE;

			if (m_countdownIcon != null)
			{
				xpos = AddFrame(m_countdownIcon, xpos, ypos, scale, anAlpha);
				xpos = AddNumber(m_countdown.ToString(), xpos, ypos, scale, anAlpha);
			}
			if (m_hasCountup)
			{
				xpos = AddNumber(m_countup.ToString() + "_" + m_countupMax.ToString(), xpos, ypos, scale, anAlpha);
			}
			for (int i = 0; i < m_numLives; i++)
			{
				xpos = AddFrame(m_livesIcon, xpos, ypos, scale, i < m_lives ? anAlpha : anAlpha * LOST_ALPHA);
			}

			if (m_hasTimer)
			{
				int seconds = (int)m_timeRemaining;
				string time = (seconds / 60).ToString() + "C" + (seconds % 60).ToString("00");
				AddNumber(time, StartConfig.s_render.m_width - EDGE - NumberWidth(time, scale), ypos, scale, anAlpha);
			}

			// The reward on offer shows in the intro and fades as the row slides up.
			if (aLerp < 1.0f)
			{
				string reward = "BONUS_" + m_nanas.ToString();
				AddNumber(reward, (StartConfig.s_render.m_width - NumberWidth(reward, scale)) * 0.5f, ypos + REWARD_GAP, scale, anAlpha * (1.0f - aLerp));
			}

			if (m_hasLocator && m_locatorVisible && aLerp >= 1.0f)
			{
				Vector2 pos = m_locatorPos.Vector2Transform(Map.Fetch().GetParent().m_matrix);
				pos.X = Utils.Clamp(LOCATOR_EDGE, pos.X, StartConfig.s_render.m_width - LOCATOR_EDGE);
				pos.Y = Utils.Clamp(PLAY_YPOS + LOCATOR_EDGE, pos.Y, StartConfig.s_render.m_height - LOCATOR_EDGE);
				TexturePage.Frame frame = ChallengeMode.GetIcon(ChallengeMode.GetCurrent().m_type);
				AddFrame(frame, pos.X - frame.m_size.X * scale * 0.5f, pos.Y, scale, anAlpha);
			}
		}

		/// <summary>
		/// Runs the timer down by aTimeStep (the game's step, 0 while paused), holding it while
		/// the monkey picks up a gem, as HudTimer does: a tick or tock as each second passes, the
		/// alarm once under half a second.
		/// </summary>
		public void UpdateTimer(float aTimeStep)
		{
			if (!m_hasTimer)
			{
				return;
			}

			if (MonkeyObj.Instance() == null || !MonkeyObj.Instance().IsPickingUpGem())
			{
				m_timeRemaining = Math.Max(0.0f, m_timeRemaining - aTimeStep);
			}

			int seconds = (int)m_timeRemaining;
			if (seconds != m_lastSeconds)
			{
				m_lastSeconds = seconds;
				if ((seconds & 1) == 0)
				{
					AudioData.PlayEffect(AudioData.Backend.m_challengeTick);
				}
				else
				{
					AudioData.PlayEffect(AudioData.Backend.m_challengeTock);
				}
			}

			if (!m_alarm && m_timeRemaining < 0.5f)
			{
				m_alarm = true;
				AudioData.PlayEffect(AudioData.Backend.m_challengeAlarm);
			}
		}

		public void UpdateCountdown(int aCount)
		{
			m_countdown = aCount;
		}

		public void UpdateCountup(int aCount)
		{
			m_countup = aCount;
		}

		/// <summary>
		/// aLives of the lives are left; the others are drawn faded.
		/// </summary>
		public void UpdateLives(int aLives)
		{
			m_lives = aLives;
		}

		/// <summary>
		/// aPos is a map position.
		/// </summary>
		public void UpdateLocator(bool aVisible, Vector2 aPos)
		{
			m_locatorVisible = aVisible;
			m_locatorPos = aPos;
		}

		/// <summary>
		/// The screen position, in play, of the centre of life anIndex.
		/// </summary>
		public void GetLivesPos(out Vector2 aPos, int anIndex)
		{
			float xpos = EDGE;
			if (m_countdownIcon != null)
			{
				xpos += m_countdownIcon.m_size.X * Globals.m_uiScale + NumberWidth(m_countdown.ToString(), Globals.m_uiScale);
			}
			float width = m_livesIcon.m_size.X * Globals.m_uiScale;
			aPos = new Vector2(xpos + width * (anIndex + 0.5f), PLAY_YPOS);
		}

		/// <summary>
		/// The reward for completing the challenge, banked by the end screen.
		/// </summary>
		public int GetNanas()
		{
			return m_nanas;
		}

		/// <summary>
		/// Whether a timer was added and has reached zero; the challenge fails on it.
		/// </summary>
		public bool HasTimerRunOut()
		{
			return m_hasTimer && m_timeRemaining <= 0.0f;
		}

		/// <summary>
		/// Asked once the challenge is over (the timer stops then): whether it ended out of time.
		/// </summary>
		public bool TimerRanOut()
		{
			return HasTimerRunOut();
		}

		/// <summary>
		/// Puts aFrame with its left edge at aX and its centre at aY; returns the x after it.
		/// </summary>
		private float AddFrame(TexturePage.Frame aFrame, float aX, float aY, float aScale, float anAlpha)
		{
			float width = aFrame.m_size.X * aScale;
			if (m_numSprites < MAX_SPRITES)
			{
				Sprite sprite = m_sprites[m_numSprites++];
				sprite.SetFrame(ref aFrame, aScale);
				sprite.SetPos(new Vector2(aX + width * 0.5f, aY));
				sprite.SetColour(Utils.MAKE_RGBA(255, 255, 255, (uint)(255.0f * Utils.Clamp(0.0f, anAlpha, 1.0f))));
			}
			return aX + width;
		}

		/// <summary>
		/// Draws aText (digits and the characters of SUFFIX_CHARS) from aX; returns the x after it.
		/// </summary>
		private float AddNumber(string aText, float aX, float aY, float aScale, float anAlpha)
		{
			for (int i = 0; i < aText.Length; i++)
			{
				TexturePage.Frame frame = NumFrame(aText[i]);
				AddFrame(frame, aX, aY, aScale, anAlpha);
				aX += frame.m_size.X * aScale * DIGIT_ADVANCE;
			}
			return aX;
		}

		private float NumberWidth(string aText, float aScale)
		{
			float width = 0.0f;
			for (int i = 0; i < aText.Length; i++)
			{
				width += NumFrame(aText[i]).m_size.X * aScale * DIGIT_ADVANCE;
			}
			return width;
		}

		private static TexturePage.Frame NumFrame(char aChar)
		{
			if (aChar >= '0' && aChar <= '9')
			{
				return ChallengeMode.s_numFrames[aChar - '0'];
			}
			return ChallengeMode.s_numFrames[10 + SUFFIX_CHARS.IndexOf(aChar)];
		}
	}
}
