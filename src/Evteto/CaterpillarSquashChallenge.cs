/*
 * Runs the caterpillar-squash challenge: the HUD counts down the caterpillars still to squash
 * (m_data[0]), with a timer when m_data[1] is positive. Each EVENT_CATERPILLAR_HIT_GROUND lowers
 * the count, and Update completes the challenge at zero or fails it at the level's end or when
 * time runs out.
 */
namespace Evteto
{
    public class CaterpillarSquashChallenge : ChallengeMode
    {
        public CaterpillarSquashChallenge(GameData.Challenge aChallenge)
        {
            m_hud.AddCountdown(Globals.m_uiPage.FindFrame("icon_caterpillar"), 0);

            // A time of zero or less means no time limit.
            if (aChallenge.m_data[1] > 0)
            {
                m_hud.AddTimer(aChallenge.m_data[1]);
            }

            m_hud.Finalise(aChallenge);

            m_caterpillarCount = aChallenge.m_data[0];
            m_hud.UpdateCountdown(m_caterpillarCount);

            m_oldHandler = GameEvent.AddHandler(GameEventHandler);
        }

        public override void Update()
        {
            base.Update();

            // A count of zero is checked first, so it wins over the level ending in the same
            // update.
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
            // Clamped, so hits after the count reaches zero leave it at zero.
            m_caterpillarCount = System.Math.Max(m_caterpillarCount - 1, 0);
            m_hud.UpdateCountdown(m_caterpillarCount);
        }

        static void GameEventHandler(int anEvent, GameObj anObject)
        {
            // The handler is static, so it reaches the challenge through the game's current
            // challenge mode.
            CaterpillarSquashChallenge challenge = (CaterpillarSquashChallenge)Evteto.Globals.m_gameAppState.GetChallengeMode();

            if (anEvent == GameEvent.EVENT_CATERPILLAR_HIT_GROUND)
            {
                challenge.HitCaterpillar();
            }

            // Every event, caterpillar or not, is passed on to the handler this one replaced.
            if (challenge.m_oldHandler != null)
            {
                challenge.m_oldHandler(anEvent, anObject);
            }
        }

        // Attributes
        private int m_caterpillarCount;

        private GameEvent.Handler m_oldHandler;
    }
}
