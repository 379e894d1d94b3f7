/*
 * A Time Attack challenge whose HUD timer comes from the second value of the challenge data; it
 * succeeds when the level ends or the monkey gets home, and fails when the timer runs out.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Evteto
{
	//------------------------------------------------------------
	// Creates a basic "Time attack" challenge, with capsules and a timer
	//------------------------------------------------------------
	public class TimeAttackChallenge : ChallengeMode
	{
		//-----------------------------------------------------------------
		// Constructor
		//-----------------------------------------------------------------
		public TimeAttackChallenge( GameData.Challenge aChallenge )
		{
			m_hud.AddTimer( aChallenge.m_data[1] );
			m_hud.Finalise( aChallenge );
		}

		public override void Update()
		{
			base.Update();

			// Completion is checked first, so reaching home on the update where the timer expires
			// counts as success.
			if( Globals.m_gameAppState.IsEndOfLevel() || MonkeyObj.Instance().HasReachedHome() )
			{
				Globals.m_gameAppState.ChallengeCompleted();
			}
			else if( m_hud.HasTimerRunOut() )
			{
				Globals.m_gameAppState.ChallengeFailed();
			}
		}

		public override string GetName()
		{
			return "timeattack";
		}

		public override int GetIndex() 
		{ 
			return INDEX_TIME_ATTACK; 
		}
	}
}
