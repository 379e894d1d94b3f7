/*
 * Lists leaderboard identifiers; it holds a single entry, banana_score.
 */
namespace Evteto
{
	public class Leaderboards
	{
		public Leaderboards(){}
		
		public static string[] s_leaderboardList = new string[]
		{
			"banana_score"
		};		
	}
}
