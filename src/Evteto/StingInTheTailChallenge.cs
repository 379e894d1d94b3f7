/*
 * Runs a challenge where a hornet swarm chases the monkey from hammoc to hammoc. The static event
 * handler, chained in front of the previous handler, queues the position of each newly touched
 * hammoc. The first hive passed to SetHive becomes the proxy whose swarm Update moves through a
 * state machine: wait, then a curved move to a point beside the oldest target, a pause, and a
 * final dive onto it. Reaching home or the level's end completes the challenge; a hornet hit or an
 * expired timer fails it.
 */
namespace Evteto
{
    public class StingInTheTailChallenge : ChallengeMode
    {
        private const int MAX_TARGETS = 4;
        /// <summary>
        /// Horizontal distance from the target at which the swarm pauses before its final move.
        /// </summary>
        private static float PARTIAL_DISTANCE = 120.0f;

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
            // A time limit of zero or less adds no timer, so only a hornet hit can fail the
            // challenge.
            if (aChallenge.m_data[1] > 0)
            {
                m_hud.AddTimer(aChallenge.m_data[1]);
            }

            m_hud.Finalise(aChallenge);

            // The handler it replaces is stored so events still reach it.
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

            // Completion is checked before failure, so a frame that both reaches home and gets hit
            // counts as completed.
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

        public bool SetHive(CritterHiveObj aHive)
        {
            // Only the first hive is used; any later hive gets false and is left alone.
            if (m_proxyHive == null)
            {
                m_proxyHive = aHive;
                m_hivePos = aHive.GetPos();

                // Waits half a second before the swarm starts hunting.
                SetState(STATE.STATE_STARTED, 0.5f);

                return true;             
            }

            return false;
        }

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
            // Touching the same hammoc again queues nothing, but A, B, A queues three targets.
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

        private void AddTarget(Sce.PlayStation.Core.Vector2 aTarget)
        {
            int i = m_numTargets;

            // When the queue is full the newest target overwrites the last slot: with 4 queued, a
            // fifth replaces m_targets[3].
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
        /// Drops the oldest target. It is only called from the final move, which always has at
        /// least one target.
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
                // A hive left of the target pauses 120 units to the target's left and 20 units
                // along Y; otherwise it pauses 120 units to the right.
                if ((m_hivePos-m_targets[0]).X < 0.0f)
                {
                    m_targetPos = m_targets[0] + new Sce.PlayStation.Core.Vector2(-PARTIAL_DISTANCE, 20.0f);
                }
                else
                {
                    m_targetPos = m_targets[0] + new Sce.PlayStation.Core.Vector2(PARTIAL_DISTANCE, 20.0f);
                }

                // A 1-second move when more targets are waiting, 2 seconds when there is only one.
                SetState(STATE.STATE_PARTIAL_MOVE, m_numTargets > 1 ? 1.0f : 2.0f);
            }
        }

        void UpdatePartialMove()
        {
            // Time runs faster by the number of queued targets. With 3 targets, the 1-second move
            // ends after about a third of a second.
            float timeStep = m_numTargets * Globals.m_timeStep;

            // Clamping keeps the interpolation at or below 1, so the swarm ends exactly at
            // m_targetPos.
            m_stateTime = System.Math.Min(m_stateTime + timeStep , m_stateDuration);

            float interpolate = Utils.LerpQuadratic(m_stateTime / m_stateDuration);

            Sce.PlayStation.Core.Vector2 pos = Utils.Lerp(m_hivePos, m_targetPos, interpolate);
            m_proxyHive.SetSwarmPos(pos);

            if (m_stateTime >= m_stateDuration)
            {
                // Pauses for up to MAX_TARGETS (4) seconds.
                SetState(STATE.STATE_PARTIAL_MOVE_WAIT, MAX_TARGETS);
            }
        }

        void UpdatePartialMoveWait()
        {
            m_stateTime += Globals.m_timeStep;

            // A second queued target cuts the pause short.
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
                // The reached target becomes the start point for the next chase.
                m_hivePos = pos;
                RemoveTarget();
                SetState(STATE.STATE_WAIT_TARGET, 0.0f);
            }
        }


        // Event handler
        static void GameEventHandler(int anEvent, GameObj anObject)
        {
            // Assumes the active challenge mode is this class while the handler is registered.
            StingInTheTailChallenge challenge = (StingInTheTailChallenge)Evteto.Globals.m_gameAppState.GetChallengeMode();

            if (anEvent == GameEvent.EVENT_MONKEY_HIT_HAMMOC)
            {
                challenge.TouchHammoc(anObject);
            }
            else if (anEvent == GameEvent.EVENT_HIT_LADYBIRD)
            {
                // Only a hornet fails the challenge; other ladybird-hit objects are ignored.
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
