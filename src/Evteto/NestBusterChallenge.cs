/*
 * Counts the nests this challenge must bust. AddNest registers objects of the definitions "nest",
 * "nest_die" and "nest_rocks", up to MAX_NESTS. Each Update counts the registered nests that are
 * still enabled and shows that count on the HUD countdown. The challenge completes when the count
 * reaches zero, and fails at the end of the level or when the optional timer runs out. With no
 * nests registered, the count is 0 and the first Update completes it.
 */
using Sce.PlayStation.Core;
using Render;

namespace Evteto
{
// bust nests -- display remaining nest count
public class NestBusterChallenge : ChallengeMode
{
	public static uint MAX_NESTS = 32;

	uint m_numNests;
	uint m_lastNumNests;

	GameObj[] m_objList;

	public NestBusterChallenge( GameData.Challenge aChallenge )
	{
		m_hud.AddCountdown(Globals.m_uiPage.FindFrame ("icon_nest"), (int)Banana.BananaType.BANANA_BIG);
	
		if( aChallenge.m_data[1] > 0 )
		{
			m_hud.AddTimer((float)aChallenge.m_data[1]);
		}

		m_hud.Finalise( aChallenge );

		m_numNests = 0;
		m_lastNumNests = 0;

		m_objList = new GameObj [MAX_NESTS];
	}

	public override void Update()
	{
		int count = CountNests ();

		m_hud.UpdateCountdown (count);

		if( count != m_lastNumNests )
		{
			// if hud goes down, increment achievement counter
			if( count < m_lastNumNests )
			{
				Globals.m_saveData.m_achievements.ChallengeNestBusted ();
			}

			m_lastNumNests = (uint)count;
		}

		base.Update ();

		// Zero is tested before failure, so busting the last nest on the frame the timer runs out
		// still completes the challenge.
		if (count == 0)
		{
			Globals.m_gameAppState.ChallengeCompleted ();
		}
		else
		if( Globals.m_gameAppState.IsEndOfLevel() == true ||
			m_hud.HasTimerRunOut() == true)
		{
			Globals.m_gameAppState.ChallengeFailed ();
		}
	}

	public override string GetName()
	{
		return "nestbuster";
	}

	public override int GetIndex()
	{
		return INDEX_NEST_BUSTER;
	}

	public override void RenderIntroHud(float anAlpha)
	{
		m_hud.UpdateCountdown (CountNests());
		base.RenderIntroHud(anAlpha);
	}

	public void AddNest( GameObj anObj, string aDefName )
	{
		switch (aDefName)
		{
		case "nest":
		case "nest_die":
		case "nest_rocks":
			{
				// Nests beyond MAX_NESTS are not stored, so they never count towards the
				// countdown.
				if (m_numNests < MAX_NESTS)
				{
					m_objList [m_numNests] = anObj;
					++m_numNests;
				}
			}
			break;
		}
	}

	int CountNests()
	{
		int result = 0;

		for (uint i = 0; i < m_numNests; ++i)
		{
			GameObj nest = m_objList [i];

			if (nest.IsEnabled ())
			{
				++result;
			}
		}

		return result;
	}
}
}// end namespace Evteto
