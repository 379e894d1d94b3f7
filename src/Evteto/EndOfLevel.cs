/*
 * Runs the end-of-level sequence as a UI component. Start switches it on and shows the classic end
 * screen, and the Next, Restart or Quit buttons begin a transition that zooms the map in on the
 * monkey while the ClearScreen iris closes around it. Update only advances while FLAG_ACTIVE is
 * set, dispatching on m_state, and m_stateTime resets at each state change. The off-transition is
 * driven by time: after 1.25 s it starts the monkey's end-zoom animation, after 4 s it starts a
 * fade to black, and after 5 s, once the iris is down to 0.2, it reloads or quits according to
 * m_endState.
 */
using Sce.PlayStation.Core;
using System;


//=================================================================================================
//=================================================================================================

namespace Evteto
{
  public class EndOfLevel : GameUi.Component
  {
    //===============================================================================================
    public const int      STATE_NOWT = 0;
    public const int      STATE_PROCESS = 1;
    public const int      STATE_TRANSITION_OFF = 2;

    //===============================================================================================
    public const int      ENDSTATE_NOWT = 0;
    public const int      ENDSTATE_QUIT = 1;
    public const int      ENDSTATE_RESTART = 2;

    //===============================================================================================
    public const int      FLAG_ACTIVE = 1;

    int                   m_state;
    float                 m_stateTime;
    int                   m_endState;
    float                 m_zoomScale;

    /// <summary>
    /// Both GetName and GetID return the hash of the same tag string, so they give the same value.
    /// </summary>
    public override uint GetName() { return (uint)("endl").GetHashCode(); }
    public static uint GetID() { return (uint)("endl").GetHashCode(); }

    //===============================================================================================
    public override void Dispose()
    {
    }

    //===============================================================================================
    public void Start()
    {
      m_flags.Set(FLAG_ACTIVE);
      ChangeState(STATE_PROCESS);
      m_endState = ENDSTATE_NOWT;

      // The cheer, the UpdateClassic call and the end screen are all skipped while the credits map
      // flag is set.
      if (Globals.m_creditsMapFlag==false)
      {
        AudioData.PlayEffect( AudioData.Backend.m_eolCheer, false );

        Globals.m_gameAppState.UpdateClassic();

        UiScreen.Activate("ClassicEnd");
        MyUi.LockTop(MyUi.ScreenClaim.TOP_PERFECT);
        MyUi.LockBot(MyUi.ScreenClaim.BOT_SCREEN);
      }
    }

    Bits.Flags            m_flags = new Bits.Flags();
    
    //===============================================================================================
    public EndOfLevel(GameUi aParent)
        : base(aParent)
	  {
      m_state = STATE_NOWT;
      m_stateTime = 0.0f;
      // Flags are cleared here, so the component does nothing until Start sets FLAG_ACTIVE.
      m_flags.Reset();
	  }
	 
    //===============================================================================================
    public override void Update()
    {
      if (!m_flags.Test(FLAG_ACTIVE))
      {
        return;
      }

      // Time builds up each frame and ChangeState resets it, so the thresholds in
      // UpdateTransitionOff count from the button press.
      m_stateTime += Globals.m_timeStep;
      
      // STATE_NOWT and any other value do nothing.
      switch(m_state)
      {
      case STATE_TRANSITION_OFF:{ UpdateTransitionOff();	}break;
      case STATE_PROCESS:{ UpdateProcess(); } break;
      }
    }

    //===============================================================================================
    public override void DoRender()
    {
    }
	   
    //===============================================================================================
    public override void AddToScene( ref Render.Scene aScene  )
    {
	}

    //===============================================================================================
    void ZoomStart()
    {
      MonkeyObj l_monkey = MonkeyObj.Instance();
      Vector4 l_worldPos = l_monkey.GetSprite().matrix().GetPos();
      // The monkey's world position becomes the centre of the iris.
      Globals.m_gameAppState.GetClearScreen().SetPos(new Vector2(l_worldPos.X,l_worldPos.Y));
      Globals.m_gameAppState.SetCameraModsDisallowed();


      // How far the map scale sits below 2, so scale 0.5 gives 1.5. ZoomUpdate uses it to move the
      // scale from its value here toward 2.
      m_zoomScale = 2.0f-Map.Instance().GetScale();
    }

    //===============================================================================================
    void ZoomUpdate()
    {
      ClearScreen l_clearScreen=Globals.m_gameAppState.GetClearScreen();
      float l_size = l_clearScreen.GetSize();
      // The zoom stops once the iris reaches 0.2. The iris shrinks by 0.5 per second, so closing
      // it from 1 takes 1.6 s.
      if (l_size>0.2f)
      {
        l_size-=Globals.m_timeStep*0.5f; 
        l_size = System.Math.Max(l_size,0.2f);
        l_clearScreen.SetSize(l_size);

        Vector4 l_worldPos = MonkeyObj.Instance().GetSprite().matrix().GetPos();
        
        // Maps the size from the range 0.2 to 1 onto 0 to 1, then eases it with a quarter sine
        // wave.
        float l_sin = (l_size-0.2f)/0.8f;
        l_sin = (float)System.Math.Sin(l_sin*(float)System.Math.PI*0.5f);
        //zoomscale should be > 1
        float l_scale = (2.0f-m_zoomScale*l_sin)/Map.Fetch().GetScale();
        // l_scale is the eased target scale divided by the current one, so ScaleAround applies a
        // relative factor. The target runs from the starting scale at size 1 to 2 at size 0.2:
        // with a start scale of 0.5 and size 0.6, sin(pi/4) is about 0.707 and the target is 2 -
        // 1.5*0.707, about 0.94.
        Map.Fetch().ScaleAround(l_scale,l_worldPos.X,l_worldPos.Y);
        Globals.m_scaledWithKeys=true;
      }
    }

    //===============================================================================================
    void ChangeState(int aNewState)
    {
      m_state = aNewState;
      m_stateTime = 0;
    }

    //===============================================================================================
    void UpdateProcess()
    {
    }
    //----------------------------------------------
    const float overlayFade = 1.0f;

    void UpdateTransitionOff()
    {
      // The zoom runs on every frame of this state and stops on its own once the iris reaches 0.2.
      ZoomUpdate(); 

      if (Globals.m_gameAppState.GetClearScreen().GetSize()<=0.2f && m_stateTime>=5.0f)
      {
        int l_endState=m_endState;
        // Any end state other than restart, ENDSTATE_NOWT included, quits.
        switch(l_endState)
        {
          case ENDSTATE_RESTART:    {   Globals.m_gameAppState.Reload();          break;}
          default:                  {   Globals.m_gameAppState.Quit();            break;}
        }
      }
      //fade in nice and slow
      else if (!Fade.Global().IsOn() && m_stateTime>=4.0f)
      {
        // Arguments are a 1 s duration, colour 0, start alpha 0 and end alpha 1.
        Fade.Global().FadeDown(overlayFade,0,0,1);//fade to black
      }
      //pause before
      else if (m_stateTime>1.25f)
      {
        MonkeyObj l_monkey = MonkeyObj.Instance();
        // The animation is started once, and later frames find it already set.
        if (!l_monkey.IsEndZoomAnim())
        {
          l_monkey.SetEndZoomAnim();
        }
      }
    }

    //===============================================================================================
    public void NextButton()
    {
      // Increments the level and then takes the same path as the restart button.
      Globals.m_playData.IncLevel();
      RestartButton();
    }

    //===============================================================================================
    public void QuitButton()
    {
      // ZoomStart runs at the button press, so the iris centre and the zoom baseline are captured
      // before the transition begins.
      ZoomStart();
      ChangeState(STATE_TRANSITION_OFF);
      m_endState = ENDSTATE_QUIT;
    }

    //===============================================================================================
    public void RestartButton()
    {
      ZoomStart();
      ChangeState(STATE_TRANSITION_OFF);
      m_endState = ENDSTATE_RESTART;
    }
  }
}
