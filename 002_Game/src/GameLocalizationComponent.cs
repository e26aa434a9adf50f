/*
 * Keeps the server's copy of a client's language in step with the client. When the first profile
 * loads on a client, the current language code is sent to the server through the remote
 * SetLanguageOnServer. SetClientAndServerLanguageAsync changes the local language first and pushes
 * it to the server only if that change succeeded. On the receiving side, the language is set from
 * the code and LanguageChangedEvent fires. FormatString hands formatting to the game formatter
 * with the current culture. The TestLanguage debug command prints the same string on the client
 * and the server.
 */
namespace Game
{
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Diagnostics;
    using Ixtarex.Util;
    using System;
    using System.Threading;
    using System.Threading.Tasks;
 
    public class GameLocalizationComponent : LocalizationComponent
    {
        public event EventHandler LanguageChangedEvent;
 
        protected override void OnCreate()
        {
            base.OnCreate();
            // The handler is registered here and also removed in OnDestroy, which covers the case
            // where no profile ever loaded.
            World.AddHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
        }
 
        protected override void OnDestroy()
        {
            base.OnDestroy();
            World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
        }
 
        private void ProfileLoaded(IRoutedEventNode sender, ProfileComponent.ProfileEventArgs e)
        {
            // The handler unsubscribes on its first call, so later profile loads do not send the
            // language again.
            World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
            if (!World.IsServer())
            {
                // Server instances skip this. The call is fire-and-forget, so profile loading does
                // not wait for the round trip, and it uses the world's cancellation token.
                MoreAsync.FireAndForgetTask(SetLanguageOnServer(World.CancellationToken, Language.LanguageCode));
            }
        }
 
        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true)]
        public async Task SetLanguageOnServer(CancellationToken ct,string language)
        {
            // When ShouldInvoke is set, the call is forwarded with the same arguments and returns
            // without changing anything locally. Otherwise the body below runs here.
            RemoteRequestContext remoteRequest = this.RemoteRequest(nameof(SetLanguageOnServer));
            if(remoteRequest.ShouldInvoke)
            {
                await remoteRequest.InvokeAsync(new object[] { ct, language });
                return;
 
            }
 
            // The code is lowercased before lookup, so "EN" is looked up as "en".
            Language = LanguageInfo.FindLanguage(language.ToLower());
 
 
            // Subscribers get the sender and null event args.
            LanguageChangedEvent?.Invoke(this, null);
        }
 
        public async Task<SetLanguageResult> SetClientAndServerLanguageAsync(LanguageInfo lang, CancellationToken ct)
        {
 
            SetLanguageResult result = await SetLanguageAsync(lang, ct);
            // If the local change fails, the server is not told and the failing result is
            // returned.
            if (result == SetLanguageResult.OK)
            {
                await SetLanguageOnServer(ct, lang.LanguageCode);
            }
            return result;
        }
 
        public string FormatString(LocId locId, System.Collections.Generic.Dictionary<string, object> formatParamsDictionary)
        {
            // The world's formatter must be a GameLocalizationFormatterComponent, or comp is null.
            GameLocalizationFormatterComponent comp = World.LocalizationFormatter as GameLocalizationFormatterComponent;
 
            // A fresh, empty LocParams is passed on each call; the arguments come only from the
            // dictionary.
            return comp.FormatString(Culture, locId, new LocParams(), formatParamsDictionary);
        }
 
 
        [Debug("TestLanguage")]
        public static async void TestLanguage()
        {
            String locStr = (GameApplication.Instance.World.Localization as GameLocalizationComponent).FormatString("menu.inbox_message_cc_gift_title");
            Console.WriteLine($"--------------------------------------------CLIENT [{locStr}]");
            // The client string is printed first, then the same key is formatted and printed on
            // the server side.
            await (GameApplication.Instance.World.Localization as GameLocalizationComponent).TestLanguageOnServer(GameApplication.Instance.World.CancellationToken);
        }
 
        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true)]
        public async Task TestLanguageOnServer(CancellationToken ct)
        {
            RemoteRequestContext remoteRequest = this.RemoteRequest(nameof(TestLanguageOnServer));
            if (remoteRequest.ShouldInvoke)
            {
                await remoteRequest.InvokeAsync(new object[] { ct });
                return;
 
            }
 
            String locStr = FormatString("menu.inbox_message_cc_gift_title");
            Console.WriteLine($"--------------------------------------------SERVER [{locStr}]");
        }
    }
}
