/*
 * Tracks twangs against a par taken from m_data[0]. A game event handler counts each EVENT_TWANG,
 * capped at the par, and Update shows that count on the HUD. The challenge completes when the
 * monkey reaches home or the level ends. It fails when the monkey lands after the par is used up,
 * or when the optional timer runs out. The handler is static: it finds the live challenge through
 * the app state and then passes each event on to the handler it replaced.
 */
namespace Evteto
{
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
            m_hud.UpdateCountup(m_numTwangsUsed);
            base.Update();

            if (Globals.m_gameAppState.IsEndOfLevel() ||
                MonkeyObj.Instance().HasReachedHome())
            {
                // With a par of 3, using 2 twangs leaves 1 and earns the birdie; using all 3
                // leaves 0 and earns nothing.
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
            // While this handler is installed, the current challenge mode is expected to be an
            // OnParChallenge.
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
            // Capped so the used count, and the HUD count-up, never passes the par.
            m_numTwangsUsed = System.Math.Min(m_numTwangsUsed + 1, m_numTwangsAvailable);
        }

        private void MonkeyLanded()
        {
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
}
