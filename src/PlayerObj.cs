/*
 * The player moves inside a box on X and Z, jumps under a simple gravity and cycles a two-frame
 * run animation. The constructor calls Reset, which takes the size, rotation point and selection
 * box from the first frame of graphic "mm_005". MoveUpdate runs once per frame: it applies, damps
 * and clamps the speeds set by AddSpeedX, AddSpeedZ, Jump and AirJump. HeartPose, FallPose and
 * LandPose freeze a single frame by leaving run mode, and only Reset turns run mode back on.
 */
using System;

/// <summary>
/// プレイヤーオブジェクトのパラメータ記録用クラス。
/// </summary>
public class PlayerObj : Obj {

	/**
	 * コンストラクタでインスタンス化したときのメソッド。
	 * 初期化的なことをする。
	 */
	public PlayerObj() : base() {
		//PlayerObjだけの独自メソッド。リセットが必要だからリセット
		Reset();
	}

	/**
	 * リセットメソッド。
	 */
	public void Reset() {
		//座標リセット
		this.position.X = 0;
		this.position.Y = 0;
		this.position.Z = 0;

		//プレイヤーサイズ取得
		this.base_width = GraphicsSet.GetGraphicsData("mm_005").frame_size[0][0] - 3;
		this.base_height = GraphicsSet.GetGraphicsData("mm_005").frame_size[0][1];
		//プレイヤー番号セット
		this.image_index = GraphicsSet.GetGraphicsIndex("mm_005");

		//回転中心座標セット
		this.rotpoint.Y = this.base_height;
		//表示角度
		this.angle.X = 344;
		//四角選択用ヒットエリアの基礎点
		this.select_offset.X = 0;
		this.select_offset.Y = this.base_height;
		//四角選択用ヒットエリアの大きさ
		this.select_size.X = this.base_width;
		this.select_size.Y = this.base_height;
		//歩きアニメーション解除
		this.is_walking = false;
		//アニメーション番号初期化
		this.ani_no = 0;
		//左右に走るか
		this.is_runmode = true;
		//左右のカウント
		this.run_count = 0;
		//左右のアニメーションカウント上限
		this.run_ani_count = 7;
		//レイヤー番号
		this.layer_index = 2;
		//生存
		this.life_f = true;
	}

	/**
	 * 座標計算メソッド。
	 * 速度から座標を更新し、範囲内に収め、アニメーションを進める。
	 */
	public void MoveUpdate() {
		//プレイヤーキャラの座標の計算
		this.position.X += this.speed.X;
		// Speed decays 5% per frame after it is applied, and X is held in -60..60.
		this.speed.X *= 0.95f;
		if ( this.position.X > 60.0f ) {
			this.position.X = 60;
		} else if ( this.position.X < -60.0f ) {
			this.position.X = -60;
		}
		this.position.Z += this.speed.Z;
		this.speed.Z *= 0.95f;
		// Z is held in -50..5.
		if ( this.position.Z > 5.0f ) {
			this.position.Z = 5;
		} else if ( this.position.Z < -50.0f ) {
			this.position.Z = -50;
		}
		this.position.Y += this.speed.Y;
		// Going below ground snaps Y to 0 and stops the fall. In the air speed.Y drops 0.05 per
		// frame, so a jump at 1.7 rises for about 34 frames to a height near 29.8.
		if ( this.position.Y < 0.0f ) {
			this.position.Y = 0;
			this.speed.Y = 0;
		} else if ( this.position.Y > 0.0f ) {
			this.speed.Y -= 0.05f;
		}

		//アニメーション計算
		if ( this.is_runmode ) {
			// run_count counts only in run mode.
			this.run_count++;
			// A walk started by StartWalk holds ani_no 2 for 30 frames, then returns to the run
			// cycle at frame 0.
			if ( this.is_walking ) {
				//もし歩きアニメーションならば
				if ( this.run_count == 30 ) {
					this.run_count = 0;
					this.is_walking = false;
					this.ani_no = 0;
				}
			} else if ( this.run_count >= this.run_ani_count ) {
				//それ以外は横走りアニメーション
				this.run_count = 0;
				this.ani_no++;

				//アニメーション切り替え
				if ( this.ani_no > 1 ) {
					// Outside a walk, ani_no alternates between 0 and 1, changing every
					// run_ani_count frames, which is 7 after Reset.
					this.ani_no = 0;
				}
			}
		}
	}

	/// <summary>
	/// A smaller count speeds up the run cycle, and 0 or 1 changes the frame on every update.
	/// </summary>
	public void RunCountSet(int count) {
		//アニメーション速度調整
		this.run_ani_count = count;
	}

	//Ｘ方向の加速
	public void AddSpeedX(float x) {
		this.speed.X += x;
		// The speed is clamped to ±1 after each addition.
		if ( this.speed.X > 1.0f ) {
			this.speed.X = 1;
		} else if ( this.speed.X < -1.0f ) {
			this.speed.X = -1;
		}
	}

	//Ｚ方向の加速
	public void AddSpeedZ(float z) {
		this.speed.Z += z;
		if ( this.speed.Z > 1.0f ) {
			this.speed.Z = 1;
		} else if ( this.speed.Z < -1.0f ) {
			this.speed.Z = -1;
		}
	}

	/*
	 * ジャンプ。
	 * 地面にいる時だけ飛べる。
	 */
	public void Jump() {
		// The exact test works because MoveUpdate snaps Y to 0 on landing, so Jump does nothing
		// while Y is above 0.
		if ( this.position.Y == 0.0f ) {
			SoundPlayer.PushOfWav("test4.ogg", false);
			this.speed.Y = 1.7f;
		}
	}

	public void AirJump() {
		// There is no ground test, so this jump can repeat in mid-air.
		SoundPlayer.PushOfWav("test4.ogg", false);
		this.speed.Y = 1.7f;
	}

	//プレイヤーのハートのアニメーション
	public void HeartPose() {
		// With run mode off, MoveUpdate leaves ani_no alone, so this frame stays until Reset.
		this.is_runmode = false;
		this.run_count = 0;
		this.ani_no = 3;
	}
	public void FallPose() {
		this.is_runmode = false;
		this.run_count = 0;
		this.ani_no = 4;
	}
	public void LandPose() {
		this.is_runmode = false;
		this.run_count = 0;
		this.ani_no = 5;
	}
	//歩きアニメーション開始
	public void StartWalk() {
		// Run mode is not turned on here. After a pose, ani_no 2 stays because run_count no longer
		// advances.
		this.run_count = 0;
		this.ani_no = 2;
		this.is_walking = true;
	}

	public float BaseHeight() {
		//プレイヤーの高さを取得
		return this.base_height;
	}

	//基礎幅と基礎高さ
	private float base_width;
	private float base_height;
	//左右移動フラグ
	private bool is_runmode;
	//左右移動カウント
	private int run_count;
	//左右移動アニメーション調整用カウント
	private int run_ani_count;
	//歩きアニメーションタイム
	private Boolean is_walking;
}
