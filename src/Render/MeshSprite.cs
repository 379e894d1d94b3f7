using System;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core;
using Evteto;

namespace Render
{
	public class MeshSprite : RenderObj
	{
		public enum Flags
		{
			FLAG_XFLIP = 1,
			FLAG_YFLIP = 2,
			FLAG_RENDER = 4,
			FLAG_LERP = 16,
			FLAG_TEXTURE_ONLY = 32,
			FLAG_CHECK_ONSCREEN = 64,
			FLAG_UPDATE_MATRIX_WORLD = 1 << 16,
			FLAG_UPDATE_MATRIX_LOCAL = 1 << 17,
			FLAG_UPDATE_ALL = FLAG_UPDATE_MATRIX_WORLD | FLAG_UPDATE_MATRIX_LOCAL,
			FLAG_IS_ONSCREEN = 1 << 18,
			FLAG_WAS_ONSCREEN = 1 << 19,
		}

		private struct MatWork
		{
			public float m_r00, m_r01;
			public float m_r10, m_r11;
			public float m_r30, m_r31;

			public void SetIdentity()
			{
				m_r00 = m_r11 = 1.0f;
				m_r01 = m_r10 = m_r30 = m_r31 = 0.0f;
			}

			public void SetTranslate(float aX, float aY)
			{
				m_r00 = m_r11 = 1.0f;
				m_r01 = m_r10 = 0.0f;
				m_r30 = aX;
				m_r31 = aY;
			}
		}

		public struct Save
		{
			public TexturePage.Frame m_frame; // So we can do instant changes
			public TexturePage.Frame m_frame2; // Copied at start of next update to set next update's frame.

			public Vector2 m_localTrans;
			public Vector2 m_localScale;
			public float m_localRotation;

			public Parent m_parent;
			public float m_parentScale;
			public float m_invParentScale;
			public float m_depth;
			public float m_z;

			public uint m_flags;

			public Vector2 m_pos;			
			public uint m_colour;
		}

		Save m_data;
		Evteto.Mat44 m_matrix;
		MatWork m_localMat;
		MatWork m_worldMat;
		private static bool s_engineCreated;

		public MeshSprite()
		{
			Reset();
		}

		public void Reset()
		{
			m_matrix = Evteto.Mat44.Identity();
			m_renderUpdate = Evteto.App.Manager.UpdateFrame()-1;
			m_data = new Save();
			m_data.m_frame2 = null;
			m_data.m_flags = (uint)Flags.FLAG_RENDER;
			m_data.m_parentScale = 1.0f;
			// The inverse scale is 0 here even though the parent scale is 1. This matches 1 -
			// scale only until SetParent or SetNullParent recomputes it.
			m_data.m_invParentScale = 0.0f;
			m_data.m_localScale = new Vector2(1.0f, 1.0f);
			m_data.m_colour = Evteto.Utils.MAKE_RGBA(255, 255, 255, 255);
			m_data.m_pos = new Vector2(0.0f, 0.0f);
			SetFlags((uint)(Flags.FLAG_UPDATE_ALL));
		}

		#region Interface Functions
		public override float GetDepth()
		{	// Indicates in which render layer the sprite should be rendered, within the current scn.
		    return m_data.m_depth;
		}

		public override uint GetDepthSortId()
		{	// Indicates in which order the sprites of the same depth should be renderer, this is the texture_id as 4 most significant bytes (reduce the number of draw calls)
            if (m_data.m_frame != null)
                return (uint)m_data.m_frame.m_texture.DepthSortId;
            else
                return 0;
		}

		public override void Enable(bool aFlag)
		{	// Enable/disable rendering (normally).
		    if (aFlag)
                SetFlags((uint)(Flags.FLAG_RENDER | Flags.FLAG_UPDATE_MATRIX_WORLD));
            else
                ClearFlags((uint)Flags.FLAG_RENDER);
		}

		public override int GetType()
		{
		    return TYPE_MESHSPRITE; // Distinghuish between MeshSprite and RenderSprite: 0x1 for MeshSprites and 0x0 for RenderSprites
		}
		#endregion

		#region Setters/Getters
		public void SetDepth(float aDepth)
		{	// Set the depth of the sprite.
		    m_data.m_depth = aDepth;
		}
		#endregion

		public override void Dispose()
		{
		}
		
        // *** Getters *** //

		public float x() { return m_data.m_pos.X; }
		public float y() { return m_data.m_pos.Y; }
		public float z() { return m_data.m_z; }
		public float rot() { return m_data.m_localRotation; }
		public float depth() { return m_data.m_depth; }
		public uint colour() { return m_data.m_colour; }
		public Vector2 pos() { return m_data.m_pos; }
		public Vector2 scale() { return m_data.m_localScale; }
		public Evteto.Mat44 matrix() {return m_matrix;}

		public TexturePage.Frame GetFrame() {return m_data.m_frame;}

		public void SetParent(ref Parent aParent, float aScale)
		{
			m_data.m_parent = aParent;
			m_data.m_parentScale = aScale;
			// The parallax term in UpdateMatrix weights the parent's parallax offset by this
			// complement. Example: scale 0.25 gives 0.75.
			m_data.m_invParentScale = 1.0f - aScale;
		}

		public void SetNullParent(float aScale)
		{
			m_data.m_parent = null;
			m_data.m_parentScale = aScale;
			m_data.m_invParentScale = 1.0f - aScale;
		}

		public Parent GetParent() { return m_data.m_parent; }

		public void SetFlags(uint someFlags) { m_data.m_flags |= someFlags; }
		public void ClearFlags(uint someFlags) { m_data.m_flags &= ~someFlags; }
		public bool TestFlags(uint someFlags) { return (m_data.m_flags & someFlags) != 0; }
		public uint GetFlags() { return m_data.m_flags; }
		
		public bool IsOnscreen() { return (m_data.m_flags & (uint)Flags.FLAG_IS_ONSCREEN) != 0; }
		public bool WasOnscreen() { return (m_data.m_flags & (uint)Flags.FLAG_WAS_ONSCREEN) != 0; }

		#region Used for SpriteCache (dat file)
		public void SaveState(ref Save aDest)
		{
			aDest = m_data;		// Only used for Sprite dat.
		}
		#endregion

		Vector2[] m_renderCorners = new Vector2[4];

		#region Debug Use Only
		public void LoadState(Save aSrc)
		{
			m_data = aSrc;
			SetFlags((uint)(Flags.FLAG_UPDATE_ALL));
		}

		public Vector2 DebugGetClipCorner(int anIndex)
		{
			return m_renderCorners[anIndex];
		}
		#endregion

		// *** Setters *** //
		public void SetLocalTrans(Vector2 aTranslation)
		{
			m_data.m_localTrans = aTranslation;
			SetFlags((uint)Flags.FLAG_UPDATE_MATRIX_LOCAL);
		}

		public void SetPos(Vector2 aPos)
		{
			// The world-dirty flag is set only on a real change, so static sprites skip matrix
			// rebuilds.
			if (aPos.X != m_data.m_pos.X || aPos.Y != m_data.m_pos.Y)
			{
				m_data.m_pos = aPos;
				SetFlags((uint)Flags.FLAG_UPDATE_MATRIX_WORLD);
			}
		}

		public void SetZ(float aZ)
		{
			// Z is not part of the matrix. It only feeds the lerp shader constants, so no dirty
			// flag is needed.
			m_data.m_z = aZ;
		}

		public void SetRotation(float anAngleInDegrees)
		{
			if (anAngleInDegrees != m_data.m_localRotation)
			{
				m_data.m_localRotation = anAngleInDegrees;
				SetFlags((uint)Flags.FLAG_UPDATE_MATRIX_LOCAL);
			}
		}

		public void SetScale(Vector2 aScale)
		{
			if (aScale.X != m_data.m_localScale.X || aScale.Y != m_data.m_localScale.Y)
			{
				m_data.m_localScale = aScale;
				SetFlags((uint)Flags.FLAG_UPDATE_MATRIX_LOCAL);
			}
		}

		public void SetFrame(TexturePage.Frame aFrame)
		{
			// When no frame is shown yet, or the frame is being cleared, the change is immediate
			// and drops any pending frame. Otherwise it is deferred through m_frame2 until the
			// next IsVisible.
			if (aFrame == null || m_data.m_frame == null)
			{
				m_data.m_frame = aFrame;
				m_data.m_frame2 = null;
			}
			else
				m_data.m_frame2 = aFrame;
		}

		public void SetAnimFrame(TexturePage.Frame aFrame)
		{
		    if (aFrame == null)
		    {
		        // A null frame must clear the current frame immediately, because a null m_frame2
		        // is never applied by IsVisible.
		        m_data.m_frame = aFrame; // To clear the current frame.
		    }
		    m_data.m_frame2 = aFrame;
		}


		public void Move(Vector2 anOffset)
		{
			m_data.m_pos += anOffset;
			SetFlags((uint)Flags.FLAG_UPDATE_MATRIX_WORLD);
		}

		public void SetColour(uint aCol)
		{
			m_data.m_colour = aCol;
		}
		#region Box Stuff

		public override void GetBbox(out Box2f anArea)
		{
			anArea = new Box2f();
			anArea.Reset();

			// With no frame the box collapses to the position point, so culling still has an area
			// to test.
			if (m_data.m_frame == null)
			{
				// If no graphics, sprite is a point in space. (In Old-Evteto, if there are no graphics, the sprite is removed!)
				anArea.Combine(m_data.m_pos);
			}
			else
			{
				// Bbox of sprite is the sprite's pos + localtrans + frame offset extents along the local axes of the sprite combined with them unrotated.
				Vector2 c1 = Extensions.Clone(m_data.m_frame.m_offset);
				Vector2 c2 = Extensions.Clone(m_data.m_frame.m_offset + m_data.m_frame.m_size);
				Vector2 c3 = new Vector2(c1.X, c2.Y);
				Vector2 c4 = new Vector2(c2.X, c1.Y);
				
				// A) Local Offset CS Pos
				c1 += m_data.m_localTrans;
				c4 += m_data.m_localTrans;
				c3 += m_data.m_localTrans;
				c2 += m_data.m_localTrans;

				float rot = m_data.m_localRotation;
				Vector2 scale = Extensions.Clone(m_data.m_localScale);
				if (TestFlags((uint)MeshSprite.Flags.FLAG_XFLIP))
				{
					// Mirroring in X reverses the rotation sense, so the angle is negated (360 -
					// rot) along with the X scale.
					rot = 360.0f-rot;
					scale.X *= -1.0f;
				}
				if (TestFlags((uint)MeshSprite.Flags.FLAG_YFLIP))
				{
					// Mirroring in Y reverses the rotation sense too; with both flips it is restored.
					rot = 360.0f-rot;
					scale.Y *= -1.0f;
				}

				// B) Rotate
				c1 = c1.Rotate(Utils.DegreesToRadians(rot));
				c4 = c4.Rotate(Utils.DegreesToRadians(rot));
				c3 = c3.Rotate(Utils.DegreesToRadians(rot));
				c2 = c2.Rotate(Utils.DegreesToRadians(rot));

				// C) Scale
				c1 *= scale;
				c2 *= scale;
				c3 *= scale;
				c4 *= scale;

				// D) Translate
				c1 += m_data.m_pos;
				c2 += m_data.m_pos;
				c3 += m_data.m_pos;
				c4 += m_data.m_pos;

				anArea.Combine(c1);
				anArea.Combine(c2);
				anArea.Combine(c3);
				anArea.Combine(c4);

				// A parallaxing sprite's drawn position can drift by up to a screen size times the
				// parent scale, so the box is widened by that much to keep it from being culled
				// too early.
				if (m_data.m_parentScale < 1.0f)
				{
					// NOTE: This could cause Sprites to be drawn more often than is necessary --- however, they have to be because otherwise parallaxxing will go wrong !
					float width = StartConfig.s_render.m_width;
					float height = StartConfig.s_render.m_height;
					Vector2 parallaxBoundary = new Vector2(width * m_data.m_parentScale, height * m_data.m_parentScale); // NOT PERFECT as it should take into account the center of the screen (but this is approximately that)
					anArea.m_min -= parallaxBoundary;
					anArea.m_max += parallaxBoundary;
				}
			}
		}
		
		/// <summary>
		/// For a parented sprite with a frame, the box comes from the transformed render corners,
		/// which include parent and parallax. Otherwise the unparented local box is used.
		/// </summary>
		public void GetScreenBbox(ref Evteto.Box2f anArea)
		{
			// A) Calculate Regular Local Bbox... then
			if (m_data.m_parent != null && m_data.m_frame != null)
			{
				// B) Transform it using the Sprite's world matrix (which is distict from its final matrix!)
				UpdateRenderBox();
				
				anArea.Reset();

				anArea.Combine(m_renderCorners[0]);
				anArea.Combine(m_renderCorners[1]);
				anArea.Combine(m_renderCorners[2]);
				anArea.Combine(m_renderCorners[3]);
			}
			else
			{
				GetBbox(out anArea);
			}
		}
		
		public override void GetBbox(out Box3f anArea)
		{
			Box2f b;
			GetBbox(out b); // Find the screen space box

			anArea = new Box3f();
			anArea.m_min = new Vector3(b.m_min.X, b.m_min.Y, 0.0f);
			anArea.m_max = new Vector3(b.m_max.X, b.m_max.Y, 0.0f);
		}
        #endregion
        
        private uint m_renderUpdate;
        public void UpdateMatrix()
		{
			Render.Engine.GetStats.AddSpriteMatrixUpdate();

            if (TestFlags((uint)Flags.FLAG_UPDATE_MATRIX_LOCAL))
            {
				// Local Matrix
				float rs = Utils.DegreesToRadians(m_data.m_localRotation);
                float scaleX = TestFlags((uint)Flags.FLAG_XFLIP) ? -m_data.m_localScale.X : m_data.m_localScale.X;
                float scaleY = TestFlags((uint)Flags.FLAG_YFLIP) ? -m_data.m_localScale.Y : m_data.m_localScale.Y;
                float sn = (float)Math.Sin(rs);
                float cs = (float)Math.Cos(rs);
                // The local translation is scaled before it is rotated, so a flip mirrors the
                // offset as well as the image.
                float xtrans = m_data.m_localTrans.X * scaleX;
                float ytrans = m_data.m_localTrans.Y * scaleY;
                m_localMat.m_r00 = scaleX * cs;
                m_localMat.m_r01 = scaleX * sn;
                m_localMat.m_r10 = scaleY * -sn;
                m_localMat.m_r11 = scaleY * cs;
                m_localMat.m_r30 = (xtrans * cs) + (ytrans * -sn);
                m_localMat.m_r31 = (xtrans * sn) + (ytrans * cs);
            }
            if (TestFlags((uint)Flags.FLAG_UPDATE_MATRIX_WORLD))
            {
				if (m_data.m_parent != null)
				{
					// The sprite position is transformed by the parent's 2D rows plus translation,
					// giving world = pos * parent.
					Evteto.Mat44 parent = m_data.m_parent.m_matrix;
					
					// World Matrix (Parented to Sprite - nb should move this vector to the pos - would avoid two matrix transforms on the gpu)
					m_worldMat.m_r00 = parent.GetRow0().X;
					m_worldMat.m_r01 = parent.GetRow0().Y;
					m_worldMat.m_r10 = parent.GetRow1().X;
					m_worldMat.m_r11 = parent.GetRow1().Y;
					m_worldMat.m_r30 = (m_data.m_pos.X * parent.GetRow0().X) + (m_data.m_pos.Y * parent.GetRow1().X) + parent.GetRow3().X;
					m_worldMat.m_r31 = (m_data.m_pos.X * parent.GetRow0().Y) + (m_data.m_pos.Y * parent.GetRow1().Y) + parent.GetRow3().Y;					
				}
				else
				{
					// World Matrix (Not Parented to Sprite)
					m_worldMat.SetTranslate(m_data.m_pos.X, m_data.m_pos.Y);
				}
            }
            // Both dirty bits are cleared together. The final matrix below is always recomputed
            // from the cached local and world parts.
            ClearFlags((uint)Flags.FLAG_UPDATE_ALL);

			// Calculate the Final Matrix : Local*World
		    m_matrix = new Mat44(
		        new Vector4(
					(m_localMat.m_r00 * m_worldMat.m_r00) + (m_localMat.m_r01 * m_worldMat.m_r10),
					(m_localMat.m_r00 * m_worldMat.m_r01) + (m_localMat.m_r01 * m_worldMat.m_r11),
					0.0f,
					0.0f),
		        new Vector4(
					(m_localMat.m_r10 * m_worldMat.m_r00) + (m_localMat.m_r11 * m_worldMat.m_r10),
					(m_localMat.m_r10 * m_worldMat.m_r01) + (m_localMat.m_r11 * m_worldMat.m_r11),
					0.0f,
					0.0f),
		        new Vector4(
					0.0f,
					0.0f,
					1.0f,
					0.0f),
		        new Vector4(
					(m_localMat.m_r30 * m_worldMat.m_r00) + (m_localMat.m_r31 * m_worldMat.m_r10) + m_worldMat.m_r30,
					(m_localMat.m_r30 * m_worldMat.m_r01) + (m_localMat.m_r31 * m_worldMat.m_r11) + m_worldMat.m_r31,
					0.0f,
					1.0f));

		    // Parallaxing
		    if (m_data.m_parent!=null && m_data.m_parent.IsParallaxing())
		    {
				float xpos4 = StartConfig.s_render.m_width*0.5f;
				float ypos4 = StartConfig.s_render.m_height*0.5f;
				Vector4 pos = m_matrix.GetPos();

				// Affine rotation axis are buggered - transform to screen space - where 0,0 is bottom left rather than the middle. 
				pos.X = ((pos.X-xpos4) * m_data.m_parentScale) + xpos4 + (m_data.m_parent.GetParallaxX() * m_data.m_invParentScale); // <- To understand this: Take 0,0 *as* the middle of the screen and then parallax it (and bolt the parent on the centre of the parallaxing screen)
				pos.Y = ((pos.Y-ypos4) * m_data.m_parentScale) + ypos4 + (m_data.m_parent.GetParallaxY() * m_data.m_invParentScale);

				m_matrix.SetPos(pos);
		    }
		}

		public override bool IsVisible()
		{
            // Shifting FLAG_IS_ONSCREEN (bit 18) left by one lands it on FLAG_WAS_ONSCREEN (bit
            // 19), so last frame's visibility moves into the "was" bit and the "is" bit is
            // cleared. The two flags must stay adjacent with IS directly below WAS.
            uint wasOnscreen = (m_data.m_flags & (uint)Flags.FLAG_IS_ONSCREEN) << 1;
            m_data.m_flags = (m_data.m_flags & ~(uint)(Flags.FLAG_IS_ONSCREEN | Flags.FLAG_WAS_ONSCREEN)) | wasOnscreen; // Updates Check

			// A pending frame from SetFrame/SetAnimFrame is applied here, once per visibility
			// pass, so frame changes take effect at the start of the next update and not
			// mid-frame.
			if (m_data.m_frame2!=null)
			{
				m_data.m_frame = m_data.m_frame2;
				m_data.m_frame2 = null;
			}

			// Update the matrix - or need to
			if (m_data.m_frame != null && TestFlags((uint)Flags.FLAG_RENDER))
			{
				// Parent changed, we'll need to update... significant for parallaxing floor.
				if (m_data.m_parent != null && m_data.m_parent.HasUpdated())
					SetFlags((uint)Flags.FLAG_UPDATE_MATRIX_WORLD);

				// Update Sprite ONLY If necessary.
				if (TestFlags((uint)Flags.FLAG_UPDATE_ALL))
					UpdateMatrix();

				// Perform further checks (e.g. Static BGs can turn off these checks and should!)
				if (TestFlags((uint)Flags.FLAG_CHECK_ONSCREEN))
				{
					UpdateRenderBox();

					// Each edge counter starts at 1 and doubles once for every corner beyond that
					// edge. After four corners beyond the same edge it reaches 0x10, so the test
					// below only culls when all four corners are past one edge. Corners spread
					// over different edges keep the sprite visible.
					uint left = 0x1U;
					uint right = 0x1U;
					uint top = 0x1U;
					uint bottom = 0x1U;

					float width = StartConfig.s_render.m_width;
					float height = StartConfig.s_render.m_height;

					// Test should include screen region due to scrolling and PS/HS parallaxing screen boundaries.
					for(int iii=0 ; iii<4 ; iii++)
					{
						float x = m_renderCorners[iii].X;
						float y = m_renderCorners[iii].Y;
						left   = x <0.0f ?     left<<1 :   left;
						right  = x>=width? 	  right<<1 :  right;
						top    = y <0.0f ?      top<<1 :    top;
						bottom = y>=height? 	 bottom<<1 : bottom;
					}

					// If all four corners lie beyond the same screen edge, this sprite is offscreen.
					if (((left|right|top|bottom)&0x10) != 0)
						return false;
				}


				// Create Renderables  [Optimised Version]
				Render.Engine.GetStats.AddSpriteUpdate(true);
				SetFlags((uint)Flags.FLAG_IS_ONSCREEN);			
				return true;
			}
				
			// Do not create Renderables. [Optimised Version]
			Render.Engine.GetStats.AddSpriteUpdate(false);
			return false;
		}

		public void UpdateRenderBox()
		{
            // The corners are rebuilt at most once per render frame. Reset seeds m_renderUpdate
            // with UpdateFrame()-1 so the first call always computes them. This needs m_frame to
            // be non-null.
            if (m_renderUpdate != Evteto.App.Manager.RenderFrame())
            {
                m_renderUpdate = Evteto.App.Manager.RenderFrame();
                m_renderCorners[0] = Extensions.Clone(m_data.m_frame.m_offset);
                m_renderCorners[1] = m_data.m_frame.m_offset + m_data.m_frame.m_size;
                m_renderCorners[2] = new Vector2(m_renderCorners[0].X, m_renderCorners[1].Y);
                m_renderCorners[3] = new Vector2(m_renderCorners[1].X, m_renderCorners[0].Y);

                m_renderCorners[0] = Extensions.Vector2Transform(m_renderCorners[0], m_matrix);
                m_renderCorners[1] = Extensions.Vector2Transform(m_renderCorners[1], m_matrix);
                m_renderCorners[2] = Extensions.Vector2Transform(m_renderCorners[2], m_matrix);
                m_renderCorners[3] = Extensions.Vector2Transform(m_renderCorners[3], m_matrix);
            }
		}
		
		public override void DoRender()
		{
			Render.Engine.GetStats.AddSpriteRender();

			if (m_data.m_frame == null)
				return;
			
            if (Profiler.PushScope("Render MeshSprite"))
            {
                Globals.RenderEngine().SetTexture(0, m_data.m_frame.m_texture);

                // Texture-only drawing ignores colour. Flat drawing tints by colour. Lerp drawing
                // also uses z and picks a blend mode per batch.
                if (TestFlags((uint)Flags.FLAG_TEXTURE_ONLY))
                {
                    Globals.RenderEngine().SetShader(Shader.SIMPLE_SHADER_POSF2_UVF2_NOCOLOUR);
                    Globals.RenderEngine().SetTransformMatrix(m_matrix);
                    m_data.m_frame.m_mesh.DoRender();
                }
                else if (!TestFlags((uint)Flags.FLAG_LERP)) // Flat draw
                {
                    Globals.RenderEngine().SetShader(Shader.SIMPLE_SHADER_POSF2_UVF2);
                    Globals.RenderEngine().SetConstant(ShaderConstant.CONSTANT_COLOUR, m_data.m_colour);
                    Globals.RenderEngine().SetTransformMatrix(m_matrix);
                    m_data.m_frame.m_mesh.DoRender();
                }
                else // Lerp Draw
                {
                    // The shader and its constants are re-sent only when consecutive batches
                    // switch between solid and alpha blending, which keeps state changes low.
                    Shader shaderEndOfBatch = Shader.SHADER_INVALID;

                    Mesh mesh = m_data.m_frame.m_mesh;
                    uint numBatches = mesh.GetNumBatches();
                    for (uint iii = 0; iii < numBatches; ++iii)
                    {
                        Shader shader = mesh.IsBlendSolid(iii) ? Shader.SIMPLE_SHADER_POSF2_UVF2_LERP_SOLID : Shader.SIMPLE_SHADER_POSF2_UVF2_LERP;
                        if (shader != shaderEndOfBatch)
                        {
                            shaderEndOfBatch = shader;
                            Globals.RenderEngine().SetShader(shader);
                            Globals.RenderEngine().SetLerp(m_data.m_colour, m_data.m_z);
                            Globals.RenderEngine().SetConstant(ShaderConstant.CONSTANT_COLOUR, m_data.m_colour);
                            Globals.RenderEngine().SetConstant(ShaderConstant.CONSTANT_LERP_Z, m_data.m_z);
                            Globals.RenderEngine().SetTransformMatrix(m_matrix);

                            if (mesh.IsBlendSolid(iii))
                                Globals.RenderEngine().SetBlend(Blend.BLEND_NONE);
                            else
                                Globals.RenderEngine().SetBlend(Blend.BLEND_ALPHA);
                        }

                        mesh.RenderBatch(iii);
                    }
                }
            }
			// PopScope runs even when PushScope returns false, so the profiler stack always stays
			// balanced.
			Profiler.PopScope();
		}
    }
}
