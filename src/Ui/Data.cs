/*
 * Loads a UI layout from a component ini file into one static flat array of Data entries, and
 * turns those entries into render objects on request. Open puts every object first, followed by
 * each object's components in contiguous runs; an object finds its children by a start index and a
 * count. Component setup resolves fonts, frames and strings through the static resource list, so
 * AddResource calls must come before Open for those lookups to succeed. Callers then use Find to
 * get an object, walk its children, call CreateRenderObj on each and adjust the result through the
 * RenderObj methods, which switch on the entry's type.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Evteto;
using Evteto.GameFiles;
using Render;

namespace Ui
{
	/// <summary>
	/// One entry of a UI layout, either an object or one of its components; m_type selects which
	/// per-type data block below is meaningful, and the type-specific methods check it before
	/// touching that block.
	/// </summary>
	public class Data
	{
		/// <summary>
		/// Entry kinds: objects hold children, TYPE_CHILD names another object to create with
		/// parameters, the input types mark tap and drag areas, and the render types map to Sprite,
		/// UiString, Box, Line and a plain rect.
		/// </summary>
		public const int TYPE_NOWT = 0;
		public const int TYPE_OBJECT = 1;
		public const int TYPE_CHILD = 2;
		public const int TYPE_INPUT_TAP = 3;
		public const int TYPE_INPUT_DRAG = 4;
		public const int TYPE_RENDER_IMAGE = 5;
		public const int TYPE_RENDER_STRING = 6;
		public const int TYPE_RENDER_BOX = 7;
		public const int TYPE_RENDER_LINE = 8;
		public const int TYPE_RENDER_RECT = 9;

		/// <summary>
		/// Kinds of entry in s_resources; every lookup filters on these, so names of different
		/// kinds never match each other.
		/// </summary>
		public const int RESOURCE_NOWT = 0;
		public const int RESOURCE_FONT = 1;
		public const int RESOURCE_TEXTUREPAGE = 2;
		public const int RESOURCE_LANGUAGE = 3;

		public const int MAX_LINENAME_LENGTH = 16;
		public const int MAX_CHILD_PARAMS = 6;

		string m_name;
		int m_type;
		/// <summary>
		/// m_min holds the position relative to the parent and m_max holds the size, not the far
		/// corner; for objects m_min is zero and m_max is the object's size.
		/// </summary>
		Box2f m_rect;
		uint m_colour;

		/// <summary>
		/// Every entry allocates all of these blocks, but Init fills in only the one matching
		/// m_type.
		/// </summary>
		ObjectData m_objectData = new ObjectData();
		ImageData m_imageData = new ImageData();
		StringData m_stringData = new StringData();
		BoxData m_boxData = new BoxData();
		LineData m_lineData = new LineData();
		ChildData m_childData = new ChildData();
		RectData m_rectData = new RectData();

		public string GetName() {
			return m_name;
		}

		public int GetType() {
			return m_type;
		}

		public Box2f GetRect() {
			return m_rect;
		}

		public uint GetColour() {
			return m_colour;
		}

		/// <summary>
		/// Only rect entries carry a clip flag; every other type reports false.
		/// </summary>
		public bool IsClipRect() {
			if (m_type != TYPE_RENDER_RECT)
				return false;

			return m_rectData.m_clip;
		}

		//
		//	Data Menu
		//

		public static void Open(string aFilename) {
			ComponentIniFile.UiData uiData;

			new ComponentIniFile(out uiData, aFilename);

			// Objects take indices 0 to s_numObjects - 1 and components follow; with two objects
			// owning three and two components, the components land at 2..4 and 5..6.
			s_numObjects = uiData.m_numObjects;
			s_numEntries = s_numObjects + uiData.m_numComponents;
			s_entries = new Data[s_numEntries];

			// make the uidata
			int componentIndex = 0;
			for (int f = 0; f < s_numObjects; f++) {
				s_entries[f] = new Data();
				Data uiObject = s_entries[f];

				// Objects get a zero position, their size as the rect and opaque white.
				uiObject.Init(TYPE_OBJECT, uiData.m_objects[f].m_name, Vector2.Zero, uiData.m_objects[f].m_size, Utils.MAKE_RGBA(255, 255, 255, 255));
				uiObject.m_objectData.m_numChildren = uiData.m_objects[f].m_numComponents;
				// componentIndex counts the components already placed, so each object's run starts
				// right after the previous object's run.
				uiObject.m_objectData.m_childrenStartIndex = s_numObjects + componentIndex;
				componentIndex += uiObject.m_objectData.m_numChildren;
				
				for (int c = 0; c < uiData.m_objects[f].m_numComponents; c++) {
				    ComponentIniFile.Component srcComponent = uiData.m_objects[f].m_components[c];

					s_entries[uiObject.m_objectData.m_childrenStartIndex + c] = new Data();
					Data uiComponent = s_entries[uiObject.m_objectData.m_childrenStartIndex + c];
					ComponentIniFile.UiObject srcObject = uiData.m_objects[f];
					// Component Init resolves fonts, frames and strings at this point, so it sees
					// only resources already added.
					uiComponent.Init(ref srcObject, ref srcComponent);
				}
			}
		}

		//
		//	Ui Object Interface
		//

		public static Data Find(string aName) {
			if (aName == null)
				return null;

			// Only object entries are searched, and the compare ignores case, so "Menu" and "menu"
			// find the same object; components cannot be found by name.
			for (int i = 0; i < s_numObjects; i++) {
				if (s_entries[i].m_name.ToLower() == aName.ToLower())
					return s_entries[i];
			}
			return null;
		}

		public static void Centre(string aName, float aWidth, float aHeight) {
			Data data = Find(aName);
			if (data == null)
				return;
			// Only objects placed at the origin are resized; an object at any other position is
			// left unchanged.
			if (data.m_rect.m_min.X != 0 || data.m_rect.m_min.Y != 0)
				return;

			if (data.m_rect.m_max.X != aWidth || data.m_rect.m_max.Y != aHeight) {
				// Children move by half the growth so they stay centred: a 480x272 object centred
				// to 960x544 gives a shift of (240, 136).
				Vector2 shift = new Vector2((aWidth - data.m_rect.m_max.X) / 2, (aHeight - data.m_rect.m_max.Y) / 2);
				data.m_rect.m_max.X = aWidth;
				data.m_rect.m_max.Y = aHeight;

				if (data.m_type == TYPE_OBJECT) {
					for (int c = 0; c < data.m_objectData.m_numChildren; c++) {
						Data child = s_entries[data.m_objectData.m_childrenStartIndex + c];
						child.m_rect.m_min += shift;
					}
				}
			}
		}

		public int GetNumChildren() {
			if (m_type == TYPE_OBJECT)
				return m_objectData.m_numChildren;

			return 0;
		}

		public Data GetChild(int anIndex) {
			if (m_type != TYPE_OBJECT)
				return null;
			// Indices at or past the child count give null.
			if (anIndex >= m_objectData.m_numChildren)
				return null;

			return s_entries[m_objectData.m_childrenStartIndex + anIndex];
		}

		/// <summary>
		/// Common setter; the component Init calls it last, after the type-specific fields.
		/// </summary>
		void Init(int aType, string aName, Vector2 aPos, Vector2 aSize, uint aColour) {
			m_type = aType;
			m_name = aName;
			m_rect.m_min = aPos;
			m_rect.m_max = aSize;
			m_colour = aColour;
		}

		void Init(ref ComponentIniFile.UiObject aSrcObject, ref ComponentIniFile.Component aSrcComponent) {
			int type = TYPE_NOWT;
			uint colour = aSrcComponent.m_colour;

			switch (aSrcComponent.m_type) {
				case "image":
					type = TYPE_RENDER_IMAGE;
					m_imageData.m_rotation = aSrcComponent.m_rotation;
					// A name starting with '%' means the frame comes from the parent's parameter
					// list; the digit after it minus 48 ('0') gives the index, so "%2" selects
					// parameter 2 and leaves the fixed frame name null.
					if (aSrcComponent.m_imageName[0] == '%') {
						int paramIndex = aSrcComponent.m_imageName[1] - 48;
						m_imageData.m_paramIndex = paramIndex;
						m_imageData.m_frameName = null;
					} else {
						m_imageData.m_paramIndex = -1;
						m_imageData.m_frameName = aSrcComponent.m_imageName;
					}
					// For a '%' name, CreateRenderObj replaces this frame when the parent supplies
					// that parameter.
					m_imageData.m_frame = FindFrame(m_imageData.m_frameName);
					break;
				case "text":
					type = TYPE_RENDER_STRING;
					m_stringData.m_font = FindFont(aSrcComponent.m_fontName);
					// The font scale is the requested pixel size over the font's own pixel height,
					// e.g. 24 over a 32-pixel font gives 0.75, and the vertical offset is scaled
					// by the same factor; the named font must already be registered because its
					// height is read here.
					m_stringData.m_fontSize = (float)aSrcComponent.m_fontSize / (float)m_stringData.m_font.GetPixelHeight();
					m_stringData.m_fontOffset = (float)m_stringData.m_font.GetPixelOffset() * m_stringData.m_fontSize;
					if (aSrcComponent.m_string[0] == '%') {
						int paramIndex = aSrcComponent.m_string[1] - 48;
						m_stringData.m_paramIndex = (short)paramIndex;
						// All ones marks no fixed string; its high half 0xffff points past the
						// resource list unless it holds that many entries, so ConvertStringIndex
						// gives null for it.
						m_stringData.m_combinedResIndex = 0xffffffff;
					} else {
						m_stringData.m_paramIndex = -1;
						m_stringData.m_combinedResIndex = FindStringIndex(aSrcComponent.m_string);
					}
					// Left and right take precedence over centre; wrap is a separate flag ORed on
					// top.
					if (aSrcComponent.IsHorizontalAlignLeft()) {
						m_stringData.m_alignFlags = (ushort)UiString.TEXT_ALIGN_LEFT;
					} else if (aSrcComponent.IsHorizontalAlignRight()) {
						m_stringData.m_alignFlags = (ushort)UiString.TEXT_ALIGN_RIGHT;
					} else {
						m_stringData.m_alignFlags = (ushort)UiString.TEXT_ALIGN_HCENTRE;
					}
					if (aSrcComponent.IsWrapped()) {
						m_stringData.m_alignFlags |= (ushort)UiString.TEXT_ALIGN_WRAP;
					}
					break;
				case "line":
					type = TYPE_RENDER_LINE;
					string baseFrame = aSrcComponent.m_imageName;
					// A '%' line name has no parameter lookup; it falls back to the "empty"
					// frames.
					if (baseFrame[0] == '%')
						baseFrame = "empty";
					// A line is built from three frames named by the base plus 0, 1 and 2, e.g.
					// "bar0", "bar1" and "bar2".
					m_lineData.m_frame0 = FindFrame(baseFrame + "0");
					m_lineData.m_frame1 = FindFrame(baseFrame + "1");
					m_lineData.m_frame2 = FindFrame(baseFrame + "2");
					break;
				case "box":
					type = TYPE_RENDER_BOX;
					// The name "pop" selects the system texture page in CreateRenderObj; any other
					// name draws from the page registered as "default".
					m_boxData.m_systemPage = (aSrcComponent.m_imageName == "pop");
					m_boxData.m_baseName = aSrcComponent.m_imageName;
					break;
				case "rect":
					type = TYPE_RENDER_RECT;
					m_rectData.m_clip = aSrcComponent.IsClipped();
					break;
				case "tap":
					type = TYPE_INPUT_TAP;
					break;
				case "drag":
					type = TYPE_INPUT_DRAG;
					break;
				// Any type string not matched above is taken as the name of another object to
				// create as a child.
				default:
					type = TYPE_CHILD;
					m_childData.m_name = aSrcComponent.m_type;
					m_childData.m_numParams = 0;
					// Parameters beyond MAX_CHILD_PARAMS (six) are dropped, so m_numParams never
					// exceeds the array length.
					for (int c = 0; c < aSrcComponent.m_numParams && c < MAX_CHILD_PARAMS; c++)
						m_childData.m_params[m_childData.m_numParams++] = aSrcComponent.m_params[c];
					break;
			}

			// The component's m_id becomes the entry name.
			Init(type, aSrcComponent.m_id, aSrcComponent.m_pos, aSrcComponent.m_size, colour);
		}

		public bool ShouldCreateChild() {
			return m_type == TYPE_CHILD;
		}

		public string GetChildName() {
			if (m_type == TYPE_CHILD)
				return m_childData.m_name;

			return null;
		}

		public int GetNumParams() {
			if (m_type == TYPE_CHILD)
				return m_childData.m_numParams;

			return 0;
		}

		public string GetParam(int anIndex) {
			if (m_type != TYPE_CHILD)
				return null;
			if (anIndex >= m_childData.m_numParams)
				return null;

			return m_childData.m_params[anIndex];
		}

		/// <summary>
		/// Images anchor at the centre of their rect; strings anchor at the left, right or centre
		/// of the rect by alignment, moved down by the scaled font offset, e.g. a centred string at
		/// x 10 with width 100 starts at x 60. Other types return the top-left position.
		/// </summary>
		public Vector2 GetStartPos() {
			Vector2 pos = m_rect.m_min;
			Vector2 size = m_rect.m_max;

			switch (m_type) {
				case TYPE_RENDER_IMAGE:
					return pos + (size * 0.5f);
				case TYPE_RENDER_STRING:
					float x = pos.X;
					float y = pos.Y + m_stringData.m_fontOffset;
					if ((m_stringData.m_alignFlags & UiString.TEXT_ALIGN_RIGHT) != 0)
						x += size.X;
					if ((m_stringData.m_alignFlags & UiString.TEXT_ALIGN_HCENTRE) != 0)
						x += size.X * 0.5f;
					return new Vector2(x, y);
			}

			return pos;
		}

		/// <summary>
		/// Returns the parent's parameter when the image takes its frame from one and the parent
		/// has enough parameters, otherwise the fixed name, and null for non-image entries.
		/// </summary>
		public string GetFrameName(Data aParent) {
			string frameName = null;
			if (m_type == TYPE_RENDER_IMAGE) {
				frameName = m_imageData.m_frameName;
				if (m_imageData.m_paramIndex >= 0 && m_imageData.m_paramIndex < aParent.GetNumParams())
					frameName = aParent.GetParam(m_imageData.m_paramIndex);
			}
			return frameName;
		}

		/// <summary>
		/// Builds the render object for this entry inside anAreaDef, whose m_min offsets the
		/// entry's relative position; returns null for objects, children, input areas, rects, and
		/// lines whose frames are missing.
		/// </summary>
		public RenderObj CreateRenderObj(Data aParent, Box2f anAreaDef) {
			Vector2 pos = anAreaDef.m_min + m_rect.m_min;
			Vector2 size = m_rect.m_max;
			switch (m_type) {
				case TYPE_RENDER_IMAGE:
					Sprite sprite = new Sprite();
					TexturePage.Frame frame = m_imageData.m_frame;

					// A negative width in the layout mirrors the image: the width is made positive
					// and the sprite is flipped horizontally.
					if (size.X < 0.0f) {
						size.X *= -1.0f;
						sprite.SetFlags((ushort)Sprite.Flags.FLAG_XFLIP);
					}

					if (m_imageData.m_paramIndex >= 0 && m_imageData.m_paramIndex < aParent.GetNumParams())
						frame = FindFrame(aParent.GetParam(m_imageData.m_paramIndex));

					sprite.SetRotation(m_imageData.m_rotation);
					sprite.SetColour(m_colour);
					sprite.SetFrame(ref frame, 1.0f);
					if (frame != null) {
						// The frame is scaled so its original size fills the rect: a 64x64 frame
						// in a 32x32 rect gives scale 0.5, halving the frame's size and offset,
						// and the sprite is placed at the rect centre. With no frame found, size
						// and position are left unset.
						Vector2 scale = size / frame.m_origSize;
						sprite.SetSize(frame.m_size * scale);
						sprite.SetOrigin(frame.m_offset * scale * -1.0f);
						sprite.SetPos(pos + (size * 0.5f));
					}
					return sprite;
				case TYPE_RENDER_STRING:
					UiString label = new UiString();
					float x = pos.X;
					float y = pos.Y + m_stringData.m_fontOffset;
					// Same anchor rule as GetStartPos, applied at the area-offset position.
					if ((m_stringData.m_alignFlags & UiString.TEXT_ALIGN_RIGHT) != 0)
						x += size.X;
					if ((m_stringData.m_alignFlags & UiString.TEXT_ALIGN_HCENTRE) != 0)
						x += size.X * 0.5f;
					label.Init(m_stringData.m_font, m_stringData.m_fontSize, x, y, m_stringData.m_alignFlags);
					label.SetColour(m_colour);
					if ((m_stringData.m_alignFlags & UiString.TEXT_ALIGN_WRAP) != 0)
						label.SetSplitString(size.X);
					uint combinedIndex = m_stringData.m_combinedResIndex;
					// A parameter from the parent replaces the fixed string index when the parent
					// has that many parameters.
					if (m_stringData.m_paramIndex >= 0 && m_stringData.m_paramIndex < aParent.GetNumParams())
						combinedIndex = FindStringIndex(aParent.GetParam(m_stringData.m_paramIndex));
					string labelStr = ConvertStringIndex(combinedIndex);
					label.SetString(labelStr);
					return label;
				case TYPE_RENDER_BOX:
					Box box = new Box(m_boxData.m_systemPage ? EvtetoSystem.SysTexturePage() : FindTexturePage("default"), m_boxData.m_baseName);
					box.SetColour(m_colour);
					box.SetPos(pos);
					box.SetSize(size);
					return box;
				case TYPE_RENDER_LINE:
					// All three frames are needed; with any one missing, no line is created.
					if (m_lineData.m_frame0 != null && m_lineData.m_frame1 != null && m_lineData.m_frame2 != null) {
						Line line = new Line(m_lineData.m_frame0, m_lineData.m_frame1, m_lineData.m_frame2);
						line.SetColour(m_colour);
						line.SetPos(pos);
						line.SetTotalWidth(size.X);
						return line;
					}
					return null;
			}

			return null;
		}

		/// <summary>
		/// The RenderObj methods cast aRenderObj to the class CreateRenderObj builds for this
		/// m_type, so they must be given an object created from this same entry; each returns false
		/// when its type does not support the change, leaving the object untouched.
		/// </summary>
		public bool RenderObjMove(RenderObj aRenderObj, Vector2 aDiff) {
			switch (m_type) {
				case TYPE_RENDER_IMAGE:
					Sprite sprite = (Sprite) aRenderObj;
					sprite.Move(aDiff);
					return true;
				case TYPE_RENDER_STRING:
					UiString label = (UiString) aRenderObj;
					label.SetPos(label.GetPos() + aDiff);
					return true;
				case TYPE_RENDER_BOX:
					Box box = (Box) aRenderObj;
					box.SetPos(box.GetPos() + aDiff);
					return true;
				case TYPE_RENDER_LINE:
					Line line = (Line) aRenderObj;
					line.SetPos(line.GetPos() + aDiff);
					return true;
			}
			return false;
		}

		public bool RenderObjColour(RenderObj aRenderObj, uint aColour) {
			switch (m_type) {
				case TYPE_RENDER_IMAGE:
					Sprite sprite = (Sprite) aRenderObj;
					sprite.SetColour(aColour);
					return true;
				case TYPE_RENDER_STRING:
					UiString label = (UiString) aRenderObj;
					label.SetColour(aColour);
					return true;
				case TYPE_RENDER_BOX:
					Box box = (Box) aRenderObj;
					box.SetColour(aColour);
					return true;
				case TYPE_RENDER_LINE:
					Line line = (Line) aRenderObj;
					line.SetColour(aColour);
					return true;
			}
			return false;
		}

		public bool RenderObjAlpha(RenderObj aRenderObj, float anAlpha) {
			// Scales the stored alpha rather than the object's current one, so repeated calls do
			// not compound: stored alpha 200 with anAlpha 0.5 gives 100, while the colour channels
			// stay as in m_colour.
			float alpha = (float) Utils.RGBA_A(m_colour) * anAlpha;
			uint colour = (m_colour & Utils.MAKE_RGBA(255, 255, 255, 0)) | Utils.MAKE_RGBA(0, 0, 0, (uint) alpha);

			switch (m_type) {
				case TYPE_RENDER_IMAGE:
					Sprite sprite = (Sprite) aRenderObj;
					sprite.SetColour(colour);
					return true;
				case TYPE_RENDER_STRING:
					UiString label = (UiString) aRenderObj;
					label.SetColour(colour);
					return true;
				case TYPE_RENDER_BOX:
					Box box = (Box) aRenderObj;
					box.SetColour(colour);
					return true;
				case TYPE_RENDER_LINE:
					Line line = (Line) aRenderObj;
					line.SetColour(colour);
					return true;
			}
			return false;
		}

		/// <summary>
		/// Only images support scaling.
		/// </summary>
		public bool RenderObjScale(RenderObj aRenderObj, float aScale) {

			switch (m_type) {
				case TYPE_RENDER_IMAGE:
					Sprite sprite = (Sprite) aRenderObj;
					sprite.SetScale(aScale);
					return true;
			}
			return false;
		}

		public bool RenderObjDepth(RenderObj aRenderObj, float aDepth) {
			switch (m_type) {
				case TYPE_RENDER_IMAGE:
					Sprite sprite = (Sprite) aRenderObj;
					sprite.SetDepth(aDepth);
					return true;
				case TYPE_RENDER_STRING:
					UiString label = (UiString) aRenderObj;
					label.SetDepth(aDepth);
					return true;
				case TYPE_RENDER_BOX:
					Box box = (Box) aRenderObj;
					box.SetDepth(aDepth);
					return true;
				case TYPE_RENDER_LINE:
					Line line = (Line) aRenderObj;
					line.SetDepth(aDepth);
					return true;
			}
			return false;
		}

		public bool RenderObjSize(RenderObj aRenderObj, Vector2 aSize) {

			switch (m_type) {
				case TYPE_RENDER_IMAGE:
					Sprite sprite = (Sprite) aRenderObj;
					sprite.SetSize(aSize);
					return true;
				case TYPE_RENDER_BOX:
					Box box = (Box) aRenderObj;
					box.SetSize(aSize);
					return true;
				case TYPE_RENDER_LINE:
					Line line = (Line) aRenderObj;
					// A line takes only the width from the size.
					line.SetTotalWidth(aSize.X);
					return true;
			}
			return false;
		}

		public bool RenderObjWidth(RenderObj aRenderObj, float aWidth) {
			switch (m_type) {
				case TYPE_RENDER_IMAGE:
					Sprite sprite = (Sprite) aRenderObj;
					// Only the width changes; the sprite keeps its current height.
					Vector2 sSize = sprite.size();
					sSize.X = aWidth;
					sprite.SetSize(sSize);
					return true;
				case TYPE_RENDER_BOX:
					Box box = (Box) aRenderObj;
					Vector2 bSize = box.GetSize();
					bSize.X = aWidth;
					box.SetSize(bSize);
					return true;
				case TYPE_RENDER_LINE:
					Line line = (Line) aRenderObj;
					line.SetTotalWidth(aWidth);
					return true;
			}
			return false;
		}

		/// <summary>
		/// Lines have no height setter here, so only images and boxes change.
		/// </summary>
		public bool RenderObjHeight(RenderObj aRenderObj, float aHeight) {
			switch (m_type) {
				case TYPE_RENDER_IMAGE:
					Sprite sprite = (Sprite) aRenderObj;
					Vector2 sSize = sprite.size();
					sSize.Y = aHeight;
					sprite.SetSize(sSize);
					return true;
				case TYPE_RENDER_BOX:
					Box box = (Box) aRenderObj;
					Vector2 bSize = box.GetSize();
					bSize.Y = aHeight;
					box.SetSize(bSize);
					return true;
			}
			return false;
		}

		public bool RenderObjPos(RenderObj aRenderObj, Vector2 aPos) {
			switch (m_type) {
				case TYPE_RENDER_IMAGE:
					Sprite sprite = (Sprite) aRenderObj;
					sprite.SetPos(aPos);
					return true;
				case TYPE_RENDER_STRING:
					UiString label = (UiString) aRenderObj;
					label.SetPos(aPos);
					return true;
				case TYPE_RENDER_BOX:
					Box box = (Box) aRenderObj;
					box.SetPos(aPos);
					return true;
				case TYPE_RENDER_LINE:
					Line line = (Line) aRenderObj;
					line.SetPos(aPos);
					return true;
			}
			return false;
		}

		public bool RenderObjRotation(RenderObj aRenderObj, float anAngle) {
			switch (m_type) {
				case TYPE_RENDER_IMAGE:
					Sprite sprite = (Sprite) aRenderObj;
					sprite.SetRotation(anAngle);
					return true;
			}
			return false;
		}

		public bool RenderObjParent(RenderObj aRenderObj, Parent aParent) {
			switch (m_type) {
				case TYPE_RENDER_IMAGE:
					Sprite sprite = (Sprite) aRenderObj;
					sprite.SetParent(aParent, 1.0f);
					return true;
				case TYPE_RENDER_STRING:
					UiString label = (UiString) aRenderObj;
					label.SetParent(aParent);
					return true;
				case TYPE_RENDER_BOX:
					Box box = (Box) aRenderObj;
					box.SetParent(aParent);
					return true;
				case TYPE_RENDER_LINE:
					Line line = (Line) aRenderObj;
					line.SetParent(aParent);
					return true;
			}
			return false;
		}

		public bool RenderObjSetX(RenderObj aRenderObj, float aX) {
			switch (m_type) {
				case TYPE_RENDER_IMAGE:
					Sprite sprite = (Sprite) aRenderObj;
					Vector2 sPos = sprite.pos();
					sPos.X = aX;
					sprite.SetPos(sPos);
					return true;
				case TYPE_RENDER_STRING:
					UiString label = (UiString) aRenderObj;
					Vector2 lPos = label.GetPos();
					lPos.X = aX;
					label.SetPos(lPos);
					return true;
				case TYPE_RENDER_BOX:
					Box box = (Box) aRenderObj;
					Vector2 bPos = box.GetPos();
					bPos.X = aX;
					box.SetPos(bPos);
					return true;
				case TYPE_RENDER_LINE:
					Line line = (Line) aRenderObj;
					Vector2 lnPos = line.GetPos();
					lnPos.X = aX;
					line.SetPos(lnPos);
					return true;
			}
			return false;
		}

		public bool RenderObjSetY(RenderObj aRenderObj, float aY) {
			switch (m_type) {
				case TYPE_RENDER_IMAGE:
					Sprite sprite = (Sprite) aRenderObj;
					Vector2 sPos = sprite.pos();
					sPos.Y = aY;
					sprite.SetPos(sPos);
					return true;
				case TYPE_RENDER_STRING:
					UiString label = (UiString) aRenderObj;
					Vector2 lPos = label.GetPos();
					lPos.Y = aY;
					label.SetPos(lPos);
					return true;
				case TYPE_RENDER_BOX:
					Box box = (Box) aRenderObj;
					Vector2 bPos = box.GetPos();
					bPos.Y = aY;
					box.SetPos(bPos);
					return true;
				case TYPE_RENDER_LINE:
					Line line = (Line) aRenderObj;
					Vector2 lnPos = line.GetPos();
					lnPos.Y = aY;
					line.SetPos(lnPos);
					return true;
			}
			return false;
		}

		/// <summary>
		/// Only strings refresh, and only when the label holds no buffer; the text is then looked
		/// up again and set. aParent may be null, in which case the stored index is used. Returns
		/// true only when the string was set.
		/// </summary>
		public bool Refresh(Data aParent, RenderObj aRenderObj) {
			switch (m_type) {
				case TYPE_RENDER_STRING:
					UiString label = (UiString) aRenderObj;
					if (!label.HasBuffer()) {
						uint combinedIndex = m_stringData.m_combinedResIndex;
						if (aParent != null && m_stringData.m_paramIndex >= 0 && m_stringData.m_paramIndex < aParent.GetNumParams())
							combinedIndex = FindStringIndex(aParent.GetParam(m_stringData.m_paramIndex));
						string labelStr = ConvertStringIndex(combinedIndex);
						label.SetString(labelStr);
						return true;
					}
					break;
			}
			return false;
		}

		//
		//	Resources
		//

		public class Resource
		{
			public int m_type;
			public string m_name;
			public TexturePage m_texturePage;
			public Font m_font;
			public Language m_textDatabase;
		}

		/// <summary>
		/// Holds every registered resource in order; a resource's position is the high half of
		/// combined string indices, so entries must keep their places once indices are stored.
		/// </summary>
		static List<Resource> s_resources = new List<Resource>();
		static int s_numEntries;
		/// <summary>
		/// Grows by one with each AllocResource, so it matches s_resources.Count.
		/// </summary>
		static int s_numResourcesUsed;
		static int s_numResourceAllocated;
		static int s_numObjects;
		static Data[] s_entries;

		/// <summary>
		/// Adding the same name twice keeps both, and the Find methods return the earlier one since
		/// they search in order with an exact compare.
		/// </summary>
		public static void AddResource(string aName, ref TexturePage aTexturePage) {
			int r = AllocResource();
			s_resources[r].m_type = RESOURCE_TEXTUREPAGE;
			s_resources[r].m_name = aName;
			s_resources[r].m_texturePage = aTexturePage;
		}

		public static void AddResource(string aName, ref Font aFont) {
			int r = AllocResource();
			s_resources[r].m_type = RESOURCE_FONT;
			s_resources[r].m_name = aName;
			s_resources[r].m_font = aFont;
		}

		public static void AddResource(string aName, ref Language aTextDatabase) {
			int r = AllocResource();
			s_resources[r].m_type = RESOURCE_LANGUAGE;
			s_resources[r].m_name = aName;
			s_resources[r].m_textDatabase = aTextDatabase;
		}

		/// <summary>
		/// Appends an empty resource and returns its index; the caller fills in the type and
		/// payload.
		/// </summary>
		public static int AllocResource() {
			int index = s_numResourcesUsed;
			s_resources.Add(new Resource());
			s_numResourcesUsed++;
			return index;
		}

		public static Font FindFont(string aHash) {
			for (int c = 0; c < s_numResourcesUsed; c++) {
				if (s_resources[c].m_type == RESOURCE_FONT && s_resources[c].m_name == aHash)
					return s_resources[c].m_font;
			}
			return null;
		}

		public static TexturePage FindTexturePage(string aHash) {
			for (int c = 0; c < s_numResourcesUsed; c++) {
				if (s_resources[c].m_type == RESOURCE_TEXTUREPAGE && s_resources[c].m_name == aHash)
					return s_resources[c].m_texturePage;
			}
			return null;
		}

		/// <summary>
		/// Searches every texture page in registration order and returns the first frame a page
		/// finds by that name, so frame names need not say which page holds them.
		/// </summary>
		public static TexturePage.Frame FindFrame(string aHash) {
			for (int c = 0; c < s_numResourcesUsed; c++) {
				if (s_resources[c].m_type == RESOURCE_TEXTUREPAGE) {
					TexturePage.Frame frame = s_resources[c].m_texturePage.FindFrame(aHash);
					if (frame != null)
						return frame;
				}
			}
			return null;
		}

		/// <summary>
		/// Packs the language resource index into the high 16 bits and the string's local index
		/// into the low 16 bits: resource 3, local 10 gives 0x0003000A. When no language finds the
		/// string, the result uses the last language resource with low half 0xffff, or 0xffff in
		/// both halves when none is registered.
		/// </summary>
		public static uint FindStringIndex(string aHash) {
			int defaultIndex = 0xffff;
			for (int c = 0; c < s_numResourcesUsed; c++) {
				if (s_resources[c].m_type == RESOURCE_LANGUAGE) {
					int localIndex = s_resources[c].m_textDatabase.FindIndex(aHash);
					if (localIndex >= 0)
						return (uint) c << 16 | (uint) localIndex;
					defaultIndex = c;
				}
			}
			return (uint) defaultIndex << 16 | 0xffff;
		}

		/// <summary>
		/// Reverses FindStringIndex; returns null when the high half names no language resource,
		/// and otherwise passes the low half, including 0xffff, to GetString.
		/// </summary>
		public static string ConvertStringIndex(uint aCombinedIndex) {
			int index1 = (int) (aCombinedIndex >> 16);
			int index2 = (int) (aCombinedIndex & 0xffff);
			if (index1 >= 0 && index1 < s_numResourcesUsed && s_resources[index1].m_type == RESOURCE_LANGUAGE)
				return s_resources[index1].m_textDatabase.GetString(index2);
			return null;
		}


		//
		//	Data Types
		//

		public class ObjectData
		{
			/// <summary>
			/// Index in s_entries of the first child; the children run contiguously from there.
			/// </summary>
			public int m_childrenStartIndex;
			public int m_numChildren;
		}

		public class ChildData
		{
			public string m_name;
			public int m_numParams;
			/// <summary>
			/// Fixed capacity; m_numParams says how many slots are filled.
			/// </summary>
			public string[] m_params = new string[MAX_CHILD_PARAMS];
		}

		public class ImageData
		{
			public string m_frameName;
			public TexturePage.Frame m_frame;
			public float m_rotation;
			/// <summary>
			/// -1 when the frame name is fixed, otherwise the parent parameter to use.
			/// </summary>
			public int m_paramIndex;
		}

		public class StringData
		{
			public Font m_font;
			public float m_fontOffset;
			public float m_fontSize;
			/// <summary>
			/// Language resource index in the high 16 bits and string index in the low 16 bits, as
			/// built by FindStringIndex.
			/// </summary>
			public uint m_combinedResIndex;
			public ushort m_alignFlags;
			/// <summary>
			/// -1 when the string is fixed, otherwise the parent parameter to use.
			/// </summary>
			public short m_paramIndex;
		}

		public class BoxData
		{
			/// <summary>
			/// True for the name "pop", selecting the system page.
			/// </summary>
			public bool m_systemPage;
			public string m_baseName;
		}

		public class LineData
		{
			public TexturePage.Frame m_frame0;
			public TexturePage.Frame m_frame1;
			public TexturePage.Frame m_frame2;
		}

		public class RectData
		{
			public bool m_clip;
		}
	}
}
