/*
 * Spatial bookkeeping for game objects: splits the level into a grid of areas, updates only the
 * areas whose bounds reach the screen, and gathers visible render objects into one list.
 * GameObjManager keeps every object on a full list linked through the full-next link, made by
 * AddObj. CreateAreas, run lazily on the first Update, then moves each object either into the
 * global update list or into one grid area, both linked through the update-next link. Per frame,
 * UpdateGlobals raises a shared update index and updates global and temporary-global objects,
 * while Update tests each area against the screen. Objects already updated under the current index
 * are skipped, so no object runs twice in a frame. Culling also switches collision on and off as
 * areas enter and leave the screen.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Render;

namespace Evteto
{
    /// <summary>
    /// One grid cell of objects; its bounds are the union of its objects' boxes, not the fixed cell
    /// size, so large objects widen the cell they are stored in.
    /// </summary>
    public class GameObjArea
    {
        /// <summary>
        /// Grows with each InsertObj and is never shrunk, even when objects are removed.
        /// </summary>
        private Box2f m_bbox;
        private bool m_isVisible;
        /// <summary>
        /// Head of a singly linked list threaded through each object's update-next link.
        /// </summary>
        private GameObj m_objectList;

        public bool IsVisible() { return m_isVisible; }
        public GameObj GetObjList() { return m_objectList; }

        public GameObjArea()
        {
            m_isVisible = false;
            m_objectList = null;
            m_bbox.Reset();
        }

        public void Dispose()
        {
            m_objectList = null;
        }

        /// <summary>
        /// Takes the object's own updated box when it has one and the render object's box
        /// otherwise, then pushes the object onto the front of the list.
        /// </summary>
        public void InsertObj(ref GameObj anObj)
        {
            Box2f aArea;
            if (anObj.HasUpdatedBbox())
            {
                anObj.GetBBox(out aArea);
            }
            else
            {
                anObj.GetRenderObj().GetBbox(out aArea);
            }

            m_bbox.Combine(aArea);

            // This overwrites the object's update-next link, so an object can be in only one such
            // list at a time.
            anObj.SetUpdateNext(m_objectList);
            m_objectList = anObj;
        }

        /// <summary>
        /// Unlinks the object and clears its area and next link; returns false and changes nothing
        /// when the object is not in this area.
        /// </summary>
        public bool RemoveObj(ref GameObj anObj)
        {
            if (m_objectList == anObj)
            {
                 m_objectList = anObj.GetUpdateNext();
                GameObjArea noArea = null;
                anObj.SetArea(ref noArea);
                anObj.SetUpdateNext(null);
                return true;
            }

            // Checks each node's successor so the predecessor can be relinked around the removed
            // object.
            for (GameObj pObj = m_objectList; pObj != null; pObj = pObj.GetUpdateNext())
            {
                if (pObj.GetUpdateNext() == anObj)
                {
                    pObj.SetUpdateNext(anObj.GetUpdateNext());
                    GameObjArea noArea = null;
                    anObj.SetArea(ref noArea);
                    anObj.SetUpdateNext(null);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Marks the area visible for this frame and updates and collects its objects.
        /// </summary>
        public void SetVisible(ref Render.List2D aList, uint anUpdateIndex)
        {
            m_isVisible = true;
            for (GameObj pObj = m_objectList; pObj != null; pObj = pObj.GetUpdateNext())
            {
                RenderObj aObj = pObj.GetRenderObj();
                bool bHasUpdatedBbox = pObj.HasUpdatedBbox();
                // Large objects and ones with an updated box are updated whenever enabled, even if
                // their render object is hidden; all others are updated only when their render
                // object is visible.
                if ((pObj.GetFlags() & GameObj.FLAGS_LARGE) != 0 || bHasUpdatedBbox)
                {
                    if (pObj.IsEnabled())
                    {
                        if (!pObj.HasUpdated(anUpdateIndex))
                        {
                            pObj.SetUpdated(anUpdateIndex);
                            pObj.PreUpdate();
                            pObj.Update();
                            pObj.PostUpdate();

                            // just changed global status during update
                            if (pObj.IsObjectGlobal())
                            {
                                // AddToGlobalList rewrites an object's update-next link into the
                                // global list, so the walk restarts from this area's head; the
                                // HasUpdated check keeps objects already run this frame from
                                // running again.
                                pObj = m_objectList;
                            }
                        }

                        bool bIsObjVisible = (aObj != null && aObj.IsVisible());
                        if (bIsObjVisible)
                        {
                            aList.Add(aObj);
                        }
                    }
                }
                else
                {
                    // Objects that are neither large nor carry an updated box are skipped
                    // entirely, with no update, while their render object is hidden.
                    bool bIsObjVisible = (aObj != null && aObj.IsVisible());
                    if (bIsObjVisible)
                    {
                        if (!pObj.HasUpdated(anUpdateIndex))
                        {
                            pObj.SetUpdated(anUpdateIndex);
                            pObj.PreUpdate();
                            pObj.Update();
                            pObj.PostUpdate();

                            // just changed global status during update
                            if (pObj.IsObjectGlobal())
                            {
                                pObj = m_objectList;
                            }
                        }

                        aList.Add(aObj);
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether the area touches the screen and updates it if so, switching collision on
        /// or off only when visibility changes.
        /// </summary>
        public void Update(ref Render.List2D aList, uint anUpdateIndex)
        {
            // m_isVisible is cleared here and set again only by SetVisible, so it means visible in
            // this update.
            bool bWasVisible = m_isVisible;
            m_isVisible = false;

            if (m_objectList == null)
            {
                return;
            }

            // The map parent's matrix maps level coordinates to screen coordinates for the corner
            // test.
            Mat44 aMat44 = Map.Instance().GetParent().m_matrix;

            // use cached values...
            float aRot00 = aMat44.r00();
            float aRot01 = aMat44.r01();
            float aRot10 = aMat44.r10();
            float aRot11 = aMat44.r11();
            float aPosX = aMat44.r30();
            float aPosY = aMat44.r31();

            // The four corners of the area's box.
            Vector2[] aPoints =
            {
                m_bbox.m_min.Clone(),
                m_bbox.m_max.Clone(),
                new Vector2(m_bbox.m_min.X, m_bbox.m_max.Y),
                new Vector2(m_bbox.m_max.X, m_bbox.m_min.Y)
            };

            // Each counter starts at 1 and doubles for every corner outside its screen edge, so it
            // reaches 0x10 only when all four corners are outside that same edge.
            uint dwOutsideLeft = 0x01;
            uint dwOutsideRight = 0x01;
            uint dwOutsideTop = 0x01;
            uint dwOutsideBottom = 0x01;

            float cWidth = StartConfig.s_render.m_width;
            float cHeight = StartConfig.s_render.m_height;

            for (int i = 0; i < 4; i++)
            {
                // Applies the 2D rotation and translation in the matrix's top-left and bottom
                // rows, as written, to each corner.
                float fTransformedX = aRot00 * aPoints[i].X - aRot01 * aPoints[i].Y + aPosX;
                float fTransformedY = aRot11 * aPoints[i].Y - aRot10 * aPoints[i].X + aPosY;

                dwOutsideLeft = (fTransformedX < 0) ? dwOutsideLeft << 1 : dwOutsideLeft;
                dwOutsideRight = (fTransformedX >= cWidth) ? dwOutsideRight << 1 : dwOutsideRight;
                dwOutsideTop = (fTransformedY < 0) ? dwOutsideTop << 1 : dwOutsideTop;
                dwOutsideBottom = (fTransformedY >= cHeight) ? dwOutsideBottom << 1 : dwOutsideBottom;
            }

            // The area counts as on screen unless all corners lie beyond one single edge; corners
            // at x of -5, -3, 10 and -1 give a left count of 0x08, so the area is still on screen.
            bool bContact = ((dwOutsideLeft | dwOutsideRight | dwOutsideTop | dwOutsideBottom) & 0x10) == 0;
            if (bContact)
            {
                // Collision is switched on only when the area changes from hidden to shown, not
                // every frame.
                if (!bWasVisible)
                {
                    for (GameObj pObj = m_objectList; pObj != null; pObj = pObj.GetUpdateNext())
                    {
                        pObj.SetCollide(true);
                    }
                }

                SetVisible(ref aList, anUpdateIndex);
            }
            else
            {
                // Outside? Check if still rendering...
                if (bWasVisible)
                {
                    // Collision is switched off once, on the frame the area leaves the screen.
                    for (GameObj pObj = m_objectList; pObj != null; pObj = pObj.GetUpdateNext())
                    {
                        pObj.SetCollide(false);
                    }
                }
            }
        }

        /// <summary>
        /// Same test as the other Update, but an area outside under the map matrix gets a second
        /// test with the given matrix and counts as visible if either test passes.
        /// </summary>
        public void Update(ref Render.List2D aList, uint anUpdateIndex, Mat44 aSecondaryMatrix)
        {
            bool bWasVisible = m_isVisible;
            m_isVisible = false;

            if (m_objectList == null)
            {
                return;
            }

            Mat44 aMat44 = Map.Instance().GetParent().m_matrix;

            // use cached values...
            float aRot00 = aMat44.r00();
            float aRot01 = aMat44.r01();
            float aRot10 = aMat44.r10();
            float aRot11 = aMat44.r11();
            float aPosX = aMat44.r30();
            float aPosY = aMat44.r31();

            Vector2[] aPoints =
            {
                m_bbox.m_min.Clone(),
                m_bbox.m_max.Clone(),
                new Vector2(m_bbox.m_min.X, m_bbox.m_max.Y),
                new Vector2(m_bbox.m_max.X, m_bbox.m_min.Y)
            };

            uint dwOutsideLeft = 0x01;
            uint dwOutsideRight = 0x01;
            uint dwOutsideTop = 0x01;
            uint dwOutsideBottom = 0x01;

            float cWidth = StartConfig.s_render.m_width;
            float cHeight = StartConfig.s_render.m_height;

            for (int i = 0; i < 4; i++)
            {
                float fTransformedX = aRot00 * aPoints[i].X - aRot01 * aPoints[i].Y + aPosX;
                float fTransformedY = aRot11 * aPoints[i].Y - aRot10 * aPoints[i].X + aPosY;

                dwOutsideLeft = (fTransformedX < 0) ? dwOutsideLeft << 1 : dwOutsideLeft;
                dwOutsideRight = (fTransformedX >= cWidth) ? dwOutsideRight << 1 : dwOutsideRight;
                dwOutsideTop = (fTransformedY < 0) ? dwOutsideTop << 1 : dwOutsideTop;
                dwOutsideBottom = (fTransformedY >= cHeight) ? dwOutsideBottom << 1 : dwOutsideBottom;
            }

            bool bContact = ((dwOutsideLeft | dwOutsideRight | dwOutsideTop | dwOutsideBottom) & 0x10) == 0;
            // The counters are reset before the retest, so the second result replaces the first.
            if (!bContact)
            {
                // Outside? Check for a second chance via our other matrix...
                aRot00 = aSecondaryMatrix.r00();
                aRot01 = aSecondaryMatrix.r01();
                aRot10 = aSecondaryMatrix.r10();
                aRot11 = aSecondaryMatrix.r11();
                aPosX = aSecondaryMatrix.r30();
                aPosY = aSecondaryMatrix.r31();

                aPoints = new Vector2[]
                {
                new Vector2(m_bbox.m_min.X, m_bbox.m_min.Y),
                new Vector2(m_bbox.m_max.X, m_bbox.m_max.Y),
                new Vector2(m_bbox.m_min.X, m_bbox.m_max.Y),
                new Vector2(m_bbox.m_max.X, m_bbox.m_min.Y)
                };

                 dwOutsideLeft = 0x01;
                 dwOutsideRight = 0x01;
                 dwOutsideTop = 0x01;
                 dwOutsideBottom = 0x01;

                for (int i = 0; i < 4; i++)
                {
                    float fTransformedX = aRot00 * aPoints[i].X - aRot01 * aPoints[i].Y + aPosX;
                    float fTransformedY = aRot11 * aPoints[i].Y - aRot10 * aPoints[i].X + aPosY;

                    dwOutsideLeft = (fTransformedX < 0) ? dwOutsideLeft << 1 : dwOutsideLeft;
                    dwOutsideRight = (fTransformedX >= cWidth) ? dwOutsideRight << 1 : dwOutsideRight;
                    dwOutsideTop = (fTransformedY < 0) ? dwOutsideTop << 1 : dwOutsideTop;
                    dwOutsideBottom = (fTransformedY >= cHeight) ? dwOutsideBottom << 1 : dwOutsideBottom;
                }
            }

            // Recomputed so it holds the result of whichever test ran last.
            bContact = ((dwOutsideLeft | dwOutsideRight | dwOutsideTop | dwOutsideBottom) & 0x10) == 0;
            if (bContact)
            {
                if (!bWasVisible)
                {
                    for (GameObj pObj = m_objectList; pObj != null; pObj = pObj.GetUpdateNext())
                    {
                        pObj.SetCollide(true);
                    }
                }

                SetVisible(ref aList, anUpdateIndex);
            }
            else
            {
                // Outside? Check if still rendering...
                if (bWasVisible)
                {
                    for (GameObj pObj = m_objectList; pObj != null; pObj = pObj.GetUpdateNext())
                    {
                        pObj.SetCollide(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Owns every game object in a level and drives per-frame culling, updating and render-list
    /// building; the last one constructed is the one Instance returns.
    /// </summary>
    public class GameObjManager
    {
        public const int MAX_TEMP_GLOBAL = 6;

        /// <summary>
        /// Every object ever added, linked through the full-next link; used for area building and
        /// teardown.
        /// </summary>
        private GameObj m_fullList;
        /// <summary>
        /// Global objects, updated every frame no matter where they sit, linked through the
        /// update-next link.
        /// </summary>
        private GameObj m_objectList;
        /// <summary>
        /// At most six extra objects updated every frame like globals without being moved to the
        /// global list.
        /// </summary>
        private GameObj[] m_tempGlobal = new GameObj[MAX_TEMP_GLOBAL];
        private Render.List2D m_visibleList = new Render.List2D(); // CONFIG:DYNAMIC_LIST

        private int m_areaWidth;
        private int m_areaHeight;
        private uint m_updateIndex;
        private GameObjArea[] m_areaList;
        private int m_tempCount;
        private Box2f m_bbox;

        private static GameObjManager s_manager;
        /// <summary>
        /// Static and recreated by each constructor, so it is shared by whichever manager was built
        /// last.
        /// </summary>
        private static System.Collections.Generic.Dictionary<int, GameObj> s_uidLookup;

        public Box2f GetBBox() { return m_bbox; }
        public GameObj GetObjList() { return m_objectList; }
        public GameObj GetFullList() { return m_fullList; }
        public int GetAreaWidth() { return m_areaWidth; }
        public int GetAreaHeight() { return m_areaHeight; }
        public int GetNumAreas() { return m_areaWidth * m_areaHeight; }
        public GameObjArea GetArea(int anIndex) { return m_areaList[anIndex]; }
        public Render.List2D GetRenderList() { return m_visibleList; }

        public static GameObjManager Instance() { return s_manager; }

        public GameObjManager()
        {
            m_fullList = null;
            m_objectList = null;
            m_areaWidth = 0;
            m_areaHeight = 0;
            m_areaList = null;
            m_tempCount = 0;
            m_bbox.Reset();
            s_manager = this;
            s_uidLookup = new System.Collections.Generic.Dictionary<int, GameObj>();
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate id, so each id can be registered once.
        /// </summary>
        public static void AddUIDLookup(int uid, GameObj obj)
        {
            s_uidLookup.Add(uid, obj);
        }

        /// <summary>
        /// Physics objects are torn down for every object before any object is destroyed, then the
        /// lists, area lists, id table and shared hammock and butterfly objects are cleared.
        /// </summary>
        public void Destroy()
        {
            GameObj pObjs = m_fullList;
            while (pObjs != null)
            {
                GameObj pTmp = pObjs;
                pObjs = pObjs.GetFullNext();
                pTmp.DestroyPhysicsObjects();
            }

            pObjs = m_fullList;
            while (pObjs != null)
            {
                GameObj pTmp = pObjs;
                pObjs = pObjs.GetFullNext();
                pTmp.Destroy();
            }
            m_fullList = null;

            pObjs = m_objectList;
            while (pObjs != null)
            {
                GameObj pTmp = pObjs;
                pObjs = pObjs.GetUpdateNext();
                pTmp.Destroy();
            }

            m_objectList = null;

            if (m_areaList != null)
            {
                for (int i = 0; i < m_areaList.Length; i++)
                {
                    m_areaList[i].Dispose();
                }
            }

            // Objects in the id table are destroyed too, and the table is set to null, so id
            // lookups need a new manager afterwards.
            foreach (GameObj obj in s_uidLookup.Values)
            {
                obj.Destroy();
            }

            s_uidLookup.Clear();
            s_uidLookup = null;

            if (HammocObj.s_extraNearest != null)
            {
                HammocObj.s_extraNearest.Destroy();
            }
            HammocObj.s_extraNearest = null;

            ButterflyObj.DestroyAll();
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an unknown id rather than
        /// returning null.
        /// </summary>
        public GameObj GetObjectByUID(int uid)
        {
            return s_uidLookup[uid];
        }

        public void Update()
        {
            // Areas are built on the first Update, so every AddObj call must come before it or the
            // object is never placed in an area.
            if (m_areaList == null)
            {
                CreateAreas();
            }

            int iNumAreas = (m_areaWidth * m_areaHeight);
            for (int i = 0; i != iNumAreas; i++)
            {
                m_areaList[i].Update(ref m_visibleList, m_updateIndex);
            }

            // Frame by frame audio logic ...
            if (CritterHiveObj.m_angryHornets > 0)
            {
                // Angry hornets take priority: their loop plays and the sleeping loop stops; with
                // only visible hornets the sleeping loop plays instead, and with neither both
                // stop.
                if (!AudioData.IsPlaying(GameSound.BEE_ANGRY))
                {
                    AudioData.PlayEffect(GameSound.BEE_ANGRY, true);
                }
                if (AudioData.IsPlaying(GameSound.BEE_SLEEP))
                {
                    AudioData.Stop(GameSound.BEE_SLEEP);
                }
            }
            else if (CritterHiveObj.m_visibleHornets > 0)
            {
                if (!AudioData.IsPlaying(GameSound.BEE_SLEEP))
                {
                    AudioData.PlayEffect(GameSound.BEE_SLEEP, true);
                }
                if (AudioData.IsPlaying(GameSound.BEE_ANGRY))
                {
                    AudioData.Stop(GameSound.BEE_ANGRY);
                }
            }
            else
            {
                if (AudioData.IsPlaying(GameSound.BEE_SLEEP))
                {
                    AudioData.Stop(GameSound.BEE_SLEEP);
                }
                if (AudioData.IsPlaying(GameSound.BEE_ANGRY))
                {
                    AudioData.Stop(GameSound.BEE_ANGRY);
                }
            }

            // Both counters are zeroed after use, so each frame's audio reflects only what was
            // counted since the previous call.
            CritterHiveObj.m_visibleHornets = 0;
            CritterHiveObj.m_angryHornets = 0;
        }

        /// <summary>
        /// Has no lazy area creation; before CreateAreas both sizes are zero, so the loop does
        /// nothing.
        /// </summary>
        public void Update(Mat44 aSecondaryMatrix)
        {
            int iNumAreas = (m_areaWidth * m_areaHeight);
            for (int i = 0; i != iNumAreas; i++)
            {
                m_areaList[i].Update(ref m_visibleList, m_updateIndex, aSecondaryMatrix);
            }
        }

        public void UpdateGlobals()
        {
            // Raising the index makes every object eligible for exactly one update this frame,
            // since objects compare it to the index they last ran under.
            m_updateIndex++;

            for (GameObj obj = m_objectList; obj != null; obj = obj.GetUpdateNext())
            {
                if (!obj.HasUpdated(m_updateIndex))
                {
                    obj.SetUpdated(m_updateIndex);
                    obj.PreUpdate();
                    obj.Update();
                    obj.PostUpdate();
                }
            }

            // Temporary globals are updated after the global list, skipping any already run under
            // this index.
            for (int i = 0; i != m_tempCount; i++)
            {
                if (!m_tempGlobal[i].HasUpdated(m_updateIndex))
                {
                    m_tempGlobal[i].SetUpdated(m_updateIndex);
                    m_tempGlobal[i].PreUpdate();
                    m_tempGlobal[i].Update();
                    m_tempGlobal[i].PostUpdate();
                }
            }
        }

        public void UpdateGlobalsVisibility()
        {
            for (GameObj pObj = m_objectList; pObj != null; pObj = pObj.GetUpdateNext())
            {
                RenderObj aObj = pObj.GetRenderObj();
                if (aObj != null && aObj.IsVisible())
                {
                    m_visibleList.Add(aObj);
                }
            }
        }

        public void AddToVisibleList(ref RenderObj anObj)
        {
            if (null != anObj && anObj.IsVisible())
            {
                m_visibleList.Add(anObj);
            }
        }

        public void AddTempGlobal(ref GameObj anObject)
        {
            // Once six are held, further objects are ignored without notice.
            if (m_tempCount < MAX_TEMP_GLOBAL)
            {
                // An object already present is not added twice.
                for (int i = 0; i != m_tempCount; i++)
                {
                    if (m_tempGlobal[i] == anObject)
                    {
                        return;
                    }
                }

                m_tempGlobal[m_tempCount] = anObject;
                m_tempCount++;
            }
        }

        public void RemoveTempGlobal(ref GameObj anObject)
        {
            for (int i = 0; i != m_tempCount; i++)
            {
                if (m_tempGlobal[i] == anObject)
                {
                    for (int j = i + 1; j < m_tempCount; j++)
                    {
                        m_tempGlobal[i] = m_tempGlobal[j];
                    }

                    m_tempCount--;
                    return;
                }
            }
        }

        public void AddObj(GameObj anObject)
        {
            // New objects go to the front of the full list, and the level box grows to cover each
            // object with a render object.
            anObject.SetFullNext(m_fullList);
            m_fullList = anObject;

            RenderObj aRenderObj = anObject.GetRenderObj();
            if (null != aRenderObj)
            {
                Box2f aArea;
                aRenderObj.GetBbox(out aArea);
                m_bbox.Combine(aArea);
            }
        }

        public void CreateAreas()
        {
            // The grid spans the level box in cells of 320 by 480; a box 1000 wide and 900 high
            // gives 1000/320 = 3 plus 1 = 4 columns and 900/480 = 1 plus 1 = 2 rows, so 8 areas.
            float fWidth = m_bbox.m_max.X - m_bbox.m_min.X;
            float fHeight = m_bbox.m_max.Y - m_bbox.m_min.Y;

            // round up to add a buffer area
            const float cWidth = 320.0f;
            const float cHeight = 480.0f;
            m_areaWidth = (int)(fWidth / cWidth) + 1;
            m_areaHeight = (int)(fHeight / cHeight) + 1;

            m_areaList = new GameObjArea[m_areaWidth * m_areaHeight];
            int i;
            for (i = 0; i != m_areaList.Length; i++)
            {
                m_areaList[i] = new GameObjArea();
            }

            Vector2 aMin = m_bbox.m_min;
            Vector2 aDam = new Vector2(1.0f / cWidth, 1.0f / cHeight);
            for (GameObj obj = m_fullList; obj != null; obj = obj.GetFullNext())
            {
                uint dwFlags = obj.GetFlags();

                // Objects flagged global go on the update list instead of into a grid cell.
                if ((dwFlags & GameObj.FLAGS_GLOBAL) != 0)
                {
                    AddToGlobalList(obj);
                }
                else
                {
                    Vector2 aPos = obj.GetPos();

                    // tags with nodes are moved to correct position
                    Box2f aZone;
                    // Objects with an updated box and a spline are placed by the centre of that
                    // box rather than by their position.
                    if (obj.HasUpdatedBbox() && obj.GetSpline() != null)
                    {
                        obj.GetBBox(out aZone);
                        aPos = (aZone.m_min + aZone.m_max) * 0.5f;
                    }

                    aPos -= aMin;
                    aPos *= aDam;
                    // Row-major cell index; with the level minimum at (0,0) and 4 columns, a
                    // position of (650, 500) gives column 2, row 1, and index 2 + 1 * 4 = 6.
                    int index = (int)(aPos.X) + (int)(aPos.Y) * m_areaWidth;

                    m_areaList[index].InsertObj(ref obj);
                    obj.SetArea(ref m_areaList[index]);
                }
            }
        }

        public void AddToGlobalList(GameObj anObject)
        {
            // Marks the object global and pushes it onto the front of the global list, overwriting
            // its update-next link.
            anObject.SetObjectGlobal();
            anObject.SetUpdateNext(m_objectList);
            m_objectList = anObject;
        }

        // Brent's cycle-finding algorithm
        public static bool hasLoop(GameObj startNode)
        {
            // Follows update-next links from startNode; ptr2 jumps to ptr1 each time the step
            // count reaches m, and m doubles, so inside a cycle ptr1 eventually lands on ptr2.
            GameObj ptr1 = startNode;
            GameObj ptr2 = null;

            int period = 0;
            // the distance between ptr1 and ptr2 should be the cycle length at any time
            int m = 2; // first cycle is expected to be pretty short
            while (true)
            {
                // Invariant: the distance between ptr1 and ptr2 should be the cycle length (some multiple, eventually)

                if (ptr1 != null && ptr2 == ptr1)
                {
                    return true;
                }
                // With m starting at 2, ptr2 is reset after steps 2, 6, 14 and so on, giving gaps
                // of 2, 4, 8.
                if (period >= m)
                {
                    ptr2 = ptr1;
                    period = 0;

                    // double the distance to check next time
                    m = 2 * m;
                }

                period++;

                // Reaching a null link means the list ends, so there is no loop.
                GameObj updateNext = ptr1.GetUpdateNext();
                ptr1 = updateNext;

                if (updateNext == null)
                {
                    return false;
                }
            }
        }

        public void AddToScene(Render.Scene aScene)
        {
            aScene.Add(m_visibleList);
        }

        public void ClearRenderList()
        {
            m_visibleList.Reset();
        }

        /// <summary>
        /// For each object, walks its whole parent chain: any ancestor that propagates animation
        /// makes the object inherit animation.
        /// </summary>
        public void UpdateInheritFlags()
        {
            int i = 0;
            for (GameObj pObj = m_fullList; pObj != null; pObj = pObj.GetFullNext())
            {
                bool bAnimInherit = false;
                GameObj pBBox = null;
                for (GameObj pParent = pObj.GetParent(); pParent != null; pParent = pParent.GetParent())
                {
                    if (pParent.ShouldPropogateAnim())
                    {
                        bAnimInherit = true;
                    }

                    // The walk keeps overwriting pBBox, so it ends on the topmost ancestor with an
                    // updated box, and that ancestor's box is used.
                    if (pParent.HasUpdatedBbox())
                    {
                        pBBox = pParent;
                    }
                }

                if (bAnimInherit)
                {
                    pObj.SetAnimInherit();
                }

                if (pBBox != null)
                {
                    pObj.SetBBox(pBBox);
                }

                i++;
            }
        }
    }
}
