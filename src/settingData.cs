   
   /*
    * Gathers the current screen mode, aspect, vertical sync and quality settings from ScreenInfo
    * into a Hashtable and saves them as JSON via JsonOut.
    */
   using Newtonsoft.Json;
   public static class settingData
   {
     public static void settingDataAdd()
     {
       System.Collections.Hashtable data = new System.Collections.Hashtable();
       data["screenMode"] = ScreenInfo.viewMode;
       data["aspectFlag"] = ScreenInfo.view169Flag;
       data["vSyncFlag"] = ScreenInfo.vSyncFlag;
       data["qualityMode"] = ScreenInfo.qualityMode;
   
       JsonOut.outputFile("sozai/st/Setting.json", data);
     }
   }
