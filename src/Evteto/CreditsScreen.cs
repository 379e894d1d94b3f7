/*
 * Scrolls the text of a credits menu screen upwards and returns to "Options" when the scroll time
 * runs out or "back" is pressed. Activation first puts every string component back at its start
 * position, then ramps the "actv" message to 1 over 0.25 s. The process state moves the strings,
 * and deactivation ramps "dact" down from 1 to 0.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace Evteto
{

  public class CreditsScreen : UiScreen
  {

    public CreditsScreen()
      : base("MenuCreditsScreen")
    {
    }

    public override void DoRender()
    {
      base.DoRender();
    }

    public override void Update()
    {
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
        // Resetting positions on the first activation frame makes the scroll start over each time
        // the screen is shown.
        for (int j = 0; j < m_uiObjects[0].GetNumComponents(); ++j) {
          Ui.UiObject.Component comp = m_uiObjects[0].GetComponent(j);
          if (comp.m_renderObj != null && comp.m_renderObj.GetType() == Render.RenderObj.TYPE_UISTRING) {
            comp.SetPos(comp.GetStartPos());
          }
        }
      }
      float v = System.Math.Min(GetStateTime() * 4.0f, 1.0f);
      m_uiObjects[0].Dispatch("actv", new Ui.MessageParam(v), true);
      if (v >= 1.0f) {
        SetState(STATE_PROCESS);
      }
    }

    void UpdateStateDeactivate()
    {
      float v = System.Math.Min(GetStateTime() * 4.0f, 1.0f);
      m_uiObjects[0].Dispatch("dact", new Ui.MessageParam(1.0f-v), true);
      if (v >= 1.0f) {
        SetState(STATE_NOWT);
      }
    }

    void UpdateStateProcess()
    {
      const float SCROLL_SPEED = 30.0f;
      const float SCROLL_TIME = 37.0f;

      // Strings move up 30 units per second, scaled by the frame's update time, so after
      // SCROLL_TIME of 37 s they have moved about 1110 units.
      Vector2 m = new Vector2(0.0f, -SCROLL_SPEED * App.Manager.GetUpdateTime());
      for (int j = 0; j < m_uiObjects[0].GetNumComponents(); ++j) {
        Ui.UiObject.Component comp = m_uiObjects[0].GetComponent(j);
        // Only components whose render object is a UI string move; other components stay where
        // they are.
        if (comp.m_renderObj != null && comp.m_renderObj.GetType() == Render.RenderObj.TYPE_UISTRING) {
          comp.Move(m);
        }
      }
      if (GetStateTime() >= SCROLL_TIME) {
        UiScreen.Activate("Options");
      }
    }
      
    public override int Pressed(string aName, Ui.UiObject aUiObject)
    {
      int rc = PRESSED_NOWT;

      // Names other than "back" and "shop" return PRESSED_NOWT and do nothing.
      switch (aName) {
        case "back":
          rc = PRESSED_NO;
          UiScreen.Activate("Options");
          break;
        case "shop":
          rc = PRESSED_YES;
          UiScreen.Call("Pause");
          break;
      }
      return(rc);
    }

  }

}
