/*
 * Static helpers that set OpenGL state: they upload the projection uniform and turn side, layer
 * and draw-kind codes into culling, depth and clear-colour calls.
 */
using OpenTK.Graphics.OpenGL;

	public partial class GL_Graphics{
		//射影行列をShaderへ転送
		public static void SendProjectionMatrix(){
			GL.UniformMatrix4((int)shaderLocations[UniProjectionMatrix], false, ref projectionMatrix);
		}

		//描画状態セット(false:スプライト用 カリングなし・深度書き込みなし)
		public static void RenderStateSet(bool flag){
			if (flag){
				GL.Enable(EnableCap.CullFace);
			} else{
				GL.Disable(EnableCap.CullFace);
			}
			// Depth writes follow the same flag, so a sprite pass (false) leaves the depth buffer
			// unchanged.
			GL.DepthMask(flag);
		}

		//カリング面セット(0:裏面 2:表面)
		public static void glitSide(int side){
			SetCullFront(side == 2);
		}

		//レイヤーセット(0:最前面 深度テストなし)
		public static void glitLayer(int layer){
			SetDepthTest(layer != 0);
		}

		//画面クリア色セット
		public static void gl_clearColor(float color){
			GL.ClearColor(color, color, color, 0.0f);
		}
	}
