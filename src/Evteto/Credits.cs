using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Environment;

namespace Evteto
{
  public class Credits : GameUi.Component
  {
    /// <summary>
    /// One timed block of credit lines. m_time is its start in seconds after WAIT_END begins,
    /// m_duration is how long it stays, and only the first m_numStrings language keys in m_hash are
    /// shown.
    /// </summary>
    public class Clump
    {
      public float m_time;
      public float m_duration;
      public uint m_numStrings;
      /// <summary>
      /// Table entries replace this default with arrays of exactly m_numStrings keys. m_numStrings
      /// must not exceed MAX_STRINGS_PER_CLUMP, because only string slots 0 to 3 carry clump text.
      /// </summary>
      public string[] m_hash = new string[MAX_STRINGS_PER_CLUMP];
    }
    
    static Credits()
    {
      // Entries are indexed by the CLUMP_ constants and must stay in rising m_time order, because
      // UpdateStateWaitEnd only ever looks at the next clump. Most start 7.5 s apart and last 5 s,
      // leaving a 2.5 s gap; the entry at 85 s follows a 7.5 s gap.
      s_creditClumps = new Clump[] {
          new Clump{m_time = 5.0f, m_duration = 5.0f, m_numStrings = 3, m_hash = new string[]{"CREDITS_EXEC_TITLE","CREDITS_EXEC_NAME1","CREDITS_EXEC_NAME2"}},
          new Clump{m_time = 12.5f, m_duration = 5.0f, m_numStrings = 2, m_hash = new string[]{"CREDITS_DESIGN_TITLE","CREDITS_DESIGN_NAME1"}},
          new Clump{m_time = 20.0f, m_duration = 5.0f, m_numStrings = 4, m_hash = new string[]{"CREDITS_DESIGN2_TITLE","CREDITS_DESIGN2_NAME1","CREDITS_DESIGN2_NAME2","CREDITS_DESIGN2_NAME3"}},
          new Clump{m_time = 27.5f, m_duration = 5.0f, m_numStrings = 2, m_hash = new string[]{"CREDITS_CODE_TITLE","CREDITS_CODE_NAME1"}},
          new Clump{m_time = 35.0f, m_duration = 5.0f, m_numStrings = 2, m_hash = new string[]{"CREDITS_CODE2_TITLE","CREDITS_THANKS_NAME1"}},
          new Clump{m_time = 42.5f, m_duration = 5.0f, m_numStrings = 2, m_hash = new string[]{"CREDITS_ART_TITLE","CREDITS_ART_NAME1"}},
          new Clump{m_time = 50.0f, m_duration = 5.0f, m_numStrings = 2, m_hash = new string[]{"CREDITS_ART2_TITLE","CREDITS_ART2_NAME1"}},
          new Clump{m_time = 57.5f, m_duration = 5.0f, m_numStrings = 2, m_hash = new string[]{"CREDITS_ART3_TITLE","CREDITS_ART3_NAME1"}},
          new Clump{m_time = 65.0f, m_duration = 5.0f, m_numStrings = 2, m_hash = new string[]{"CREDITS_AUDIO_TITLE","CREDITS_AUDIO_NAME1"}},
          new Clump{m_time = 72.5f, m_duration = 5.0f, m_numStrings = 3, m_hash = new string[]{"CREDITS_THANKS_TITLE","CREDITS_THANKS_NAME2","CREDITS_THANKS_NAME3"}},
          new Clump{m_time = 85.0f, m_duration = 5.0f, m_numStrings = 1, m_hash = new string[]{"CREDITS_SOLRARIX_INTRO"}},
          new Clump{m_time = 92.5f, m_duration = 5.0f, m_numStrings = 2, m_hash = new string[]{"CREDITS_SOLRARIX_BLOCK1_TITLE","CREDITS_SOLRARIX_BLOCK1_NAME1"}},
          new Clump{m_time = 100.0f, m_duration = 5.0f, m_numStrings = 2, m_hash = new string[]{"CREDITS_SOLRARIX_BLOCK2_TITLE","CREDITS_SOLRARIX_BLOCK2_NAME1"}},
          new Clump{m_time = 107.5f, m_duration = 5.0f, m_numStrings = 4, m_hash = new string[]{"CREDITS_SOLRARIX_BLOCK3_TITLE","CREDITS_SOLRARIX_BLOCK3_NAME1","CREDITS_SOLRARIX_BLOCK3_NAME2","CREDITS_SOLRARIX_BLOCK3_NAME3"}},
      };
    }

    private Render.TexturePage m_textureYippee;
    private Render.TexturePage m_textureLogo;
    /// <summary>
    /// Filled in UpdateStateStart, so these stay null until the first Update; DoRender and Dispose
    /// check for null.
    /// </summary>
    private Render.Sprite[] m_sprites = new Render.Sprite[NUM_SPRITES];
    /// <summary>
    /// Slots 0 to 3 hold the current clump's lines, and slot STRING_THE_END holds the closing text.
    /// </summary>
    private Ui.UiString[] m_strings = new Ui.UiString[NUM_STRINGS];

    static private string ID = "cred";
    private int m_state;
    private float m_stateTime;
    /// <summary>
    /// Progress of the black-tile reveal, from 0 (screen covered) to 1 (tiles no longer drawn).
    /// </summary>
    private float m_fade;
    
    /// <summary>
    /// Index of the clump whose text was last loaded; -1 forces the first clump to load.
    /// </summary>
    private int m_lastClump;
    /// <summary>
    /// The next clump to show. Once it reaches NUM_CLUMPS, no clump text changes any more.
    /// </summary>
    private int m_currentClump;

    /// <summary>
    /// Returns the hash of the string "cred" cast to uint.
    /// </summary>
    public override uint GetName() { return (uint)ID.GetHashCode(); }
    static uint START_COLOUR = Utils.MAKE_RGBA(255,255,255,64);
    static uint END_COLOUR = Utils.MAKE_RGBA(40,40,40,128);
    static Clump[] s_creditClumps;

    private const int FOLDER_COMMON = 0;
    private const int MAX_STRINGS_PER_CLUMP = 4;
    private const float INTRO_TIME = 0.5f;
    private const float HOLD_TIME = 5.0f;
    /// <summary>
    /// Seconds into VILLAGE at which the closing text starts fading out; END_TIME_QUIT is when the
    /// component moves on.
    /// </summary>
    private const float END_TIME = 12.0f;
    private const float END_TIME_QUIT = 15.0f;
    const uint STATE_NOWT = 0;
    const uint STATE_START = 1;
    const uint STATE_INTRO = 2;
    const uint STATE_FADE = 3;
    const uint STATE_WAIT_END = 4;
    const uint STATE_VILLAGE = 5;
    const uint STATE_DONE = 6;
    const uint SPRITE_LOGO = 0;
    const uint SPRITE_COPYRIGHT = 1;
    const uint NUM_SPRITES = 2;
    const uint STRING_THE_END = 4;
    const uint NUM_STRINGS = 5;
    const uint CLUMP_EXEC_PRODUCER = 0;
    const uint CLUMP_DESIGN1 = 1;
    const uint CLUMP_DESIGN2 = 2;
    const uint CLUMP_CODE = 3;
    const uint CLUMP_CODE2 = 4;
    const uint CLUMP_ART1 = 5;
    const uint CLUMP_ART2 = 6;
    const uint CLUMP_ART3 = 7;
    const uint CLUMP_AUDIO = 8;
    const uint CLUMP_THANKS = 9;
    const uint CLUMP_SOLRARIX_INTRO = 10;
    const uint CLUMP_SOLRARIX_BLOCK1 = 11;
    const uint CLUMP_SOLRARIX_BLOCK2 = 12;
    const uint CLUMP_SOLRARIX_BLOCK3 = 13;
    const uint NUM_CLUMPS = 14;

    static uint LerpColour(uint aStartColour, uint aEndColour, float aFrac)
    {
      uint factor = (uint)(256.0f * aFrac);
      uint r = Utils.RGBA_R(aStartColour) + ((Utils.RGBA_R(aEndColour) - Utils.RGBA_R(aStartColour)) * factor >> 8);
      uint g = Utils.RGBA_G(aStartColour) + ((Utils.RGBA_G(aEndColour) - Utils.RGBA_G(aStartColour)) * factor >> 8);
      uint b = Utils.RGBA_B(aStartColour) + ((Utils.RGBA_B(aEndColour) - Utils.RGBA_B(aStartColour)) * factor >> 8);
      uint a = Utils.RGBA_A(aStartColour) + ((Utils.RGBA_A(aEndColour) - Utils.RGBA_A(aStartColour)) * factor >> 8);
      return Utils.MAKE_RGBA(r, g, b, a);
    }

    /// <summary>
    /// The game is paused and the HUD and notifications hidden here. The pause is lifted only when
    /// the intro ends, and the HUD and notifications are shown again in Dispose.
    /// </summary>
    public Credits(GameUi aParent)
      : base(aParent)
    {
      System.Software.HideNotifications(true);
      Globals.m_gameAppState.SetPauseFlag();
      Globals.m_hideHudFlag = true;

      {
        // Both texture pages come from the common folder and stay loaded until Dispose.
        string resource = Globals.m_folders[FOLDER_COMMON] + "/boot";
        m_textureYippee = Globals.LoadTexturePage(resource);
        resource = Globals.m_folders[FOLDER_COMMON] + "/frontend";
        m_textureLogo = Globals.LoadTexturePage(resource);
      }
      m_fade = 0.0f;

      // The first Update builds the sprites and strings in UpdateStateStart.
      SetState((int)STATE_START);
    }

    public override void Dispose()
    {
      // Sprites are still null if Dispose runs before the first Update, hence the check.
      for (int i = 0; i < m_sprites.Length; ++i) {
        if (m_sprites[i] != null) {
          m_sprites[i].Dispose();
        }
      }
      Globals.m_hideHudFlag = false;
      System.Software.HideNotifications(false);

      // Expects both texture pages to have been loaded by the constructor.
      m_textureYippee.Unload();
      m_textureYippee = null;
      m_textureLogo.Unload();
      m_textureLogo = null;
    }

    public override void Update()
    {
      // Time is added before dispatching, so each handler sees a time that includes this frame. A
      // SetState inside a handler zeroes it for the next state.
      m_stateTime += App.Manager.GetUpdateTime();

      // STATE_DONE has no case, so once it is reached the component only renders.
      switch ((uint)m_state) {
        case STATE_START: UpdateStateStart(); break;
        case STATE_INTRO: UpdateStateIntro(); break;
        case STATE_FADE: UpdateStateFade(); break;
        case STATE_WAIT_END: UpdateStateWaitEnd(); break;
        case STATE_VILLAGE: UpdateStateVillage(); break;
      }
    }

    public override void DoRender()
    {
      if (m_fade < 1.0f) {
        float f = 1.0f - m_fade;
        // Splits the screen into cells a tenth of its width and height. Each cell gets a black
        // quad scaled by 1 - m_fade and centred in the cell. For example, at width 960 and m_fade
        // 0.25, xd is 96, the quad is 72 wide and xo is 12, so the quad spans 12 to 84 within the
        // first cell.
        float xd = (float)StartConfig.s_render.m_width * 0.1f;
        float yd = (float)StartConfig.s_render.m_height * 0.1f;
        Vector2 size = new Vector2(xd * f, yd * f);
        float xo = (xd * 0.5f) - (size.X * 0.5f);
        float yo = (yd * 0.5f) - (size.Y * 0.5f);

        for (float y = 0.0f; y < (float)StartConfig.s_render.m_height; y += yd) {
          for (float x = 0.0f; x < (float)StartConfig.s_render.m_width; x += xd) {
            Vector2 pos = new Vector2(x + xo, y + yo);
            Render.Quad2D.Add(pos, pos + size, Utils.MAKE_RGBA(0,0,0,255));
          }
        }
        // The tiles are submitted before the sprites and strings below.
        Render.Quad2D.DoRender(Mat44.Identity(), true);
      }

      for (int i = 0; i < NUM_SPRITES; ++i) {
        if (m_sprites[i] != null && m_sprites[i].IsVisible()) {
          m_sprites[i].DoRender();
        }
      }

      for (int i = 0; i < NUM_STRINGS; ++i) {
        if (m_strings[i] != null && m_strings[i].IsVisible()) {
          m_strings[i].DoRender();
        }
      }
    }
      
    void SetState(int aNewState)
    {
      // Every state change restarts m_stateTime, so each state's timings count from its own start.
      m_state = aNewState;
      m_stateTime = 0.0f;
    }

    public override void AddToScene(ref Render.Scene scene)
    {
    }

    /// <summary>
    /// Runs for one frame only, since it ends by moving to STATE_INTRO.
    /// </summary>
    void UpdateStateStart()
    {
      float uiScale = Globals.m_uiScale;
      Render.TexturePage.Frame frame;

      frame = m_textureLogo.FindFrame("evtetologotype");
      m_sprites[SPRITE_LOGO] = new Render.Sprite();
      m_sprites[SPRITE_LOGO].SetFrame(ref frame, uiScale);
      m_sprites[SPRITE_LOGO].SetPos(new Vector2((float)StartConfig.s_render.m_width * 0.5f, 20));

      frame = m_textureLogo.FindFrame("copyright");
      m_sprites[SPRITE_COPYRIGHT] = new Render.Sprite();
      m_sprites[SPRITE_COPYRIGHT].SetFrame(ref frame, uiScale);
      m_sprites[SPRITE_COPYRIGHT].SetPos(new Vector2((float)StartConfig.s_render.m_width * 0.5f, 465));

      // Clump lines are placed at y 200, 226, 252 and 278; the first uses uiScale and the others
      // 1.5 times that. Colour 0 includes zero alpha, so every line starts hidden until WAIT_END
      // colours it.
      float yPos = 200;
      uint yOff = 26;
      for (uint i = 0; i < MAX_STRINGS_PER_CLUMP; ++i, yPos += yOff) {
        m_strings[i] = new Ui.UiString();
        m_strings[i].Init(Globals.m_plokFont, i == 0 ? uiScale : uiScale*1.5f, (float)StartConfig.s_render.m_width*0.5f, yPos, Ui.UiString.TEXT_ALIGN_HCENTRE);
        m_strings[i].SetColour(0);
      }
      m_strings[STRING_THE_END] = new Ui.UiString();
      // The closing text gets its words now but stays at colour 0 until UpdateStateVillage fades
      // it in.
      m_strings[STRING_THE_END].Init(Globals.m_plokFont, uiScale, (float)StartConfig.s_render.m_width*0.5f, 300, Ui.UiString.TEXT_ALIGN_HCENTRE);
      m_strings[STRING_THE_END].SetString(Globals.m_langDatabase.FindString("CREDITS_THE_END"));
      m_strings[STRING_THE_END].SetColour(0);

      m_lastClump = -1;
      m_currentClump = 0;

      SetState((int)STATE_INTRO);
    }

    void UpdateStateIntro()
    {
      // m_stateTime here counts from the end of UpdateStateStart, so the tiles stay full for
      // INTRO_TIME seconds.
      if (m_stateTime >= INTRO_TIME) {
        SetState((int)STATE_FADE);
        Globals.m_gameAppState.ClearPauseFlag();
      }
    }

    void UpdateStateFade()
    {
      // m_fade grows by 1 per second of update time, so the tiles shrink away over about one
      // second; half a second in, m_fade is 0.5 and each quad is half a cell. Moving to WAIT_END
      // zeroes m_stateTime, which is the clock the clump m_time values are measured against.
      m_fade = Math.Min(1.0f, m_fade + 1.0f * App.Manager.GetUpdateTime());
      if (m_fade >= 1.0f) {
        SetState((int)STATE_WAIT_END);
      }
    }

    void UpdateStateWaitEnd()
    {
      float halfWidth = (float)StartConfig.s_render.m_width * 0.5f;
      
      if (m_currentClump < NUM_CLUMPS) {
        Clump clump = s_creditClumps[m_currentClump];
        
        // t is the time since this clump's start. Before that start nothing changes, and the
        // previous lines stay hidden.
        float t = m_stateTime - clump.m_time;
        if (t >= 0.0f) {
          // Past its duration, the clump clears all four slots, so a following clump with fewer
          // lines leaves its unused slots hidden. At most one clump advances per frame.
          if (t > clump.m_duration) {
            for (uint i = 0; i < MAX_STRINGS_PER_CLUMP; ++i) {
              m_strings[i].SetColour(0);
            }
            m_currentClump++;
          }
          else {
            // Strings are looked up once per clump, not every frame.
            if (m_lastClump != m_currentClump) {
              m_lastClump = m_currentClump;
              for (uint i = 0; i < clump.m_numStrings; ++i) {
                m_strings[i].SetString(Globals.m_langDatabase.FindString(clump.m_hash[i]));
              }
            }

            // Alpha ramps up over the first 0.25 s with LerpQuadraticIn, holds at 255, and ramps
            // down over the last 0.25 s with LerpQuadraticOut. For the first clump (m_time 5,
            // m_duration 5), n is 4.75: at m_stateTime 8, t is 3 and alpha is 255, and the
            // fade-out runs from 9.75 to 10.
            uint a = 255;
            const float FADE_TIME = 0.25f;
            float n = clump.m_duration - FADE_TIME;
            if (t < FADE_TIME) {
              a = (uint)(Utils.LerpQuadraticIn(t / FADE_TIME) * 255.0f);
            } 
            else if (t > n) {
              a = 255 - (uint)(Utils.LerpQuadraticOut((t - n) / FADE_TIME) * 255.0f);
            }
            uint colour = Utils.MAKE_RGBA(255,255,255,a);
            for (uint i = 0; i < clump.m_numStrings; ++i) {
              m_strings[i].SetColour(i != 0 ? colour : colour & Utils.MAKE_RGBA(255,255,0,255));
            }
          }
        }
      }

      // Checked every frame regardless of clump progress, so the credits can move on before every
      // clump has been shown.
      if (MonkeyObj.Instance().GetState() == MonkeyObj.State.STATE_FINISHED) {
        ButterflyObj.Gain(30);
        GameObj playground = Map.Fetch().GetPerfect();
        if (playground != null) {
          playground.Enable();
        }

        SetState((int)STATE_VILLAGE);
      }
    }

    void UpdateStateVillage()
    {
      const float FADE_START = 3.0f;
      const float FADE_TIME = 3.0f;

      float f = Math.Max(0.0f, 1.0f - m_stateTime * 4.0f);
      uint c = Utils.MAKE_RGBA(255,255,255,(uint)(f * 255.0f));
      m_sprites[SPRITE_LOGO].SetColour(c);
      m_sprites[SPRITE_COPYRIGHT].SetColour(c);

      // The closing text fades in from 3 s to 4 s, with t passed through Utils.Clamp with bounds 0
      // and 1. It then holds, and after END_TIME fades out over FADE_TIME; for example, at 13.5 s
      // t is 0.5 and alpha is 127.
      float t = m_stateTime - FADE_START;
      t = Utils.Clamp(0.0f, t, 1.0f);
      if (m_stateTime > END_TIME) {
        t = (m_stateTime - END_TIME) / FADE_TIME;
        t = 1.0f - Math.Min(t, 1.0f);
      }
      c = Utils.MAKE_RGBA(255,255,255,(uint)(t * 255.0f));
      m_strings[STRING_THE_END].SetColour(c);
      // After END_TIME_QUIT, the credits flag is cleared and the same "ClassicEnd" route that
      // ClassicEndWorldScreen uses for other worlds is taken. STATE_DONE keeps this from firing
      // again.
      if (m_stateTime > END_TIME_QUIT) {
        Globals.m_creditsMapFlag = false;
        Globals.m_gameAppState.SetShownEndWorldScreen();
        UiScreen.Activate("ClassicEnd");
        SetState((int)STATE_DONE);
      }
    }
  };
};
