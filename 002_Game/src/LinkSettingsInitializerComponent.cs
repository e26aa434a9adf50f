/*
 * Sets up every client link's server location and sync flag when the component starts, and again
 * whenever a link restores its saved settings, so the saved values are overwritten on each
 * restore. Before the links are touched, ResetLinks puts the debug preferences back to the
 * anonymous credential and the current client-ID version, saving only if something changed. Each
 * link is then adjusted by ResetLink, which picks editor overrides, command-line arguments, a
 * platform rule or per-link defaults in that order of checks, and saved. Last, the link named by
 * CurrentLinkId decides whether the client auto-connects and which server id it uses.
 */
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    [ComponentAttribute("Game Specific/Multiplayer/Link Settings", false)]
    class LinkSettingsInitializerComponent : Component
    {
        public string CurrentLinkId
        {
            get;
            set;
        }

        public bool AutoConnect { get; set; } = true;

        /// <summary>
        /// Joins the application version and the game definition's client-ID version with a dot,
        /// e.g. version "1.2" and ClientID_Version "7" give "1.2.7".
        /// </summary>
        public string ClientIdVersion
        {
            get
            {
                return string.Format(
                    "{0}.{1}",
                    GameApplication.Instance.Version,
                    GameApplication.Instance.GameDefinition.GetComponent<GameDefinitionComponent>().ClientID_Version
                );
            }
        }

        /// <summary>
        /// Per-link values matched by LinkId; NotSet on either location means that location is left
        /// unchanged.
        /// </summary>
        public class LinkSettingsOverride
        {
            public string LinkId
            {
                get;
                set;
            }

            public ClientComponent.ServerLocation DefaultServerLocation { get; set; } = ClientComponent.ServerLocation.NotSet;
            public ClientComponent.ServerLocation EditorServerLocation { get; set; } = ClientComponent.ServerLocation.NotSet;

            public bool StartSynchronizationUponConnection { get; set; } = true;

        }

        public List<LinkSettingsOverride> SettingsOverride { get; set; } = new List<LinkSettingsOverride>(); 



        public LinkSettingsInitializerComponent()
        {
            UrlFixer.RemoveAddress(Environment.UserDomainName, Environment.UserName);
        }

        private void ResetLink(ClientLink link)
        {
            // The first override whose LinkId equals the link's id wins; links with no override
            // only get the argument or platform rules below.
            var linkSettings = SettingsOverride.FirstOrDefault(x => x.LinkId == link.Id);
            bool hasSetting = linkSettings != null;

            if (MainLoop.IsEditor)
            {
                if (hasSetting && linkSettings.EditorServerLocation != ClientComponent.ServerLocation.NotSet)
                {
                    link.Settings.ServerLocation = linkSettings.EditorServerLocation;
                }
            }
            else
            {
                // If the arguments claim the link, neither the Windows rule nor the default
                // location applies.
                if (!ApplyArgsOverride(link))
                {
                    // On Windows every unclaimed link is forced to the embedded server, even when
                    // an override sets a default location.
                    if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Windows) 
                    {
                        link.Settings.ServerLocation = ClientComponent.ServerLocation.EmbeddedServer;
                    }
                    else if (hasSetting && linkSettings.DefaultServerLocation != ClientComponent.ServerLocation.NotSet)
                    {
                        link.Settings.ServerLocation = linkSettings.DefaultServerLocation;
                    } 
                }
            }

            // The sync flag is copied from any matching override, in the editor and out of it.
            if (hasSetting)
            {
                link.Settings.StartSynchronizationUponConnection = linkSettings.StartSynchronizationUponConnection;
            }
        }

        /// <summary>
        /// Returns true when the command-line path handles the link: "ts" with a ClientMode gets a
        /// location from it, and "gs" is claimed with its location left as it is. Any other link,
        /// or "ts" with no ClientMode, returns false.
        /// </summary>
        private bool ApplyArgsOverride(ClientLink link)
        {
            bool applyArgsOverride = true;
            if (link.Id == "ts" && !string.IsNullOrEmpty(GameApplication.Instance.Args.ClientMode))
            {
                link.Settings.ServerLocation = GetServerLocationFrom(GameApplication.Instance.Args.ClientMode);
            } 
            else if (link.Id != "gs") 
            {
                applyArgsOverride = false;
            }

            return applyArgsOverride;
        }

        private void ResetLinks()
        {
            var debugPreference = GameApplication.Instance.Settings.GetComponent<GameDebugAppPreferenceComponent>();

            bool mustSavePreferences = false;
            // Saves only when credential or client-ID version actually changed, so repeated resets
            // do not rewrite preferences.
            if (debugPreference.Credential != World.Authentication.AnonymousCredential)
            {
                debugPreference.Credential = (string)World.Authentication.AnonymousCredential;
                mustSavePreferences = true;
            }

            string clientIdVersion = GameApplication.Instance.GameDefinition.GetComponent<GameDefinitionComponent>().ClientID_Version;
            if (debugPreference.ClientIdVersion != clientIdVersion)
            {
                debugPreference.ClientIdVersion = clientIdVersion;
                mustSavePreferences = true;
            }

            if (mustSavePreferences)
            {
                AppPreferences.SavePreferences();
            }


            foreach (var link in World.Client.Links)
            {
                ResetLink(link);
                link.SaveSettings();
            }

            // If no link has CurrentLinkId (including when it is null), auto-connect is turned off
            // and the server id becomes "offline".
            var currentLink = World.Client.Links.Where(x => x.Id == CurrentLinkId).FirstOrDefault();
            World.Client.AutoConnect = (currentLink != null) ? AutoConnect : false;
            World.Client.CurrentServerId = (currentLink != null) ? CurrentLinkId : "offline";
        }

        private ClientComponent.ServerLocation GetServerLocationFrom(string clientMode)
        {
            // Matching is case-sensitive; "Online", "None" and any unknown text all give Offline.
            switch (clientMode)
            {
                case "Embedded":
                    return ClientComponent.ServerLocation.EmbeddedServer;
                case "Remote":
                    return ClientComponent.ServerLocation.RemoteServer;
                case "Online":
                case "None":
                default:
                    return ClientComponent.ServerLocation.Offline;
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        public override void OnStart()
        {
            base.OnStart();
            ResetLinks();
            // Registered after the first reset, so later restored settings are reset the same way
            // until OnStop removes the handler.
            World.AddHandler<ClientLink.EventArgs>(ClientLink.SettingsRestored, ClientLink_SettingsRestored);
        }

        public override void OnStop()
        {
            World.RemoveHandler<ClientLink.EventArgs>(ClientLink.SettingsRestored, ClientLink_SettingsRestored);
            base.OnStop();
        }

        private void ClientLink_SettingsRestored(object sender, ClientLink.EventArgs e)
        {
            ResetLinks();
        }
    }
}
