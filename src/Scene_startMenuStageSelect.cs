/*
 * Lists saved stages as scrolling rows and starts the chosen one. For each of GameSaveData.stack
 * entries, init rebuilds a stage number, its score from GameSaveData.getStageScore and four icons
 * from getStageLove. It places the selected row at y 0 and hides rows more than two away from it.
 * moveCursor scrolls all rows by 6 units per step and keeps the score and icons in step with the
 * number row. Confirming records the index in GameData, switches to the loading scene and starts
 * DataLoader.StageModelLoad with a callback that switches to SCENE_STAGE. Cancelling returns to
 * SCENE_GAME_TITLE and resets the selection.
 */
using System;
using System.Collections;

public class Scene_startMenuStageSelect: Scene
{
	//@-----@
	//コンストラクタ
	//@-----@
	public Scene_startMenuStageSelect()
	{
	}

	//@-----@
	//シーン開始時処理
	//@param	prm	BootLoaderからの引き継ぎプロパティ
	//@param _registFunc	データ登録処理
	//@-----@
	public override void init( Hashtable prm=null, RegistFunc _registFunc=null ){
		// All flags start true, so keys held on entry wait for a release before they act.
		this._keyArray = new bool[]{ true, true, true, true, true, true };
		// Only the background and manual sprites are kept between visits; the row objects are
		// recreated on every init.
		if( this._first ){
			this._first = false;

			this._mainScreen = new Obj( 0,0,0 );
			this._mainScreen.image_index = GraphicsSet.GetGraphicsIndex( "mm_008" );
			this._mainScreen.ani_no = 0;
			this._mainScreen.alpha = 0.6f;

			this._manual = new Obj( 0,20,0 );
			this._manual.image_index = GraphicsSet.GetGraphicsIndex( "mm_010" );
			this._manual.ani_no = 6;
		}

		//数値読み取り
		int p=0;
		// _moveVal survives between inits, so rows are laid out from it: row i gets y = 6*_moveVal
		// - 6*i. For example, _moveVal 2 puts row 0 at 12, row 2 at 0 and row 4 at -12.
		float yVal = 6 * this._moveVal;
		this._stageCountList = new NumberObj[ GameSaveData.stack ];
		this._stageScoreList = new NumberObj[ GameSaveData.stack ];
		this._stageScoreImages = new Obj[ GameSaveData.stack ][];
		for (int j = GameSaveData.stack, i = 0; i < j; i++) {
			this._stageCountList[ i ] = new NumberObj();
			// Shows i+1, so stage numbers count from 1.
			this._stageCountList[ i ].Set(-24,0,0,i+1,1.0f,"mm_012");
			this._stageCountList[ i ].position.y = yVal-( 6 * i );
			this._stageCountList[ i ].DigitMarginSet(-1.2f);
			this._stageCountList[ i ].AlignSet(2);
			if( i == this._moveVal){
				this._stageCountList[ i ].alpha = 1.0f;
			} else {
				this._stageCountList[ i ].alpha = 0.3f;
			}
			// Rows outside _moveVal±2 are hidden, leaving at most five on screen; draw checks this
			// number-row flag to skip the score and icons of that row as well.
			if( i < this._moveVal-2 || i > this._moveVal+2 ){
				this._stageCountList[ i ].visible_f = false;
			}

			this._stageScoreList[ i ] = new NumberObj();
			this._stageScoreList[ i ].Set(2,0,0,GameSaveData.getStageScore(i),1.0f,"mm_012");
			this._stageScoreList[ i ].position.y = this._stageCountList[ i ].position.y;
			this._stageScoreList[ i ].alpha = this._stageCountList[ i ].alpha;
			this._stageScoreList[ i ].DigitMarginSet(-1.2f);
			this._stageScoreList[ i ].AlignSet(2);

			// Icon k sits at x = 10+6k (10, 16, 22, 28) and uses mm_004 frame 0, 1, 2 or 6,
			// replaced by frame 8 when getStageLove(i,k) returns 0.
			int[] maxVal = new int[]{ 0,1,2,6 };//単位,分,日,年
			this._stageScoreImages[ i ] = new Obj[ 4 ];
			for (int m = this._stageScoreImages[ i ].Length, k = 0; k < m; k++) {
				this._stageScoreImages[ i ][ k ] = new Obj( 0,0,0 );
				this._stageScoreImages[ i ][ k ].position.x = 10+( 6*k );
				this._stageScoreImages[ i ][ k ].position.y = this._stageCountList[ i ].position.y;
				this._stageScoreImages[ i ][ k ].scale.x = 0.5f;
				this._stageScoreImages[ i ][ k ].scale.y = 0.5f;
				this._stageScoreImages[ i ][ k ].image_index = GraphicsSet.GetGraphicsIndex( "mm_004" );
				this._stageScoreImages[ i ][ k ].ani_no = maxVal[k];
				this._stageScoreImages[ i ][ k ].alpha = this._stageCountList[ i ].alpha;
				if( GameSaveData.getStageLove(i,k) == 0 ){
					this._stageScoreImages[ i ][ k ].ani_no = 8;
				}
			}
			
			p++;
			if( p > 9 ){
				p = 0;
			}
		}
		
		this._cursorNo = 0;
		this._drawFlag = true;
	}
	
	//@-----@
	//選択肢移動処理
	//@param moveVal	移動する量
	//@-----@
	private void moveCursor( int moveVal ){
		bool area = false;
		// With zero rows, the upper clamp sets _moveVal to Length-1, which is -1.
		this._moveVal += moveVal;
		if( this._moveVal < 0 ){
			this._moveVal = 0;
			area = true;
		} else if( this._moveVal > this._stageCountList.Length-1 ){
			this._moveVal = this._stageCountList.Length-1;
			area = true;
		}
		
		// When the move was clamped nothing scrolls, since the selection did not change.
		if(!area){
			// Every row shifts by 6 per step in the move's direction. For example, moving down
			// (+1) from 0 to 1 lifts row 1 from -6 to 0, keeping the selected row at y 0 as init
			// places it.
			float val = 6 * moveVal;
			//Y軸を移動
			for (int j = this._stageCountList.Length, i = 0; i < j; i++) {
				//カーソルの移動
				if(this._stageCountList[ i ] != null){
					this._stageCountList[ i ].position.y += val;
				}
				//透明度を設定
				if( i == this._moveVal ){
					this._stageCountList[ i ].alpha = 1.0f;
				} else {
					this._stageCountList[ i ].alpha = 0.3f;
				}
				//表示可能エリア外の場合は処理しない
				if( i < this._moveVal-2 || i > this._moveVal+2 ){
					this._stageCountList[ i ].visible_f = false;
				} else {
					this._stageCountList[ i ].visible_f = true;
				}
				//設定を反映
				this._stageCountList[ i ].position.y = this._stageCountList[ i ].position.y;
				this._stageCountList[ i ].alpha = this._stageCountList[ i ].alpha;
				// The number row is the source of y and alpha; the score and icon sprites copy it,
				// so the whole row moves and fades together.
				this._stageScoreList[ i ].position.y = this._stageCountList[ i ].position.y;
				this._stageScoreList[ i ].alpha = this._stageCountList[ i ].alpha;
				for (int m = this._stageScoreImages[ i ].Length, k = 0; k < m; k++) {
					this._stageScoreImages[ i ][ k ].position.y = this._stageCountList[ i ].position.y;
					this._stageScoreImages[ i ][ k ].alpha = this._stageCountList[ i ].alpha;
				}
			}
		}
	}

	//@-----@
	//切り替え処理
	//@param moveVal	移動する量
	//@-----@
	private void moveValue( int moveVal ){
	}

	//@-----@
	//決定処理
	//@-----@
	private void goNext(){
		// The stage index is passed on through GameData.speedButtonType.
		GameData.speedButtonType = this._moveVal;
		GameData.maxSection = 0;
		// The scene switches to SCENE_LOADING before the load is started.
		SceneObject.ChangeScene( GameConfig.SCENE_LOADING, true );
		//曲
		int loadItemName = 7;
		int backCount = 0;
		// comp is static and created once, so every later confirm reuses the same delegate to cb.
		if( comp == null ){
			comp = new RegistFunc.func( cb );
		}
		DataLoader.StageModelLoad( loadItemName , backCount , new RegistFunc( comp ) );
	}

	//@-----@
	//読み込み完了処理
	//@-----@
	private static void cb( object obj ){
		// Runs when the RegistFunc handed to StageModelLoad is invoked; its argument is ignored.
		SceneObject.ChangeScene( GameConfig.SCENE_STAGE, true );
	}

	//@-----@
	//戻る処理
	//@-----@
	private void goBack(){
		SceneObject.ChangeScene( GameConfig.SCENE_GAME_TITLE, true );
		// Resetting _moveVal makes the next visit start with row 0 selected.
		this._moveVal = 0;
	}
	
	//@-----@
	//シーン状態更新
	//@-----@
	public override void update(){
		if( this._drawFlag ){
			// Input handling matches the other menus; up and down repeat while held, so the list
			// can be scrolled quickly.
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
		
		int i, j;
		for(j = this._stageCountList.Length, i = 0; i < j; i++){
			if(this._stageCountList[i].visible_f){
				//カウンター表示
				int k = this._stageCountList[ i ].DigitCount();
				int d;
				// The stage number always uses two digit slots and the score always uses eight.
				// Slots past DigitCount draw frame 0; for example, a two-digit score fills two
				// slots and the other six draw frame 0.
				for( d = 0; d < 2; d++ ){
					int l = 0;
					if( d < k ){
						l = this._stageCountList[ i ].Digit(d);
					}
					GraphicsSet.setSprite( this._stageCountList[ i ].DigitX(d), this._stageCountList[ i ].position.y, this._stageCountList[ i ].position.z, this._stageCountList[ i ].scale.x, this._stageCountList[ i ].alpha, this._stageCountList[ i ].image_index, l );
				}
				//スコア表示
				k = this._stageScoreList[ i ].DigitCount();
				for( d = 0; d < 8; d++ ){
					int l = 0;
					if( d < k ){
						l = this._stageScoreList[ i ].Digit(d);
					}
					GraphicsSet.setSprite( this._stageScoreList[ i ].DigitX(d), this._stageScoreList[ i ].position.y, this._stageScoreList[ i ].position.z, this._stageScoreList[ i ].scale.x, this._stageScoreList[ i ].alpha, this._stageScoreList[ i ].image_index, l );
				}
				k = this._stageScoreImages[ i ].Length;
				for( d = 0; d < k; d++ ){
					if( this._stageScoreImages[i][d].visible_f ){
						GraphicsSet.setSprite( this._stageScoreImages[i][d] );
					}
				}
			}
		}
		
		//描画FPS表示
		string showFps = GameProcess.GetTexCode( FramerateAdjustment.FrameRate(), 2);
		// The frame-rate digits require two digit characters from GetTexCode, as in the other
		// menus.
		GraphicsSet.setSprite( -43.4f, 23.9f, 0f, 0.2f, 1.0f, GraphicsSet.GetGraphicsIndex( "mm_002" ), System.Convert.ToInt32( showFps[0].ToString() ) );
		GraphicsSet.setSprite( -42.1f, 23.9f, 0f, 0.2f, 1.0f, GraphicsSet.GetGraphicsIndex( "mm_002" ), System.Convert.ToInt32( showFps[1].ToString() ) );
		GraphicsSet.WriteTextureBuffer_Out( -1, "" );
	}

	//@*****@
	//以下、プロパティ
	//@*****@

	private bool _first = true;
	private bool _drawFlag = true;
	private const int stack = 2;
	private const int maxStageCount = 2;
	private bool[] _keyArray;
	private int _cursorNo;
	private int _moveVal;
	/// <summary>
	/// A cached delegate to cb, shared by all instances.
	/// </summary>
	private static RegistFunc.func comp;

	private Obj _mainScreen;
	private Obj _manual;
	public int _ch;
	public int _cw;
	private NumberObj[] _stageCountList;
	private NumberObj[] _stageScoreList;
	/// <summary>
	/// Holds four icon sprites per row.
	/// </summary>
	private Obj[][] _stageScoreImages;
}
