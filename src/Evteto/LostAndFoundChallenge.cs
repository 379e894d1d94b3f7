/*
 * Runs a challenge in which the player must reach one chimp, picked at random from those
 * registered through AddChimp. A touch reported through SetCharTouch completes it; reaching home,
 * the level's end or a run-out timer fails it. Until then the HUD locator points at that chimp.
 */
using Sce.PlayStation.Core;
using Render;

namespace Evteto
{
// lost and found -- collect chimps -- timelimit
public class LostAndFoundChallenge : ChallengeMode
{
	static int		MAX_CHIMPS	= 10;

	int				m_charIndex;
	bool			m_touching;
	int				m_numChimps;
	Vector2[]		m_chimpPos;

	public LostAndFoundChallenge( GameData.Challenge aChallenge )
	{
		// No timer is added unless the challenge's m_data[1] time limit is positive.
		if( aChallenge.m_data[1] > 0 )
		{
			m_hud.AddTimer((float)aChallenge.m_data[1]);
		}

		m_hud.AddLocator();

		m_hud.Finalise( aChallenge );

		m_touching = false;
		m_numChimps = 0;
		m_chimpPos = new Vector2[MAX_CHIMPS];
		m_charIndex = -1;
	}

	public override void Update()
	{
		GetChar();

		// The touch is checked first, so it wins over a failure in the same frame.
		if (m_touching == true)
		{
			Globals.m_gameAppState.ChallengeCompleted ();
		}
		else
		if( Globals.m_gameAppState.IsEndOfLevel() == true ||
			MonkeyObj.Instance().HasReachedHome() == true ||
			m_hud.HasTimerRunOut() == true)
		{
			Globals.m_gameAppState.ChallengeFailed ();
		}
		else
		if (m_charIndex >= 0)
		{
			m_hud.UpdateLocator(true, m_chimpPos[m_charIndex]);
		}

		base.Update ();
	}

	public override string GetName()
	{
		return "lostandfound";
	}

	public override int GetIndex()
	{
		return INDEX_LOST_AND_FOUND;
	}

	public int AddChimp(Vector2 aPos)
	{
		if (m_numChimps < MAX_CHIMPS)
		{
			// Returns the new chimp's index; the eleventh call on returns -1.
			int result = m_numChimps;
			++m_numChimps;
			m_chimpPos[result] = aPos;
			return result;
		}
		else
		{
			return -1;
		}
	}

	public int GetChar()
	{
		if (m_charIndex < 0)
		{
			m_charIndex = Globals.RANDOM.Next (m_numChimps);
		}

		return m_charIndex;
	}

	public bool SetCharTouch()
	{
		// Only the first call returns true.
		if (m_touching == false)
		{
			m_touching = true;
			return true;
		}

		return false;
	}
}
}// end namespace Evteto
