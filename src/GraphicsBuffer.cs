/*
 * Copies model and material arrays into GL buffer objects and uses usedList, keyed by mqoname, to
 * skip uploading a name a second time. Each part j of a model gets four buffers, for positions,
 * normals, UVs and indices, and each material frame gets one. The Dispose methods delete the
 * buffers and clear the name so a later Load uploads again.
 */
using System;
using OpenTK.Graphics.OpenGL;
using System.Collections;

/// <summary>
/// 3Dモデルデータを作るクラス
/// </summary>
static class GraphicsBuffer
{
	//使用済み保管
	public static Hashtable usedList = new Hashtable();

	/// <summary>
	/// ポリゴン初期化
	/// </summary>
	/// <param name="mqo">Mqo data.</param>
	public static void LoadPolygon(MqoData mqo)
	{
		int loopCount;

		loopCount = mqo.vBuffer.Length;

		// 読み込んだデータをバッファに渡します。
		if(usedList[mqo.mqoname] == null) {

			// Each mqo.vBuffer[j] must already be an array of at least four ints to receive the
			// ids from GenBuffers.
			for(int j = 0; j < loopCount; j++) {
				GL.GenBuffers (4, mqo.vBuffer[j]);

				// 頂点データ
				GL.BindBuffer (BufferTarget.ArrayBuffer, mqo.vBuffer[j][0]);
				// Byte size is element count times 4; for example, 300 elements give 1200 bytes.
				GL.BufferData(BufferTarget.ArrayBuffer, new IntPtr(mqo.vData[j].Length * 4),
					mqo.vData[j], BufferUsageHint.StaticDraw);

				// 法線ベクトルデータ
				GL.BindBuffer (BufferTarget.ArrayBuffer, mqo.vBuffer[j][1]);
				GL.BufferData(BufferTarget.ArrayBuffer, new IntPtr(mqo.nData[j].Length * 4),
					mqo.nData[j], BufferUsageHint.StaticDraw);

				// UVデータ
				GL.BindBuffer (BufferTarget.ArrayBuffer, mqo.vBuffer[j][2]);
				GL.BufferData(BufferTarget.ArrayBuffer, new IntPtr(mqo.uvData[j].Length * 4),
					mqo.uvData[j], BufferUsageHint.StaticDraw);

				// インデックスデータ
				GL.BindBuffer (BufferTarget.ElementArrayBuffer, mqo.vBuffer[j][3]);
				GL.BufferData(BufferTarget.ElementArrayBuffer, new IntPtr(mqo.iData[j].Length * 4),
					mqo.iData[j], BufferUsageHint.StaticDraw);
			}

			// The name is marked even when the model has no parts, so a later call with that name
			// uploads nothing.
			usedList[mqo.mqoname] = true;
		}
	}

	/// <summary>
	/// マテリアル初期化
	/// </summary>
	/// <param name="mtl">Mtl.</param>
	public static void LoadMaterial(MqoMaterialData mtl)
	{
		int loopCount;

		loopCount = mtl.frame_uv.Length;

		// 読み込んだデータをバッファに渡します。
		if(usedList[mtl.mqoname] == null) {

			for(int j = 0; j < loopCount; j++) {
				// One buffer per frame, whose id is stored in slot 0 of that frame's mco_index
				// entry.
				GL.GenBuffers (1, out mtl.mco_index[j][0]);

				// 頂点データ
				GL.BindBuffer (BufferTarget.ArrayBuffer, mtl.mco_index[j][0]);
				GL.BufferData(BufferTarget.ArrayBuffer, new IntPtr(mtl.frame_uv[j].Length * 4),
					mtl.frame_uv[j], BufferUsageHint.StaticDraw);
			}

			usedList[mtl.mqoname] = true;
		}
	}

	/// <summary>
	/// ポリゴン廃棄
	/// </summary>
	/// <param name="mqo">Mqo data.</param>
	public static void DisposePolygon(MqoData mqo)
	{
		try {
			int loopCount;

			loopCount = mqo.vBuffer.Length;
			for(int i = 0; i < loopCount; i++) {
				GL.DeleteBuffers(4, mqo.vBuffer[i]);
			}
			// Setting null removes the mark. If an exception is swallowed before this line, the
			// mark stays set and LoadPolygon will skip that name.
			usedList[mqo.mqoname] = null;
		} catch {
		}
	}

	/// <summary>
	/// マテリアル廃棄
	/// </summary>
	/// <param name="mtl">Mtl.</param>
	public static void DisposeMaterial(MqoMaterialData mtl)
	{
		try {
			int loopCount;

			loopCount = mtl.frame_uv.Length;
			for(int i = 0; i < loopCount; i++) {
				GL.DeleteBuffer(mtl.mco_index[i][0]);
			}
			usedList[mtl.mqoname] = null;
		} catch {
		}
	}
}
