using Sce.PlayStation.Core;
using Render;

namespace Evteto
{
// honey pot -- smash hornet nests and display remaining count
public class HoneyPotChallenge : ChallengeMode
{
	public static uint MAX_NESTS = 16;

	int m_numNests;
	GameObj[] m_objList;

	public HoneyPotChallenge( GameData.Challenge aChallenge )
	{
		m_hud.AddCountdown(Globals.m_uiPage.FindFrame ("icon_hive"), (int)Banana.BananaType.BANANA_BIG);
	
		// A time limit is added only when data[1] is positive.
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

		// All nests gone wins even if time ran out in the same frame.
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
		switch (aDefName)
		{
		case "nest_hornet":
		case "nest_hornet_die":
		case "nest_hornet_sway":
			{
				// Nests beyond MAX_NESTS are ignored and never counted.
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

			if (nest.IsEnabled ())
			{
				++result;
			}
		}

		return result;
	}
}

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

		// Each frame the count drops, one busted-nest achievement step is recorded, even if
		// several nests go at once.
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

		// Reaching the end or home wins before touching the apple is checked.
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

		// Touch wins before end-of-level, home or time-out.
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
		// Returns the new chimp's index, or -1 once MAX_CHIMPS are held.
		if (m_numChimps < MAX_CHIMPS)
		{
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
			// Picks the target once at random; with no chimps added it stays 0 and the locator
			// points at the zero-initialised first slot.
			m_charIndex = Globals.RANDOM.Next (m_numChimps);
		}

		return m_charIndex;
	}

	public bool SetCharTouch()
	{
		// True only on the first touch.
		if (m_touching == false)
		{
			m_touching = true;
			return true;
		}

		return false;
	}
}

}// end namespace Evteto
