/*
 * Shows the end-of-world summary for the current world (m_playData.m_world) and decides where the
 * "next" press leads. Update calls base.Update, then runs a handler for the state that GetState
 * reports. Activation ramps the "actv" message on the screen's first UI object from 0 to 1. On the
 * first activation frame it also fills the title, gem total, per-level and perfect-count
 * components, then enters an idle process state. On "next", world index 3 goes to the credits map
 * through RestartButton; every other world marks the end-world screen as shown and activates
 * "ClassicEnd".
 */
using System;
using Render;
using Ui;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace Evteto
{

  public class ClassicEndWorldScreen : UiScreen
  {

    public ClassicEndWorldScreen()
      : base("MenuClassicEndWorldScreen")
    {
      // Sets the first UI object to activation 0 at construction, before any Update runs.
      m_uiObjects[0].Dispatch("actv", new MessageParam(0.0f), true);
    }

    public override void DoRender()
    {
      base.DoRender();
    }

    public override void Update()
    {
      MyUi.LockBot(MyUi.ScreenClaim.BOT_SCREEN);
      base.Update();

      switch (GetState()) {
        case STATE_ACTIVATE:
          UpdateStateActivate();
          break;

        case STATE_DEACTIVATE:
          UpdateStateDeactivate();
          break;

        case STATE_PROCESS:
          UpdateStateProcess();
          break;
      }
    }

    void UpdateStateActivate()
    {
      if (IsFirstUpdate()) {
        StartScreen();
      }
      // Ramps at 2 per second, so activation reaches 1 after 0.5 s. Min caps it at 1, so the
      // switch to STATE_PROCESS fires once v reaches exactly 1.
      float v = System.Math.Min(GetStateTime() * 2.0f, 1.0f);
      
      m_uiObjects[0].Dispatch("actv", new MessageParam(v), true);
      if (v >= 1.0f) {
        SetState(STATE_PROCESS);
      }
    }

    void UpdateStateDeactivate()
    {
      // Runs twice as fast as activation, reaching 1 after 0.25 s. It is dispatched as 1 - v, so
      // the objects ramp back down to 0 before STATE_NOWT.
      float v = System.Math.Min(GetStateTime() * 4.0f, 1.0f);
      m_uiObjects[0].Dispatch("actv", new MessageParam(1.0f-v), true);
      if (v >= 1.0f) {
        SetState(STATE_NOWT);
      }
    }

    void UpdateStateProcess()
    {
    }
      
    public override int Pressed(string aName, Ui.UiObject aUiObject)
    {
      if (aName == "next")
      {
        // World index 3 sets the flag that Credits clears when it finishes. Credits then activates
        // "ClassicEnd" itself, the same route the else branch takes.
        if (Globals.m_playData.m_world == 3)
        {
          Globals.m_creditsMapFlag = true;

          Globals.m_gameAppState.RestartButton();
        }
        else
        {
          Globals.m_gameAppState.SetShownEndWorldScreen();
          UiScreen.Activate("ClassicEnd");
        }
      }
      // Every press, handled or not, reports PRESSED_NOWT.
      return(PRESSED_NOWT);
    }

    private void StartScreen()
    {
      m_uiObjects[0].Dispatch("actv", new MessageParam(0.0f), true);

      Ui.UiObject.Component comp = m_uiObjects[0].FindComponent("title");
      if (comp != null)
      {
        // The world index is zero-based here, so index 0 is shown as 1.
        string temp = string.Format(Globals.m_langDatabase.FindString("WORLD_COMPLETE_TITLE"),
          ((int)Globals.m_playData.m_world + 1));
        comp.CopyString(temp);
      }

      comp = m_uiObjects[0].FindComponent("total");
      if (comp != null)
      {
        int total = 0;
        // Sums the classic gem count of every level in the current world, using
        // SaveData.GemFlagsToCount on each level's flags.
        for (int i = 0; i < SaveData.NUM_LEVELS_PER_WORLD; ++i)
        {
          total += (int)SaveData.GemFlagsToCount( Globals.m_saveData.m_worlds[(int)Globals.m_playData.m_world].m_levels[i].m_classicGems );
        }

        string temp = string.Format(Globals.m_langDatabase.FindString("WORLD_COMPLETE_TOTAL"),
          total, 60);
        comp.CopyString(temp);
      }

      int perfectCount = 0;
      for (int i = 0; i < SaveData.NUM_LEVELS_PER_WORLD; ++i)
      {
        string temp = "level" + i.ToString("00");
        
        comp = m_uiObjects[0].FindComponent(temp);

        // A level counts as perfect when its generic flags have FLAG_COMPLETED_PERFECT set,
        // whether or not its "levelNN" component exists.
        bool perfect = !( 0 == ( Globals.m_saveData.m_worlds[(int)Globals.m_playData.m_world].m_levels[i].m_genericFlags &
          SaveData.FLAG_COMPLETED_PERFECT ) );
 
        if (perfect)
        {
          perfectCount++;
        }
        if (comp != null)
        {
          // Packs the level's classic gem flags with the level index shifted left by 8. For
          // example, level 3 with gem flags 5 gives 5 | 768 = 773, and 805 once the perfect bit 32
          // is added.
          uint mess = (uint)Globals.m_saveData.m_worlds[(int)Globals.m_playData.m_world].m_levels[i].m_classicGems |
            (uint)(i << 8);

          if (perfect)
          {
            mess |= 32u;
          }

          comp.m_childObj.Dispatch( "refr", new MessageParam(mess), false);
        }
      }

      // When exactly one level is perfect, the "perfect" component keeps whatever text it already
      // had.
      if (perfectCount != 1)
      {
        comp = m_uiObjects[0].FindComponent("perfect");
        if (comp != null)
        {
          string temp = string.Format(Globals.m_langDatabase.FindString("WORLD_PERFECT_TOTAL"), perfectCount);
          comp.CopyString(temp);
        }
      }
    }

  }

}
