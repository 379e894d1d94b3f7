/*
 * Runs a challenge to pop a number of pods, taken from m_data[0], before the level ends, the
 * monkey gets home or the optional timer runs out. A chained static event handler lowers the count
 * for each popped pod, and Update refreshes the HUD countdown and decides completion or failure.
 */
using Sce.PlayStation.Core;
using Evteto;

namespace Evteto
{
	/// <summary>
	/// PodPopChallenge.
	/// </summary>
	public class PodPopChallenge : ChallengeMode
	{
		private int m_podCount;
		private GameEvent.Handler m_oldHandler;

		public PodPopChallenge(GameData.Challenge aChallenge)
		{
			m_hud.AddCountdown(Globals.m_uiPage.FindFrame("icon_pod"), 0);
			if (aChallenge.m_data[1] > 0 )
			{
				m_hud.AddTimer(aChallenge.m_data[1]);
			}
			m_hud.Finalise(aChallenge);
			m_podCount = aChallenge.m_data[0];
			m_hud.UpdateCountdown(m_podCount);
			
			m_oldHandler = GameEvent.AddHandler(GameEventHandler);
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update()
		{
			m_hud.UpdateCountdown(m_podCount);

			base.Update();
			// A zero count wins even if the level ended on the same frame; with m_data[0] of 0 the
			// challenge completes on the first Update.
			if(m_podCount == 0)
			{
				Globals.m_gameAppState.ChallengeCompleted();
			}
			else
			{
				if (Globals.m_gameAppState.IsEndOfLevel() || MonkeyObj.Instance().HasReachedHome() || m_hud.HasTimerRunOut())
				{
					Globals.m_gameAppState.ChallengeFailed();
				}
			}
		}
		
		public override string GetName()
		{
			return "podpop";
		}

		public override int GetIndex()
		{
			return INDEX_POD_POP;
		}

		private void HitPod()
		{
			// Pops after the target is met neither take the count below zero nor add to the
			// achievement.
			if(m_podCount > 0)
			{
				--m_podCount;
				Globals.m_saveData.m_achievements.ChallengePopPopped();
			}
		}

		private static void GameEventHandler(int anEvent, GameObj anObject)
		{
			PodPopChallenge challenge = (PodPopChallenge) Globals.m_gameAppState.GetChallengeMode();
			if (anEvent == GameEvent.EVENT_POD_POPPED)
			{
				challenge.HitPod();
			}
			if (challenge.m_oldHandler != null)
			{
				challenge.m_oldHandler.Invoke(anEvent, anObject);
			}
		}
	}
}
