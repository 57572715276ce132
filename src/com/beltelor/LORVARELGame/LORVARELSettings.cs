using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame {
    /// <summary>
    /// Build-wide constants read by the shared game library. configurationUrls holds three hosts
    /// numbered 1 to 3 from idx+1, tried in that order. Analytics is always present, wrapped in
    /// F.some, and reuses appName and appVersion.
    /// </summary>
    public static class LORVARELSettings {
        /// <summary>
        /// Boolean used to indicate if game is for portrait or landscape orentiation
        /// 
        /// This value sets if device window allows to draw portrait oriented screen while device is put vertically
        /// </summary>
        public static readonly bool portrait = false;
        /// <summary>
        /// Integer that is used to set screen idle time.
        /// Use (-1) to never turn off screen.
        /// Any other value indicates number of sec. after which screen will be switched off.
        /// </summary>
        public static readonly int screenTimeout = -1;

        /// <summary>
        /// String that represents app name
        /// </summary>
        public static readonly string appName="Windy Way Turbo";
        
        /// <summary>
        /// String that represents marketing version of the app
        /// </summary>
        public static readonly string appVersion="1.0.3";

        /// <summary>
        /// Array of string indicating urls to configuraion file.
        /// 
        /// Game client will request these url in order.
        /// </summary>
		public static readonly string[] configurationUrls = F.arrayFill(3, idx=>string.Format("http://{0}.config.studio.example/configs/windy-way-turbo.json", idx+1));

        /// <summary>
        /// Data used to setup google analytics tracking.
        /// </summary>
        public static readonly Option<LORVARELGame.AnalyticsData> analytics = F.some(
                new LORVARELGame.AnalyticsData("UA-XXXXXXXX-X", appName, appVersion));
    }
}
