using System.Reflection;

namespace Evteto.Tests
{
	/// <summary>
	/// The text a layout text component shows; UiString keeps it to itself.
	/// </summary>
	public static class UiText
	{
		public static string Get(Ui.UiObject anObject, string aComponentName)
		{
			FieldInfo lField = typeof(Ui.UiString).GetField("m_string", BindingFlags.NonPublic | BindingFlags.Instance);
			return (string)lField.GetValue(anObject.FindComponent(aComponentName).m_renderObj);
		}
	}
}
