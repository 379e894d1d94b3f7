using Sce.PlayStation.Core;
using Evteto;
using Evteto.GameFiles;

namespace Evteto.Tests
{
	/// <summary>
	/// An empty level for objects made one by one, set up as LoadingScreen sets one up: a new
	/// map, object manager and physics world with the game's contact callback.
	/// </summary>
	public static class LevelTestSetup
	{
		public static void NewLevel()
		{
			TestGame.Boot();
			if (Map.Fetch() != null)
			{
				Map.Destroy();
			}
			Map.Instance();
			Globals.m_gameObjManager = new GameObjManager();
			Physics.Engine physics = new Physics.Engine();
			physics.CreateWorld();
			physics.SetCollisCallback(GameObj.Collide);
		}

		/// <summary>
		/// A tier entry for aSource at (anX, 0, aZ) in map units, scale 1.
		/// </summary>
		public static TierIniFile.Entry Entry(string aSource, float anX, float aZ)
		{
			TierIniFile.Entry entry = new TierIniFile.Entry();
			entry.m_source = aSource;
			entry.m_position = new Vector3(anX, 0.0f, aZ);
			entry.m_scale = 1.0f;
			return entry;
		}

		/// <summary>
		/// The prop or flower of the objects file's aSource, made by its factory.
		/// </summary>
		public static GameObj Create(string aSource, float anX, float aZ)
		{
			TierIniFile tier = null;
			TierIniFile.Entry entry = Entry(aSource, anX, aZ);
			MapConfig config = new MapConfig();
			if (aSource == "flower")
			{
				return FlowerObj.Create(ref tier, ref entry, ref config);
			}
			return BackgroundObj.Create(ref tier, ref entry, ref config);
		}
	}
}
