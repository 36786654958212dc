   /*
    * Keeps the machine from idling into sleep or the screen saver. CancelStandByMode does this by
    * telling Windows the system is in use and by injecting a zero-distance mouse move through
    * user32. Each call covers only one idle period, so it has to be repeated to keep working.
    */
   using System.Windows.Forms;
   
   using System.Runtime.InteropServices;

   internal static class StandbyMode
   {
     //---------------------------------------
     // スリープ防止コード
     //---------------------------------------
     #region スリープ防止コード
     [DllImport("kernel32.dll")]
     static extern ExecutionState SetThreadExecutionState(ExecutionState esFlags);

     public enum ExecutionState : uint
     {
       ES_NONE = 0,
       ES_SYSTEM_REQUIRED = 1,
       ES_DISPLAY_REQUIRED = 2,
       ES_CONTINUOUS = 2147483648,
     }
     #endregion
     //---------------------------------------------

     //---------------------------------------
     // スクリーンセーバ防止コード
     //---------------------------------------
     #region スクリーンセーバ防止コード
     private const int INPUT_MOUSE = 0;
     private const int INPUT_KEYBOARD = 1;

     [StructLayout(LayoutKind.Explicit)]
           private struct INPUT
     {
       [FieldOffset(0)]
       public int type;
       [FieldOffset(4)]
       public MOUSEINPUT mi;
     }

     private struct MOUSEINPUT
     {
       public int dx;
       public int dy;
       public int mouseData;
       public int dwFlags;
       public int time;
       public int dwExtraInfo;
     }

     [DllImport("user32.dll")]
     private static extern void SendInput(int nInputs, ref INPUT pInputs, int cbSize);
     #endregion
     //------------------------------------------

     //---------------------------------------
     //　スタンバイモードの防止メソッド
     //---------------------------------------
     #region スタンバイモードの防止メソッド
     public static void CancelStandByMode()
     {
       // Without ES_CONTINUOUS this flag only resets the system idle timer once, so the effect
       // lasts until the idle timeout elapses again.
       SetThreadExecutionState(ExecutionState.ES_SYSTEM_REQUIRED);
       INPUT[] inp = new INPUT[1];
       inp[0].type = INPUT_MOUSE;
       // Flag 1 marks a relative move; with dx and dy at 0 the pointer stays put while Windows
       // still registers user input.
       inp[0].mi.dwFlags = 1;
       inp[0].mi.dx = 0;
       inp[0].mi.dy = 0;
       SendInput(1, ref inp[0], Marshal.SizeOf(inp[0]));
     }
     #endregion
     //-------------------------------------------
    }
