   /*
    * Reads joystick 0 through OpenTK, reduces the left stick to four direction flags and the
    * buttons to pressed flags, and, only while no keyboard key is held, hands them to InputStatus
    * under keyboard key names so the pad drives the same entries as the keys. InitializeJoyStick
    * must run before GetJoyKey, because the axis and button tables it fills start out null. Button
    * states persist in static fields between polls.
    */
   using System;
   using OpenTK;
   using OpenTK.Graphics;
   using OpenTK.Graphics.OpenGL;
   using OpenTK.Input;
   
   internal static class JoyInput
   {
     private static JoystickAxis[] JoyAxis;
     private static JoystickButton[] JoyButton;
     private static bool[] PushButton;
   
     public static void InitializeJoyStick()
     {
       // JoyAxisCount's initializer has already run here, so the table has seven slots; GetJoyKey
       // reads only the first two.
       JoyAxis = new JoystickAxis[JoyAxisCount];
       JoyAxis[0] = JoystickAxis.Axis0; //左スティック X軸
       JoyAxis[1] = JoystickAxis.Axis1; //左スティック Y軸
       JoyAxis[2] = JoystickAxis.Axis2; //右スティック X軸
       JoyAxis[3] = JoystickAxis.Axis3; //右スティック Y軸
       JoyAxis[4] = JoystickAxis.Axis4; //十時キー X軸
       JoyAxis[5] = JoystickAxis.Axis5;
       JoyAxis[6] = JoystickAxis.Axis6;
   
       // PushButton is indexed in step with JoyButton, with slot i holding the last seen state of
       // button i.
       PushButton = new bool[JoyButtonCount];
       JoyButton = new JoystickButton[JoyButtonCount];
       JoyButton[0] = JoystickButton.Button0;  //×
       JoyButton[1] = JoystickButton.Button1;  //〇
       JoyButton[2] = JoystickButton.Button2;  //□
       JoyButton[3] = JoystickButton.Button3;  //△
       JoyButton[4] = JoystickButton.Button4;  //L1
       JoyButton[5] = JoystickButton.Button5;  //R1
       JoyButton[6] = JoystickButton.Button6;  //L2
       JoyButton[7] = JoystickButton.Button7;  //R2
       JoyButton[8] = JoystickButton.Button8;  //SELECT
       JoyButton[9] = JoystickButton.Button9;  //START
       JoyButton[10] = JoystickButton.Button10;  //左スティック押し込み
       JoyButton[11] = JoystickButton.Button11;  //右スティック押し込み
       JoyButton[12] = JoystickButton.Button12;  //PS
       }
   
     private static bool StickUp = false;
     private static bool StickDown = false;
     private static bool StickLeft = false;
     private static bool StickRight = false;
   
     private static int JoyAxisCount = 7;
     private static int JoyButtonCount = 13;
   
     public static void GetJoyKey()
     {
       //スティックの入力リセット
       StickUp = false;
       StickDown = false;
       StickLeft = false;
       StickRight = false;
   
       //スティックの入力をゲット
       int stickState_LX;
       JoystickState stickStatus_LX = Joystick.GetState(0);
       // Rounding turns the analogue value into -1, 0 or 1, so small deflections count as centred:
       // 0.6 becomes 1 and sets StickRight, while 0.4 becomes 0 and sets nothing. Math.Round
       // rounds halves to even, so exactly -0.5 also gives 0.
       stickState_LX = (int)System.Math.Round(stickStatus_LX.GetAxis(JoyAxis[0]));

       if (stickState_LX > 0)
       {
         StickRight = true;
       }
       else if (stickState_LX < 0)
       {
         StickLeft = true;
       }
   
       int stickState_LY;
       JoystickState stickStatus_LY = Joystick.GetState(0);
       stickState_LY = (int)System.Math.Round(stickStatus_LY.GetAxis(JoyAxis[1]));

       // A positive Y value counts as up here.
       if (stickState_LY > 0)
       {
         StickUp = true;
       }
       else if (stickState_LY < 0)
       {
         StickDown = true;
       }
   
   
       //ボタンの入力をゲット
       for (int i = 0; i < JoyButtonCount; i++)
       {
         JoystickState joyStatus = Joystick.GetState(0);
         if (joyStatus.IsButtonDown(JoyButton[i]))
         {
           PushButton[i] = true;
         }
         else if (Joystick.GetState(0).IsButtonUp(JoyButton[i]))
         {
           PushButton[i] = false;
         }
       }
   
       // Keyboard input wins: while any key is held, the pad's values are not written and
       // InputStatus keeps what the keys set. Only buttons 0 to 4 are forwarded; for example,
       // button 0 drives the same entry as the M key.
       if (KeyInput.NoKeyPress())
       {
         InputStatus.SetInputStatusInformation("W", StickUp);
         InputStatus.SetInputStatusInformation("S", StickDown);
         InputStatus.SetInputStatusInformation("A", StickLeft);
         InputStatus.SetInputStatusInformation("D", StickRight);
         InputStatus.SetInputStatusInformation("M", PushButton[0]);
         InputStatus.SetInputStatusInformation("K", PushButton[1]);
         InputStatus.SetInputStatusInformation("O", PushButton[2]);
         InputStatus.SetInputStatusInformation("L", PushButton[3]);
         InputStatus.SetInputStatusInformation("P", PushButton[4]);
       }
     }
    }
