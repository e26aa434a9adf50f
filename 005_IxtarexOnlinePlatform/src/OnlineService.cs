using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Service Structure
    /// </summary>
    /// <example>
    /// Fields that must be included for each service:
    /// <code>
    /// {
    ///     "name": "leaderboard",
    ///     "port": "80",
    ///     "version": "2.5.1",
    ///     "ssl": false,
    ///     "href": "/v2/leaderboards/www.testgame.com",
    ///     "bootstrap": false,
    ///     "gateway": "system"
    /// }
    /// </code>
    /// </example>
    public struct OnlineService
    {
        /// <summary>
        /// Holds the service name that the backend catalogue uses; a default-constructed value
        /// leaves it null.
        /// </summary>
        private string service;

        /// <summary>
        /// Returns if this service is relative to the federation server or to the website API.
        /// </summary>
        internal bool IsFedService { get; private set; }

        /// <summary>
        /// Private, so new instances come only from the static entries below or from FromName.
        /// </summary>
        private OnlineService(string service, bool fedService = true)
        {
            this.service = service;
            this.IsFedService = fedService;
        }

        /// <summary>
        /// Implicit convertion. Convert a service to its string name.
        /// </summary>
        public static implicit operator string(OnlineService service)
        {
            // Can return null for a default value, unlike ToString, which returns an empty string.
            return service.service;
        }

        /// <summary>
        /// Always marks the service as a federation service; non-federation entries exist only as
        /// the predefined statics.
        /// </summary>
        public static OnlineService FromName(string service)
        {
        	return new OnlineService(service);
        }

        public override string ToString()
        {
            return service ?? "";
        }
    
    	/// <summary>
        /// Online Environment Manager.
        /// </summary>
        public static OnlineService EnvironmentSwitcher { get { return environmentSwitcher; } }


        /// <summary>
        /// Game Portal info.
        /// </summary>
        public static OnlineService GamePortal { get { return gameportal; } }


        /// <summary>
        /// Ads Agency info.
        /// </summary>
        public static OnlineService AdsAgency { get { return adsAgency; } }


        /// <summary>
        /// Marketing Site info.
        /// </summary>
        public static OnlineService Marketing { get { return marketing; } }


        /// <summary>
        /// Ecommerce API root.
        /// </summary>
        public static OnlineService Ecommerce { get { return ecommerce; } }


        /// <summary>
        /// CRM API.
        /// </summary>
        public static OnlineService CrmIap { get { return crmIap; } }


        /// <summary>
        /// Tracking server info.
        /// </summary>
        public static OnlineService Tracking { get { return tracking; } }


        /// <summary>
        /// Pandora. Used to identify the current service.
        /// </summary>
        public static OnlineService Discovery { get { return discovery; } }


        /// <summary>
        /// Authentication server info.
        /// </summary>
        public static OnlineService Authentication { get { return authentication; } }

        
        /// <summary>
        /// Storage server info.
        /// </summary>
        public static OnlineService Storage { get { return storage; } }


        /// <summary>
        /// Leaderboard server info and URL.
        /// </summary>
        public static OnlineService Leaderboard { get { return leaderboard; } }


        /// <summary>
        /// Online Server Item.
        /// </summary>
        /// <remarks>
        /// Provides metadata for datacenter level services.
        /// </remarks>
        /// <example>
        /// <code>
        /// PUT /_discovery/services/configuration
        /// 
        /// {
        ///     "service":"configuration",
        /// 	"port":80,
        /// 	"version":"0.0.0.1",
        /// 	"ssl": false,
        /// 	"bootstrap": false,
        /// 	"gateway":"system"
        /// }
        /// </code>
        /// </example>
        public static OnlineService Alert { get { return alert; } }


        /// <summary>
        /// Configuration info.
        /// </summary>
        /// <remarks>
        /// Provides metadata for configuration level services.
        /// </remarks>
        /// <example>
        /// <code>
        /// {
        ///    "service": "configuration",
        ///    "href": "/v2/config/domain/game",
        ///    "gateway": "group",
        ///    "port": 80,
        ///    "version": "1.0.1",
        ///    "ssl": false
        /// }
        /// </code>
        /// </example>
        public static OnlineService Configuration { get { return configuration; } }


        /// <summary>
        /// Group Chat info.
        /// </summary>
        public static OnlineService GroupChat { get { return groupchat; } }


        /// <summary>
        /// Lobby info.
        /// </summary>
        public static OnlineService Lobby { get { return lobby; } }


        /// <summary>
        /// Https Lobby info.
        /// </summary>
        public static OnlineService HttpsLobby { get { return httpsLobby; } }

        /// <summary>
        /// Matchmaker info.
        /// </summary>
        public static OnlineService Matchmaker { get { return matchmaker; } }


        /// <summary>
        /// Session info.
        /// </summary>
        public static OnlineService Session { get { return session; } }


        /// <summary>
        /// Message info.
        /// </summary>
        public static OnlineService Message { get { return message; } }


        /// <summary>
        /// Social info.
        /// </summary>
        public static OnlineService Social { get { return social; } }


        /// <summary>
        /// Asset info.
        /// </summary>
        public static OnlineService Asset { get { return asset; } }


        /// <summary>
        /// GameStats is a federation service, and it appears in FedServices.
        /// </summary>
        public static OnlineService GameStats { get { return gameStats; } }

        /// <summary>
        /// Field initializers run in textual order, and FedServices comes after them, so the list
        /// sees filled-in values. Moving the list above these fields would fill it with default
        /// entries whose names are null.
        /// </summary>
        static readonly OnlineService environmentSwitcher = new OnlineService("eve", true);
        static readonly OnlineService discovery = new OnlineService("pandora", false);
        static readonly OnlineService gameportal = new OnlineService("game_portal", false);
        static readonly OnlineService adsAgency = new OnlineService("ads_agency", false);
        static readonly OnlineService marketing = new OnlineService("marketing_site", false);
        static readonly OnlineService ecommerce = new OnlineService("ecomm_api_root", false);
        static readonly OnlineService crmIap = new OnlineService("crm_iap", false);
        static readonly OnlineService tracking = new OnlineService("etsv2", false);
        static readonly OnlineService authentication = new OnlineService("auth", true);
        static readonly OnlineService storage = new OnlineService("storage", true);
        static readonly OnlineService leaderboard = new OnlineService("leaderboard", true);
        static readonly OnlineService alert = new OnlineService("alert", true);
        static readonly OnlineService configuration = new OnlineService("config", true);
        static readonly OnlineService groupchat = new OnlineService("groupchat", true);
        static readonly OnlineService lobby = new OnlineService("lobby", true);
        static readonly OnlineService httpsLobby = new OnlineService("https_lobby", true);
        static readonly OnlineService matchmaker = new OnlineService("matchmaker", true);
        /// <summary>
        /// The Session entry has IsFedService set to false but is still listed in FedServices, so
        /// the flag and the list do not agree for it.
        /// </summary>
        static readonly OnlineService session = new OnlineService("federation", false);
        static readonly OnlineService message = new OnlineService("message", true);
        static readonly OnlineService social = new OnlineService("social", true);
        static readonly OnlineService asset = new OnlineService("asset", true);
        static readonly OnlineService gameStats = new OnlineService("game_stats", true);

        /// <summary>
        /// A list of services associated to Federation.
        /// </summary>
        public static List<OnlineService> FedServices = new List<OnlineService>()
        {
            Authentication,
            Storage,
            Leaderboard,
            Alert,
            Configuration,
            GroupChat,
            Lobby,
            HttpsLobby,
            Matchmaker,
            Session,
            Message,
            Social,
            Asset,
            GameStats
        };
    }
}
