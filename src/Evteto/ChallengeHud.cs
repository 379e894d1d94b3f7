using System;
using Sce.PlayStation.Core;
using Render;

namespace Evteto
{
	/// <summary>
	/// HUD of a challenge, owned by ChallengeMode (m_hud): an optional timer, countdown, count-up,
	/// lives and locator, added by the challenge's constructor and then fixed by Finalise.
	/// </summary>
	public class ChallengeHud
	{
		public void AddCountdown(TexturePage.Frame anIcon, int aType)
		{
			throw new NotImplementedException();
		}

		public void AddCountup(int aMax)
		{
			throw new NotImplementedException();
		}

		public void AddLives(TexturePage.Frame anIcon, int aNumLives)
		{
			throw new NotImplementedException();
		}

		public void AddLocator()
		{
			throw new NotImplementedException();
		}

		public void AddTimer(float aSeconds)
		{
			throw new NotImplementedException();
		}

		public void Finalise(GameData.Challenge aChallenge)
		{
			throw new NotImplementedException();
		}

		public void Dispose()
		{
			throw new NotImplementedException();
		}

		public void DoRender()
		{
			throw new NotImplementedException();
		}

		public void Update(float aLerp, float anAlpha)
		{
			throw new NotImplementedException();
		}

		public void UpdateTimer(float aTimeStep)
		{
			throw new NotImplementedException();
		}

		public void UpdateCountdown(int aCount)
		{
			throw new NotImplementedException();
		}

		public void UpdateCountup(int aCount)
		{
			throw new NotImplementedException();
		}

		public void UpdateLives(int aLives)
		{
			throw new NotImplementedException();
		}

		public void UpdateLocator(bool aVisible, Vector2 aPos)
		{
			throw new NotImplementedException();
		}

		public void GetLivesPos(out Vector2 aPos, int anIndex)
		{
			throw new NotImplementedException();
		}

		public int GetNanas()
		{
			throw new NotImplementedException();
		}

		public bool HasTimerRunOut()
		{
			throw new NotImplementedException();
		}

		public bool TimerRanOut()
		{
			throw new NotImplementedException();
		}
	}
}
