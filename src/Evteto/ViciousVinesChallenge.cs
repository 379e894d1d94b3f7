namespace Evteto
{
	/// <summary>
	/// Vicious vines: a vine holds the monkey only once. Landing in a vine it has already been
	/// launched from fails the challenge; home must be reached, within any time limit.
	/// </summary>
	public class ViciousVinesChallenge : ChallengeMode
	{
		/// <summary>
		/// Vines remembered; launches from further vines are not counted.
		/// </summary>
		private const int MAX_VINES = 32;

		private GameObj[] m_usedVines;
		private int m_numUsedVines;
		private bool m_caught;

		private GameEvent.Handler m_oldHandler;

		public ViciousVinesChallenge(GameData.Challenge aChallenge)
		{
			if (aChallenge.m_data[1] > 0)
			{
				m_hud.AddTimer(aChallenge.m_data[1]);
			}

			m_hud.Finalise(aChallenge);

			m_usedVines = new GameObj[MAX_VINES];
			m_numUsedVines = 0;
			m_caught = false;

			m_oldHandler = GameEvent.AddHandler(GameEventHandler);
		}

		public override void Update()
		{
			base.Update();

			// Home is checked first: the home vine has never been launched from.
			if (Globals.m_gameAppState.IsEndOfLevel() ||
				MonkeyObj.Instance().HasReachedHome())
			{
				Globals.m_gameAppState.ChallengeCompleted();
			}
			else if (m_caught ||
				m_hud.HasTimerRunOut())
			{
				Globals.m_gameAppState.ChallengeFailed();
			}
		}

		public override string GetName()
		{
			return "viciousvines";
		}

		public override int GetIndex()
		{
			return INDEX_VICIOUS_VINES;
		}

		private bool IsUsed(GameObj aVine)
		{
			for (int i = 0; i < m_numUsedVines; i++)
			{
				if (m_usedVines[i] == aVine)
				{
					return true;
				}
			}
			return false;
		}

		private void Launched(GameObj aVine)
		{
			if (aVine != null && !IsUsed(aVine) && m_numUsedVines < MAX_VINES)
			{
				m_usedVines[m_numUsedVines] = aVine;
				++m_numUsedVines;
			}
		}

		private void Landed(GameObj aVine)
		{
			if (IsUsed(aVine))
			{
				m_caught = true;
			}
		}

		static void GameEventHandler(int anEvent, GameObj anObject)
		{
			ViciousVinesChallenge challenge = (ViciousVinesChallenge)Globals.m_gameAppState.GetChallengeMode();

			// The launch is raised by the monkey, which still holds the vine it left; a landing
			// carries the vine.
			if (anEvent == GameEvent.EVENT_TWANG)
			{
				challenge.Launched(MonkeyObj.Instance().GetLaunchHammoc());
			}
			else if (anEvent == GameEvent.EVENT_MONKEY_LANDED)
			{
				challenge.Landed(anObject);
			}

			if (challenge.m_oldHandler != null)
			{
				challenge.m_oldHandler(anEvent, anObject);
			}
		}
	}
}
