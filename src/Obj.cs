/// <summary>
/// オブジェクトのパラメータ記録用クラス。
/// 各オブジェクトはこのクラスを継承しておくといいと思う。
/// </summary>
public class Obj {
	//座標
	public Vector3_lite position = new Vector3_lite(0f, 0f, 0f);
	//方向
	public Vector3_lite direction = new Vector3_lite(0f, 0f, 0f);
	//スケールx,y,z
	public Vector3_lite scale = new Vector3_lite(1f, 1f, 1f);
	//基本スケールx,y,z
	public Vector3_lite base_scale = new Vector3_lite(1f, 1f, 1f);
	//回転中心座標
	public Vector3_lite rotpoint = new Vector3_lite(0f, 0f, 0f);
	//回転角度
	public Vector3_lite angle = new Vector3_lite(0f, 0f, 0f);
	//速度x,y,z
	public Vector3_lite speed = new Vector3_lite(0f, 0f, 0f);
	//加速度x,y,z
	public Vector3_lite accel = new Vector3_lite(0f, 0f, 0f);
	//四角選択用オフセットx,y,z
	public Vector3_lite select_offset = new Vector3_lite(0f, 0f, 0f);
	//四角選択用サイズx,y,z
	public Vector3_lite select_size = new Vector3_lite(0f, 0f, 0f);
	//当たり判定オフセットx,y
	public Vector3_lite hit_offset = new Vector3_lite(0f, 0f, 0f);
	//当たり判定サイズx,y
	public Vector3_lite hit_size = new Vector3_lite(0f, 0f, 0f);
	//表示オフセットx,y
	public Vector3_lite offset = new Vector3_lite(0f, 0f, 0f);
	//表示サイズx,y
	public Vector3_lite image_size = new Vector3_lite(0f, 0f, 0f);
	//レイヤー番号
	public int layer_index;
	//グラフィック番号
	public int image_index;
	//アニメーション番号
	public int ani_no;
	//サブ番号
	public int sub_index;
	//描写モード
	public int draw_mode;
	//透明度
	public float alpha = 1.0f;
	//有効フラグ
	public bool enable_f;
	//ポーズフラグ
	public bool pause_f = false;
	//表示フラグ
	public bool visible_f = true;
	//生存フラグ
	public bool life_f = false;
	//待ちカウント
	public int wait_count;

	//座標計算用の作業領域
	private Vector3_lite work_position = new Vector3_lite(0f, 0f, 0f);
	//中心座標
	private Vector3_lite center_position = new Vector3_lite(0f, 0f, 0f);

	//表示座標のゲッタ
	public Vector3_lite image_point {
		// X and Y are position plus offset. The work_position field is shared with hitarea_point
		// and select_point, and none of them writes its Z, so Z stays 0.
		get {
			this.work_position.X = this.position.X + this.offset.X;
			this.work_position.Y = this.position.Y + this.offset.Y;
			return this.work_position;
		}
	}

	//当たり判定座標のゲッタ
	public Vector3_lite hitarea_point {
		// This works like image_point with hit_offset. Position (10, 5) and hit_offset (-2, 3)
		// give (8, 8).
		get {
			this.work_position.X = this.position.X + this.hit_offset.X;
			this.work_position.Y = this.position.Y + this.hit_offset.Y;
			return this.work_position;
		}
	}

	//四角選択方座標のゲッタ
	public Vector3_lite select_point {
		// PlayerObj and ItemObj set select_offset.Y to their base height, so for them this point
		// sits that height above position.
		get {
			this.work_position.X = this.position.X + this.select_offset.X;
			this.work_position.Y = this.position.Y + this.select_offset.Y;
			return this.work_position;
		}
	}

	//中心座標のゲッタ
	public Vector3_lite center_point {
		// It uses its own field and sets all three axes to position plus rotpoint.
		get {
			this.center_position.X = this.position.X + this.rotpoint.X;
			this.center_position.Y = this.position.Y + this.rotpoint.Y;
			this.center_position.Z = this.position.Z + this.rotpoint.Z;
			return this.center_position;
		}
	}

	//コンストラクタで主な座標の組を設定しておく
	public Obj(float p_x = 0.0F, float p_y = 0.0F, float p_z = 0.0F) {
		// Only position is set here. Every other vector keeps its initializer.
		this.position.X = p_x;
		this.position.Y = p_y;
		this.position.Z = p_z;
	}

	//リセット
	public void Reset() {
		// Reset sets enable_f to true, though its field default is false. It leaves layer_index,
		// sub_index, wait_count, life_f, reverse_f, base_scale and the Z of hit_offset, hit_size,
		// offset and image_size untouched.
		this.position.X = 0;
		this.position.Y = 0;
		this.position.Z = 0;
		this.rotpoint.X = 0;
		this.rotpoint.Y = 0;
		this.rotpoint.Z = 0;
		this.direction.X = 0;
		this.direction.Y = 0;
		this.direction.Z = 0;
		this.angle.X = 0;
		this.angle.Y = 0;
		this.angle.Z = 0;
		this.scale.X = 1;
		this.scale.Y = 1;
		this.scale.Z = 1;
		this.image_index = 0;
		this.ani_no = 0;
		this.draw_mode = 0;
		this.alpha = 1.0f;
		this.enable_f = true;
		this.pause_f = false;
		this.visible_f = true;
		this.speed.X = 0;
		this.speed.Y = 0;
		this.speed.Z = 0;
		this.accel.X = 0;
		this.accel.Y = 0;
		this.accel.Z = 0;
		this.select_offset.X = 0;
		this.select_offset.Y = 0;
		this.select_offset.Z = 0;
		this.select_size.X = 0;
		this.select_size.Y = 0;
		this.select_size.Z = 0;
		this.hit_offset.X = 0;
		this.hit_offset.Y = 0;
		this.hit_size.X = 0;
		this.hit_size.Y = 0;
		this.offset.X = 0;
		this.offset.Y = 0;
		this.image_size.X = 0;
		this.image_size.Y = 0;

		this.is_hit = false;
		this.has_hit = false;
		this.b_hit = false;
	}

	public bool is_hit;
	public bool has_hit;
	public bool b_hit;
	//反転フラグ
	public bool reverse_f;

	public Vector3_lite pos { get { return this.position; } }
	/// <summary>
	/// These are aliases over fields: opacity is alpha, motion is ani_no, justDraw is visible_f and
	/// isOn is life_f.
	/// </summary>
	public float opacity { get { return this.alpha; } set { this.alpha = value; } }
	public int motion { get { return this.ani_no; } set { this.ani_no = value; } }
	public bool justDraw { get { return this.visible_f; } set { this.visible_f = value; } }
	public bool isOn { get { return this.life_f; } set { this.life_f = value; } }
}
