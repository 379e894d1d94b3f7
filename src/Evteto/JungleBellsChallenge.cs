using System;

namespace Evteto
{
	public class JungleBellsChallenge : ChallengeMode
	{
		public JungleBellsChallenge(GameData.Challenge aChallenge)
		{
			throw new NotImplementedException();
		}

		public override string GetName()
		{
			return "junglebells";
		}

		public override int GetIndex()
		{
			return INDEX_JUNGLE_BELLS;
		}
	}
}
