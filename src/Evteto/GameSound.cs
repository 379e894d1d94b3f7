namespace Evteto
{
	/// <summary>
	/// Names for the AudioData sample indices played by game objects.
	/// </summary>
	public static class GameSound
	{
		public const int BEE_ANGRY = AudioData.Backend.m_critterHornetAttack;
		public const int BEE_SLEEP = AudioData.Backend.m_critterHornet;
		public const int FLOWER = AudioData.Backend.m_collectFlower;
	}
}
