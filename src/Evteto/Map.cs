/*
 * Holds the state of the one active level: the view matrix shared by every sprite parented to the
 * map, up to four background layers, a static table of texture pages, pickup and enemy counters,
 * and the end-zone boxes. Load reads the map ini, sets audio and fog, queues tier loads and then
 * builds tiers and backgrounds, and sets the starting view offset. Each frame, Update eases the
 * zoom back toward 1, recomputes the view position and the inverse matrix, and flags the sprite
 * parent when a transform call has changed it. Destroy disposes only the four tracked special
 * objects, so the static page table survives it.
 */
using System;
using System.Collections.Generic;
using Vector2 = Sce.PlayStation.Core.Vector2;
using Vector4 = Sce.PlayStation.Core.Vector4;

namespace Evteto
{
	public class Map
	{
		public const int MAX_PAGES = 10;

		public const int MAX_BGS = 4;

		public const int TRACK_VILLAGE_CHIMPS = 0;

		public const int TRACK_NORMAL_CHIMPS = 1;

		public const int TRACK_HIVES = 2;

		public const int TRACK_BEETLES = 3;

		public const int TRACK_CATERPILLAR = 4;

		public const int TRACK_CATERPILLAR_SPIKY = 5;

		public const int TRACK_FROGS = 6;

		public const int TRACK_SPIDERS = 7;

		public const int TRACK_BIRDS = 8;

		/// <summary>
		/// Length of the per-type tracking arrays, so every TRACK_ constant above must stay below
		/// it.
		/// </summary>
		public const int NUM_OBJTYPES = 9;

		public const float GROUP_WIDTH = 320f;

		public const float GROUP_HEIGHT = 480f;

		/// <summary>
		/// Load uses ART_SCALE / MAP_SCALE (100 / 50 = 2) to turn the 480-unit screen height into
		/// map units, and MAP_SCALE alone to turn tier entry positions into offsets.
		/// </summary>
		public static float MAP_SCALE = 50f;

		public static float ART_SCALE = 100f;

		private int m_numBackgrounds;

		private Background[] m_backgrounds = new Background[MAX_BGS];

		private uint m_fogColour;

		private Render.Parent m_spriteParent = new Render.Parent();

		private Mat44 m_inverted;

		private bool m_updated;

		/// <summary>
		/// View position worked out again on every Update from the matrix with zoom removed; Move
		/// also shifts it by hand in the meantime.
		/// </summary>
		private Sce.PlayStation.Core.Vector2 m_pos;

		private bool m_hasEndBox;

		private Sce.PlayStation.Core.Vector2 m_endBoxPos;

		private Sce.PlayStation.Core.Vector2 m_endBoxRadius;

		private bool m_isVillage;

		private bool m_hasVillage;

		/// <summary>
		/// Smallest-Y hammoc seen while a village tier was loading; it starts at float.MaxValue so
		/// the first village hammoc always replaces it.
		/// </summary>
		private Sce.PlayStation.Core.Vector2 m_topHammoc;

		private bool m_hasStartPos;

		private Sce.PlayStation.Core.Vector2 m_startPos;

		private bool m_hasEndArea;

		private Box2f m_endAreaBox;

		private static string[] s_pageName = new string[MAX_PAGES];

		private static Render.TexturePage[] s_pages = new Render.TexturePage[MAX_PAGES];

		/// <summary>
		/// Indexed by the TRACK_ constants; TrackNewInstance raises the totals and TrackRemoved
		/// raises m_objCurrent, so m_objCurrent counts removals.
		/// </summary>
		private int[] m_objTotal = new int[NUM_OBJTYPES];

		private int[] m_objCurrent = new int[NUM_OBJTYPES];

		private int m_totalHammocs;

		private int m_bananasTotal;

		private int m_bananasDropped;

		private int m_bananasCollected;

		private int m_bananasCurrent;

		private int m_totalGems;

		/// <summary>
		/// Starts as this level's saved classic gems in classic mode, so it counts earlier runs;
		/// m_gemCollectedMask holds only this run's gems.
		/// </summary>
		private uint m_gemMask;

		private uint m_gemCollectedMask;

		private bool m_wasPerfect;

		private bool m_isPerfect;

		private int m_totalSplines;

		private int m_collectedSplines;

		private int m_totalFlowers;

		private int m_collectedFlowers;

		/// <summary>
		/// One entry per spline name; the number of keys is m_totalSplines.
		/// </summary>
		private Dictionary<string, MapSpline> m_pickupSpline;

		/// <summary>
		/// Set by Load, before each entry is built, to that entry's index as eight hex digits
		/// (index 10 gives "0000000a").
		/// </summary>
		private string m_pickupUid = "";

		private GameObj m_perfectObj;

		private GameObj m_totemObj;

		private GameObj m_totemGoldObj;

		private GameObj m_cameraObj;

		private static Map s_instance;

		private static int s_numPages;

		public Render.Parent GetParent()
		{
			return m_spriteParent;
		}

		public Mat44 GetMatrix()
		{
			return m_spriteParent.m_matrix;
		}

		/// <summary>
		/// Unlike the transform methods below, this marks the parent updated at once instead of
		/// waiting for Update.
		/// </summary>
		public void SetMatrix(Mat44 aMatrix)
		{
			m_spriteParent.m_matrix = aMatrix;
			m_spriteParent.SetUpdated();
		}

		public Mat44 GetInvertedMatrix()
		{
			return m_inverted;
		}

		public uint GetFogColour()
		{
			return m_fogColour;
		}

		public Vector2 GetPos()
		{
			return m_pos;
		}

		public void AddBanana()
		{
			m_bananasTotal++;
		}

		public void CollectBanana()
		{
			m_bananasCollected++;
			m_bananasCurrent++;
		}

		/// <summary>
		/// Every drop adds to the dropped count, but the count held now is clamped at zero: holding
		/// 3 and dropping 5 leaves 0 held and 5 dropped.
		/// </summary>
		public void DropBananas(int aNumNanas)
		{
			m_bananasDropped += aNumNanas;
			m_bananasCurrent = Math.Max(0, m_bananasCurrent - aNumNanas);
		}

		public int GetBananaTotal()
		{
			return m_bananasTotal;
		}

		/// <summary>
		/// Integer division truncates, so 7 of 9 gives 77; a map with no bananas counts as 100 so
		/// that IsPerfect is not blocked.
		/// </summary>
		public int GetBananaPercentage(int aCount)
		{
			if (m_bananasTotal == 0)
			{
				return 100;
			}
			return aCount * 100 / m_bananasTotal;
		}

		public int GetBananaCurrent()
		{
			return m_bananasCurrent;
		}

		public int GetBananaDropped()
		{
			return m_bananasDropped;
		}

		public int GetBananaCollected()
		{
			return m_bananasCollected;
		}

		public void AddGem()
		{
			m_totalGems++;
		}

		public int GetGemTotal()
		{
			return m_totalGems;
		}

		public uint GetGemMask()
		{
			return m_gemMask;
		}

		public void AddFlower()
		{
			m_totalFlowers++;
		}

		public void CollectFlower()
		{
			m_collectedFlowers++;
		}

		public int GetFlowerTotal()
		{
			return m_totalFlowers;
		}

		public int GetFlowerPercentage(int aCount)
		{
			if (GetFlowerTotal() == 0)
			{
				return 100;
			}
			return aCount * 100 / GetFlowerTotal();
		}

		public int GetFlowerCollected()
		{
			return m_collectedFlowers;
		}

		public void CollectSpline()
		{
			m_collectedSplines++;
		}

		public int GetSplineTotal()
		{
			return m_totalSplines;
		}

		public int GetSplinePercentage(int aCount)
		{
			if (GetSplineTotal() == 0)
			{
				return 100;
			}
			return aCount * 100 / GetSplineTotal();
		}

		public int GetSplineCollected()
		{
			return m_collectedSplines;
		}

		public int GetHammocTotal()
		{
			return m_totalHammocs;
		}

		public bool HasStartPos()
		{
			return m_hasStartPos;
		}

		public Vector2 GetStartPos()
		{
			return m_startPos;
		}

		/// <summary>
		/// aObjType must be one of the TRACK_ constants; anything outside 0..8 throws on the array
		/// index.
		/// </summary>
		public void TrackNewInstance(int aObjType)
		{
			m_objTotal[aObjType]++;
		}

		public void TrackRemoved(int aObjType)
		{
			m_objCurrent[aObjType]++;
		}

		public int TrackCurrent(int aObjType)
		{
			return m_objCurrent[aObjType];
		}

		public int TrackTotal(int aObjType)
		{
			return m_objTotal[aObjType];
		}

		public bool IsVillage()
		{
			return m_isVillage;
		}

		public Vector2 GetVillagePos()
		{
			return m_topHammoc;
		}

		public void SetPerfect(ref GameObj anObj)
		{
			m_perfectObj = anObj;
		}

		public GameObj GetPerfect()
		{
			return m_perfectObj;
		}

		public void SetTotem(ref GameObj anObj)
		{
			m_totemObj = anObj;
		}

		public GameObj GetTotem()
		{
			return m_totemObj;
		}

		public void SetTotemGold(ref GameObj anObj)
		{
			m_totemGoldObj = anObj;
		}

		public GameObj GetTotemGold()
		{
			return m_totemGoldObj;
		}

		public void SetCamera(ref GameObj anObj)
		{
			m_cameraObj = anObj;
		}

		public GameObj GetCamera()
		{
			return m_cameraObj;
		}

		/// <summary>
		/// Creates the map the first time it is called. The constructor reads Globals play and save
		/// data, so mode, world and level must be set before this first call.
		/// </summary>
		public static Map Instance()
		{
			if (s_instance == null)
			{
				s_instance = new Map();
			}
			return s_instance;
		}

		/// <summary>
		/// Unlike Instance, this never creates a map and returns null when none exists.
		/// </summary>
		public static Map Fetch()
		{
			return s_instance;
		}

		/// <summary>
		/// Must be called only while a map exists, since s_instance is dereferenced before it is
		/// cleared.
		/// </summary>
		public static void Destroy()
		{
			s_instance.Dispose();
			s_instance = null;
		}

		private Map()
		{
			m_numBackgrounds = 0;
			m_pickupSpline = new Dictionary<string, MapSpline>();
			// Starting view offset for the sprite parent; Load does not overwrite this matrix, but
			// it sets m_pos separately.
			m_spriteParent.m_matrix.SetTranslate(-286f, 445f, 0f);
			m_spriteParent.SetParallax();
			m_totalHammocs = 0;
			m_bananasTotal = 0;
			m_bananasDropped = 0;
			m_bananasCollected = 0;
			m_bananasCurrent = 0;
			m_totalGems = 0;
			m_gemMask = 0u;
			m_gemCollectedMask = 0u;
			if (Globals.m_playData.m_mode == PlayData.MODE_CLASSIC)
			{
				m_gemMask = Globals.m_saveData.m_worlds[Globals.m_playData.m_world].m_levels[Globals.m_playData.m_level].m_classicGems;
			}
			m_totalSplines = 0;
			m_collectedSplines = 0;
			m_totalFlowers = 0;
			m_collectedFlowers = 0;
			m_updated = true;
			m_fogColour = Utils.MAKE_RGBA(255u, 255u, 255u, 255u);
			m_hasEndBox = false;
			m_hasEndArea = false;
			m_isVillage = m_hasVillage = false;
			m_topHammoc = new Vector2(0f, float.MaxValue);
			m_cameraObj = null;
			m_perfectObj = m_totemObj = m_totemGoldObj = null;
			m_hasStartPos = false;
		}

		public void Dispose()
		{
			if (m_perfectObj != null)
			{
				m_perfectObj.Destroy();
			}
			m_perfectObj = null;
			if (m_totemObj != null)
			{
				m_totemObj.Destroy();
			}
			m_totemObj = null;
			if (m_totemGoldObj != null)
			{
				m_totemGoldObj.Destroy();
			}
			m_totemGoldObj = null;
			if (m_cameraObj != null)
			{
				m_cameraObj.Destroy();
			}
			m_cameraObj = null;
		}

		/// <summary>
		/// The test runs per axis with strict bounds, growing the box's half-size by aRadius on
		/// each side. With centre (0,0), half-size (65,35) and radius 5, a point at x 69.9 is
		/// inside and one at x 70 is not.
		/// </summary>
		public bool IsInEndBox(Vector2 aPos, float aRadius)
		{
			if (m_hasEndBox)
			{
				Vector2 a = m_endBoxPos - aPos;
				float distX = Math.Abs(a.X);
				if (distX < m_endBoxRadius.X + aRadius)
				{
					float distY = Math.Abs(a.Y);
					if (distY < m_endBoxRadius.Y + aRadius)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The box is grown by aRadius on every side and tested half-open: the minimum edges count
		/// as inside and the maximum edges do not.
		/// </summary>
		public bool IsInEndArea(Vector2 aPos, float aRadius)
		{
			if (m_hasEndArea)
			{
				Vector2 a = new Vector2(aRadius, aRadius);
				Vector2 min = m_endAreaBox.m_min - a;
				Vector2 max = m_endAreaBox.m_max + a;
				if (aPos.X >= min.X && aPos.X < max.X && aPos.Y >= min.Y && aPos.Y < max.Y)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Stores the box as centre plus half-size: min (0,0) and max (130,70) give radius (65,35)
		/// and centre (65,35).
		/// </summary>
		public void SetEndBox(Vector2 aMin, Vector2 aMax)
		{
			m_hasEndBox = true;
			m_endBoxRadius = (aMax - aMin) * 0.5f;
			m_endBoxPos = aMin + m_endBoxRadius;
		}

		public void SetEndArea(Vector2 aMin, Vector2 aMax)
		{
			m_hasEndArea = true;
			m_endAreaBox.m_min = aMin;
			m_endAreaBox.m_max = aMax;
		}

		~Map()
		{
		}

		/// <summary>
		/// Loads the map named aMap. Instance is called here, so the counters are added to any map
		/// that already exists unless Destroy was called first. Loading renders are drawn between
		/// the slow steps to keep the loading screen moving.
		/// </summary>
		public static void Load(string aMap)
		{
			Globals.m_loadingAppState.DoLoadingRender();
			string fileName = Globals.m_name1.Set(Globals.FOLDER_MAPS, aMap, "ini");
			GameFiles.MapIniFile mapIniFile = new GameFiles.MapIniFile(fileName);
			mapIniFile.Process();
			LoadTimer.LogTime("ProcessIni done");
			Globals.m_loadingAppState.DoLoadingRender();
			Map map = Instance();
			map.m_fogColour = mapIniFile.GetFogColour();
			MapConfig mapConfig = new MapConfig();
			mapConfig.m_fogNearStrength = mapIniFile.GetNearFogPercent() * 0.01f;
			mapConfig.m_fogFarStrength = mapIniFile.GetFarFogPercent() * 0.01f;
			mapConfig.m_fogNearDistance = mapIniFile.GetNearFogDistance();
			mapConfig.m_fogFarDistance = mapIniFile.GetFarFogDistance();
			// Audio environments not named here leave the audio setup as it was.
			switch (mapIniFile.GetAudioEnv())
			{
			case "Jungle1":
			case "level_jungle":
			case "level_jungle_soft":
				Globals.m_gameAppState.AudioConfigure(AudioData.Backend.m_level_jungle);
				break;
			case "level_jungle2":
			case "level_jungle2_soft":
				Globals.m_gameAppState.AudioConfigure(AudioData.Backend.m_level_jungle2);
				break;
			case "level_storm":
			case "level_storm_soft":
				Globals.m_gameAppState.AudioConfigure(AudioData.Backend.m_level_storm);
				break;
			case "level_waterfall":
			case "level_waterfall_soft":
				Globals.m_gameAppState.AudioConfigure(AudioData.Backend.m_level_waterfall);
				break;
			case "level_village":
				Globals.m_gameAppState.AudioConfigure(AudioData.Backend.m_gameBgVillage);
				break;
			}
			LoadTimer.LogTime("AudioConfigure done");
			uint challengeMask = Globals.m_gameAppState.GetChallengeMask();
			// Challenge mode changes the ini's remix flags before any entry is read, so both loops
			// below see the changed entries.
			if (Globals.m_playData.m_mode == PlayData.MODE_CHALLENGE)
			{
				GameData.Challenge current = ChallengeMode.GetCurrent();
				mapIniFile.UpdateRemix(current.m_remixOff, current.m_remixOn);
			}
			// First pass only queues every tier file on the async loader, so the second pass can
			// build them in order while the loads overlap.
			for (int i = 0; i < mapIniFile.GetNumEntries(); i++)
			{
				GameFiles.MapIniFile.Entry entry = mapIniFile.GetEntry(i);
				if (entry != null && entry.m_filename != null)
				{
					string tierFileName = Globals.m_name1.Set(Globals.FOLDER_TIERS, entry.m_filename, "ini");
					AsyncLoader.QueueLoadTier(tierFileName, entry.m_flipTierX);
				}
			}
			LoadTimer.LogTime("Queued LoadTiers " + mapIniFile.GetNumEntries());
			for (int j = 0; j < mapIniFile.GetNumEntries(); j++)
			{
				GameFiles.MapIniFile.Entry entry = mapIniFile.GetEntry(j);
				if (entry != null)
				{
					Globals.m_loadingAppState.DoLoadingRender();
					string aName = Globals.m_name1.Set(Globals.FOLDER_TIERS, entry.m_filename, "ini");
					// Entry X and Z are scaled by MAP_SCALE, with Z flipped to screen Y: X 2 and Z
					// 3 give offsets 100 and -150.
					mapConfig.m_xOffset = entry.m_position.X * MAP_SCALE;
					mapConfig.m_yOffset = entry.m_position.Z * -MAP_SCALE;
					mapConfig.m_flipTierX = entry.m_flipTierX;
					map.m_pickupUid = j.ToString("x8");
					if (entry.m_type == GameFiles.MapIniFile.Type.TYPE_TIER)
					{
						// A tier is built only if its challenge mask shares a bit with the current
						// one. The mask is also passed in the upper 16 bits of the remix word,
						// since << binds tighter than |.
						if ((entry.m_challengeMask & challengeMask) != 0)
						{
							// Set before AddTier so that hammocs added while this tier loads see
							// whether it is a village.
							bool isVillageFlag = entry.m_filename.Contains("village");
							map.SetIsVillage(isVillageFlag);
							mapConfig.m_fogEnabled = true;
							mapConfig.m_colour = mapIniFile.GetObjectColour();
							map.AddTier(aName, ref mapConfig, entry.m_remixFlag | challengeMask << 16);
						}
					}
					else if (entry.m_type == GameFiles.MapIniFile.Type.TYPE_BACKGROUND)
					{
						mapConfig.m_fogEnabled = mapIniFile.ShouldBackgroundFog();
						mapConfig.m_colour = mapIniFile.GetBackgroundColour();
						map.AddBackground(aName, ref mapConfig, ref entry);
						LoadTimer.LogTime("AddBackground " + j);
					}
				}
			}
			// Clears the async loader's loaded files once every entry has been built.
			AsyncLoader.ClearLoadedFiles();
			Box2f bBox = Globals.m_gameObjManager.GetBBox();
			// Starts the view at the bottom of the object bounds: a height of 2000 gives 2000 -
			// 480 × 2 = 1040.
			map.m_pos = new Vector2(0f, bBox.m_max.Y - bBox.m_min.Y - 480f * (ART_SCALE / MAP_SCALE));
			Globals.m_loadingAppState.DoLoadingRender();
			Globals.m_saveData.m_achievements.LevelStart();
			LoadTimer.LogTime("LevelStart");
			GhostData.Open(aMap);
			LoadTimer.LogTime("GhostData Open");
			Globals.m_loadingAppState.DoLoadingRender();
			if (Globals.m_gameAppState.GetChallengeMode() != null)
			{
				GameObj gameObj = ChallengeMode.CreateMedalObj();
				if (gameObj != null)
				{
					Globals.m_gameObjManager.AddObj(gameObj);
				}
			}
		}

		/// <summary>
		/// The first time a name is seen, the spline total rises and a new record is made with one
		/// member; later calls only raise that record's member count. Null or empty names return
		/// null and are not counted.
		/// </summary>
		public MapSpline AddSpline(string aSpline)
		{
			if (!string.IsNullOrEmpty(aSpline))
			{
				if (m_pickupSpline.ContainsKey(aSpline))
				{
					MapSpline mapSpline = m_pickupSpline[aSpline];
					mapSpline.m_total++;
					return mapSpline;
				}
				m_totalSplines++;
				m_pickupSpline.Add(aSpline, new MapSpline());
				m_pickupSpline[aSpline].m_total = 1;
				return m_pickupSpline[aSpline];
			}
			return null;
		}

		/// <summary>
		/// The table is static and holds at most MAX_PAGES pages; later pages are dropped without
		/// notice. The slot counts only if the texture loaded, so after a failed load the next call
		/// overwrites its name.
		/// </summary>
		public static void AddPage(uint anId, string aName, string aFilename)
		{
			if (s_numPages < MAX_PAGES)
			{
				s_pageName[s_numPages] = aName;
				s_pages[s_numPages] = Globals.LoadTexturePage(aFilename);
				if (s_pages[s_numPages] != null)
				{
					string meshFilename = aFilename + ".mesh.ini";
					Meshes.AddPage(anId, s_pages[s_numPages], meshFilename);
					s_numPages++;
				}
			}
		}

		/// <summary>
		/// Unlike the file overload, this one does not check the page for null before counting it.
		/// </summary>
		public static void AddPage(uint anId, string aName, ref Render.TexturePage aPreLoadedPage)
		{
			if (s_numPages < MAX_PAGES)
			{
				s_pageName[s_numPages] = aName;
				s_pages[s_numPages] = aPreLoadedPage;
				Meshes.AddPage(anId, s_pages[s_numPages]);
				s_numPages++;
			}
		}

		public void AddTier(string aName, ref MapConfig aConfig, uint aRemix)
		{
			Tier.Load(aName, aConfig, aRemix);
		}

		public void AddBackground(string aName, ref MapConfig aConfig, ref GameFiles.MapIniFile.Entry aMapEntry)
		{
			if (m_numBackgrounds < MAX_BGS)
			{
				m_backgrounds[m_numBackgrounds] = Background.Load(aName, ref aConfig, ref aMapEntry);
				m_numBackgrounds++;
			}
		}

		/// <summary>
		/// Several pages may share a name, and each is searched in order until one holds the frame.
		/// </summary>
		public static Render.TexturePage.Frame FindFrame(string aName, string aFrameName)
		{
			for (int i = 0; i < s_numPages; i++)
			{
				if (s_pageName[i] == aName)
				{
					Render.TexturePage.Frame frame = s_pages[i].FindFrame(aFrameName);
					if (frame != null)
					{
						return frame;
					}
				}
			}
			return null;
		}

		public static Render.TexturePage FindPage(string aName)
		{
			for (int i = 0; i < s_numPages; i++)
			{
				if (s_pageName[i] == aName)
				{
					return s_pages[i];
				}
			}
			return null;
		}

		public void SetPos(float aX, float aY)
		{
			m_spriteParent.m_matrix.SetPos(new Vector4(aX, aY, 0f, 1f));
			m_updated = true;
		}

		public void SetPos(Vector4 aPos)
		{
			m_spriteParent.m_matrix.SetPos(aPos);
			m_updated = true;
		}

		/// <summary>
		/// Moves along the matrix's own right and up axes, so a rotated view moves along the
		/// rotated directions; m_pos moves the other way at once until Update recalculates it.
		/// </summary>
		public void Move(float aX, float aY)
		{
			Vector4 a = m_spriteParent.m_matrix.GetRight() * aX;
			Vector4 b = m_spriteParent.m_matrix.GetUp() * aY;
			Vector4 v = Extensions.Clone(m_spriteParent.m_matrix.GetPos());
			v += a;
			v += b;
			m_spriteParent.m_matrix.SetPos(v);
			m_pos.X -= aX;
			m_pos.Y -= aY;
			m_updated = true;
		}

		/// <summary>
		/// Rotates about the screen centre. The translation row is chosen so that the point
		/// (halfWidth, halfHeight) maps to itself: at 90 degrees x = halfWidth + halfHeight and y =
		/// halfHeight - halfWidth.
		/// </summary>
		public void Rotate(float anAngle)
		{
			float radians = Utils.DegreesToRadians(anAngle);
			float sin = (float)Math.Sin(radians);
			float cos = (float)Math.Cos(radians);
			float halfWidth = StartConfig.s_render.m_width * 0.5f;
			float halfHeight = StartConfig.s_render.m_height * 0.5f;
			float x = halfWidth - cos * halfWidth - -sin * halfHeight;
			float y = halfHeight - sin * halfWidth - cos * halfHeight;
			Mat44 m = new Mat44(cos, sin, 0f, 0f, -sin, cos, 0f, 0f, 0f, 0f, 1f, 0f, x, y, 0f, 1f);
			m_spriteParent.m_matrix.MultiplyEquals(m);
			m_updated = true;
		}

		/// <summary>
		/// Zooms about the screen centre: with a half-width of 480, a factor of 1.01 gives an x
		/// offset of 480 - 484.8 = -4.8, so the centre stays put. The Z term is scaled too, which
		/// is what GetScale reads.
		/// </summary>
		public void Scale(float aDiff)
		{
			float halfWidth = StartConfig.s_render.m_width * 0.5f;
			float halfHeight = StartConfig.s_render.m_height * 0.5f;
			Mat44 m = new Mat44(new Vector4(aDiff, 0f, 0f, 0f), new Vector4(0f, aDiff, 0f, 0f), new Vector4(0f, 0f, aDiff, 0f), new Vector4(halfWidth - halfWidth * aDiff, halfHeight - halfHeight * aDiff, 0f, 1f));
			m_spriteParent.m_matrix.MultiplyEquals(m);
			m_updated = true;
		}

		/// <summary>
		/// Same as Scale but about the given screen point instead of the centre.
		/// </summary>
		public void ScaleAround(float aDiff, float aX, float aY)
		{
			Mat44 m = new Mat44(new Vector4(aDiff, 0f, 0f, 0f), new Vector4(0f, aDiff, 0f, 0f), new Vector4(0f, 0f, aDiff, 0f), new Vector4(aX - aX * aDiff, aY - aY * aDiff, 0f, 1f));
			m_spriteParent.m_matrix.MultiplyEquals(m);
			m_updated = true;
		}

		public void Update()
		{
			for (int i = 0; i < m_numBackgrounds; i++)
			{
				m_backgrounds[i].Update();
			}
			// Auto-zoom is skipped while the monkey is aiming, after key zooming, or while
			// returning. Otherwise each time tick moves the zoom 1% toward 1, and snaps it to
			// exactly 1 once it is within 0.01.
			if (MonkeyObj.Instance() != null && MonkeyObj.Instance().GetState() != MonkeyObj.State.STATE_AIMING && !Globals.m_scaledWithKeys && !Globals.m_gameAppState.IsReturning())
			{
				for (int j = 0; j < Globals.m_timeTicks; j++)
				{
					float scaleDiff = 1f - GetScale();
					if (scaleDiff != 0f)
					{
						if (scaleDiff > -0.01f && scaleDiff < 0.01f)
						{
							ResetScale();
						}
						else
						{
							Scale(scaleDiff > 0f ? 1.01f : 0.99f);
						}
					}
				}
			}
			// Removes the current zoom about the screen centre, so that m_pos depends only on the
			// view translation and not on zoom; it is measured from the bottom edge of the object
			// bounds.
			float halfWidth = StartConfig.s_render.m_width * 0.5f;
			float halfHeight = StartConfig.s_render.m_height * 0.5f;
			float scale = GetScale();
			float invScale = 1f / scale;
			Mat44 m = new Mat44(new Vector4(invScale, 0f, 0f, 0f), new Vector4(0f, invScale, 0f, 0f), new Vector4(0f, 0f, invScale, 0f), new Vector4(halfWidth - halfWidth * invScale, halfHeight - halfHeight * invScale, 0f, 1f));
			Mat44 mat = Mat44.Multiply(m_spriteParent.m_matrix, m);
			Box2f bBox = Globals.m_gameObjManager.GetBBox();
			m_pos = new Vector2(-mat.r30(), -mat.r31() - bBox.m_min.Y);
			if (m_updated)
			{
				m_updated = false;
				m_spriteParent.SetUpdated();
			}
			// The inverse is rebuilt every frame after all transform changes, so screen-to-map
			// conversions use this frame's view.
			m_inverted = m_spriteParent.m_matrix;
			m_inverted = m_inverted.Invert();
			if (Globals.m_gameAppState.HasCompletedChallenge())
			{
				// Fires once: after a completed challenge, the perfect object is enabled at the
				// top-centre of the screen, mapped into map space with the new inverse.
				GameObj perfect = GetPerfect();
				if (perfect != null && !perfect.IsEnabled() && perfect.GetAnim() != null)
				{
					perfect.PromoteToGlobal();
					perfect.Enable();
					Vector2 startPos = new Vector2(StartConfig.s_render.m_width * 0.5f, 0f);
					startPos = Extensions.Vector2Transform(startPos, m_inverted);
					perfect.SetStartPos(startPos);
				}
			}
		}

		/// <summary>
		/// Assumes uniform zoom, since Scale, ScaleAround and Update write the same factor on all
		/// three axes.
		/// </summary>
		public float GetScale()
		{
			return m_spriteParent.m_matrix.GetRow2().Z;
		}

		/// <summary>
		/// Takes the angle from the matrix's second row with the zoom divided out, in the range 0
		/// to 360: one Rotate(30) from identity gives row (-0.5, 0.866), atan2 gives -30, and the
		/// result is 30. A negative zoom returns 0.
		/// </summary>
		public float GetRot()
		{
			float scale = m_spriteParent.m_matrix.GetRow2().Z;
			float rot = 0f;
			if (scale >= 0f)
			{
				Vector4 row = m_spriteParent.m_matrix.GetRow1();
				row /= scale;
				rot = Utils.RadiansToDegrees((float)Math.Atan2(row.X, row.Y));
				rot = rot < 0f ? -rot : 360f - rot;
			}
			return rot;
		}

		/// <summary>
		/// After rotating back, rows 0 and 1 are rewritten as pure zoom to clear any leftover
		/// rounding in the rotation terms.
		/// </summary>
		public void ResetRot()
		{
			float rot = GetRot();
			if (rot > 0f && rot < 360f)
			{
				Rotate(-rot);
			}
			float scale = GetScale();
			m_spriteParent.m_matrix.SetRow0(new Vector4(scale, 0f, 0f, 0f));
			m_spriteParent.m_matrix.SetRow1(new Vector4(0f, scale, 0f, 0f));
		}

		/// <summary>
		/// Divides the zoom back out about the screen centre and then forces the Z scale to exactly
		/// 1. GetScale must not be zero here.
		/// </summary>
		public void ResetScale()
		{
			float invScale = 1f / GetScale();
			if (invScale != 1f)
			{
				Scale(invScale);
			}
			m_spriteParent.m_matrix.SetRow2(new Vector4(0f, 0f, 1f, 0f));
		}

		/// <summary>
		/// Zoom is reset before rotation, so GetRot divides by a zoom of 1.
		/// </summary>
		public void ResetRotAndScale()
		{
			ResetScale();
			ResetRot();
		}

		public void AddToScene(ref Render.Scene aScene)
		{
			for (int i = 0; i < m_numBackgrounds; i++)
			{
				m_backgrounds[i].AddToScene(ref aScene);
			}
		}

		public void SetIsVillage(bool isVillageFlag)
		{
			m_isVillage = isVillageFlag;
			if (isVillageFlag)
			{
				m_hasVillage = true;
			}
		}

		/// <summary>
		/// Every hammoc is counted, but the village top position is updated only while the last
		/// SetIsVillage call was true.
		/// </summary>
		public void AddHammoc(Vector2 aPos)
		{
			m_totalHammocs++;
			if (m_isVillage && aPos.Y < m_topHammoc.Y)
			{
				m_topHammoc = aPos;
			}
		}

		public void SetStartPos(Vector2 aPos)
		{
			m_hasStartPos = true;
			m_startPos = aPos;
		}

		/// <summary>
		/// Places the end box and end area at fixed offsets around the top village hammoc. With
		/// that hammoc at (0,0), the box runs from (-69.5,-81) to (60.5,-11), a centre of
		/// (-4.5,-46). Nothing happens if no village tier was loaded.
		/// </summary>
		public void DefaultVillage()
		{
			if (m_hasVillage)
			{
				SetEndBox(new Vector2(-69.5f + m_topHammoc.X, -81f + m_topHammoc.Y), new Vector2(60.5f + m_topHammoc.X, -11f + m_topHammoc.Y));
				SetEndArea(new Vector2(-129.5f + m_topHammoc.X, -161f + m_topHammoc.Y), new Vector2(150.5f + m_topHammoc.X, 189f + m_topHammoc.Y));
			}
		}

		public void CollectGem(int anIndex)
		{
			// anIndex is a bit position; only the low eight bits reach the byte-wide play flags
			// and gem counts.
			uint gemBit = 1u << anIndex;
			m_gemMask |= gemBit;
			m_gemCollectedMask |= gemBit;
			Globals.m_playData.m_gemFlags |= (byte)gemBit;
			if (Globals.m_playData.m_mode == PlayData.MODE_CLASSIC)
			{
				Globals.m_saveData.UpdateClassicGems(Globals.m_gameData, Globals.m_playData);
			}
		}

		public int GetGemCurrent()
		{
			return (int)SaveData.GemFlagsToCount((byte)m_gemMask);
		}

		public int GetGemCollected()
		{
			return (int)SaveData.GemFlagsToCount((byte)m_gemCollectedMask);
		}

		/// <summary>
		/// Needs every gem collected in this run, and banana and spline percentages above 99.
		/// Integer percentages make that exactly 100, so every banana must still be held, not just
		/// collected.
		/// </summary>
		public bool IsPerfect()
		{
			if (SaveData.GemFlagsToCount((byte)m_gemCollectedMask) == SaveData.NUM_GEMS_PER_LEVEL && GetBananaPercentage(GetBananaCurrent()) > 99 && GetSplinePercentage(GetSplineCollected()) > 99)
			{
				return true;
			}
			return false;
		}

		public void BackgroundEnable(bool aSetting)
		{
			for (int i = 0; i < m_numBackgrounds; i++)
			{
				m_backgrounds[i].Enable(aSetting);
			}
		}

		/// <summary>
		/// The camera object must be a CameraObj with an anim, or the cast or the Broadcast call
		/// throws.
		/// </summary>
		public static void StartDrift()
		{
			if (Fetch() != null && Fetch().GetCamera() != null)
			{
				CameraObj cameraObj = (CameraObj)Fetch().GetCamera();
				GameObj broadcastObj = cameraObj;
				cameraObj.GetAnim().Broadcast(ref broadcastObj, "drift");
			}
		}

		public static void StopDrift()
		{
			if (Fetch() != null && Fetch().GetCamera() != null)
			{
				CameraObj cameraObj = (CameraObj)Fetch().GetCamera();
				cameraObj.GetAnim().StopAnims();
			}
		}
	}
}
