/// <summary>
/// エフェクトオブジェクトのパラメータ記録用クラス。
/// </summary>
public class EffectObj : Obj {
	/*
	 * エフェクトオブジェクトのコンストラクタ。
	*/
	public EffectObj() : base() {
		// The effect starts dead and hidden, and only Reset turns both flags on.
		this.life_f = false;
		this.visible_f = false;
	}

	//リセットメソッド	
	public void Reset(float x, float y, float z, int Effect_image) {
		//座標設定
		this.position.X = x;
		this.position.Y = y;
		this.position.Z = z;
		//初期角度
		this.angle.X = 344;
		//拡大率
		this.scale.X = 2f;
		this.scale.Y = 2f;
		//エフェクトグラフィックのチェック。
		if ( Effect_image != 3 && Effect_image != 4 ) {
			// Only Effect_image 3 and 4 choose the second graphic. Any other value, including 0 or
			// a negative one, uses this one.
			this.image_index = GraphicsSet.GetGraphicsIndex("mm_003");
		} else {
			this.image_index = GraphicsSet.GetGraphicsIndex("mm_006");
		}
		//レイヤー番号
		this.layer_index = 2;
		//アニメーション番号初期化
		this.ani_no = 0;
		//アニメーションカウント初期化
		this.ani_count = 0;
		//透明度初期化
		this.alpha = 1f;
		//描写モード
		this.draw_mode = 1;
		//エフェクト開始
		this.life_f = true;
		this.visible_f = true;
	}
	//エフェクト座標計算
	public void MoveUpdate() {
		//拡大率
		this.scale.X *= 1.05f;
		// Scale grows 5% per update. From 2 it reaches about 2 × 1.05^30 ≈ 8.6 by the last update,
		// while alpha falls to about 0.98^30 ≈ 0.55.
		this.scale.Y *= 1.05f;
		//透明度をちょっとずつ減らす
		this.alpha *= 0.98f;

		//アニメーションカウント
		this.ani_count++;
		// The frame advances once every 5 updates. After the sixth advance, on the 30th update,
		// ani_no is 6 and the effect dies.
		if ( this.ani_count >= 5 ){
			//アニメーションカウント初期化
			this.ani_count = 0;
			//アニメーション番号進行
			this.ani_no++;
			//アニメーション上限処理
			if ( this.ani_no > 5){
				//エフェクトを消滅
				this.life_f = false;
				this.visible_f = false;
			}
		}
	}

	//アニメーションカウント
	private int ani_count;
}
