/*
 * Shows the results of a finished stage. init takes the Hashtable built by the stage scene, picks
 * the balloon by comparing score with clearScore, fills five number rows and writes unlock, score
 * and item counts to the save data. update runs a timed reveal through animationType 0 to 3 (title
 * fade and shrink, window opening, rows one at a time, balloon), and SHOT jumps straight to the
 * final state. In state 3 either SHOT or DONT returns to the title. UI objects are created on the
 * first init and reused, so per-visit values are reset on every call.
 */
using System;
using System.Collections;

using OpenTK;

/* 
 * ステージ終了シーン
 * 
 */
public class Scene_stageEnd : Scene
{
	//
	bool isInit;

	//
	int animationType;
	int animationWait;

	//オブジェクトたち
	Obj[] itemFont;
	NumberObj[] scoreObj;

	/// <summary>
	/// Edge latches: slot 0 for SHOT, slot 1 for DONT; cleared on each init.
	/// </summary>
	bool[] isButtonPush;

	Obj clear;

	Obj wBallun;
	WindowObj wBase;
	Obj wArrow;
	Obj wArrow2;

	Obj lamp;

	//%%%%コンストラクタ
	public Scene_stageEnd()
	{

	}

	/* argument
	 * Hashtable:ステージ情報
	 * 
	 */
	public override void init(Hashtable arguments = null,RegistFunc callbackRegist=null)
	{
		//
		this.isButtonPush = new bool[2];

		//初期化
		if (isInit == false)
		{
			// Objects are created only once; everything set after this block is reset on each
			// visit.
			isInit    = true;

			this.lamp = new Obj( 0, 0.0f, 0.0f);
			lamp.image_index = GraphicsSet.GetGraphicsIndex( "mm_007" );
			lamp.opacity = 0.5f;

			this.clear = new Obj( 0.0f, 0.0f, 0.0f);
			clear.image_index = GraphicsSet.GetGraphicsIndex( "mm_008" );

			this.wBase = new WindowObj();

			this.wBallun = new Obj(  21.0f,16.0f, 0.0f );
			wBallun.image_index = GraphicsSet.GetGraphicsIndex( "mm_009" );
			wBallun.motion = 2;

			this.wArrow   = new Obj( -20.0f,10.0f, 0.0f );
			wArrow.image_index = GraphicsSet.GetGraphicsIndex( "mm_002" );
			wArrow.motion = 10;

			this.wArrow2  = new Obj( -20.0f,-10.0f, 0.0f );
			wArrow2.image_index = GraphicsSet.GetGraphicsIndex( "mm_002" );
			wArrow2.motion = 10;

			int itemCount = 5;

			scoreObj = new NumberObj[itemCount];

			for(int i=0;i < itemCount;i++){
				scoreObj[i] = new NumberObj();
			}

			this.itemFont = new Obj[itemCount];

			for(int i=0;i < itemCount;i++){
				itemFont[i] = new Obj(0.0f,0.0f,0.0f);
				itemFont[i].image_index = GraphicsSet.GetGraphicsIndex("mm_004");
				itemFont[i].scale.x = 0.6f;
				itemFont[i].scale.y = 0.6f;
				itemFont[i].motion = i;
			}


		}//init

		// A random motion for the title sprite, offset by one from RandomRange(4).
		this.clear.motion = GameProcess.RandomRange(4)+1;

		this.clear.opacity   = 0.0f;
		this.clear.scale.x   = 2.0f;
		this.clear.scale.y   = 2.0f;


		//ウィンドウ
		wBase.InitDisplay();

		// Motion 2 only when score is strictly above clearScore; an equal score gets motion 1.
		if (Convert.ToInt32(arguments[ "score" ]) > Convert.ToInt32(arguments[ "clearScore" ]))
		{
			wBallun.motion = 2;
		}
		else
		{
			wBallun.motion = 1;
		}

		wBallun.opacity = 0.0f;
		wBallun.scale.x = 1.6f;
		wBallun.scale.y = 1.6f;

		scoreObj[0].initNumberObj( 6.0f,16.0f, 0.0f, Convert.ToInt32(arguments[ "item0" ]), 0.6f, "mm_002");
		scoreObj[1].initNumberObj( 6.0f,8.0f,  0.0f, Convert.ToInt32(arguments[ "item1" ]), 0.6f, "mm_002");
		scoreObj[2].initNumberObj( 6.0f,0.0f,  0.0f, Convert.ToInt32(arguments[ "item2" ]), 0.6f, "mm_002");
		// The fourth row shows item3 and item4 combined.
		scoreObj[3].initNumberObj( 6.0f,-8.0f, 0.0f, Convert.ToInt32(arguments[ "item3" ])+Convert.ToInt32(arguments[ "item4" ]), 0.6f, "mm_002");
		scoreObj[4].initNumberObj( 16.0f,-16.0f,  0.0f, Convert.ToInt32(arguments[ "score" ]), 0.6f, "mm_002");

		//アイテム名の位置
		itemFont[0].pos.x = scoreObj[0].pos.x - 14.0f;
		itemFont[1].pos.x = scoreObj[1].pos.x - 14.0f;
		itemFont[2].pos.x = scoreObj[2].pos.x - 14.0f;
		itemFont[3].pos.x = scoreObj[3].pos.x - 14.0f;

		// The score row label sits further left to clear its eight digits, and motion 7 replaces
		// the index set at creation.
		itemFont[4].pos.x = scoreObj[4].pos.x - 33.0f;
		itemFont[4].motion = 7;

		for(int i =0;i < scoreObj.Length;i++){
			// All rows start hidden; update reveals them one at a time.
			scoreObj[i].isOn = false;

			//右寄せ
			scoreObj[i].AlignSet(2);

			itemFont[i].pos.y = scoreObj[i].pos.y;
			itemFont[i].pos.z = scoreObj[i].pos.z;
			itemFont[i].isOn  = false;


		}


		this.animationType = 0;
		this.animationWait = 0;

		//ここでセーブデータ付け足し
		GameSaveData.UnlockStage(GameData.speedButtonType, Convert.ToInt32(arguments[ "stageLength" ]));
		GameSaveData.setStageScore(GameData.speedButtonType, Convert.ToInt32(arguments["score"]));
		GameSaveData.setItemGetAmount(GameData.speedButtonType, 0, Convert.ToInt32(arguments[ "item0" ]) );
		GameSaveData.setItemGetAmount(GameData.speedButtonType, 1, Convert.ToInt32(arguments[ "item1" ]) );
		GameSaveData.setItemGetAmount(GameData.speedButtonType, 2, Convert.ToInt32(arguments[ "item2" ]) );
		GameSaveData.setItemGetAmount(GameData.speedButtonType, 3, Convert.ToInt32(arguments[ "item6" ]) );

		GameSaveData.SaveDataSave();

	}//init

	//

	//
	public override void update()
	{
		//
		if (InputStatus.GetKey(InputStatus.SHOT_KEY))
		{
			// A fresh SHOT press leaves for the title in state 3; before that, it skips to the
			// final layout of every animated object.
			if (isButtonPush[0] == false)
			{
				if (animationType == 3)
				{
					SoundPlayer.play("test2.ogg", false);
					SceneObject.ChangeScene(GameConfig.SCENE_TATLE_TITLE, true);
				}
				else
				{
					//演出を飛ばす
					animationType = 3;

					clear.opacity = 1.0f;

					clear.scale.x = 1.0f;
					clear.scale.y = 1.0f;

					wBase.Expand();

					for (int i = 0; i < scoreObj.Length; i++)
					{
						scoreObj[i].isOn =  true;
						itemFont[i].isOn =  true;
					}

					wBallun.opacity = 1.0f;

					wBallun.scale.x = 0.9f;
					wBallun.scale.y = 0.9f;

				}

				isButtonPush[0] = true;
			}
		}
		else
		{
			isButtonPush[0] = false;
		}

		//
		if (InputStatus.GetKey(InputStatus.DONT_KEY))
		{
			if (isButtonPush[1] == false)
			{
				if (animationType == 3)
				{
					SoundPlayer.play("test2.ogg", false);
					SceneObject.ChangeScene(GameConfig.SCENE_TATLE_TITLE, true);
				}

				isButtonPush[1] = true;
			}
		}
		else
		{
			isButtonPush[1] = false;
		}

		// State 0: the title fades in by 0.03 per frame (34 frames to pass 1), shrinks by 1% per
		// frame from 2.0 (69 frames to drop below 1), then waits 60 frames before the window opens
		// step by step.
		if(animationType == 0){

			if (clear.opacity < 1.0f)
			{
				clear.opacity += 0.03f;

				if (clear.opacity > 1.0f)
				{
					clear.opacity = 1.0f;
					
					return;
				}

			}
			else if(clear.scale.x > 1.0f)
			{
				clear.scale.x *= 0.99f;
				clear.scale.y *= 0.99f;

				if(clear.scale.x < 1.0f)
				{
					clear.scale.x = 1.0f;
					clear.scale.y = 1.0f;
					return;
				}
			}
			else{
				
				if (animationWait == 60)
				{
					if (wBase.IsOpened() == false)
					{  
						wBase.UpdateOpening();
						return;
					}else{

						animationWait = 0;
						animationType = 1;
						return;
					}

				}else{
					//
					animationWait += 1;
				}
			}
		}else{

			if(animationType == 1){

				//アイテム演出
				if (animationWait == 0)
				{

					// State 1: every 20 frames one more label or number appears, label i at 40*i
					// and number i at 40*i+20; at 180 the balloon starts at 0.01 opacity.
					itemFont[0].isOn = true;
		
				}else if (animationWait == 20)
				{

					scoreObj[0].isOn = true;
				}
				else if (animationWait == 40)
				{	
					itemFont[1].isOn = true;
		
				}
				else if (animationWait == 60)
				{

					scoreObj[1].isOn = true;
				}
				else if (animationWait == 80)
				{	
					itemFont[2].isOn = true;
		
				}
				else if (animationWait == 100)
				{

					scoreObj[2].isOn = true;
				}
				else if (animationWait == 120)
				{	
					itemFont[3].isOn = true;
		
				}
				else if (animationWait == 140)
				{
					scoreObj[3].isOn = true;
				}
				else if (animationWait == 160)
				{	
					itemFont[4].isOn = true;
		
				}
				else if (animationWait == 180)
				{
					scoreObj[4].isOn = true;

					wBallun.opacity = 0.01f;
					
					animationType = 2;
				}

				animationWait += 1;

				return;

			}else{

				//吹き出し
				if (animationType == 2)
				{
					// Growing by 10% per frame from 0.01, opacity needs 49 frames to reach 1;
					// meanwhile the scale shrinks from 1.6 to about 0.885 and is then set to 0.9.
					wBallun.opacity *= 1.1f;

					wBallun.scale.x *= 0.988f;
					wBallun.scale.y *= 0.988f;

					if (wBallun.opacity >= 1.0f)
					{
						wBallun.opacity = 1.0f;
						wBallun.scale.x = 0.9f;
						wBallun.scale.y = 0.9f;

						animationType = 3;
					}
				}
			}

		}

	}//update

	//

	//

	public override void draw()
	{
		GraphicsSet.WriteTextureBuffer_In("");

		//
		GL_Graphics.glitSide(0);
		GraphicsSet.SelectViewMatrix(false);

		GraphicsSet.drawQuad2(clear);

		GraphicsSet.drawQuad2(wArrow);
		GraphicsSet.drawQuad2(wArrow2);

		GraphicsSet.drawQuad2(wBase);

		var length   = scoreObj.Length;
		
		GL_Graphics.glitLayer(0);

		// itemFont and scoreObj both hold five entries, so one loop serves both.
		for (int i = 0; i < length; i++){
			
			//値が書かれている桁数取得して
			if(scoreObj[i].isOn == true)
			{
				int ketaKazu = scoreObj[i].DigitCount();
				// Item rows draw three digit slots and the score row eight; slots at or past
				// DigitCount show 0.
				var max = 3;
				if(i == 4){
					max = 8;
				}
				int scoredGihe;

				for(int j = 0; j < max;j++){
					scoredGihe = 0;

					if(j < ketaKazu){
						scoredGihe = scoreObj[i].Digit(j);
					}
					GraphicsSet.drawQuadNumber(scoreObj[i].DigitX(j), scoreObj[i].pos.y,scoreObj[i].pos.z,
                                     scoreObj[i].scale.x,scoreObj[i].opacity, scoreObj[i].image_index,scoredGihe);
			
				}
			}

			if (itemFont[i].isOn == true){

            	GraphicsSet.drawQuad2(itemFont[i]);
			}

		}

		//
		GraphicsSet.drawQuad2(wBallun);

		// Only the first two characters of the frame-rate code are drawn, each as one digit.
		string fpsStr = GameProcess.GetTexCode( FramerateAdjustment.FrameRate(),2 );
		GraphicsSet.drawQuadNumber(-43.4f, 23.9f, 0.0f, 0.2f, 1.0f, GraphicsSet.GetGraphicsIndex("mm_002"), Convert.ToInt32( fpsStr[0].ToString() ));
		GraphicsSet.drawQuadNumber(-42.1f, 23.9f, 0.0f, 0.2f, 1.0f, GraphicsSet.GetGraphicsIndex("mm_002"), Convert.ToInt32( fpsStr[1].ToString() ));

		GraphicsSet.WriteTextureBuffer_Out(-1,"");

	}//draw

}//end.class
