namespace Evteto
{
    /// <summary>
    /// Chase mode: the player must reach home before the recorded ghost run ends or the HUD timer
    /// expires, after a 3-2-1-GO countdown.
    /// </summary>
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

            s_baseColour = new uint[]
            {
                Utils.MAKE_RGBA(255, 255, 0, 0),
                Utils.MAKE_RGBA(255, 255, 0, 0),
                Utils.MAKE_RGBA(255, 255, 0, 0),
                Utils.MAKE_RGBA(0, 255, 0, 0)
            };

            // A non-positive time limit means the mode has no HUD timer, so HasTimerRunOut can
            // only end it if a timer was added.
            if (aChallenge.m_data[1] > 0)
            {
                m_hud.AddTimer(aChallenge.m_data[1]);
            }

            m_hud.Finalise(aChallenge);

            m_timer = 0.0f;
            // Starting at -1 forces the first SetDigits call to see a change at index 0 and set
            // the "3" string.
            m_currentIndex = -1;
            m_firstUpdate = true;

            float xPos = StartConfig.s_render.m_width * 0.5f;
            float yPos = StartConfig.s_render.m_height * 0.5f - 52.0f;

            m_current = new Ui.UiString();
            m_current.Init(Globals.m_plokFont, 2.0f * Globals.m_uiScale, xPos, yPos, Ui.UiString.TEXT_ALIGN_HCENTRE);
            // Starts fully transparent; SetDigits supplies colour and alpha from the first frame
            // on.
            m_current.SetColour(0);
        }

        public override void Update()
        {
            base.Update();

            if (m_firstUpdate)
            {
                // Playback is restarted on the first gameplay frame so the ghost and the countdown
                // begin together after the intro.
                GhostData.StartPlayback();
                m_firstUpdate = false;
            }

            // The countdown runs at 1.5x real time, so each digit lasts about 0.67 s and GO shows
            // at about 2 s.
            m_timer += App.Manager.GetUpdateTime() * 1.5f;
            SetDigits(1.0f);

            // Completion is tested before failure, so reaching home on the same frame the ghost
            // finishes counts as a win.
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
            // The ghost is restarted every intro frame, holding it at its start until gameplay
            // begins.
            GhostData.StartPlayback();
            SetDigits(anAlpha);
            DoRender();
        }

        private void SetDigits(float anAlpha)
        {
            // Whole seconds of the scaled timer pick the entry: 0..2 are digits, 3 is GO, 4 and
            // above hide the text.
            int newIndex = (int)m_timer;

            if (newIndex != m_currentIndex)
            {
                m_currentIndex = newIndex;

                if (newIndex < 4)
                {
                    // The monkey's hold is released only when GO appears, so it cannot be launched
                    // during the digits.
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

            // Clamped so the colour lookup stays inside the four entries once the text is hidden.
            if (newIndex > 3)
            {
                newIndex = 3;
            }

            float a = anAlpha;
            // Fractional part of the current step, 0..1; e.g. m_timer 2.5 gives index 2 and scale
            // 0.5.
            float scale = m_timer - newIndex;

            // Fade over each step: with alpha 1, a is 1 until scale is about 0.14, then reaches 0
            // near scale 0.86.
            a = Utils.Clamp(0.0f, anAlpha + 0.2f - scale * 1.4f, 1.0f);

            uint colour = s_baseColour[newIndex] |
                          Utils.MAKE_RGBA(0, 0, 0, (uint)(255.0f * a));

            m_current.SetColour(colour);
            // The text grows quadratically each step: scale 0 gives 2x, scale 1 gives 9x the UI
            // scale.
            m_current.SetFontScale((2 + scale * scale * 7.0f) * Globals.m_uiScale);

            float xPos = StartConfig.s_render.m_width * 0.5f;
            float yPos = StartConfig.s_render.m_height * 0.5f - 52.0f;
            // The text drifts down up to 20 pixels across each step from the same centre as the
            // constructor.
            m_current.SetPos(new Sce.PlayStation.Core.Vector2(xPos, yPos + 20.0f * scale));
        }

        // attributes
        private float m_timer;
        private int m_currentIndex;
        private bool m_firstUpdate;
        private Ui.UiString m_current;

        private string[] m_countdownHash;
        static uint[] s_baseColour;
    }


    /// <summary>
    /// Squash mode: a set number of caterpillars must hit the ground before the level ends or the
    /// timer runs out.
    /// </summary>
    public class CaterpillarSquashChallenge : ChallengeMode
    {
        public CaterpillarSquashChallenge(GameData.Challenge aChallenge)
        {
            m_hud.AddCountdown(Globals.m_uiPage.FindFrame("icon_caterpillar"), 0);

            if (aChallenge.m_data[1] > 0)
            {
                m_hud.AddTimer(aChallenge.m_data[1]);
            }

            m_hud.Finalise(aChallenge);

            m_caterpillarCount = aChallenge.m_data[0];
            m_hud.UpdateCountdown(m_caterpillarCount);

            // Handlers are chained: the previous handler is kept and called after this one sees
            // each event.
            m_oldHandler = GameEvent.AddHandler(GameEventHandler);
        }

        public override void Update()
        {
            base.Update();

            // Checked first, so the last squash wins even on the frame the level ends.
            if (m_caterpillarCount == 0)
            {
                Globals.m_gameAppState.ChallengeCompleted();
            }
            else if (Globals.m_gameAppState.IsEndOfLevel() ||
                     m_hud.HasTimerRunOut())
            {
                Globals.m_gameAppState.ChallengeFailed();
            }
        }

        public override string GetName()
        {
            return "caterpillarsquash";
        }

        public override int GetIndex()
        {
            return ChallengeMode.INDEX_CATERPILLAR_SQUASH;
        }

        private void HitCaterpillar()
        {
            // Clamped at zero so extra hits after the goal cannot make the count negative.
            m_caterpillarCount = System.Math.Max(m_caterpillarCount - 1, 0);
            m_hud.UpdateCountdown(m_caterpillarCount);
        }

        static void GameEventHandler(int anEvent, GameObj anObject)
        {
            // The handler is static and finds its instance through the current challenge mode, so
            // it assumes that mode is this type.
            CaterpillarSquashChallenge challenge = (CaterpillarSquashChallenge)Evteto.Globals.m_gameAppState.GetChallengeMode();

            if (anEvent == GameEvent.EVENT_CATERPILLAR_HIT_GROUND)
            {
                challenge.HitCaterpillar();
            }

            if (challenge.m_oldHandler != null)
            {
                challenge.m_oldHandler(anEvent, anObject);
            }
        }

        // Attributes
        private int m_caterpillarCount;

        private GameEvent.Handler m_oldHandler;
    }


    /// <summary>
    /// On-par mode: the level must be finished with no more launches than allowed, within any time
    /// limit.
    /// </summary>
    public class OnParChallenge : ChallengeMode
    {
        public OnParChallenge(GameData.Challenge aChallenge)
        {
            m_numTwangsAvailable = aChallenge.m_data[0];
            m_numTwangsUsed = 0;
            m_failed = false;

            m_hud.AddCountup(m_numTwangsAvailable);

            if (aChallenge.m_data[1] > 0)
            {
                m_hud.AddTimer(aChallenge.m_data[1]);
            }

            m_hud.Finalise(aChallenge);

            m_oldHandler = GameEvent.AddHandler(GameEventHandler);
        }

        public override void Update()
        {
            // The HUD is refreshed before the base update so it shows the count from the latest
            // events.
            m_hud.UpdateCountup(m_numTwangsUsed);
            base.Update();

            if (Globals.m_gameAppState.IsEndOfLevel() ||
                MonkeyObj.Instance().HasReachedHome())
            {
                // The achievement needs at least one launch left unused at the finish.
                if (m_numTwangsAvailable - m_numTwangsUsed >= 1)
                {
                    Globals.m_saveData.m_achievements.Award(SaveData.ACHIEVEMENT_BIRDIE);
                }

                Globals.m_gameAppState.ChallengeCompleted();
            }
            else if (m_failed ||
                     m_hud.HasTimerRunOut())
            {
                Globals.m_gameAppState.ChallengeFailed();
            }
        }

        public override string GetName()
        {
            return "onpar";
        }

        public override int GetIndex()
        {
            return ChallengeMode.INDEX_ON_PAR;
        }

        static void GameEventHandler(int anEvent, GameObj anObject)
        {
            OnParChallenge challenge = (OnParChallenge)Evteto.Globals.m_gameAppState.GetChallengeMode();

            if (anEvent == GameEvent.EVENT_TWANG)
            {
                challenge.TwangUsed();
            }
            else if (anEvent == GameEvent.EVENT_MONKEY_LANDED)
            {
                challenge.MonkeyLanded();
            }

            if (challenge.m_oldHandler != null)
            {
                challenge.m_oldHandler(anEvent, anObject);
            }
        }

        private void TwangUsed()
        {
            // Capped at the allowance, so the used count never exceeds what the HUD can show.
            m_numTwangsUsed = System.Math.Min(m_numTwangsUsed + 1, m_numTwangsAvailable);
        }

        private void MonkeyLanded()
        {
            // Failure is decided on landing, not on launch, so the last allowed launch can still
            // reach home.
            if (m_numTwangsUsed >= m_numTwangsAvailable)
            {
                m_failed = true;
            }
        }


        // Attributes
        private int m_numTwangsAvailable;
        private int m_numTwangsUsed;
        private bool m_failed;

        private GameEvent.Handler m_oldHandler;
    }


    /// <summary>
    /// Hornet chase mode: a swarm follows the hammocks the monkey touches, and being stung by a
    /// hornet fails the challenge.
    /// </summary>
    public class StingInTheTailChallenge : ChallengeMode
    {
        private const int MAX_TARGETS = 4;
        /// <summary>
        /// Horizontal distance from a hammock where the swarm pauses before its final strike.
        /// </summary>
        private static float PARTIAL_DISTANCE = 120.0f;

        /// <summary>
        /// Flow: STARTED waits, WAIT_TARGET picks a hammock, PARTIAL_MOVE flies beside it,
        /// PARTIAL_MOVE_WAIT holds, FINAL_MOVE strikes it and returns to WAIT_TARGET.
        /// </summary>
        enum STATE
        {
            STATE_NOWT,
            STATE_STARTED,
            STATE_WAIT_TARGET,
            STATE_PARTIAL_MOVE,
            STATE_PARTIAL_MOVE_WAIT,
            STATE_FINAL_MOVE,
        }

        public StingInTheTailChallenge(GameData.Challenge aChallenge)
        {
            if (aChallenge.m_data[1] > 0)
            {
                m_hud.AddTimer(aChallenge.m_data[1]);
            }

            m_hud.Finalise(aChallenge);

            m_oldHandler = GameEvent.AddHandler(GameEventHandler);

            m_state = STATE.STATE_NOWT;
            m_numTargets = 0;

            m_proxyHive = null;
            m_hammocTarget = null;
            m_targets = new Sce.PlayStation.Core.Vector2[MAX_TARGETS];

            m_hivePos = m_targetPos = new Sce.PlayStation.Core.Vector2(0, 0);

            m_hit = false;
        }

        public override void Update()
        {
            base.Update();

            switch (m_state)
            {
                case STATE.STATE_STARTED: UpdateStarted(); break;
                case STATE.STATE_WAIT_TARGET: UpdateWaitTarget(); break;
                case STATE.STATE_PARTIAL_MOVE: UpdatePartialMove(); break;
                case STATE.STATE_PARTIAL_MOVE_WAIT: UpdatePartialMoveWait(); break;
                case STATE.STATE_FINAL_MOVE: UpdateFinalMove(); break;
            }

            if (Globals.m_gameAppState.IsEndOfLevel() ||
                MonkeyObj.Instance().HasReachedHome())
            {
                Globals.m_gameAppState.ChallengeCompleted();
            }
            else if (m_hit ||
                     m_hud.HasTimerRunOut())
            {
                Globals.m_gameAppState.ChallengeFailed();
            }
        }

        public override string GetName()
        {
            return "stinginthetail";
        }

        public override int GetIndex()
        {
            return ChallengeMode.INDEX_STING_IN_THE_TAIL;
        }

        /// <summary>
        /// Only the first hive reported is used; later calls return false and change nothing.
        /// </summary>
        public bool SetHive(CritterHiveObj aHive)
        {
            if (m_proxyHive == null)
            {
                m_proxyHive = aHive;
                m_hivePos = aHive.GetPos();

                // The swarm waits half a second after the hive is set before it can move.
                SetState(STATE.STATE_STARTED, 0.5f);

                return true;             
            }

            return false;
        }

        /// <summary>
        /// Hits count only while the swarm strikes or waits for a new hammock, not during the
        /// approach.
        /// </summary>
        public bool ShouldHitPlayer()
        {
            return m_state == STATE.STATE_FINAL_MOVE || m_state == STATE.STATE_WAIT_TARGET;
        }

        // Helpers
        private void SetState(STATE aNewState, float aDuration)
        {
            m_state = aNewState;
            m_stateTime = 0.0f;
            m_stateDuration = aDuration;
        }

        private void TouchHammoc(GameObj aHammoc)
        {
            // Touching the same hammock again adds no target; only a change of hammock does.
            if (aHammoc != m_hammocTarget)
            {
                m_hammocTarget = aHammoc;
                AddTarget(aHammoc.GetPos());
            }
        }

        private void HitByHornet()
        {
            m_hit = true;
        }

        /// <summary>
        /// Keeps at most MAX_TARGETS; when full, the newest overwrites the last entry, so the
        /// oldest pending targets are kept.
        /// </summary>
        private void AddTarget(Sce.PlayStation.Core.Vector2 aTarget)
        {
            int i = m_numTargets;

            if (m_numTargets < MAX_TARGETS)
            {
                m_numTargets++;
            }
            else
            {
                i--;
            }

            m_targets[i] = aTarget;
        }

        /// <summary>
        /// Drops the front target and shifts the rest down; callers only call it with at least one
        /// target.
        /// </summary>
        private void RemoveTarget()
        {
            for (int i = 1; i < m_numTargets; ++i)
            {
                m_targets[i - 1] = m_targets[i];
            }

            m_numTargets--;
        }


        // Update Handlers
        void UpdateStarted()
        {
            // Burn time before the first shot
            m_stateTime += Globals.m_timeStep;

            if (m_stateTime >= m_stateDuration)
            {
                SetState(STATE.STATE_WAIT_TARGET, 0.0f);
            }
        }

        void UpdateWaitTarget()
        {
            if (m_numTargets > 0)
            {
                // The pause point sits on the hive's side of the hammock, PARTIAL_DISTANCE away
                // and 20 units lower on the y axis.
                if ((m_hivePos-m_targets[0]).X < 0.0f)
                {
                    m_targetPos = m_targets[0] + new Sce.PlayStation.Core.Vector2(-PARTIAL_DISTANCE, 20.0f);
                }
                else
                {
                    m_targetPos = m_targets[0] + new Sce.PlayStation.Core.Vector2(PARTIAL_DISTANCE, 20.0f);
                }

                // A single pending target gives a slower 2 s approach; a backlog gives 1 s.
                SetState(STATE.STATE_PARTIAL_MOVE, m_numTargets > 1 ? 1.0f : 2.0f);
            }
        }

        void UpdatePartialMove()
        {
            // Time advances by the queue length each frame, so the swarm speeds up when more
            // hammocks are pending; e.g. 3 targets move three times as fast.
            float timeStep = m_numTargets * Globals.m_timeStep;

            // Clamped so the interpolation never overshoots the target.
            m_stateTime = System.Math.Min(m_stateTime + timeStep , m_stateDuration);

            float interpolate = Utils.LerpQuadratic(m_stateTime / m_stateDuration);

            Sce.PlayStation.Core.Vector2 pos = Utils.Lerp(m_hivePos, m_targetPos, interpolate);
            m_proxyHive.SetSwarmPos(pos);

            if (m_stateTime >= m_stateDuration)
            {
                // MAX_TARGETS is used here as the pause length in seconds (4).
                SetState(STATE.STATE_PARTIAL_MOVE_WAIT, MAX_TARGETS);
            }
        }

        void UpdatePartialMoveWait()
        {
            m_stateTime += Globals.m_timeStep;

            // The pause is cut short as soon as another hammock is queued.
            if (m_stateTime >= m_stateDuration || (m_numTargets > 1))
            {
                SetState(STATE.STATE_FINAL_MOVE, 1.0f);
            }
        }

        void UpdateFinalMove()
        {
            float timeStep = m_numTargets * Globals.m_timeStep;

            m_stateTime = System.Math.Min(m_stateTime + timeStep, m_stateDuration);

            float interpolate = Utils.LerpQuadratic(m_stateTime / m_stateDuration);
         
            Sce.PlayStation.Core.Vector2 pos = Utils.Lerp(m_targetPos, m_targets[0], interpolate);
            m_proxyHive.SetSwarmPos(pos);

            if (m_stateTime >= m_stateDuration)
            {
                // The strike end becomes the start of the next approach, so movement stays
                // continuous.
                m_hivePos = pos;
                RemoveTarget();
                SetState(STATE.STATE_WAIT_TARGET, 0.0f);
            }
        }


        // Event handler
        static void GameEventHandler(int anEvent, GameObj anObject)
        {
            StingInTheTailChallenge challenge = (StingInTheTailChallenge)Evteto.Globals.m_gameAppState.GetChallengeMode();

            if (anEvent == GameEvent.EVENT_MONKEY_HIT_HAMMOC)
            {
                challenge.TouchHammoc(anObject);
            }
            else if (anEvent == GameEvent.EVENT_HIT_LADYBIRD)
            {
                // Only hornets fail the challenge; other critters under this event are ignored
                // here.
                if (anObject.GetType() == GameObj.Type.TYPE_CRITTER_HORNET)
                {
                    challenge.HitByHornet();
                }
            }

            if (challenge.m_oldHandler != null)
            {
                challenge.m_oldHandler(anEvent, anObject);
            }

        }



        // Attributes
        STATE m_state;
        float m_stateTime;
        float m_stateDuration;

        CritterHiveObj m_proxyHive;
        GameObj m_hammocTarget;

        Sce.PlayStation.Core.Vector2 m_hivePos;
        Sce.PlayStation.Core.Vector2 m_targetPos;
        int m_numTargets;
        Sce.PlayStation.Core.Vector2[] m_targets;

        GameEvent.Handler m_oldHandler;

        bool m_hit;
    }
}
