/// <summary>
/// An item object moves along Z by speed.Z on each update and dies once Z passes 30. The
/// constructor leaves it dead and hidden, and Set must be called first: it sizes the item from the
/// first frame of graphic "mm_004", places the rotation point and selection box at that height, and
/// uses the item number as the animation frame. GravityON starts a flip in which angle.Y rises 40
/// per update, and Kill runs on the fifth update, when 200 exceeds 180. Kill clears both the life
/// and visible flags.
/// </summary>
public class ItemObj : Obj {
	/*
	 * アイテムのコンストラクタ。
	*/
	public ItemObj() : base() {
		this.life_f = false;
		this.visible_f = false;
	}

	//初期化メソッド
	public void Set(float x, float y, float z, int number, float speed_z) {
		this.position.X = x;
		this.position.Y = y;
		this.position.Z = z;

		//アイテムサイズ取得
		this.base_width = GraphicsSet.GetGraphicsData("mm_004").frame_size[0][0];
		this.base_height = GraphicsSet.GetGraphicsData("mm_004").frame_size[0][1];
		this.image_index = GraphicsSet.GetGraphicsIndex("mm_004");

		this.rotpoint.Y = this.base_height;
		this.angle.Y = 0;
		this.item_number = number;
		this.speed.Z = speed_z;
		this.select_offset.X = 0;
		this.select_offset.Y = this.base_height;
		this.select_size.X = this.base_width;
		this.select_size.Y = this.base_height;
		this.select_size.Z = 5;
		this.ani_no = this.item_number;
		this.layer_index = 2;
		this.gravity = false;
		this.life_f = true;
		this.visible_f = true;
	}

	/*
	 * 座標計算メソッド。
	 * ・位置計算の更新
	 * ・画面外アイテムの消滅
	 */
	public void MoveUpdate() {
		//Ｚ座標計算
		this.position.Z += this.speed.Z;

		//画面外に行ったら
		if ( this.position.Z > 30f ) {
			//表示終了
			this.life_f = false;
			this.visible_f = false;
		}

		//重力が存在するなら
		if ( this.gravity ) {
			this.angle.Y += 40f;
			if ( this.angle.Y > 180f ) {
				this.Kill();
			}
		}
	}

	//落下フラグのセッタ
	public void GravityON() {
		this.gravity = true;
	}
	//生存フラグ群
	public void Kill() {
		this.life_f = false;
		this.visible_f = false;
	}

	//ゲッタ
	public int GetKind() {
		return this.item_number;
	}


	//高さのゲッタ
	public float Height() {
		return this.base_height;
	}
	 
	//基礎幅と基礎高さ
	private float base_width;
	private float base_height;
	//アイテムバラエティ
	private int item_number;
	//落下フラグ
	private bool gravity;
}
