using System;
using Ui;

namespace Evteto
{
	/// <summary>
	/// Animates a widget's icon component by the kind named in its frame name. A struct: a
	/// widget may hold one it never assigns (WidgetButtonCroppedTextCentredHandler).
	/// </summary>
	public struct AnimatedIcon
	{
		public void SetType(string aFrameName)
		{
			throw new NotImplementedException();
		}

		public void Update(UiObject.Component anIcon, float aValue)
		{
			throw new NotImplementedException();
		}
	}
}
