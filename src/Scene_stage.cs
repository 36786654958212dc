/*
 * Runs one play session of a scrolling stage. For each speed setting it reads a JSON list of spawn
 * entries and spawns items from pooled arrays as the stage frame counter reaches each entry's
 * frame. It scores collisions between the player and those items. update steps through phases
 * driven by flags and counters: a ready countdown, acceleration to the configured speed, spawning,
 * an optional replay of the list, a slowdown once the list ends, and a short landing animation
 * before a result Hashtable goes to the stage-end scene. A pause menu replaces the whole update
 * while open. init must run before update and draw, since PreviusEnd drops the pools and list they
 * use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using OpenTK;
using Newtonsoft.Json;

public class Scene_stage : Scene
{
	//setFrameの終端(ステージ終了)
	public const int GENDO = -1;
	//setFrameの終端(最初から繰り返し)
	public const int KUREAR = -2;

	//
	JsonLoader gameSetting;

	//
	bool isInit;

	//
	bool isOption;
	bool isStageStart;
	/// <summary>
	/// Edge-trigger latches indexed by key: slot 2 for SHOT (jump and menu confirm), slot 3 for
	/// DONT (menu toggle); slots 0 and 1 are not read here.
	/// </summary>
	bool[] isKeyPress;
	bool isStageEnd;
	bool isStageLoop;

	/// <summary>
	/// Stage frame counter compared against each entry's frame; it advances by one per frame only
	/// while scrolling at full speed.
	/// </summary>
	int now_stageLength;
	/// <summary>
	/// Drives the progress bar; it follows now_stageLength while spawning and keeps counting while
	/// the remaining items clear the screen.
	/// </summary>
	int progressFrame;
	/// <summary>
	/// Denominator of the progress bar, computed once per init.
	/// </summary>
	int stageEnd_Wait;
	/// <summary>
	/// Index of the next setFrame entry to be placed.
	/// </summary>
	int now_itemNumber;

	float scrollMaxSpeed;
	float stageScroll_acceleration;
	float scrollSpeed;

	int speedType;
	/// <summary>
	/// Pause menu selection: true after LEFT, so SHOT returns to the title; false after RIGHT, so
	/// SHOT only closes the menu.
	/// </summary>
	bool getCursorPosition;

	/// <summary>
	/// Step of the closing animation, 0 to 4, advanced by update after scrolling has stopped.
	/// </summary>
	int endState;
	int endWait;
	int readyTime;
	int totalScore;

	/// <summary>
	/// Points per item kind, indexed by GetKind(); getItemNumber uses the same index, so kinds must
	/// stay within 0..6.
	/// </summary>
	int[] itemScore;
	int[] getItemNumber;

	//
	List<Obj> objList;

	//
	PlayerObj gamePlayer;
	ItemObj[] itemObj;
	EffectObj[] effectObj;
	NumberObj scoreObj;
	NumberEffectObj[] numberEffectObj;

	//UIオブジェクト
	Obj ka_ko;
	Obj star;
	Obj readyFont;
	Obj hand;
	Obj gameEndButton;
	Obj kaiDake;
	Obj frame0_1;
	Obj frame0_2;
	Obj optHand;
	Obj optLight;
	Obj optRight;
	Obj bg;
	Obj frame0_0;

	/// <summary>
	/// Next slot of each ring buffer; each wraps to 0 at its max and overwrites that slot whether
	/// or not it is still active.
	/// </summary>
	int itemObjNum;
	int effectObjNum;
	int numberEffectObjNum;

	int itemObjMaxNum = 200;
	int effectObjMaxNum = 10;
	int numberEffectObjMaxNum = 10;

	//%%%%%%%%%%%%%%%%%%%%
	public Scene_stage(){

		// Loaded once per scene instance; every later lookup reads the setFrame and option arrays
		// from it, indexed by the speed setting.
		this.gameSetting = new JsonLoader("sozai/st/GameSetting.json", false);

		this.itemScore = new int[7]{1000,100,50,-100,-100,0,500};
	}
	//
	public override void init(Hashtable arguments = null, RegistFunc callbackRegist = null)
	{
	//--------------------初期値--------------------
		this.isStageStart = false;
		this.isOption     = false;
		this.isStageEnd   = false;
		this.isStageLoop  = false;

		this.isKeyPress   = new bool[4];

		this.now_stageLength = 0;
		this.progressFrame   = 0;
		this.stageEnd_Wait   = 0;
		this.now_itemNumber  = 0;

		this.itemObjNum    = 0;
		this.effectObjNum  = 0;

		this.scrollSpeed     = 0.0f;

		this.endState  = 0;
		this.endWait   = 0;
		this.readyTime = 0;

		this.getItemNumber = new int[7];

		// The speed setting selects both the option block and the setFrame list used for the whole
		// run.
		this.speedType = GameData.speedButtonType;

		this.scrollMaxSpeed = (float)gameSetting.getData()[ "option" ][ speedType ][ "scrollMaxSpeed" ];
		// Reaching full speed from zero takes 120 increments; e.g. scrollMaxSpeed 3 gives 0.025
		// per frame. The ready phase adds a little speed first, so slightly fewer are needed.
		this.stageScroll_acceleration = scrollMaxSpeed / 120.0f;

		//ステージの長さ(最後のフレーム + 奥から届くまで)
		int frameIndex = 0;
		// Scans for the first sentinel entry; the list must contain one, or the loop keeps
		// indexing past its end. The entry before the sentinel gives the last spawn frame.
		while(true){

			int value = (int)gameSetting.getData()[ "setFrame" ][ speedType ][ frameIndex ][ "frame" ];

			if( value == GENDO || value == KUREAR ){
			
				this.stageEnd_Wait = (int)gameSetting.getData()[ "setFrame" ][ speedType ][ frameIndex - 1 ][ "frame" ];

				// Adds the frames an item needs at full speed to cover the 1000 units from its
				// spawn depth; e.g. last spawn frame 3000 with scrollMaxSpeed 2 gives 3000 + 500 =
				// 3500.
				this.stageEnd_Wait += (int)(1000.0f / scrollMaxSpeed);

				break;
			}
			frameIndex++;
		}

		//カメラ
		GraphicsSet.getInstance().cameraPos.x = 0.0f;
		GraphicsSet.getInstance().cameraPos.y = -60.0f;
		GraphicsSet.getInstance().cameraPos.z = -90.0f;
		GraphicsSet.getInstance().camera_angle.x = 16.0f;
		GraphicsSet.getInstance().camera_angle.y = 0.0f;
		GraphicsSet.getInstance().camera_angle.z = 0.0f;

		this.totalScore = 0;

		this.scoreObj = new NumberObj();
		this.scoreObj.initNumberObj(42.0f, 23.0f, 0.0f, 0, 0.3f ,"mm_002");

		//右寄せ
		this.scoreObj.AlignSet(2);

		//%%%%初期化%%%%
		if (isInit == false)
		{
			this.isInit = true;

			this.bg     = new Obj( 0.0f, 0.0f,0.0f);
			this.bg.image_index  = GraphicsSet.GetGraphicsIndex( "mm_007" );
			this.bg.opacity = 0.5f;

			this.frame0_0 = new Obj(0.0f,0.0f,0.0f);
			this.frame0_0.image_index = GraphicsSet.GetGraphicsIndex("mm_007");

			this.frame0_0.opacity = 0.3f;

			this.star      = new Obj( 0.0f, 0.0f,0.0f);
			this.star.image_index   = GraphicsSet.GetGraphicsIndex( "mm_001" );

			this.readyFont     = new Obj(0.0f,0.0f,20.0f);
			this.readyFont.image_index  = GraphicsSet.GetGraphicsIndex("ms_001");

			//影
			this.ka_ko     = new Obj(0.0f, 0.25f, 0.0f);
			this.ka_ko.angle.x   = 270.0f;
			this.ka_ko.image_index = GraphicsSet.GetGraphicsIndex("mm_003");
			this.ka_ko.motion = 6;
			this.ka_ko.opacity   = 0.4f;
			this.ka_ko.layer_index   = 2;

			this.frame0_1 = new Obj(-41.0f,-1.0f,0.0f);
			this.frame0_1.image_index = GraphicsSet.GetGraphicsIndex("mm_007");
			this.frame0_1.motion = 3;

			this.kaiDake     = new Obj( 32.6f, 22.9f, 0.0f);
			this.kaiDake.image_index  = GraphicsSet.GetGraphicsIndex( "mm_007" );
			this.kaiDake.motion = 1;
			this.kaiDake.opacity   = 0.8f;

			this.hand      = new Obj( 24.5f, 23.0f, 0.0f);
			this.hand.scale.x = 0.3f;
			this.hand.scale.y = 0.3f;
			this.hand.image_index   = GraphicsSet.GetGraphicsIndex( "mm_004" );

			this.gameEndButton = new Obj(40.0f, -21.0f, 0.0f);
			this.gameEndButton.scale.x = 0.5f;
			this.gameEndButton.scale.y = 0.5f;
			this.gameEndButton.image_index = GraphicsSet.GetGraphicsIndex("mm_004");

			this.frame0_2 = new Obj( -41.0f,17.5f, 0.0f);
			this.frame0_2.image_index = GraphicsSet.GetGraphicsIndex("mm_007");
			this.frame0_2.motion = 2;

			//オプション
			this.optHand = new Obj( 0.0f,15.0f, 0.0f);
			this.optHand.image_index = GraphicsSet.GetGraphicsIndex("mm_002");
			this.optHand.motion = 11;

			this.optLight = new Obj( -15.0f,0.0f,0.0f);
			this.optLight.image_index = GraphicsSet.GetGraphicsIndex("mm_002");
			this.optLight.motion = 12;

			this.optRight = new Obj(15.0f,0.0f, 0.0f);
			this.optRight.image_index = GraphicsSet.GetGraphicsIndex("mm_002");
			this.optRight.motion = 13;

		}
		// Hidden at each start; it is shown only after a kind 6 item is collected.
		this.gameEndButton.justDraw = false;

		this.gamePlayer = new PlayerObj();
		
		//アイテムオブジェクト
		this.itemObj = new ItemObj[itemObjMaxNum];
		for (int i = 0; i < itemObjMaxNum; i++)
		{
			this.itemObj[i] = new ItemObj();
		}

		//エフェクトオブジェクト
		this.effectObj = new EffectObj[effectObjMaxNum];
		for (int i = 0; i < effectObjMaxNum; i++)
		{
			this.effectObj[i] = new EffectObj();
		}

		this.numberEffectObj = new NumberEffectObj[numberEffectObjMaxNum];
		for (int i = 0; i < numberEffectObjMaxNum; i++)
		{
			this.numberEffectObj[i] = new NumberEffectObj();
		}

		// Only the player and the items go through the distance sort in draw; effects and UI are
		// drawn in fixed order.
		this.objList = new List<Obj>();
		this.objList.Add(gamePlayer);

		for (int i = 0; i < itemObjMaxNum; i++)
		{
			this.objList.Add(itemObj[i]);
		}
	}

	//
	// シーンが終わったとき
	public override void PreviusEnd()
	{
		// update and draw dereference these, so init has to run again before either is called.
		this.gamePlayer = null;
		this.itemObj    = null;
		this.effectObj  = null;
		this.numberEffectObj = null;

		this.objList    = null;
	}
	//
	// Updateループ
	public override void update()
	{
		// While the pause menu is open, none of the game logic below runs, so scrolling, items and
		// effects freeze.
		if(isOption == false){

			//プレイヤー操作
			if(isStageStart == true){

				// UP wins over DOWN and LEFT over RIGHT when both are held; each adds a small step
				// to the player's speed.
				if (InputStatus.GetKey(InputStatus.UP_KEY))
				{
					gamePlayer.AddSpeedZ(-0.05f);
				}
				else if (InputStatus.GetKey(InputStatus.DOWN_KEY))
				{
					gamePlayer.AddSpeedZ( 0.05f);
				}

				if (InputStatus.GetKey(InputStatus.LEFT_KEY))
				{
					gamePlayer.AddSpeedX(-0.05f);
				}
				else if (InputStatus.GetKey(InputStatus.RIGHT_KEY))
				{
					gamePlayer.AddSpeedX( 0.05f);
				}

				if (InputStatus.GetKey(InputStatus.SHOT_KEY))
				{
					if (isKeyPress[2] == false)
					{
						gamePlayer.Jump();
						isKeyPress[2] = true;
					}
				}
				else
				{
					// The jump latch clears only when SHOT is released with the player on the
					// ground, so holding SHOT or releasing it in the air still gives one jump per
					// landing.
					if(gamePlayer.pos.y == 0.0f)
						isKeyPress[2] = false;
				}

				if (InputStatus.GetKey(InputStatus.DONT_KEY))
				{
					if (isKeyPress[3] == false)
					{
						isOption = true;
						isKeyPress[3] = true;

						// Starting the backdrop at 0 lets the menu branch fade it in before
						// reading input; the cursor starts on the right option.
						bg.opacity = 0.0f;

						optLight.scale.x = 0.8f;
						optLight.scale.y = 0.8f;
						optRight.scale.x = 1.0f;
						optRight.scale.y = 1.0f;

						getCursorPosition = false;
					}
				}
				else
				{
					isKeyPress[3] = false;
				}
			}

			if(gamePlayer.isOn == true){

				gamePlayer.MoveUpdate();
			}

			for (int i = 0; i < itemObjMaxNum; i++)
			{
				if (itemObj[i].isOn == true)
				{
					itemObj[i].MoveUpdate();

					//当たり判定
					if ( (itemObj[i].pos.z + itemObj[i].select_size.z > gamePlayer.pos.z) && (itemObj[i].pos.z - itemObj[i].speed.z < gamePlayer.pos.z) &&
							GameProcess.CheckCollision(itemObj[i].pos,gamePlayer.pos,itemObj[i].select_size,gamePlayer.select_size) == true)
					{
						int score = itemScore[itemObj[i].GetKind()];

						totalScore += score;

						// Clamped to 0..99999999 so the total always fits the eight digits draw
						// shows; e.g. a total of 50 plus a -100 kind becomes 0, not -50.
						if (totalScore > 99999999)
						{
							totalScore = 99999999;
						}
						else if (totalScore < 0)
						{
							totalScore = 0;
						}

						scoreObj.SetArrayNumber(totalScore);

						// These per-kind counts go into the result Hashtable as item0 to item6.
						getItemNumber[itemObj[i].GetKind()]++;

						setEffectObj(itemObj[i].GetKind(),itemObj[i].pos.x,itemObj[i].pos.y + itemObj[i].Height(),
										gamePlayer.pos.z + 0.1f);

						// Kill runs before the GetKind() checks below, so those checks depend on
						// the kind surviving Kill.
						itemObj[i].Kill();

						// Kind 5 grants an extra jump in the air; kind 6 makes gameEndButton
						// visible.
						if (itemObj[i].GetKind() == 5)
						{
							gamePlayer.AirJump();
						}
						if(itemObj[i].GetKind() == 6)
						{
							gameEndButton.justDraw = true;
							gameEndButton.motion = 6;
						}
						// Kinds 3 and 4, the negative scores, play a different sound, show no
						// floating number and start the player's walk; every other kind shows its
						// score.
						if( (itemObj[i].GetKind() != 3) && (itemObj[i].GetKind() != 4) )
						{
							SoundPlayer.play("test2.ogg",false);

							setNumberEffect(score,itemObj[i].pos.x,itemObj[i].pos.y + itemObj[i].Height(),
										gamePlayer.pos.z + 0.1f);
						}
						else
						{
							SoundPlayer.play("test3.ogg",false);

							gamePlayer.StartWalk();
						}
					}
				}
			}

			for (int i = 0; i < effectObjMaxNum; i++)
			{
				if (effectObj[i].isOn == true)
				{
					effectObj[i].MoveUpdate();
				}
			}

			for (int i = 0; i < numberEffectObjMaxNum; i++)
			{
				if (numberEffectObj[i].isOn == true)
				{
					numberEffectObj[i].MoveUpdate();
				}
			}

			//スクロール
			readyFont.pos.z += scrollSpeed;

			if (readyFont.pos.z >= 1020.0f)
			{
				readyFont.pos.z -= 1000;
			}

			//進行度
			frame0_2.pos.y = ( 17.5f ) - ( (float)progressFrame / (float)stageEnd_Wait * 35.5f);

			//カメラをプレイヤーに合わせる
			GraphicsSet.getInstance().cameraPos.x = -(gamePlayer.pos.x*0.5f);

			if (isStageEnd == false && isStageLoop == false)
			{
				// Ready phase: for 31 frames the speed rises by 0.005 (to about 0.155) while
				// readyTime counts up, and the player's run count is set when it hits 30;
				// acceleration starts only afterwards.
				if (readyTime > 30)
				{
					if (scrollSpeed < scrollMaxSpeed)
					{
						scrollSpeed += stageScroll_acceleration;

						// Crossing full speed clamps it and enables player input; spawning starts
						// on the next frame.
						if (scrollSpeed > scrollMaxSpeed){

							scrollSpeed = scrollMaxSpeed;
							isStageStart = true;
							return;
						}
					}
					else
					{
						// Places every entry whose frame equals the current stage frame, calling
						// setStageObj until it reports nothing more for this frame, then advances
						// the stage frame.
						do{
						}while(setStageObj() == true);

						now_stageLength += 1;

						progressFrame = now_stageLength;

						return;
					}
				}
				else
				{
					scrollSpeed += 0.005f;
					readyTime += 1;

					if (readyTime == 30)
					{
						gamePlayer.RunCountSet(10);
					}
				}//ready待機画面
			}
			else
			{
				//繰り返し
				if (isStageLoop == true)
				{
					// Loop mode: the list is replayed only after every pooled item has gone
					// inactive; until then the progress bar keeps advancing.
					bool gamenaka = false;

					for (int i = 0; i < itemObjMaxNum; i++)
					{
						if (itemObj[i].isOn == true)
						{
							gamenaka = true;
							break;
						}
					}

					if (gamenaka == false)
					{
						// Set to -1 because the spawning branch compares before adding one, so
						// entries at frame 0 match on the frame after; progressFrame is reset to
						// this counter there, restarting the bar.
						now_stageLength = -1;
						now_itemNumber  = 0;
						isStageLoop     = false;

						return;
					}

					progressFrame += 1;
					return;
				}

				// After the list ends, scrolling continues while any item is active. Once all are
				// gone, the player takes a pose once and speed decays by 4% per frame until below
				// 0.01, then stops at 0.
				if (scrollSpeed > 0)
				{
					bool gamenaka = false;

					for (int i = 0; i < itemObjMaxNum; i++)
					{
						if (itemObj[i].isOn == true)
						{
							gamenaka = true;
							break;
						}
					}

					if (gamenaka == false)
					{
						if(isStageStart == true){

							isStageStart = false;

							gamePlayer.HeartPose();
						}

						scrollSpeed *= 0.96f;

						if (scrollSpeed < 0.01)
						{
							scrollSpeed = 0.0f;

							return;
						}
					}
					else
					{
						progressFrame += 1;
						return;
					}
				}
				else
				{
					//終了演出
					if (endState == 0)
					{
						gamePlayer.Jump();
						gamePlayer.motion = 0;
						endState++;
						return;
					}

					if (endState == 1)
					{
						if (gamePlayer.speed.y < 0.0f)
						{
							gamePlayer.FallPose();
							endState++;
							return;
						}
					}
					else if (endState == 2)
					{
						if (gamePlayer.pos.y == 0.0f)
						{
							gamePlayer.LandPose();
							endState++;
							return;
						}
					}
					else if (endState == 3)
					{
						endWait++;

						if (endWait == 120)
						{
							endState++;
							return;
						}
					}
					else if (endState == 4)
					{
						//結果画面へ
						Hashtable result = new Hashtable();
						result[ "stageLength" ] = gameSetting.getData()[ "stageLength" ];
						result[ "clearScore" ]  = gameSetting.getData()[ "option" ][ speedType ][ "clearScore" ];
						result[ "score" ] = totalScore;
						result[ "item0" ] = getItemNumber[0];
						result[ "item1" ] = getItemNumber[1];
						result[ "item2" ] = getItemNumber[2];
						result[ "item3" ] = getItemNumber[3];
						result[ "item4" ] = getItemNumber[4];
						result[ "item5" ] = getItemNumber[5];
						result[ "item6" ] = getItemNumber[6];

						// The stage-end scene gets the result right after the switch; its init
						// also writes the save data.
						SceneObject.ChangeScene(GameConfig.SCENE_STAGEEND, false);
						SceneObject.stage_g.init(result, null);
						return;
					}
				}
			}
		}
		else{
			//オプション画面
			if(bg.opacity < 0.5f){
				
				bg.opacity += 0.1f;
				return;
			}

			if(InputStatus.GetKey(InputStatus.LEFT_KEY)){

				optLight.scale.x = 1.0f;
				optLight.scale.y = 1.0f;
				optRight.scale.x = 0.8f;
				optRight.scale.y = 0.8f;

				getCursorPosition = true;

			}else if(InputStatus.GetKey(InputStatus.RIGHT_KEY)){

				optLight.scale.x = 0.8f;
				optLight.scale.y = 0.8f;
				optRight.scale.x = 1.0f;
				optRight.scale.y = 1.0f;

				getCursorPosition = false;
			}
			
			// SHOT always closes the menu and sets the jump latch, so the same press does not make
			// the player jump on return; with the left option selected it also switches to the
			// title scene.
			if (InputStatus.GetKey(InputStatus.SHOT_KEY))
			{
				isOption = false;

				isKeyPress[2] = true;

				if (getCursorPosition == true)
				{
					SceneObject.ChangeScene( GameConfig.SCENE_GAME_TITLE, true );
				}
			}

			// DONT closes the menu only on a fresh press; the latch also stops the press that
			// opened the menu from closing it at once.
			if (InputStatus.GetKey(InputStatus.DONT_KEY))
			{
				if (isKeyPress[3] == false)
				{
					isOption = false;
					isKeyPress[3] = true;
					return;
				}
			}
			else
			{
				isKeyPress[3] = false;
			}
		}

	}//update
	////////////////Utility

	//
	/* result
	 * 
	 * true  = 同じフレームにまだ配置するものがある
	 * false = このフレームの配置は終わり
	 * 
	 */
	bool setStageObj(){

		// Places the current entry at depth -1000 moving at the current scroll speed, then
		// inspects the next entry. For example, frames 10, 10, 25 at stage frame 10: the first
		// call places entry 0 and returns true, the second places entry 1 and returns false.
		if( (int)gameSetting.getData()[ "setFrame" ][ speedType ][ now_itemNumber ][ "frame" ] == now_stageLength )
		{
			setItemObj( (int)gameSetting.getData()[ "setFrame" ][ speedType ][ now_itemNumber ][ "type" ],
						(int)gameSetting.getData()[ "setFrame" ][ speedType ][ now_itemNumber ][ "x" ],
						(int)gameSetting.getData()[ "setFrame" ][ speedType ][ now_itemNumber ][ "y" ],
								-1000.0f,
						    scrollSpeed
                       );

            now_itemNumber++;

			//終了処理
			if( (int)gameSetting.getData()[ "setFrame" ][ speedType ][ now_itemNumber ][ "frame" ] == GENDO )
			{
				isStageEnd = true;
			}else if( (int)gameSetting.getData()[ "setFrame" ][ speedType ][ now_itemNumber ][ "frame" ] == KUREAR ){
			//繰り返し
				isStageLoop = true;
			}
			else if ((int)gameSetting.getData()[ "setFrame" ][ speedType ][ (now_itemNumber - 1) ][ "frame" ] == (int)gameSetting.getData()[ "setFrame" ][ speedType ][ now_itemNumber ][ "frame" ] ){
				return true;
			}

		}

		return false;

	}

	//アイテム(ゲームに存在するもの)用
	void setItemObj(int kind,float x, float y, float z, float speed){

		// For example, the 201st placement returns to slot 0 and reuses it even if that item is
		// still on screen.
		itemObj[itemObjNum].Set(x, y, z, kind, speed);

		itemObjNum++;

		if (itemObjNum >= itemObjMaxNum)
		{
			itemObjNum = 0;
		}
	}

	//エフェクト用
	void setEffectObj(int spriteKind, float x, float y, float z){
		
		effectObj[effectObjNum].Reset(x,y,z,spriteKind);

		effectObjNum++;

		if (effectObjNum >= effectObjMaxNum)
		{
			effectObjNum = 0;
		}
	}

	//数値エフェクト（+1000)
	void setNumberEffect(int value,float x, float y, float z){
		numberEffectObj[numberEffectObjNum].initNumberObj( x, y, z, value, 0.5f, "mm_002");

		numberEffectObjNum++;                          

		if (numberEffectObjNum >= numberEffectObjMaxNum)
		{
			numberEffectObjNum = 0;
		}
	}
	//

	public override void draw()
	{
		//カメラから遠い順に並べる
		Hashtable distanceIndex = new Hashtable();
		// Objects at exactly equal distances share one group, found through distanceIndex keyed by
		// the float distance, so each distance is listed once in distanceList.
		List<List<int>> distanceGroup = new List<List<int>>();
		List<float> distanceList = new List<float>();
		List<Obj> drawList = new List<Obj>();

		for (int i = 0; i < objList.Count; i++)
		{
			if (objList[i].justDraw == true)
			{
				// Distance is measured against the negated cameraPos on x and z only; y is
				// ignored.
				double distanceX = objList[i].pos.x - -GraphicsSet.getInstance().cameraPos.x;
				double distanceZ = objList[i].pos.z - -GraphicsSet.getInstance().cameraPos.z;

				float distance = (float)Math.Sqrt(distanceX * distanceX + distanceZ * distanceZ);

				if (distanceIndex[distance] == null)
				{
					distanceGroup.Add(new List<int>());
					int groupIndex = distanceGroup.Count - 1;
					distanceGroup[groupIndex].Add(i);
					distanceIndex[distance] = groupIndex;
					distanceList.Add(distance);
				}
				else
				{
					distanceGroup[(int)distanceIndex[distance]].Add(i);
				}
			}
		}

		distanceList.Sort();

		// Walking the sorted distances from the end adds the farthest group first, so nearer
		// objects are painted over farther ones.
		for (int i = distanceList.Count - 1; i >= 0; i--)
		{
			List<int> group = distanceGroup[(int)distanceIndex[distanceList[i]]];

			for (int j = 0; j < group.Count; j++)
			{
				drawList.Add(objList[group[j]]);
			}
		}

		GraphicsSet.WriteTextureBuffer_In("");

		//３次元座標
		GL_Graphics.glitSide(0);
		GL_Graphics.SetDepthMask(true);
		GraphicsSet.SelectViewMatrix(false);

		GraphicsSet.drawQuad2(star);

		GL_Graphics.glitSide(2);
		GraphicsSet.SelectViewMatrix(true);

		GraphicsSet.DrawObj_SpriteAll(readyFont);

		GL_Graphics.glitSide(0);
		GraphicsSet.SelectViewMatrix(true);

		//影
		ka_ko.pos.x = gamePlayer.pos.x;
		ka_ko.pos.z = gamePlayer.pos.z;

		GraphicsSet.drawQuad2(ka_ko);

		for (int i = 0; i < itemObjMaxNum; i++)
		{
			if (itemObj[i].isOn == true)
			{
				ka_ko.pos.x = itemObj[i].pos.x;
				ka_ko.pos.z = itemObj[i].pos.z;

				GraphicsSet.drawQuad2(ka_ko);
			}

		}

		for (int i = 0; i < drawList.Count; i++)
		{
				var obj = drawList[i];

				GL_Graphics.glitLayer(obj.layer_index);
				GL_Graphics.glitSide(0);
				GraphicsSet.SelectViewMatrix(true);

                // draw_mode 1 and 3 draw a model, 3 with glitSide(2); any other value draws a
                // quad.
                if (obj.draw_mode == 1) { 

				   GraphicsSet.DrawObj_mqo(obj);
				}
				else if (obj.draw_mode == 3)
				{
					GL_Graphics.glitSide(2);
					GraphicsSet.SelectViewMatrix(true);
					GraphicsSet.DrawObj_mqo(obj);
				}
				else{
	
					GraphicsSet.drawQuad2(obj);
				}
		}

		GL_Graphics.glitSide(0);
		GraphicsSet.SelectViewMatrix(true);
		
			for (int i = 0; i < effectObjMaxNum; i++)
			{
				if (effectObj[i].justDraw == true)
				{
					GL_Graphics.glitLayer(effectObj[i].layer_index);

					GraphicsSet.drawQuad2(effectObj[i]);
				}
			}

			GL_Graphics.glitLayer(0);
			for (int i = 0; i < numberEffectObjMaxNum; i++)
			{
				if (numberEffectObj[i].isOn == true)
				{
					int secketionAmount = numberEffectObj[i].DigitCount();

					// Each digit of a floating score is drawn as a separate quad at DigitX(j).
					for (int j = 0; j < secketionAmount; j++)
					{
						GraphicsSet.drawQuadNumber(numberEffectObj[i].DigitX(j), numberEffectObj[i].pos.y, numberEffectObj[i].pos.z,
                                                                numberEffectObj[i].scale.x, numberEffectObj[i].opacity, numberEffectObj[i].image_index, numberEffectObj[i].Digit(j)
                                                       );
					}
				}
			}
		GL_Graphics.glitSide(0);
		GraphicsSet.SelectViewMatrix(false);

		//UI
		GraphicsSet.drawQuad2(kaiDake);
		GraphicsSet.drawQuad2(hand);

		if(gameEndButton.justDraw == true)
			GraphicsSet.drawQuad2(gameEndButton);

		GraphicsSet.drawQuad2(frame0_1);
		GraphicsSet.drawQuad2(frame0_2);

        //スコア
		int ketaKazu = scoreObj.DigitCount();
		int scoredGihe;

		// Always eight slots; slots at or past DigitCount draw 0, so the score is padded to eight
		// places.
		for(int j = 0; j < 8;j++){
			scoredGihe = 0;

			if(j < ketaKazu){
				scoredGihe = scoreObj.Digit(j);
			}
			GraphicsSet.drawQuadNumber(scoreObj.DigitX(j), scoreObj.pos.y, scoreObj.pos.z,
                                     scoreObj.scale.x, scoreObj.opacity, scoreObj.image_index,scoredGihe);
			
		}

		GL_Graphics.glitSide(0);
		GraphicsSet.SelectViewMatrix(false);

		//オプション
		if (isOption == true)
		{
			GraphicsSet.drawQuad2(bg);

				// The menu options appear only once the backdrop has reached 0.5 after the fade in
				// update.
				if (bg.opacity == 0.5f)
				{
					GraphicsSet.drawQuad2(optHand);
					GraphicsSet.drawQuad2(optLight);
					GraphicsSet.drawQuad2(optRight);
				}
		}
		//フレームレート
		string fpsStr = GameProcess.GetTexCode( FramerateAdjustment.FrameRate(),2 );

		GraphicsSet.drawQuadNumber(-43.4f, 23.9f, 0.0f, 0.2f, 1.0f, GraphicsSet.GetGraphicsIndex("mm_002"), Convert.ToInt32( fpsStr[0].ToString() ));
		GraphicsSet.drawQuadNumber(-42.1f, 23.9f, 0.0f, 0.2f, 1.0f, GraphicsSet.GetGraphicsIndex("mm_002"), Convert.ToInt32( fpsStr[1].ToString() ));

		GraphicsSet.WriteTextureBuffer_Out(-1,"");


	}

}
