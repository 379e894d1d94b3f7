/*
 * A render group that collects render objects each frame and draws them in depth order.
 * DepthSorter orders the list from the largest depth to the smallest, breaking ties by type and
 * then by sort id. DoRender sorts, then moves items forward to join earlier items with the same
 * sort id whenever no item in between overlaps them on screen, and draws the result. Add and Reset
 * keep the visible count in step with the list.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace Render
{
    /// <summary>
    /// Orders by depth descending; equal depths fall back to type, then sort id, both descending.
    /// </summary>
    public class DepthSorter : IComparer<RenderObj>
    {
        int IComparer<RenderObj>.Compare(RenderObj anElem1, RenderObj anElem2)
        {
            // A positive fDiff means the second item is deeper, so the first item is ordered after
            // it.
            float fDiff = anElem2.GetDepth() - anElem1.GetDepth();

            if (fDiff == 0.0f)
            {
                if (anElem1.GetType() != anElem2.GetType())
                {
                    return anElem2.GetType() - anElem1.GetType();
                }
                else
                {
                    return (int)(anElem2.GetDepthSortId() - anElem1.GetDepthSortId());
                }
            }
            else if (fDiff < 0.0f)
            {
                return -1;
            }
            else if (fDiff > 0.0f)
            {
                return 1;
            }

            return 0;
        }
    }

    // the minimal "group" object in the tree...
    // contains only a list of other RenderObjs
    public class List2D : RenderObj
    {
        public const int DEFAULT_LIST_SIZE = 16;

        /// <summary>
        /// The initial list capacity only; the list can grow past it.
        /// </summary>
        public int m_listSize;
        /// <summary>
        /// Counts the items added since the last Reset; DoRender and IsInList use it as the list
        /// length.
        /// </summary>
        public int m_numVisible;
        public bool m_enabled;

        public List<RenderObj> m_visibleList; // CONFIG:DYNAMIC_LIST

        public  List2D(int anInitialSize = DEFAULT_LIST_SIZE)
        {
            m_listSize = 0;
            m_numVisible = 0;
            m_enabled = true;

            m_listSize = anInitialSize;
            m_visibleList = new List<RenderObj>(m_listSize); // CONFIG:DYNAMIC_LIST
        }

        /// <summary>
        /// Disposes every collected render object, not only the list itself.
        /// </summary>
        public override void Dispose()
        {
            for (int i = 0; i < m_visibleList.Count; i++)
            {
                m_visibleList[i].Dispose();
            }
        }

        /// <summary>
        /// Empties the list and the count together so the two stay equal.
        /// </summary>
        public void Reset()
        {
            m_numVisible = 0;
            m_visibleList.Clear();
        }

        public override bool IsVisible() { return m_enabled; }

        // everything's visible, so just go
        public override void DoRender()
        {
            if (Evteto.Profiler.PushScope("ObjGroup Render"))
            {
                // A new sort runs on every render, since items are added in area and list order,
                // not by depth.
                m_visibleList.Sort(new DepthSorter());

                int aSize = m_numVisible;
                // Starts at 2 because an item at index 1 has only index 0 before it, so there is
                // nothing to jump over.
                for (int d = 2; d < aSize; d++)
                {
                    // Only an item whose sort id differs from its direct predecessor is a
                    // candidate to move.
                    if (m_visibleList[d].GetDepthSortId() != m_visibleList[d - 1].GetDepthSortId())
                    {
                        int i = d - 2;
                        for (; i >= 0; i--)
                        {
                            if (m_visibleList[d].GetDepthSortId() == m_visibleList[i].GetDepthSortId())
                            {
                                break;
                            }
                        }

                        // i is the closest earlier item with the same sort id; when there is none,
                        // the item stays where it is.
                        if (i >= 0)
                        {
                            Evteto.Box2f dBoundingBox;
                            m_visibleList[d].GetScreenBbox(out dBoundingBox);

                            // We know the comparison between 'd - 1' and 'd' are irrelevant..
                            int j = i + 1;
                            // Items between i and d are checked for screen overlap with item d;
                            // item d-1 is included, since the comment's claim does not exclude it
                            // from the loop.
                            for (; j < d; j++)
                            {
                                Evteto.Box2f jBoundingBox;
                                m_visibleList[j].GetScreenBbox(out jBoundingBox);

                                if (dBoundingBox.Overlap(jBoundingBox))
                                {
                                    break;
                                }
                            }

                            // No overlap found, so item d is shifted down to just after i and the
                            // items between move up by one; an item never passes one it overlaps,
                            // so drawing order for overlapping items is kept.
                            if (j == d)
                            {
                                RenderObj r = m_visibleList[d];

                                j = d;
                                for (; j > i + 1; j--)
                                {
                                    m_visibleList[j] = m_visibleList[j - 1];
                                }

                                m_visibleList[i + 1] = r;
                            }
                        }
                    }
                }

                // Draws in the final order.
                for (int i = 0; i < aSize; i++)
                {
                    m_visibleList[i].DoRender();
                }
            }

            Evteto.Profiler.PopScope();
        }

        /// <summary>
        /// Always reports an empty box at the origin, as does the 3D overload.
        /// </summary>
        public override void GetBbox(out Evteto.Box2f anArea)
        {
            // not quite right
            anArea = new Evteto.Box2f();
            anArea.m_min = Vector2.Zero;
            anArea.m_max = Vector2.Zero;
        }

        public override float GetDepth() { return 0.0f; }

        public override uint GetDepthSortId() { return 0; }

        public override void GetBbox(out Evteto.Box3f anArea)
        {
            anArea = new Evteto.Box3f();
            anArea.m_min = Vector3.Zero;
            anArea.m_max = Vector3.Zero;
        }

        public override void Enable(bool aFlag) { m_enabled = aFlag; }

        /// <summary>
        /// Appends without checking for duplicates, so adding the same object twice draws it twice.
        /// </summary>
        public void Add(RenderObj anObj)
        {
            m_visibleList.Add(anObj);
            m_numVisible++;
        }

        /// <summary>
        /// Linear search over the counted items.
        /// </summary>
        public bool IsInList(RenderObj anObj)
        {
            for (int i = 0; i < m_numVisible; i++)
            {
                if (anObj == m_visibleList[i])
                {
                    return true;
                }
            }

            return false;
        }

        public override int GetType() { return TYPE_GROUP; }
    }

}
