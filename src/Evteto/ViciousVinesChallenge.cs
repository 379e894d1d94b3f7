using System;

namespace Evteto
{
	public class ViciousVinesChallenge : ChallengeMode
	{
		public ViciousVinesChallenge(GameData.Challenge aChallenge)
		{
			throw new NotImplementedException();
		}

		public override string GetName()
		{
			return "viciousvines";
		}

		public override int GetIndex()
		{
			return INDEX_VICIOUS_VINES;
		}
	}
}
