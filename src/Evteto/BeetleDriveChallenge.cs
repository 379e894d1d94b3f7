/*
 * Runs a challenge that is won by hitting a set number of beetles. The constructor builds the HUD
 * from the challenge data and hooks a game-event handler, the handler counts beetle hits down
 * through HitBeetle, and Update checks each frame for success or failure.
 */
namespace Evteto
{
	/** BeetleDriveChallenge
	  *
	  */
	public class BeetleDriveChallenge: ChallengeMode
	{
		private			int				m_beetleCount;
		/// <summary>
		/// Handler that was installed before this one; GameEventHandler forwards every event to it
		/// afterwards, so earlier listeners still run.
		/// </summary>
		private GameEvent.Handler		m_oldHandler;		

		//--------------------------------------------------
		/**
		  *
		  *
		  */
		public BeetleDriveChallenge(GameData.Challenge aChallenge)
		{
			m_hud.AddCountdown(Globals.m_uiPage.FindFrame("icon_beetle"), 0);
			// m_data[1] is the time limit; zero or less adds no timer.
			if (aChallenge.m_data[1] > 0)
				m_hud.AddTimer((int)aChallenge.m_data[1]);
			m_hud.Finalise(aChallenge);

			m_beetleCount = (int)aChallenge.m_data[0];
			m_hud.UpdateCountdown(m_beetleCount);

			m_oldHandler = GameEvent.AddHandler(GameEventHandler);
		}


		//--------------------------------------------------
		/** Update
		  *
		  */
		public override void Update()
		{
			base.Update();

			// Check the conditions
			if (m_beetleCount == 0)
			{
				Globals.m_gameAppState.ChallengeCompleted();
				return;
			}

			// Failed?
			if (Globals.m_gameAppState.IsEndOfLevel() || m_hud.HasTimerRunOut())
				Globals.m_gameAppState.ChallengeFailed();
		}


		//--------------------------------------------------
		/** GetName
		  *
		  */
		public override string GetName()
		{
			return "beetledrive";
		}


		//--------------------------------------------------
		/** GetIndex
		  *
		  */
		public override int GetIndex()
		{
			return ChallengeMode.INDEX_BEETLE_DRIVE;
		}


		//--------------------------------------------------
		/**
		  *
		  *
		  */
		private void HitBeetle()
		{
			// Clamped at zero, so extra hits after the count runs out keep it at 0.
			m_beetleCount = System.Math.Max(m_beetleCount - 1, 0);
			m_hud.UpdateCountdown(m_beetleCount);
			AudioData.PlayEffect(AudioData.Backend.m_collectBananaAll, false);
		}


		//--------------------------------------------------
		/**
		  *
		  *
		  */
		private static void GameEventHandler(int anEvent, GameObj anObject)
		{
			// Static, so it finds the running challenge through the app state and casts it to this
			// type.
			BeetleDriveChallenge challenge = (BeetleDriveChallenge)Globals.m_gameAppState.GetChallengeMode();

			switch (anEvent)
			{
				case GameEvent.EVENT_HIT_BEETLE:
					challenge.HitBeetle();
					break;
			}

			if (challenge.m_oldHandler != null)
				challenge.m_oldHandler(anEvent, anObject);
		}
	}
}
