using System;
using System.Linq;

using Sce.PlayStation.Core;

using Box2D.XNA;

namespace Evteto
{
	public class Globals
	{
		public static System.Random RANDOM = new System.Random();

		public const bool IS_DEVICE = true;			// build for Vita device
		public const bool UNLOCK_EVERYTHING = false;	// show all maps/coll/diaries regardless.
		public const bool CLEAR_SAVE_GAME = false;		// set back to clean, delete all saved data.
		public const bool LOADSA_NANAS = false;		// give no nanas for replays.

		/// <summary>
		/// Same value as the C float epsilon, the gap between 1 and the next float.
		/// </summary>
		public const float FLT_EPSILON = 1.192092896e-07f;


		// Physics Defines
		public const int COLLISION_BACKGROUND		= (1 << 0);
		public const int COLLISION_MONKEY			= (1 << 1);
		public const int COLLISION_VINE				= (1 << 2);

		public static SaveData.Game m_saveData;		// save game data
		public static GameData.Game m_gameData;		// game data, including save
		public static PlayData.Game m_playData;		// temporary storage, lost on exit


		// Define for StreamingAssets folder Id's
		public const int FOLDER_UI = 0;
		public const int FOLDER_AUDIO = 1;
		public const int FOLDER_EFFECTS = 2;
		public const int FOLDER_OBJECTS = 3;
		public const int FOLDER_MAPS = 4;
		public const int FOLDER_TIERS = 5;
		public const int FOLDER_CHARS = 6;
		public const int NUM_FOLDERS = 7;

		// Defines for game state types
		public const int GAMESTATE_UNKNOWN = 0;
		public const int GAMESTATE_FRONTEND = 1;
		public const int GAMESTATE_BACKEND = 2;

		// Defines for game particles
		public const int ZEDS = 0;
		public const int GEM_APPEAR = 1;
		public const int UI_BUTTON_PRESS = 2;
		public const int BANANA_MAGNET = 3;
		public const int BIRD_COLLIDE = 4;
		public const int GHOST_MIST = 5;
		public const int BANANA_SMALL = 6;
		public const int BANANA_LARGE = 7;
		public const int BANANA_BUNCH = 8;
		public const int BANANA_DROP = 9;
		public const int BANANA_FAIL = 10;
		public const int LAUNCH_STANDARD = 11;
		public const int LAUNCH_GREEN_FINGERS = 12;
		public const int LAUNCH_SUPER_CHUCK = 13;
		public const int LAUNCH_SUPER_LINDY = 14;
		public const int ABILITY_BUG_BOMB = 15;
		public const int ABILITY_GEM_EYE = 16;
		public const int ABILITY_SHIELD = 17;
		public const int CHIMP_GOO = 18;
		public const int NUM_PARTICLES = 19;

		// Defines for sounds
		public const int SOUND_YES = 0;
		public const int SOUND_NO = 1;
		public const int SOUND_SWIPE = 2;
		public const int SOUND_PURCHASE = 3;

		public const string m_bannerDivide = " *** ";

		// -------------------------------------------------------
		// The single instance of the Render Engine is stored in here
		public static Render.Engine RenderEngine()
		{
			return Render.Engine.GetEngine();
		}

		public static Ui.Engine UiEngine()
		{
			return Ui.Engine.GetEngine();
		}

		public static Particles.Engine2D ParticlesEngine()
		{
			return Particles.Engine2D.GetEngine();
		}

		/// <summary>
		/// Returns null when the page's ini is absent, so callers must check before use; the png is
		/// loaded under the same name.
		/// </summary>
		public static Render.TexturePage LoadTexturePage(string name)
		{
			if (!System.IO.File.Exists("/Application/Resources/" + name + ".ini")) {
				// if the INI doesn't exist, then exit
				return null;
			}
			// Create a texture page
			Render.TexturePage newPage = new Render.TexturePage();
			// Force a load
			newPage.Load(name, name, "png", 0);
			return newPage;
		}

		//! Rotates an array of vertices round origin by a certain amount
		//! Uses a 2d rotation matrix, R(angle) = [cosA, -sinA][sinA, cosA]
		public static void RotateVerts(Vector2[] aVertArray, int numVerts, Vector2 origin1, Vector2 origin2, float aRot)
		{
			for (int i = 0; i < numVerts; ++i)
			{
				aVertArray[i] += origin1;
				aVertArray[i] = aVertArray[i].Rotate(Utils.DegreesToRadians(aRot));
				aVertArray[i] -= origin2;
			}
		}


		// Load a font given the bare filename and extension
		public static Render.Font FontLoad(string aName)
		{
			// m_name1 and m_name2 are shared buffers, so the returned strings are used at once;
			// folder 0 is FOLDER_UI. Both paths need m_folders[0] to be filled first.
			string iniName = m_name1.Set(FOLDER_UI, aName, "ini");
			string pngName = m_name2.Set(FOLDER_UI, aName, "png");

			return Render.Font.Load(iniName, pngName);
		}

		// Load a font given the bare filename and extension
		public static Render.Font FontLoad(string aName, ref Render.TexturePage aPage)
		{
			string iniName = m_name1.Set(FOLDER_UI, aName, "ini");

			return Render.Font.Load(iniName, ref aPage);
		}

		public class FoldersName
		{
			string m_name;

			/// <summary>
			/// A null extension leaves the name bare; an empty one still adds a trailing dot.
			/// </summary>
			public string Set(int aFolder, string aName, string anExtension)
			{
				m_name = m_folders[aFolder] + "/" + aName;
				if (anExtension != null)
				{
					m_name = m_name + "." + anExtension;
				}
				return m_name;
			}
		};

		public static Game m_gameAppState = null;
		public static Frontend m_frontendAppState = null;
		public static BootUp m_bootAppState = null;
		public static LoadingScreen m_loadingAppState = null;
		public static Ui.Language m_langDatabase = new Ui.Language();

		// shared textures and fonts
		public static Render.Font m_plokFont = null;
		public static Render.Font m_systemFont = null;
		public static Render.TexturePage m_uiPage = null;
		public static Render.TexturePage m_uiPage2 = null;
		public static Render.TexturePage m_particlePage = null;
		public static Render.TexturePage m_crittersPage = null;
		public static Render.TexturePage m_fePage = null;

		//---------------------
		// Simulation Time Management Variables
		public static float m_timeStep = 0;					// Duration of Fixed Timestep
		public static float m_timeAccumulate = 0.0f;		// Total time accumilated since last logic tick
		public static int m_timeTicks = 0;					// Total Number of Simulation Ticks
		public static float m_gameTime = 0.0f;
		public static uint m_gameTicks = 0;					// Total number of updates since Launch

		// Monkey Defines
		public static float m_monkeySpriteSize = 0.64f;
		public static float m_monkeyCollisSize = 0.48f;

		// Vine Defines
		public static float m_vineStretchLimit = 2.0f;
		public static float m_vineStretchScale = 2.0f;
		public static float m_vineImpulseScale = 0.8f;

		public static bool m_scaledWithKeys = false;

		public static bool m_hideHudFlag = false;
		public static bool m_creditsMapFlag = false;		// quick hack to prevent score at end of game

		// file system paths
		public static String[] m_folders = new String[NUM_FOLDERS];
		public static FoldersName m_name1 = new FoldersName();		// general path access
		public static FoldersName m_name2 = new FoldersName();
		public static FoldersName m_name3 = new FoldersName();

		// game UI navigation and rendering management
		public static GameUi m_gameUi = null;
		public static float m_uiScale = 0.5f;

		//---------------------
		// Game Values
		public static float m_parallaxLimit = 1.0f;		// max distance from center of screen parallax can go
		public static float m_parallaxScale = 0.001f;	// how much to scale it by

		//---------------------
		// Game Object management
		public static GameObjManager m_gameObjManager = null;
		public static float m_compassRadius = 50.0f;
		public static float m_compassOuter = 65.0f;
		public static float m_compassInner = 40.0f;
		public static float m_compassSpacing = 20.0f;
		public static float m_compassLength = 120.0f;
		public static float m_compassFadeScale = 1.6f;	// as percentage of R_outer
		public static float m_compassFadeUpSpeed = 3.0f;
		public static float m_compassFadeDownSpeed = 1.0f;

		// Rebound 'jump launch'
		public static bool m_reboundAdd = false;
		public static float m_reboundScale = 25.0f;		// scale Y to give correct pull back?
		public static float m_reboundMax = 400.0f;		// max gap while launching

		// Plungers
		public static float m_plungerLoadDistance = 12.5f;
		public static float m_plungerMonkeyOffset = 50.0f;
		public static float m_plungerLoadTime = 0.15f;
		public static float m_plungerPrimeTime = 0.1f;
		public static float m_plungerFireTime = 0.075f;
		public static float m_plungerWobbleTime = 0.25f;
		public static float m_spikePower = 25.0f;

		// Flowers
		public static float m_flowerOpenDistance = 200.0f;
		public static float m_flowerGreenFingersScale = 2.5f;

		//---------------------
		// Animation settings
		public static float m_animTickStep = 1.0f;
		public static float m_animTickFps = 25;

		//---------------------
		// Critter settings
		public static float m_critterTickFps = 20;

		// Monkey Physics
		public static float m_monkeyTickFps = 20;

		//---------------------
		// Player Limits
		public static float m_monkeyLimitLeft = 30.0f;
		public static float m_monkeyLimitRight = 290.0f;
		public static float m_monkeyLimitTop = 235.0f;
		public static float m_monkeyLimitBottom = 400.0f;

		//---------------------
		// For Timed Release
		public static float m_monkeyReleaseLow = 0.2f;
		public static float m_monkeyReleaseMid = 0.6f;

		// Cloud Challenge - 1 out of X chance of dropping basic chance
		public static float m_bananaChallengeRate = 100;

		//---------------------
		// debug options: screen info, world movement, unlock prompt & locked swipe
		public static bool m_debugScreenInfo = false;
		public static bool m_debugScreenWorld = false;
		public static bool m_debugScreenUnlock = false;
		public static bool m_debugScreenLocked = false;

		public static float m_debugScrollSpeed = 1.0f;
		public static float m_debugScrollShiftScale = 5.0f;

		public static int m_gameState = GAMESTATE_UNKNOWN;

		public static float m_pauseButtonXlimit = 0.0f;
		public static float m_pauseButtonXlimitMenu = 0.0f;

		public static Vector3 gZeroVec3f = new Vector3(0.0f, 0.0f, 0.0f);
		/// <summary>
		/// Order must match the particle ids above; two ids share "pickup_large" by design.
		/// </summary>
		public static string[] m_particlesNames = new string[]
		{
			 "zeds" // ZEDS
			,"pickup_large" // GEM_APPEAR
			,"UI_button_press" // UI_BUTTON_PRESS
			,"banana_magnet" // BANANA_MAGNET
			,"pickup_large" // BIRD_COLLIDE uses because it pops a baby off in a burst
			,"ghost_mist" // GHOST_MIST
			,"banana_snack_pickup" // BANANA_SMALL
			,"banana_pickup" // BANANA_LARGE
			,"banana_bunch_pickup" // BANANA_BUNCH
			,"banana_drop" // BANANA_DROP
			,"banana_fail" // BANANA_FAIL
			,"launch" // LAUNCH_STANDARD
			,"launch_flowers" // LAUNCH_GREEN_FINGERS
			,"launch_boy" // LAUNCH_SUPER_CHUCK
			,"launch_girl" // LAUNCH_SUPER_LINDY
			,"bug_bomb"  //ABILITY_BUG_BOMB
			,"gem_eye" // ABILITY_GEM_EYE
			,"shield_collide" // ABILITY_SHIELD
			,"chimp_goo"  // CHIMP_GOO
		};

		/// <summary>
		/// Filled elsewhere, one slot per particle id.
		/// </summary>
		public static string[] m_particlesHash = new string[NUM_PARTICLES];
	}
}
