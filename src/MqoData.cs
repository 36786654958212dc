/*
 * Model text is read with Mco.LoadMocoData and decoded as code page 932. It is split at every
 * "Object ", so chunk 0 holds the header with its material list and each later chunk holds one
 * object with a vertex block and a face block. The constructor builds at once: it reads material
 * colours and texture names, then the visible flag, then the vertices and faces of each object.
 * After that it drops the text, trims the stored name to its bare file name and sets is_checked.
 * When loading returns null, every array stays null and is_checked stays false.
 */
using System;
using System.Globalization;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;

/**
 * mqoから頂点座標を拾ってくるメソッド群。
 */
public partial class MqoData {
	/*
	 * コンストラクタ。
	 * ファイル名を登録してビルド
	 */
	public MqoData(string mqoname) {
		//trigger
		is_checked = false;
		//mqoファイル名をクラス変数に代入
		this.mqoname = mqoname;

		// Parsing runs inside the constructor, so bad numbers or missing blocks throw out of new
		// MqoData.
		MqoBuild();
	}
	/*
	 * mqoモデルビルドメソッド。
	 * mqoを読み込み、描写用配列に格納
	 */
	private void MqoBuild() {
		byte[] bytes = Mco.LoadMocoData(this.mqoname, false, false);
		if ( bytes != null ) {
			//バイトデータを分ける
			mqotext = System.Text.RegularExpressions.Regex.Split(System.Text.Encoding.GetEncoding(932).GetString(bytes), "Object ");
			//バラす
			CheckMCOMaterial();
			// All three read mqotext, so they must run before it is set to null.
			CheckMCOVisible();
			CheckMCOBuild();	//ファイルの中身をバラして格納する
			//元のmqoを破壊
			mqotext = null;
			//クラス対象mqo名からパスと拡張子を削除
			this.mqoname = System.Text.RegularExpressions.Regex.Replace(this.mqoname, ".*\\/|\\..*", "");
			//ビルドフラグON
			is_checked = true;
		}
	}

	/*
	 * マテリアルから色と画像名を取る
	 */
	private void CheckMCOMaterial() {
		int j;
		System.Text.RegularExpressions.Regex engexp;	//正規表現
		string[] s0;			//文字列
		string[] array;			//正規表現から変換した配列まんま
		string[] color_rgba_parse;
		//文字列処理
		string[] pattern = {"(",")"};
		// The text after "Material " is taken as piece 1. A header without that word gives a
		// single piece, and s0[1] throws.
		s0 = System.Text.RegularExpressions.Regex.Split(mqotext[0], "Material ");
		// count is s0.Length − 3. For example, 5 pieces give 2 materials, which the loop reads
		// from s0[1] and s0[2] because count is raised by one first.
		s0 = System.Text.RegularExpressions.Regex.Split(s0[1], "\n");
		//マテリアルの数
		int count = s0.Length - 3;
		//マテリアルの色
		this.color_data = new float[count][];
		//マテリアル格納用配列（拡張子なし）
		this.texdata_name = new string[count];
		//法線マップ用画像
		this.bump_data_name = new string[count];
		//マテリアル格納用配列（拡張子まで）
		this.texdata_nameex = new string[count];
		this.bump_data_nameex = new string[count];
		//1回++
		count++;
		// j2 is the 0-based material slot, always j − 1.
		int j2 = 0;
		//格納して合ったらその要素に入れる
		for(j = 1 ; j < count ; j++){
			//ダブルコーテーションを消した
			engexp = new System.Text.RegularExpressions.Regex( "\"" );
			// Quotes are removed before the split on parentheses, so names are stored without
			// them.
			s0[j] = engexp.Replace(s0[j],"");
			//文字列スプリット
			array = s0[j].Split(pattern, System.StringSplitOptions.None);
			//initialize
			this.texdata_nameex[j2] = "";
			// texdata_name is not reset here. A material without tex leaves it null, while
			// texdata_nameex is "".
			this.bump_data_name[j2] = "";
			//拡張子除去
			engexp= new System.Text.RegularExpressions.Regex( "\"|.png|.gif|.jpg|.jpeg|.bmp|.tif|.tiff|.PNG|.GIF|.JPG|.JPEG|.BMP|.TIF|.TIFF|");
			int size = array.Length;
			for(int i = 0; i < size ; i++){
				// The split leaves a leading space on each keyword, and the value is the next
				// piece. For example, " col" followed by "1 0.5 0 1" gives {1, 0.5, 0, 1}, parsed
				// with the invariant culture. A material without col leaves its color_data slot
				// null.
				if( array[i] == " col"){
					color_rgba_parse = System.Text.RegularExpressions.Regex.Split(array[i + 1], " ");
					this.color_data[j2] = new float
						[] { float.Parse(color_rgba_parse[0], CultureInfo.InvariantCulture),
					  		 float.Parse(color_rgba_parse[1], CultureInfo.InvariantCulture),
					  		 float.Parse(color_rgba_parse[2], CultureInfo.InvariantCulture),
					  		 float.Parse(color_rgba_parse[3], CultureInfo.InvariantCulture) };
				} else if( array[i] == " tex"){
					// texdata_name gets the name with its image extension removed, and
					// texdata_nameex keeps the full name.
					this.texdata_name[j2] = engexp.Replace(array[i + 1],"");
					this.texdata_nameex[j2] = array[i + 1];
				} else if( array[i] == " bump" ){
					this.bump_data_name[j2] = engexp.Replace(array[i + 1],"");
					this.bump_data_nameex[j2] = array[i + 1];
				}
			}
			j2++;
		}
	}

	/*
	 * とりあえず可視を探す。
	 */
	private void CheckMCOVisible() {
		string[] s0 = new string[100];
		string visiblecheck;

		// The chunks are joined, so every line of the file is scanned, object lines included.
		s0 = string.Concat(mqotext).Split('\n');

		foreach (var A in s0) {
			visiblecheck = System.Text.RegularExpressions.Regex.Match(A, "visible .*").Value;
			if(visiblecheck != "") {
				// Only an exact "visible 15" sets the flag. Nothing sets it back to false, so one
				// such line anywhere is enough.
				if(visiblecheck == "visible 15") {
					this.visible_f = true;
				}
			}
		}
	}

	/*
	 * オブジェクトごとに頂点と面を読み込み、
	 * マテリアルごとのオブジェクト数を数える。
	 */
	private void CheckMCOBuild() {
		int i;
		//要素番号
		int mco_object_no = 0;
		//オブジェクトの数
		int object_size = mqotext.Length - 1;

		//頂点情報を格納するためのメモリ割り当て
		float[][] pos_x = new float[object_size][];
		float[][] pos_y = new float[object_size][];
		float[][] pos_z = new float[object_size][];
		//シェーディング
		bool is_not_shadeless_mode = false;

		//頂点法線の情報の要素数を格納する配列
		vertex_N_amount = new int[object_size];
		//mqoのobjectごとのインデックス
		mco_index  = new uint[object_size][];
		//頂点情報の要素数を格納するための配列
		vertex_pos_no = new int[object_size];
		vertex_N_number = new int[object_size][];
		//面定義用
		vertex_N_location   = new uint[object_size][,];

		alpha_ck = new bool[object_size];

		vertex_N_buf_x  = new float[object_size][];
		vertex_N_buf_y  = new float[object_size][];
		vertex_N_buf_z  = new float[object_size][];
		vertex_N_number_no = new int[object_size][];

		//マテリアルごとの数と番号
		System.Collections.Hashtable hash_tex_surface = new System.Collections.Hashtable();
		// hash_tex_surface counts objects per name key, and hash_rnd numbers each key in order of
		// first appearance.
		System.Collections.Hashtable hash_rnd         = new System.Collections.Hashtable();
		int val_rnd = 0;

		object_size++;
		for(i = 1; i < object_size; i++) {
			//オブジェクト名でマテリアル判別
			string graphics_tex_name = System.Text.RegularExpressions.Regex.Match(mqotext[i], "\".*\" {").Value;
			// The key is the quoted object name up to its first underscore, so "body_2" { gives
			// body. A name without an underscore keeps the trailing " {".
			graphics_tex_name = new System.Text.RegularExpressions.Regex("_.*").Replace(graphics_tex_name, "");
			graphics_tex_name = graphics_tex_name.Replace("\"", "");
			if (hash_tex_surface[graphics_tex_name] == null) {
				hash_tex_surface[graphics_tex_name] = 0;
			}
			hash_tex_surface[graphics_tex_name] = (int)hash_tex_surface[graphics_tex_name] + 1;

			if(hash_rnd[graphics_tex_name] == null) {
				//番号代入
				hash_rnd[graphics_tex_name] = val_rnd;
				val_rnd++;
			}

			// Match returns only the first of the three words in the chunk. is_not_shadeless_mode
			// is never cleared, so once one object has "shading 1" it stays true for every later
			// object.
			string parts = System.Text.RegularExpressions.Regex.Match(mqotext[i], "shading 1|hitArea|alphaTex").Value;
			if(parts == "alphaTex") {
				this.alpha_ck[mco_object_no] = true;
			}
			if(parts == "shading 1") {
				is_not_shadeless_mode = true;
			}

			// line[1] is the vertex block and line[2] is the face block, as long as "vertex "
			// comes before "face " and neither appears earlier in the chunk.
			string[] line = System.Text.RegularExpressions.Regex.Split(mqotext[i], "vertex |face ");
			//各頂点と座標割り当て
			MCONumSetting(ref line[1], ref pos_x, ref pos_y, ref pos_z, ref mco_object_no);
			//法線計算
			MCONormalSetting(ref line[2], ref pos_x, ref pos_y, ref pos_z, ref is_not_shadeless_mode , ref mco_object_no );
			mco_object_no++;
		}
		//マテリアル番号ごとの数を表に入れる
		this.vertex_N_format = new int[val_rnd];
		// Each key's object count goes to the slot it was first numbered with. In the example
		// above, slot 0 gets 2 and slot 1 gets 1.
		foreach (string s in hash_tex_surface.Keys) {
			this.vertex_N_format[(int)hash_rnd[s]] = (int)hash_tex_surface[s];
		}
	}

	//頂点の座標を読み込む
	private void MCONumSetting(ref string pattern , ref float[][] pos_x , ref float[][] pos_y , ref float[][] pos_z , ref int number ) {
		int i, j;
		int times = 0;
		//回数をセットする
		string[] lined = pattern.Split('\n');
		// Piece 0 is the rest of the "vertex N {" line, and the last two pieces are the closing
		// brace and the text after it. For example, 6 pieces give j = 4: three vertices are read
		// and one array slot stays 0.
		j = lined.Length - 2;

		pos_x[number] = new float[j];
		pos_y[number] = new float[j];
		pos_z[number] = new float[j];

		//各頂点と座標割り当て
		for(i = 1; i < j; i++){
			//スペース区切りで3つ開ける
			string[] p4 = lined[i].Split(' ');
			// Leading tabs stay on the x text, and float.Parse accepts leading white space.
			pos_x[number][times] = float.Parse(p4[0], CultureInfo.InvariantCulture);
			pos_y[number][times] = float.Parse(p4[1], CultureInfo.InvariantCulture);
			pos_z[number][times] = float.Parse(p4[2], CultureInfo.InvariantCulture);
			times++;
		}
	}

	//外積から法線を求める（向きは反転）
	private float[] CrossNormal(float[] v1, float[] v2) {
		// This is the cross product v1 × v2, normalised and then negated. For example, v1 =
		// (1,0,0) and v2 = (0,1,0) give (0,0,1), and (0,0,-1) is returned.
		float[] normal = new float[] {
			v1[1] * v2[2] - v1[2] * v2[1],
			v1[2] * v2[0] - v1[0] * v2[2],
			v1[0] * v2[1] - v1[1] * v2[0]
		};
		Normalize(ref normal);
		normal[0] = -normal[0];
		normal[1] = -normal[1];
		normal[2] = -normal[2];
		return normal;
	}

	//正規化
	private float[] Normalize(ref float[] vec) {
		// A component is divided only if it is non-zero, so (0,0,0) comes back unchanged instead
		// of NaN. (3,0,4) becomes (0.6,0,0.8).
		float length = (float)Math.Sqrt(vec[0] * vec[0] + vec[1] * vec[1] + vec[2] * vec[2]);
		if (vec[0] != 0f) {
			vec[0] /= length;
		}
		if (vec[1] != 0f) {
			vec[1] /= length;
		}
		if (vec[2] != 0f) {
			vec[2] /= length;
		}
		// The array is changed in place and also returned.
		return vec;
	}

	//publicにしとく
	public uint[][] mco_index;              //オブジェクトごとのインデックス
	public uint[][] vBuffer { get { return mco_index; } }
	public bool visible_f;                  //可視フラグ
	public bool[] alpha_ck;                 //アルファテクスチャ有無
	public int[] vertex_N_amount;           //オブジェクトごとの面の数
	public string[] texdata_name;           //テクスチャ名（拡張子なし）
	public string[] texdata_nameex;         //テクスチャ名（拡張子まで）
	public string[] tex_name_str { get { return texdata_nameex; } }
	public string[] bump_data_name;         //バンプマップ名
	public string[] bump_data_nameex;       //バンプマップ名（拡張子まで）
	public float[][] color_data;            //float4
	public int[] vertex_pos_no;             //頂点情報取得用データ
	public int[][] vertex_N_number;
	public uint[][,] vertex_N_location;     //面定義用
	public string mqoname;                  //mqo名
	/// <summary>
	/// It is filled only after every object is read, and it is indexed by the number that hash_rnd
	/// gave each name key.
	/// </summary>
	public int[] vertex_N_format;           //マテリアル番号ごとのオブジェクト数
	public float[][] vertex_N_buf_x;
	public float[][] vertex_N_buf_y;
	public float[][] vertex_N_buf_z;
	public int[][] vertex_N_number_no;
	private string[] mqotext;               //一時格納用
	public bool is_checked;                 //ビルド完了
}
