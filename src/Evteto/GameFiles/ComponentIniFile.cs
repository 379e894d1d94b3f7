using System;
using Sce.PlayStation.Core;

namespace Evteto.GameFiles
{
	/// <summary>
	/// Parser of the UI layout file read by Ui.Data.Open: objects, each with a size and a list of
	/// components.
	/// </summary>
	public class ComponentIniFile
	{
		/// <summary>
		/// The whole layout. m_numComponents is the total over all objects.
		/// </summary>
		public class UiData
		{
			public int m_numObjects;
			public int m_numComponents;
			public UiObject[] m_objects;
		}

		public class UiObject
		{
			public string m_name;
			public Vector2 m_size;
			public int m_numComponents;
			public Component[] m_components;
		}

		/// <summary>
		/// One component of an object. m_type is "image", "text", "line", "box", "rect", "tap",
		/// "drag" or the name of an object used as a child; m_colour is RGBA (Utils.MAKE_RGBA).
		/// </summary>
		public class Component
		{
			public string m_type;
			public string m_id;
			public Vector2 m_pos;
			public Vector2 m_size;
			public uint m_colour;
			public float m_rotation;
			public string m_imageName;
			public string m_fontName;
			public int m_fontSize;
			public string m_string;
			public int m_numParams;
			public string[] m_params;

			public bool IsClipped()
			{
				throw new NotImplementedException();
			}

			public bool IsHorizontalAlignLeft()
			{
				throw new NotImplementedException();
			}

			public bool IsHorizontalAlignRight()
			{
				throw new NotImplementedException();
			}

			public bool IsWrapped()
			{
				throw new NotImplementedException();
			}
		}

		public ComponentIniFile(out UiData aData, string aFilename)
		{
			throw new NotImplementedException();
		}
	}
}
