/*
 * Runs the two-choice start menu. init builds the background, a manual image and two option
 * sprites once. update turns key input into cursor moves and a decision, and draw renders
 * everything plus a two-digit frame-rate readout. The highlighted choice is the one at alpha 1.0
 * and the other sits at 0.3. _moveVal holds the highlighted index. Pressing the shot key plays a
 * sound and changes scene according to that index.
 */
using System;
using System.Collections;

public class Scene_startMenu: Scene
{
	//@-----@
	//コンストラクタ
	//@-----@
	public Scene_startMenu()
	{
	}

	//@-----@
	//シーン開始時処理
	//@param	prm	BootLoaderからの引き継ぎプロパティ
	//@param _registFunc	データ登録処理
	//@-----@
	public override void init( Hashtable prm=null, RegistFunc _registFunc=null ){
		// All flags start true, so a key already held when the scene opens is ignored until it is
		// released; each action needs its flag to be false first.
		this._keyArray = new bool[]{ true, true, true, true, true, true };
		// Sprites are built only on the first init; later inits only reset the flags, _cursorNo
		// and _drawFlag.
		if( this._first ){
			this._first = false;
			this._options = new Obj[ 2 ];
			this._options[ 0 ] = new Obj( 0,0,0 );
			this._options[ 0 ].position.x = -28;
			this._options[ 0 ].position.y = -8;

			this._options[ 0 ].image_index = GraphicsSet.GetGraphicsIndex( "mm_010" );
			this._options[ 0 ].ani_no = 0;

			this._options[ 1 ] = new Obj( 0,0,0 );
			this._options[ 1 ].position.x = -28;
			this._options[ 1 ].position.y = -16;
		
			this._options[ 1 ].image_index = GraphicsSet.GetGraphicsIndex( "mm_010" );
			this._options[ 1 ].ani_no = 1;
			this._options[ 1 ].alpha = 0.3f;
			
			this._mainScreen = new Obj( 0,0,0 );
			this._mainScreen.image_index = GraphicsSet.GetGraphicsIndex( "mm_008" );
			this._mainScreen.ani_no = 0;
			
			this._manual = new Obj( 23,- 22.4f,0 );
			this._manual.scale.x = 0.5f;
			this._manual.scale.y = 0.5f;
			this._manual.image_index = GraphicsSet.GetGraphicsIndex( "mm_010" );
			this._manual.ani_no = 7;
		}
		this._cursorNo = 0;
		this._drawFlag = true;
	}
	
	//@-----@
	//選択肢移動処理
	//@param moveVal	移動する量
	//@-----@
	private void moveCursor( int moveVal ){
		// Clamps to 0..1 for the two options; for example, at 1, moveCursor(1) gives 2, which is
		// clamped back to 1.
		this._moveVal += moveVal;
		if( this._moveVal < 0 ){
			this._moveVal = 0;
		} else if( this._moveVal > this._options.Length-1 ){
			this._moveVal = this._options.Length-1;
		}
		if( this._moveVal == 0 ){
			this._options[ 0 ].alpha = 1.0f;
			this._options[ 1 ].alpha = 0.3f;
		} else {
			this._options[ 0 ].alpha = 0.3f;
			this._options[ 1 ].alpha = 1.0f;
		}
	}

	//@-----@
	//切り替え処理
	//@param moveVal	移動する量
	//@-----@
	private void moveValue( int moveVal ){
	}

	private void goNext(){
		// Index 0 goes to SCENE_TATLE_TITLE and any other index goes to SCENE_OPTION.
		if(this._moveVal == 0){
			SceneObject.ChangeScene( GameConfig.SCENE_TATLE_TITLE, true);
		} else {
			SceneObject.ChangeScene( GameConfig.SCENE_OPTION, true);
		}
	}
	
	//@-----@
	//タイトルに戻る処理
	//@-----@
	private void goBack(){
	}
	
	//@-----@
	//シーン状態更新
	//@-----@
	public override void update(){
		if( this._drawFlag ){
			// Auto-repeat works like this: the first frame UP is down moves once, and while it is
			// held _cw counts frames. Once _cw passes 30, _ch counts five frames and then clears
			// both flags so the next frame moves again, giving one move every six frames.
			// Releasing both keys resets _cw.
			if(InputStatus.GetKey(InputStatus.UP_KEY)){
				if(!this._keyArray[0]){
					// Switching straight from DOWN resets the hold counter, so the repeat delay
					// starts over.
					if(this._keyArray[1]){
						this._cw = 0;
					}
					this._keyArray[0] = true;
					this._keyArray[1] = false;
					this._ch = 0;
					moveCursor(-1);
				//ループ処理
				}else if( this._cw > 30 ){
					this._ch++;
					if( this._ch == 5 ){
						this._ch = 0;
						this._keyArray[ 0 ] = false;
						this._keyArray[ 1 ] = false;
					}
				}else{
					this._cw++;
				}
			}else if(InputStatus.GetKey(InputStatus.DOWN_KEY)){
				if(!this._keyArray[1]){
					if(this._keyArray[0]){
						this._cw = 0;
					}
					this._keyArray[0] = false;
					this._keyArray[1] = true;
					this._ch = 0;
					moveCursor(1);
				//ループ処理
				}else if( this._cw > 30 ){
					this._ch++;
					if( this._ch == 5 ){
						this._ch = 0;
						this._keyArray [ 0 ] = false;
						this._keyArray [ 1 ] = false;
					}
				}else{
					this._cw++;
				}
			}else{
				this._keyArray[ 0 ] = false;
				this._keyArray[ 1 ] = false;
				this._cw = 0;
			}
			
			// Left and right fire once per press, with no auto-repeat.
			if(InputStatus.GetKey(InputStatus.LEFT_KEY)){
				if(!this._keyArray[2]){
					this._keyArray[2] = true;
					this._keyArray[3] = false;
					moveValue(-1);
				}
			}else if(InputStatus.GetKey(InputStatus.RIGHT_KEY)){
				if(!this._keyArray[3]){
					this._keyArray[2] = false;
					this._keyArray[3] = true;
					moveValue(1);
				}
			}else{
				this._keyArray[2] = false;
				this._keyArray[3] = false;
			}
			if (InputStatus.GetKey(InputStatus.SHOT_KEY)) {
				if(!this._keyArray[4]){
					this._keyArray[4] = true;
					SoundPlayer.playSound( "test2.ogg", false );
					this.goNext();
				}
			}else{
				this._keyArray[4] = false;
			}
		}
	}

	//@-----@
	//シーン描画
	//@-----@
	public override void draw(){
		GraphicsSet.WriteTextureBuffer_In( "" );
		
		GL_Graphics.gl_clearColor(0);
		GraphicsSet.SelectViewMatrix( false );
		
		GraphicsSet.setSprite( this._mainScreen );
		
		GraphicsSet.setSprite( this._manual );
		
		int i, j;
		for(j = this._options.Length, i = 0; i < j; i++){
			if( this._options[ i ] != null ){
				GraphicsSet.setSprite( this._options[i] );
			}
		}
		
		//描画FPS表示
		string showFps = GameProcess.GetTexCode( FramerateAdjustment.FrameRate(), 2);
		// GetTexCode's result must hold at least two digit characters: each one is parsed with
		// Convert.ToInt32 and used as a frame of mm_002, which throws if the string is shorter or
		// a character is not a digit.
		GraphicsSet.setSprite( -43.4f, 23.9f, 0f, 0.2f, 1.0f, GraphicsSet.GetGraphicsIndex( "mm_002" ), System.Convert.ToInt32( showFps[0].ToString() ) );
		GraphicsSet.setSprite( -42.1f, 23.9f, 0f, 0.2f, 1.0f, GraphicsSet.GetGraphicsIndex( "mm_002" ), System.Convert.ToInt32( showFps[1].ToString() ) );
		GraphicsSet.WriteTextureBuffer_Out( -1, "" );
	}

	//@*****@
	//以下、プロパティ
	//@*****@

	private bool _first = true;
	private bool _drawFlag = true;
	private bool[] _keyArray;
	private int _cursorNo;
	private int _moveVal;

	private Obj _mainScreen;
	private Obj _manual;
	private Obj[] _options;
	/// <summary>
	/// _ch counts repeat frames after the hold delay; _cw counts the frames a direction key has
	/// been held.
	/// </summary>
	public int _ch;
	public int _cw;
}
