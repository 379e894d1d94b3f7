/*
 * A level scenery object that is drawn, can optionally collide, and can react when the player
 * touches it. Create looks up the object definition and builds the sprite, then picks between this
 * class and BackgroundObjNoCol by collider count. The constructor wires the object into its
 * animation, collision bodies, rebound settings, challenge bookkeeping and village map slots. Hit
 * sets a touch flag that the next Update hands to the animation and spline and then clears, while
 * HandleCapture places a captured sprite on top of this one.
 */
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

using System;

namespace Evteto
{
    public class BackgroundObj : GameObj
    {
        // flags
        public const int FLAG_COLLIDE_FALLING = 1;
        /// <summary>
        /// Bit 0 is the only bit IsCollideNever and CollideWith look at; the touch flags sit in
        /// higher bits so they never disturb it.
        /// </summary>
        public const int FLAG_COLLIDE_ALL = 1;
        public const int FLAG_TOUCHING_MONKEY = (1<<8);
        public const int FLAG_TOUCHED_MONKEY = (1<<10);

        /// <summary>
        /// Starts at zero in the constructor, so an object collides only if the constructor sets
        /// the collide bit from its definition.
        /// </summary>
        private uint m_flags;
        private Vector2 m_hitPos;

        // ***************************************
        // GameObjInterface
        // ***************************************

        public override GameObj.Type GetType() { return Type.TYPE_BACKGROUND; }

        /// <summary>
        /// Reports a collision whenever the collide bit is set, whatever the other object, point or
        /// normal.
        /// </summary>
        public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal)
        {
            return !IsCollideNever();
        }

        public override void SetCollide(bool aSetting)
        {
            m_bodies.SetCollide(aSetting);
        }

        // ***************************************
        // Public methods
        // ***************************************

        public MeshSprite GetSprite() { return (MeshSprite)m_renderObj; }

        /// <summary>
        /// Only objects with an animation or a spline record the touch, so static scenery ignores
        /// hits; only the animation receives the hit position and velocity.
        /// </summary>
        public void Hit(ref Vector2 aPos, float velocity)
        {
            if ((null != GetAnim()) || (null != GetSpline()))
            {
                // TOUCHING lasts one frame because Update clears it after passing it on, while
                // TOUCHED stays set and backs HasTouchedMonkey.
                SetFlags(FLAG_TOUCHING_MONKEY | FLAG_TOUCHED_MONKEY);

                if (null != GetAnim())
                {
                    GetAnim().SetPos(aPos, velocity);
                }
            }
        }

        public bool HasTouchedMonkey() { return TestFlags(FLAG_TOUCHED_MONKEY); }
        /// <summary>
        /// True when bit 0 is clear, which is the state every object starts in unless its
        /// definition has SOURCE_CAN_COLLIDE.
        /// </summary>
        public bool IsCollideNever() { return (m_flags & FLAG_COLLIDE_ALL) == 0 ; }

        public uint GetFlags() { return m_flags; }
        public bool TestFlags(uint aFlags) { return ((m_flags & aFlags) != 0); }
        /// <summary>
        /// SetFlags and ClearFlags only OR or mask bits, so other flags keep their values.
        /// </summary>
        public void SetFlags(uint aFlags) { m_flags |= aFlags; }
        public void ClearFlags(uint aFlags) { m_flags &= ~aFlags; }

        // ***************************************
        // Static factory methods
        // ***************************************

        public static GameObj Create(ref TierIniFile aTier, ref TierIniFile.Entry anEntry, ref MapConfig aConfig)
        {
            // Returns null when the source name has no definition or no sprite can be built, so
            // callers must check the result.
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

            // A definition with zero colliders gets the BackgroundObjNoCol variant; every other
            // definition gets this class.
            if (pObjDef.GetNumColliders() == 0)
            {
                return new BackgroundObjNoCol(ref pObjDef, ref pSprite, ref anEntry, aConfig.m_xOffset, aConfig.m_yOffset);
            }

            return new BackgroundObj(ref pObjDef, ref pSprite, ref anEntry, aConfig.m_xOffset, aConfig.m_yOffset);
        }

        // ***************************************
        // C Constructors
        // ***************************************
        public BackgroundObj(ref EnvObject anObjDef, ref MeshSprite aSprite, ref TierIniFile.Entry anEntry, float aXoffset, float aYoffset) : base(GameObj.FLAGS_DRAW)
        {
            // The position and start state come from the sprite, so the sprite must already be
            // placed before construction.
            m_flags = 0;
            m_renderObj = aSprite;

            m_pos = new Vector2(aSprite.x(), aSprite.y());
            SetStart(aSprite);

            GameObjAnim pAnim = GameObjAnim.Create(ref anObjDef, ref aSprite, ref anEntry);
            SetAnim(ref pAnim, anObjDef.IsPropogateSet(), anObjDef.IsPhysicsSet());

            uint dwObjFlags = anObjDef.GetFlags();

            if ((dwObjFlags & EnvObject.SOURCE_CAN_COLLIDE) != 0)
            {
                SetFlags(FLAG_COLLIDE_ALL);
            }

            string sObjName = anObjDef.GetName();
            // Only these three definition names become explodeable.
            if (sObjName == "nest" || sObjName == "nest_hornet" || sObjName == "nest_rocks")
            {
                SetExplodeable();
            }

            // Challenge Mode initialize
            NestBusterChallenge nbc;
            // Registration uses this object's definition name, and the cast result is checked for
            // null before use.
            HoneyPotChallenge hpc;
            if (ChallengeMode.IsNestBuster())
            {
                nbc = (NestBusterChallenge)Globals.m_gameAppState.GetChallengeMode();
                if (null != nbc)
                {
                    nbc.AddNest(this, sObjName);
                }
            }
            else if (ChallengeMode.IsHoneyPot())
            {
                hpc = (HoneyPotChallenge)Globals.m_gameAppState.GetChallengeMode();
                if (null != hpc)
                    hpc.AddNest(this, sObjName);
            }

            GameObj pObj = this;
            m_bodies.Initialise(ref pObj, ref anEntry, aXoffset, aYoffset);

            m_rebound.Init(anObjDef.GetReboundMax(), anObjDef.GetReboundScale());

            // OVERRIDE_FALSE always disables and OVERRIDE_TRUE always keeps the object enabled;
            // any other value defers to the definition's own setting.
            if ((TierIniFile.Enable.ENABLE_OVERRIDE_FALSE == anEntry.m_enable)
                ||  ((TierIniFile.Enable.ENABLE_OVERRIDE_TRUE != anEntry.m_enable)
                    && (false == anObjDef.IsEnabled())))
            {
                Disable();
            }

            // In a village map, the three special sources register this object with the map; other
            // sources need nothing extra.
            if (Map.Fetch().IsVillage())
            {
                switch(anEntry.m_source)
                {
                    case "perfect":
                        Map.Fetch().SetPerfect(ref pObj);
                        break;

                    case "totem_enter":
                        Map.Fetch().SetTotem(ref pObj);
                        break;

                    case "totem_gold":
                        Map.Fetch().SetTotemGold(ref pObj);
                        break;

                    default:
                        break;
                }
            }
        }

        // ***************************************
        // Update methods
        // ***************************************

        public override void Update()
        {
            // A disabled object still updates while its animation trigger is active, so a
            // triggered animation can play out.
            if (IsEnabled() || ((GetAnim() != null) && (GetAnim().IsTriggerActive())))
            {
                MeshSprite pSprite = (MeshSprite)GetRenderObj();
                GameObj pObj = this;

                if (null != GetAnim())
                {
                    GetAnim().Update(ref pObj, ref pSprite, TestFlags(FLAG_TOUCHING_MONKEY));
                }

                if (GetSpline() != null)
                {
                    GameObjAnim pAnim = GetAnim();
                    GetSpline().Update(ref pObj, ref pSprite, TestFlags(FLAG_TOUCHING_MONKEY), ref pAnim);
                }

                // Cleared after both the animation and the spline have read it, so one Hit counts
                // as touching for exactly one update.
                ClearFlags(FLAG_TOUCHING_MONKEY);
                UpdateHierarchy(pSprite, m_bodies);
                // Keeps m_pos in step with the sprite that the animation and spline have just
                // moved.
                m_pos = pSprite.pos();
            }
        }

        // ***************************************
        // Capture
        // ***************************************

        public override void HandleCapture(ref MeshSprite aDestSprite, CaptureProcess aMessage)
        {
            // Only INIT and LOCK move the destination sprite; other messages leave it untouched.
            switch (aMessage)
            {
                case CaptureProcess.CAPTURE_INIT:
                case CaptureProcess.CAPTURE_LOCK:
                {
                    MeshSprite aSrcSprite = (MeshSprite)m_renderObj;
                    float fAngle = aSrcSprite.rot();
                    // The offset is half the monkey collision size scaled by ART_SCALE, pointing
                    // along negative y before rotation; for a collision size of 40 and ART_SCALE 1
                    // it is (0, -20), which is then turned by the sprite's rotation and added to
                    // its position.
                    Vector2 aCapturePos = new Vector2(0, Globals.m_monkeyCollisSize * (-Map.ART_SCALE * 0.5f));
                    aCapturePos = aCapturePos.Rotate(Utils.DegreesToRadians(fAngle));
                    aCapturePos += aSrcSprite.pos();

                    aDestSprite.SetPos(aCapturePos);
                    aDestSprite.SetRotation(fAngle);
                }
                break;

                default:
                {
                    break;
                }
            }
        }
    }
}
