namespace Evteto
{
	/// <summary>
	/// Jungle bells: the level's flowers are its bells, each rung as it opens (the map counts
	/// them). Every bell must ring before the level ends or the timer runs out.
	/// </summary>
	public class JungleBellsChallenge : ChallengeMode
	{
		public JungleBellsChallenge(GameData.Challenge aChallenge)
		{
			m_hud.AddCountdown(GetIcon(aChallenge.m_type), 0);

			if (aChallenge.m_data[1] > 0)
			{
				m_hud.AddTimer(aChallenge.m_data[1]);
			}

			m_hud.Finalise(aChallenge);
		}

		public override void Update()
		{
			int count = CountBells();

			m_hud.UpdateCountdown(count);

			base.Update();

			// The last bell wins even on the frame the level ends or the time runs out.
			if (count == 0)
			{
				Globals.m_gameAppState.ChallengeCompleted();
			}
			else if (Globals.m_gameAppState.IsEndOfLevel() ||
				MonkeyObj.Instance().HasReachedHome() ||
				m_hud.HasTimerRunOut())
			{
				Globals.m_gameAppState.ChallengeFailed();
			}
		}

		public override string GetName()
		{
			return "junglebells";
		}

		public override int GetIndex()
		{
			return INDEX_JUNGLE_BELLS;
		}

		public override void RenderIntroHud(float anAlpha)
		{
			m_hud.UpdateCountdown(CountBells());
			base.RenderIntroHud(anAlpha);
		}

		/// <summary>
		/// Bells not yet rung. The map's counts exist once the level is loaded, after this
		/// challenge is made.
		/// </summary>
		private int CountBells()
		{
			Map map = Map.Fetch();
			return map.GetFlowerTotal() - map.GetFlowerCollected();
		}
	}
}
