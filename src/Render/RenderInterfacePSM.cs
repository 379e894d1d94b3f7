/*
 * Drives a Sce.PlayStation.Core GraphicsContext for 2D drawing. It remembers the last texture,
 * shader, blend mode, vertex buffer, constant colours and transform matrix, so a repeated setting
 * skips the GPU call, and it counts hits and misses in Stats. Install must run first: it publishes
 * the static engine and the graphics context that the other calls use. Reset reads the screen size
 * once, dirties the caches and builds a camera matrix that maps the configured render size onto
 * the screen rotated by 90 degrees. RenderStart and RenderEnd bracket a frame, which ends with a
 * buffer swap. ClipRect holds rectangles in configured-size coordinates, which SetViewport and
 * SetClipRect scale to screen pixels.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Evteto;

namespace Render
{
    // Engine
    public class Engine
    {
        /// <summary>
        /// Bits in m_flags. FIRST_TIME makes the next Reset read the screen size, and RENDERING
        /// makes SetViewport(ClipRect) apply at once.
        /// </summary>
        private const uint FLAG_FIRST_TIME = (1U << 0);
        private const uint FLAG_RENDERING = (1U << 1);
        private const uint FLAGS = 0xFFFFFFFF;

        private const uint STATE_VERTEX = (1U << 0);
        private const uint STATE_COLOUR = (1U << 1);
        private const uint STATE_UV = (1U << 2);
        private const uint STATES = 0xFFFFFFFF;

        private static Engine s_engine;
        private Stats s_stats = new Stats();

        private uint m_threadId;
        private uint m_flags;
        private ClipRect m_viewport = new ClipRect();

        /// <summary>
        /// Last GPU state sent. Reset dirties these fields so that the next call of each kind goes
        /// through.
        /// </summary>
        private Evteto.PSMTexture m_lastTextureId;
        private uint m_lastTextureUnit;
        private uint m_lastAttr;
        private Blend m_lastBlend;
        private bool m_isScissor;
        private Shader m_lastShader;

        private VertexBuffer m_lastVertBuffer;
        private int m_lastVertOffset;
        private VertexFormat m_lastVertFormat;
        private int m_lastIndexOffset;
        private ShaderProgram m_currentShader;

        private uint m_lastConstantColour;
        private uint m_lastLerpColour;
        private float m_lastLerpFactor;

        private Evteto.Mat44 m_shaderCameraMatrix = Evteto.Mat44.Identity();
        private Evteto.Mat44 m_transformMatrix = Evteto.Mat44.Identity();
        private Evteto.Mat44 m_originalCameraMatrix = Evteto.Mat44.Identity();
        /// <summary>
        /// Last transform matrix sent to the shader, compared by CacheTransformMatrix.
        /// </summary>
        private Evteto.Mat44 m_cacheMatrix = Evteto.Mat44.Identity();

        /// <summary>
        /// Static and shared by every engine; BindVert compares against it.
        /// </summary>
        private static VertexBuffer s_boundVertBuffer = null;
        private static GraphicsContext graphics;
        private static ushort[] quadIndexBuffer;

        private int s_es2ScreenWidth;
        private int s_es2ScreenHeight;


        // Static
        public static Engine GetEngine() { return s_engine; }
        /// <summary>
        /// Reads through s_engine, so it is valid only after Install.
        /// </summary>
        public static Stats GetStats { get { return s_engine.s_stats; } }

        // Public
        public void TextureSetUse(int aUse) {}
        public void TextureSetScale(float aScale) {}

        // Protected
        protected void SetFirstTime() { m_flags = m_flags | FLAG_FIRST_TIME; }
        protected void ClearFirstTime() { m_flags = m_flags & ~FLAG_FIRST_TIME; }
        protected void SetIsRendering() { m_flags = m_flags | FLAG_RENDERING; }
        protected void ClearIsRendering() { m_flags = m_flags & ~FLAG_RENDERING; }

        protected bool IsFirstTime() { return (m_flags & FLAG_FIRST_TIME) != 0; }
        protected bool IsRendering() { return (m_flags & FLAG_RENDERING) != 0; }

        /// <summary>
        /// Builds six indices for each quad of four vertices, as triangles (b, b+3, b+1) and (b+3,
        /// b, b+2) with b = 4i; quad 1 gives 4, 7, 5, 7, 4, 6. The argument counts quads, so 2
        /// gives 12 indices over vertices 0 to 7. Indices are ushort, so 16384 quads reach 65535,
        /// the largest index that fits. Each call allocates a new array and replaces the static
        /// one.
        /// </summary>
        public static ushort[] QuadIndexBuffer(uint aNumVerts)
        {
            quadIndexBuffer = new ushort[aNumVerts * 6];
            for (uint i = 0; i < aNumVerts ; i++)
            {
                quadIndexBuffer[(i * 6) + 0] = (ushort)(i * 4);
                quadIndexBuffer[(i * 6) + 1] = (ushort)(3 + (i * 4));
                quadIndexBuffer[(i * 6) + 2] = (ushort)(1 + (i * 4));
                quadIndexBuffer[(i * 6) + 3] = (ushort)(3 + (i * 4));
                quadIndexBuffer[(i * 6) + 4] = (ushort)(i * 4);
                quadIndexBuffer[(i * 6) + 5] = (ushort)(2 + (i * 4));
            }
            return quadIndexBuffer;
        }

        // Constructors
        public Engine()
        {
            // The viewport starts as the whole configured render area; Set takes left, top, right,
            // bottom.
            m_flags = 0;
            SetFirstTime();
            m_viewport.Set(0, 0, StartConfig.s_render.m_width, StartConfig.s_render.m_height);
        }

        // RenderInterface's
        public void Install()
        {
            m_shaderCameraMatrix.SetIdentity();
            m_transformMatrix.SetIdentity();
            m_originalCameraMatrix.SetIdentity();
            m_cacheMatrix.SetIdentity();

            // Publishes this instance for GetEngine and GetStats. The graphics context set below
            // is static state that every instance method uses.
            s_engine = this;

            graphics = AppMain.s_graphics;
            // Depth compares with Greater and depth writes are off; Reset also disables the depth
            // test.
            graphics.SetDepthFunc(DepthFuncMode.Greater, false);

            Line2D.EngineCreation();
            Quad2D.EngineCreation();
            Font.EngineCreation();
            Sprite.EngineCreation();
            Shaders.Install();

            Profiler.Initialise(graphics);

            UiScreen.InitialiseBatching(graphics);
        }

        private void GL_ERROR(string err)
        {
        }

        public void Reset()
        {
            s_stats.Reset();
            // The screen size is read only on the first Reset; later calls keep it unless
            // SetScreenSize changes it.
            if (IsFirstTime())
            {
                ClearFirstTime();
                int width = graphics.Screen.Width;
                int height = graphics.Screen.Height;
                SetScreenSize(width, height);
            }
            graphics.Disable(EnableMode.Dither);
            graphics.Disable(EnableMode.Blend);
            graphics.Disable(EnableMode.CullFace);
            graphics.Disable(EnableMode.DepthTest);
            GL_ERROR("Reset");

            // Dirty the last rendering vars
            m_lastShader = Shader.SHADER_INVALID;
            // These values make the next set call of each kind reach the GPU. An offset of -1
            // matches no real offset, and a null texture or SHADER_INVALID differs from any real
            // one. BLEND_NONE matches the blend state disabled above.
            m_lastTextureId = null;
            m_lastTextureUnit = 0;
            m_lastVertBuffer = null;
            m_lastVertOffset = -1;
            m_lastIndexOffset = -1;
            m_lastBlend = Blend.BLEND_NONE;
            m_lastAttr = 0;
            m_currentShader = null;
            m_lastConstantColour = 0;
            m_lastLerpColour = 0;
            m_lastLerpFactor = 1.0f;
            m_cacheMatrix.SetIdentity();

            Engine.s_boundVertBuffer = null;

            // build our orientation matrix (make x range from 0 to width, y from 0 to height and rotate 90 degrees clockwise)
            Mat44 matrix = new Mat44();
            // The scale keeps its fraction, so the config size fills the screen: a 960-wide screen
            // over a 480-wide config gives 2, and 800 over 480 gives 1.667.
            matrix.SetScale((float)s_es2ScreenWidth / StartConfig.s_render.m_width, (float)s_es2ScreenHeight / StartConfig.s_render.m_height, 1.0f);

            Mat44 matrix_t0 = new Mat44();
            Mat44 matrix_r0 = new Mat44();
            Mat44 matrix_m0 = new Mat44();
            Mat44 matrix_t1 = new Mat44();

            // t0 moves the screen centre to the origin so the rotation turns about it, and t1
            // moves it back.
            matrix_t0.SetTranslate((float)s_es2ScreenWidth * -0.5f, (float)s_es2ScreenHeight * -0.5f, 0);
            matrix_r0.SetRotation(0.0f, 0.0f, Evteto.Utils.DegreesToRadians(-90.0f));
            // The rotation swaps the extents, so x is stretched by width/height and y by
            // height/width to fill the screen again; on 960x544 those factors are 1.765 and 0.567.
            matrix_m0.SetScale((float)s_es2ScreenWidth / (float)s_es2ScreenHeight, (float)s_es2ScreenHeight / (float)s_es2ScreenWidth, 1.0f);
            matrix_t1.SetTranslate((float)s_es2ScreenWidth * 0.5f, (float)s_es2ScreenHeight * 0.5f, 0);

            // The multiply order sets the order of the steps: scale, then centre, rotate,
            // aspect swap and uncentre.
            matrix = Mat44.Multiply(Mat44.Multiply(Mat44.Multiply(Mat44.Multiply(matrix, matrix_t0), matrix_r0), matrix_m0), matrix_t1);
            
            Mat44 matrix_2d;
            matrix_2d = new Mat44();

            // Maps pixels to clip space with y flipped: x 0 goes to -1 and x width to 1, y 0 to 1
            // and y height to -1. z is negated.
            matrix_2d.SetRow0(new Vector4((2.0f / (float)s_es2ScreenWidth), 0, 0, 0));
            matrix_2d.SetRow1(new Vector4(0, -(2.0f / (float)s_es2ScreenHeight), 0, 0));
            matrix_2d.SetRow2(new Vector4(0, 0, - 1.0f, 0));
            matrix_2d.SetRow3(new Vector4(-1.0f, 1.0f, 0, 1));

            matrix = Mat44.Multiply(matrix, matrix_2d);

            // Sent now to the shader that m_lastShader names; SetShader sends the stored matrix
            // again on every shader change.
            SetCameraMatrix(matrix);
            CacheTransformMatrix(Evteto.Mat44.Identity());

            Line2D.EngineReset();
            Quad2D.EngineReset();
            Font.EngineReset();
            Particles.Engine2D.EngineReset();
        }

        public void RenderStart()
        {
            // Start the rendering...
            SetIsRendering();
            // Applies any viewport that was stored while not rendering.
            SetViewport();
        }

        public void RenderEnd()
        {
            Profiler.FrameEnd();

            // Now push to buffer!
            Profiler.PushScope("SwapBuffers");
            // The swap is timed under its own profiler scope, after the frame has ended.
            graphics.SwapBuffers();
            Profiler.PopScope();

            // Finish
            ClearIsRendering();
            s_stats.ResetEnd();
        }

        public void Clear(uint aBufferConfig, uint aRgb, uint aDepth = 0)
        {
            // Channels scale from 0-255 to 0-1 (128 gives 0.502); alpha is always 1.
            graphics.SetClearColor((float)Utils.RGBA_R(aRgb) / 255.0f, (float)Utils.RGBA_G(aRgb) / 255.0f, (float)Utils.RGBA_B(aRgb) / 255.0f, 1.0f);
            graphics.Clear();
            GL_ERROR("Clear");

            // After every clear, the shader colour is reset to opaque white through the cache.
            SetConstant(ShaderConstant.CONSTANT_COLOUR, Utils.MAKE_RGBA(255, 255, 255, 255));
        }

        public void TextureDestroy(Texture aTexture)
        {
            aTexture.Dispose();
        }

        public void SetScreenSize(float aWidth, float aHeight)
        {
            // Truncates to whole pixels. Reset and the viewport and clip scaling read these
            // values.
            s_es2ScreenWidth = (int)aWidth;
            s_es2ScreenHeight = (int)aHeight;
        }

        public float GetScreenWidth() { return s_es2ScreenWidth; }
        public float GetScreenHeight() { return s_es2ScreenHeight; }

        public void GetViewport(ClipRect aDestViewport)
        {
            if (aDestViewport != null)
            {
                // Copies the four edges into the caller's rectangle; a null destination is
                // ignored.
                aDestViewport.Set(m_viewport.left(), m_viewport.top(), m_viewport.right(), m_viewport.bottom());
            }
        }

        public void SetViewport(ClipRect aSrcViewport)
        {
            // Keeps the caller's object itself, so later changes to it show up at the next
            // SetViewport() call.
            m_viewport = aSrcViewport;
            if (IsRendering())
            {
                SetViewport();
            }
        }

        public void SetViewport()
        {
            // Scales configured coordinates to pixels: with a 480x272 configuration on a 960x544
            // screen, a (0, 0, 480, 272) viewport becomes 0, 0, 960, 544.
            int x = (int)(m_viewport.left() * s_es2ScreenWidth / StartConfig.s_render.m_width);
            int y = (int)(m_viewport.top() * s_es2ScreenHeight / StartConfig.s_render.m_height);
            int w = (int)(m_viewport.width() * s_es2ScreenWidth / StartConfig.s_render.m_width);
            int h = (int)(m_viewport.height() * s_es2ScreenHeight / StartConfig.s_render.m_height);

            graphics.SetViewport(x, y, w, h);
            // The scissor gets the same rectangle, but only SetClipRect enables the scissor test.
            graphics.SetScissor(x, y, w, h); 
            GL_ERROR("SetViewport");
        }

        public void ClearClipRect()
        {
            if (m_isScissor)
            {
                // RenderAllText runs before the scissor state changes, so whatever it draws uses
                // the clip that is still in force.
                UiScreen.RenderAllText();
                graphics.Disable(EnableMode.ScissorTest);
            }
            m_isScissor = false;
        }

        public void SetClipRect(ClipRect aClipRect)
        {
            UiScreen.RenderAllText();

            // The screen is rotated, so config y runs along screen x (scaled by screen width over
            // config height) and config x runs along screen y (scaled by screen height over config
            // width). With a 272x480 configuration on 960x544 both scales are 2. A rect with left
            // 10, top 20, right 110, bottom 220 gives top 520, height 400, left 20, width 200, and
            // the scissor becomes (40, 20, 400, 200).
            int top = (int)((StartConfig.s_render.m_height - aClipRect.bottom()) * (float)s_es2ScreenWidth / StartConfig.s_render.m_height);
            int height = (int)((aClipRect.bottom() - aClipRect.top()) * (float)s_es2ScreenWidth / StartConfig.s_render.m_height);
            int left = (int)(aClipRect.left() * (float)s_es2ScreenHeight / StartConfig.s_render.m_width);
            int width = (int)((aClipRect.right() - aClipRect.left()) * (float)s_es2ScreenHeight / StartConfig.s_render.m_width);
            graphics.SetScissor(s_es2ScreenWidth-height-top, left, height, width);
            graphics.Enable(EnableMode.ScissorTest);
            m_isScissor = true;
        }

        public void SetTexture(int anIndex, Evteto.PSMTexture aTexture)
        {
            // Only unit 0 is cached. Other units are set on every call and are not counted in
            // stats.
            if (anIndex == 0)
            {
                if (aTexture != m_lastTextureId)
                {
                    graphics.SetTexture(0, aTexture);
                    m_lastTextureId = aTexture;

                    s_stats.AddSetTexture(true);
                }
                else
                {
                    s_stats.AddSetTexture(false);
                }
            }
            else
            {
                graphics.SetTexture(anIndex, aTexture);
            }
        }

        public void SetCameraMatrix(Evteto.Mat44 aMatrix)
        {
            m_shaderCameraMatrix = aMatrix;
            // Goes only to the current shader; SetShader sends the stored matrix again when the
            // shader changes.
            Shaders.SetCameraMatrix(m_lastShader, ref aMatrix);
        }

        public void GetCameraMatrix(ref Evteto.Mat44 aMatrix)
        {
            aMatrix = m_shaderCameraMatrix;
        }

        static uint s_validStaticId = 0;

        public void SetTransformMatrix(Evteto.Mat44 aMatrix)
        {
            m_transformMatrix = aMatrix;
            Shaders.SetTransformMatrix(m_lastShader, ref aMatrix);
            // The cache follows what the shader now holds, so the next CacheTransformMatrix with
            // any other value, identity included, is sent again.
            m_cacheMatrix = aMatrix;
        }

        public void CacheTransformMatrix(Evteto.Mat44 aMatrix)
        {
            // Equals decides whether the shader is updated, so setting the same matrix before
            // every draw costs one comparison.
            if (aMatrix.Equals(m_cacheMatrix) == false)
            {
                m_cacheMatrix = aMatrix;
                Shaders.SetTransformMatrix(m_lastShader, ref aMatrix);
            }
        }

        public void SetVertBuffer(VertexBuffer aVertBuffer, int aVertOffset)
        {
            // Nothing is bound, and the cache is left alone, until SetShader has found a program.
            // Reset clears m_currentShader, so calls between Reset and the first SetShader are
            // dropped.
            if (m_currentShader != null)
            {
                // Binding is skipped only when both buffer and offset match. The offset is cached
                // but not passed to SetVertexBuffer.
                if (aVertBuffer != m_lastVertBuffer || aVertOffset != m_lastVertOffset)
                {
                    m_lastVertBuffer = aVertBuffer;
                    m_lastVertOffset = aVertOffset;
                    // Also updates the static cache that BindVert checks.
                    Engine.s_boundVertBuffer = aVertBuffer;

                    Engine.graphics.SetVertexBuffer(0, aVertBuffer);
                }
            }
        }

        public void Render(PrimType aType, VertexBuffer aVertBuffer, int aNumPrims, int aVertOffset, int anIndexOffset)
        {
            // Tell it which buffer offset to use.
            SetVertBuffer(aVertBuffer, aVertOffset);

            DrawMode primType = DrawMode.Triangles;
            int count = 0;

            // A list needs 3 vertices per triangle, and a strip or fan needs n + 2, so a strip of
            // 4 triangles needs 6 vertices. Any other type leaves count at 0, so nothing is drawn.
            switch (aType)
            {
                case PrimType.PRIM_TRIANGLE_LIST:
                    primType = DrawMode.Triangles;
                    count = aNumPrims * 3;
                    break;
                case PrimType.PRIM_TRIANGLE_STRIP:
                    primType = DrawMode.TriangleStrip;
                    count = 3 + (aNumPrims -1);
                    break;
                case PrimType.PRIM_TRIANGLE_FAN:
                    primType = DrawMode.TriangleFan;
                    count = 3 + (aNumPrims - 1);
                    break;
            }

            Profiler.PushScope("DrawArrays");
            // aVertOffset is the first vertex drawn.
            graphics.DrawArrays(primType, aVertOffset, count);
            Profiler.PopScope();
            GL_ERROR("DrawElements");

            s_stats.AddDrawCall(aNumPrims, count);
        }

        /// <summary>
        /// Unlike the overload above, this one keys the buffer cache with offset 0 and also draws
        /// line lists, at 2 vertices per line.
        /// </summary>
        public void Render(PrimType aType, VertexBuffer aVertBuffer, int aNumPrims, int aVertOffset)
        {
            // Tell it which buffer offset to use.
            SetVertBuffer(aVertBuffer, 0);

            DrawMode primType = DrawMode.Triangles;
            int count = 0;

            switch (aType)
            {
                case PrimType.PRIM_TRIANGLE_LIST:
                    primType = DrawMode.Triangles;
                    count = aNumPrims * 3;
                    break;
                case PrimType.PRIM_TRIANGLE_STRIP:
                    primType = DrawMode.TriangleStrip;
                    count = 3 + (aNumPrims - 1);
                    break;
                case PrimType.PRIM_TRIANGLE_FAN:
                    primType = DrawMode.TriangleFan;
                    count = 3 + (aNumPrims - 1);
                    break;
                case PrimType.PRIM_LINE_LIST:
                    primType = DrawMode.Lines;
                    count = aNumPrims * 2;
                    break;

            }

            Profiler.PushScope("DrawArrays");
            // The first vertex is half of aVertOffset by integer division: 10 gives 5 and 7 gives
            // 3.
            graphics.DrawArrays(primType, aVertOffset / 2, count);
            Profiler.PopScope();
            GL_ERROR("DrawArrays");
            s_stats.AddDrawCall(aNumPrims, count);
        }

        public void VertBufferDestroy(ref VertexBuffer aVertBuffer)
        {
            aVertBuffer.Dispose();
        }

        public void SetShader(Shader aShader)
        {
            if (aShader != m_lastShader)
            {
                m_lastShader = aShader;
                // After a shader change, the next SetLerp with any factor but -1 goes through, and
                // so does the next SetConstant colour with any value other than this one.
                m_lastLerpFactor = -1.0f;
                m_lastConstantColour = 0xBBC1BBC2;
                // With the cache back at identity, a following CacheTransformMatrix sends any
                // matrix that differs from identity.
                m_cacheMatrix = Mat44.Identity(); // Screwed the cache now

                m_currentShader = Shaders.Find(m_lastShader);
                graphics.SetShaderProgram(m_currentShader);

                // The engine holds the camera matrix and pushes it to each new shader here.
                Shaders.SetCameraMatrix(m_lastShader, ref m_shaderCameraMatrix);
            }
        }
        
        public void SetConstant(ShaderConstant aConstant, uint aValue)
        {
            // Colour and lerp colour are cached separately; the lerp colour is sent with weight
            // 1.0.
            switch (aConstant)
            {
                case ShaderConstant.CONSTANT_COLOUR: 
                    if (aValue != m_lastConstantColour)
                    {
                        m_lastConstantColour = aValue;
                        Shaders.SetConstantColour(m_lastShader, aValue);
                    }
                    break;
                case ShaderConstant.CONSTANT_LERP_COLOUR:
                    if (aValue != m_lastLerpColour)
                    {
                        m_lastLerpColour = aValue;
                        Shaders.SetConstantLerpColour(m_lastShader, aValue, 1.0f);
                    }
                    break;
            }
        }
        
        public void SetConstant(ShaderConstant aConstant, float aValue) { }
        
        public void SetLerp(uint aColour, float aLerpFactor)
        {
            // A new factor sends both colours: the constant colour with weight 1 - f and the
            // stored lerp colour with weight f, so f 0.25 gives 0.75 and 0.25. If the factor is
            // unchanged, only a changed constant colour is sent.
            if (aLerpFactor != m_lastLerpFactor)
            {
                m_lastLerpFactor = aLerpFactor;
                m_lastConstantColour = aColour;
                Shaders.SetConstantColour(m_lastShader, aColour, 1.0f - aLerpFactor);
                Shaders.SetConstantLerpColour(m_lastShader, m_lastLerpColour, aLerpFactor);
            }
            else if (aColour != m_lastConstantColour)
            {
                m_lastConstantColour = aColour;
                Shaders.SetConstantColour(m_lastShader, aColour, 1.0f - aLerpFactor);
            }
        }

        public void InvalidateStaticBuffers()
        {
            s_validStaticId++;
        }

        public void SetBlend(Blend aBlend)
        {
            if (aBlend != m_lastBlend)
            {
                m_lastBlend = aBlend;
                switch (aBlend)
                {
                    case Blend.BLEND_NONE:
                        graphics.Disable(EnableMode.Blend);
                        GL_ERROR("BlendOff");
                        break;
                    // Alpha blending computes src*a + dst*(1 - a); the premultiplied mode uses the
                    // source as it is, src + dst*(1 - a).
                    case Blend.BLEND_ALPHA:
                        graphics.Enable(EnableMode.Blend);
                        graphics.SetBlendFunc(BlendFuncMode.Add, BlendFuncFactor.SrcAlpha, BlendFuncFactor.OneMinusSrcAlpha);
                        GL_ERROR("BlendOn");
                        break;
                    case Blend.BLEND_ALPHA_PREMULT:
                        graphics.Enable(EnableMode.Blend);
                        graphics.SetBlendFunc(BlendFuncMode.Add, BlendFuncFactor.One, BlendFuncFactor.OneMinusSrcAlpha);
                        GL_ERROR("BlendOn");
                        break;
                }
                // Stats count a change as a real call and a repeat as a skip.
                s_stats.AddSetBlend(true);
            }
            else
            {
                s_stats.AddSetBlend(false);
            }
        }

        public void SetThreadOwner(uint aThreadId)
        {
            m_threadId = aThreadId;
        }

        public int GetThreadOwner()
        {
            return (int)m_threadId;
        }

        public bool SaveScreenshot(string aFilename)
        {
            return false;
        }

        public void StartCapture(string aBasename)
        {
        }

        public void EndCapture()
        {
        }

        public bool IsCapturing()
        {
            return false;
        }

        public void TrackFrame()
        {
        }

        public void SetWireframe( WireframeMode aMode )
        {
        }

        // Buffers
        public void BindVert(VertexBuffer aBuffer)
        {
            // This cache is static and separate from m_lastVertBuffer; each bind updates both, so
            // they agree about which buffer is bound.
            if (aBuffer != Engine.s_boundVertBuffer)
            {
                // m_lastVertOffset keeps its value, and unlike SetVertBuffer this binds whether or
                // not a shader is set.
                Engine.s_boundVertBuffer = aBuffer;
                m_lastVertBuffer = aBuffer;

                Engine.graphics.SetVertexBuffer(0, aBuffer);

                GL_ERROR("glBindBuffer GL_ARRAY_BUFFER");
            }
        }

        public void BindIndex(int aBuffer)
        {
        }

    }

    public class ClipRect
    {
        public ClipRect() {}

        /// <summary>
        /// Arguments are corners. Width and height are right minus left and bottom minus top, so
        /// swapped corners give negative sizes.
        /// </summary>
        public ClipRect(float aTopLeftX, float aTopLeftY, float aBotRightX, float aBotRightY)
        {
            Set(aTopLeftX, aTopLeftY, aBotRightX, aBotRightY);
        }

        public void Reset()
        {
            // Resets to the full configured render area.
            m_left = 0;
            m_top = 0;
            m_right = StartConfig.s_render.m_width;
            m_bottom = StartConfig.s_render.m_height;
        }

        public void Set(Vector2 aTopLeft, Vector2 aBotRight)
        {
            Set(aTopLeft.X, aTopLeft.Y, aBotRight.X, aBotRight.Y);
        }

        public void Set(float aTopLeftX, float aTopLeftY, float aBotRightX, float aBotRightY)
        {
            m_left = aTopLeftX;
            m_top = aTopLeftY;
            m_right = aBotRightX;
            m_bottom = aBotRightY;
        }


        public float left() { return m_left; }
        public float top() { return m_top; }
        public float right() { return m_right; }
        public float bottom() { return m_bottom; }
        public float width() { return m_right - m_left; }
        public float height() { return m_bottom - m_top; }

        private float m_left;
        private float m_top;
        private float m_right;
        private float m_bottom;
    };
}
