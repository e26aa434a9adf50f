// Stand-in for the native engine library "nativeengine", which is not rebuilt: the project's
// DllImport calls of that library reach these members instead (the callers name this class).
// Each native object is a managed state behind a GC handle, keeping what the callers set;
// strings handed back are ANSI copies that live as long as their object.
using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	internal static class NativeEngineLibrary
	{
		class CrmState
		{
			public int Instance;
			public string Config;
			public bool HasAds;
			public bool HasBanners;
			public IntPtr DataCenter;
			public IntPtr DataCenterCountry;
			public IntPtr ClientId;
		}

		static IntPtr crmJson = Marshal.StringToHGlobalAnsi("{}");

		static T State<T>(IntPtr self) => (T)GCHandle.FromIntPtr(self).Target;

		static void Replace(ref IntPtr text, string value)
		{
			if (text != IntPtr.Zero)
				Marshal.FreeHGlobal(text);
			text = value == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(value);
		}

		/// <summary>
		/// A memory stream over a caller's buffer (its size is the data; it cannot grow) or over
		/// memory of its own, which grows as it is written.
		/// </summary>
		class MemoryStreamState
		{
			public IntPtr Buffer;
			public int Capacity;
			public int Length;
			public int Position;
			public bool Owned;
			public bool DeleteWhenDestroyed;
		}

		public static IntPtr TalrolinMemoryStream_private_Construct(bool deleteWhenDestroyed, uint size, IntPtr buffer)
		{
			var state = buffer != IntPtr.Zero
				? new MemoryStreamState { Buffer = buffer, Capacity = (int)size, Length = (int)size }
				: new MemoryStreamState { Buffer = Marshal.AllocHGlobal((int)System.Math.Max(size, 1)), Capacity = (int)size, Owned = true };
			state.DeleteWhenDestroyed = deleteWhenDestroyed;
			return GCHandle.ToIntPtr(GCHandle.Alloc(state));
		}

		public static void TalrolinMemoryStream_private_Destruct(IntPtr self)
		{
			var state = State<MemoryStreamState>(self);
			if (state.Owned && state.DeleteWhenDestroyed)
				Marshal.FreeHGlobal(state.Buffer);
			GCHandle.FromIntPtr(self).Free();
		}

		public static bool TalrolinMemoryStream_private_GetIsOpen(IntPtr self) => self != IntPtr.Zero;

		public static bool TalrolinMemoryStream_private_GetCanRead(IntPtr self) => true;

		public static bool TalrolinMemoryStream_private_GetCanSeek(IntPtr self) => true;

		public static bool TalrolinMemoryStream_private_GetCanWrite(IntPtr self) => true;

		public static int TalrolinMemoryStream_private_GetLength(IntPtr self) => State<MemoryStreamState>(self).Length;

		public static int TalrolinMemoryStream_private_GetPosition(IntPtr self) => State<MemoryStreamState>(self).Position;

		public static void TalrolinMemoryStream_private_SetPosition(IntPtr self, int pos) => State<MemoryStreamState>(self).Position = System.Math.Max(pos, 0);

		public static void TalrolinMemoryStream_private_Flush(IntPtr self)
		{
		}

		public static IntPtr TalrolinMemoryStream_private_GetInternalStreamHandle(IntPtr self) => self;

		static void Reserve(MemoryStreamState state, int capacity)
		{
			if (capacity <= state.Capacity)
				return;
			if (!state.Owned)
				throw new System.IO.IOException("A memory stream over a caller's buffer cannot grow");
			int grown = System.Math.Max(capacity, state.Capacity * 2);
			state.Buffer = Marshal.ReAllocHGlobal(state.Buffer, grown);
			state.Capacity = grown;
		}

		public static void TalrolinMemoryStream_private_SetLength(IntPtr self, int length)
		{
			var state = State<MemoryStreamState>(self);
			Reserve(state, length);
			state.Length = length;
			state.Position = System.Math.Min(state.Position, length);
		}

		/// <summary>
		/// seekOrigin: 0 from the start, 1 from the position, 2 from the end.
		/// </summary>
		public static int TalrolinMemoryStream_private_Seek(IntPtr self, int pos, int seekOrigin)
		{
			var state = State<MemoryStreamState>(self);
			int origin = seekOrigin == 1 ? state.Position : seekOrigin == 2 ? state.Length : 0;
			if (origin + pos < 0)
				throw new System.IO.IOException("Seek before the start of the stream");
			state.Position = origin + pos;
			return state.Position;
		}

		public static unsafe int TalrolinMemoryStream_private_Read(IntPtr self, IntPtr buffer, int offset, int count)
		{
			var state = State<MemoryStreamState>(self);
			int read = System.Math.Max(0, System.Math.Min(count, state.Length - state.Position));
			System.Buffer.MemoryCopy((byte*)state.Buffer + state.Position, (byte*)buffer + offset, read, read);
			state.Position += read;
			return read;
		}

		public static unsafe void TalrolinMemoryStream_private_Write(IntPtr self, IntPtr buffer, int offset, int count)
		{
			var state = State<MemoryStreamState>(self);
			Reserve(state, state.Position + count);
			System.Buffer.MemoryCopy((byte*)buffer + offset, (byte*)state.Buffer + state.Position, state.Capacity - state.Position, count);
			state.Position += count;
			state.Length = System.Math.Max(state.Length, state.Position);
		}

		/// <summary>
		/// The Flash menus' renderer (not rebuilt): it keeps the callbacks it is given, the text
		/// overrides, its settings, and the events and requests sent to it; it has no fonts, no
		/// keyboard and no cutout, and the app's exit ends the application.
		/// </summary>
		public static class Menus
		{
			public static readonly System.Collections.Generic.Dictionary<string, string> Texts = new System.Collections.Generic.Dictionary<string, string>();
			public static readonly System.Collections.Generic.List<string> Requests = new System.Collections.Generic.List<string>();
			public static readonly System.Collections.Generic.List<(string Swf, string Element, string Event)> ElementEvents = new System.Collections.Generic.List<(string, string, string)>();
			public static Delegate Hyperlink, GetFontParams, BeforeRender, AfterRender, GetFile, BeginLoading, EndLoading, GetTexture, PushZip, PopZip, ScreenConnected, ScreenDisconnected;
			public static bool UseLowResMenu;
			public static float FontScale = 1;
			public static Vector2 GlyphTextureSize;
			public static bool InvertAlignmentRTL;
			public static int PlusOneButtonStatus;
		}

		public static void MenuManager_InitTargets(IntPtr rt1, IntPtr rt2) => Menus.Requests.Add("InitTargets");
		public static void MenuManager_OverrideText(string id, string text) => Menus.Texts[id] = text;
		public static void MenuManager_ClearFonts() => Menus.Requests.Add("ClearFonts");
		public static void MenuManager_SetHyperlinkCallback(Delegate onHyperlink) => Menus.Hyperlink = onHyperlink;
		public static void MenuManager_SetGetFontParamsProc(Delegate getFontParamProc) => Menus.GetFontParams = getFontParamProc;
		public static void MenuManager_SetOnGameSwfRenderEventProc(Delegate before, Delegate after)
		{
			Menus.BeforeRender = before;
			Menus.AfterRender = after;
		}
		public static void MenuManager_SetOnGetFile_private(Delegate onGetFile) => Menus.GetFile = onGetFile;
		public static void MenuManager_SetOnLoading(Delegate onBeginLoading, Delegate onEndLoading)
		{
			Menus.BeginLoading = onBeginLoading;
			Menus.EndLoading = onEndLoading;
		}
		public static void MenuManager_SetGetTextureProc(Delegate getTextureProc) => Menus.GetTexture = getTextureProc;
		public static IntPtr MenuManager_GetFont(int idx) => IntPtr.Zero;
		public static int MenuManager_GetFontCount() => 0;
		public static void MenuManager_ResetMenuTexts(string tableName) => Menus.Texts.Clear();
		public static void MenuManager_ResetMenuTexts0() => Menus.Texts.Clear();
		public static int MenuManager_GetIAPTimeLimit_private() => 0;
		public static void MenuManager_SetPushZip(Delegate pushZipProc) => Menus.PushZip = pushZipProc;
		public static void MenuManager_SetPopZip(Delegate popZipProc) => Menus.PopZip = popZipProc;
		public static void MenuManager_SetScreenConnectionCallbacks(Delegate connected, Delegate disconnected)
		{
			Menus.ScreenConnected = connected;
			Menus.ScreenDisconnected = disconnected;
		}
		public static void MenuManager_RiseASElementEvent(string swfName, string elementName, string eventName) => Menus.ElementEvents.Add((swfName, elementName, eventName));
		public static bool MenuManager_IsElementActive(string swfName, string elementName) => false;
		public static void MenuManager_ExitAppAndroid() => GameApplication.Instance?.Quit();
		public static void MenuManager_MinimizeAppAndroid() => Menus.Requests.Add("MinimizeApp");
		public static void MenuManager_RestartAppAndroid() => Menus.Requests.Add("RestartApp");
		public static void MenuManager_ShowCannotGoBack() => Menus.Requests.Add("ShowCannotGoBack");
		public static void MenuManager_ShowToastMessage(string key, int duration) => Menus.Requests.Add("Toast " + key);
		public static void MenuManager_RecordFpsStart(string fpsLabel) { }
		public static void MenuManager_RecordFpsStop(string fpsLabel) { }
		public static void MenuManager_RecordFpsPause() { }
		public static void MenuManager_RecordFpsResume() { }
		public static bool MenuManager_HasKeyboardSupport() => false;
		public static bool MenuManager_DeviceHasCutout() => false;
		public static int MenuManager_GetCutoutSafeInset(int direction) => 0;
		public static void MenuManager_IGBShowNews() => Menus.Requests.Add("IGB News");
		public static void MenuManager_IGBShowForum() => Menus.Requests.Add("IGB Forum");
		public static void MenuManager_IGBShowCustomerCare(int banType) => Menus.Requests.Add("IGB CustomerCare " + banType);
		public static void MenuManager_IGBShowMoreGames() => Menus.Requests.Add("IGB MoreGames");
		public static void MenuManager_IGBOpenURL() => Menus.Requests.Add("IGB OpenURL");
		public static void MenuManager_IGBShowRating() => Menus.Requests.Add("IGB Rating");
		public static void MenuManager_IGBShowPrivacyPolicy() => Menus.Requests.Add("IGB PrivacyPolicy");
		public static void MenuManager_IGBShowGameUpdate() => Menus.Requests.Add("IGB GameUpdate");
		public static void MenuManager_IGBShowEula() => Menus.Requests.Add("IGB Eula");
		public static bool MenuManager_GetUseLowResMenu() => Menus.UseLowResMenu;
		public static void MenuManager_SetUseLowResMenu(bool useLowResMenu) => Menus.UseLowResMenu = useLowResMenu;
		public static unsafe void MenuManager_GetGlyphTextureSize(IntPtr ret) => *(Vector2*)ret = Menus.GlyphTextureSize;
		public static unsafe void MenuManager_SetGlyphTextureSize(IntPtr size) => Menus.GlyphTextureSize = *(Vector2*)size;
		public static float MenuManager_GetFontScale() => Menus.FontScale;
		public static void MenuManager_SetFontScale(float fontScale) => Menus.FontScale = fontScale;
		public static bool MenuManager_GetInvertAlignmentRTL() => Menus.InvertAlignmentRTL;
		public static void MenuManager_SetInvertAlignmentRTL(bool invertAlignmentRTL) => Menus.InvertAlignmentRTL = invertAlignmentRTL;
		public static bool MenuManager_showPlusOneButton(int size, int annotation, int left, int top) => false;
		public static void MenuManager_hidePlusOneButton() { }
		public static int MenuManager_getPlusOneButtonStatus() => Menus.PlusOneButtonStatus;

		/// <summary>
		/// The social networks' SDKs (not on this machine): no network is initialized or signed in,
		/// so no request is sent (-1) and none completes; an access token set is kept.
		/// </summary>
		class SocialState
		{
			public SocialLib_protected.OnSignInStateChangedCallback SignInChanged;
			public readonly System.Collections.Generic.Dictionary<Sns, IntPtr> AccessTokens = new System.Collections.Generic.Dictionary<Sns, IntPtr>();
		}

		public static IntPtr SocialLib_protected_Construct(int instance, SocialLib_protected.OnSignInStateChangedCallback signinCallback)
		{
			return GCHandle.ToIntPtr(GCHandle.Alloc(new SocialState { SignInChanged = signinCallback }));
		}

		public static void SocialLib_protected_Destruct(IntPtr self)
		{
			foreach (var token in State<SocialState>(self).AccessTokens.Values)
				Marshal.FreeHGlobal(token);
			GCHandle.FromIntPtr(self).Free();
		}

		public static unsafe void SocialLib_protected_Update_private(IntPtr self, IntPtr ret) => ((SocialLib_protected.RequestResult*)ret)->id = -1;
		public static IntPtr SocialLib_protected_GetRequestData_private(IntPtr self) => IntPtr.Zero;
		public static int SocialLib_protected_GetRequestIntData_private(IntPtr self) => 0;
		public static int SocialLib_protected_Init_private(IntPtr self, Sns sns, bool triggerAutoLogin) => -1;
		public static int SocialLib_protected_TriggerAutoLogin_private(IntPtr self, Sns sns) => -1;
		public static bool SocialLib_protected_NeedsAutoLogin_private(IntPtr self, Sns sns) => false;
		public static int SocialLib_protected_Login_private(IntPtr self, Sns sns) => -1;
		public static int SocialLib_protected_Logout_private(IntPtr self, Sns sns) => -1;
		public static int SocialLib_protected_GetAuthorizationCode_private(IntPtr self, Sns sns) => -1;
		public static int SocialLib_protected_GetUid_private(IntPtr self, Sns sns) => -1;
		public static int SocialLib_protected_GetUserName_private(IntPtr self, Sns sns) => -1;
		public static int SocialLib_protected_GetFriends_private(IntPtr self, Sns sns, FriendType friendType) => -1;
		public static int SocialLib_protected_GotAchievement_private(IntPtr self, Sns sns, string id) => -1;
		public static void SocialLib_protected_ShowAchievement_private(IntPtr self, Sns sns) { }
		public static int SocialLib_protected_PostToWall_private(IntPtr self, Sns sns, string msg, string link, string title, string picture, string desc, string actionLabel, string gameName) => -1;
		public static void SocialLib_protected_CancelAllRequests_private(IntPtr self) { }
		public static bool SocialLib_protected_IsLoggedIn(IntPtr self, Sns sns) => false;
		public static bool SocialLib_protected_IsInitialized(IntPtr self, Sns sns) => false;
		public static IntPtr SocialLib_protected_GetAccessToken(IntPtr self, Sns sns) => State<SocialState>(self).AccessTokens.TryGetValue(sns, out IntPtr token) ? token : IntPtr.Zero;
		public static void SocialLib_protected_SetAccessToken(IntPtr self, Sns sns, string token)
		{
			var tokens = State<SocialState>(self).AccessTokens;
			tokens.TryGetValue(sns, out IntPtr text);
			Replace(ref text, token);
			tokens[sns] = text;
		}
		public static void SocialLib_protected_StopGPGames_private(IntPtr self) { }
		public static int SocialLib_protected_GetAuthenticationStatus_private(IntPtr self, Sns sns) => -1;
		public static IntPtr SocialLib_protected_GetAppleRefreshToken(IntPtr self, string uid, string apple_auth_code) => IntPtr.Zero;

		class DeviceEventDispatcherState
		{
			public DeviceEventDispatcherComponent.ShowTextAlertCallback ShowTextAlert;
		}

		public static IntPtr DeviceEventDispatcherComponent_Construct(DeviceEventDispatcherComponent.ShowTextAlertCallback showTextAlertCallback)
		{
			return GCHandle.ToIntPtr(GCHandle.Alloc(new DeviceEventDispatcherState { ShowTextAlert = showTextAlertCallback }));
		}

		public static void DeviceEventDispatcherComponent_Destruct(IntPtr self)
		{
			GCHandle.FromIntPtr(self).Free();
		}

		/// <summary>
		/// The device's e-mail prompt: nobody is there to type, so it closes with no text.
		/// </summary>
		public static void DeviceEventDispatcherComponent_ShowEmailAlert_private(IntPtr self)
		{
			State<DeviceEventDispatcherState>(self).ShowTextAlert?.Invoke("");
		}

		public static IntPtr CRMComponent_Construct(int instance)
		{
			var state = new CrmState { Instance = instance };
			Replace(ref state.ClientId, GameApplication.Instance?.ClientId ?? "");
			return GCHandle.ToIntPtr(GCHandle.Alloc(state));
		}

		public static void CRMComponent_Destruct(IntPtr self)
		{
			var state = State<CrmState>(self);
			Replace(ref state.DataCenter, null);
			Replace(ref state.DataCenterCountry, null);
			Replace(ref state.ClientId, null);
			GCHandle.FromIntPtr(self).Free();
		}

		/// <summary>
		/// The last config any CRM component set (the native side keeps one).
		/// </summary>
		public static IntPtr CRMComponent_GetJson() => crmJson;

		public static void CRMComponent_SetCRMConfig_private(IntPtr self, string newCRMConfig, bool hasAds, bool hasBanners)
		{
			var state = State<CrmState>(self);
			state.Config = newCRMConfig;
			state.HasAds = hasAds;
			state.HasBanners = hasBanners;
			Replace(ref crmJson, newCRMConfig ?? "{}");
		}

		public static void CRMComponent_SetDataCenter(IntPtr self, string dataCenterName, string dataCenterCountry)
		{
			var state = State<CrmState>(self);
			Replace(ref state.DataCenter, dataCenterName);
			Replace(ref state.DataCenterCountry, dataCenterCountry);
		}

		public static IntPtr CRMComponent_GetDataCenter(IntPtr self) => State<CrmState>(self).DataCenter;

		public static IntPtr CRMComponent_GetClientId(IntPtr self) => State<CrmState>(self).ClientId;
	}
}
