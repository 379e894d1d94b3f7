using System;

namespace Evteto
{
	/// <summary>
	/// The app state that loads a level before Game plays it. All of it happens in its first
	/// update, in the order the loaders need: the object manager and the physics world the
	/// objects go into, the HUD parts (GameUi), the challenge (tier objects ask for it while
	/// they are built), the map with its tiers, then what needs every object: the inherited
	/// animations, the village's end zones and the play's results cleared. Then Game takes over.
	/// </summary>
	public class LoadingScreen : App.State
	{
		public override void Update()
		{
			DoLoadingRender();

			// Map.Load builds into the map instance, so the one of an earlier play goes first.
			if (Map.Fetch() != null)
			{
				Map.Destroy();
			}
			Globals.m_gameObjManager = new GameObjManager();

			// The newest engine is the one Physics.Engine.GetEngine returns; Game steps it.
			Physics.Engine physics = new Physics.Engine();
			physics.CreateWorld();
			physics.SetCollisCallback(GameObj.Collide);

			// The HUD parts come before the level's objects, which may look them up as they
			// are made.
			Globals.m_gameUi = new GameUi();

			if (Globals.m_playData.m_mode == PlayData.MODE_CHALLENGE)
			{
				Globals.m_gameAppState.SetChallengeMode(ChallengeMode.Create());
			}
			else
			{
				Globals.m_gameAppState.SetChallengeMode(null);
			}

			GameData.Level level = Globals.m_gameData.m_worlds[Globals.m_playData.m_world].m_levels[Globals.m_playData.m_level];
			Map.Load(level.m_filename);

			// Tier.Load has linked each object to its parent.
			Globals.m_gameObjManager.UpdateInheritFlags();
			Map.Instance().DefaultVillage();
			Globals.m_playData.Reset(Globals.m_saveData);

			DoLoadingRender();
			App.Manager.ChangeState(Globals.m_gameAppState);
		}

		/// <summary>
		/// A black screen.
		/// </summary>
		public override void DoRender()
		{
			Globals.RenderEngine().Clear(0, Utils.MAKE_RGBA(0, 0, 0, 255));
		}

		/// <summary>
		/// Draws one loading frame at once; called from inside the blocking loads.
		/// </summary>
		public void DoLoadingRender()
		{
			Globals.RenderEngine().Reset();
			Globals.RenderEngine().RenderStart();
			DoRender();
			Globals.RenderEngine().RenderEnd();
		}
	}
}
