/*
 * Holds the game's shared constants and global state, a table-driven 2D motion and box-overlap
 * toolkit, a registry that switches between Scene objects, and a single-callback holder.
 * SetTrigValues must fill the sine and cosine tables before any ChangeMoveVec or ResetMoveVec call
 * reads them. SceneObject keeps registered scenes in a fixed array and the current one in stage_g.
 * ChangeScene ends the old scene, swaps in the new one and raises a flag that ChangeSceneCheck
 * reads and clears once.
 */
using System;

static class GameConfig
{
	/// <summary>
	/// Scene ids are used directly as indexes into the 64-slot array in SceneObject, so any new id
	/// must stay below 64.
	/// </summary>
	public const int SCENE_EDITOR = 1;
	public const int SCENE_LOADING = 2;
	public const int SCENE_RANKING = 3;
	public const int SCENE_GAME_TITLE = 4;
	public const int SCENE_TATLE_TITLE = 5;
	public const int SCENE_OPTION = 6;
	public const int SCENE_CHACTOR = 7;
	public const int SCENE_STAGE = 8;
	public const int SCENE_STAGEEND = 9;
	public const int SCENE_STAGEEDIT = 10;

	public const string SOZAI_DIR = "sozai/";

	//キー
	public const int PUSH_FIRST = 1;
	public const int PUSH_BACK = 2;
	public const int PUSH_ON = 3;
	
	public static float g_DrawScale = 0.3f;
}

static class GameData
{
	static float GameTime_S = 0;
	static int GameState_I = 1;

	static int PlayerGoals_I = 0;
	public static int speedButtonType = 0;
	public static int maxSection = 0;
	public static float GameTime_S1 
	{
		get{return GameTime_S;}
		set{GameTime_S = value;}
	}
	public static int GameState_I1 
	{
		get{return GameState_I;}
		set{GameState_I = value;}
	}
	public static int PlayerGoals_I1 
	{
		get{return PlayerGoals_I;}
		set{PlayerGoals_I = value;}
	}
	
}
static class GameProcess
{
	/// <summary>
	/// Indexed by whole degrees 0 to 359 and filled once by SetTrigValues; until then every entry
	/// is 0, so the movement helpers add nothing.
	/// </summary>
	static double[] sinr_d = new double[360];
	static double[] cosr_d = new double[360];
	static float[] R_d = new float[360];

	static System.Random random_g = new System.Random();
	public static void SetTrigValues()
	{
		double r;
		// Degrees-to-radians factor (pi/180); for example 90 becomes about 1.5708, whose cosine is
		// about 0 and sine 1.
		double d_r = 0.01745329251994329509;
		
		for(int deg_i=0;deg_i<360;deg_i++)
		{
			r = d_r * deg_i;
			cosr_d[deg_i] = Math.Cos(r);
			sinr_d[deg_i] = Math.Sin(r);
			R_d[deg_i] = (float)r;
		}
	}
	
	/// <summary>
	/// Adds a step of speed_f along deg_f to x and y. The angle is wrapped once and then truncated
	/// toward zero, so 45.9 uses the 45-degree entry, and only angles from -360 up to but not
	/// including 720 land inside the tables. Example: deg 90 and speed 2 add about 0 to x and 2 to
	/// y.
	/// </summary>
	public static void ChangeMoveVec(ref Vector3_lite move_g,float deg_f,float speed_f)
	{
		LoopChkFloat(ref deg_f);
		move_g.x += (float)(cosr_d[(int)deg_f]*speed_f);
		move_g.y += (float)(sinr_d[(int)deg_f]*speed_f);
	}
	/// <summary>
	/// Vector3_lite is a class, so this overload without ref still changes the caller's object,
	/// just as the ref overload does.
	/// </summary>
	public static void ChangeMoveVec(Vector3_lite move_g,float deg_f,float speed_f)
	{
		LoopChkFloat(ref deg_f);
		move_g.x += (float)(cosr_d[(int)deg_f]*speed_f);
		move_g.y += (float)(sinr_d[(int)deg_f]*speed_f);
	}
	
	public static void ChangeMoveVec(ref float x_f,ref float y_f,float deg_f,float speed_f)
	{
		LoopChkFloat(ref deg_f);
		x_f = x_f + (float)(cosr_d[(int)deg_f]*speed_f);
		y_f = y_f + (float)(sinr_d[(int)deg_f]*speed_f);
	}
	/// <summary>
	/// Unlike ChangeMoveVec, this overwrites x and y with the step instead of adding to them; z is
	/// left alone.
	/// </summary>
	public static void ResetMoveVec(ref Vector3_lite move_g,float deg_f,float speed_f)
	{
		LoopChkFloat(ref deg_f);
		move_g.x = (float)(cosr_d[(int)deg_f]*speed_f);
		move_g.y = (float)(sinr_d[(int)deg_f]*speed_f);
	}

	public static void ResetMoveVec(ref float x_f,ref float y_f,float deg_f,float speed_f)
	{
		LoopChkFloat(ref deg_f);
		x_f = (float)(cosr_d[(int)deg_f]*speed_f);
		y_f = (float)(sinr_d[(int)deg_f]*speed_f);
	}
	
	/// <summary>
	/// Adds or subtracts 360 once only, so 800 comes back as 440. A tiny negative angle whose sum
	/// rounds to 360 in float is brought down to 0.
	/// </summary>
	public static void LoopChkFloat(ref float check_f)
	{
		if(check_f < 0)
		{
			check_f = check_f + 360;
		}
		if(360 <= check_f)
		{
			check_f = check_f - 360;
		}
	}
	
	/// <summary>
	/// ba_g and bb_g are the half-widths and half-heights of boxes centred on ca_g and cb_g. The
	/// comparisons are strict, so boxes that only touch do not count: centres at x 0 and 5 with
	/// half-widths 2 and 3 give 2 &gt; 2, which is false.
	/// </summary>
	public static bool CheckCollision(Vector3_lite ca_g , Vector3_lite cb_g,Vector3_lite ba_g,Vector3_lite bb_g)
	{
		float x1,x2,y1,y2;
		
		x1=ca_g.x-ba_g.x;
		x2=ca_g.x+ba_g.x;
		y1=ca_g.y-ba_g.y;
		y2=ca_g.y+ba_g.y;

		if(x2 > cb_g.x-bb_g.x && x1 < cb_g.x+bb_g.x)
		{
			if(y2 > cb_g.y-bb_g.y && y1 < cb_g.y+bb_g.y)
			{
				return true;
			}
		}
		return false;
	}

	// dist(xy) ca_c1 to ca_c2 .
	public static bool CheckCollisionLine(ref Vector3_lite ca_c1 , ref Vector3_lite ca_c2,float range)
	{
		float rang_x = ca_c1.x - ca_c2.x;
		float rang_y = ca_c1.y - ca_c2.y;
		// range is truncated to a whole number first, so with range 2.9 an x gap of 2.5 fails. The
		// test is a square around ca_c2, not a circle.
		if((rang_x<0?-rang_x:rang_x) < (int)range)
		{
			if((rang_y<0?-rang_y:rang_y) < (int)range)
			{
				return true;
			}
		}
		return false;
	}

	public static string GetTexCode(int code,int code_len)
	{
		// Zero-pads code to at least code_len digits, so 7 with 3 gives "007"; longer numbers such
		// as 1234 are not cut.
		return string.Format("{0:D" + code_len + "}" ,code);
	}

	public static int ParanetCeil(int num,int max)
	{
		// Percentage of num out of max, rounded up: 1 of 3 gives 33.33 and then 34.
		return (int)Math.Ceiling(((float)num/(float)max)*100);
	}

	public static int RandomRange(int value)
	{
		// Returns 0 to value - 1; a value of 0 returns 0.
		return random_g.Next(value);
	}
	public static int RandomYieldValue(int min,int max)
	{
		// max is the width of the range, not its top: min 5 and max 10 yield 5 through 14.
		return random_g.Next(max)+min;
	}

}
public class Vector3_lite
{
	/// <summary>
	/// Backing store for x, y and z; the capitalised X, Y and Z properties read and write the same
	/// three slots.
	/// </summary>
	public float[] v3_f;

	public Vector3_lite(float vini_x , float vini_y , float vini_z)
	{
		v3_f = new float[3];
		v3_f[0] = vini_x;
		v3_f[1] = vini_y;
		v3_f[2] = vini_z;
	}
	public float x
	{
		get{return v3_f[0];}
		set{v3_f[0] = value;}
	}
	public float y
	{
		get{return v3_f[1];}
		set{v3_f[1] = value;}
	}
	public float z
	{
		get{return v3_f[2];}
		set{v3_f[2] = value;}
	}
	public float X { get{return x;} set{x = value;} }
	public float Y { get{return y;} set{y = value;} }
	public float Z { get{return z;} set{z = value;} }
}

static class SceneObject
{
	/// <summary>
	/// Indexed directly by scene id, so an id never passed to SetScene reads back as null.
	/// </summary>
	private static Scene[] scenes_g = new Scene[64];
	
	public static Scene stage_g;

	public static bool scene_change_b = false;

	/// <summary>
	/// Also writes the slot number into the scene's id_i; obj_g must not be null, or the second
	/// line throws.
	/// </summary>
	public static void SetScene(int id_i , Scene obj_g)
	{
		scenes_g[id_i] = obj_g;
		scenes_g[id_i].id_i1 = id_i;
	}

	public static Scene GetScene(int id_i)
	{
		return scenes_g[id_i];
	}

	/// <summary>
	/// The outgoing scene's PreviusEnd runs before stage_g changes. With initial_b, the new scene's
	/// init runs with no settings table. Asking for an unregistered id leaves stage_g null, and
	/// with initial_b the init call then throws.
	/// </summary>
	public static void ChangeScene(int to_id_i,bool initial_b = false)
	{
		if(stage_g != null)
		{
			stage_g.PreviusEnd();
		}
		
		scene_change_b = true;
		SceneObject.stage_g = SceneObject.GetScene(to_id_i);

		if(initial_b)
		{
			stage_g.init(null);
		}
	}
	
	/// <summary>
	/// Read-and-clear: returns true once after each ChangeScene, then false until the next change.
	/// </summary>
	public static bool ChangeSceneCheck()
	{
		if(scene_change_b)
		{
			scene_change_b = false;
			return true;
		}
		return false;
	}

}

/// <summary>
/// Base type whose virtual members all do nothing, so subclasses override only the steps they need.
/// id_i stays -1 until SetScene stores the slot.
/// </summary>
public class Scene
{
	protected int id_i = -1;
	
	public Scene()
	{}

	public virtual void init(System.Collections.Hashtable ini_g = null , RegistFunc rf_g=null){}
	public virtual void PreviusEnd(){}
	public virtual void update(){}
	public virtual void draw(){}
	public virtual void Loading(){}
	public virtual void Upload(){}

	public int id_i1
	{
		get{return id_i;}
		set{id_i = value;}
	}
}

public class RegistFunc
{
	/// <summary>
	/// Only one handler is kept, because RegistFuncSet replaces the earlier handler instead of
	/// adding to it.
	/// </summary>
	public delegate void func(Object obj);
	
	private func evnt_func;

	public RegistFunc(func func_param = null)
	{
		if(func_param != null)
		{
			RegistFuncSet(func_param);
		}
	}

	public void RegistFuncSet(func func_param_g)
	{
		evnt_func = func_param_g;
	}

	/// <summary>
	/// When no handler was set this does nothing, so a RegistFunc built without one can be passed
	/// wherever a callback is expected.
	/// </summary>
	public void Invocation(Object arg = null)
	{
		if(evnt_func != null)
		{
			evnt_func(arg);
		}
	}
}
