/*
 * Lays out a button whose background widens to fit its label text plus room for an icon, and fades
 * and scales its parts from the messages it receives. The constructor finds components by name,
 * then Refresh sizes them. "actv" and "dact" set a stored alpha, "updt" scales the icons by that
 * alpha and the shared button pulse, "setw" forces a width and "refr" re-measures. The
 * "background" and "label" components must exist, the label must hold a UiString, and an
 * "icon_background" needs an "icon" as well.
 */
using Sce.PlayStation.Core;
using Evteto;

namespace Ui
{
	public class WidgetButtonCroppedTextHandler : ObjectMessageHandler
	{
		private Evteto.AnimatedIcon m_animatedIcon = new Evteto.AnimatedIcon();
		
		private float m_alpha;
		private UiObject.Component m_iconBg;
		private UiObject.Component m_icon;
		private UiObject.Component m_background;
		private UiObject.Component m_text;
		private UiObject.Component m_input;
		/// <summary>
		/// Label font scale doubled; it only affects the padding of buttons without an icon.
		/// </summary>
		private float m_fontScale;

		public WidgetButtonCroppedTextHandler (UiObject aParent)
		{
			m_background = null;
			m_text = null;
			m_iconBg = null;
			m_icon = null;
			m_input = null;
			m_alpha = 0.0f;
			m_fontScale = 1.0f;

			for (int i=0; i<aParent.GetNumComponents(); i++)
			{
				UiObject.Component uicomp = aParent.GetComponent (i);

				switch (uicomp.GetName())
				{
				case "background":
					m_background = uicomp;
					break;

				case "label":
					m_text = uicomp;
					if (m_text != null && m_text.m_renderObj != null && m_text.m_renderObj.GetType() == Render.RenderObj.TYPE_UISTRING)
					{
						Ui.UiString s = (Ui.UiString)m_text.m_renderObj;
						m_fontScale = (s.GetFontScale() * 2.0f);
					}

					break;

				case "icon_background":
					m_iconBg = uicomp;
					break;

				case "icon":
					m_icon = uicomp;
					break;

				case "input":
					m_input = uicomp;
					break;
				}
			}

			// Initialise the background and text appropriately
			m_background.SetAlpha (0.0f);
			m_text.SetAlpha (0.0f);
			
			Refresh (aParent);

			if (m_iconBg != null)
			{
				m_animatedIcon.SetType(m_icon.GetFrameName(aParent));
			}
		}

		public override void Refresh(UiObject aParent)
		{
			Ui.UiString text = (Ui.UiString)m_text.m_renderObj;

			text.IsVisible();
			Vector2 size = text.GetSize();
			size = size.Clone();

			// The padding is 42 pixels with an icon, otherwise 28 times m_fontScale; for example,
			// a label font scale of 0.5 gives m_fontScale 1 and 28 pixels.
			float iconEnlargement = (m_icon != null)? 42.0f : (28.0f * m_fontScale);
			m_background.SetSize(size + new Vector2(iconEnlargement, 0.0f));

			if (m_input != null)
				m_input.SetWidth(size.X + iconEnlargement);

			if (m_iconBg != null)
			{
				m_animatedIcon.SetType(m_icon.GetFrameName(aParent));
			}
		}

		public override void MessageHandler(UiObject aParent, string aMessage, MessageParam someMessageData)
		{
			switch (aMessage)
			{
			case "updt":
				// Pulses the scale around the faded value; for example, m_alpha 1 and pulse 0.1
				// give 1.1, while m_alpha 0 keeps the icon at 0.
				float alpha = m_alpha * (1.0f + Evteto.Cash.GetButtonPulse());
				if (m_iconBg != null)
				{
					m_iconBg.SetScale(alpha);
					m_animatedIcon.Update(m_icon, alpha);
				}
				else if (m_icon != null)
				{
					m_icon.SetScale(alpha);
				}
				break;

			case "actv" :
			case "dact" :
				m_alpha = someMessageData.m_float;
				m_background.SetAlpha (m_alpha);
				m_text.SetAlpha (m_alpha);
				if (m_icon != null)
					m_icon.SetScale(m_alpha);
				
				if (m_iconBg != null)
				{
					m_iconBg.SetScale(m_alpha);
					m_animatedIcon.Update(m_icon, m_alpha);
				}
				break;

			case "setw" :
				// This width replaces the one set by Refresh until the next "refr".
				float width = someMessageData.m_float;
				if (m_background != null)
				{
					m_background.SetWidth (width);
				}
				
				if (m_input != null)
				{
					m_input.SetWidth (width);
				}
				break;

			case "refr" :
				Refresh(aParent);
				break;
			}
		}

		public static ObjectMessageHandler Install (UiObject aParent)
		{
			return new WidgetButtonCroppedTextHandler (aParent);
		}
	}
}
