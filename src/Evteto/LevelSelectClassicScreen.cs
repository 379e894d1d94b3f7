namespace Evteto
{
	/// <summary>
	/// Classic level select, registered as "LevelSelectClassic": a level is unlocked by the gems
	/// collected; a tap on an unlocked one starts it.
	/// </summary>
	public class LevelSelectClassicScreen : LevelSelectScreen
	{
		public LevelSelectClassicScreen() : base("MenuLevelSelectClassicScreen", "ClassicLevelLocked")
		{
		}

		public override bool IsLocked(int aWorld, int aLevel)
		{
			return (Globals.m_saveData.m_worlds[aWorld].m_levels[aLevel].m_genericFlags & SaveData.FLAG_UNLOCKED_CLASSIC) == 0;
		}

		protected override uint GetStatusMask(int aWorld, int aLevel)
		{
			uint mask = Globals.m_saveData.m_worlds[aWorld].m_levels[aLevel].m_classicGems;
			if ((Globals.m_saveData.m_worlds[aWorld].m_levels[aLevel].m_genericFlags & SaveData.FLAG_COMPLETED_PERFECT) != 0)
			{
				mask |= 32u;
			}
			return mask;
		}

		protected override void LevelPressed()
		{
			Globals.m_playData.SetClassicMode();
			Fade.Global().FadeDown(0.5f, 0, 0f, 1f);
			Globals.m_frontendAppState.StartLoadingScreen();
		}
	}
}
