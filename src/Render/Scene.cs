/*
 * Keeps a list of render objects and rebuilds a visible sublist on each Update, and Render then
 * draws only that list. So Update must run after objects change visibility and before Render, or
 * Render draws the last frame's set.
 */
using System.Collections.Generic;

namespace Render
{
	public class Scene
	{
		public const int NUM_DEFAULT_ENTRIES = 100;

		private int m_sizeOfLists;

		private int m_numObjects;

		private int m_numVisible;

		private List<RenderObj> m_objList;

		private List<RenderObj> m_visibleList;

		public Scene()
		{
			m_sizeOfLists = 0;
			m_numObjects = 0;
			m_numVisible = 0;
			m_objList = null;
			m_visibleList = null;
		}

		/// <summary>
		/// Skips the default constructor's zeroing, since Create sets every counter.
		/// </summary>
		public Scene(int aNumObjects)
		{
			m_objList = null;
			m_visibleList = null;
			Create(aNumObjects);
		}

		public void Create(int aNumObjects)
		{
			m_sizeOfLists = aNumObjects;
			m_numObjects = 0;
			m_numVisible = 0;
			m_objList = new List<RenderObj>(aNumObjects);
			m_visibleList = new List<RenderObj>(aNumObjects);
		}

		/// <summary>
		/// Creates the lists only when none exist. Once they exist, growth past m_sizeOfLists is
		/// left to List itself, and the stored capacity stays the same.
		/// </summary>
		public void Resize(int aNumObjects)
		{
			if (m_objList == null)
			{
				Create(aNumObjects);
			}
		}

		public void Add(RenderObj anObj)
		{
			if (m_numObjects >= m_sizeOfLists)
			{
				Resize(m_sizeOfLists + 100);
			}
			m_objList.Add(anObj);
			m_numObjects++;
		}

		public void Update()
		{
			m_numVisible = 0;
			m_visibleList.Clear();
			for (int i = 0; i < m_numObjects; i++)
			{
				if (m_objList[i].IsVisible())
				{
					m_visibleList.Add(m_objList[i]);
					m_numVisible++;
				}
			}
		}

		public void Render()
		{
			for (int i = 0; i < m_numVisible; i++)
			{
				m_visibleList[i].DoRender();
			}
		}

		/// <summary>
		/// Disposes every held object and drops the main list, so the scene cannot take Add or
		/// Update calls until Create is called again.
		/// </summary>
		public void Dispose()
		{
			for (int i = 0; i < m_objList.Count; i++)
			{
				m_objList[i].Dispose();
			}
			m_objList = null;
		}
	}
}
