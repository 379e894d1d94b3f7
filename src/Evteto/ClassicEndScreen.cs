/*
 * Runs the classic-mode end-of-level panel as a state machine that Update steps once per frame. On
 * activation the screen does one of two things. If the end-world screen has already been shown, it
 * goes straight to sliding the panel in. Otherwise it waits a delay, which is longer after a
 * perfect run and shows a sprite-string effect. After the delay it either hands off to
 * "ClassicEndWorld" or slides the panel up from below the screen. StartScreen fills in the panel
 * when the slide begins. In the process state, a perfect run gets a short timed gold sequence, and
 * replay, next or quit call EndOfLevel and slide the panel back down.
 */
namespace Evteto
{
    public class ClassicEndScreen : UiScreen
    {
        /// <summary>
        /// Screen-specific states that Update switches on next to the base STATE_ constants; as
        /// case labels of one switch they must all differ or the code does not compile.
        /// </summary>
        public const int STATE_WAIT_PERFECT     = 6;
        public const int STATE_ACTIVATE_SCREEN  = 7;

        /// <summary>
        /// Steps of the gold sequence in the process state; it only moves forward, from
        /// GOLD_WAIT_ANIM to GOLD_WAIT_GEMS to GOLD_DONE.
        /// </summary>
        public const int GOLD_WAIT_ANIM			= 0;
        public const int GOLD_WAIT_GEMS 		= 1;
        public const int GOLD_DONE				= 2;

        /// <summary>
        /// Thresholds compared against GetStateTime; the perfect delay is used only when the map
        /// reports a perfect run.
        /// </summary>
        private const float ENDSCREEN_NORMAL_DELAY          = 2.0f;
        private const float ENDSCREEN_PERFECT_DELAY         = 4.0f;
        private const float GOLD_WAIT_ANIM_TIME				= 0.1f;
        private const float GOLD_WAIT_GEMS_TIME				= 0.5f;
        private const float PERFECT_YPOS                    = 80.0f;

        /// <summary>
        /// Static, so the render width is read once when the class is first used; a later width
        /// change is not picked up.
        /// </summary>
        static float PERFECT_XPOS = StartConfig.s_render.m_width * 0.5f;


        public ClassicEndScreen() : base("MenuClassicEndScreen")
        {
            m_perfectDelay = 0.0f;

            m_nextButtonEnabled = true;

            m_goldStatus = GOLD_WAIT_ANIM;

            m_stringEffect = null;

            // The panel starts one screen height below its laid-out place, and m_offset records
            // that displacement so each slide step moves only by the difference.
            m_offset = StartConfig.s_render.m_height;

            m_uiObjects[0].Move(new Sce.PlayStation.Core.Vector2(0.0f, m_offset));

            //align the buttons
            MyUi.ButtonAlign(m_uiObjects[0],s_buttonList, (uint)s_buttonList.Length);
        }

        public override void DoRender()
        {
            if (m_stringEffect != null)
            {
                m_stringEffect.DoRender();
            }

            base.DoRender();
        }

        public override void Update()
        {
            if (m_stringEffect != null)
            {
                m_stringEffect.Update();
            }

            Evteto.MyUi.LockBot( MyUi.ScreenClaim.BOT_SCREEN );

            base.Update();

            switch (GetState())
            {
                case STATE_ACTIVATE:
                    UpdateStateActivate();
                    break;

                case STATE_WAIT_PERFECT:
                    UpdateStateWaitPerfect();
                    break;

                case STATE_ACTIVATE_SCREEN:
                    UpdateStateActivateScreen();
                    break;

                case STATE_DEACTIVATE:
                    UpdateStateDeactivate();
                    break;

                case STATE_PROCESS:
                    UpdateStateProcess();
                    break;
            }
        }

        /// <summary>
        /// Runs once and always leaves this state in the same call. If the end-world screen was
        /// shown, there is no delay. A perfect run gets the perfect object, the effect and the
        /// longer delay, with Nana and gems hidden. Any other run gets the normal delay.
        /// </summary>
        void UpdateStateActivate()
        {
            Evteto.MyUi.LockTop(MyUi.ScreenClaim.TOP_PERFECT);

            HudScreen hud = HudScreen.Instance();
            if (hud != null)
            {
                hud.EnableButton(false);
            }

            if (Evteto.Globals.m_gameAppState.HasShownEndWorldScreen())
            {
                SetState(STATE_ACTIVATE_SCREEN);
                return;
            }
            else if (Map.Fetch() != null &&
                     Map.Fetch().IsPerfect() == true)
            {
                // A null perfect object only skips enabling it; the effect and the longer delay
                // still apply.
                GameObj animal = Map.Fetch().GetPerfect();
                if (animal != null)
                {
                    animal.Enable();
                }

                m_stringEffect = new Hud.SpriteString(new Sce.PlayStation.Core.Vector2(PERFECT_XPOS, PERFECT_YPOS), null);
                m_perfectDelay = ENDSCREEN_PERFECT_DELAY;

                if (hud != null) 
                {
                    hud.EnableNana(false, false);
                    hud.EnableGems(false);
                }
            }
            else
            {
                m_perfectDelay = ENDSCREEN_NORMAL_DELAY;
            }

            SetState(STATE_WAIT_PERFECT);
        }

        /// <summary>
        /// Once state time reaches the delay, there are two outcomes. With m_level at 11 and the
        /// credits-map flag clear, this screen activates "ClassicEndWorld" and parks itself in
        /// STATE_NOWT without sliding in. In every other case it moves on to the slide-in.
        /// </summary>
        void UpdateStateWaitPerfect()
        {
            Evteto.MyUi.LockTop( MyUi.ScreenClaim.TOP_PERFECT );

            if (GetStateTime() >= m_perfectDelay)
            {
                if (Evteto.Globals.m_playData.m_level == 11 &&
                    false == Evteto.Globals.m_creditsMapFlag)
                {
                    Activate("ClassicEndWorld");

                    SetState(STATE_NOWT);
                }
                else
                {
                    SetState(STATE_ACTIVATE_SCREEN);
                }
            }
        }

        void UpdateStateActivateScreen()
        {
            // StartScreen fills the panel on the first update of the slide, before the first move.
            if (IsFirstUpdate())
            {
                 StartScreen();
            }

            // k1 goes from 0 to 1 over 0.5 of state time. For example, at 0.25, k1 is 0.5 and yPos
            // is half the height. Moving by yPos minus m_offset keeps the total shift equal to
            // yPos.
            float k1 = System.Math.Min(GetStateTime() * 2.0f, 1.0f);

            float yPos = StartConfig.s_render.m_height * (1.0f - k1);

            Sce.PlayStation.Core.Vector2 offsetPos = new Sce.PlayStation.Core.Vector2(0.0f, yPos - m_offset);
            m_offset = yPos;

            m_uiObjects[0].Move(offsetPos);

            // At full slide the HUD is unhidden and the HUD button, disabled during activation, is
            // turned back on.
            if (k1 >= 1.0f)
            {
                SetState(STATE_PROCESS);

                Evteto.Globals.m_hideHudFlag = false;

                HudScreen.Instance().EnableButton(true);
                HudScreen.Instance().SetButtonSolid(true);
            }
        }

        void UpdateStateDeactivate()
        {
            // Slide-out runs twice as fast as slide-in: yPos rises from 0 to the full height over
            // 0.25 of state time, then the screen goes idle.
            float k1 = System.Math.Min(GetStateTime() * 4.0f, 1.0f);

            float yPos = StartConfig.s_render.m_height * k1;

            Sce.PlayStation.Core.Vector2 offsetPos = new Sce.PlayStation.Core.Vector2(0.0f, yPos - m_offset);
            m_offset = yPos;

            m_uiObjects[0].Move(offsetPos);

            if (k1 >= 1.0f)
            {
                SetState(STATE_NOWT);
            }
        }

        /// <summary>
        /// Both gold thresholds use the time since the process state began. After 0.1 on a perfect
        /// run, the totem animation starts. Once 0.5 has passed in total, the gold refresh is sent.
        /// A run that is not perfect stays in GOLD_WAIT_ANIM.
        /// </summary>
        void UpdateStateProcess()
        {
            switch (m_goldStatus)
            {
                case GOLD_WAIT_ANIM:
                {
                    if (GetStateTime() > GOLD_WAIT_ANIM_TIME &&
                        Map.Fetch().IsPerfect() == true)
                    {
                        m_goldStatus = GOLD_WAIT_GEMS;

                        GameObj totem = Map.Fetch().GetTotemGold();

                        if (totem != null && totem.GetAnim() != null)
                        {
                            totem.GetAnim().Broadcast(ref totem, "anim");
                        }
                    }
                    break;
                }

                case GOLD_WAIT_GEMS:
                {
                    if (GetStateTime() > GOLD_WAIT_GEMS_TIME)
                    {
                        // Now tell the totem to refresh the gem/profile pic, with the gold flag set.
                        m_goldStatus = GOLD_DONE;
                        // The OR with 0x20 sets bit 5, which the level status handlers below read
                        // to show the "gold" components and hide the "face" ones.
                        m_uiObjects[0].Dispatch("refr", new Ui.MessageParam(Map.Fetch().GetGemMask() | 0x20), false);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Presses are handled only in the process state. Replay, next and quit call EndOfLevel,
        /// disable the HUD button and start the slide-out. "shop" opens Pause and leaves this
        /// screen in place. A disabled next, an unknown name or any other state returns
        /// PRESSED_NOWT.
        /// </summary>
        public override int Pressed(string aName, Ui.UiObject aUiObject)
        {
            if (GetState() == STATE_PROCESS)
            {
                EndOfLevel comp = ((EndOfLevel)Evteto.Globals.m_gameUi.FindComponent(EndOfLevel.GetID()));

                bool activated = false;

                switch(aName)
                {
                    case "replay":
                        comp.RestartButton();
                        activated = true;
                        break;

                    case "shop":
                        UiScreen.Call("Pause");
                        return PRESSED_YES;

                    case "next":
                        if (!m_nextButtonEnabled)
                        {
                            break;
                        }

                        comp.NextButton();
                        activated = true;
                        break;

                    case "quit":
                        {
                        comp.QuitButton();
                        activated = true;
                        }
                        break;
                }

                if (activated)
                {
                    HudScreen.Instance().EnableButton(false);
                    SetState(STATE_DEACTIVATE);
                    return PRESSED_YES;
                }
            }

            return PRESSED_NOWT;
        }

        /// <summary>
        /// Fills the panel once per slide-in. It sets the next-button visibility, level title and
        /// number, gems and progress text, then plays the totem animation, saves and shows tips.
        /// </summary>
        void StartScreen()
        {
			m_soundHandle = AudioData.PlayEffect(AudioData.Common.m_buttonSwipe);

            m_nextButtonEnabled = (true == Globals.m_saveData.IsNextLevelAvailable(Globals.m_playData));

            // Hide the next level button on the last screen
            if (Evteto.Globals.m_playData.m_level == 11 && 
                Evteto.Globals.m_playData.m_world == 3)
            {
                m_nextButtonEnabled = false;
                m_uiObjects[0].Enable("progress1", false);
                m_uiObjects[0].Enable("background", false);
            }

            Ui.UiObject aobj = m_uiObjects[0].FindChild("next");
            if ( null != aobj ) 
            {
                // The "hide" message carries 1 when the next button is disabled and 0 when it is
                // enabled.
                aobj.Dispatch( "hide", new Ui.MessageParam(m_nextButtonEnabled == true ? 0 : 1), false );
            }

            string levelName = Evteto.Globals.m_langDatabase.FindString( Evteto.Globals.m_gameData.m_worlds[Evteto.Globals.m_playData.m_world].m_levels[Evteto.Globals.m_playData.m_level].m_titleString );
            m_uiObjects[0].SetString("level_name", levelName);

            // World and level are shown 1-based: world 0, level 4 formats as 1 and 5.
            m_levelNumber = string.Format(Evteto.Globals.m_langDatabase.FindString("INTRO_LEVEL_NUMBER"),
                                          Evteto.Globals.m_playData.m_world+1, Evteto.Globals.m_playData.m_level+1 );
            m_uiObjects[0].SetString("level_number", m_levelNumber);

            // This first refresh uses the plain gem mask without bit 5; the gold variant is sent
            // later from the process state.
            m_uiObjects[0].Dispatch("refr", new Ui.MessageParam(Map.Fetch().GetGemMask()), false);

            // Index of the following level, wrapping into the next world. The last level of world
            // 0 gives level 0 of world 1.
            int nextWorldFind = (int)Globals.m_playData.m_world;
            int nextLevelFind = (int)Globals.m_playData.m_level;

            nextLevelFind++;
            if (nextLevelFind == GameData.NUM_LEVELS_PER_WORLD)
            {
                nextLevelFind = 0;
                nextWorldFind++;
            }

            // With next available, the progress text and background are hidden. Otherwise next is
            // disabled. The progress line is then hidden when no next world exists, or set to the
            // gem count still needed.
            if (m_nextButtonEnabled == true)
            {
                m_uiObjects[0].Enable("progress1", false);
                m_uiObjects[0].Enable("background", false);
            }
            else
            {
                if (nextWorldFind >= GameData.NUM_WORLDS)
                {
                    m_uiObjects[0].Enable("progress1", false);
                }
                else
                {
                    // For example, 12 gems required and 9 collected gives 3 and the plural string.
                    // A result of 0 or 1 uses the single-gem string.
                    uint neededGems = Evteto.Globals.m_gameData.m_worlds[nextWorldFind].m_levels[nextLevelFind].m_gemsRequired - Evteto.Globals.m_saveData.GemsCollected();

                    if (neededGems > 1)
                    {
                        m_progressMessage = string.Format(Evteto.Globals.m_langDatabase.FindString("NEXT_LEVEL_X_GEMS_REQUIRED"), neededGems);
                    }
                    else
                    {
                        m_progressMessage = string.Format(Evteto.Globals.m_langDatabase.FindString("NEXT_LEVEL_1_GEM_REQUIRED"), neededGems);
                    }
                    m_uiObjects[0].SetString("progress1", m_progressMessage);
                }

                m_uiObjects[0].Enable("next", false);
            }

            // The handlers below take m_float from "actv" as the widget alpha, so 1.0 makes it
            // fully opaque.
            m_uiObjects[0].Dispatch("actv", new Ui.MessageParam(1.0f), true);

            GameObj t = Map.Fetch().GetTotem();
            if (t != null && t.GetAnim() != null)
            {
                t.GetAnim().Broadcast(ref t, "anim");
            }

            SaveData.Game.Save();
            Banner.EndOfLevelTips();
        }


        /// <summary>
        /// Button names passed to ButtonAlign in the constructor, in this order.
        /// </summary>
        private static string[] s_buttonList = new string[] { "next",
                                                              "replay",
                                                              "quit" };

        private string m_progressMessage;
        
        /// <summary>
        /// Holds one of the GOLD_ constants; it is set to GOLD_WAIT_ANIM only in the constructor.
        /// </summary>
        private int m_goldStatus;

        private bool m_nextButtonEnabled;
        
        private float m_perfectDelay;
        
        /// <summary>
        /// Current vertical displacement of the panel, from 0 (in place) to the screen height
        /// (fully below).
        /// </summary>
        private float m_offset;

        private uint m_soundHandle;

        private string m_levelNumber;

        // Effects
        private Hud.SpriteString m_stringEffect;
    }
}
