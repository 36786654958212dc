/*
 * Loads models, materials and textures on a thread-pool worker, keeps them in static arrays looked
 * up by name, and draws them through GL_Graphics. GraphicsLoad drops textures that are no longer
 * named and queues GraFlag.GraphicsLoading, which rebuilds the arrays and name maps and then calls
 * the supplied callback. GraphicsSceneLoad must then run on the drawing thread to upload vertex
 * and material buffers before anything is drawn. The draw helpers share one scratch Obj, objt. A
 * render texture and an image texture sit in the last two slots of texs_g.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections;
using OpenTK.Graphics.OpenGL;
using OpenTK;

public class GraphicsSet
{
	/// <summary>
	/// Loaded textures, followed by the render and image buffers; slot numbers come from
	/// texLoader_g and texBufferMap_g.
	/// </summary>
	private static TextureLoader[] texs_g;
	private static TextureLoader[] texs2_g;
	private static TextureLoader texture_c;
	private static TextureLoader image_c;

	private static MqoData[] mqofigs_g;
	private static MqoMaterialData[] mqomtrs_g;
	
	/// <summary>
	/// texLoader_g maps texture names to texs_g slots, texBufferMap_g maps renderBuffer and
	/// imageBuffer to their slots, and mqoLoader_g maps each model or material name to its index in
	/// its own array. GraphicsLoad replaces all three with empty tables, and the worker refills
	/// them.
	/// </summary>
	private static System.Collections.Hashtable texLoader_g;
	private static System.Collections.Hashtable texBufferMap_g;
	private static System.Collections.Hashtable mqoLoader_g;

	private static Vector3_lite m_camera_up = new Vector3_lite(0.0f,0.0f,0.0f);
	private static Vector3_lite m_camera_pos = new Vector3_lite(0.0f,0.0f,0.0f);

	private static Vector3_lite m_tex_pos = new Vector3_lite(44.22f,44.22f,1.0f);
	/// <summary>
	/// Scratch object reused by the float-argument draw helpers; any field a helper does not set
	/// carries over from the previous call.
	/// </summary>
	private static Obj objt = new Obj(0,0,0);
	private static Camera cam_base = new Camera();
	private static bool loading_end_b = false;

	/// <summary>
	/// A name that was never loaded unboxes null and throws NullReferenceException. Models and
	/// materials share this map, and materials are written after models, so a material with a
	/// model's name takes over that entry.
	/// </summary>
	public static int GetGraphicsIndex(string name_str)
	{
		return (int)mqoLoader_g[name_str];
	}

	public static Object GetCode(string name_g)
	{
		return mqoLoader_g[name_g];
	}

	public static MqoMaterialData GetGraphicsData(string name_g)
	{
		return mqomtrs_g[(int)mqoLoader_g[name_g]];
	}

	public static MqoData PushMqoData(string name_g)
	{
		return mqofigs_g[(int)mqoLoader_g[name_g]];
	}

	// カメラ
	public static Camera CameraGet(){return cam_base;}
	public static Camera getInstance(){return CameraGet();}
	/// <summary>
	/// Compares absolute coordinates, so a point at x -10 and a camera at x 10 count as 0 apart. A
	/// point passes when it lies within 80 in x and 60 in y.
	/// </summary>
	public static bool CullCheck(Vector3_lite cullCheck)
	{
		if(Math.Abs(Math.Abs(cullCheck.x)-Math.Abs(cam_base.camera_position.x)) < 80 && Math.Abs(Math.Abs(cullCheck.y)-Math.Abs(cam_base.camera_position.y)) < 60)
			return true;
		return false;
	}

	public static void GraphicsLoadStart()
	{
		GL_Graphics.GraphicsDeviceStart();
		GL_Graphics.CreateProjection(45.0f, ScreenInfo.nowProjectionSacle, 1.0f, 1000.0f);
		// These two textures become renderBuffer and imageBuffer at the end of texs_g after each
		// load.
		texture_c = new TextureLoader("buffer",1);
		image_c = new TextureLoader("buffer",1);
	}

	// デバイス開放
	public static void GraphicsRelease()
	{
		// Frees models, then materials, then textures, then the device. Any exception logs an
		// error and ends the game through ScreenInfo.ErrorSystemExit.
		try
		{
			if(mqofigs_g!=null)
				for(int i=0;i<mqofigs_g.Length;i++)
				{
					GraphicsBuffer.DisposePolygon(mqofigs_g[i]);
					mqofigs_g[i] = null;
				}
			if(mqomtrs_g!=null)
				for(int i=0;i<mqomtrs_g.Length;i++)
				{
					GraphicsBuffer.DisposeMaterial(mqomtrs_g[i]);
					mqomtrs_g[i] = null;
				}
			DebugLogOut.Log("モデルデータの開放");
			if(texs_g!=null)
			{
				for(int i=0;i<texs_g.Length;i++)
				{
					texs_g[i].Dispose();
					texs_g[i] = null;
				}
			}
			DebugLogOut.Log("テクスチャ画像の開放");
			GL_Graphics.GraphicDeviceDispose();
			DebugLogOut.Log("OpenGLの開放");
		}
		catch
		{
			ErrorLogOut.AddErrorLog("Error:020 グラフィックエラー","L:3");
			ScreenInfo.ErrorSystemExit();
		}
	}

	public static void GraphicsLoad(string[] mqom_ary,string[] mqo_ary,string[] tex_ary,RegistFunc func_ev=null)
	{
		System.Collections.Hashtable tex_key_hash = new System.Collections.Hashtable();
		bool tex_hit_b;
		GraFlag flags_obj = new GraFlag();
		flags_obj.mqo_ext_str_ary = mqo_ary;
		flags_obj.mqom_ext_str_ary = mqom_ary;
		flags_obj.tex_ext_str_ary = tex_ary;
		flags_obj.func_ev = func_ev;
		flags_obj.tex_hash = new System.Collections.Hashtable();
		
		System.Threading.WaitCallback LoadGraphics_delegate=new System.Threading.WaitCallback(flags_obj.GraphicsLoading);
		
		texLoader_g = new System.Collections.Hashtable();
		mqoLoader_g = new System.Collections.Hashtable();
		texBufferMap_g = new System.Collections.Hashtable();
		loading_end_b = false;
		
		try
		{
		
			// Collects every texture name still used by the current models and materials, plus the
			// requested textures, so the scan below keeps only those.
			if(mqofigs_g != null)
			{
				for(flags_obj.i=0 ; flags_obj.i < mqofigs_g.Length ; flags_obj.i++)
				{
					for(flags_obj.j=0 ; flags_obj.j < mqofigs_g[flags_obj.i].tex_name_str.Length ; flags_obj.j++)
					{
						if(mqofigs_g[flags_obj.i].tex_name_str[flags_obj.j] != null)
							tex_key_hash[mqofigs_g[flags_obj.i].tex_name_str[flags_obj.j]] = true;
					}
				}
			}
			if(mqomtrs_g != null)
			{
				for(flags_obj.i=0 ; flags_obj.i < mqomtrs_g.Length ; flags_obj.i++)
				{
					for(flags_obj.j=0 ; flags_obj.j < mqomtrs_g[flags_obj.i].tex_name_str.Length ; flags_obj.j++)
					{
						if(mqomtrs_g[flags_obj.i].tex_name_str[flags_obj.j] != null)
							tex_key_hash[mqomtrs_g[flags_obj.i].tex_name_str[flags_obj.j]] = true;
					}
				}
			}
			if(texs_g != null)
			{
				if(flags_obj.tex_ext_str_ary!=null)
					for(flags_obj.i=0 ; flags_obj.i < flags_obj.tex_ext_str_ary.Length ; flags_obj.i++)
						tex_key_hash[flags_obj.tex_ext_str_ary[flags_obj.i]] = true;
				// A texture whose fileName is not among the collected names is disposed (when it
				// has a textureName) and its slot is nulled; the worker later skips null slots.
				for(flags_obj.i=0 ; flags_obj.i < texs_g.Length ; flags_obj.i++)
				{
					if(texs_g[flags_obj.i] != null)
					{
						tex_hit_b = true;
						foreach(string i2_keys in tex_key_hash.Keys)
						{
							if(i2_keys == texs_g[flags_obj.i].fileName)
							{
								tex_hit_b = false;
							}
						}
						if(tex_hit_b==true)
						{
							if(texs_g[flags_obj.i].textureName != "") 
								texs_g[flags_obj.i].Dispose();
							texs_g[flags_obj.i] = null;
						}
					}
				}
			}
		}
		catch
		{
			ErrorLogOut.AddErrorLog("Error:020 グラフィックエラー","L:0");
			ScreenInfo.ErrorSystemExit();
		}
		// Queued only after the scan, because the worker reuses flags_obj.i and flags_obj.j as its
		// own loop counters.
		System.Threading.ThreadPool.QueueUserWorkItem(LoadGraphics_delegate);
	}

	/// <summary>
	/// Uploads every model and material to GPU buffers on the calling thread and marks loading as
	/// ended. It reads the arrays the worker replaced, so it must run after GraphicsLoading
	/// finishes; GameRoop.Loading calls it once DataLoader reports the load finished.
	/// </summary>
	public static void GraphicsSceneLoad()
	{
		try
		{
			int max,i;
			max = mqofigs_g.Length;
			for(i=0;i<max;i++)
			{
				GraphicsBuffer.LoadPolygon(mqofigs_g[i]);
			}
			max = mqomtrs_g.Length;
			for(i=0;i<max;i++)
			{
				GraphicsBuffer.LoadMaterial(mqomtrs_g[i]);
			}
			GL_Graphics.ResetTextureCache();
			loading_end_b = true;
		}
		catch
		{
			ErrorLogOut.AddErrorLog("Error:020 グラフィックエラー","L:2");
			ScreenInfo.ErrorSystemExit();
		}
	}

	public static bool LoadingEndCheck()
	{
		return loading_end_b;
	}

	/// <summary>
	/// true uses the camera position and angle; false uses the playfield position and rotation
	/// point, the view used for full-screen buffer quads.
	/// </summary>
	public static void SelectViewMatrix(bool screen_type_b)
	{
		if(screen_type_b)
		{
			GL_Graphics.SetViewMatrix(cam_base.camera_position,cam_base.camera_angle);
		}
		else
		{
			GL_Graphics.SetViewMatrix(cam_base.playfield_position,cam_base.camera_rotpoint);
		}
	}

	public static void ClearScreen()
	{
		GL_Graphics.ClearScreen();
	}

	public static void SetRenderBuffer(int render_buf)
	{
		GL_Graphics.SetBumpTexture(render_buf, texs_g);
	}

	/// <summary>
	/// Draws a 5-vertex line-strip outline only when obj_brate_sb is above 0, with render state off
	/// during the draw and back on after it. The arguments go into objt as given: width_BF,
	/// height_BF and scale_x_BF fill angle, while tpos_w_BF and tpos_h_BF fill scale.
	/// </summary>
	public static void DrawTextureColorKey(float sprite_x_BF,float sprite_y_BF,float sprite_z_BF , float width_BF,float height_BF,float scale_x_BF, float tpos_w_BF,float tpos_h_BF, float obj_brate_sb)
	{
		if(obj_brate_sb > 0)
		{
			GL_Graphics.RenderStateSet(false);

			objt.position.x = sprite_x_BF;
			objt.position.y = sprite_y_BF;
			objt.position.z = sprite_z_BF;
			
			objt.angle.x = width_BF;
			objt.angle.y = height_BF;
			objt.angle.z = scale_x_BF;
			
			objt.scale.x = tpos_w_BF;
			objt.scale.y = tpos_h_BF;
			objt.scale.z = 1.0f;
			
			objt.alpha = obj_brate_sb;
			
			GL_Graphics.SetAlpha(ref objt.alpha);
			GL_Graphics.SetModelMatrix(objt.position , objt.scale , objt.angle , false);

			GL_Graphics.BindOutlineBuffers();
			GL_Graphics.DrawLineStrip(5);
			GL_Graphics.RenderStateSet(true);
		}
	}

	/// <summary>
	/// The scale_* arguments fill objt.angle and the param_* arguments fill objt.scale, which
	/// DrawObj_Sprite(Obj) passes on as the model matrix's angle and scale; obj_id_i picks the
	/// model part.
	/// </summary>
	public static void DrawObj_Sprite(float x_BF,float y_BF,float z_BF, float scale_x_BF,float scale_y_BF,float scale_z_BF, float param_x_BF,float param_y_BF,float param_z_BF, float bright_BF, int gra_id_i,int obj_id_i)
	{
		objt.position.x = x_BF;
		objt.position.y = y_BF;
		objt.position.z = z_BF;

		objt.angle.x = scale_x_BF;
		objt.angle.y = scale_y_BF;
		objt.angle.z = scale_z_BF;

		objt.scale.x = param_x_BF;
		objt.scale.y = param_y_BF;
		objt.scale.z = param_z_BF;

		objt.alpha = bright_BF;
		objt.image_index = gra_id_i;
		objt.ani_no = obj_id_i;

		DrawObj_Sprite(objt);
	}

	public static void DrawObj_SpriteAll(float x_BF,float y_BF,float z_BF, float scale_x_BF,float scale_y_BF,float scale_z_BF, float param_x_BF,float param_y_BF,float param_z_BF, float bright_BF, int gra_id_i)
	{
		objt.position.x = x_BF;
		objt.position.y = y_BF;
		objt.position.z = z_BF;

		objt.angle.x = scale_x_BF;
		objt.angle.y = scale_y_BF;
		objt.angle.z = scale_z_BF;

		objt.scale.x = param_x_BF;
		objt.scale.y = param_y_BF;
		objt.scale.z = param_z_BF;

		objt.alpha = bright_BF;
		objt.image_index = gra_id_i;

		DrawObj_SpriteAll(objt);
	}

	/// <summary>
	/// The part count comes from vertex_pos_no of the model at image_index, and the ani_no of the
	/// object passed in is overwritten.
	/// </summary>
	public static void DrawObj_SpriteAll(Obj obj_BF)
	{
		// Draws every part of the model in turn, then leaves ani_no at 0.
		int size = mqofigs_g[obj_BF.image_index].vertex_pos_no.Length;
		for(int i=0;i<size;i++)
		{
			obj_BF.ani_no = i;
			DrawObj_Sprite(obj_BF);
		}
		obj_BF.ani_no = 0;
	}

	/// <summary>
	/// Nothing happens at alpha 0 or below. Alpha and the model matrix are set before the part
	/// check, so an ani_no past the last part sets them but draws nothing. The texture is found
	/// through texdata_name[0] in texLoader_g, and a non-empty bump_data_name[0] turns bump mode on
	/// for this draw only.
	/// </summary>
	public static void DrawObj_Sprite(Obj obj_BF)
	{
		if(obj_BF.alpha > 0)
		{
			GL_Graphics.SetAlpha(ref obj_BF.alpha);
			GL_Graphics.SetModelMatrix(obj_BF.position, obj_BF.scale, obj_BF.angle, obj_BF.reverse_f);

			int size = mqofigs_g[obj_BF.image_index].vertex_pos_no.Length;
			if(obj_BF.ani_no < size)
			{
				// Parts with alpha_ck switch render state for this draw and restore it afterwards.
				if(mqofigs_g[obj_BF.image_index].alpha_ck[obj_BF.ani_no])
				{
					GL_Graphics.RenderStateSet(false);
				}
				else
				{
					GL_Graphics.RenderStateSet(true);
				}
				GL_Graphics.SetTexture((int)texLoader_g[mqofigs_g[obj_BF.image_index].texdata_name[0]],texs_g);
				if(mqofigs_g[obj_BF.image_index].bump_data_name[0] != "")
				{
					GL_Graphics.SetBumpMode(true);
					GL_Graphics.SetBumpTexture((int)texLoader_g[mqofigs_g[obj_BF.image_index].bump_data_name[0]],texs_g);
				}
				GL_Graphics.BindModelBuffers(ref mqofigs_g[obj_BF.image_index].mco_index[obj_BF.ani_no]);
				GL_Graphics.DrawTriangles(mqofigs_g[obj_BF.image_index].vertex_pos_no[obj_BF.ani_no]);
				if(mqofigs_g[obj_BF.image_index].bump_data_name[0] != "")
				{
					GL_Graphics.SetBumpMode(false);
				}
				// A part without alpha_ck is drawn with render state on and leaves it off
				// afterwards.
				if(mqofigs_g[obj_BF.image_index].alpha_ck[obj_BF.ani_no])
				{
					GL_Graphics.RenderStateSet(true);
					return;
				}
				else
				{
					GL_Graphics.RenderStateSet(false);
				}
			}
		}
	}

	/// <summary>
	/// Both scale components come from scale_x_BF, and z scale is 0. objt.angle is not written
	/// here, so the quad keeps the angle left by the last helper that set it.
	/// </summary>
	public static void DrawObj_mqo(float x_BF,float y_BF,float z_BF, float scale_x_BF, float bright_BF, int gra_id_i,int obj_id_i)
	{

		objt.position.x = x_BF;
		objt.position.y = y_BF;
		objt.position.z = z_BF;
		
		objt.scale.x = scale_x_BF;
		objt.scale.y = scale_x_BF;
		objt.scale.z = 0;
		
		objt.alpha = bright_BF;
		objt.image_index = gra_id_i;
		objt.ani_no = obj_id_i;

		DrawObj_mqo(objt);
	}

	/// <summary>
	/// The drawn size is the frame's frame_size times the object's scale; a 32 by 16 frame at scale
	/// 0.5 gives 16 by 8. Through the float overload the argument is objt itself, so the input
	/// scale is overwritten in place, with each component read before it is written. The quad is
	/// placed at center_point and drawn as a 4-vertex fan with render state off.
	/// </summary>
	public static void DrawObj_mqo(Obj o0bj_param)
	{
		if(o0bj_param.alpha > 0)
		{
			GL_Graphics.RenderStateSet(false);
			objt.scale.x = mqomtrs_g[o0bj_param.image_index].frame_size[o0bj_param.ani_no][0] * o0bj_param.scale.x;
			objt.scale.y = mqomtrs_g[o0bj_param.image_index].frame_size[o0bj_param.ani_no][1] * o0bj_param.scale.y;
			objt.scale.z = 1.0f;
			GL_Graphics.SetAlpha(ref o0bj_param.alpha);
			GL_Graphics.SetModelMatrix(o0bj_param.center_point , objt.scale , o0bj_param.angle , o0bj_param.reverse_f);
			GL_Graphics.SetTexture((int)texLoader_g[mqomtrs_g[o0bj_param.image_index].texdata_name[0]],texs_g);
			GL_Graphics.BindFrameBuffers(ref mqomtrs_g[o0bj_param.image_index].mco_index[o0bj_param.ani_no]);

			GL_Graphics.DrawFan(4);
			GL_Graphics.RenderStateSet(true);
		}
	}

	public static void drawQuad2(Obj o0bj_param){ DrawObj_mqo(o0bj_param); }
	public static void setSprite(Obj o0bj_param){ DrawObj_mqo(o0bj_param); }
	public static void setSprite(float x_BF,float y_BF,float z_BF, float scale_x_BF, float bright_BF, int gra_id_i,int obj_id_i){ DrawObj_mqo(x_BF,y_BF,z_BF,scale_x_BF,bright_BF,gra_id_i,obj_id_i); }
	public static void drawQuadNumber(float x_BF,float y_BF,float z_BF, float scale_x_BF, float bright_BF, int gra_id_i,int obj_id_i){ DrawObj_mqo(x_BF,y_BF,z_BF,scale_x_BF,bright_BF,gra_id_i,obj_id_i); }

	// screen render view
	public static void WriteTextureBuffer_In(string buf_str = "")
	{
		int buf_i;
		if(buf_str == "")
			buf_i = (int)texBufferMap_g["renderBuffer"];
		else
			buf_i = (int)texBufferMap_g[buf_str];
		GL_Graphics.ViewPort_setting(0,ScreenInfo.pClipPosY,ScreenInfo.pWidth,ScreenInfo.pHeight);
		texs_g[buf_i].SetBuffer(true);
		if(buf_str == "")
			ClearScreen();
	}

	/// <summary>
	/// Restores the window viewport, offset by windowPosY when view169Flag is set, and ends drawing
	/// into the buffer. Only the default renderBuffer is then drawn to the screen as a textured
	/// quad; a named buffer is just closed.
	/// </summary>
	public static void WriteTextureBuffer_Out(int mode = -1, string buf_str = "")
	{
		int buf_i;
		if(buf_str == "")
			buf_i = (int)texBufferMap_g["renderBuffer"];
		else
			buf_i = (int)texBufferMap_g[buf_str];
		
		if(!ScreenInfo.view169Flag)
			GL_Graphics.ViewPort_setting(0,0,ScreenInfo.viewWidth,ScreenInfo.viewHeight);
		else
			GL_Graphics.ViewPort_setting(0,ScreenInfo.windowPosY,ScreenInfo.viewWidth,ScreenInfo.viewHeight);
		
		texs_g[buf_i].SetBuffer(false);
		// -1 selects the fast 2D shader.
		if(mode!=-1)
			GL_Graphics.UseShader(mode);
		else
			GL_Graphics.UseShader(GL_Graphics.ShaderRenderFast);
		if(buf_str == "")
		{
			GL_Graphics.RenderStateSet(false);
			SelectViewMatrix(false);
			GL_Graphics.SetBlendKind(0);
			float rate_f = 1.0f;
			GL_Graphics.SetAlpha(ref rate_f);
			GL_Graphics.SetModelMatrix(m_camera_up,m_tex_pos,m_camera_pos,false);
			GL_Graphics.SetTexture(buf_i,texs_g);
			GL_Graphics.BindScreenBuffers();
			GL_Graphics.DrawFan(4);
			GL_Graphics.RenderStateSet(true);
		}
	}

	/// <summary>
	/// buf_str must name a mapped buffer, renderBuffer or imageBuffer, because an unmapped name
	/// unboxes null and throws. The buffer is drawn with the fast shader and the same quad as
	/// WriteTextureBuffer_Out.
	/// </summary>
	public static void DrawTextureBuffer_In(string buf_str = "")
	{
		int buf_i = (int)texBufferMap_g[buf_str];
		GL_Graphics.UseShader(GL_Graphics.ShaderRenderFast);
		GL_Graphics.RenderStateSet(false);
		SelectViewMatrix(false);
		GL_Graphics.SetBlendKind(0);
		float rate_f = 1.0f;
		GL_Graphics.SetAlpha(ref rate_f);
		GL_Graphics.SetModelMatrix(m_camera_up,m_tex_pos,m_camera_pos,false);
		GL_Graphics.SetTexture(buf_i,texs_g);
		GL_Graphics.BindScreenBuffers();
		GL_Graphics.DrawFan(4);
		GL_Graphics.RenderStateSet(true);
	}
	
	public static int GetTextureBuff(string buf_str = "")
	{
		return (int)texBufferMap_g[buf_str];
	}

	/// <summary>
	/// Carries the load request from GraphicsLoad into the worker. Because i and j are fields, the
	/// same object serves both the pre-scan and the worker.
	/// </summary>
	private sealed class GraFlag
	{
		public int i;
		public int j;
		public int max_i;
		public int count_i;
		public System.Collections.Hashtable tex_hash;
		public string[] mqom_ext_str_ary;
		public string[] mqo_ext_str_ary;
		public string[] tex_ext_str_ary;
		public RegistFunc func_ev;

		/// <summary>
		/// Runs on a thread-pool thread. Each array is rebuilt with newly loaded entries first and
		/// surviving old ones after them, so indices shift: with models [A, B] loaded and [C]
		/// requested, the result is [C, A, B] and A moves from index 0 to 1. Any exception logs an
		/// error and exits through ScreenInfo.ErrorSystemExit.
		/// </summary>
		public void GraphicsLoading(Object arg)
		{
			try
			{
				System.Collections.Generic.List<MqoData> mqo_lis = new System.Collections.Generic.List<MqoData>();
				System.Collections.Generic.List<MqoMaterialData> mqom_lis = new System.Collections.Generic.List<MqoMaterialData>();
				System.Collections.Generic.List<TextureLoader> tex_lis = new System.Collections.Generic.List<TextureLoader>();

				// モデル
				count_i = 0;
				if(mqo_ext_str_ary != null)
				{
					max_i = mqo_ext_str_ary.Length;
					for(i=0;i<max_i;i++)
					{
						// Empty names are skipped. A name that is already loaded is loaded again,
						// and both copies stay; old [A] plus requested [A] gives [A_new, A_old],
						// with A mapped to 1.
						if(mqo_ext_str_ary[i] != "")
						{
							mqo_lis.Add(new MqoData(GameConfig.SOZAI_DIR + mqo_ext_str_ary[i]));
							count_i++;
						}
					}
				}
				if(mqofigs_g != null)
				{
					max_i = mqofigs_g.Length;
					for(i=0;i<max_i;i++)
					{
						if(mqofigs_g[i] != null)
						{
							mqo_lis.Add(mqofigs_g[i]);
							count_i++;
						}
					}
				}
				mqofigs_g = new MqoData[count_i];
				max_i = count_i;
				for(i=0;i<max_i;i++)
				{
					mqofigs_g[i] = mqo_lis[i];
					// A later entry with the same mqoname overwrites the earlier mapping.
					mqoLoader_g[mqofigs_g[i].mqoname] = i;
					for(j=0;j<mqofigs_g[i].tex_name_str.Length;j++)
					{
						if(mqofigs_g[i].tex_name_str[j] != null)
							tex_hash[mqofigs_g[i].tex_name_str[j]] = true;
					}
				}

				// マテリアル
				count_i = 0;
				if(mqom_ext_str_ary != null)
				{
					max_i = mqom_ext_str_ary.Length;
					for(i=0;i<max_i;i++)
					{
						if(mqom_ext_str_ary[i] != "")
						{
							mqom_lis.Add(new MqoMaterialData(GameConfig.SOZAI_DIR + mqom_ext_str_ary[i]));
							count_i++;
						}
					}
				}
				if(mqomtrs_g != null)
				{
					max_i = mqomtrs_g.Length;
					for(i=0;i<max_i;i++)
					{
						if(mqomtrs_g[i] != null)
						{
							mqom_lis.Add(mqomtrs_g[i]);
							count_i++;
						}
					}
				}
				mqomtrs_g = new MqoMaterialData[count_i];
				max_i = count_i;
				for(i=0;i<max_i;i++)
				{
					mqomtrs_g[i] = mqom_lis[i];
					mqoLoader_g[mqomtrs_g[i].mqoname] = i;
					for(j=0;j<mqomtrs_g[i].tex_name_str.Length;j++)
					{
						if(mqomtrs_g[i].tex_name_str[j] != null)
							tex_hash[mqomtrs_g[i].tex_name_str[j]] = true;
					}
				}

				// テクスチャ
				if(tex_ext_str_ary != null)
				{
					max_i = tex_ext_str_ary.Length;
					for(i=0;i<max_i;i++)
						tex_hash[tex_ext_str_ary[i]] = true;
				}

				count_i = 0;
				bool tex_new_b;
				// A texture is loaded only if no remaining slot has the same fileName; new
				// textures are again placed ahead of kept ones.
				foreach(string tex_key in tex_hash.Keys)
				{
					tex_new_b = true;
					if(texs_g != null)
					{
						max_i = texs_g.Length;
						for(i=0;i<max_i;i++)
						{
							if(texs_g[i] != null && texs_g[i].fileName == tex_key)
							{
								tex_new_b = false;
								break;
							}
						}
					}
					if(tex_new_b)
					{
						tex_lis.Add(new TextureLoader(GameConfig.SOZAI_DIR + tex_key,1));
						count_i++;
					}
				}
				if(texs_g != null)
				{
					max_i = texs_g.Length;
					for(i=0;i<max_i;i++)
					{
						if(texs_g[i] != null)
						{
							tex_lis.Add(texs_g[i]);
							count_i++;
						}
					}
				}

				// Two extra slots follow the textures: with 3 textures those take 0 to 2,
				// renderBuffer 3 and imageBuffer 4. After the loop, i equals count_i, which is why
				// it serves as the first buffer slot.
				texs_g = new TextureLoader[count_i+2];
				max_i = count_i;
				for(i=0;i<max_i;i++)
				{
					texs_g[i] = tex_lis[i];
					texLoader_g[texs_g[i].textureName] = i;
				}
				texBufferMap_g["renderBuffer"] = i;
				texs_g[(int)texBufferMap_g["renderBuffer"]] = texture_c;
				texBufferMap_g["imageBuffer"] = i+1;
				texs_g[(int)texBufferMap_g["imageBuffer"]] = image_c;

				// The callback runs on the worker thread, not the drawing thread.
				if(func_ev != null)
					func_ev.Invocation(null);
			}
			catch
			{
				ErrorLogOut.AddErrorLog("Error:020 グラフィックエラー","L:1");
				ScreenInfo.ErrorSystemExit();
			}
		}
	}
}
