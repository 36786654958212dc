   
   /*
    * Tracks which of a fixed list of key names is held, fed by KeyDown and KeyUp calls, and
    * mirrors each change into InputStatus under the same name. Names match only by exact string
    * equality against Keyset, so a name outside the list is ignored and InputStatus is not
    * touched. KeyInit must run first: until then KeyCount is 0, so every loop does nothing,
    * CheckKey returns false and NoKeyPress returns true. JoyInput relies on NoKeyPress to decide
    * whether the pad may write its state.
    */
   using OpenTK;
   using OpenTK.Graphics;
   using OpenTK.Graphics.OpenGL;
   using OpenTK.Input;
   
   internal static class KeyInput
   {
     //-----------------------------------------------
     // パブリック変数／メソッドの宣言エリア
     //-----------------------------------------------
     #region パブリック変数／メソッドの宣言エリア
     public static void KeyInit()
     {
       //キーの種類をセット
       Keyset = new[]
       {
        "Q",
        "W",
        "E",
        "R",
        "T",
        "Y",
        "U",
        "I",
        "O",
        "P",
        "A",
        "S",
        "D",
        "F",
        "G",
        "H",
        "J",
        "K",
        "L",
        "Z",
        "X",
        "C",
        "V",
        "B",
        "N",
        "M",
        "F1",
        "F2",
        "F3",
        "F4",
        "F5",
        "F6",
        "F7",
        "F8",
        "F9",
        "F10",
        "D1",
        "D2",
        "D3",
        "D4",
        "D5",
        "D6",
        "D7",
        "D8",
        "D9",
        "D0",
        "OemMinus",
        "Oem7",
        "Oem5",
        "Back",
        "Oemtilde",
        "OemOpenBrackets",
        "Return",
        "Oemplus",
        "Oem1",
        "Oem6",
        "ShiftKey, Shift",
        "Oemcomma",
        "OemPeriod",
        "OemQuestion",
        "OemBackslash",
        "ControlKey, Control",
        "Menu, Alt",
        "Space"
  };
  // キーの種類の数をセット
  KeyCount = Keyset.Length;

  // pushKeys配列をKeysetの個数分確保する
  pushKeys = new bool[KeyCount];

  //全要素にfalseを代入（キーボードが押されていない状態を作る）
  for (int i = 0; i < KeyCount; i++)
  {
    pushKeys[i] = false;
  }

       }

       //キーが押されているかのチェック
       public static void KeyDown(string keyname)
       {
         // Keyset holds no duplicate names, so at most one slot matches; the loop still runs to
         // the end.
         for (int i = 0; i < KeyCount; i++)
         {
           if (keyname == Keyset[i])
           {
             pushKeys[i] = true;
             InputStatus.SetInputStatusInformation(keyname, true);
           }

         }
       }

       //キーが押されていないかのチェック
       public static void KeyUp(string keyname)
       {
         for (int i = 0; i < KeyCount; i++)
         {
           if (keyname == Keyset[i])
           {
             pushKeys[i] = false;
             InputStatus.SetInputStatusInformation(keyname, false);
           }
         }
       }

       //引数のキーが押されているかチェック
       public static bool CheckKey(string CheckKey)
       {
         for (int i = 0; i < KeyCount; i++)
         {
           if (CheckKey == Keyset[i])
           {
             // Returns the stored state of the first matching name; an unknown name falls through
             // to false.
             return pushKeys[i];
           }
         }
         return false;
       }

       public static bool NoKeyPress()
       {
         int keyOnceCount = 0;
         // Counts every held key; for example, with W and A held the count is 2 and the method
         // returns false. The result is also kept in noKey.
         for (int i = 0; i < KeyCount; i++)
         {
           if (true == pushKeys[i])
           {
             keyOnceCount++;
           }
         }
         if (keyOnceCount > 0)
         {
           noKey = false;
         }
         else
         {
           noKey = true;
         }
         return noKey;
       }

     #endregion
     //-----------------------------------------------
     // パブリック変数／メソッドの宣言エリア　
     //-----------------------------------------------

     //-------------------------------------------------
     //プライベート変数／メソッドの宣言エリア
     //-------------------------------------------------
     #region プライベート変数／メソッドの宣言エリア
     private static string[] Keyset;
           /// <summary>
           /// Zero until KeyInit sets it to Keyset's length, which bounds every loop over pushKeys.
           /// </summary>
           private static int KeyCount = 0;
           private static bool[] pushKeys;
           private static bool noKey = false;

     #endregion
     //-------------------------------------------------
     //プライベート変数／メソッドの宣言エリア
     //-------------------------------------------------
    }
