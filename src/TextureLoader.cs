/*
 * Produces GL textures of three kinds: images from a file, stretched to a square of their width;
 * solid-colour textures; and an empty render target attached to a framebuffer with a depth
 * renderbuffer. File images load in two steps: the constructor decodes them into pixels on the
 * CPU, and LoadImage later creates and uploads the GL texture on its first call and only binds it
 * after that. SetBuffer switches drawing between that framebuffer and the default one. Dispose
 * deletes a texture only if LoadImage created it.
 */
using System;
using OpenTK.Graphics.OpenGL;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using PixelFormat = OpenTK.Graphics.OpenGL.PixelFormat;

/// <summary>
/// テクスチャ(画像)読み込みクラス
/// </summary>
public class TextureLoader
{
	/// <summary>
	/// Set only by LoadImage, and it controls whether Dispose deletes anything.
	/// </summary>
	bool isActive = false;	// アクティブ状態(廃棄前はtrue)

	public uint[] tex;	// テクスチャ;

	public string textureName;	// ファイル名(拡張子なし)
	public string fileName;	// ファイル名

	/// <summary>
	/// True only after LoadTexture decodes an image; the red default and the buffer modes leave it
	/// false.
	/// </summary>
	public bool isLoad_;	// 読み込み済みか

	int w;				// 画像幅
	byte[] pixels;		// 画像データ
	string myFilePath;	// ファイルパス

	/// <summary>
	/// <para>--buffer    ... バッファ作成</para>
	/// <para>--ファイル名 ... 画像読み込み</para>
	/// <para>--無し      ... 自動で赤色作成</para>
	/// </summary>
	/// <param name="filePath">--buffer, --ファイル名, --無し</param>
	/// <param name="size">単色テクスチャのサイズ</param>
	public TextureLoader(string filePath = "", int size = 1) {
		isLoad_ = false;

		if (filePath != "")
		{
			//バッファ作成
			if(filePath == "buffer") {
				LoadBuffer ();
			} else {
				myFilePath = filePath;
				LoadTexture ();
			}
		}
		// 赤色テクスチャ作成
		else
		{
			// With no path, a size by size red texture is made right away, 1×1 by default.
			MakePureColor(size, 255, 0, 0, 255);
			isLoad_ = false;
		}
	}

	/// <summary>
	/// 画像読み込み
	/// </summary>
	public void LoadTexture()
	{
		// textureのスライス
		string[] sp = myFilePath.Split ('/');
		// The path needs at least one '/', and the second segment is used: "sozai/tex.png" gives
		// fileName "tex.png" and textureName "tex".
		fileName = sp [1];
		sp = sp[1].Split ('.');
		textureName = sp [0];

		// テクスチャ画像読み込み
		byte[] vData = Mco.LoadMocoData(myFilePath, false, false);
		// When no data comes back, nothing is decoded, pixels stays null and isLoad_ stays false.
		if (vData != null) {
			// The stream stays open while the bitmap is in use; both are released after the copy.
			MemoryStream stream = new MemoryStream (vData);
			var bitmap = new Bitmap(stream);

			// ★正方形でない場合は正方形に変換
			Bitmap bitmap2 = null;
			w = bitmap.Width;
			// The height is stretched to match the width; for example, a 200×100 image becomes
			// 200×200.
			if(bitmap.Width != bitmap.Height) {
				bitmap2 = new Bitmap(w, w);

				Graphics g = Graphics.FromImage(bitmap2);
				g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
				g.DrawImage(bitmap, 0, 0, w, w);
				g.Dispose();

				BitmapData bitmapData = bitmap2.LockBits(new Rectangle(0, 0, w, w), ImageLockMode.ReadOnly,
					System.Drawing.Imaging.PixelFormat.Format32bppArgb);

				// Four bytes per pixel, so w = 256 gives 262144 bytes. A 32-bit format has rows of
				// exactly w*4 bytes, so one contiguous copy is enough.
				pixels = new byte[w * w * 4];
				Marshal.Copy(bitmapData.Scan0, pixels, 0, pixels.Length);

				bitmap2.UnlockBits(bitmapData);
			// 正方形
			} else {
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, w, w), ImageLockMode.ReadOnly,
					System.Drawing.Imaging.PixelFormat.Format32bppArgb);

				pixels = new byte[w * w * 4];
				Marshal.Copy(bitmapData.Scan0, pixels, 0, pixels.Length);

				bitmap.UnlockBits(bitmapData);
			}
			if (bitmap2 != null) bitmap2.Dispose();
			bitmap.Dispose();
			stream.Close();

			myFilePath = null;		//削除

			isLoad_ = true;
		}
	}

	/// <summary>
	/// テクスチャ作成
	/// </summary>
	public void LoadImage()
	{
		// The first call needs a current GL context and uploads the decoded pixels; later calls
		// only bind.
		if (tex == null) {
			try {
				isActive = true;
				tex = new uint[1];
				GL.GenTextures (1, out tex[0]);
				GL.BindTexture (TextureTarget.Texture2D, tex[0]);

				// Rows are w*4 bytes long, so 4-byte unpack alignment always matches.
				GL.PixelStore (PixelStoreParameter.UnpackAlignment, 4);	//4byte alignment

				GL.TexParameter (TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (float)TextureMagFilter.Linear);
				GL.TexParameter (TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (float)TextureMinFilter.Linear);

				// slow speed
				GL.Hint (HintTarget.TextureCompressionHint, HintMode.Nicest);
				GL.BindTexture (TextureTarget.Texture2D, tex [0]);
				// Format32bppArgb stores bytes as B, G, R, A in memory, which matches Bgra; GL
				// compresses the image to DXT3 on upload.
				GL.TexImage2D (TextureTarget.Texture2D, 0, PixelInternalFormat.CompressedRgbaS3tcDxt3Ext, w, w,
					0, PixelFormat.Bgra, PixelType.UnsignedByte, pixels);
			} catch {
				ErrorLogOut.ErrorLog("Error:020 グラフィックエラー", "t:0");
				ScreenInfo.Finish ();
			}
		}
		// 既にあったら
		else {
			GL.BindTexture (TextureTarget.Texture2D, tex[0]);
		}
	}

	/// <summary>
	/// ファイル無しで単色ﾃｸｽﾁｬを作る為の関数
	/// </summary>
	/// <param name="size">テクスチャサイズ</param>
	/// <param name="r">赤</param>
	/// <param name="g">緑</param>
	/// <param name="b">青</param>
	/// <param name="a">アルファ</param>
	public void MakePureColor(int size, int r, int g, int b, int a)
	{
		//テクスチャを作成
		try {
			// Channels are stored in B, G, R, A order to match the Bgra upload; red (255, 0, 0,
			// 255) becomes the bytes 0, 0, 255, 255.
			byte[, , ] buf = new byte[size, size, 4];
			for (int y = 0; y < size; y++) {
				for (int x = 0; x < size; x++) {
					buf [y, x, 0] = (byte)b;
					buf [y, x, 1] = (byte)g;
					buf [y, x, 2] = (byte)r;
					buf [y, x, 3] = (byte)a;
				}
			}

			//バインド
			tex = new uint[1];
			GL.GenTextures (1, out tex [0]);
			GL.BindTexture (TextureTarget.Texture2D, tex [0]);

			//テクスチャ形式
			GL.TexImage2D (TextureTarget.Texture2D, 0, PixelInternalFormat.CompressedRgbaS3tcDxt5Ext, size, size,
				0, PixelFormat.Bgra, PixelType.UnsignedByte, buf);
		} catch {
			ErrorLogOut.ErrorLog("Error:020 グラフィックエラー", "t:1");
			ScreenInfo.Finish ();
		}
	}

	/// <summary>
	/// テクスチャID取得
	/// </summary>
	public uint GetTexID()
	{
		// For file textures, tex is null until LoadImage runs, so this call throws before then.
		return tex[0];
	}

	/// <summary>
	/// 廃棄
	/// </summary>
	public void Dispose() {
		// The flag is cleared first, so a second Dispose does nothing.
		if (isActive) {
			isActive = false;
			pixels = null;
			GL.DeleteTextures (1, ref tex[0]);
		}
	}

	//フレームバッファ
	int buffW = 1024;	//ﾊﾞｯﾌｧ幅
	uint fbo;			//ﾌﾚｰﾑﾊﾞｯﾌｧ
	uint rb;			//ﾚﾝﾀﾞｰﾊﾞｯﾌｧ

	/// <summary>
	/// バッファ作成
	/// </summary>
	public void LoadBuffer()
	{
		try {
			//フレームバッファ
			buffW = ScreenInfo.pWidth;
			tex = new uint[1];
			GL.GenTextures (1, out tex [0]);
			GL.BindTexture (TextureTarget.Texture2D, tex [0]);

			GL.GenFramebuffers (1, out fbo);
			GL.GenRenderbuffers (1, out rb);
			GL.BindFramebuffer (FramebufferTarget.Framebuffer, fbo);

			//レンダーバッファ作成
			GL.BindRenderbuffer (RenderbufferTarget.Renderbuffer, rb);
			GL.RenderbufferStorage (RenderbufferTarget.Renderbuffer, RenderbufferStorage.DepthComponent16, buffW, buffW);

			//フレームバッファにレンダーバッファをアタッチ
			GL.FramebufferRenderbuffer (FramebufferTarget.Framebuffer, FramebufferAttachment.DepthAttachment,
				RenderbufferTarget.Renderbuffer, rb);

			//空のデータでテクスチャ初期化
			GL.TexImage2D (TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, buffW, buffW,
				0, PixelFormat.Rgba, PixelType.UnsignedByte, IntPtr.Zero);

			//フレームバッファにテクスチャをアタッチする
			GL.FramebufferTexture2D (FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0,
				TextureTarget.Texture2D, tex [0], 0);

			//初期化
			GL.BindRenderbuffer (RenderbufferTarget.Renderbuffer, 0);
			// Unbinding puts drawing back on the window until SetBuffer(true). The texture stays
			// bound, so the following TexParameter calls still apply to it.
			GL.BindFramebuffer (FramebufferTarget.Framebuffer, 0);

			//テクスチャ引き伸ばし
			GL.TexParameter (TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (float)TextureMagFilter.Linear);
			GL.TexParameter (TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (float)TextureMinFilter.Linear);
			GL.TexParameter (TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (float)TextureWrapMode.Repeat);
			GL.TexParameter (TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (float)TextureWrapMode.Repeat);
		} catch {
			ErrorLogOut.ErrorLog("Error:020 グラフィックエラー", "t:2");
			ScreenInfo.Finish ();
		}
	}

	/// <summary>
	/// フレームバッファを変更
	/// </summary>
	/// <param name="cameraFlag">カメラ変更</param>
	public void SetBuffer(bool cameraFlag) {
		//カメラ
		if (cameraFlag) {
			// true sends drawing into this texture and its depth buffer, and false returns it to
			// the window.
			GL.BindFramebuffer (FramebufferTarget.Framebuffer, fbo);
			GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, rb);
		}
		//元へ戻す
		else {
			GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, 0);
			GL.BindFramebuffer (FramebufferTarget.Framebuffer, 0);
		}
	}
}
