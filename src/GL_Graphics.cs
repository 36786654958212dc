/*
 * Holds the renderer's OpenGL state in static fields and wraps the GL calls that change it.
 * GraphicsDeviceStart must run first: it reads texture limits, sets cull, depth and blend state,
 * uploads a shared unit quad, builds six shader programs and activates program 0. Every later
 * helper that reads shaderLocations needs a program selected by UseShader, since that table holds
 * only the current program's variable locations. Texture, blend, cull and vertex buffer setters
 * compare against cached values and skip GL calls when nothing changed. Draw calls read whatever
 * element buffer the Bind methods last bound.
 */
using System;
using System.Text;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

	public partial class GL_Graphics{
		//シェーダー変数名
		private const string AttrVertexPosition = "a_vertexPosition";
		/// <summary>
		/// These names are the keys UseShader stores in shaderLocations, so they must match the
		/// variable names in every shader program's source.
		/// </summary>
		private const string AttrVertexNormal = "a_vertexNormal";
		private const string AttrTextureCoord = "a_textureCoord";
		private const string UniTextureId = "u_textureID";
		private const string UniTextureBumpId = "u_textureBumpID";
		private const string UniTextureBufferId = "u_textureBufferID";
		private const string UniAlpha = "u_alpha";
		private const string UniLitePosition = "u_litePosition";
		private const string UniProjectionMatrix = "u_projectionMatrix";
		private const string UniModelViewMatrix = "u_modelViewMatrix";
		private const string UniModelMatrix = "u_modelMatrix";

		/// <summary>
		/// These six numbers, 0 to 5, are indexes into shaderPrograms, which has 20 slots, and are
		/// the values passed to CreateShader and UseShader.
		/// </summary>
		public const int ShaderFast = 0;//高速描画
		public const int ShaderRender = 1;//通常描画
		public const int ShaderBgField = 2;//背景フィールド
		public const int ShaderBgModel = 3;//背景モデル
		public const int ShaderWireFrame = 4;//ワイヤーフレーム
		public const int ShaderRenderFast = 5;//高速２D描画

		//ShaderProgram一覧
		public static ShaderProgramLoader[] shaderPrograms = new ShaderProgramLoader[20];

		//現在のブレンド方法
		private static int currentBlendKind = -1;
		//現在使用中のShaderID
		private static int currentShaderNo = -1;
		/// <summary>
		/// The slots are 0 for position, 1 for normal, 2 for the element buffer and 3 for texture
		/// coordinates. Every slot starts at 0, a name GenBuffers never returns, so the first bind
		/// in each slot always reaches GL.
		/// </summary>
		private static uint[] vboCache = new uint[4];//offScreen用VBOキャッシュ
		//カリング状態保存
		private static bool cullFrontFlag = false;

		/// <summary>
		/// Filled in GraphicsDeviceStart and shared by the outline, frame and screen binders, so
		/// every quad drawn through them uses the same vertex data.
		/// </summary>
		public static uint[] quadBuffers = new uint[3];//VBO
		public static uint quadUvBuffer;//テクスチャUV用VBO
		/// <summary>
		/// Kept between calls because SetModelMatrix rebuilds it only when its inputs change.
		/// </summary>
		private static Matrix4 billboardMatrix = new Matrix4();//BillBoard用モデルビュー行列
		private static Matrix4 modelViewMatrix = new Matrix4();//モデルビュー行列
		/// <summary>
		/// Scratch matrix that is overwritten before each multiply in SetViewMatrix and
		/// SetModelMatrix.
		/// </summary>
		private static Matrix4 rotateMatrix = new Matrix4();//回転掛け算用
		/// <summary>
		/// These start at zero and flipCache starts false, so a first SetModelMatrix call with
		/// all-zero vectors and flag false is treated as unchanged and uploads nothing.
		/// </summary>
		private static Vector3_lite positionCache = new Vector3_lite(0, 0, 0);//3D座標キャッシュ
		private static Vector3_lite scaleCache = new Vector3_lite(0, 0, 0);//拡大率キャッシュ
		private static Vector3_lite rotationCache = new Vector3_lite(0, 0, 0);//回転度キャッシュ
		private static bool flipCache = false;//反転キャッシュ
		/// <summary>
		/// Sent on each program switch by SendLitePosition and never changed in this class.
		/// </summary>
		private static Vector3_lite litePosition = new Vector3_lite(-80, 80, 80);//光源位置

		/// <summary>
		/// Written by CreateProjection. UseShader sends it only when the program changes, through
		/// SendProjectionMatrix.
		/// </summary>
		public static Matrix4 projectionMatrix;//射影行列

		/// <summary>
		/// Maps variable names to locations for the current program only. UseShader clears and
		/// refills it on each switch, and values are unboxed with (int) casts.
		/// </summary>
		private static System.Collections.Hashtable shaderLocations = new System.Collections.Hashtable();//シェーダー変数ロケーション管理
		private static int maxTextureSize = 0;
		private static int textureUnitCount = 0;
		/// <summary>
		/// Overwritten with the unit actually used each time SetBumpTexture binds or finds a bump
		/// texture.
		/// </summary>
		private static int bumpTextureUnit = -1;
		private static TextureUnit[] textureUnits;
		/// <summary>
		/// Ring of texture numbers per unit. -1 means the unit is empty. SetTexture and
		/// SetBumpTexture search it before loading a texture again.
		/// </summary>
		private static int[] boundTextures;
		/// <summary>
		/// Next unit to fill, wrapping to 0 at textureUnitCount, so the oldest binding is replaced
		/// first.
		/// </summary>
		private static int nextTextureUnit = 0;
		/// <summary>
		/// Last texture number sent. -1 forces the next SetTexture or SetBumpTexture to do its
		/// work.
		/// </summary>
		private static int currentTextureNo = -1;

		//グラフィック全体初期化
		public static void GraphicsDeviceStart(){
			// Any exception anywhere in setup lands in the catch, which logs and exits, so nothing
			// after the failing call runs.
			try{
				GL.GetInteger(GetPName.MaxTextureSize, out maxTextureSize);
				GL.GetInteger(GetPName.MaxTextureUnits, out textureUnitCount);
				// This table caps addressable units at 31. ActivateTextureUnit ignores indices at or
				// above textureUnitCount.
				textureUnits = new TextureUnit[] { TextureUnit.Texture0, TextureUnit.Texture1, TextureUnit.Texture2, TextureUnit.Texture3, TextureUnit.Texture4, TextureUnit.Texture5, TextureUnit.Texture6, TextureUnit.Texture7, TextureUnit.Texture8, TextureUnit.Texture9, TextureUnit.Texture10, TextureUnit.Texture11, TextureUnit.Texture12, TextureUnit.Texture13, TextureUnit.Texture14, TextureUnit.Texture15, TextureUnit.Texture16, TextureUnit.Texture17, TextureUnit.Texture18, TextureUnit.Texture19, TextureUnit.Texture20, TextureUnit.Texture21, TextureUnit.Texture22, TextureUnit.Texture23, TextureUnit.Texture24, TextureUnit.Texture25, TextureUnit.Texture26, TextureUnit.Texture27, TextureUnit.Texture28, TextureUnit.Texture29, TextureUnit.Texture30 };

				// Two units are held back from the ring when more than two exist. With 8 reported
				// units, the ring gets 6 and bumpTextureUnit starts at 5. With 2 or fewer, every
				// unit is used.
				if (textureUnitCount > 2){
					textureUnitCount = textureUnitCount - 2;
					bumpTextureUnit = textureUnitCount - 1;
				}
				// Sized after the reduction, so the ring never addresses the reserved units.
				boundTextures = new int[textureUnitCount];
				for (int i = 0; i < textureUnitCount; i++){
					boundTextures[i] = -1;
				}

				//線の描画サイズ
				GL.LineWidth(4.0f);

				//表面を作る辺の回り方
				GL.FrontFace(FrontFaceDirection.Ccw);
				// Culling back faces here matches the false starting value of cullFrontFlag, which
				// SetCullFront relies on to skip redundant calls.
				GL.Enable(EnableCap.CullFace);
				GL.CullFace(CullFaceMode.Back);

				//Depthバッファ有効化
				GL.Enable(EnableCap.DepthTest);

				//半透明
				GL.Enable(EnableCap.Blend);
				// Sets the starting blend to ordinary alpha blending and primes currentBlendKind,
				// so a later SetBlendKind(0) costs nothing.
				SetBlendKind(0);

				//四角形板ポリゴン
				float[] aVertexs = new float[] { -1, 1, 0, 1, 1, 0, -1, -1, 0, 1, -1, 0 };//画面再現ポリゴンの頂点座標
				// All four normals point along +Z, so lighting treats the quad as flat and facing
				// the viewer.
				float[] aNormals = new float[] { 0, 0, 1, 0, 0, 1, 0, 0, 1, 0, 0, 1 };//画面再現ポリゴンの頂点法線
				// Order 0,1,3,2 walks the corners top-left, top-right, bottom-right, bottom-left.
				// Five indices close the loop for DrawLineStrip, and the first four make a
				// two-triangle DrawFan.
				int[] indeces = new int[] { 0, 1, 3, 2, 0 };//ポリゴンのインデックス

				// quadBuffers[0] holds positions, [1] normals and [2] indices. The VBO binders
				// depend on that order.
				GL.GenBuffers(3, out quadBuffers[0]);
				GL.BindBuffer(BufferTarget.ArrayBuffer, quadBuffers[0]);
				// Byte sizes are 4 times the element count, because float and int are both 4
				// bytes. The 12 position floats become 48 bytes.
				GL.BufferData<float>(BufferTarget.ArrayBuffer, (IntPtr)(4 * aVertexs.Length), aVertexs, BufferUsageHint.StaticDraw);
				GL.BindBuffer(BufferTarget.ArrayBuffer, quadBuffers[1]);
				GL.BufferData<float>(BufferTarget.ArrayBuffer, (IntPtr)(4 * aNormals.Length), aNormals, BufferUsageHint.StaticDraw);
				GL.BindBuffer(BufferTarget.ElementArrayBuffer, quadBuffers[2]);
				GL.BufferData<int>(BufferTarget.ElementArrayBuffer, (IntPtr)(4 * indeces.Length), indeces, BufferUsageHint.StaticDraw);

				//投影用UV座標
				float[] textCoords = new float[] { 0, 1, 1, 1, 0, 0, 1, 0 };
				// Each vertex gets one UV pair in the same order as the positions: top-left (0,1),
				// top-right (1,1), bottom-left (0,0), bottom-right (1,0). Texture v=1 therefore
				// sits at the top of the quad.
				GL.GenBuffers(1, out quadUvBuffer);
				GL.BindBuffer(BufferTarget.ArrayBuffer, quadUvBuffer);
				GL.BufferData<float>(BufferTarget.ArrayBuffer, (IntPtr)(4 * textCoords.Length), textCoords, BufferUsageHint.StaticDraw);

				// Each call stores the loaded program at its index in shaderPrograms. UseShader
				// later reads it from there.
				CreateShader(ShaderFast, "sozai/sh/fast");
				CreateShader(ShaderRender, "sozai/sh/render");
				CreateShader(ShaderRenderFast, "sozai/sh/renderFast");
				CreateShader(ShaderBgField, "sozai/sh/bgField");
				CreateShader(ShaderBgModel, "sozai/sh/bgModel");
				CreateShader(ShaderWireFrame, "sozai/sh/wireFrame");
				// Shader 0 has to be active before anything is drawn, because shaderLocations is
				// empty until UseShader runs.
				UseShader(ShaderFast);

				//GL情報
				string result2 = "グラフィック初期化完了";
				result2 += "\n          Vendor:" + GL.GetString(StringName.Vendor);
				result2 += "\n          GPU:" + GL.GetString(StringName.Renderer);
				result2 += "\n          OpenGL Ver:" + GL.GetString(StringName.Version);
				result2 += "\n          最大テクスチャサイズ:" + maxTextureSize;
				result2 += "\n          テクスチャユニット数:" + textureUnitCount;
				DebugLogOut.Log(result2);
			}
			catch{
				// Setup is not retried. Any failure ends the program after logging.
				ErrorLogOut.ErrorLog("Error:002 グラフィック初期化エラー", "");
				ScreenInfo.Exit();
			}
		}

		//グラフィック全体後始末
		public static void GraphicDeviceDispose(){
			//Vertex Buffer Object削除
			GL.DeleteBuffer(quadUvBuffer);
			// Only the quad buffers created in GraphicsDeviceStart are freed here. Shader programs
			// are not released in this method.
			GL.DeleteBuffers(3, quadBuffers);
		}

		//シェーダー作成とUniform変数ロケーション取得
		public static void CreateShader(int no, string path){
			// The index must be below 20, the size of shaderPrograms. Calling again with the same
			// index replaces the earlier loader.
			shaderPrograms[no] = new ShaderProgramLoader(path);
			shaderPrograms[no].Initialize();
		}

		//シェーダープログラムUSE
		public static void UseShader(int no){
			// Switching is skipped when the program is already current, so location reloads and
			// uniform sends happen only on a real change.
			if (currentShaderNo != no){
				GL.UseProgram(shaderPrograms[no].ProgramObject);

				//変数登録
				shaderLocations.Clear();
				// Every name the loader reports is stored, so later lookups work only for
				// variables that exist in this program.
				foreach (string name in shaderPrograms[no].GetVarName()){
					shaderLocations[name] = shaderPrograms[no].GetVarID(name);
				}

				//頂点属性有効化
				GL.EnableVertexAttribArray((int)shaderLocations[AttrVertexPosition]);
				GL.EnableVertexAttribArray((int)shaderLocations[AttrVertexNormal]);
				GL.EnableVertexAttribArray((int)shaderLocations[AttrTextureCoord]);
				//Uniform変数転送
				SendProjectionMatrix();//射影行列
				SendLitePosition();//光源

				// This is recorded only after the uniforms are sent, so an exception earlier in
				// the block leaves the old number in place and the next call tries the switch
				// again.
				currentShaderNo = no;
				// Texture uniforms are per program, so the next SetTexture or SetBumpTexture must send
				// the unit again.
				currentTextureNo = -1;
			}
		}

		//テクスチャアクティベート(番号)
		public static void ActivateTextureUnit(int no){
			// Indexes at or above textureUnitCount are ignored, which leaves the previously active
			// unit selected.
			if (no < textureUnitCount){
				GL.ActiveTexture(textureUnits[no]);
			}
		}

		//テクスチャにShaderIDをセット
		public static void SetTexture(int no, TextureLoader[] iKind){
			//既に登録されているなら何もしない
			if (currentTextureNo != no){
				// k ends up as the unit holding texture no. flag tells whether it was already in
				// the ring.
				int i;
				bool flag = false;
				int k = 0;
				currentTextureNo = no;

				// Linear search of the ring. A hit reuses the unit without calling LoadImage
				// again.
				for (i = 0; i < textureUnitCount; i++){
					if (boundTextures[i] == no){
						k = i;
						flag = true;
						break;
					}
				}
				//テクスチャをバインド
				if (flag == false){
					// On a miss, the oldest unit is reused. Example: with 6 units and
					// nextTextureUnit at 5, the texture goes to unit 5, the counter wraps to 0,
					// and k becomes (0+6-1)%6 = 5.
					ActivateTextureUnit(nextTextureUnit);
					iKind[no].LoadImage();
					boundTextures[nextTextureUnit] = no;
					nextTextureUnit++;
					if (nextTextureUnit >= textureUnitCount){
						nextTextureUnit = 0;
					}
					// The unit just used, counted back across the wrap.
					k = (nextTextureUnit + textureUnitCount - 1) % textureUnitCount;
				}
				//GLSL1.20用
				GL.Uniform1((int)shaderLocations[UniTextureId], k);//テクスチャを転送
			}
		}
		//バンプテクスチャにShaderIDをセット
		public static void SetBumpTexture(int no, TextureLoader[] iKind){
			//既に登録されているなら何もしない
			if (currentTextureNo != no){
				// Works like SetTexture, except that the chosen unit goes to bumpTextureUnit and
				// is sent to the bump uniform. The two methods share the ring and
				// currentTextureNo.
				bool flag2 = false;
				currentTextureNo = no;

				// A hit sets bumpTextureUnit to the unit already holding this texture, so no image
				// is loaded.
				for (int i = 0; i < textureUnitCount; i++){
					if (boundTextures[i] == no){
						bumpTextureUnit = i;
						flag2 = true;
						break;
					}
				}
				//テクスチャをバインド
				if (flag2 == false){
					ActivateTextureUnit(nextTextureUnit);
					iKind[no].LoadImage();
					boundTextures[nextTextureUnit] = no;
					nextTextureUnit++;
					if (nextTextureUnit >= textureUnitCount){
						nextTextureUnit = 0;
					}
					bumpTextureUnit = (nextTextureUnit + textureUnitCount - 1) % textureUnitCount;
				}
				//GLSL1.20用
				GL.Uniform1((int)shaderLocations[UniTextureBumpId], bumpTextureUnit);//バンプテクスチャを転送
			}
		}
		//テクスチャキャッシュ初期化
		public static void ResetTextureCache(){
			// After this reset every texture counts as unbound, so the next SetTexture or
			// SetBumpTexture loads again starting at unit 0.
			for (int i = 0; i < textureUnitCount; i++){
				boundTextures[i] = -1;
			}
			nextTextureUnit = 0;
			currentTextureNo = -1;
		}

		//ブレンド方法セット
		public static void SetBlendKind(int kind){
			// Kinds 1 to 4 pick add, multiply, inverted add and screen. Any other value falls into
			// the else branch, which gives ordinary alpha blending.
			if (currentBlendKind != kind){
				if (kind == 1){
					GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.One);//加算
				}else if (kind == 2){
					GL.BlendFunc(BlendingFactorSrc.Zero, BlendingFactorDest.SrcColor);//乗算
				}else if (kind == 3){
					GL.BlendFunc(BlendingFactorSrc.OneMinusDstColor, BlendingFactorDest.One);//反転加算
				}else if (kind == 4){
					GL.BlendFunc(BlendingFactorSrc.OneMinusDstColor, BlendingFactorDest.OneMinusSrcColor);//スクリーン
				}else{//kind == 0
					// The else branch also covers unknown kinds such as 7. The 7 is still stored,
					// so a later SetBlendKind(0) reissues the same BlendFunc.
					GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);//透明
				}

				// Stored after the call, so a repeated kind costs only this comparison.
				currentBlendKind = kind;
			}
		}

		//VBOキャッシュ機能付きVBOセット
		public static void BindOutlineBuffers(){
			// Only position and index buffers are bound here. The normal and UV attributes keep
			// whatever buffers an earlier bind left them.
			if (vboCache[0] != quadBuffers[0]){
				vboCache[0] = quadBuffers[0];
				GL.BindBuffer(BufferTarget.ArrayBuffer, quadBuffers[0]);
				GL.VertexAttribPointer((int)shaderLocations[AttrVertexPosition], 3, VertexAttribPointerType.Float, false, 0, 0);
			}
			// Element buffer binding only changes which buffer the Draw methods read. No attribute
			// pointer is needed for it.
			if (vboCache[2] != quadBuffers[2]){
				vboCache[2] = quadBuffers[2];
				GL.BindBuffer(BufferTarget.ElementArrayBuffer, quadBuffers[2]);
			}
		}

		//VBOキャッシュ機能付きVBOセット(offScreen用)
		public static void BindModelBuffers(ref uint[] tmp_vbo){
			// tmp_vbo must hold at least four names, in the order position, normal, UV, index.
			// Slots [2] and [3] map to cache slots 3 and 2, matching the cache's slot meanings.
			if (vboCache[0] != tmp_vbo[0]){
				vboCache[0] = tmp_vbo[0];
				GL.BindBuffer(BufferTarget.ArrayBuffer, tmp_vbo[0]);
				GL.VertexAttribPointer((int)shaderLocations[AttrVertexPosition], 3, VertexAttribPointerType.Float, false, 0, 0);
			}
			if (vboCache[1] != tmp_vbo[1]){
				vboCache[1] = tmp_vbo[1];
				GL.BindBuffer(BufferTarget.ArrayBuffer, tmp_vbo[1]);
				GL.VertexAttribPointer((int)shaderLocations[AttrVertexNormal], 3, VertexAttribPointerType.Float, false, 0, 0);
			}
			// UV data is read as two floats per vertex, while position and normal use three.
			if (vboCache[3] != tmp_vbo[2]){
				vboCache[3] = tmp_vbo[2];
				GL.BindBuffer(BufferTarget.ArrayBuffer, tmp_vbo[2]);
				GL.VertexAttribPointer((int)shaderLocations[AttrTextureCoord], 2, VertexAttribPointerType.Float, false, 0, 0);
			}
			// This element buffer's indices set the count a later DrawTriangles or DrawFan call
			// may use.
			if (vboCache[2] != tmp_vbo[3]){
				vboCache[2] = tmp_vbo[3];
				GL.BindBuffer(BufferTarget.ElementArrayBuffer, tmp_vbo[3]);
			}
		}

		//VBOキャッシュ機能付きVBOセット(コンバートパネル用)
		public static void BindFrameBuffers(ref uint[] tmp_vbo){
			// The shared quad supplies position, normal and index data. Only texture coordinates
			// come from tmp_vbo[0], so a caller can swap UVs without rebuilding the quad.
			if (vboCache[0] != quadBuffers[0]){
				vboCache[0] = quadBuffers[0];
				GL.BindBuffer(BufferTarget.ArrayBuffer, quadBuffers[0]);
				GL.VertexAttribPointer((int)shaderLocations[AttrVertexPosition], 3, VertexAttribPointerType.Float, false, 0, 0);
			}
			if (vboCache[1] != quadBuffers[1]){
				vboCache[1] = quadBuffers[1];
				GL.BindBuffer(BufferTarget.ArrayBuffer, quadBuffers[1]);
				GL.VertexAttribPointer((int)shaderLocations[AttrVertexNormal], 3, VertexAttribPointerType.Float, false, 0, 0);
			}
			if (vboCache[2] != quadBuffers[2]){
				vboCache[2] = quadBuffers[2];
				GL.BindBuffer(BufferTarget.ElementArrayBuffer, quadBuffers[2]);
			}
			// Reading tmp_vbo[0] means the array needs at least one element.
			if (vboCache[3] != tmp_vbo[0]){
				vboCache[3] = tmp_vbo[0];
				GL.BindBuffer(BufferTarget.ArrayBuffer, tmp_vbo[0]);
				GL.VertexAttribPointer((int)shaderLocations[AttrTextureCoord], 2, VertexAttribPointerType.Float, false, 0, 0);
			}
		}

		//VBOキャッシュ機能付きVBOセット(ビルボード用)
		public static void BindScreenBuffers(){
			// Binds the full quad with the fixed UV buffer made at startup. This is the set used
			// for billboards drawn through SetModelMatrix.
			if (vboCache[0] != quadBuffers[0]){
				vboCache[0] = quadBuffers[0];
				GL.BindBuffer(BufferTarget.ArrayBuffer, quadBuffers[0]);
				GL.VertexAttribPointer((int)shaderLocations[AttrVertexPosition], 3, VertexAttribPointerType.Float, false, 0, 0);
			}
			if (vboCache[1] != quadBuffers[1]){
				vboCache[1] = quadBuffers[1];
				GL.BindBuffer(BufferTarget.ArrayBuffer, quadBuffers[1]);
				GL.VertexAttribPointer((int)shaderLocations[AttrVertexNormal], 3, VertexAttribPointerType.Float, false, 0, 0);
			}
			if (vboCache[2] != quadBuffers[2]){
				vboCache[2] = quadBuffers[2];
				GL.BindBuffer(BufferTarget.ElementArrayBuffer, quadBuffers[2]);
			}
			// Cache slot 3 may hold a UV buffer from BindFrameBuffers or BindModelBuffers, so
			// switching back here rebinds quadUvBuffer.
			if (vboCache[3] != quadUvBuffer){
				vboCache[3] = quadUvBuffer;
				GL.BindBuffer(BufferTarget.ArrayBuffer, quadUvBuffer);
				GL.VertexAttribPointer((int)shaderLocations[AttrTextureCoord], 2, VertexAttribPointerType.Float, false, 0, 0);
			}
		}

		//深度テストするかセット
		public static void SetDepthTest(bool flag){
			// No caching here, so every call reaches GL even when the state is unchanged.
			if (flag){
				GL.Enable(EnableCap.DepthTest);
			} else{
				GL.Disable(EnableCap.DepthTest);
			}
		}

		//深度バッファを更新するかセット
		public static void SetDepthMask(bool flag){
			// Passing false keeps depth testing active but stops writes, as long as the depth test
			// is enabled.
			GL.DepthMask(flag);
		}

		//カリングを有効にするかセット
		public static void SetCullFront(bool flag){
			// Both branches keep culling enabled and only swap which face is removed. The cached
			// flag skips repeated calls with the same value.
			if (cullFrontFlag != flag){
				cullFrontFlag = flag;
				if (flag){
					GL.Enable(EnableCap.CullFace);
					GL.CullFace(CullFaceMode.Front);
				} else{
					GL.Enable(EnableCap.CullFace);
					GL.CullFace(CullFaceMode.Back);
				}
			}
		}

		//モデル用モデルビュー行列を生成
		public static void SetViewMatrix(Vector3_lite t, Vector3_lite r){
			//表示座標
			modelViewMatrix.Row0.X = 1;
			modelViewMatrix.Row0.Y = 0;
			modelViewMatrix.Row0.Z = 0;
			modelViewMatrix.Row0.W = 0;
			modelViewMatrix.Row1.X = 0;
			modelViewMatrix.Row1.Y = 1;
			modelViewMatrix.Row1.Z = 0;
			modelViewMatrix.Row1.W = 0;
			modelViewMatrix.Row2.X = 0;
			modelViewMatrix.Row2.Y = 0;
			modelViewMatrix.Row2.Z = 1;
			modelViewMatrix.Row2.W = 0;
			// Translation goes into Row3 before the rotations are multiplied in. Each multiply
			// then rotates Row3 too, so the final offset is t rotated by the Y, X and Z angles.
			modelViewMatrix.Row3.X = t.x;
			modelViewMatrix.Row3.Y = t.y;
			modelViewMatrix.Row3.Z = t.z;
			modelViewMatrix.Row3.W = 1;

			//回転処理
			float kaku;
			float rcos;
			float rsin;
			// Angles are in degrees: 2π/(360/r.y) equals r.y·π/180, so 90 gives 1.5708 radians.
			// Only values above zero apply a rotation, so zero or negative angles skip the
			// multiply.
			if (r.y > 0){
				kaku = 6.2831855f / (360.0f / r.y);
				rcos = (float)Math.Cos(kaku);
				rsin = (float)Math.Sin(kaku);
				rotateMatrix.Row0.X = rcos;
				rotateMatrix.Row0.Y = 0;
				rotateMatrix.Row0.Z = -rsin;
				rotateMatrix.Row0.W = 0;
				rotateMatrix.Row1.X = 0;
				rotateMatrix.Row1.Y = 1;
				rotateMatrix.Row1.Z = 0;
				rotateMatrix.Row1.W = 0;
				rotateMatrix.Row2.X = rsin;
				rotateMatrix.Row2.Y = 0;
				rotateMatrix.Row2.Z = rcos;
				rotateMatrix.Row2.W = 0;
				rotateMatrix.Row3.X = 0;
				rotateMatrix.Row3.Y = 0;
				rotateMatrix.Row3.Z = 0;
				rotateMatrix.Row3.W = 1;
				// The multiply order is Y, then X, then Z. Changing it changes the resulting
				// orientation.
				modelViewMatrix = modelViewMatrix * rotateMatrix;
			}
			// X rotation uses the same degree-to-radian conversion and positive-only test as the Y
			// step.
			if (r.x > 0){
				kaku = 6.2831855f / (360.0f / r.x);
				rcos = (float)Math.Cos(kaku);
				rsin = (float)Math.Sin(kaku);
				rotateMatrix.Row0.X = 1;
				rotateMatrix.Row0.Y = 0;
				rotateMatrix.Row0.Z = 0;
				rotateMatrix.Row0.W = 0;
				rotateMatrix.Row1.X = 0;
				rotateMatrix.Row1.Y = rcos;
				rotateMatrix.Row1.Z = rsin;
				rotateMatrix.Row1.W = 0;
				rotateMatrix.Row2.X = 0;
				rotateMatrix.Row2.Y = -rsin;
				rotateMatrix.Row2.Z = rcos;
				rotateMatrix.Row2.W = 0;
				rotateMatrix.Row3.X = 0;
				rotateMatrix.Row3.Y = 0;
				rotateMatrix.Row3.Z = 0;
				rotateMatrix.Row3.W = 1;
				modelViewMatrix = modelViewMatrix * rotateMatrix;
			}
			// Z rotation is multiplied last, after the Y and X rotations.
			if (r.z > 0){
				kaku = 6.2831855f / (360.0f / r.z);
				rcos = (float)Math.Cos(kaku);
				rsin = (float)Math.Sin(kaku);
				rotateMatrix.Row0.X = rcos;
				rotateMatrix.Row0.Y = rsin;
				rotateMatrix.Row0.Z = 0;
				rotateMatrix.Row0.W = 0;
				rotateMatrix.Row1.X = -rsin;
				rotateMatrix.Row1.Y = rcos;
				rotateMatrix.Row1.Z = 0;
				rotateMatrix.Row1.W = 0;
				rotateMatrix.Row2.X = 0;
				rotateMatrix.Row2.Y = 0;
				rotateMatrix.Row2.Z = 1;
				rotateMatrix.Row2.W = 0;
				rotateMatrix.Row3.X = 0;
				rotateMatrix.Row3.Y = 0;
				rotateMatrix.Row3.Z = 0;
				rotateMatrix.Row3.W = 1;
				modelViewMatrix = modelViewMatrix * rotateMatrix;
			}

			// The matrix is sent to the current program only. After a UseShader switch, the new
			// program has no model-view value from here until this is called again.
			GL.UniformMatrix4((int)shaderLocations[UniModelViewMatrix], false, ref modelViewMatrix);
		}

		//モデル用透明度を生成
		public static void SetAlpha(ref float alpha){
			// Sends one float to the current program's alpha uniform. A program without that
			// variable makes the unboxing cast throw.
			GL.Uniform1((int)shaderLocations[UniAlpha], 1, ref alpha);
		}

		//Shader用光源位置UNIFORM変数セット
		public static void SendLitePosition(){
			// The null check lets programs that lack the light uniform skip it, unlike the other
			// uniform setters, which require their variable.
			if (shaderLocations[UniLitePosition] != null){ GL.Uniform3((int)shaderLocations[UniLitePosition], 1, litePosition.v3_f); }//世界基準の光源セット
		}

		public static void SetBumpMode(bool flag){
		}

		public static void nr(bool flag){
		}

		public static void ns(bool flag){
		}

		public static void _(bool flag){
		}

		//bool値をshort値に変換
		private static short BoolToShort(ref bool tmp){
			if (tmp == true){
				return 1;
			}else{
				return 0;
			}
		}

		//描画サイズ変更
		public static void ViewPort_setting(int x, int y, int width, int height){
			GL.Viewport(x, y, width, height);
		}

		//画面クリア
		public static void ClearScreen(){
			GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
		}

		//四角ポリゴン描画
		public static void DrawTriangles(int indicesNum){
			// The indices are read as unsigned ints from offset 0 of the element buffer most
			// recently bound by a Bind method. A count larger than that buffer holds reads past
			// it, so the shared quad allows at most 5.
			GL.DrawElements(BeginMode.Triangles, indicesNum, DrawElementsType.UnsignedInt, 0);
		}

		//四角ポリゴン描画
		public static void DrawFan(int indicesNum){
			// For the shared quad, a count of 4 covers it with two triangles, (0,1,3) and (0,3,2).
			GL.DrawElements(BeginMode.TriangleFan, indicesNum, DrawElementsType.UnsignedInt, 0);
		}
		public static void DrawLineStrip(int indicesNum){
			// For the shared quad, a count of 5 traces the outline and returns to the first
			// corner.
			GL.DrawElements(BeginMode.LineStrip, indicesNum, DrawElementsType.UnsignedInt, 0);
		}

		//射影行列生成
		public static void CreateProjection(float fov, float asp, float zNear, float zFar){
			// fov is in degrees, and fov·π/360 is half of it in radians. With fov 90 and zNear 1,
			// tnn = tan(π/4) = 1.
			float tnn = (float)(zNear * Math.Tan(fov * Math.PI / 360.0));
			float tnnAsp = tnn * asp;

			// Laid out row by row for the Matrix4 constructor. With asp 1, fov 90, zNear 1 and
			// zFar 100, the scale terms are 1 and 1, Row2.Z = -101/99 ≈ -1.0202, Row2.W = -1 and
			// Row3.Z = -200/99 ≈ -2.0202.
			float[] tmpProMat = new float[]{
			zNear * 2 / (tnnAsp + tnnAsp), 0, 0, 0,
			0, zNear * 2 / (tnn + tnn), 0, 0,
			(tnnAsp - tnnAsp) / (tnnAsp + tnnAsp), (tnn - tnn) / (tnn + tnn), -(zFar + zNear) / (zFar - zNear), -1,
			0, 0, -(zFar * zNear * 2) / (zFar - zNear), 0
			};
			// Only the static field changes here. The GPU gets the new matrix on the next real
			// program switch through UseShader.
			projectionMatrix = new Matrix4(tmpProMat[0], tmpProMat[1], tmpProMat[2], tmpProMat[3], tmpProMat[4], tmpProMat[5], tmpProMat[6], tmpProMat[7], tmpProMat[8], tmpProMat[9], tmpProMat[10], tmpProMat[11], tmpProMat[12], tmpProMat[13], tmpProMat[14], tmpProMat[15]);
		}

		//BillBoard用ModelView行列生成(頂点座標, 拡大縮小, 回転, 裏返しフラグ)
		public static void SetModelMatrix(Vector3_lite t, Vector3_lite r, Vector3_lite s, bool flag){

			// The cache compares t against positionCache, r against scaleCache, s against
			// rotationCache and flag against flipCache. When nothing changed, no uniform is sent,
			// so the shader keeps the matrix from the last call, and SetCullFront(flag) is skipped
			// as well.
			if (positionCache.x != t.x || positionCache.y != t.y || positionCache.z != t.z || scaleCache.x != r.x || scaleCache.y != r.y || scaleCache.z != r.z || rotationCache.x != s.x || rotationCache.y != s.y || rotationCache.z != s.z || flipCache != flag){

				//変数キャッシュ
				positionCache.x = t.x; positionCache.y = t.y; positionCache.z = t.z;
				// Caches are updated before the matrix is built, so the next call with identical
				// arguments is skipped entirely.
				scaleCache.x = r.x; scaleCache.y = r.y; scaleCache.z = r.z;
				rotationCache.x = s.x; rotationCache.y = s.y; rotationCache.z = s.z;
				flipCache = flag;

				// A flipped billboard is rotated 180 degrees around Y below, which points the
				// quad's front the other way. Culling front faces keeps the matching side visible.
				SetCullFront(flag);

				// r acts as the scale here. It sits on the diagonal, so it is applied before every
				// rotation in the product that follows.
				billboardMatrix.Row0.X = r.x;
				billboardMatrix.Row0.Y = 0;
				billboardMatrix.Row0.Z = 0;
				billboardMatrix.Row0.W = 0;
				billboardMatrix.Row1.X = 0;
				billboardMatrix.Row1.Y = r.y;
				billboardMatrix.Row1.Z = 0;
				billboardMatrix.Row1.W = 0;
				billboardMatrix.Row2.X = 0;
				billboardMatrix.Row2.Y = 0;
				billboardMatrix.Row2.Z = r.z;
				billboardMatrix.Row2.W = 0;
				billboardMatrix.Row3.X = 0;
				billboardMatrix.Row3.Y = 0;
				billboardMatrix.Row3.Z = 0;
				billboardMatrix.Row3.W = 1;

				float kaku;
				float rcos;
				float rsin;
				// s holds the rotation angles in degrees, converted as in SetViewMatrix. Y comes
				// first, then X, then the flip, then Z.
				if (s.y > 0){
					kaku = 6.2831855f / (360.0f / s.y);
					rcos = (float)Math.Cos(kaku);
					rsin = (float)Math.Sin(kaku);
					rotateMatrix.Row0.X = rcos;
					rotateMatrix.Row0.Y = 0;
					rotateMatrix.Row0.Z = -rsin;
					rotateMatrix.Row0.W = 0;
					rotateMatrix.Row1.X = 0;
					rotateMatrix.Row1.Y = 1;
					rotateMatrix.Row1.Z = 0;
					rotateMatrix.Row1.W = 0;
					rotateMatrix.Row2.X = rsin;
					rotateMatrix.Row2.Y = 0;
					rotateMatrix.Row2.Z = rcos;
					rotateMatrix.Row2.W = 0;
					rotateMatrix.Row3.X = 0;
					rotateMatrix.Row3.Y = 0;
					rotateMatrix.Row3.Z = 0;
					rotateMatrix.Row3.W = 1;
					// Unlike SetViewMatrix, translation is not yet in the matrix, so rotations
					// here do not move the position.
					billboardMatrix = billboardMatrix * rotateMatrix;
				}
				if (s.x > 0){
					kaku = 6.2831855f / (360.0f / s.x);
					rcos = (float)Math.Cos(kaku);
					rsin = (float)Math.Sin(kaku);
					rotateMatrix.Row0.X = 1;
					rotateMatrix.Row0.Y = 0;
					rotateMatrix.Row0.Z = 0;
					rotateMatrix.Row0.W = 0;
					rotateMatrix.Row1.X = 0;
					rotateMatrix.Row1.Y = rcos;
					rotateMatrix.Row1.Z = rsin;
					rotateMatrix.Row1.W = 0;
					rotateMatrix.Row2.X = 0;
					rotateMatrix.Row2.Y = -rsin;
					rotateMatrix.Row2.Z = rcos;
					rotateMatrix.Row2.W = 0;
					rotateMatrix.Row3.X = 0;
					rotateMatrix.Row3.Y = 0;
					rotateMatrix.Row3.Z = 0;
					rotateMatrix.Row3.W = 1;
					billboardMatrix = billboardMatrix * rotateMatrix;
				}

				//水平方向回転
				if (flag){
					// A rotation by π gives cos = -1 and a sine near 0 in float, so this step
					// mostly negates X and Z.
					kaku = (float)Math.PI;
					rcos = (float)Math.Cos(kaku);
					rsin = (float)Math.Sin(kaku);
					rotateMatrix.Row0.X = rcos;
					rotateMatrix.Row0.Y = 0;
					rotateMatrix.Row0.Z = -rsin;
					rotateMatrix.Row0.W = 0;
					rotateMatrix.Row1.X = 0;
					rotateMatrix.Row1.Y = 1;
					rotateMatrix.Row1.Z = 0;
					rotateMatrix.Row1.W = 0;
					rotateMatrix.Row2.X = rsin;
					rotateMatrix.Row2.Y = 0;
					rotateMatrix.Row2.Z = rcos;
					rotateMatrix.Row2.W = 0;
					rotateMatrix.Row3.X = 0;
					rotateMatrix.Row3.Y = 0;
					rotateMatrix.Row3.Z = 0;
					rotateMatrix.Row3.W = 1;
					billboardMatrix = billboardMatrix * rotateMatrix;
				}

				// Z rotation comes after the flip, so a flipped billboard still rotates in its own
				// plane by s.z.
				if (s.z > 0){
					kaku = 6.2831855f / (360.0f / s.z);
					rcos = (float)Math.Cos(kaku);
					rsin = (float)Math.Sin(kaku);
					rotateMatrix.Row0.X = rcos;
					rotateMatrix.Row0.Y = rsin;
					rotateMatrix.Row0.Z = 0;
					rotateMatrix.Row0.W = 0;
					rotateMatrix.Row1.X = -rsin;
					rotateMatrix.Row1.Y = rcos;
					rotateMatrix.Row1.Z = 0;
					rotateMatrix.Row1.W = 0;
					rotateMatrix.Row2.X = 0;
					rotateMatrix.Row2.Y = 0;
					rotateMatrix.Row2.Z = 1;
					rotateMatrix.Row2.W = 0;
					rotateMatrix.Row3.X = 0;
					rotateMatrix.Row3.Y = 0;
					rotateMatrix.Row3.Z = 0;
					rotateMatrix.Row3.W = 1;
					billboardMatrix = billboardMatrix * rotateMatrix;
				}

				//座標加算
				billboardMatrix.Row3.X += t.x;
				billboardMatrix.Row3.Y += t.y;
				billboardMatrix.Row3.Z += t.z;

				// The upload happens only inside the change check. Repeated identical calls leave
				// the shader with the matrix from the last change, even after a program switch.
				GL.UniformMatrix4((int)shaderLocations[UniModelMatrix], false, ref billboardMatrix);
			}
		}
	}
