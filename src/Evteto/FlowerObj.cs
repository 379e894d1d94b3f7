/*
 * A collectable flower that opens once, either when a happy player comes close enough or at once
 * when a cheat condition holds. Create builds it from its definition and sprite, and the
 * constructor raises the map's flower count. Each Update tests the open condition, then on opening
 * triggers the animation, reports the collection to the map and plays a sound. With the auto-open
 * ability it also grows the sprite toward a scale cap and hands out a butterfly.
 */
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto
{
    /// <summary>
    /// Never collides and ignores capture, so it takes part in the game only through Update.
    /// </summary>
    public class FlowerObj : GameObj
    {
        /// <summary>
        /// Set once and never cleared here, so each flower opens and is collected at most once.
        /// </summary>
        private bool m_open;
        /// <summary>
        /// While set, Update grows m_scaleValue and applies it to the sprite scale.
        /// </summary>
        private bool m_scaleFlag;
        private float m_scaleValue;

        // ***************************************
        // GameObjInterface
        // ***************************************

        public override GameObj.Type GetType() { return Type.TYPE_FLOWER; }

        // ***************************************
        // OverlapTest overrides (inherited from GameObj)
        // ***************************************

        public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal)
        {
            return false;
        }

        public override void SetCollide(bool aSetting) { }

        // ***************************************
        // Capture
        // ***************************************

        public override void HandleCapture(ref MeshSprite aSprite, CaptureProcess aMessage) { }

        // ***************************************
        // Static factory methods
        // ***************************************

        public static FlowerObj Create(ref TierIniFile aTier, ref TierIniFile.Entry anEntry, ref MapConfig aConfig)
        {
            // Returns null when the definition or sprite cannot be made, as in the other scenery
            // factories.
            EnvObject pObjDef = EnvObject.Find(anEntry.m_source);
            if (null == pObjDef)
            {
                return null;
            }

            MeshSprite pSprite = pObjDef.CreateSprite(anEntry, aConfig);
            if (null == pSprite)
            {
                return null;
            }

            FlowerObj pObj = new FlowerObj(ref pObjDef, ref pSprite, ref anEntry);

            return pObj;
        }

        // ***************************************
        // C Constructors
        // ***************************************
        public FlowerObj(ref EnvObject anObjDef, ref MeshSprite aSprite, ref TierIniFile.Entry anEntry) : base(GameObj.FLAGS_DRAW)
        {
            m_open = false;
            m_scaleFlag = false;
            m_scaleValue = 0.0f;
            m_renderObj = aSprite;

            m_pos = new Vector2(aSprite.x(), aSprite.y());
            SetStart(aSprite);

            GameObjAnim pAnim = GameObjAnim.Create(ref anObjDef, ref aSprite, ref anEntry);
            SetAnim(ref pAnim, anObjDef.IsPropogateSet(), anObjDef.IsPhysicsSet());

            // Runs for every flower built, including ones disabled below, so the map's count
            // includes disabled flowers.
            Map.Fetch().AddFlower();

            // Same enable rule as the other scenery objects: a forced-off entry disables, a
            // forced-on entry stays enabled, otherwise the definition decides.
            if ((TierIniFile.Enable.ENABLE_OVERRIDE_FALSE == anEntry.m_enable)
                ||  ((TierIniFile.Enable.ENABLE_OVERRIDE_TRUE != anEntry.m_enable)
                    && (false == anObjDef.IsEnabled())))
            {
                Disable();
            }
        }

        // ***************************************
        // Update methods
        // ***************************************

        public override void Update()
        {
            // The ability is read on every update, not only while closed, so an already open
            // flower can still start growing later.
            MonkeyObj pPlayer = MonkeyObj.Instance();
            bool bAutoFlower = pPlayer != null && pPlayer.IsAbilityEnabled(MonkeyObj.Ability.AUTOOPEN_FLOWER);
            if (false == m_open)
            {
                // A missing player, the auto-open ability or tutorial mode each skip both the
                // happiness and the distance checks.
                bool bCheat = (null == pPlayer) || bAutoFlower || (Definitions.MODE_TUTORIAL == Globals.m_playData.m_mode);
                // When there is no player, bCheat is true and the condition short-circuits, so
                // IsHappy is never called on null.
                if (bCheat || pPlayer.IsHappy())
                {
                    Vector2 aDir = (null != pPlayer) ? pPlayer.GetPos() - m_pos : Vector2.Zero;
                    // The comparison uses squared lengths, avoiding a square root; with an open
                    // distance of 10 and MAP_SCALE 2 the limit is 20, squared 400, so a player 15
                    // away (225) opens the flower.
                    float fPickDist = Globals.m_flowerOpenDistance * Map.MAP_SCALE;
                    float fPickDistSqrd = fPickDist * fPickDist;
                    if (bCheat || (aDir.LengthSquared() < fPickDistSqrd))
                    {
                        m_open = true;

                        if (null != GetAnim())
                        {
                            GameObj pObj = this;
                            GetAnim().Trigger(ref pObj, GameObjAnim.Statement.USER, 1.0f, 0.0f, Vector2.Zero);
                        }

                        Map.Fetch().CollectFlower();
                        AudioData.PlayEffect(GameSound.FLOWER, false);

                        // The ability is spent here, once per flower opened while it is active.
                        if (bAutoFlower)
                        {
                            m_scaleFlag = true;
                            m_scaleValue = 1.0f;

                            pPlayer.AddButterfly();
                            pPlayer.UseAbility(MonkeyObj.Ability.AUTOOPEN_FLOWER);
                        }
                    }
                }
            }
            else
            {
                // Covers a flower that opened before the ability was active: it starts growing
                // from scale 1 once the ability turns on.
                if (!m_scaleFlag)
                {
                    if (bAutoFlower)
                    {
                        m_scaleFlag = true;
                        m_scaleValue = 1.0f;
                    }
                }
            }

            // Both the animation update and the growth need an animation, so a flower without one
            // never grows.
            if (null != GetAnim())
            {
                MeshSprite pSprite = (MeshSprite)GetRenderObj();
                GameObj pObj = this;
                GetAnim().Update(ref pObj, ref pSprite, false);

                if (m_scaleFlag)
                {
                    // Grows by the frame time each update up to the green-fingers cap; with a
                    // frame time of 0.5 and a cap of 2, the value goes 1, 1.5, 2 and then stays at
                    // 2.
                    m_scaleValue = System.Math.Min(m_scaleValue + (1.0f * UpdateTime()), Globals.m_flowerGreenFingersScale);

                    Vector2 aBurstScale = GetAnim().GetStatus().m_scale.Clone();
                    // The growth multiplies the animation's scale and the start scale, so it sits
                    // on top of any scaling the animation already applies.
                    aBurstScale *= GetStart().m_scale;
                    pSprite.SetScale(aBurstScale * m_scaleValue);
                }
            }

            UpdateHierarchy((MeshSprite)m_renderObj);
        }
    }
}
