/*
 * Message handler for a small level status widget that turns a gem bitmask into component frames
 * and visibility. The constructor caches two frames, shared by all instances, and hides the gold
 * components. On "refr", bits 0 to 4 choose the empty or filled frame for gem0 to gem4, and bit 5
 * swaps the face components for the gold ones. "actv" and "dact" both set the widget alpha from
 * the message's float.
 */
namespace Ui
{
    public class WidgetLevelStatusHandler : ObjectMessageHandler
    {
        public WidgetLevelStatusHandler(UiObject aParent)
        {
            m_alpha = 0;

            // The cache is filled on the first construction only; later instances reuse the same
            // two static frames.
            if (s_gemFrames[0] == null)
            {
                s_gemFrames[0] = Evteto.Globals.m_uiPage.FindFrame("hud_gembg");
                s_gemFrames[1] = Evteto.Globals.m_uiPage.FindFrame("hud_gem");
            }

            UiObject.Component component = aParent.FindComponent("gold");
            if (component != null)
            {
                component.Disable();
            }

            component = aParent.FindComponent("gold2");
            if (component != null)
            {
                component.Disable();
            }
        }

        public override void MessageHandler(UiObject aParent, string aMessage, MessageParam someMessageData)
        {
            switch (aMessage)
            {
                case "refr":
                {
                    // For example, mask 0x25 sets bits 0, 2 and 5. gem0 and gem2 get index 1 and
                    // the other gems index 0, the face components are disabled and the gold ones
                    // enabled.
                    uint gemMask = someMessageData.m_u32;

                    for (int i = 0; i < aParent.GetNumComponents(); i++)
                    {
                        UiObject.Component component = aParent.GetComponent(i);

                        switch (component.GetName())
                        {
                            case "gem0":
                            {
                                // (mask >> n) & 1 is always 0 or 1, selecting "hud_gembg" or
                                // "hud_gem" from the cache.
                                component.SetFrame( ref s_gemFrames[(gemMask >> 0) & 1] );
                                break;
                            }

                            case "gem1":
                            {
                                component.SetFrame( ref s_gemFrames[(gemMask >> 1) & 1] );
                                break;
                            }

                            case "gem2":
                            {
                                component.SetFrame( ref s_gemFrames[(gemMask >> 2) & 1] );
                                break;
                            }

                            case "gem3":
                            {
                                component.SetFrame( ref s_gemFrames[(gemMask >> 3) & 1] );
                                break;
                            }

                            case "gem4":
                            {
                                component.SetFrame( ref s_gemFrames[(gemMask >> 4) & 1] );
                                break;
                            }

                            // Face and gold read the same bit 5 with opposite results, so exactly
                            // one of the two sets is shown.
                            case "face":
                            case "face2":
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
                            case "gold2":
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
                // Both messages use the float as the new alpha, so "dact" must carry the alpha it
                // wants.
                case "dact":
                {
                    m_alpha = someMessageData.m_float;
                    aParent.SetAlpha(m_alpha);
                    break;
                }
            }
        }

        /// <summary>
        /// Factory that builds a handler for the given parent widget.
        /// </summary>
        public static ObjectMessageHandler Install(UiObject aParent)
        {
            return new WidgetLevelStatusHandler(aParent);
        }

        float m_alpha;

        static Render.TexturePage.Frame[] s_gemFrames = new Render.TexturePage.Frame[2];
    }
}
