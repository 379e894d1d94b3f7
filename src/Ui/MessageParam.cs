/*
 * Carries a single message argument. Each constructor fills only its own field and leaves the rest
 * at their defaults, so the receiver must know which field to read. Ints are stored as uint, so -1
 * arrives as 4294967295.
 */
using Sce.PlayStation.Core;

namespace Ui
{
	public class MessageParam
	{
		public MessageParam(float f)
		{
			m_float = f;
		}

		public MessageParam(uint u)
		{
			m_u32 = u;
		}

		public MessageParam(int i)
		{
			m_u32 = (uint)i;
		}

		public MessageParam(Vector2 v)
		{
			m_vec2 = v;
		}

		public MessageParam(Render.TexturePage.Frame f)
		{
			m_frame = f;
		}

		public MessageParam(WidgetShopNanasHandler.Config c)
		{
			m_config = c;
		}

		public MessageParam(SliderValueSetter s)
		{
			m_sliderValueSetter = s;
		}

		public float m_float;
		public uint m_u32;
		public Vector2 m_vec2;
		public Render.TexturePage.Frame m_frame;
		public WidgetShopNanasHandler.Config m_config;
		public SliderValueSetter m_sliderValueSetter;
	}
}
