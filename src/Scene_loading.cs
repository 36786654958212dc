/*
 * Shows a loading screen. The first draw after construction draws nothing. Each later draw clears
 * the buffer and draws one mm_004 sprite whose frame comes from GameProcess.RandomRange(3). A
 * RegistFunc passed to init is kept, invoked once with null when PreviusEnd runs, and then
 * dropped.
 */
using System.Collections;

public class Scene_loading: Scene
{
	//@-----@
	//コンストラクタ
	//@-----@
	public Scene_loading()
	{
		this._first = true;
	}

	//@-----@
	//シーン開始時処理
	//@param	prm	BootLoaderからの引き継ぎプロパティ
	//@param _registFunc	データ登録処理
	//@-----@
	public override void init( Hashtable prm=null, RegistFunc _registFunc=null ){
		if( _registFunc != null){
			this._registFunc = _registFunc;
		}
	}
	
	//@-----@
	//シーン終了時処理
	//@-----@
	public override void PreviusEnd(){
		if( this._registFunc != null){
			this._registFunc.Invocation( null );
		}
		this._registFunc = null;
	}

	//@-----@
	//シーン状態更新
	//@-----@
	public override void update(){
	}

	//@-----@
	//シーン描画
	//@-----@
	public override void draw(){
		// Only the first draw of this instance is skipped, because _first is set to true only in
		// the constructor.
		if( this._first == false ){
			GraphicsSet.WriteTextureBuffer_In( "" );
			
			GL_Graphics.gl_clearColor(0);
			GraphicsSet.SelectViewMatrix( false );
			
			GraphicsSet.setSprite(39, -19, 0, 1.0f, 1.0f, GraphicsSet.GetGraphicsIndex( "mm_004" ), GameProcess.RandomRange( 3 ) );
			
			GraphicsSet.WriteTextureBuffer_Out( -1, "" );
		} else {
			this._first = false;
		}
	}

	//@*****@
	//以下、プロパティ
	//@*****@

	private RegistFunc _registFunc;
	private bool _first;
}
