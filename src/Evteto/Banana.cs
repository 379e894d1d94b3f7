namespace Evteto
{
	public class Banana
	{
		/// <summary>
		/// Passed to ChallengeHud.AddCountdown as the counter type; 0 is the plain counter the
		/// other challenges pass.
		/// </summary>
		public enum BananaType
		{
			BANANA_BIG = 1
		}
	}
}
