using System;

/// <summary>
/// 数値オブジェクトのパラメータ記録用クラス。
/// </summary>
public class NumberObj : Obj {

	//コンストラクタ
	public NumberObj() : base() {
	}

	//セットメソッド
	public virtual void Set(float x, float y, float z, double number, float effect_size = 1  , string index_name = "mm_002" ) {
		//座標に代入
		this.position.X = x;
		this.position.Y = y;
		this.position.Z = z;

		//利用するグラフィック
		this.number_grp = index_name;
		//無ければココでエラー
		this.image_index = GraphicsSet.GetGraphicsIndex(this.number_grp);

		//数値から配列セットへ
		SetArrayNumber( number );

		//描写サイズ設定
		NumberScaleSet(effect_size);
	}

	public void initNumberObj(float x, float y, float z, double number, float effect_size, string index_name) { Set(x, y, z, number, effect_size, index_name); }

	//数値サイズ設定
	public void NumberScaleSet(float x) {
		// This must follow SetArrayNumber, because it reads array_number.Length.
		this.scale.X = x;
		//１桁分の描画幅を取得
		this.digit_width = GraphicsSet.GetGraphicsData(number_grp).frame_size[0][0] * (this.scale.X * 1.6f);
		//長さが偶数か奇数で表示調整が変わる
		int i = array_number.Length;
		// center_shift is the shift that centres the digits. For 3 digits it is 1 width; for 4
		// digits it is 2 - 0.5 = 1.5 widths.
		if ( i % 2 == 1 ) {
			//奇数
			this.center_shift = this.digit_width * (int)(i / 2f);
		} else {
			//偶数
			this.center_shift = this.digit_width * (int)(i / 2f) - this.digit_width / 2f;
		}
	}

	//数値を桁ごとの配列に
	public void SetArrayNumber(double number) {
		//取得した数字の文字列を分解
		string parse = number.ToString();
		// Digits are stored lowest first, so 123 becomes {3, 2, 1}. A minus sign or a decimal
		// point in the string makes Convert.ToInt16 throw.
		int str_small = parse.Length;
		array_number = new short[str_small];
		for(int i = 0; i < str_small; i++) {
			array_number[i] = Convert.ToInt16(parse[str_small - 1 - i].ToString());
		}
	}

	//配列長を返す
	public int DigitCount() {
		return array_number.Length;
	}

	//番号取得
	public short Digit(int x) {
		// Index 0 is the ones digit.
		return array_number[x];
	}

	//描写オフセットは外部から
	public float DigitX(int x) {
		//数桁分のオフセット
		if ( align_flag == 1 ) {
			//左
			return this.position.X - (this.digit_width + digit_margin) * x + this.center_shift * 2;
		} else if ( align_flag == 2 ) {
			//右
			return this.position.X - (this.digit_width + digit_margin) * x;
		} else {
			//中
			return this.position.X - (this.digit_width + digit_margin) * x + this.center_shift;
		}

	}

	public void DigitMarginSet(float x){
		this.digit_margin = x;
	}

	public void AlignSet(int x) {
		this.align_flag = x;
	}


	//数値グラフィック名
	protected string number_grp;
	//数を１桁ずつ分割した配列
	private short[] array_number;
	//配列の長さ対応処理
	private float center_shift;
	//左右オフセット処理
	private int align_flag;
	//描画幅
	protected float digit_width;
	//桁間の余白
	protected float digit_margin;
}
