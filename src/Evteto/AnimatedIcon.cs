using System;
using Ui;

namespace Evteto
{
	/// <summary>
	/// Animates a widget's icon component by the kind named in its frame name. A struct: a
	/// widget may hold one it never assigns (WidgetButtonCroppedTextCentredHandler).
	/// Only the scaling the widgets drive is done: no frame name yet names another animation.
	/// </summary>
	public struct AnimatedIcon
	{
		private string m_frameName;

		public void SetType(string aFrameName)
		{
			m_frameName = aFrameName;
		}

		/// <summary>
		/// Scales the icon with the widget's fade and pulse, as a widget without an icon
		/// background scales its icon itself.
		/// </summary>
		public void Update(UiObject.Component anIcon, float aValue)
		{
			anIcon.SetScale(aValue);
		}
	}
}
