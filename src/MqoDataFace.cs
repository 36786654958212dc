using System;
using System.Collections.Generic;

/**
 * mqoの面から描画用の配列を作るメソッド群。
 */
public partial class MqoData {
	/*
	 * 面を読み込み、三角形ごとに頂点・法線・UV・インデックスを格納する。
	 */
	private void MCONormalSetting(ref string pattern, ref float[][] pos_x, ref float[][] pos_y, ref float[][] pos_z, ref bool shadeless_f, ref int mqonumber) {
		// The per-object arrays are made on the first object, one entry per object like mco_index.
		if (vData == null) {
			int object_size = mco_index.Length;
			vData = new float[object_size][];
			nData = new float[object_size][];
			uvData = new float[object_size][];
			iData = new uint[object_size][];
		}

		List<float> vertex_list = new List<float>();
		List<float> normal_list = new List<float>();
		List<float> uv_list = new List<float>();

		string[] pattern1 = {"(", ")"};
		string[] pattern2 = {" "};
		string[] check = pattern.Split('\n');
		int face_count = 0;
		int i, j, k;

		for(i = 0; i < check.Length; i++) {
			// A face line is any line that contains "V(", e.g. "4 V(0 1 2 3) M(0) UV(...)".
			if(check[i].IndexOf("V(") < 0) {
				continue;
			}
			string[] parts = check[i].Split(pattern1, StringSplitOptions.None);
			//頂点番号
			string[] spaced_parts = parts[1].Split(pattern2, StringSplitOptions.RemoveEmptyEntries);
			int size = spaced_parts.Length;
			int[] face_pos = new int[size];
			for(j = 0; j < size; j++) {
				face_pos[j] = int.Parse(spaced_parts[j]);
			}
			//UV（無い面は0）
			float[] face_uv = new float[size * 2];
			for(j = 0; j < parts.Length - 1; j++) {
				if(parts[j].Trim() == "UV") {
					spaced_parts = parts[j + 1].Split(pattern2, StringSplitOptions.RemoveEmptyEntries);
					for(k = 0; k < spaced_parts.Length && k < face_uv.Length; k++) {
						face_uv[k] = float.Parse(spaced_parts[k], System.Globalization.CultureInfo.InvariantCulture);
					}
					break;
				}
			}
			// One flat normal per face from its first three vertices. CrossNormal flips the
			// sign, which matches Metasequoia's clockwise order: the normal points to the front.
			int p0 = face_pos[0];
			int p1 = face_pos[1];
			int p2 = face_pos[2];
			float[] normal = CrossNormal(
				new float[] { pos_x[mqonumber][p1] - pos_x[mqonumber][p0], pos_y[mqonumber][p1] - pos_y[mqonumber][p0], pos_z[mqonumber][p1] - pos_z[mqonumber][p0] },
				new float[] { pos_x[mqonumber][p2] - pos_x[mqonumber][p0], pos_y[mqonumber][p2] - pos_y[mqonumber][p0], pos_z[mqonumber][p2] - pos_z[mqonumber][p0] });
			// A face of n vertices becomes a fan of n - 2 triangles: a b c, a c d.
			for(j = 1; j < size - 1; j++) {
				int[] corner = new int[] { 0, j, j + 1 };
				for(k = 0; k < 3; k++) {
					int v = face_pos[corner[k]];
					vertex_list.Add(pos_x[mqonumber][v]);
					vertex_list.Add(pos_y[mqonumber][v]);
					vertex_list.Add(pos_z[mqonumber][v]);
					normal_list.Add(normal[0]);
					normal_list.Add(normal[1]);
					normal_list.Add(normal[2]);
					uv_list.Add(face_uv[corner[k] * 2]);
					uv_list.Add(face_uv[corner[k] * 2 + 1]);
				}
			}
			face_count++;
		}

		// shadeless_f is not used: every face is drawn with its own flat normal.
		//格納
		int index_count = vertex_list.Count / 3;
		vData[mqonumber] = vertex_list.ToArray();
		nData[mqonumber] = normal_list.ToArray();
		uvData[mqonumber] = uv_list.ToArray();
		iData[mqonumber] = new uint[index_count];
		for(i = 0; i < index_count; i++) {
			iData[mqonumber][i] = (uint)i;
		}
		//面の数と描画するインデックスの数
		vertex_N_amount[mqonumber] = face_count;
		vertex_pos_no[mqonumber] = index_count;
		//位置・法線・UV・インデックスのバッファ番号（GraphicsBuffer.LoadPolygonで入る）
		mco_index[mqonumber] = new uint[4];
	}

	public float[][] vData;                 //オブジェクトごとの頂点座標（xyz）
	public float[][] nData;                 //オブジェクトごとの法線（xyz）
	public float[][] uvData;                //オブジェクトごとのUV
	public uint[][] iData;                  //オブジェクトごとのインデックス
}
