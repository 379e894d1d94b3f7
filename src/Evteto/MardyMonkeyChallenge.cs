/*
 * Counts lives lost to spikes, popped pods and events 5 and 6 against a total taken from the
 * challenge data. A static event handler, chained in front of the previous one, records each hit,
 * and Update turns that count, the optional timer and the level state into completion or failure
 * every frame.
 */
using Sce.PlayStation.Core;
using Render;
using Hud;
using Evteto;

namespace Evteto
{
	/// <summary>
	/// MardyMonkeyChallenge.
	/// </summary>
	public class MardyMonkeyChallenge : ChallengeMode
	{
		private int             m_currentIndex;			// lives used up
		private int             m_numLives;				// lives *total*
		private GameEvent.Handler m_oldHandler;

		public MardyMonkeyChallenge(GameData.Challenge aChallenge)
		{
			m_currentIndex  = 0;
			// m_data[0] is the life total; a timer of m_data[1] is added only when that value is
			// above zero.
			m_numLives		= aChallenge.m_data[0];

			m_hud.AddLives(Globals.m_uiPage.FindFrame("icon_life"), m_numLives);
			if (aChallenge.m_data[1] > 0 )
			{
				m_hud.AddTimer(aChallenge.m_data[1]);
			}
			m_hud.Finalise(aChallenge);

			m_oldHandler = GameEvent.AddHandler(GameEventHandler);
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update()
		{
			base.Update();
			// Completion is tested first, so getting home on the frame the last life goes still
			// counts as completed.
			if (Globals.m_gameAppState.IsEndOfLevel() || MonkeyObj.Instance().HasReachedHome()) 
			{
				Globals.m_gameAppState.ChallengeCompleted();
			}
			else
			{
				if ((m_currentIndex == m_numLives) || m_hud.HasTimerRunOut())
				{
					Globals.m_gameAppState.ChallengeFailed();
				}
			}
		}
		
		public override string GetName()
		{
			return "mardymonkey";
		}

		public override int GetIndex()
		{
			return INDEX_MARDY_MONKEY;
		}

		private void HitPodOrSpike()
		{
			// The guard caps the count at m_numLives, which the equality test in Update needs:
			// with 3 lives, the third hit shows 0 lives left and the next Update fails.
			if (m_currentIndex < m_numLives)
			{
				Vector2 pos;
				m_hud.GetLivesPos(out pos, m_currentIndex);
				++m_currentIndex;
				m_hud.UpdateLives(m_numLives - m_currentIndex);
			}
		}

		private static void GameEventHandler(int anEvent, GameObj anObject)
		{
			MardyMonkeyChallenge challenge = (MardyMonkeyChallenge) Globals.m_gameAppState.GetChallengeMode();
			switch(anEvent)
			{
			case GameEvent.EVENT_HIT_SPIKE:
			case GameEvent.EVENT_POD_POPPED:
			case 5:
			case 6:
				challenge.HitPodOrSpike();
				break;
			}
			if (challenge.m_oldHandler != null)
			{
				challenge.m_oldHandler.Invoke(anEvent, anObject);
			}
		}
	}
}
