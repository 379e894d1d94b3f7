using System;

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

		private ChallengeMode m_challengeMode;
		private uint m_ambience;

		public override void Update()
		{
			throw new NotImplementedException();
		}

		public override void DoRender()
		{
			throw new NotImplementedException();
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
			throw new NotImplementedException();
		}

		public bool IsChallengeIntro()
		{
			throw new NotImplementedException();
		}

		public void ChallengeCompleted()
		{
			throw new NotImplementedException();
		}

		public void ChallengeFailed()
		{
			throw new NotImplementedException();
		}

		public bool HasCompletedChallenge()
		{
			throw new NotImplementedException();
		}

		public bool HasFailedChallenge()
		{
			throw new NotImplementedException();
		}

		public void ResetChallenge()
		{
			throw new NotImplementedException();
		}

		public bool IsEndOfLevel()
		{
			throw new NotImplementedException();
		}

		public bool IsPaused()
		{
			throw new NotImplementedException();
		}

		public void SetPauseFlag()
		{
			throw new NotImplementedException();
		}

		public void ClearPauseFlag()
		{
			throw new NotImplementedException();
		}

		public bool IsReturning()
		{
			throw new NotImplementedException();
		}

		public ClearScreen GetClearScreen()
		{
			throw new NotImplementedException();
		}

		public void SetCameraModsDisallowed()
		{
			throw new NotImplementedException();
		}

		public bool HasShownEndWorldScreen()
		{
			throw new NotImplementedException();
		}

		public void SetShownEndWorldScreen()
		{
			throw new NotImplementedException();
		}

		public void UpdateClassic()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Applies the saved effects volume to the level's sounds, which are all effects.
		/// </summary>
		public void UpdateVolume()
		{
			AudioData.SetVolumeSfx(Globals.m_saveData.m_options.m_effectsVolume);
		}

		public void RestartButton()
		{
			throw new NotImplementedException();
		}

		public void Reload()
		{
			throw new NotImplementedException();
		}

		public void Quit()
		{
			throw new NotImplementedException();
		}
	}
}
