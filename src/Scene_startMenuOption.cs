/*
 * Edits four display settings, read from ScreenInfo on each init: viewMode, view169Flag,
 * fullScreenFlag and qualityMode. Up and down pick a row, highlighted by alpha. Left and right
 * step the row's value within 0.._optionMax, and each value is shown as frame _optionNo plus value
 * of mm_011 beside its label. The shot key writes all four values back to ScreenInfo, calls
 * settingData.settingDataAdd and returns to SCENE_GAME_TITLE. DONT_KEY returns without writing
 * anything.
 */
using System;
using System.Collections;

public class Scene_startMenuOption: Scene
{
	//@-----@
	//コンストラクタ
	//@-----@
	public Scene_startMenuOption()
	{
	}

	//@-----@
	//シーン開始時処理
	//@param	prm	BootLoaderからの引き継ぎプロパティ
	//@param _registFunc	データ登録処理
	//@-----@
	public override void init( Hashtable prm=null, RegistFunc _registFunc=null ){
		// As in the start menu, all flags start true, so keys held on entry wait for a release.
		this._keyArray = new bool[]{ true, true, true, true, true, true };
		int i;
		int j;
		if( this._first ){
			this._first = false;
			// Built once. _settingPath keeps its array, but its values are overwritten from
			// ScreenInfo on every init, so unsaved edits from a previous visit are dropped.
			this._settingPath = new int[4];
			//画像データ読み込み
			this._settingValObj = new Obj[4];
			// Gives each row a base frame in mm_011 and a highest value. Row 0 maps 0..3 to frames
			// 5..8, rows 1 and 2 map 0..1 to frames 0..1, and row 3 maps 0..2 to frames 2..4.
			this._optionNo = new int[]{ 5,0,0,2 };
			this._optionMax = new int[]{ 3,1,1,2 };
			
			this._mainScreen = new Obj( 0,0,0 );
			this._mainScreen.image_index = GraphicsSet.GetGraphicsIndex( "mm_008" );
			this._mainScreen.ani_no = 0;
			this._mainScreen.alpha = 0.6f;
			
			this._manual = new Obj( 0,20,0 );
			this._manual.image_index = GraphicsSet.GetGraphicsIndex( "mm_010" );
			this._manual.ani_no = 1;
			
			//オブジェクトデータ作成
			int p=0;

			this._settingVal = new Obj[4];
			i = this._settingVal.Length;
			for ( j = 0; j < i; j++) {
				this._settingVal[ j ] = new Obj(0,0,0);
				this._settingVal[ j ].position.x = -20;
				// Rows sit 9 units apart starting from y=10, giving 10, 1, -8 and -17; labels use
				// mm_010 frames 2 to 5.
				this._settingVal[ j ].position.y = 10-( 9*j );
				this._settingVal[ j ].image_index = GraphicsSet.GetGraphicsIndex( "mm_010" );
				this._settingVal[ j ].ani_no = 2+p;

				this._settingValObj[ j ] = new Obj(0,0,0);
				this._settingValObj[ j ].position.x = 25;
				this._settingValObj[ j ].position.y = 10-( 9*j );
				this._settingValObj[ j ].image_index = GraphicsSet.GetGraphicsIndex( "mm_011" );
				
				p++;
				if( p > 9 ){
					p = 0;
				}
			}
		}
		
		//描画用画像番号を設定
		this._settingPath[ 0 ] = ScreenInfo.viewMode;//ファーストスキャン
		// Booleans become 0 or 1 here and are turned back into booleans in goNext by comparing
		// with 1.
		this._settingPath[ 1 ] = ScreenInfo.view169Flag?1:0;//画面拡大
		this._settingPath[ 2 ] = ScreenInfo.fullScreenFlag?1:0;//フルスクリーン
		this._settingPath[ 3 ] = ScreenInfo.qualityMode;//拡大率(フルスクリーン解像度)

		// Every init resets the highlight to row 0 and refreshes each value frame; for example,
		// qualityMode 1 gives 2+1 = frame 3.
		i = this._settingVal.Length;
		for ( j = 0; j < i; j++) {
			this._settingVal[ j ].alpha = 0.3f;
			this._settingValObj[ j ].alpha = 0.3f;
			this._settingValObj[ j ].ani_no = this._optionNo [ j ] + this._settingPath [ j ];
		}
		this._settingVal[0].alpha = 1.0f;
		this._settingValObj[0].alpha = 1.0f;

		this._moveVal = 0;
		this._drawFlag = true;
	}
	
	//@-----@
	//選択肢移動処理
	//@param moveVal	移動する量
	//@-----@
	private void moveCursor( int moveVal ){
		// area marks a clamped move; with the ±1 steps that update passes, _moveVal is then
		// unchanged, so the highlight loop is skipped.
		bool area = false;
		this._moveVal += moveVal;
		if( this._moveVal < 0 ){
			this._moveVal = 0;
			area = true;
		} else if( this._moveVal > this._settingVal.Length-1 ){
			this._moveVal = this._settingVal.Length-1;
			area = true;
		}
		//切り替え処理
		if(!area){
			//Y軸を移動
			int i = this._settingVal.Length;
			int j;
			for (j = 0; j < i; j++) {
				if( j == this._moveVal ){
					this._settingVal[ j ].alpha = 1.0f;
					this._settingValObj[ j ].alpha = 1.0f;
				} else {
					this._settingVal[ j ].alpha = 0.3f;
					this._settingValObj[ j ].alpha = 0.3f;
				}
			}
		}
	}
	
	private void moveValue( int val ){
		// Steps the selected row's value and clamps it to 0.._optionMax. For example, row 1 at 1
		// with +1 gives 2, which is clamped to 1, so the frame stays at _optionNo 0 + 1 = 1.
		this._settingPath[ this._moveVal ] += val;
		if(this._settingPath[ this._moveVal ] < 0){
			this._settingPath[ this._moveVal ] = 0;
		} else if (this._settingPath[ this._moveVal ] > this._optionMax[ this._moveVal ]){
			this._settingPath[ this._moveVal ] = this._optionMax[ this._moveVal ];
		}
		this._settingValObj[ this._moveVal ].ani_no = this._optionNo [ this._moveVal ] + this._settingPath [ this._moveVal ];
	}

	//@-----@
	//決定処理
	//@-----@
	private void goNext(){
		// All four ScreenInfo values are assigned before settingData.settingDataAdd runs. The view
		// and full-screen modes are then set again from the same values before the scene changes.
		ScreenInfo.viewMode = this._settingPath[ 0 ];
		ScreenInfo.ChangeViewMode( this._settingPath[ 1 ]==1?true:false );
		ScreenInfo.setFullScreenMode( this._settingPath[ 2 ]==1?true:false );
		ScreenInfo.qualityMode = this._settingPath[ 3 ];
		settingData.settingDataAdd();
		if (this._settingPath[ 1 ] == 1) {
			ScreenInfo.ChangeViewMode( true );
		} else {
			ScreenInfo.ChangeViewMode( false );
		}
		if (this._settingPath[ 2 ] == 1) {
			ScreenInfo.setFullScreenMode( true );
		} else {
			ScreenInfo.setFullScreenMode( false );
		}
		SceneObject.ChangeScene( GameConfig.SCENE_GAME_TITLE, true);
	}

	//@-----@
	//戻る処理
	//@-----@
	private void goBack(){
		// Leaves ScreenInfo untouched, so edits made here are lost.
		SceneObject.ChangeScene( GameConfig.SCENE_GAME_TITLE, true );
	}
	
	//@-----@
	//シーン状態更新
	//@-----@
	public override void update(){
		if( this._drawFlag ){
			// Uses the same input scheme as the start menu: one step per press, then auto-repeat
			// every six frames after about 30 frames of holding. The shot key confirms and
			// DONT_KEY goes back.
			if(InputStatus.GetKey(InputStatus.UP_KEY)){
				if(!this._keyArray[0]){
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
			if (InputStatus.GetKey(InputStatus.DONT_KEY)) {
				if(!this._keyArray[5]){
					this._keyArray[5] = true;
					SoundPlayer.playSound( "test3.ogg", false );
					this.goBack();
				}
			}else{
				this._keyArray[5] = false;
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
		
		int i, m;
		for(m = this._settingVal.Length, i = 0; i < m; i++){
			if( this._settingVal[ i ] != null ){
				GraphicsSet.setSprite( this._settingVal[i] );
			}
		}
		
		int j, n;
		for(n = this._settingValObj.Length, j = 0; j < n; j++){
			if( this._settingValObj[ j ] != null ){
				GraphicsSet.setSprite( this._settingValObj[j] );
			}
		}
		
		//描画FPS表示
		string showFps = GameProcess.GetTexCode( FramerateAdjustment.FrameRate(), 2);
		// The frame-rate digits need two digit characters in GetTexCode's result, as in the start
		// menu.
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

	private int[] _settingPath;
	private int[] _optionMax;
	private int[] _optionNo;
	private Obj _mainScreen;
	private Obj _manual;
	private Obj[] _settingVal;
	private Obj[] _settingValObj;
	public int _ch;
	public int _cw;
}
