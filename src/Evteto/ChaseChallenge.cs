/*
 * Runs the chase challenge. A countdown of three, two, one and go grows and fades at the screen's
 * centre while a recorded ghost plays back. The monkey must finish the level or reach home before
 * that playback, or an optional HUD timer, ends. Update starts the playback once, advances the
 * countdown clock and judges the outcome each frame. SetDigits, shared with RenderIntroHud, picks
 * and styles the countdown text, and it releases the monkey's chase hold at go.
 */
namespace Evteto
{
    public class ChaseChallenge : ChallengeMode
    {
        public ChaseChallenge(GameData.Challenge aChallenge)
        {
            m_countdownHash = new string[]
            {
                "CHASE_COUNTDOWN_3",
                "CHASE_COUNTDOWN_2",
                "CHASE_COUNTDOWN_1",
                "CHASE_COUNTDOWN_GO"
            };

            // Indexed by countdown step: the three digits share one colour and go has its own,
            // with the alpha byte left zero for SetDigits to fill.
            s_baseColour = new uint[]
            {
                Utils.MAKE_RGBA(255, 255, 0, 0),
                Utils.MAKE_RGBA(255, 255, 0, 0),
                Utils.MAKE_RGBA(255, 255, 0, 0),
                Utils.MAKE_RGBA(0, 255, 0, 0)
            };

            // Only a positive second data value adds a timer, and that timer running out fails the
            // challenge.
            if (aChallenge.m_data[1] > 0)
            {
                m_hud.AddTimer(aChallenge.m_data[1]);
            }

            m_hud.Finalise(aChallenge);

            m_timer = 0.0f;
            m_currentIndex = -1;
            m_firstUpdate = true;

            float xPos = StartConfig.s_render.m_width * 0.5f;
            float yPos = StartConfig.s_render.m_height * 0.5f - 52.0f;

            m_current = new Ui.UiString();
            m_current.Init(Globals.m_plokFont, 2.0f * Globals.m_uiScale, xPos, yPos, Ui.UiString.TEXT_ALIGN_HCENTRE);
            m_current.SetColour(0);
        }

        public override void Update()
        {
            base.Update();

            if (m_firstUpdate)
            {
                GhostData.StartPlayback();
                m_firstUpdate = false;
            }

            // The clock gains 1.5 countdown steps a second, so each of the four texts lasts two
            // thirds of a second.
            m_timer += App.Manager.GetUpdateTime() * 1.5f;
            SetDigits(1.0f);

            // Success is checked first, so a frame that both finishes and runs out counts as
            // completed.
            if (Globals.m_gameAppState.IsEndOfLevel() ||
                MonkeyObj.Instance().HasReachedHome())
            {
                Globals.m_gameAppState.ChallengeCompleted();
            }
            else if (GhostData.PlaybackHasEnded() ||
                     m_hud.HasTimerRunOut())
            {
                Globals.m_gameAppState.ChallengeFailed();
            }
        }

        public override string GetName()
        {
            return "chase";
        }

        public override int GetIndex()
        {
            return ChallengeMode.INDEX_CHASE;
        }

        public override void DoRender()
        {
            base.DoRender();

            if (m_current.IsVisible())
            {
                m_current.DoRender();
            }
        }

        public override void RenderIntroHud(float anAlpha)
        {
            base.RenderIntroHud(anAlpha);
            GhostData.StartPlayback();
            SetDigits(anAlpha);
            DoRender();
        }

        private void SetDigits(float anAlpha)
        {
            int newIndex = (int)m_timer;

            if (newIndex != m_currentIndex)
            {
                m_currentIndex = newIndex;

                if (newIndex < 4)
                {
                    // Step 3 is go, and only then is the monkey let out of its chase hold.
                    if (newIndex == 3 &&
                        MonkeyObj.Instance() != null)
                    {
                        MonkeyObj.Instance().ClearChaseHold();
                    }
                    m_current.SetString(Globals.m_langDatabase.FindString(m_countdownHash[newIndex]));
                }
                else
                {
                    m_current.Enable(false);
                }
            }

            // Past go the index stays 3 for the colour lookup, while scale grows past 1 and the
            // alpha clamps to 0.
            if (newIndex > 3)
            {
                newIndex = 3;
            }

            float a = anAlpha;
            float scale = m_timer - newIndex;

            // At m_timer 1.5 the step is 1 and scale is 0.5, so alpha is 1 + 0.2 - 0.7 = 0.5. The
            // font scale is then 2 + 0.25 × 7 = 3.75 times the UI scale, drawn 10 units lower.
            a = Utils.Clamp(0.0f, anAlpha + 0.2f - scale * 1.4f, 1.0f);

            uint colour = s_baseColour[newIndex] |
                          Utils.MAKE_RGBA(0, 0, 0, (uint)(255.0f * a));

            m_current.SetColour(colour);
            m_current.SetFontScale((2 + scale * scale * 7.0f) * Globals.m_uiScale);

            float xPos = StartConfig.s_render.m_width * 0.5f;
            float yPos = StartConfig.s_render.m_height * 0.5f - 52.0f;
            m_current.SetPos(new Sce.PlayStation.Core.Vector2(xPos, yPos + 20.0f * scale));
        }

        // attributes
        private float m_timer;
        private int m_currentIndex;
        private bool m_firstUpdate;
        private Ui.UiString m_current;

        private string[] m_countdownHash;
        /// <summary>
        /// This field is static, so every chase challenge shares the table the latest constructor
        /// set.
        /// </summary>
        static uint[] s_baseColour;
    }
}
