using System;
using System.Collections.Generic;
using System.Globalization;
using Sce.PlayStation.Core;

namespace Evteto.GameFiles
{
	/// <summary>
	/// Parser of the UI layout file read by Ui.Data.Open: objects, each with a size and a list of
	/// components.
	/// "[ObjectName]" opens an object, "size = w, h" sets its size and each
	/// "comp = type, id, x, y, w, h, RRGGBBAA, arg1, arg2, ..." adds a component. The args by type:
	/// image "frame[, rotationDegrees]", text "font, px, stringId, left|centre|right[, wrap]",
	/// line and box "base", rect "clip", tap and drag none, and any other type (a child built from
	/// the object of that name) up to Ui.Data.MAX_CHILD_PARAMS parameters for its %N fields.
	/// </summary>
	public class ComponentIniFile : IniFile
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

			internal bool m_clipped;
			internal bool m_alignLeft;
			internal bool m_alignRight;
			internal bool m_wrapped;

			public bool IsClipped()
			{
				return m_clipped;
			}

			public bool IsHorizontalAlignLeft()
			{
				return m_alignLeft;
			}

			public bool IsHorizontalAlignRight()
			{
				return m_alignRight;
			}

			public bool IsWrapped()
			{
				return m_wrapped;
			}
		}

		private UiData m_data;
		private UiObject m_currentObject;
		private List<Component> m_currentComponents = new List<Component>();

		public ComponentIniFile(out UiData aData, string aFilename) : base(aFilename)
		{
			m_data = new UiData();
			m_data.m_numObjects = 0;
			m_data.m_numComponents = 0;
			m_data.m_objects = new UiObject[GetSectionCount()];
			m_currentObject = null;

			Process();

			aData = m_data;
		}

		protected override void ProcessLine(string aLine)
		{
			if (aLine.StartsWith("["))
			{
				EndObject();
				m_currentObject = new UiObject();
				m_currentObject.m_name = GetTrimmedName(aLine);
				m_currentObject.m_size = Vector2.Zero;
				m_data.m_objects[m_data.m_numObjects++] = m_currentObject;
				return;
			}

			int equals = aLine.IndexOf('=');
			string key = aLine.Substring(0, equals).Trim().ToLower();
			string[] values = aLine.Substring(equals + 1).Split(',');
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = values[i].Trim();
			}

			switch (key)
			{
				case "size":
					m_currentObject.m_size = new Vector2(ToFloat(values[0]), ToFloat(values[1]));
					break;
				case "comp":
					m_currentComponents.Add(ReadComponent(values));
					break;
			}
		}

		protected override void ProcessEnded()
		{
			EndObject();
		}

		/// <summary>
		/// Fixes the components gathered for the current object into its array.
		/// </summary>
		private void EndObject()
		{
			if (m_currentObject != null)
			{
				m_currentObject.m_numComponents = m_currentComponents.Count;
				m_currentObject.m_components = m_currentComponents.ToArray();
				m_data.m_numComponents += m_currentObject.m_numComponents;
				m_currentComponents.Clear();
			}
		}

		private static Component ReadComponent(string[] someValues)
		{
			const int FIRST_ARG = 7;

			Component comp = new Component();
			comp.m_type = someValues[0];
			comp.m_id = someValues[1];
			comp.m_pos = new Vector2(ToFloat(someValues[2]), ToFloat(someValues[3]));
			comp.m_size = new Vector2(ToFloat(someValues[4]), ToFloat(someValues[5]));
			// RRGGBBAA as written, packed with red in the low byte.
			uint rgba = uint.Parse(someValues[6], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			comp.m_colour = Utils.MAKE_RGBA(rgba >> 24, (rgba >> 16) & 0xff, (rgba >> 8) & 0xff, rgba & 0xff);
			comp.m_numParams = 0;

			int numArgs = someValues.Length - FIRST_ARG;
			switch (comp.m_type)
			{
				case "image":
					comp.m_imageName = someValues[FIRST_ARG];
					if (numArgs > 1)
					{
						comp.m_rotation = ToFloat(someValues[FIRST_ARG + 1]);
					}
					break;
				case "text":
					comp.m_fontName = someValues[FIRST_ARG];
					comp.m_fontSize = int.Parse(someValues[FIRST_ARG + 1], CultureInfo.InvariantCulture);
					comp.m_string = someValues[FIRST_ARG + 2];
					comp.m_alignLeft = (someValues[FIRST_ARG + 3] == "left");
					comp.m_alignRight = (someValues[FIRST_ARG + 3] == "right");
					comp.m_wrapped = (numArgs > 4 && someValues[FIRST_ARG + 4] == "wrap");
					break;
				case "line":
				case "box":
					comp.m_imageName = someValues[FIRST_ARG];
					break;
				case "rect":
					comp.m_clipped = (numArgs > 0 && someValues[FIRST_ARG] == "clip");
					break;
				case "tap":
				case "drag":
					break;
				default:
					comp.m_numParams = Math.Max(0, numArgs);
					comp.m_params = new string[comp.m_numParams];
					for (int i = 0; i < comp.m_numParams; i++)
					{
						comp.m_params[i] = someValues[FIRST_ARG + i];
					}
					break;
			}
			return comp;
		}

		private static float ToFloat(string aValue)
		{
			return float.Parse(aValue, CultureInfo.InvariantCulture);
		}
	}
}
