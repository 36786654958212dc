/// <summary>
/// ウィンドウオブジェクトのパラメータ記録用クラス。
/// 上から開いていく表示をする。
/// </summary>
public class WindowObj : Obj {
	/*
	 * コンストラクタ。
	*/
	public WindowObj() : base() {
	}

	/*
	 * 表示の初期化
	*/
	public void InitDisplay() {
		this.scale.X = 1;
		// The window starts squashed to 1% of its height and opens vertically.
		this.scale.Y = 0.01f;
		//描写グラフィック
		this.image_index = GraphicsSet.GetGraphicsIndex("mm_009");
		//開く速度
		this.speed_y = 0.08f;
		//状態
		//0の段階では暗い背景を、
		//1の段階では開いていく、
		//2の段階では開き終わり
		this.open_state = 0;
		//透明度
		this.alpha = 0;

		this.life_f = true;
		this.visible_f = true;
	}
	//状態遷移
	public void UpdateOpening() {
		// Stage 0 lasts one call and only turns the backdrop opaque.
		if ( this.open_state == 0 ) {
			//背景表示
			this.alpha = 1;
			this.open_state = 1;
		} else if ( this.open_state == 1 && this.scale.Y < 1 ){
			//0.0001を下回るまで
			if ( this.speed_y > 0.0001f ) {
				//徐々に遅くする
				this.speed_y *= 0.93f;
			}
			//大きくしていく
			this.scale.Y += this.speed_y;
			//大きくし過ぎたら止める
			if ( this.scale.Y > 1 ) {
				this.scale.Y = 1;
				//状態遷移
				this.open_state = 2;
			}
		}
	}

	//すぐに全部表示する
	public void Expand(){
		// Expand also ends the opening, so IsOpened reports the window as opened.
		this.alpha = 1;
		this.scale.Y = 1;
		this.open_state = 2;
	}

	//開き終わったか
	public bool IsOpened(){
		if(this.open_state == 2){
			return true;
		}
		return false;
	}

	//カウント
	private int open_count;
	//状態
	private float open_state;
	//開く速度
	private float speed_y;
}
