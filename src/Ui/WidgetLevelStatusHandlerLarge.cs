/*
 * Message handler for the large level status widget. On "refr", every gem slot gets a background
 * frame. Only slots whose bit is set in the mask are kept, and "updt" animates each kept slot with
 * its own AnimatedIcon. Bit 5 swaps "face" for "gold"; unlike the small handler, this one has no
 * face2 or gold2 cases. "actv" and "dact" set the alpha as in the small handler.
 */
namespace Ui
{
    public class WidgetLevelStatusHandlerLarge : ObjectMessageHandler
    {
        public WidgetLevelStatusHandlerLarge(UiObject aParent)
        {
            m_alpha = 0;

            UiObject.Component component = aParent.FindComponent("gold");
            if (component != null)
            {
                component.Disable();
            }

            // One AnimatedIcon per gem slot, created once and kept across refreshes, so animation
            // state carries over when the mask changes.
            for (int i = 0; i < m_gemFrames.Length; ++i )
            {
                m_gemFrames[i] = new Evteto.AnimatedIcon();
            }
        }

        public override void MessageHandler(UiObject aParent, string aMessage, MessageParam someMessageData)
        {
            switch (aMessage)
            {
                case "refr":
                {
                    uint gemMask = someMessageData.m_u32;

                    // A new array on each refresh drops slots kept from the previous mask. A slot
                    // with no matching component, or with its bit clear, stays null.
                    m_gemComponent = new UiObject.Component[5];

                    // Looked up on every refresh, unlike the small handler, which caches its
                    // frames.
                    Render.TexturePage.Frame gemBackground = Evteto.Globals.m_uiPage.FindFrame("gembg");

                    for (int i = 0; i < aParent.GetNumComponents(); i++)
                    {
                        UiObject.Component component = aParent.GetComponent(i);

                        switch (component.GetName())
                        {
                            case "gem0":
                            {
                                // Every gem slot gets the background frame whatever its bit. The
                                // bit only decides whether the slot is kept for animation. For
                                // example, mask 0x03 keeps gem0 and gem1.
                                m_gemComponent[0] = ((gemMask >> 0) & 1) != 0 ? component : null;
                                component.SetFrame( ref gemBackground );
                                break;
                            }

                            case "gem1":
                            {
                                m_gemComponent[1] = ((gemMask >> 1) & 1) != 0 ? component : null;
                                component.SetFrame( ref gemBackground );
                                break;
                            }

                            case "gem2":
                            {
                                m_gemComponent[2] = ((gemMask >> 2) & 1) != 0 ? component : null;
                                component.SetFrame( ref gemBackground );
                                break;
                            }

                            case "gem3":
                            {
                                m_gemComponent[3] = ((gemMask >> 3) & 1) != 0 ? component : null;
                                component.SetFrame( ref gemBackground );
                                break;
                            }

                            case "gem4":
                            {
                                m_gemComponent[4] = ((gemMask >> 4) & 1) != 0 ? component : null;
                                component.SetFrame( ref gemBackground );
                                break;
                            }

                            case "face":
                            {
                                if (((gemMask >> 5) & 1) != 0)
                                {
                                    component.Disable();
                                }
                                else
                                {
                                    component.Enable();
                                }
                                break;
                            }

                            case "gold":
                            {
                                if (((gemMask >> 5) & 1) != 0)
                                {
                                    component.Enable();
                                }
                                else
                                {
                                    component.Disable();
                                }
                                break;
                            }
                        }
                    }
                    break;
                }

                case "actv":
                case "dact":
                {
                    m_alpha = someMessageData.m_float;
                    aParent.SetAlpha(m_alpha);
                    break;
                }

                // Steps each kept slot's icon by 1.0. Null slots are skipped, so "updt" before any
                // "refr" does nothing.
                case "updt":
                {
                    for(uint i=0; i<5; ++i)
                    {
                        if( null != m_gemComponent[i] )
                        {
                            m_gemFrames[i].Update( m_gemComponent[i], 1.0f );
                        }
                    }
                    break;
                }
            }
        }

        public static ObjectMessageHandler Install(UiObject aParent)
        {
            return new WidgetLevelStatusHandlerLarge(aParent);
        }

        float m_alpha;

        Evteto.AnimatedIcon[] m_gemFrames = new Evteto.AnimatedIcon[5];
        /// <summary>
        /// Starts with all five entries null and is replaced on each "refr".
        /// </summary>
        UiObject.Component[] m_gemComponent = new UiObject.Component[5];
    }
}
