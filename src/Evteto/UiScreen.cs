/*
 * Keeps a static registry of up to 15 named screens, each with a state and flag bits that decide
 * whether it gets input focus, is updated and is rendered. Activate, Deactivate, Call, Return and
 * Resume move screens between states through the static SetState, which rewrites the flags for
 * each state. Each frame, UpdateActive reads touch input once into shared statics, then updates
 * every screen flagged for update, copying its flags into s_flags so tap and drag queries answer
 * only for a focused screen. RenderActive draws flagged screens in two passes. A separate static
 * batcher gathers coloured, textured vertices into one float array and draws them together; Open
 * must run before AddScreen, and InitialiseBatching before any batch vertex is added.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Ui;

namespace Evteto
{
	public class UiScreen
	{
		/// <summary>
		/// Registry slot pairing a lookup name with a screen; m_flags holds FLAG_* bits and is
		/// rewritten on every state change.
		/// </summary>
		public class Entry
		{
			public string m_name;
			public uint m_flags;
			public UiScreen m_screen;
		}
		
		/// <summary>
		/// Filled in registration order, which is also the order screens are updated and rendered.
		/// </summary>
		private static Entry[] s_screens = new Entry[MAX_SCREENS];
		
		/// <summary>
		/// PRESSED_NOWT and PRESSED_IGNORE play nothing.
		/// </summary>
		public static void PressedSound(int aPressed)
		{
			switch (aPressed)
			{
				case PRESSED_YES :
					AudioData.PlayEffect(AudioData.Common.m_buttonYes, false);
					break;

				case PRESSED_NO :
					AudioData.PlayEffect(AudioData.Common.m_buttonNo, false);
					break;
					
				case PRESSED_PURCHASE :
					AudioData.PlayEffect(AudioData.Common.m_buttonPurchase, false);
					break;
			}
		}

        /// <summary>
        /// Capacity of one batch. 4096 vertices of 9 floats is 36864 floats, and AddBatchVert
        /// writes without checking, so no more than 4096 vertices may be added between flushes.
        /// </summary>
        const int NUM_VERTS = 4096;
        const int POOL_SIZE = 4;
        const int FLOATS_PER_VERT = 9; // pos (x,y), col (rgba), uv, textureIndex

        /// <summary>
        /// Interleaved vertex data whose 9 floats per vertex match the Float2, Float4, Float2 and
        /// Float formats declared in InitialiseBatching. s_vertIndex counts floats, not vertices.
        /// </summary>
        private static float[] s_textVerts = new float[NUM_VERTS * FLOATS_PER_VERT];
        private static int s_vertIndex = 0;
		private static VertexBufferPool s_textVertexBuffer;
        private static uint s_fontColour = 0xffffffff;

        /// <summary>
        /// A small set of texture slots bound together for one batched draw. mIndex is the slot of
        /// the most recently set texture, and AddBatchVert writes it into each vertex as its
        /// texture index.
        /// </summary>
        class TextureCache
        {
            public TextureCache(int size)
            {
                mTextures = new PSMTexture[size];
                mIndex = 0;
            }

            /// <summary>
            /// Returns true only when every slot holds a different texture, meaning SetTexture
            /// would have to evict one.
            /// </summary>
            public bool NeedFlush(PSMTexture texture)
            {
                for (int i = 0; i < mTextures.Length; ++i)
                {
                    // a null texture slot is unused, can use texture
                    // the same texture can be used
                    if (mTextures[i] == null || mTextures[i] == texture)
                        return false;
                }

                return true;
            }

            public void SetTexture(PSMTexture texture)
            {
                for (int i = 0; i < mTextures.Length; ++i)
                {
                    // texture already cached, set index and return
                    if (mTextures[i] == texture)
                    {
                        mIndex = i;
                        return;
                    }
                }

                // use any blank slots first
                for (int i = 0; i < mTextures.Length; ++i)
                {
                    if (mTextures[i] == null)
                    {
                        mIndex = i;
                        mTextures[i] = texture;
                        return;
                    }
                }

                // use next texture slot
                mIndex = (mIndex + 1) % mTextures.Length;
                // With every slot taken, the slot after the last used one is evicted in
                // round-robin order; for example, size 2 with mIndex 1 evicts slot 0.
                // SetFontTexture flushes queued vertices first, so none still refer to the
                // replaced texture.
                mTextures[mIndex] = texture;
            }

            public void SetTexturesOnRenderer()
            {
                for (int i = 0; i < mTextures.Length; ++i)
                    Globals.RenderEngine().SetTexture(i, mTextures[i]);
            }

            /// <summary>
            /// Unbinds and forgets all textures after a draw, so the next SetTexture fills slot 0
            /// again.
            /// </summary>
            public void ClearTexturesOnRenderer()
            {
                for (int i = 0; i < mTextures.Length; ++i)
                {
                    Globals.RenderEngine().SetTexture(i, null);
                    mTextures[i] = null;
                }

                mIndex = 0;
            }

            public int TextureIndex { get { return mIndex; } }
            PSMTexture[] mTextures;
            int mIndex;
        };

		private static TextureCache s_textureCache;

		public static void InitialiseBatching(GraphicsContext graphics)
		{
			// If the larger screen dimension is over 1200 pixels, one texture slot and the
			// single-texture shader are used; otherwise two slots share a draw with the
			// multitexture shader. For example, a 960x544 screen gives 960, which is non-tablet.
			int screenDim = Math.Max(graphics.Screen.Width, graphics.Screen.Height);
			bool isTabletScreen = screenDim > 1200;

			System.Console.WriteLine("FrameBuffer: " + graphics.Screen.Width + ", " + graphics.Screen.Height);
			if (isTabletScreen)
			{
				System.Console.WriteLine("Running in tablet mode");
				s_textureCache = new TextureCache(1);
				s_shader = Render.Shader.SIMPLE_SHADER_POSF2_UVF2_COLF4;
			}
			else
			{
				System.Console.WriteLine("Running in non tablet mode");
				s_textureCache = new TextureCache(2);
				s_shader = Render.Shader.SIMPLE_SHADER_POSF2_UVF2_COLF4_MULTITEX;
			}

			// The layout must stay in step with FLOATS_PER_VERT and with the order in which
			// AddBatchVert writes its floats.
			s_textVertexBuffer = new VertexBufferPool(POOL_SIZE, NUM_VERTS, NUM_VERTS * 3, new VertexFormat[] {
				VertexFormat.Float2,
				VertexFormat.Float4,									
				VertexFormat.Float2,
				VertexFormat.Float, });

			ushort[] indexData = Render.Engine.QuadIndexBuffer(NUM_VERTS/2);
			s_textVertexBuffer.SetIndicesAll(indexData);
		}

		/// <summary>
		/// Appends one vertex tagged with the texture slot chosen by the last SetFontTexture call.
		/// </summary>
		public static void AddBatchVert(float x, float y, float u, float v, uint color = 0xffffffff)
		{
			s_textVerts[s_vertIndex++] = x;
			s_textVerts[s_vertIndex++] = y;
			Vector4 fc = Utils.GetRgbaFromCombined(color);
			s_textVerts[s_vertIndex++] = fc.R;
			s_textVerts[s_vertIndex++] = fc.G;
			s_textVerts[s_vertIndex++] = fc.B;
			s_textVerts[s_vertIndex++] = fc.A;
			s_textVerts[s_vertIndex++] = u;
			s_textVerts[s_vertIndex++] = v;
			s_textVerts[s_vertIndex++] = (float)s_textureCache.TextureIndex;
		}

	   /// <summary>
	   /// Must be called before adding vertices that use this texture. If binding it would displace
	   /// a texture already in use, the pending batch is drawn first.
	   /// </summary>
	   public static void SetFontTexture(PSMTexture texture)
       {
            if (s_textureCache.NeedFlush(texture))
                RenderAllText();
            s_textureCache.SetTexture(texture);
		}

        public static void SetFontColour(uint col)
        {
            if (s_fontColour != col)
                s_fontColour = col;
        }

        public static void RenderAllText()
        {
            if (s_vertIndex > 0)
            {
                if (Profiler.PushScope("RenderBatch"))
                {
                    // number of verts to render
                    int vertCount = s_vertIndex / FLOATS_PER_VERT;

                    // The whole float array is uploaded; vertCount, the float count divided by 9
                    // (for example, 36 floats give 4 vertices), sets the draw size.
                    s_textVertexBuffer.SetVertices(s_textVerts);
                    Globals.RenderEngine().SetShader(s_shader);

                    // list of textures
                    s_textureCache.SetTexturesOnRenderer();

                    Globals.RenderEngine().SetBlend(Render.Blend.BLEND_ALPHA);
                    Globals.RenderEngine().SetTransformMatrix(Mat44.Identity());

					// render each quad as two triangles from set of vertices (no shared vertices)
                    Globals.RenderEngine().Render(Render.PrimType.PRIM_TRIANGLE_LIST, s_textVertexBuffer.GetVertexBuffer(), vertCount / 2, 0);

					s_textureCache.ClearTexturesOnRenderer();
                }
                Profiler.PopScope();

                // These run even when PushScope returned false; the next batch then starts in the
                // pool's next buffer.
                s_vertIndex = 0;
                s_textVertexBuffer.MoveNext();
            }
        }

        // Public
        public const int MAX_SCREENS = 15;
		/// <summary>
		/// Size of m_uiObjects; AddObject must not be called more than twice for one screen.
		/// </summary>
		public const int MAX_UI_OBJECTS_PER_SCREEN = 2;

        // Public
		// aScreenFlags
		public const int FLAG_INPUT_FOCUS = 1;
		/// <summary>
		/// Bit values combined into Entry.m_flags and s_flags.
		/// </summary>
		public const int FLAG_UPDATE = 2;
		public const int FLAG_RENDER = 4;
		
		// aDragged
		public const int DRAGGED_LEFT = 1;
		public const int DRAGGED_RIGHT = 2;
		public const int DRAGGED_UP = 4;
		public const int DRAGGED_DOWN = 8;
		
		/// <summary>
		/// Any state of 6 or above takes the default branch of the static SetState and gets all
		/// three flags.
		/// </summary>
		public const int STATE_NOWT			= 0;
		public const int STATE_ACTIVATE	= 1;
		public const int STATE_PROCESS	= 2;
		public const int STATE_DEACTIVATE	= 3;
		public const int STATE_SUSPEND	= 4;
		public const int STATE_RESUME		= 5;
		public const int STATE_USER		= 6;
		
		public const int PRESSED_NOWT			= 0;
        public const int PRESSED_YES            = 1;
        public const int PRESSED_NO				= 2;
		public const int PRESSED_PURCHASE		= 3;
        public const int PRESSED_IGNORE = 4; // This is when a pressed handler decides that it shouldn't play a sound
		
		private int m_state;
		private float m_stateTime;
		private bool m_stateFirst; // Is this the first update of the current state so that we can initialize state vars
		/// <summary>
		/// Set by the static SetState and cleared by UpdateActive before each Update. Its value
		/// after Update becomes m_stateFirst, so IsFirstUpdate is true on exactly the next update
		/// after any state change, even one made inside Update.
		/// </summary>
		private bool m_changeState;
		protected Ui.UiObject[] m_uiObjects = new Ui.UiObject[MAX_UI_OBJECTS_PER_SCREEN];
		protected int m_numUiObjects;
		static int s_numScreens;
		
		/// <summary>
		/// Indices into s_screens, where -1 means none; s_oldScreen holds the single caller saved
		/// by Call.
		/// </summary>
		static int s_currentScreen, s_oldScreen;
		
		/// <summary>
		/// Flags of the screen currently being updated, read by IsTap, HasInputFocus and IsDragged.
		/// </summary>
		static uint s_flags;
		
		/// <summary>
		/// s_inputTap is true only during the update in which a short-travel release is detected.
		/// </summary>
		static bool s_inputPressed, s_inputTap;
		static float s_inputTime;
		static Vector2 s_inputTapPos;
		static Vector2 s_inputLastPos;
		
		/// <summary>
		/// Marks that the current touch has already passed the drag threshold, so each touch yields
		/// direction flags at most once.
		/// </summary>
		static bool s_dragged;
		static uint s_draggedFlags;
		
		static Render.Shader s_shader;
		
		public UiScreen (string aUiComponentIniName)
		{
			m_numUiObjects = 0;
			
			// Create the 'scrn' UIOBJECT for this screen, from the INI file
			AddObject (aUiComponentIniName);
		}
		
		public int GetState()
		{
			return m_state;
		}
		
		public float GetStateTime()
		{
			return m_stateTime;
		}
		
		public void SetStateTime (float aTime)
		{
			m_stateTime = aTime;
		}
		
		public bool IsFirstUpdate()
		{
			return m_stateFirst;
		}
		
		public static bool SetForRender (string aName)
		{
			return SetScreenFlags (aName, FLAG_RENDER);
		}
		
		public static bool SetForUpdate (string aName)
		{
			return SetScreenFlags (aName, FLAG_UPDATE);
		}
		
		public virtual void Dispose()
		{
			for (int i=0; i<m_numUiObjects; i++)
			{
				m_uiObjects[i].Dispose();
				m_uiObjects[i] = null;
			}
		}
		
		public void AddObject (string aUiComponentIniName)
		{
			// Creates the "scrn" object from the named INI entry in the next free slot.
			m_uiObjects[m_numUiObjects] = new Ui.UiObject ("scrn", aUiComponentIniName);
			m_numUiObjects++;
		}
		
		public virtual void RenderPreScene() {}

		public static void Open()
		{
			// s_screens is not cleared here; Close replaces the array before calling this.
			s_numScreens = 0;
			s_currentScreen = -1;
			s_oldScreen = -1;
			s_inputPressed = s_inputTap = false;
			s_dragged = false;
		}
		
		public static void Close()
		{
			for (int i=0; i<s_numScreens; i++)
			{
				s_screens[i].m_screen.Dispose();
			}
			
			s_screens = new Entry[MAX_SCREENS];
			
			Open();
		}
		
		public static void RefreshScreens()
		{
			for (int i=0; i<s_numScreens; i++)
			{
				UiScreen screen = s_screens[i].m_screen;
				
				for (int j=0; j<screen.m_numUiObjects; j++)
				{
					screen.m_uiObjects[j].Refresh();
					screen.Refresh();
				}
			}
			
			// Hack for free bonus claim button.
			Bonus.Refresh();
			AchievementBox.Refresh();
		}
		
		/// <summary>
		/// Registrations beyond MAX_SCREENS are dropped without error. Duplicate names are stored,
		/// but FindScreen returns the first.
		/// </summary>
		public static void AddScreen (string aName, UiScreen aScreen)
		{
			if (s_numScreens < MAX_SCREENS)
			{
				s_screens[s_numScreens] = new Entry();
				s_screens[s_numScreens].m_name = aName;
				s_screens[s_numScreens].m_flags = 0;
				s_screens[s_numScreens].m_screen = aScreen;
				s_numScreens++;
			}
		}
		
		public static bool Activate (string aName)
		{
			int screen = FindScreen (aName);
			
			if (screen >= 0)
			{
				// The outgoing screen keeps updating and rendering in STATE_DEACTIVATE so it can
				// play its exit. The new screen has no input focus until it reaches STATE_PROCESS.
				if (s_currentScreen >= 0)
					SetState (s_currentScreen, STATE_DEACTIVATE);
				
				s_currentScreen = screen;
				SetState (s_currentScreen, STATE_ACTIVATE);
				
				return true;
			}
			
			return false;
		}
		
		public static bool Deactivate()
		{
			if (s_currentScreen >= 0)
			{
				SetState (s_currentScreen, STATE_DEACTIVATE);
				s_currentScreen = -1;
				return true;
			}
			
			return false;
		}
		
		public static void Call (string aName)
		{
			// Only one caller is kept; a second Call before Return overwrites it.
			s_oldScreen = s_currentScreen;
			
			// Stop updating the calling screen while it stays rendered
			if (s_oldScreen >= 0)
				s_screens[s_oldScreen].m_flags &= ~(uint)FLAG_UPDATE;
			
			// Clearing the current screen before Activate stops it from deactivating the caller,
			// which keeps its state and FLAG_RENDER.
			s_currentScreen = -1; // force
			
			Activate (aName);
		}
		
		public static bool Return()
		{
			if (s_oldScreen != -1)
			{
				// Deactivates the called screen, then restores the caller as current with its
				// state unchanged; for example, the start screen carries on in STATE_PROCESS.
				Deactivate();
				s_currentScreen = s_oldScreen;
				if (s_currentScreen >= 0)
					s_screens[s_oldScreen].m_flags |= FLAG_UPDATE;
				s_oldScreen = -1;
				return true;
			}
			
			return false;
		}
		
		public static void Suspend()
		{
			// A screen must be current when this is called; with s_currentScreen at -1, the index
			// into s_screens is out of range.
			SetState (s_currentScreen, STATE_SUSPEND);
			s_currentScreen = -1; // This is also necessary to prevent a crash if you exit the app while suspended
		}
		
		/// <summary>
		/// Finds this instance by reference rather than by name, and does nothing if it was never
		/// registered.
		/// </summary>
		public void Resume()
		{
			int screen = -1;
			for (int i=0; screen < 0 && i<s_numScreens; i++)
			{
				if (s_screens[i].m_screen == this)
					screen = i;
			}
			
			if (screen >= 0)
			{
				if (s_currentScreen >= 0)
					SetState (s_currentScreen, STATE_DEACTIVATE);
				
				s_currentScreen = screen;
				SetState (s_currentScreen, STATE_RESUME);
			}
		}
		
		public static bool Resume (string aName)
		{
			int screen = FindScreen (aName);
			
			if (screen >= 0)
			{
				if (s_currentScreen >= 0)
					SetState (s_currentScreen, STATE_DEACTIVATE);
				
				s_currentScreen = screen;
				SetState (s_currentScreen, STATE_RESUME);
				
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// If the screen is not registered, only the fields are set: no flags change and
		/// m_changeState is left as it is.
		/// </summary>
		public bool SetState (int aState)
		{
			for (int i=0; i<s_numScreens; i++)
			{
				if (s_screens[i].m_screen == this)
				{
					SetState (i, aState);
					return true;
				}
			}
			
			m_state = aState;
			m_stateTime = 0.0f;
			m_stateFirst = true;
			return false;
		}
		
		/// <summary>
		/// NOWT clears all flags, so the screen stops updating and drawing. ACTIVATE, DEACTIVATE,
		/// SUSPEND and RESUME update and render without input. PROCESS and any user state also take
		/// input focus. NOWT and DEACTIVATE also free the current slot when it holds this screen.
		/// </summary>
		public static void SetState (int aScreen, int aState)
		{
			switch (aState)
			{
			case STATE_NOWT:
				if (aScreen == s_currentScreen)
					s_currentScreen = -1;
				s_screens[aScreen].m_flags = 0;
				break;
				
			case STATE_ACTIVATE:
				s_screens[aScreen].m_flags = FLAG_UPDATE | FLAG_RENDER;
				break;
				
			case STATE_PROCESS:
				s_screens[aScreen].m_flags = FLAG_INPUT_FOCUS | FLAG_UPDATE | FLAG_RENDER;
				break;
				
			case STATE_SUSPEND:
			case STATE_RESUME:
				s_screens[aScreen].m_flags = FLAG_UPDATE | FLAG_RENDER;
				break;
				
			case STATE_DEACTIVATE:
				if (aScreen == s_currentScreen)
					s_currentScreen = -1;
				s_screens[aScreen].m_flags = FLAG_UPDATE | FLAG_RENDER;
				break;
				
			default:
				s_screens[aScreen].m_flags = FLAG_INPUT_FOCUS | FLAG_UPDATE | FLAG_RENDER;
				break;
			}
			
			s_screens[aScreen].m_screen.m_state = aState;
			s_screens[aScreen].m_screen.m_stateTime = 0.0f;
			s_screens[aScreen].m_screen.m_changeState = true;
			s_screens[aScreen].m_screen.m_stateFirst = true;
		}
		
		private static int FindScreen (string aName)
		{
			for (int i=0; i<s_numScreens; i++)
			{
				if (s_screens[i].m_name == aName)
					return i;
			}
			return -1;
		}
		
		public static UiScreen GetScreen (string aName)
		{
			int screen = FindScreen (aName);
			if (screen >= 0)
				return s_screens[screen].m_screen;
			
			return null;
		}
		
		/// <summary>
		/// ORs bits in, so a screen can be drawn or updated alongside the current one; its next
		/// state change overwrites them.
		/// </summary>
		private static bool SetScreenFlags (string aName, uint someFlags)
		{
			int screen = FindScreen (aName);
			
			if (screen >= 0)
			{
				s_screens[screen].m_flags |= someFlags;
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// A screen whose flags gain FLAG_UPDATE during this loop is updated this frame if its
		/// index is higher, otherwise from the next frame.
		/// </summary>
		public static void UpdateActive()
		{
			UpdateInput();
			
			for (int i=0; i<s_numScreens; i++)
			{
				if ((s_screens[i].m_flags & FLAG_UPDATE) != 0)
				{
					// Copying the flags makes the input queries inside Update reflect only this
					// screen.
					s_flags = s_screens[i].m_flags;
		   			s_screens[i].m_screen.m_changeState = false;
					s_screens[i].m_screen.Update();
		   			s_screens[i].m_screen.m_stateFirst = s_screens[i].m_screen.m_changeState;
				}
			}
		}
		
		public static void UpdateDirect (UiScreen aScreen)
		{
			// Forces all flags so aScreen gets input focus regardless of any registry entry.
			s_flags = FLAG_INPUT_FOCUS | FLAG_UPDATE | FLAG_RENDER;;
			UpdateInput();
			aScreen.Update();
		}
		
		protected static void EnableInputDirect()
		{
			s_flags |= FLAG_INPUT_FOCUS;
		}
		
		private static void UpdateInput()
		{
			s_inputTap = false;
			
			if (s_inputPressed)
			{
				s_inputTime += App.Manager.GetUpdateTime();
				if (Input.GetNumTouches() == 0)
				{
					s_inputPressed = false;
					
					// A release counts as a tap only if the last seen position is within 20 pixels
					// of the start, compared as squared lengths (400).
					if ((s_inputTapPos - s_inputLastPos).LengthSquared() < 20.0f * 20.0f)
						s_inputTap = true;
				}
				else
				{
					s_inputLastPos = Input.TouchFetch(0).GetCurrentPos();
				}
			}
			else if (Input.GetNumTouches() != 0)
			{
				s_inputPressed = true;
				s_inputTime = 0.0f;
				s_inputTapPos = s_inputLastPos = Input.TouchFetch(0).GetStartPos();
			}
			
			// Input Dragging
			if (Input.GetNumTouches() != 0)
			{
				if (!s_dragged)
				{
					Input.Touch touch = Input.TouchFetch(0);
					// Start minus current, so moving the finger right gives a negative X. For
					// example, start (100,100) and current (200,110) give (-100,-10); 10100
					// exceeds 4900, |Y| is under 40 and X is under -10, so DRAGGED_LEFT is set. A
					// move whose components are both 40 or more sets no direction, but still ends
					// detection for this touch.
					Vector2 dragVec = (touch.GetStartPos() - touch.GetCurrentPos());
					if (dragVec.LengthSquared() > 70.0f * 70.0f)
					{
						s_dragged = true;
						
				        if (dragVec.Y >= -40.0f && dragVec.Y < 40.0f)
				        {
							if (dragVec.X < -10.0f)
							{
								s_draggedFlags |= DRAGGED_LEFT;
							}
							else if (dragVec.X > 10.0f)
							{
								s_draggedFlags |= DRAGGED_RIGHT;
							}
						}
				        else if (dragVec.X >= -40.0f && dragVec.X < 40.0f)
				        {
							if (dragVec.Y < -10.0f)
							{
								s_draggedFlags |= DRAGGED_DOWN;
							}
							else if (dragVec.Y > 10.0f)
							{
								s_draggedFlags |= DRAGGED_UP;
							}
						}
					}
				}
			}
			else
			{
				// Drag state and direction bits only clear once no touch remains.
				s_dragged = false;
				s_draggedFlags = 0;
			}
		}
		
		public static void RenderActive (bool aPreScenePass)
		{
            // The pre-scene pass calls only RenderPreScene and the main pass calls DoRender, both
            // in registry order.
            if (aPreScenePass)
            {
				for (int i=0; i<s_numScreens; i++)
				{
					if ((s_screens[i].m_flags & FLAG_RENDER) != 0)
					{
						s_screens[i].m_screen.RenderPreScene();
					}
				}
				return;
            }
            
        		for (int i=0; i<s_numScreens; i++)
        		{
				if ((s_screens[i].m_flags & FLAG_RENDER) != 0)
				{
					s_screens[i].m_screen.DoRender();
				}
			}
		}
		
		public virtual void DoRender()
		{
			ObjectRender();
		}
		
		public virtual void Update()
		{
			// Each step is held between 1/60 s and 1/15 s. For example, a 0.5 s frame advances the
			// state time by only about 0.067 s, and a 1/120 s frame by 1/60 s.
			const float minUpdateRate = 1.0f / 60.0f;
			const float maxUpdateRate = 1.0f / 15.0f;

			// limited the update time used for state transitions
			// to prevent large steps when the game is buffering
			// ie. entering the game
			float updateTime = Utils.Clamp(minUpdateRate, App.Manager.GetUpdateTime(), maxUpdateRate);

			m_stateTime += updateTime;

			ObjectUpdate();
		}
		
		public virtual int Pressed (string a, Ui.UiObject o)
		{
			return PRESSED_NOWT;
		}
		
		public virtual void Refresh() {}
		
		public bool IsTap()
		{
			if ((s_flags & FLAG_INPUT_FOCUS) != 0 && s_inputTap)
				return true;
			
			return false;
		}
		
		public bool HasInputFocus()
		{
			return ((s_flags & FLAG_INPUT_FOCUS) != 0);
		}
		
		public Sce.PlayStation.Core.Vector2 TapPos()
		{
			Input.Touch touch = Input.TouchFetch(0);
			return touch.GetCurrentPos();
		}
		
		/// <summary>
		/// Reading a direction consumes it: the bit is cleared, so a second query during the same
		/// touch returns false.
		/// </summary>
		public bool IsDragged (uint aFlag)
		{
			if (s_dragged && (s_flags & FLAG_INPUT_FOCUS) != 0)
			{
				bool dragged = (s_draggedFlags & aFlag) != 0;
				s_draggedFlags &= ~aFlag;
				return dragged;
			}
			return false;
		}
		
		private void ObjectRender()
		{
			for (int i=0; i<m_numUiObjects; i++)
			{
				if (m_uiObjects[i] != null)
				{
					m_uiObjects[i].DoRender();
				}
			}
		}
		
		private void ObjectUpdate()
		{
			for (int i=0; i<m_numUiObjects; i++)
			{
				if (m_uiObjects[i] != null)
				{
					// "updt" reaches every object on each update, even while Bonus is active.
					m_uiObjects[i].Dispatch ("updt", null);
					
					// No pressing while crystal bonus is up!
					if (!Bonus.IsActive())
					{
						if (IsTap())
						{
							string name;
							Ui.UiObject ui = m_uiObjects[i].FindTap (TapPos(), out name);
							if (ui != null)
							{
								int type;
								
								// When the hit is the root object, FindTap's out name identifies
								// the part; otherwise the hit child's own name is used.
								if (ui == m_uiObjects[i])
									type = Pressed (name, ui);
								else
									type = Pressed (ui.GetName(), ui);
								
								// The sound follows the handler's return value; PRESSED_IGNORE
								// skips it.
								if (type != PRESSED_IGNORE)
									PressedSound(type);
							}
						}
						else if (HasInputFocus() && (Input.GetNumTouches() != 0))
						{
							string name;
							Ui.UiObject ui = m_uiObjects[i].FindDrag (TapPos(), out name);
							if (ui != null)
							{
								Vector2 touchPos = TapPos();
								// While a touch is held over a drag target, each update sends
								// "drag" with the position and calls Pressed, with no sound.
								ui.Dispatch ("drag", new Ui.MessageParam(touchPos));
								Pressed (ui.GetName(), ui);
							}
						}
					}
				}
			}
		}
	}
}
