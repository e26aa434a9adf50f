/*
 * Sets up the game definition from startup settings. On creation it adds the iOS DLC features when
 * DLC is in use on iOS, and outside the editor it excludes the "Exclusions" layer. On activation
 * it loads app preferences. A debug preference component on the "Settings" child can then override
 * the client id version, credentials, data center, client mode and crash log flag in the
 * application args. The client mode decides how the Anubis host is spawned and where the server
 * runs. Last, a ClientId from the args replaces the definition's own, and outside the editor in
 * China the splash screens switch to alternate images when those files exist.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using Newtonsoft.Json.Linq;
namespace Game
{
    internal class GameGameDefinitionComponent : GameDefinitionComponent
    {
        private const string SPLASH_SCREEN_CENSORED = "./Menus/assets/png/_splashScreen/splashScreen_default_chinese.png";
        private const string SPLASH_SCREEN_CENSORED_WIDE = "./Menus/assets/png/_splashScreen/splashScreen_wide_chinese.png";
 
        public string LegacyGameProfileSelector { get; set; }
 
        protected override void OnCreate()
        {
            base.OnCreate();
            GameDebugAppPreferenceComponent prefComponent = GameObject.GetChildByName("Settings")?.GetComponent<GameDebugAppPreferenceComponent>();
            if (GameApplication.UseDlc && PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.IOS)
            {
                GameApplication.Instance.AddDefaultDLCFeatures("ios");
            }
 
            if (!MainLoop.IsEditor)
            {
                // This is skipped in the editor, so the layer is not added to the global exclusion
                // list there.
                World.GlobalExcludeLayers.Add("Exclusions");
            }
        }
 
        public override void OnActivate()
        {
            base.OnActivate();
            // Preferences are loaded before the overrides below are read from the Settings
            // component.
            AppPreferences.LoadPreferences();
            GameDebugAppPreferenceComponent prefComponent = GameObject.GetChildByName("Settings")?.GetComponent<GameDebugAppPreferenceComponent>();
            // GetChildByName uses ?., so when there is no "Settings" child or it lacks the
            // component, prefComponent is null and every override below is skipped.
            if (prefComponent != null)
            {
                // Each override applies only when its field is non-empty; otherwise the current
                // value in the definition or args stays as it is.
                if (!string.IsNullOrEmpty(prefComponent.OverrideClientIdVersion))
                {
                    this.ClientID_Version = prefComponent.OverrideClientIdVersion;
                }
 
                if (!String.IsNullOrEmpty(prefComponent.OverrideCredential))
                {
                    GameApplication.Instance.Args.Credential = prefComponent.OverrideCredential;
                }
 
                if (!String.IsNullOrEmpty(prefComponent.OverridePassword))
                {
                    GameApplication.Instance.Args.Password = prefComponent.OverridePassword;
                }
 
                if (!String.IsNullOrEmpty(prefComponent.OverrideSilo))
                {
                    GameApplication.Instance.Args.DataCenter = prefComponent.OverrideSilo;
                }
 
                // An empty mode and "Undefined" both leave ClientMode and the Anubis settings
                // untouched. Any other mode besides the three below only sets ClientMode.
                if (!String.IsNullOrEmpty(prefComponent.ClientMode) && prefComponent.ClientMode != "Undefined")
                {
                    GameApplication.Instance.Args.ClientMode = prefComponent.ClientMode;
                    // Anubis host with no client
                    if (prefComponent.ClientMode == "QuickLaunch")
                    {
                        GameApplication.Instance.Args.AnubisCommand = ClientComponent.AnubisCommand.Spawn;
                        GameApplication.Instance.Args.ServerLocation = ClientComponent.ServerLocation.Local;
                    }
                    // Anubis host embedded in server
                    else if (prefComponent.ClientMode == "Embedded")
                    {
                        GameApplication.Instance.Args.AnubisCommand = ClientComponent.AnubisCommand.Spawn;
                        GameApplication.Instance.Args.ServerLocation = ClientComponent.ServerLocation.Host;
                        // If the server infos file is missing, the super credentials keep their
                        // previous values. Keys missing from the JSON give empty strings.
                        if (GameUtil.FileExists(GameAuthenticationComponent.ServerInfosPath))
                        {
                            JObject obj = Json.LoadObject(GameUtil.ReadAllText(GameAuthenticationComponent.ServerInfosPath));
                            GameApplication.Instance.Args.SuperCredential = obj.SafeGetString("SuperCredential", "");
                            GameApplication.Instance.Args.SuperPassword = obj.SafeGetString("SuperPassword", "");
                        }
                    }
                    // Anubis client connected to remote anubis host
                    else if (prefComponent.ClientMode == "Remote")
                    {
                        GameApplication.Instance.Args.AnubisCommand = ClientComponent.AnubisCommand.Spawn;
                        GameApplication.Instance.Args.ServerLocation = ClientComponent.ServerLocation.Remote;
                        string[] ipSplitted = prefComponent.RemoteIp.Split(':');
                        if (ipSplitted.Length > 1)
                        {
                            GameApplication.Instance.Args.RemoteIp = ipSplitted[0];
                            GameApplication.Instance.Args.Port = Convert.ToInt32(ipSplitted[1]);
                        }
                        else
                        {
                            GameApplication.Instance.Args.RemoteIp = prefComponent.RemoteIp;
                        }
                    }
                }
 
                // The crash log flag is copied whenever the component exists, whatever the client
                // mode.
                GameApplication.Instance.EnableCrashesLog = prefComponent.EnableCrashlogGeneration;
            }
 
            // This runs even without the preference component, so a ClientId given in the args
            // always replaces the definition's ClientID.
            if(!string.IsNullOrEmpty(GameApplication.Instance.Args.ClientId))
            {
                this.ClientID = GameApplication.Instance.Args.ClientId;
            }
 
            if (!MainLoop.IsEditor && World.IsChina())
            {
                // Each splash image falls back on its own to the current filename when its
                // alternate file does not exist.
                SplashScreenFilename = TalrolinStream.Exists(SPLASH_SCREEN_CENSORED) ? SPLASH_SCREEN_CENSORED : SplashScreenFilename;
                SplashWideScreenFilename = TalrolinStream.Exists(SPLASH_SCREEN_CENSORED_WIDE) ? SPLASH_SCREEN_CENSORED_WIDE : SplashWideScreenFilename;
            }
        }
    }
}
