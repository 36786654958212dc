using System;
using System.Globalization;

/**
 * mqoからマテリアルを抜き出すクラス
 */
public class MqoMaterialData {
	/*
	 * コンストラクタ。
	 * ファイル名を登録してビルド
	 */
	public MqoMaterialData(string mqoname) {
		//mqoファイル名をクラス変数に代入
		this.mqoname = mqoname;

		MqoBuild();
	}

	/*
	 * mqoモデルビルドメソッド。
	 * mqoを読み込み、描写用配列に格納
	 */
	private void MqoBuild() {
		// When the load returns null, nothing is parsed, every array stays null, and is_checked
		// stays false.
		byte[] bytes = Mco.LoadMocoData(this.mqoname, false, false);
		if ( bytes != null ) {
			//バイトデータを分ける
			mqotext = System.Text.RegularExpressions.Regex.Split(System.Text.Encoding.GetEncoding(932).GetString(bytes), "Object ");
			//バラす
			CheckMCOMaterial();
			// The order matters: all three steps read mqotext, which is cleared right after.
			CheckMCOVisible();
			CheckMCOBuild();	//ファイルの中身をバラして格納する
			//元のmqoを破壊
			mqotext = null;
			//クラス対象mqo名からパスと拡張子を削除
			this.mqoname = System.Text.RegularExpressions.Regex.Replace(this.mqoname, ".*\\/|\\..*", "");
			//ビルドフラグON
			this.is_checked = true;
		}
	}

	/*
	 * マテリアルから画像名を取る
	 */
	private void CheckMCOMaterial() {
		int i = 0;
		int i2 = 0;
		System.Text.RegularExpressions.Regex engpattern;	//正規表現用変数
		string[] s0;			//文字列
		string[] array;			//正規表現から変換した配列まんま
		//文字列処理
		string[] pattern = {"(",")"};
		s0 = System.Text.RegularExpressions.Regex.Split(mqotext[0], "Material ");
		// After the split, line 0 is the material count line and each following line is one
		// material. Subtracting 3 removes the header line and the trailing lines after the last
		// material.
		s0 = System.Text.RegularExpressions.Regex.Split(s0[1], "\n");
		//マテリアルの数
		int count = s0.Length - 3;
		//マテリアル格納用配列（拡張子なし）
		this.texdata_name = new string[count];
		//法線マップ画像名
		this.graphics_bumpname = new string[count];
		format_count = new int[count];
		tex_height = new int[count];
		//マテリアル格納用配列（拡張子まで）
		this.texdata_nameex = new string[count];
		this.graphics_bump_mqoname = new string[count];
		//1回++
		count++;

		//格納して合ったらその要素に入れる
		for(i = 1 ; i < count ; i++){
			//ダブルコーテーションを消した
			engpattern = new System.Text.RegularExpressions.Regex( "\"" );
			s0[i] = engpattern.Replace(s0[i],"");
			//文字列スプリット
			array = s0[i].Split(pattern, System.StringSplitOptions.None);
			//initialize
			this.texdata_nameex[i2] = "";
			this.graphics_bumpname[i2] = "";
			//拡張子除去
			engpattern= new System.Text.RegularExpressions.Regex( "\"|.png|.gif|.jpg|.jpeg|.bmp|.tif|.tiff|.PNG|.GIF|.JPG|.JPEG|.BMP|.TIF|.TIFF|");
			int size = array.Length;
			for(int j = 0; j < size ; j++){
				// Names carry a leading space because of how the split works. A material without
				// tex leaves texdata_name null, while texdata_nameex stays "".
				if( array[j] == " tex"){
					this.texdata_name[i2] = engpattern.Replace(array[j + 1],"");
					this.texdata_nameex[i2] = array[j + 1];
				} else if( array[j] == " bump" ){
					this.graphics_bumpname[i2] = engpattern.Replace(array[j + 1],"");
					this.graphics_bump_mqoname[i2] = array[j + 1];
				}
			}
			i2++;
		}
	}

	/*
	 * とりあえず可視を探す。
	 */
	private void CheckMCOVisible() {
		string[] s0 = new string[100];
		string visiblecheck;

		// This scans the whole text, objects included. visible_f is set if any line reads exactly
		// "visible 15".
		s0 = string.Concat(mqotext).Split('\n');

		foreach (var A in s0) {
			visiblecheck = System.Text.RegularExpressions.Regex.Match(A, "visible .*").Value;
			if(visiblecheck != "") {
				if(visiblecheck == "visible 15") {
					this.visible_f = true;
				}
			}
		}
	}
	
	/*
	 * オブジェクトごとに頂点と面を読み込む。
	 */
	private void CheckMCOBuild() {
		int a;
		int ca = 0;
		//オブジェクトの数
		int size1 = mqotext.Length - 1;
		float[][] pos_x = new float[size1][];
		float[][] pos_y = new float[size1][];
		float[][] pos_z = new float[size1][];
		bool shadeless_f = false;

		// One entry per object, indexed from 0, while mqotext objects start at index 1.
		vertex_N_amount = new int[size1];
		mco_index = new uint[size1][];
		vertex_pos_no = new int[size1];
		frame_size = new float[size1][];
		frame_uv = new float[size1][];
		alpha_ck = new bool[size1];

		size1++;
		for(a = 1; a < size1; a++){
			// Only the first match among these keywords is seen. shadeless_f, once set, stays true
			// for all later objects.
			string parts = System.Text.RegularExpressions.Regex.Match(mqotext[a], "shading 1|hitArea|alphaTex").Value;
			if(parts == "alphaTex") {
				this.alpha_ck[ca] = true;
			}
			if (parts == "shading 1") {
				shadeless_f = true;
			}
			// Element 1 is the vertex block and element 2 is the face block. Each object must
			// contain both.
			string[] line = System.Text.RegularExpressions.Regex.Split(mqotext[a], "vertex |face ");
			//各頂点と座標割り当て
			MCONumSetting(ref line[1], ref pos_x, ref pos_y, ref pos_z, ref ca);
			//法線も格納
			MCONormalSetting(ref line[2], ref pos_x, ref pos_y, ref pos_z, ref shadeless_f , ref ca );
			ca++;
		}
	}

	//頂点の座標を読み込む
	private void MCONumSetting(ref string pattern , ref float[][] pos_x , ref float[][] pos_y , ref float[][] pos_z , ref int mqonumber ) {
		int i2 = 0;
		//回数をセットする
		string[] lined = pattern.Split('\n');
		// Line 0 holds the count, and the final lines are the closing brace and the remainder. The
		// array has one slot more than the loop fills, so the last entry stays 0.
		int size1 = lined.Length - 2;

		pos_x[mqonumber] = new float[size1];
		pos_y[mqonumber] = new float[size1];
		pos_z[mqonumber] = new float[size1];

		//各頂点と座標割り当て
		for(int i = 1; i < size1; i++){
			//スペース区切りで3つ開ける
			string[] p4 = lined[i].Split(' ');
			// Values are parsed with the invariant culture, so the decimal point is a dot whatever
			// the locale.
			pos_x[mqonumber][i2] = float.Parse(p4[0], CultureInfo.InvariantCulture);
			pos_y[mqonumber][i2] = float.Parse(p4[1], CultureInfo.InvariantCulture);
			pos_z[mqonumber][i2] = float.Parse(p4[2], CultureInfo.InvariantCulture);
			i2++;
		}
	}

	/*
	 * 面を読み込み、法線用の値とサイズを取る。
	 */
	private void MCONormalSetting(ref string pattern , ref float[][] pos_x , ref float[][] pos_y , ref float[][] pos_z  , ref bool shadeless_f , ref int mqonumber ) {
		//Vの数を数える
		string[] check = pattern.Split('\n');
		int size1 = 0;
		int size = check.Length;
		bool[] lines = new bool[size];
		int i = 0;
		for(i = 0; i < size; i++){
			// A face line is any line that contains a 'V'.
			if(System.Text.RegularExpressions.Regex.Match(check[i] ,"V").Value == "V") {
				lines[i] = true;
				size1++;
			}
		}
		size = size1;

		//配列長を代入
		this.frame_uv[mqonumber] = new float[8];
		vertex_N_amount[mqonumber] = size;

		int[] face_pos = new int[4];

		string[] pattern1 = {"(", ")"};
		string[] pattern2 = {" "};

		string[] parts;
		string[] spaced_parts;
		size1 = 0;
		size = check.Length;
		int i2, j;
		int[] rot;
		for(i = 0; i < size; i++) {
			if(lines[i] == true) {
				parts = check[i].Split(pattern1, System.StringSplitOptions.None);
				//頂点割り当て
				spaced_parts = parts[1].Split(pattern2, System.StringSplitOptions.None);
				// A triangle has no fourth corner: its last corner stands in for it, here and in the
				// UVs below, so the quad draws as the triangle.
				face_pos[0] = int.Parse(spaced_parts[0]);
				face_pos[1] = int.Parse(spaced_parts[1]);
				face_pos[2] = int.Parse(spaced_parts[2]);
				face_pos[3] = int.Parse(spaced_parts[spaced_parts.Length - 1]);
				//並べ替え順
				rot = new int[] {
					0,
					1,
					2,
					3,
					6,
					7,
					4,
					5
				};
				// When a face has material data, the parenthesised group at parts[5] fills
				// frame_uv through the fixed reorder. Each face overwrites the previous one, so
				// only the last face remains.
				if (parts[2] == " M") {
					spaced_parts = parts[5].Split(' ');
					for (i2 = spaced_parts.Length, j = 0; j < rot.Length; j++) {
						this.frame_uv[mqonumber][j] = float.Parse(spaced_parts[Math.Min(rot[j], i2 - 2 + rot[j] % 2)], CultureInfo.InvariantCulture);
					}
				}
				size1++;
			}
		}
		//最後の面の頂点座標の絶対値をサイズとして取る
		this.frame_size[mqonumber] = new float[3] {
			System.Math.Abs(pos_x[mqonumber][face_pos[0]]),
			System.Math.Abs(pos_y[mqonumber][face_pos[0]]),
			0f
		};
		this.mco_index[mqonumber] = new uint[1];
	}

	public uint[][] mco_index;              //オブジェクトごとのインデックス
	public bool visible_f;                  //可視フラグ
	public bool[] alpha_ck;                 //アルファテクスチャ有無
	public int[] vertex_N_amount;           //オブジェクトごとの面の数
	public int[] format_count;
	public int[] tex_height;
	public string[] texdata_name;           //テクスチャ名（拡張子なし）
	public string[] texdata_nameex;         //テクスチャ名（拡張子まで）
	public string[] tex_name_str { get { return texdata_nameex; } }
	public string[] graphics_bumpname;      //バンプマップ名（拡張子なし）
	public string[] graphics_bump_mqoname;  //バンプマップ名（拡張子まで）
	public int[] vertex_pos_no;
	public float[][] frame_size;            //オブジェクトごとのサイズ
	public float[][] frame_uv;              //面ごとの値
	public string mqoname;                  //mqo名
	private string[] mqotext;               //一時格納用
	public bool is_checked;                 //ビルドフラグ
}
