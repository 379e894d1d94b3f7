/*
 * Builds a tree of UI objects from named layout data. Each UiObject looks up its layout by
 * component name and creates one Component per child entry. A component may own a render object
 * and a nested child UiObject. Moving, colouring, depth, rendering, message dispatch and hit
 * testing walk the components in index order and recurse into child objects. Engine keeps a static
 * instance, forwards resources to Data, and maps component names to handler factories. Init reads
 * that table through Globals.UiEngine(), so a handler must be registered before an object of that
 * name is built to be attached.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Evteto;
using Render;

namespace Ui
{
public class UiObject
{
	/// <summary>
	/// Components with an index below this live in m_compArray; higher indices go into m_compList,
	/// which Init sizes to the overflow count. With 6 children, indices 0-3 use the array and
	/// indices 4-5 use list slots 0-1.
	/// </summary>
	public const int MAX_INBUILT_COMPONENTS = 4;
	
	// Internal component class
	public class Component
	{
		public string GetName()
		{
			return (m_data.GetName());
		}
		
		public string GetFrameName(UiObject aParent)
		{
			return (m_data.GetFrameName(aParent.GetParentData()));
		}
		
		/// <summary>
		/// m_min is the position and m_max holds the width and height, not the far corner. IsTap
		/// tests against m_max as a size, and DoRender builds the far corner as m_min + m_max.
		/// </summary>
		public Box2f m_currentRect; // In world coordinates
		public uint m_colour;
		public bool m_enabled;
		public Data m_data;
		public UiObject m_childObj;
		public RenderObj m_renderObj;
		
		//////////////////////////
		// Pos
		public Vector2 GetStartPos()
		{
			return (m_data.GetStartPos());
		}
		
		// Set position (offset)
		public bool Move(Vector2 aMovement)
		{
			// Only m_min shifts because m_max is a size. The child object moves by the same offset
			// so nested layout stays aligned. The result comes from the render object alone, so it
			// is false when there is none, even though the rect and children still moved.
			m_currentRect.m_min += aMovement;
			if (m_childObj != null)
			{
				m_childObj.Move(aMovement);
			}
			return (m_renderObj == null ? false : m_data.RenderObjMove(m_renderObj, aMovement));
		}
		
		// Set colour
		public bool SetColour(uint aColour)
		{
			// The stored colour is updated even without a render object, so a later SetAlpha still
			// has the RGB to keep.
			m_colour = aColour;
			if (m_renderObj != null)
			{
				switch (m_renderObj.GetType())
				{
				case RenderObj.TYPE_SPRITE:
					Sprite sprite = (Sprite)m_renderObj;
					sprite.SetColour(aColour);
					break;
				case RenderObj.TYPE_UISTRING:
					UiString uiString = (UiString)m_renderObj;		
					uiString.SetColour(aColour);
					break;
				case RenderObj.TYPE_UIBOX:
					Box box = (Box)m_renderObj;		
					box.SetColour(aColour);
					break;
				case RenderObj.TYPE_UILINE:
					Line line = (Line)m_renderObj;		
					line.SetColour(aColour);
					break;					
				}
				// Returns true whenever a render object exists, even if its type matches none of
				// the four cases above.
				return (true);		
			}
			return (false);
		}	
		
		// Set alpha
		public bool SetAlpha(float anAlpha)
		{
			// Scales the layout colour's alpha by anAlpha: the anAlpha*255 product is truncated,
			// multiplied by the data alpha, then shifted right by 8. For anAlpha 0.5 and data
			// alpha 255: 127 * 255 = 32385, and 32385 >> 8 = 126.
			uint alpha = ((uint)(anAlpha * 255.0f)) * Utils.RGBA_A(m_data.GetColour()) >> 8;
			// Keeps the red, green and blue of the current colour and replaces only its alpha with
			// the scaled value.
			alpha = (m_colour & Utils.MAKE_RGBA(255, 255, 255, 0)) | (Utils.MAKE_RGBA(0, 0, 0, alpha));
			return (SetColour(alpha));
		}
		
		// Set scale
		public bool SetScale(float aScale)
		{
			return (m_renderObj == null ? false : m_data.RenderObjScale(m_renderObj, aScale));
		}
		
		// Set depth
		public bool SetDepth(float aDepth)
		{
			// A render object takes precedence. Child objects are reached only when there is none,
			// and that path still returns false.
			if (m_renderObj != null)
			{
				return (m_data.RenderObjDepth(m_renderObj, aDepth));
			}
			else if (m_childObj != null)
			{
				m_childObj.SetDepth(aDepth);
			}
			return (false);
		}	
		
		// Set size
		public bool SetSize(Vector2 aSize)
		{
			// Only the size changes; the position in m_min is left as it was.
			m_currentRect.m_max = aSize;
			return (m_renderObj == null ? false : m_data.RenderObjSize(m_renderObj, aSize));
		}	
		
		// Set width
		public bool SetWidth(float aWidth)
		{
			m_currentRect.m_max.X = aWidth;
			return (m_renderObj == null ? false : m_data.RenderObjWidth(m_renderObj, aWidth));
		}
		
		// Set height
		public bool SetHeight(float aHeight)
		{
			m_currentRect.m_max.Y = aHeight;
			return (m_renderObj == null ? false : m_data.RenderObjHeight(m_renderObj, aHeight));
		}
		
		// Set Position
		public bool SetPos(Vector2 aPos)
		{
			m_currentRect.m_min = aPos;
			return (m_renderObj == null ? false : m_data.RenderObjPos(m_renderObj, aPos));
		}
		
		// Set rotation
		public bool SetRotation(float anAngle)
		{
			return (m_renderObj == null ? false : m_data.RenderObjRotation(m_renderObj, anAngle));
		}
		
		// Set parent
		public bool SetParent(Render.Parent aParent)
		{
			return (m_renderObj == null ? false : m_data.RenderObjParent(m_renderObj, aParent));
		}		
		
		// Set X
		public bool SetX(float aX)
		{
			m_currentRect.m_min.X = aX;
			return (m_renderObj == null ? false : m_data.RenderObjSetX(m_renderObj, aX));
		}
		
		// Set Y
		public bool SetY(float aY)
		{
			m_currentRect.m_min.Y = aY;
			return (m_renderObj == null ? false : m_data.RenderObjSetY(m_renderObj, aY));
		}
		
		/////////////////////////////
		// Component specific
		public bool SetString(string aString)
		{
			if (m_renderObj != null)
			{
				if (m_renderObj.GetType() == RenderObj.TYPE_UISTRING)
				{
					UiString ui = (UiString)m_renderObj;
					ui.SetString(aString);
					return (true);
				}
			}
			return (false);
		}
		
		// Copy string
		public bool CopyString(string aString)
		{
			if (m_renderObj != null)
			{
				if (m_renderObj.GetType() == RenderObj.TYPE_UISTRING)
				{
					UiString ui = (UiString)m_renderObj;
					ui.CopyString(aString);
					return (true);
				}
			}
			return (false);
		}		
		
		// Sprite sheet
		public bool SetFrame(	ref TexturePage.Frame aFrame)
		{
			if (m_renderObj != null)
			{
				if (m_renderObj.GetType() == RenderObj.TYPE_SPRITE)
				{
					Sprite sprite = (Sprite)m_renderObj;
					// The sprite is scaled to the layout's size, not to m_currentRect. With a
					// layout size of 100x50 and m_origSize of 200x100, the ratio is 0.5, so a
					// 180x90 trimmed frame is drawn at 90x45 and its offset is halved and negated
					// as the origin.
					sprite.SetFrame(ref aFrame, 1.0f);
					if (aFrame != null)
					{
						Vector2 newSize = m_data.GetRect().m_max;
						Vector2 ratio = newSize/aFrame.m_origSize;
						sprite.SetSize(aFrame.m_size * ratio);
						sprite.SetOrigin(aFrame.m_offset * ratio * -1);
						
						// Sprite centre
						Vector2 newPos = m_currentRect.m_min;
						// Places the sprite at the centre of the current rect, for example min
						// (10,20) and size (100,50) gives (60,45).
						sprite.SetPos(newPos + newSize * 0.5f);
					}
					return (true);
				}
			}
			return (false);
		}		

		/////////////////////////////
		// Enable/disable core
		public void Enable()
		{
			m_enabled = true;
			if (m_renderObj != null)
			{
				m_renderObj.Enable(true);
			}
		}
		
		public void Disable()
		{
			m_enabled = false;
			if (m_renderObj != null)
			{
				m_renderObj.Enable(false);
			}
		}

		public bool IsTap(Vector2 aPos)
		{
			if (m_data.GetType() == Data.TYPE_INPUT_TAP)
			{
				// Bounds are inclusive and relative to m_min. With min (10,20) and size (30,40),
				// point (40,60) hits and (41,20) misses.
				Vector2 loc = aPos - m_currentRect.m_min;
				return (loc.X >= 0 && loc.Y >= 0 && loc.X <= m_currentRect.m_max.X && loc.Y <= m_currentRect.m_max.Y);
			}
			else
			{
				return (false);
			}
		}
		
		public bool IsDrag(Vector2 aPos)
		{
			if (m_data.GetType() == Data.TYPE_INPUT_DRAG)
			{
				Vector2 loc = aPos - m_currentRect.m_min;
				return (loc.X >= 0 && loc.Y >= 0 && loc.X <= m_currentRect.m_max.X && loc.Y <= m_currentRect.m_max.Y);
			}
			else
			{
				return (false);
			}
		}
	}

	/// <summary>
	/// GetComponent fills these entries on first access instead of at construction.
	/// </summary>
	private Component[] m_compArray = new Component[MAX_INBUILT_COMPONENTS];
	
	private string m_name;
	/// <summary>
	/// The component in the parent object that owns this object, or null for a root. Its
	/// m_currentRect.m_min offsets this object's rects into world coordinates.
	/// </summary>
	private Component m_parent;
	private ObjectMessageHandler m_handler;
	private Box2f m_rect;
	private Vector2 m_startPos;
	private int m_numComponents;
	private Component[] m_compList;
	
	public string GetName()
	{
		return (m_name);
	}
	
	public Box2f GetRect()
	{
		return (m_rect);
	}
	
	public int GetNumComponents()
	{
		return (m_numComponents);
	}
	
	public Data GetParentData()
	{
		return (m_parent == null ? null : m_parent.m_data);
	}
	
	/// <summary>
	/// Indices of four or more read m_compList, which is null when the layout has four or fewer
	/// children. Callers stay below m_numComponents.
	/// </summary>
	public Component GetComponent(int anIndex)
	{
		if (anIndex < MAX_INBUILT_COMPONENTS)
		{
			if (m_compArray[anIndex] == null) { m_compArray[anIndex] = new Component(); }
			return (m_compArray[anIndex]);
		}
		else
		{
			if (m_compList[anIndex-MAX_INBUILT_COMPONENTS] == null) { m_compList[anIndex-MAX_INBUILT_COMPONENTS] = new Component(); }
			return (m_compList[anIndex-MAX_INBUILT_COMPONENTS]);
		}
	}
	
	public UiObject(string aName, string aComponentName)
	{
		Init(null, aName, aComponentName);
	}
	
	/// <summary>
	/// Builds a nested object from the parent component's data: the name comes from the component
	/// and the layout comes from its child name.
	/// </summary>
	public UiObject(Component aParent)
	{
		Init(aParent, aParent.m_data.GetName(), aParent.m_data.GetChildName());
	}
	
	public void Refresh()
	{
		// Children refresh before this object's components. The handler runs last and sees the
		// refreshed state.
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);
			if (comp.m_childObj != null) { comp.m_childObj.Refresh(); }
			if (comp.m_data != null && comp.m_renderObj != null) { comp.m_data.Refresh(m_parent != null ? m_parent.m_data : null, comp.m_renderObj); }
		}
		
		if (m_handler != null)
		{
			m_handler.Refresh(this);
		}
	}		
		
	public void Init(Component aParent, string aName, string aComponentName)
	{
		// Every field is reset first so that, when no layout is found, the object is left with a
		// zero rect and no components.
		m_name = aName;
		m_numComponents = 0;
		m_compList = null;
		m_parent = aParent;
		m_handler = null;
		m_rect.m_min = m_rect.m_max = Vector2.Zero;
		Data data = Data.Find(aComponentName);
		if (data != null) // because we want defaults
		{
			m_rect = data.GetRect();
			// m_startPos stays relative to the layout, captured before the parent offset is added.
			m_startPos = m_rect.m_min;
			if (m_parent != null)
			{
				m_rect.m_min += m_parent.m_currentRect.m_min;
			}

			m_numComponents = data.GetNumChildren();
			if (m_numComponents > MAX_INBUILT_COMPONENTS)
			{
				m_compList = new Component[m_numComponents - MAX_INBUILT_COMPONENTS];
			}
		
			// Each GetComponent call here creates the component, since the arrays were just
			// allocated or are still empty.
			for (int loop = 0; loop < m_numComponents; loop++)
			{
				Component comp = GetComponent(loop);
				comp.m_data = data.GetChild(loop);
				if (comp.m_data != null)
				{
					comp.m_currentRect = comp.m_data.GetRect();
					if (m_parent != null) 
					{
						comp.m_currentRect.m_min += m_parent.m_currentRect.m_min;
					}
					comp.m_colour = comp.m_data.GetColour();
					// A child flagged by the data constructs a nested UiObject, which recursively
					// runs Init on its own layout.
					comp.m_childObj = comp.m_data.ShouldCreateChild() ? new UiObject(comp) : null;
					// The render object is given this object's rect, not the component's own
					// m_currentRect.
					comp.m_renderObj = comp.m_data.CreateRenderObj(m_parent != null ? m_parent.m_data : null, m_rect);
					comp.m_enabled = true;
				}
				else
				{
					// A missing child entry becomes a disabled placeholder with no render object
					// or child.
					comp.m_currentRect.m_min = comp.m_currentRect.m_max = Vector2.Zero;
					comp.m_colour = 0;
					comp.m_childObj = null;
					comp.m_renderObj = null;
					comp.m_enabled = false;
				}
			}
		}
		
		// Serch for a handler instancer
		Engine.HandlerInstanceFunc instFunc = Globals.UiEngine().FindHandler(aComponentName);
		// The handler factory runs after all components exist, so it receives a fully built
		// object. The lookup happens even when no layout data was found.
		if (instFunc != null)
		{
			m_handler = instFunc(this);
		}
	}
	
	/// <summary>
	/// Releases render objects and child trees depth-first; the Component entries themselves remain
	/// in the arrays.
	/// </summary>
	public void Dispose()
	{
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);
			if (comp.m_childObj != null) { comp.m_childObj.Dispose(); }
			if (comp.m_renderObj != null) { comp.m_renderObj.Dispose(); }
		}
	}
	
	// Set position (offset)
	public void SetPos( Vector2 aPos )
	{
		// Converts an absolute target into an offset. With m_min at (100,50) and a target of
		// (120,40), the offset is (20,-10), and it is applied to every component.
		Vector2 diff = aPos - m_rect.m_min;
		Move(diff);
	}
	
	// Set position (offset)
	public void Move(Vector2 aDiff)
	{
		m_rect.m_min += aDiff;
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);
			comp.Move(aDiff);
		}
	}
	
	// Set colour
	public void SetColour(uint aColour)
	{
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);
			comp.SetColour(aColour);
		}
	}	
	
	// Set alpha
	public void SetAlpha(float anAlpha)
	{
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);
			comp.SetAlpha(anAlpha);
		}	
	}	
	
	// Set depth
	public void SetDepth(float aDepth)
	{
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);
			comp.SetDepth(aDepth);
		}	
	}	
	
	// Set scale
	public void SetScale(float aScale)
	{
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);
			comp.SetScale(aScale);
		}	
	}	
	
	// Set size
	public void SetSize(Vector2 aSize)
	{
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);
			comp.SetSize(aSize);
		}	
	}		
	
	// Enable/disable
	public void Enable(string aComponentName, bool aFlag)
	{
		// Matching ignores case and stops at the first match. Components without data yield null
		// and never match. Unlike SetString and FindComponent, which compare exactly.
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);
			string name = comp.m_data != null ? comp.m_data.GetName().ToLower() : null;
			if (name == aComponentName.ToLower())
			{
				if (aFlag)
				{
					comp.Enable();				
				}
				else
				{
					comp.Disable();								
				}
				return;
			}
		}
	}
	
	// Set string
	public bool SetString(string aComponentName, string aString)
	{
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);
			if (comp.m_data != null && comp.m_data.GetName() == aComponentName)
			{
				return (comp.SetString(aString));
			}
		}
		return (false);
	}
	
	// Copy string
	public bool CopyString(string aComponentName, string aString)
	{
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);
			if (comp.m_data != null && comp.m_data.GetName() == aComponentName)
			{
				return (comp.CopyString(aString));
			}
		}
		return (false);
	}	
	
	// Sprite sheet
	public bool SetFrame(string aComponentName, ref TexturePage.Frame aFrame)
	{
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);
			if (comp.m_data != null && comp.m_data.GetName() == aComponentName)
			{
				return (comp.SetFrame(ref aFrame));
			}
		}
		return (false);
	}	
	
	// Message handler
	public void Dispatch(string aMessage)
	{
		// Sends a zero parameter and does not fall back to the engine's default handler.
		Dispatch(aMessage, new MessageParam(0), false);
	}
	
	// Message handler
	public void Dispatch(string aMessage, MessageParam someMessageData, bool aUseDefaultFlag = false)
	{
		// Child objects get the message before this object's handler, so handling runs from the
		// deepest object upward. The default-handler flag is passed down unchanged.
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);	
			if (comp.m_childObj != null)
			{
				comp.m_childObj.Dispatch(aMessage, someMessageData, aUseDefaultFlag);
			}
		}
		
		if (m_handler != null)
		{
			m_handler.MessageHandler(this, aMessage, someMessageData);
		}
		else
		{
			// The engine default is used only when this object has no handler of its own and the
			// caller asked for it.
			if (aUseDefaultFlag && Globals.UiEngine().GetDefaultHandler() != null)
			{
				Globals.UiEngine().GetDefaultHandler().MessageHandler(this, aMessage, someMessageData);
			}
		}
	}

	/// <summary>
	/// Searches only direct child objects by name and returns the first match in component order.
	/// </summary>
	public UiObject FindChild(string aName)
	{
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);	
			if (comp.m_childObj != null && comp.m_childObj.GetName() == aName)
			{
				return (comp.m_childObj);
			}
		}
		return (null);
	}	
	
	public Component FindComponent(string aName)
	{
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);	
			if (comp.m_data != null && comp.m_data.GetName() == aName)
			{
				return (comp);
			}
		}
		return (null);
	}	
	
	public void DoRender()
	{
		// A component with no render object that the data marks as a clip rect sets the clip from
		// m_min to m_min + m_max. For example, min (10,10) and size (100,50) clip to
		// (10,10,110,60). The clip stays in effect for later siblings and their children and is
		// cleared once after the loop.
		bool anyClipRects = false;
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);
			// A disabled component hides both its render object and its whole child tree.
			if (comp.m_enabled)
			{
				if (comp.m_renderObj != null)
				{
					if (comp.m_renderObj.IsVisible())
					{
						comp.m_renderObj.DoRender();
					}
				}
				else if (comp.m_data.IsClipRect())
				{
					anyClipRects = true;
					ClipRect clipRect = new ClipRect(comp.m_currentRect.m_min.X, comp.m_currentRect.m_min.Y, comp.m_currentRect.m_min.X + comp.m_currentRect.m_max.X, comp.m_currentRect.m_min.Y + comp.m_currentRect.m_max.Y);
					Globals.RenderEngine().SetClipRect(clipRect);
				}
				if (comp.m_childObj != null)
				{
					comp.m_childObj.DoRender();
				}
			}
		}		
		if (anyClipRects)
		{
			Globals.RenderEngine().ClearClipRect();
		}
	}

	/// <summary>
	/// Same traversal as DoRender but collects visible render objects instead of drawing them; clip
	/// rect components are ignored here.
	/// </summary>
	public void RenderToList(List2D aList)
	{
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);
			if (comp.m_enabled)
			{
				if (comp.m_renderObj != null && comp.m_renderObj.IsVisible())
				{
					aList.Add(comp.m_renderObj);
				}
				if (comp.m_childObj != null)
				{
					comp.m_childObj.RenderToList(aList);
				}
			}
		}		
	}
	
	/// <summary>
	/// Outlines tap areas in red and drag areas in yellow, with corners built from m_min and m_min
	/// + m_max.
	/// </summary>
	public void RenderDebug()
	{
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);	
			if (comp.m_enabled)
			{
				if (comp.m_data.GetType() == Data.TYPE_INPUT_TAP)
				{
					Vector2 pos = comp.m_currentRect.m_min;
					Vector2 other = pos + comp.m_currentRect.m_max;
					Vector2 other2 = new Vector2(other.X, pos.Y);
					Vector2 other3 = new Vector2(pos.X, other.Y);
					
					Render.Line2D.Add(pos, other2, Utils.MAKE_RGBA(255,0,0,255));
					Render.Line2D.Add(other2, other, Utils.MAKE_RGBA(255,0,0,255));
					Render.Line2D.Add(other, other3, Utils.MAKE_RGBA(255,0,0,255));
					Render.Line2D.Add(other3, pos, Utils.MAKE_RGBA(255,0,0,255));
				}					
				
				if (comp.m_data.GetType() == Data.TYPE_INPUT_DRAG)
				{
					Vector2 pos = comp.m_currentRect.m_min;
					Vector2 other = pos + comp.m_currentRect.m_max;
					Vector2 other2 = new Vector2(other.X, pos.Y);
					Vector2 other3 = new Vector2(pos.X, other.Y);
					
					Render.Line2D.Add(pos, other2, Utils.MAKE_RGBA(255,255,0,255));
					Render.Line2D.Add(other2, other, Utils.MAKE_RGBA(255,255,0,255));
					Render.Line2D.Add(other, other3, Utils.MAKE_RGBA(255,255,0,255));
					Render.Line2D.Add(other3, pos, Utils.MAKE_RGBA(255,255,0,255));
				}					
				if (comp.m_childObj != null)
				{
					comp.m_childObj.RenderDebug();
				}
			}
		}
	}	
	
	/// <summary>
	/// The first enabled component in index order whose rect contains the point wins. A component's
	/// own area is tested before its child tree. It returns the object owning the hit component and
	/// that component's name.
	/// </summary>
	public UiObject FindTap(Vector2 aPos, out string aName)
	{
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);	
			if (comp.m_enabled)
			{
				if (comp.IsTap(aPos))
				{
					aName = comp.m_data.GetName();
					return (this);
				}
				if (comp.m_childObj != null)
				{
					UiObject found = comp.m_childObj.FindTap(aPos, out aName);
					if (found != null)
					{
						return (found);
					}
				}
			}
		}
		aName = null;
		return (null);
	}
	
	/// <summary>
	/// Skips this object's own components and does not check m_enabled at this level, only inside
	/// the child searches.
	/// </summary>
	public UiObject FindChildTap(Vector2 aPos, out string aName)
	{
		aName = null;
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);	
			if (comp.m_childObj != null)
			{
				UiObject found = comp.m_childObj.FindTap(aPos, out aName);
				if (found != null)
				{
					return (found);
				}
			}
		}
		return (null);		
	}
	
	public UiObject FindDrag(Vector2 aPos, out string aName)
	{
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);			
			if (comp.m_enabled)
			{
				if (comp.IsDrag(aPos))
				{
					aName = comp.m_data.GetName();
					return (this);
				}
				if (comp.m_childObj != null)
				{
					UiObject found = comp.m_childObj.FindDrag(aPos, out aName);
					if (found != null)
					{
						return (found);
					}
				}
			}
		}
		aName = null;
		return (null);
	}	
	
	/// <summary>
	/// Tests only this object's own components, with no recursion. aName is overwritten only when
	/// the caller passes a non-null value in.
	/// </summary>
	public UiObject FindChildDrag(Vector2 aPos, ref string aName)
	{
		for (int loop = 0; loop < m_numComponents; loop++)
		{
			Component comp = GetComponent(loop);			
			if (comp.m_enabled)
			{			
				if (comp.IsDrag(aPos))
				{
					if (aName != null) {aName = comp.m_data.GetName();}
					return (this);
				}
			}
		}
		return (null);
	}
}


public class Engine
{
	/// <summary>
	/// Factory called with the newly built object; it returns the handler that object keeps.
	/// </summary>
	public delegate ObjectMessageHandler HandlerInstanceFunc(UiObject o);
	
	private Dictionary<string, HandlerInstanceFunc> m_handlerTable = new Dictionary<string, HandlerInstanceFunc>();
	
	private ObjectMessageHandler m_handlerDefault;
	
	public Engine()
	{
		m_handlerDefault = null;
	}
	
	public void AddDefaultHandler(ObjectMessageHandler anInstance)
	{
		m_handlerDefault = anInstance;
	}
	
	public ObjectMessageHandler GetDefaultHandler()
	{
		return (m_handlerDefault);
	}
	
	/// <summary>
	/// Null until Install runs; each Install call replaces the previous instance.
	/// </summary>
	private static Engine s_engine;

	public static void Install()
	{
		s_engine = new Engine();
	}

	public static Engine GetEngine()
	{
		return (s_engine);
	}
	
	/// <summary>
	/// Resources go to Data's static store under the given name.
	/// </summary>
	public void AddResource(string aName, TexturePage aTexturePage)
	{
		Data.AddResource(aName, ref aTexturePage);
	}
	
	public void AddResource(string aName, Font aFont)
	{
		Data.AddResource(aName, ref aFont);
	}
	public void AddResource(string aName, Language aTextDatabase)
	{
		Data.AddResource(aName, ref aTextDatabase);
	}
	
	public void Load(string aFilename)
	{
		Data.Open(aFilename);
	}
	
	public void CentreScreen(string aComponentName)
	{
		// Centres the named layout on the configured render width and height.
		Data.Centre(aComponentName, StartConfig.s_render.m_width, StartConfig.s_render.m_height);
	}		
	
	public void AddHandler(string aComponentName, HandlerInstanceFunc aFunc)
	{
		// A second registration under the same name replaces the first, affecting only objects
		// built afterwards.
		if (m_handlerTable.ContainsKey(aComponentName))
		{
			m_handlerTable[aComponentName] = aFunc;
		}
		else
		{
			m_handlerTable.Add(aComponentName, aFunc);
		}			
	}
	
	public HandlerInstanceFunc FindHandler(string aComponentName)
	{
		// Dictionary lookups throw on a null key, so a null name returns no handler instead.
		if (aComponentName == null)
		{
			return (null);
		}
		if (m_handlerTable.ContainsKey(aComponentName))
		{
			return (m_handlerTable[aComponentName]);
		}
		return (null);		
	}
	
}
}
