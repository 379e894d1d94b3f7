/*
 * Runs the poison apple challenge. PickupObj.Collect calls TouchedApple when the monkey touches a
 * poison pickup. Update completes the challenge when the monkey reaches home or the level ends.
 * Otherwise it fails once the apple has been touched or the optional timer from m_data[1] runs
 * out.
 */
using Sce.PlayStation.Core;
using Render;

namespace Evteto
{
// poison apple -- timelimit, get apple or reach goal
public class PoisonAppleChallenge : ChallengeMode
{
	bool m_touched;

	public PoisonAppleChallenge( GameData.Challenge aChallenge )
	{
		if( aChallenge.m_data[1] > 0 )
		{
			m_hud.AddTimer((float)aChallenge.m_data[1]);
		}

		m_hud.Finalise( aChallenge );

		m_touched = false;
	}

	public override void Update()
	{
		base.Update ();

		if( Globals.m_gameAppState.IsEndOfLevel() == true ||
			MonkeyObj.Instance().HasReachedHome() == true)
		{
			Globals.m_gameAppState.ChallengeCompleted();
		}
		else
		if( m_touched == true ||
			m_hud.HasTimerRunOut() == true)
		{
			Globals.m_gameAppState.ChallengeFailed ();
		}
	}

	public override string GetName()
	{
		return "poisonapple";
	}

	public override int GetIndex()
	{
		return INDEX_POISON_APPLE;
	}

	public void TouchedApple()
	{
		m_touched = true;
	}
}
}// end namespace Evteto
