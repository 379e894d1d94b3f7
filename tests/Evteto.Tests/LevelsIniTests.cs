using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// The shipped levels.ini read through LevelsIniFile, as GameData builds the worlds from it.
	/// </summary>
	public class LevelsIniTests
	{
		[Fact]
		public void LevelsIniGivesEveryWorldItsLevelsAndChallenges()
		{
			GameData.Game game = new GameData.Game();
			game.Initialise();

			Assert.Equal("WORLD_2", game.m_worlds[1].m_titleString);
			// [level m1_1] follows the last world's lines directly.
			Assert.Equal("LEVEL_1_1", game.m_worlds[0].m_levels[0].m_titleString);
			GameData.Level level = game.m_worlds[1].m_levels[2];
			Assert.Equal("m2_3", level.m_filename);
			Assert.Equal("LEVEL_2_3", level.m_titleString);
			Assert.Equal("TimeAttack", level.m_challenges[0].m_type);
			Assert.True(level.m_challenges[0].m_numNanas > 0);
			Assert.Equal("LEVEL_4_12", game.m_worlds[3].m_levels[11].m_titleString);
		}
	}
}
