/*
 * Draws textured quads, each with one texture, position, rotation, scale and optional parent
 * transform. The corner positions and UVs of all sprites share two static float arrays, and each
 * sprite owns one slot in them, handed out by a bitmap allocator. Setters only store values and
 * raise dirty flags. IsVisible rebuilds the matrix, culls the sprite against the screen, and only
 * then rebuilds the corner data. DoRender then transforms the stored corners by the matrix and
 * appends four vertices to the UiScreen batch, so IsVisible must run before DoRender in each
 * frame.
 */
using System;
using System.Linq;
using Sce.PlayStation.Core;
using Evteto;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Graphics;

namespace Render
{
    /// <summary>
    /// The class keeps local-space corners in s_pos and s_uvs, and m_matrix maps them to screen
    /// space at draw time.
    /// </summary>
    public class Sprite : RenderObj
    {
        /// <summary>
        /// Bit 7, FLAG_ADDITIVE, is read by nothing: sprites are always drawn alpha blended. The
        /// update bits start at 8, and FLAG_UPDATE_ALL covers all three update kinds.
        /// </summary>
        public enum Flags
        {
            FLAG_XFLIP = 1 << 0,
            FLAG_YFLIP = 1 << 1,
            FLAG_RENDER = 1 << 2,
            FLAG_ALPHA = 1 << 3,
            FLAG_LERP = 1 << 4,
            FLAG_CHECK_ONSCREEN = 1 << 5,
            FLAG_DEFERRED = 1 << 6,
            FLAG_ADDITIVE = 1 << 7,
            FLAG_UPDATE_VERTS = 1 << 8,
            FLAG_UPDATE_VERTS_Z = 1 << 9,
            FLAG_UPDATE_MATRIX = 1 << 10,
            FLAG_UPDATE_ALL = FLAG_UPDATE_VERTS | FLAG_UPDATE_VERTS_Z | FLAG_UPDATE_MATRIX,
            /// <summary>
            /// This flag is cleared at the start of every IsVisible call and set only when that
            /// call returns true. It fits in the 16-bit m_flags.
            /// </summary>
            FLAG_IS_ONSCREEN = 1 << 11
        }

        /// <summary>
        /// Each sprite has four corners with two floats each, so one slot owns 8 consecutive floats
        /// in s_uvs and s_pos.
        /// </summary>
        public const int NUM_INDEX_PER_SPRITE = 4;

        /// <summary>
        /// A triangle strip over the corner order TL, TR, BL, BR covers the quad with two
        /// triangles.
        /// </summary>
        public const int PRIM_TYPE = (int)PrimType.PRIM_TRIANGLE_STRIP;

        /// <summary>
        /// The slot index from AllocAlloc. The sprite's first float in the shared arrays is m_index
        /// * 8.
        /// </summary>
        private UInt16 m_index;
        private UInt16 m_flags;
        private Parent m_parent;
        /// <summary>
        /// UpdateMatrix uses this to scale the parent-transformed position about the screen centre.
        /// GetBbox widens the box when it is below 1.
        /// </summary>
        private float m_parentScale;
        private float m_scale;
        /// <summary>
        /// This is the largest absolute corner coordinate, computed by UpdateVerts. SetSize sets a
        /// rough value until then. IsVisible uses it as the cull margin.
        /// </summary>
        private float m_radius;
        private float m_rotation;
        /// <summary>
        /// Sine and cosine of the rotation, each multiplied by m_scale, so the matrix rows carry
        /// rotation and scale together.
        /// </summary>
        private float m_rotationS;
        private float m_rotationC;
        private float m_depth;
        /// <summary>
        /// SetZ stores this value and z() returns it. The vertex arrays hold only X and Y.
        /// </summary>
        private float m_z;
        private Vector2 m_pos;
        private Vector2 m_uv0;
        private Vector2 m_uv1;
        /// <summary>
        /// The pivot inside the quad, because corners start at -origin. Example: size (16,16) and
        /// origin (8,8) give TL (-8,-8) and BR (8,8).
        /// </summary>
        private Vector2 m_origin;
        private Vector2 m_size;

        /// <summary>
        /// Local corners from the last UpdateVerts, with any X flip applied. The per-corner
        /// onscreen test reads them.
        /// </summary>
        private Vector2 m_renderTL;
        private Vector2 m_renderBR;

        private PSMTexture m_texture;
        /// <summary>
        /// DoRender binds this texture. UpdateVerts sets it to m_texture, so a texture swapped by
        /// AnimTexture reaches the screen in the same rebuild as its new UVs.
        /// </summary>
        private PSMTexture m_renderTexture;

        private uint m_colour;
        /// <summary>
        /// Rows 0 and 1 hold the 2D rotation-scale and row 3 the screen position. UpdateMatrix
        /// rebuilds it.
        /// </summary>
        private Mat44 m_matrix;

        /// <summary>
        /// The shared arrays hold two floats per corner and eight per slot. AllocAlloc grows them.
        /// </summary>
        private static VertexBuffer s_vertexBuffer;
        private static float[] s_uvs;
        private static float[] s_pos;

        public override float GetDepth()
        {
            return m_depth;
        }

        /// <summary>
        /// m_texture must be set here, since its DepthSortId is read directly.
        /// </summary>
        public override uint GetDepthSortId()
        {
            return (uint)m_texture.DepthSortId;
        }

        /// <summary>
        /// Only FLAG_RENDER changes. IsVisible returns false while it is clear.
        /// </summary>
        public override void Enable(bool aFlag)
        {
            if (aFlag)
                SetFlags((UInt16)Flags.FLAG_RENDER);
            else
                ClearFlags((UInt16)Flags.FLAG_RENDER);
        }

        public override int GetType()
        {
            return TYPE_SPRITE;
        }

        public void SetDepth(float aDepth)
        {
            m_depth = aDepth;
        }

        public float x() { return m_pos.X; }
        public float y() { return m_pos.Y; }
        public float z() { return m_z; }
        public float rot() { return m_rotation; }
        public float xSize() { return m_size.X; }
        public float ySize() { return m_size.Y; }
        public float xOrigin() { return m_origin.X; }
        public float yOrigin() { return m_origin.Y; }
        public float depth() { return m_depth; }
        public float scale() { return m_scale; }
        public Vector2 pos() { return m_pos; }
        public Vector2 size() { return m_size; }
        public Vector2 origin() { return m_origin; }
        public Vector2 uv0() { return m_uv0; }
        public Vector2 uv1() { return m_uv1; }
        public PSMTexture texture() { return m_texture; }
        public uint colour() { return m_colour; }
        public Mat44 matrix() { return m_matrix; }

        /// <summary>
        /// No update flag is raised. The new parent is picked up at the next UpdateMatrix, which
        /// IsVisible runs when FLAG_UPDATE_MATRIX is set or the parent reports HasUpdated.
        /// </summary>
        public void SetParent(Parent aParent, float aScale)
        {
            m_parent = aParent;
            m_parentScale = aScale;
        }

        public Parent GetParent()
        {
            return m_parent;
        }

        public void SetParentScale(float aScale)
        {
            m_parentScale = aScale;
        }

        public float GetParentScale()
        {
            return m_parentScale;
        }

        public void SetFlags(UInt16 aFlagSetting)
        {
            m_flags |= aFlagSetting;
        }

        public void ClearFlags(UInt16 aFlagSetting)
        {
            m_flags &= (UInt16)(~aFlagSetting);
        }

        /// <summary>
        /// True if any of the given bits is set. With RENDER|ALPHA set, testing RENDER|LERP gives
        /// true here but false in TestFlags, which needs every bit.
        /// </summary>
        public bool TestFlag(UInt16 aFlag)
        {
            if ((m_flags & aFlag) != 0)
                return true;
            else
                return false;
        }

        public bool TestFlags(UInt16 aFlagSetting)
        {
            if ((m_flags & aFlagSetting) == aFlagSetting)
                return true;
            else
                return false;
        }

        public UInt32 GetFlags()
        {
            return m_flags;
        }

        /// <summary>
        /// Reports the result of the last IsVisible call.
        /// </summary>
        public bool IsOnscreen()
        {
            if ((m_flags & (UInt16)Flags.FLAG_IS_ONSCREEN) != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The range is half-open, so X = width or Y = height counts as offscreen.
        /// </summary>
        public static bool IsOnscreen(Vector2 aVec)
        {
            if (aVec.X < 0)
                return false;
            if (aVec.X >= StartConfig.s_render.m_width)
                return false;
            if (aVec.Y < 0)
                return false;
            if (aVec.Y >= StartConfig.s_render.m_height)
                return false;
            return true;
        }

        private static bool s_engineCreated = false;
        /// <summary>
        /// Bit n of byte n/8 marks slot n as used.
        /// </summary>
        private static byte[] s_allocBuffer = null;
        private static int s_allocSize = 0;

        /// <summary>
        /// Integer division drops any remainder. For example, 20 allocations give 2 bytes, which is
        /// 16 slots. The new array starts with every slot free.
        /// </summary>
        public static void AllocInit(int aNumAllocs)
        {
            s_allocSize = aNumAllocs / 8;
            s_allocBuffer = new byte[s_allocSize];
        }

        /// <summary>
        /// Returns the lowest free slot index and marks it used. It scans for the first byte that
        /// is not 0xFF, then the first clear bit inside it. When every slot is taken, the pool
        /// grows by a byte of eight slots, with the vertices they index.
        /// </summary>
        public static int AllocAlloc()
        {
            int chunk;
            
            for (chunk = 0; chunk < s_allocSize; ++chunk)
            {
                if (s_allocBuffer[chunk] != (byte)0xFF)
                    break;
            }

            // When no byte has a free bit, one byte is appended, and both float arrays grow to 8
            // slots * 8 floats per byte. Example: going from 2 bytes to 3 makes each array 3*8*4*2
            // = 192 floats.
            if (chunk == s_allocSize)
            {
                Array.Resize(ref s_allocBuffer, ++s_allocSize);
                Array.Resize(ref s_uvs, s_allocSize * 8 * NUM_INDEX_PER_SPRITE * 2);
                Array.Resize(ref s_pos, s_uvs.Length);
            }

            byte value = s_allocBuffer[chunk];

            byte shift;
            for (shift = 0; shift < 8; ++shift)
            {
                if ((value & (1 << shift)) == 0)
                    break;
            }

            s_allocBuffer[chunk] = (byte)(value | (1 << shift));

            // Example: in chunk 1 with byte 0b00000111, the first clear bit is shift 3, so the
            // result is 8 + 3 = 11.
            return (chunk << 3) + shift;
        }

        /// <summary>
        /// Clearing the bit makes this slot the lowest free one that AllocAlloc can return again.
        /// Freeing a bit that is already clear leaves it clear.
        /// </summary>
        public static void AllocFree(int anIndex)
        {
            int chunk = anIndex / 8;
            int shift = anIndex & 0x7;
            byte mask = (byte)(1 << shift);
            s_allocBuffer[chunk] &= (byte)(~mask);
        }

        public static void EngineCreation()
        {
            // The guard makes the setup run once. Later calls do nothing.
            if (s_engineCreated == false)
            {
                s_engineCreated = true;
                // Rounds the configured vertex count up to a multiple of 4. Example: 1001 becomes
                // 1004.
                uint aVertAllocCount = (uint)(StartConfig.s_render.m_spriteVerts + NUM_INDEX_PER_SPRITE - 1) & ~(uint)(NUM_INDEX_PER_SPRITE - 1);
                
                s_vertexBuffer = AllocationTracker.CreateVertexBuffer((int)aVertAllocCount, VertexFormat.Float, VertexFormat.None, VertexFormat.Float);

                s_uvs = new float[aVertAllocCount * 2];
                s_pos = new float[aVertAllocCount * 2];

                // Continuing the example, 1004 vertices make 251 sprites. AllocInit turns that
                // into 31 bytes, which is 248 slots before any growth.
                Sprite.AllocInit((int)(aVertAllocCount / NUM_INDEX_PER_SPRITE)); // num allocs = num batches, not verts
            }
        }

        /// <summary>
        /// Reset runs first because it zeroes m_index, and the slot is allocated after it.
        /// </summary>
        public Sprite()
        {
            Reset();
            m_index = (UInt16)AllocAlloc();
        }

        public Sprite(PSMTexture aTexture)
        {
            Reset();
            m_texture = aTexture;
            m_renderTexture = aTexture;
            m_index = (UInt16)AllocAlloc();
        }

        /// <summary>
        /// After this call the index may be handed to another sprite, which would write into the
        /// same floats.
        /// </summary>
        public override void Dispose()
        {
            AllocFree(m_index);
        }

        /// <summary>
        /// m_z and the shared floats are left as they are. UPDATE_VERTS and UPDATE_VERTS_Z are
        /// raised to rebuild the corners. The identity matrix already matches position zero,
        /// rotation 0 and scale 1, so UPDATE_MATRIX is not raised.
        /// </summary>
        public void Reset()
        {
            m_index = 0;
            m_matrix = Mat44.Identity();
            m_flags = (UInt16)( Flags.FLAG_RENDER | Flags.FLAG_ALPHA );
            m_parent = null;
            m_parentScale = 1.0f;
            m_depth = 0.0f;
            m_texture = null;
            m_renderTexture = null;
            m_scale = 1.0f;
            m_rotation = 0.0f;
            m_rotationS = (float)Math.Sin(Utils.DegreesToRadians(m_rotation));
            m_rotationC = (float)Math.Cos(Utils.DegreesToRadians(m_rotation));
            m_colour = Utils.MAKE_RGBA(255, 255, 255, 255);
            m_pos = Vector2.Zero;
            m_uv0 = Vector2.Zero;
            m_uv1 = Vector2.One;
            m_origin = Vector2.Zero;
            m_size = new Vector2( 8.0f, 8.0f );
            m_radius = 8.0f;

            SetFlags((UInt16)(Flags.FLAG_UPDATE_VERTS | Flags.FLAG_UPDATE_VERTS_Z));
        }

        public void SetTexture(PSMTexture aTexture, Vector2 aUv0, Vector2 aUv1)
        {
            m_texture = aTexture;
            m_renderTexture = aTexture;

            SetTextureUv(aUv0, aUv1);
        }

        /// <summary>
        /// The render texture changes at once only when none was set. Otherwise UpdateVerts
        /// switches it.
        /// </summary>
        public void AnimTexture(PSMTexture aTexture, Vector2 aUv0, Vector2 aUv1)
        {
            m_texture = aTexture;

            if (m_renderTexture == null)
                m_renderTexture = aTexture;

            SetTextureUv(aUv0, aUv1);
        }

        /// <summary>
        /// The vertex flag is raised only when a UV component actually changes.
        /// </summary>
        public void SetTextureUv(Vector2 aUv0, Vector2 aUv1)
        {
            if ((aUv0.X != m_uv0.X) || (aUv0.Y != m_uv0.Y) || (aUv1.X != m_uv1.X) || (aUv1.Y != m_uv1.Y))
            {
                m_uv0 = aUv0;
                m_uv1 = aUv1;
                SetFlags((UInt16)Flags.FLAG_UPDATE_VERTS);
            }
        }

        public void SetOrigin(Vector2 anOrigin)
        {
            if ((anOrigin.X != m_origin.X) || (anOrigin.Y != m_origin.Y))
            {
                m_origin = anOrigin;
                SetFlags((UInt16)Flags.FLAG_UPDATE_VERTS);
            }
        }

        /// <summary>
        /// The radius is a rough bound until UpdateVerts computes the exact corner extent.
        /// </summary>
        public void SetSize(Vector2 aSize)
        {
            if ((aSize.X != m_size.X) || (aSize.Y != m_size.Y))
            {
                m_size = aSize;
                m_radius = Math.Max(aSize.X, aSize.Y);
                SetFlags((UInt16)Flags.FLAG_UPDATE_VERTS);
            }
        }

        /// <summary>
        /// Unlike the size and UV setters, this always raises the flag, even when the position is
        /// unchanged.
        /// </summary>
        public void SetPos(Vector2 aPos)
        {
            m_pos = aPos;
            SetFlags((UInt16)Flags.FLAG_UPDATE_MATRIX);
        }

        public void SetZ(float aZ)
        {
            m_z = aZ;
            SetFlags((UInt16)(Flags.FLAG_UPDATE_VERTS | Flags.FLAG_UPDATE_VERTS_Z));
        }

        /// <summary>
        /// The angle is in degrees. Example: 90° at scale 2 gives m_rotationS = 2 and m_rotationC ≈
        /// 0.
        /// </summary>
        public void SetRotation(float anAngleInDegrees)
        {
            if (anAngleInDegrees != m_rotation)
            {
                m_rotation = anAngleInDegrees;
                m_rotationS = (float)Math.Sin(Utils.DegreesToRadians(m_rotation)) * m_scale;
                m_rotationC = (float)Math.Cos(Utils.DegreesToRadians(m_rotation)) * m_scale;
                SetFlags((UInt16)Flags.FLAG_UPDATE_MATRIX);
            }
        }

        public void SetScale(float aScale)
        {
            if (aScale != m_scale)
            {
                m_scale = aScale;
                m_rotationS = (float)Math.Sin(Utils.DegreesToRadians(m_rotation)) * m_scale;
                m_rotationC = (float)Math.Cos(Utils.DegreesToRadians(m_rotation)) * m_scale;
                SetFlags((UInt16)Flags.FLAG_UPDATE_MATRIX);
            }
        }

        /// <summary>
        /// Size and origin are scaled and the offset is negated. Example: offset (-4,-6) at scale 2
        /// gives origin (8,12), so TL sits at (-8,-12). A null frame clears the texture, so
        /// IsVisible rejects the sprite.
        /// </summary>
        public void SetFrame(ref TexturePage.Frame aFrame, float aScale)
        {
            if (aFrame != null)
            {
                SetTexture(aFrame.m_texture, aFrame.m_uv0, aFrame.m_uv1);
                SetSize(aFrame.m_size * aScale);
                SetOrigin(aFrame.m_offset * -aScale);
            }
            else
            {
                SetTexture(null);
                SetSize(Vector2.Zero);
                SetOrigin(Vector2.Zero);
            }
        }

        public void SetTexture(PSMTexture t)
        {
            SetTexture(t, Vector2.Zero, Vector2.One);
        }

        public void Move(Vector2 anOffset)
        {
            m_pos += anOffset;
            SetFlags((UInt16)Flags.FLAG_UPDATE_MATRIX);
        }

        /// <summary>
        /// No flag is needed because DoRender reads m_colour on every draw.
        /// </summary>
        public void SetColour(uint aCol)
        {
            m_colour = aCol;
        }

        /// <summary>
        /// The corners are taken relative to m_pos and rotated by the scaled sine and cosine. Flips
        /// and the parent matrix are not applied here.
        /// </summary>
        public override void GetBbox(out Box2f anArea)
        {
            float s = m_rotationS;
            float c = m_rotationC;

            // TL, BR, BL, TR
            Vector2 tl = m_origin * -1;
            Vector2 br = m_size + tl;
            Vector2 bl = new Vector2(tl.X, br.Y);
            Vector2 tr = new Vector2(br.X, tl.Y);

            // Each side moves out by size * parentScale. Example: size (10,10), origin zero and
            // parentScale 0.5 give tl (-5,-5) and br (15,15).
            if (m_parentScale < 1.0f)
            {
                Vector2 offset = m_size * m_parentScale;

                tl.X -= offset.X;
                bl.X -= offset.X;
                tr.X += offset.X;
                br.X += offset.X;
                tl.Y -= offset.Y;
                bl.Y += offset.Y;
                tr.Y -= offset.Y;
                br.Y += offset.Y;
            }

            anArea = new Box2f();
            anArea.Reset();
            anArea.Combine(new Vector2(tl.X * c - tl.Y * s, tl.X * s + tl.Y * c) + m_pos);
            anArea.Combine(new Vector2(tr.X * c - tr.Y * s, tr.X * s + tr.Y * c) + m_pos);
            anArea.Combine(new Vector2(bl.X * c - bl.Y * s, bl.X * s + bl.Y * c) + m_pos);
            anArea.Combine(new Vector2(br.X * c - br.Y * s, br.X * s + br.Y * c) + m_pos);
        }

        public override void GetBbox(out Box3f anArea)
        {
            Box2f b;
            GetBbox(out b);
            anArea = new Box3f();
            anArea.m_min = new Vector3(b.m_min.X, b.m_min.Y, 0.0f);
            anArea.m_max = new Vector3(b.m_max.X, b.m_max.Y, 0.0f);
        }

        public void UpdateVerts()
        {
            Engine.GetStats.AddSpriteVertUpdate();

            // The flag is cleared first, so the sprite counts as current once the shared floats
            // are written below.
            ClearFlags((UInt16)Flags.FLAG_UPDATE_VERTS);

            Vector2 origin = -1 * m_origin;
            Vector2 uv0 = m_uv0.Clone();
            Vector2 uv1 = m_uv1.Clone();

            if (TestFlag((UInt16)Flags.FLAG_XFLIP))
            {
                uv0.X = m_uv1.X;
                uv1.X = m_uv0.X;
                // The X flip mirrors the quad about the pivot. Example: size 16 and origin.X 4
                // give TL.X -4 and BR.X 12, which become -12 and 4 when flipped.
                origin.X = -(m_size.X - m_origin.X);
            }

            Vector2 TL = origin;
            Vector2 BR = m_size + origin;

            // A Y flip swaps the V coordinates only, so it combines with an X flip.
            if (TestFlag((UInt16)Flags.FLAG_YFLIP))
            {
                uv0.Y = m_uv1.Y;
                uv1.Y = m_uv0.Y;
            }

            m_renderTL = TL;
            m_renderBR = BR;

            // The radius is the largest absolute corner coordinate. It is not the true distance to
            // a corner.
            m_radius = Math.Max(Math.Abs(TL.X), Math.Abs(TL.Y));
            m_radius = Math.Max(m_radius, Math.Abs(BR.X));
            m_radius = Math.Max(m_radius, Math.Abs(BR.Y));

            int firstVert = m_index * NUM_INDEX_PER_SPRITE * 2;

            // Corners are written in strip order TL, TR, BL, BR, and DoRender reads them in the
            // same order.
            s_uvs[firstVert + 0] = uv0.X; s_uvs[firstVert + 1] = uv0.Y;
            s_uvs[firstVert + 2] = uv1.X; s_uvs[firstVert + 3] = uv0.Y;
            s_uvs[firstVert + 4] = uv0.X; s_uvs[firstVert + 5] = uv1.Y;
            s_uvs[firstVert + 6] = uv1.X; s_uvs[firstVert + 7] = uv1.Y;

            s_pos[firstVert + 0] = TL.X; s_pos[firstVert + 1] = TL.Y;
            s_pos[firstVert + 2] = BR.X; s_pos[firstVert + 3] = TL.Y;
            s_pos[firstVert + 4] = TL.X; s_pos[firstVert + 5] = BR.Y;
            s_pos[firstVert + 6] = BR.X; s_pos[firstVert + 7] = BR.Y;

            m_renderTexture = m_texture;
        }

        public void UpdateMatrix()
        {
            Engine.GetStats.AddSpriteMatrixUpdate();

            ClearFlags((UInt16)Flags.FLAG_UPDATE_MATRIX);

            float cosAngle = m_rotationC;
            float sinAngle = m_rotationS;

            // Row 1 is (-s, c), so with row vectors (x, y) maps to (x c - y s, x s + y c), the
            // same rotation GetBbox uses.
            float sinScaleAngle = -m_rotationS;

            float cosScaleAngle = m_rotationC;

            float xPos = m_pos.X;
            float yPos = m_pos.Y;

            // The sprite position goes through the parent's 2D rows and translation. It is then
            // scaled about the screen centre. Example: with a width of 960, x = 580 and
            // parentScale 0.5 give (580 - 480) * 0.5 + 480 = 530.
            if (m_parent != null)
            {
                Mat44 parentMat = m_parent.m_matrix;

                float m00 = parentMat.GetRow0().X;
                float m01 = parentMat.GetRow0().Y;
                float m10 = parentMat.GetRow1().X;
                float m11 = parentMat.GetRow1().Y;
                Vector4 row3 = parentMat.GetRow3();
                float x = xPos * m00 + yPos * m10 + row3.X;
                float y = xPos * m01 + yPos * m11 + row3.Y;

                float wid2 = StartConfig.s_render.m_width * 0.5f;
                float hei2 = StartConfig.s_render.m_height * 0.5f;

                xPos = (x - wid2) * m_parentScale + wid2;
                yPos = (y - hei2) * m_parentScale + hei2;

                // The rows are the sprite's rotation-scale rows multiplied by the parent's upper
                // 2×2. The parent's row-2 Z value is passed through.
                m_matrix.Set2D(cosAngle * m00 + sinAngle * m10, cosAngle * m01 + sinAngle * m11,
                                sinScaleAngle * m00 + cosScaleAngle * m10, sinScaleAngle * m01 + cosScaleAngle * m11,
                                xPos, yPos, parentMat.GetRow2().Z);
            }
            else
            {
                m_matrix.Set(new Vector4(cosAngle, sinAngle, 0.0f, 0.0f),
                    new Vector4(sinScaleAngle, cosScaleAngle, 0.0f, 0.0f),
                    new Vector4(0.0f, 0.0f, 1.0f, 0.0f),
                    new Vector4(xPos, yPos, 0.0f,1.0f));
            }
        }

        /// <summary>
        /// FLAG_IS_ONSCREEN is cleared first, so every false return leaves it clear. The matrix is
        /// updated before the cull, but vertices are rebuilt only after the sprite passes it, so
        /// culled sprites skip that work.
        /// </summary>
        public override bool IsVisible()
        {
            ClearFlags((UInt16)Flags.FLAG_IS_ONSCREEN);

            if ((m_texture != null) && TestFlag((UInt16)Flags.FLAG_RENDER))
            {
                if ((m_parent != null) && m_parent.HasUpdated())
                {
                    SetFlags((UInt16)Flags.FLAG_UPDATE_MATRIX);
                }

                if (TestFlag((UInt16)Flags.FLAG_UPDATE_MATRIX))
                {
                    UpdateMatrix();
                }

                float posX = m_matrix.GetRow3().X;
                float posY = m_matrix.GetRow3().Y;
                // The margin is the radius times the scale in the matrix's 2D rows (the sprite's
                // own scale, and its parent's). A sprite whose centre lies within that distance of
                // the screen edge is kept.
                float lim = m_radius * (float)Math.Sqrt(m_matrix.r00() * m_matrix.r00() + m_matrix.r01() * m_matrix.r01());

                // Example: radius 10 at matrix scale 1 gives lim 10. A posX of -9 is kept and -11
                // is culled.
                if (posX < -lim || posY < -lim || posX > StartConfig.s_render.m_width + lim || posY > StartConfig.s_render.m_height + lim)
                {
                    Engine.GetStats.AddSpriteUpdate(false);
                    return false;
                }

                if (TestFlag((UInt16)Flags.FLAG_UPDATE_VERTS))
                {
                    UpdateVerts();
                }

                // Each mask starts at 1 and shifts left once per corner outside its edge. A mask
                // reaches 0x10 only when all four corners lie beyond the same edge. Corners spread
                // over different edges keep the sprite.
                if (TestFlag((UInt16)Flags.FLAG_CHECK_ONSCREEN))
                {
                    Vector2[] pos;

                    pos = new Vector2[4];
                    pos[0] = m_renderTL.Clone();
                    pos[1] = m_renderBR.Clone();
                    pos[2] = new Vector2(pos[0].X, pos[1].Y);
                    pos[3] = new Vector2(pos[1].X, pos[0].Y);

                    float ca = m_matrix.r00();
                    float sa = m_matrix.r01();
                    float cb = m_matrix.r10();
                    float sb = m_matrix.r11();

                    uint mask1 = 1;
                    uint mask2 = 1;
                    uint mask3 = 1;
                    uint mask4 = 1;

                    float w = StartConfig.s_render.m_width;
                    float h = StartConfig.s_render.m_height;
                    Vector2 v;
                    for (int i = 0; i < 4; ++i)
                    {
                        v = pos[i];
                        float u1 = ca * v.X - sa * v.Y + posX;
                        float u2 = sb * v.Y - cb * v.X + posY;

                        mask1 = (u1 < 0.0f) ? (mask1 << 1) : (mask1);
                        mask2 = (u1 >= w) ? (mask2 << 1) : (mask2);
                        mask3 = (u2 < 0.0f) ? (mask3 << 1) : (mask3);
                        mask4 = (u2 >= h) ? (mask4 << 1) : (mask4);
                    }

                    if (((mask1 | mask2 | mask3 | mask4) & 0x10) != 0)
                    {
                        return false;
                    }
                }

                Engine.GetStats.AddSpriteUpdate(true);
                SetFlags((UInt16)Flags.FLAG_IS_ONSCREEN);
                return true;
            }

            Engine.GetStats.AddSpriteUpdate(false);
            return false;
        }

        /// <summary>
        /// The stored local corners are transformed in place by m_matrix and appended with their
        /// UVs and m_colour. m_renderTexture is first passed to UiScreen.SetFontTexture.
        /// </summary>
        public override void DoRender()
        {
            if (Profiler.PushScope("SpriteRender"))
            {
                Engine.GetStats.AddSpriteRender();

                UiScreen.SetFontTexture(m_renderTexture);

                int firstVert = m_index * NUM_INDEX_PER_SPRITE * 2;

                float s00x = s_pos[firstVert + 0]; float s00y = s_pos[firstVert + 1];
                float s10x = s_pos[firstVert + 2]; float s10y = s_pos[firstVert + 3];
                float s01x = s_pos[firstVert + 4]; float s01y = s_pos[firstVert + 5];
                float s11x = s_pos[firstVert + 6]; float s11y = s_pos[firstVert + 7];

                Extensions.Vector2Transform(ref s00x, ref s00y, ref m_matrix);
                Extensions.Vector2Transform(ref s10x, ref s10y, ref m_matrix);
                Extensions.Vector2Transform(ref s01x, ref s01y, ref m_matrix);
                Extensions.Vector2Transform(ref s11x, ref s11y, ref m_matrix);

                UiScreen.AddBatchVert(s00x, s00y, s_uvs[firstVert + 0], s_uvs[firstVert + 1], m_colour);
                UiScreen.AddBatchVert(s10x, s10y, s_uvs[firstVert + 2], s_uvs[firstVert + 3], m_colour);
                UiScreen.AddBatchVert(s01x, s01y, s_uvs[firstVert + 4], s_uvs[firstVert + 5], m_colour);
                UiScreen.AddBatchVert(s11x, s11y, s_uvs[firstVert + 6], s_uvs[firstVert + 7], m_colour);
            }
            // PopScope runs whether or not PushScope returned true.
            Profiler.PopScope();
        }
    }

}
