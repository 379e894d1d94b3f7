/*
 * Tracks the hornet nests handed to AddNest and decides the honey pot challenge from them. Each
 * Update shows how many nests are still enabled, completes the challenge when none are left, and
 * fails it when the level ends or the timer runs out. With no nest added, the count is zero and
 * Update completes at once.
 */
using Sce.PlayStation.Core;
using Render;

namespace Evteto
{
// honey pot -- smash hornet nests and display remaining count
public class HoneyPotChallenge : ChallengeMode
{
	/// <summary>
	/// Cap on the nests tracked; AddNest ignores any beyond it.
	/// </summary>
	public static uint MAX_NESTS = 16;

	int m_numNests;
	GameObj[] m_objList;

	public HoneyPotChallenge( GameData.Challenge aChallenge )
	{
		m_hud.AddCountdown(Globals.m_uiPage.FindFrame ("icon_hive"), (int)Banana.BananaType.BANANA_BIG);
	
		// A positive m_data[1] goes to AddTimer; otherwise there is no timer.
		if( aChallenge.m_data[1] > 0 )
		{
			m_hud.AddTimer((float)aChallenge.m_data[1]);
		}

		m_hud.Finalise( aChallenge );

		m_numNests = 0;
		m_objList = new GameObj [MAX_NESTS];
	}

	public override void Update()
	{
		int count = CountNests ();

		m_hud.UpdateCountdown (count);

		base.Update ();

		// Completion is checked first, so the last nest wins even on the frame the level ends or
		// time runs out.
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
		return "honeypot";
	}

	public override int GetIndex()
	{
		return INDEX_HONEY_POT;
	}

	public override void RenderIntroHud(float anAlpha)
	{
		m_hud.UpdateCountdown (CountNests());
		base.RenderIntroHud(anAlpha);
	}

	public void AddNest( GameObj anObj, string aDefName )
	{
		// Only these three definitions count as nests; any other name is ignored.
		switch (aDefName)
		{
		case "nest_hornet":
		case "nest_hornet_die":
		case "nest_hornet_sway":
			{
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

		for (int i = 0; i < m_numNests; ++i)
		{
			GameObj nest = m_objList [i];

			// A nest counts as left while it is still enabled.
			if (nest.IsEnabled ())
			{
				++result;
			}
		}

		return result;
	}
}
}// end namespace Evteto
