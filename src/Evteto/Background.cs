using Sce.PlayStation.Core;
using Render;

namespace Evteto
{
	/// <summary>
	/// Two copies of one image laid side by side, alternating flipped and unflipped, scrolled at a
	/// rate that maps the level's bounds onto the image's width and height.
	/// </summary>
	public class Background
	{
		public const int MAX_SPRITES = 4;	// It would be 3 but currently if you offset the scroll any more you get empty space.
		public const float FE_SCROLL_SPEED = -15.0f;
		
		const uint X_FLIP_FLAG = 1u;
		const uint VISIBLE_FLAG = 4u;
		const uint FOGAWARE_FLAG = 16u;
		const uint TRANSLUCENT_FLAG = 32u;
		const uint YDEPTH_FLAG = 64u;
		
		MeshSprite[]	m_bgs = new MeshSprite[2];
		GameObjSpriteAnim m_animAnim = new GameObjSpriteAnim();
		Vector2			m_imageSize;
		Vector2			m_scrollScale;
		Vector2			m_screenSize;
		MeshSprite		m_animSprite;
		Box2f			m_bbox;
		bool			m_hasBbox;
		bool			m_isFirstUpdate;
		bool			m_isFrontend;
		float			m_frontendPos;

		public Background()
		{
			m_hasBbox = false;
			m_isFirstUpdate = true;
			m_isFrontend = false;
			m_frontendPos = 0.0f;
		}
		
		public bool	HasBBox()
		{
			return m_hasBbox;
		}
		
		public Box2f GetBBox()
		{
			return m_bbox;
		}
		
		/// <summary>
		///  Dynamically generates a background from the given details
		///  
		///  @param	aFilename	An ini file, defining the above.
		///  @param	aConfig		
		///  @param	aMapEntry
		///  @return	A fully initialised background object, ready for scene-graph insertion.
		/// </summary>
		public static Background Load(string aFilename, ref MapConfig aConfig, ref GameFiles.MapIniFile.Entry aMapEntry)
		{
			// Exactly one entry is expected in the tier file; any other count returns null, so
			// callers must handle a missing background.
			GameFiles.TierIniFile iniFile = new GameFiles.TierIniFile(aFilename, 0);
			iniFile.Process();
			
			LoadTimer.LogTime("BackgroundProcessIni: "+aFilename);

			if (iniFile.GetNumEntries() != 1)
			{
				return null;
			}
			
			Background background = new Background();
			GameFiles.TierIniFile.Entry ini = iniFile.GetEntry(0);
			
			EnvObject env = EnvObject.Find(ini.m_source);
			
			for (int i = 0; i < 2; i++)
			{
				MeshSprite bg = env.CreateSprite(ini, aConfig);
				bg.SetNullParent(1.0f);
				bg.SetLocalTrans(Vector2.Zero);
				bg.SetZ(aConfig.GetFogBlend(aConfig.m_fogFarDistance));
				if (bg.z() != 0.0f)
				{
					// this should always be true
					bg.SetFlags(FOGAWARE_FLAG);
					bg.ClearFlags(TRANSLUCENT_FLAG);
				}
				bg.SetDepth(0.0f);
				bg.ClearFlags(YDEPTH_FLAG);
				
				// The second sprite is mirrored so the seam between the two tiles lines up.
				if ((i & 1) != 0)
					bg.SetFlags(X_FLIP_FLAG);
				
				background.m_bgs[i] = bg;
			}

			LoadTimer.LogTime("BackgroundCreatedSprites");
			
			TexturePage page = Map.FindPage(env.GetTextureFolder());
			background.m_animAnim.SetTexturePage( ref page);
			background.m_animAnim.Play( ref env, "constant");

			if (aMapEntry.m_hasRect)
			{
				background.SetBBox(ref aMapEntry, ref aConfig);
			}
			
			// Image size comes from the map entry rather than the texture; FirstUpdate scales each
			// sprite to this size.
			background.m_imageSize = new Vector2(aMapEntry.m_size.X, aMapEntry.m_size.Y) * Map.MAP_SCALE;
			
			LoadTimer.LogTime("BackgroundDone");
			
			return background;
		}
		
		// Manual entry of a background box
		public void	SetBBox(ref GameFiles.MapIniFile.Entry aMapEntry, ref MapConfig aConfig)
		{
			m_hasBbox = true;
			m_bbox.m_min = aMapEntry.m_rectPos;
			m_bbox.m_max = m_bbox.m_min + aMapEntry.m_rectSize;
			
			// Compensate for x-flipping of the background image.
			if (aConfig.m_flipTierX)
			{
				m_bbox.m_min.X *= -1;
				m_bbox.m_max.X *= -1;
				
				float tmp = m_bbox.m_min.X;
				m_bbox.m_min.X = m_bbox.m_max.X;
				m_bbox.m_max.X = tmp;
			}

			//Scale from world to pixels
			m_bbox.m_min *= Map.MAP_SCALE;
			m_bbox.m_max *= Map.MAP_SCALE;
			
			//Add the map position to the BBox
			Vector2 pos = new Vector2(aConfig.m_xOffset, aConfig.m_yOffset);
			m_bbox.m_min += pos;
			m_bbox.m_max += pos;			
		}
		
		public void	Enable(bool aSetting)
		{
			if (aSetting)
			{
				m_bgs[0].SetFlags(VISIBLE_FLAG);
				m_bgs[1].SetFlags(VISIBLE_FLAG);
			}
			else
			{
				m_bgs[0].ClearFlags(VISIBLE_FLAG);
				m_bgs[1].ClearFlags(VISIBLE_FLAG);
			}
		}
		
		// ------------------- Update ----------------------
		public void	Update()
		{
			// The bounding box and scroll scale wait for the first update because the fallback box
			// comes from the game object manager, which may not be ready at load time.
			if (m_isFirstUpdate)
			{
				m_isFirstUpdate = false;
				FirstUpdate();
			}

			// Update the animation
			if ((m_animAnim.IsPlaying()) && (m_animAnim.Update(ref m_animSprite, Globals.m_timeStep)))
			{
				TexturePage.Frame curFrame = m_animAnim.GetCurrentFrame();
				if (curFrame != null)
				{
					m_bgs[0].SetAnimFrame(curFrame);
					m_bgs[1].SetAnimFrame(curFrame);
				}
			}
			
			// Scrolling from current camera position
			float screenWidth = StartConfig.s_render.m_width;
			float screenHeight = StartConfig.s_render.m_height;
			float halfCamWidth =  screenWidth * 0.5f;
			float halfCamHeight = screenHeight * 0.5f;
			Vector2 campos = new Vector2(halfCamWidth, halfCamHeight);
			// Maps the screen centre through the inverted map matrix, then subtracts half the
			// screen to get the camera's top-left in map pixels.
			campos = campos.Vector2Transform(Map.Instance().GetInvertedMatrix());
			campos -= new Vector2(halfCamWidth, halfCamHeight); 

			if (m_isFrontend)
			{
				m_frontendPos += FE_SCROLL_SPEED * App.Manager.GetUpdateTime();
				// On the title screen the camera X is replaced by a position that grows more
				// negative over time, so the backdrop drifts without camera input.
				campos.X = m_bbox.m_min.X + m_frontendPos;
			}
			
			// This will update if you scroll by campos, but will clamp the output if you breach the BBox.
			Vector2 scrollCoords = m_bbox.m_min;	// LeftTop to begin
			// Inside the box the scroll stays at min, so the subtraction below yields the camera
			// offset itself; past either edge it is shifted so the offset stops changing. The
			// title screen's drift is not clamped on the left, so it goes on without end.
			if (campos.X < scrollCoords.X && !m_isFrontend)
			{
				scrollCoords.X = campos.X;
			}
			else if (campos.X > (m_bbox.m_max.X - screenWidth))
			{
				scrollCoords.X = campos.X + screenWidth - (m_bbox.m_max.X - m_bbox.m_min.X);
			}

			if (campos.Y < scrollCoords.Y)
			{
				scrollCoords.Y = campos.Y;
			}
			else if (campos.Y > (m_bbox.m_max.Y - screenHeight))
			{
				scrollCoords.Y = campos.Y + screenHeight - (m_bbox.m_max.Y - m_bbox.m_min.Y);
			}

			// Now settle the background's BBox..
			scrollCoords -= campos;
			scrollCoords *= m_scrollScale;
			
			// We have 2 sprite that you can drag to infinity.. we use them alternatively for each image position.
			int img = (int)(-(scrollCoords.X / m_imageSize.X));
			scrollCoords.X += (img * m_imageSize.X);
			scrollCoords += (m_imageSize * 0.5f);
			
			for (int i = 0; i < 2; i++)
			{
				// Positions are sprite centres, which is why half the image size was added above.
				m_bgs[img & 1].SetPos(scrollCoords);
				scrollCoords.X += m_imageSize.X;
				img++;	// Horrid but quick..
			}
		}

		public void AddToScene(ref Scene aScene)
		{
			for (int i = 0; i < 2; ++i)
			{
				aScene.Add(m_bgs[i]);
			}
		}
		
		public void FirstUpdate()
		{
			// Get the BBox if we don't set it ourselves
			if (!m_hasBbox)
			{
				m_hasBbox = true;
				
				// We get our coordinates from the first/big world tier.
				m_bbox = Globals.m_gameObjManager.GetBBox();
			}
			
			float screenWidth = StartConfig.s_render.m_width;
			float screenHeight = StartConfig.s_render.m_height;
			
			// Scroll scale is (image minus screen) over (box minus screen), e.g. image 1600, box
			// 3200, screen 960 gives 640/2240; a box exactly one screen wide divides by zero.
			float bboxWidth = m_bbox.m_max.X - m_bbox.m_min.X - screenWidth;
			float bboxHeight = m_bbox.m_max.Y - m_bbox.m_min.Y - screenHeight;
			float imgWidth = m_imageSize.X - screenWidth;
			float imgHeight = m_imageSize.Y - screenHeight;
			m_scrollScale = new Vector2(imgWidth / bboxWidth, imgHeight / bboxHeight);

			for (int i = 0; i < 2; i++)
			{
				Vector2 dim = m_bgs[i].GetFrame().m_size;
				m_bgs[i].SetScale(m_imageSize / dim);
			}
			
			m_isFrontend = (Globals.m_gameState == Globals.GAMESTATE_FRONTEND);
		}
	} // class
} // namespace
