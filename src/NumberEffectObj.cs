/// <summary>
/// 数値エフェクトオブジェクトのパラメータ記録用クラス。
/// </summary>
public class NumberEffectObj : NumberObj {
	/*
	 * エフェクトオブジェクトのコンストラクタ。
	*/
	public NumberEffectObj() {
		// The object starts dead and hidden, and Set turns both flags on.
		this.life_f = false;
		this.visible_f = false;
	}

	//セットメソッド
	public override void Set(float x, float y, float z, double number, float effect_size = 0.5f  , string index_name = "mm_002" ) {
		//座標基礎値+18はYの基礎点
		this.position.X = x;
		// The number is drawn 18 units above the given y.
		this.position.Y = y + 18;
		this.position.Z = z;

		//上昇速度
		this.speed.Y = effect_size;

		//利用するグラフィック
		this.number_grp = index_name; 
		//無ければココでエラー
		this.image_index = GraphicsSet.GetGraphicsIndex(this.number_grp);

		//数値から配列セットへ
		SetArrayNumber( number );

		//描写サイズ設定
		NumberScaleSet(effect_size);

		//カウント初期化
		this.life_count = 0;
		//描写アルファ初期化
		this.alpha = 1;

		this.life_f = true;
		this.visible_f = true;
	}


	//エフェクト座標計算メソッド		
	public void MoveUpdate() {
		//移動処理
		this.position.Y += this.speed.Y;
		//アルファ値調整：消える奴
		this.alpha -= 0.02f;
		//速度調整：消える奴
		this.speed.Y -= 0.02f;
		//終了カウント
		this.life_count++;
		// Each update lowers speed.Y and alpha by 0.02, so with the default 0.5 the number rises
		// for 25 updates and then sinks. Alpha reaches about 0 near update 50. The object dies on
		// exactly the 60th update after Set.
		if ( this.life_count == 60 ){
			this.life_f = false;
			this.visible_f = false;
		}
	}

	//終了カウント
	private int life_count;
}
