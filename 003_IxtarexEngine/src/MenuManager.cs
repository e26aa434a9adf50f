/*
 * Connects a native menu engine with managed game code in both directions. The static constructor
 * gives the native side managed callbacks for font parameters, render hooks, texture lookup,
 * loading start and end, archive push and pop, hyperlinks and screen connection changes. Each
 * callback forwards to game components, stream classes or public events. During a load, the begin
 * callback installs a file resolver that pushes an archive for each requested .swf and counts it;
 * the end callback removes the resolver and pops that many archives. The other public members are
 * thin wrappers that call native entry points directly and keep no managed state.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Ixtarex.Util;
using MonoTouch;

namespace Ixtarex.Engine
{
	public class MenuManager
	{
		/// <summary>
		/// Cdecl function-pointer signature shared by the before-render and after-render hooks, so
		/// native code can call either through the same pointer type.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void OnGameSwfRenderProc();

		/// <summary>
		/// Kept in a static field so the delegate given to native code stays reachable for the life
		/// of the process. If a delegate is garbage-collected while native code still holds its
		/// function pointer, the next call through that pointer crashes.
		/// </summary>
		private static PushZip pushZipDelegate = pushZip;

		private static PopZip popZipDelegate = popZip;

		/// <summary>
		/// The second parameter is marshaled as a one-byte bool. Without MarshalAs it would use the
		/// default four-byte Win32 BOOL layout and misread the native argument. The return value
		/// keeps the default marshaling.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool PushZip(string relativePath, [MarshalAs(UnmanagedType.U1)] bool needsBuildOnWin);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void PopZip();

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int GetFontParamProc(string name, int size, IntPtr nativeStruct);

		/// <summary>
		/// Same lifetime rule as the archive delegates: every callback handed to native code is
		/// held in a static field for that reason.
		/// </summary>
		protected static GetFontParamProc GetFontParamsDelegate = GetFontParams;

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate IntPtr GetTextureProc(string exportName);

		protected static OnGameSwfRenderProc GameSwfBeforeRenderDelegate = OnGameSwfBeforeRender;

		/// <summary>
		/// Public fields, not events. Assigning replaces any earlier handler, and leaving it null
		/// turns the native render hook into a no-op.
		/// </summary>
		public static OnGameSwfRenderProc BeforeRender;

		protected static OnGameSwfRenderProc GameSwfAfterRenderDelegate = OnGameSwfAfterRender;

		public static OnGameSwfRenderProc AfterRender;

		protected static GetTextureProc GetTextureDelegate = GetTexture;

		/// <summary>
		/// Counts the archives pushed by GetFile since the last EndLoading, which pops that many
		/// and brings the count back to zero. Archives that native code pushes through pushZip are
		/// not counted here and must be popped by native calls to popZip.
		/// </summary>
		private static int pushedZipCount = 0;

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate IntPtr OnGetFile(string path);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void OnLoading();

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void OnHyperlink(string url);

		protected static OnGetFile OnGetFileDelegate = GetFile;

		protected static OnLoading OnBeginLoadingDelegate = BeginLoading;

		protected static OnLoading OnEndLoadingDelegate = EndLoading;

		protected static OnHyperlink OnHyperlinkDelegate = Hyperlink;

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void OnScreenConnectedFunction();

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void OnScreenDisconnectedFunction();

		protected static OnScreenConnectedFunction OnScreenConnectedDelegate = OnScreenConnected;

		protected static OnScreenDisconnectedFunction OnScreenDisconnectedDelegate = OnScreenDisconnected;

		/// <summary>
		/// Static field initializers run before this body, so every delegate passed here is already
		/// assigned. The body runs once, the first time the class is touched.
		/// </summary>
		static MenuManager()
		{
			SetGetFontParamsProc(GetFontParamsDelegate);
			SetOnGameSwfRenderEventProc(GameSwfBeforeRenderDelegate, GameSwfAfterRenderDelegate);
			SetGetTextureProc(GetTextureDelegate);
			SetOnLoading(OnBeginLoadingDelegate, OnEndLoadingDelegate);
			SetPushZip(pushZipDelegate);
			SetPopZip(popZipDelegate);
			SetHyperlinkCallback(OnHyperlinkDelegate);
			SetScreenConnectionCallbacks(OnScreenConnectedDelegate, OnScreenDisconnectedDelegate);
		}

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_InitTargets(IntPtr rt1, IntPtr rt2);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_OverrideText(string id, string text);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_ClearFonts();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_SetHyperlinkCallback(OnHyperlink onHyperlink);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_SetGetFontParamsProc(GetFontParamProc getFontParamProc);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_SetOnGameSwfRenderEventProc(OnGameSwfRenderProc onGameSwfBeforeRenderProc, OnGameSwfRenderProc onGameSwfAfterRenderProc);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_SetOnGetFile_private(OnGetFile onGetFile);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_SetOnLoading(OnLoading onBeginLoading, OnLoading onEndLoading);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_SetGetTextureProc(GetTextureProc getTextureProc);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr MenuManager_GetFont(int idx);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern int MenuManager_GetFontCount();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_ResetMenuTexts(string tableName);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_ResetMenuTexts0();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern int MenuManager_GetIAPTimeLimit_private();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_SetPushZip(PushZip pushZipProc);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_SetPopZip(PopZip popZipProc);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_SetScreenConnectionCallbacks(OnScreenConnectedFunction connected, OnScreenDisconnectedFunction disconnected);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_RiseASElementEvent(string swfName, string elementName, string eventName);

		/// <summary>
		/// The native bool result is read as a single byte, matching the U1 attribute; the default
		/// four-byte layout would pick up stray upper bytes.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool MenuManager_IsElementActive(string swfName, string elementName);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_ExitAppAndroid();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_MinimizeAppAndroid();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_RestartAppAndroid();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_ShowCannotGoBack();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_ShowToastMessage(string key, int duration);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_RecordFpsStart(string fpsLabel);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_RecordFpsStop(string fpsLabel);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_RecordFpsPause();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_RecordFpsResume();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool MenuManager_HasKeyboardSupport();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool MenuManager_DeviceHasCutout();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern int MenuManager_GetCutoutSafeInset(int direction);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_IGBShowNews();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_IGBShowForum();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_IGBShowCustomerCare(int banType);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_IGBShowMoreGames();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_IGBOpenURL();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_IGBShowRating();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_IGBShowPrivacyPolicy();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_IGBShowGameUpdate();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_IGBShowEula();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool MenuManager_GetUseLowResMenu();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_SetUseLowResMenu([MarshalAs(UnmanagedType.U1)] bool useLowResMenu);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_GetGlyphTextureSize(IntPtr ret);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_SetGlyphTextureSize(IntPtr size);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern float MenuManager_GetFontScale();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_SetFontScale(float fontScale);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool MenuManager_GetInvertAlignmentRTL();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_SetInvertAlignmentRTL([MarshalAs(UnmanagedType.U1)] bool invertAlignmentRTL);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool MenuManager_showPlusOneButton(int size, int annotation, int left, int top);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_hidePlusOneButton();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern int MenuManager_getPlusOneButtonStatus();

		/// <summary>
		/// Native code calls this to push an archive, and the result from AssetStream is returned
		/// unchanged. MonoPInvokeCallback marks the method for reverse calls from native code under
		/// ahead-of-time compilation, which needs static methods; that is why every callback here
		/// is static.
		/// </summary>
		[MonoPInvokeCallback(typeof(PushZip))]
		private static bool pushZip(string relativePath, bool needsBuildOnWin)
		{
			return AssetStream.PushZip(relativePath, needsBuildOnWin);
		}

		/// <summary>
		/// Pops through TalrolinStream, while pushes go through AssetStream, so both must act on the
		/// same archive stack.
		/// </summary>
		[MonoPInvokeCallback(typeof(PopZip))]
		private static void popZip()
		{
			TalrolinStream.PopZip();
		}

		public static event Action ScreenConnected;

		public static event Action ScreenDisconnected;

		/// <summary>
		/// Has no body, but calling it triggers the static constructor if it has not yet run, which
		/// registers all the native callbacks.
		/// </summary>
		public static void WakeUp()
		{
		}

		/// <summary>
		/// Passes the request to the MenuConfiguratorComponent of the current game definition,
		/// which fills nativeStruct and supplies the return value. If the definition has no such
		/// component, native code gets 0 and the struct is not touched.
		/// </summary>
		[MonoPInvokeCallback(typeof(GetFontParamProc))]
		private static int GetFontParams(string name, int size, IntPtr nativeStruct)
		{
			MenuConfiguratorComponent component = GameApplication.Instance.GameDefinition.GetComponent<MenuConfiguratorComponent>();
			if (component != null)
			{
				return component.GetFontParams(name, size, nativeStruct);
			}
			return 0;
		}

		/// <summary>
		/// Reads BeforeRender at call time, so a handler assigned between frames takes effect on
		/// the next native call.
		/// </summary>
		[MonoPInvokeCallback(typeof(OnGameSwfRenderProc))]
		private static void OnGameSwfBeforeRender()
		{
			BeforeRender?.Invoke();
		}

		[MonoPInvokeCallback(typeof(OnGameSwfRenderProc))]
		private static void OnGameSwfAfterRender()
		{
			// Same as the before-render hook, using AfterRender.
			AfterRender?.Invoke();
		}

		[MonoPInvokeCallback(typeof(GetTextureProc))]
		private static IntPtr GetTexture(string exportName)
		{
			return IntPtr.Zero;
		}

		/// <summary>
		/// Active only between BeginLoading and EndLoading. Example: "ui/shop.swf" pushes the
		/// archive at "ui/shop.swf", pushedZipCount goes from 0 to 1, and native code receives the
		/// string "shop.swf".
		/// </summary>
		[MonoPInvokeCallback(typeof(OnGetFile))]
		private static IntPtr GetFile(string path)
		{
			// The ordinal comparison is case-sensitive, so "shop.SWF" does not match and takes the
			// null-string path with no push.
			if (path.EndsWith(".swf", StringComparison.Ordinal))
			{
				AssetStream.PushZip(path, needsBuildOnWin: true);
				pushedZipCount++;
				// Only the file name is returned, after the archive was pushed under the full
				// relative path.
				path = Path.GetFileName(path);
				return MoreMarshal.CreateNativeString(path);
			}
			// Any path not ending in .swf pushes nothing and leaves the counter unchanged.
			return MoreMarshal.CreateNativeString(null);
		}

		/// <summary>
		/// Installs GetFile as the native file resolver for the duration of one load.
		/// </summary>
		[MonoPInvokeCallback(typeof(OnLoading))]
		internal static void BeginLoading()
		{
			SetOnGetFile_private(OnGetFileDelegate);
		}

		[MonoPInvokeCallback(typeof(OnLoading))]
		internal static void EndLoading()
		{
			// The resolver is removed before unwinding, so no further .swf request can push an
			// archive while the counted ones are being popped.
			SetOnGetFile_private(null);
			// Pops once for each counted push. For example, three .swf requests during a load give
			// three PopZip calls and leave the counter at 0; a load with no .swf requests pops
			// nothing.
			while (pushedZipCount > 0)
			{
				TalrolinStream.PopZip();
				pushedZipCount--;
			}
		}

		/// <summary>
		/// Opens the link in the world's browser. If World.Browser is null, the link is dropped
		/// without any error.
		/// </summary>
		[MonoPInvokeCallback(typeof(OnHyperlink))]
		internal static void Hyperlink(string url)
		{
			GameApplication.Instance.World.Browser?.OpenUrl(url, true);
		}

		/// <summary>
		/// Each call queries native code for the integer limit and converts it with
		/// DateTimeUtil.FromEpoch; nothing is cached.
		/// </summary>
		public static DateTime GetIAPLimitExpiration()
		{
			return DateTimeUtil.FromEpoch(GetIAPTimeLimit_private());
		}

		/// <summary>
		/// Raises the managed event when native code reports a screen connecting; with no
		/// subscribers nothing happens.
		/// </summary>
		[MonoPInvokeCallback(typeof(OnScreenConnectedFunction))]
		internal static void OnScreenConnected()
		{
			MenuManager.ScreenConnected?.Invoke();
		}

		[MonoPInvokeCallback(typeof(OnScreenDisconnectedFunction))]
		internal static void OnScreenDisconnected()
		{
			// Counterpart of OnScreenConnected for disconnection, with the same no-subscriber
			// behaviour.
			MenuManager.ScreenDisconnected?.Invoke();
		}

		public static void InitTargets(IntPtr rt1, IntPtr rt2)
		{
			NativeEngineLibrary.MenuManager_InitTargets(rt1, rt2);
		}

		public static void OverrideText(string id, string text)
		{
			NativeEngineLibrary.MenuManager_OverrideText(id, text);
		}

		public static void ClearFonts()
		{
			NativeEngineLibrary.MenuManager_ClearFonts();
		}

		/// <summary>
		/// Like the other Set wrappers, this hands a delegate to native code. The caller must keep
		/// that delegate referenced for as long as native code may call it, as the static fields in
		/// this class do.
		/// </summary>
		public static void SetHyperlinkCallback(OnHyperlink onHyperlink)
		{
			NativeEngineLibrary.MenuManager_SetHyperlinkCallback(onHyperlink);
		}

		public static void SetGetFontParamsProc(GetFontParamProc getFontParamProc)
		{
			NativeEngineLibrary.MenuManager_SetGetFontParamsProc(getFontParamProc);
		}

		public static void SetOnGameSwfRenderEventProc(OnGameSwfRenderProc onGameSwfBeforeRenderProc, OnGameSwfRenderProc onGameSwfAfterRenderProc)
		{
			NativeEngineLibrary.MenuManager_SetOnGameSwfRenderEventProc(onGameSwfBeforeRenderProc, onGameSwfAfterRenderProc);
		}

		/// <summary>
		/// Passing null clears the native file resolver, as EndLoading does.
		/// </summary>
		protected static void SetOnGetFile_private(OnGetFile onGetFile)
		{
			NativeEngineLibrary.MenuManager_SetOnGetFile_private(onGetFile);
		}

		public static void SetOnLoading(OnLoading onBeginLoading, OnLoading onEndLoading)
		{
			NativeEngineLibrary.MenuManager_SetOnLoading(onBeginLoading, onEndLoading);
		}

		public static void SetGetTextureProc(GetTextureProc getTextureProc)
		{
			NativeEngineLibrary.MenuManager_SetGetTextureProc(getTextureProc);
		}

		/// <summary>
		/// Copies the native ANSI string into a managed string; a zero pointer from native code
		/// gives null.
		/// </summary>
		public static string GetFont(int idx)
		{
			return Marshal.PtrToStringAnsi(NativeEngineLibrary.MenuManager_GetFont(idx));
		}

		public static int GetFontCount()
		{
			return NativeEngineLibrary.MenuManager_GetFontCount();
		}

		/// <summary>
		/// Calls the entry point that takes a table name.
		/// </summary>
		public static void ResetMenuTexts(string tableName)
		{
			NativeEngineLibrary.MenuManager_ResetMenuTexts(tableName);
		}

		/// <summary>
		/// This overload uses a separate native entry point with no table name, not the named one
		/// with a default.
		/// </summary>
		public static void ResetMenuTexts()
		{
			NativeEngineLibrary.MenuManager_ResetMenuTexts0();
		}

		protected static int GetIAPTimeLimit_private()
		{
			return NativeEngineLibrary.MenuManager_GetIAPTimeLimit_private();
		}

		public static void SetPushZip(PushZip pushZipProc)
		{
			NativeEngineLibrary.MenuManager_SetPushZip(pushZipProc);
		}

		public static void SetPopZip(PopZip popZipProc)
		{
			NativeEngineLibrary.MenuManager_SetPopZip(popZipProc);
		}

		public static void SetScreenConnectionCallbacks(OnScreenConnectedFunction connected, OnScreenDisconnectedFunction disconnected)
		{
			NativeEngineLibrary.MenuManager_SetScreenConnectionCallbacks(connected, disconnected);
		}

		/// <summary>
		/// Forwards the three names unchanged to native code, which matches them against the loaded
		/// swf.
		/// </summary>
		public static void RiseASElementEvent(string swfName, string elementName, string eventName)
		{
			NativeEngineLibrary.MenuManager_RiseASElementEvent(swfName, elementName, eventName);
		}

		public static bool IsElementActive(string swfName, string elementName)
		{
			return NativeEngineLibrary.MenuManager_IsElementActive(swfName, elementName);
		}

		public static void ExitAppAndroid()
		{
			NativeEngineLibrary.MenuManager_ExitAppAndroid();
		}

		public static void MinimizeAppAndroid()
		{
			NativeEngineLibrary.MenuManager_MinimizeAppAndroid();
		}

		public static void RestartAppAndroid()
		{
			NativeEngineLibrary.MenuManager_RestartAppAndroid();
		}

		public static void ShowCannotGoBack()
		{
			NativeEngineLibrary.MenuManager_ShowCannotGoBack();
		}

		public static void ShowToastMessage(string key, int duration)
		{
			// Key and duration pass straight through; no managed check is made on either value.
			NativeEngineLibrary.MenuManager_ShowToastMessage(key, duration);
		}

		/// <summary>
		/// The start and stop calls take the same label, so a recording begun with one label is
		/// ended by passing that same label.
		/// </summary>
		public static void RecordFpsStart(string fpsLabel)
		{
			NativeEngineLibrary.MenuManager_RecordFpsStart(fpsLabel);
		}

		public static void RecordFpsStop(string fpsLabel)
		{
			NativeEngineLibrary.MenuManager_RecordFpsStop(fpsLabel);
		}

		public static void RecordFpsPause()
		{
			NativeEngineLibrary.MenuManager_RecordFpsPause();
		}

		public static void RecordFpsResume()
		{
			NativeEngineLibrary.MenuManager_RecordFpsResume();
		}

		public static bool HasKeyboardSupport()
		{
			return NativeEngineLibrary.MenuManager_HasKeyboardSupport();
		}

		public static bool DeviceHasCutout()
		{
			return NativeEngineLibrary.MenuManager_DeviceHasCutout();
		}

		/// <summary>
		/// The direction value passes through unchanged, and native code decides which inset it
		/// returns.
		/// </summary>
		public static int GetCutoutSafeInset(int direction)
		{
			return NativeEngineLibrary.MenuManager_GetCutoutSafeInset(direction);
		}

		public static void IGBShowNews()
		{
			NativeEngineLibrary.MenuManager_IGBShowNews();
		}

		public static void IGBShowForum()
		{
			NativeEngineLibrary.MenuManager_IGBShowForum();
		}

		public static void IGBShowCustomerCare(int banType)
		{
			// banType is forwarded unchanged; the other IGB wrappers take no arguments.
			NativeEngineLibrary.MenuManager_IGBShowCustomerCare(banType);
		}

		public static void IGBShowMoreGames()
		{
			NativeEngineLibrary.MenuManager_IGBShowMoreGames();
		}

		public static void IGBOpenURL()
		{
			NativeEngineLibrary.MenuManager_IGBOpenURL();
		}

		public static void IGBShowRating()
		{
			NativeEngineLibrary.MenuManager_IGBShowRating();
		}

		public static void IGBShowPrivacyPolicy()
		{
			NativeEngineLibrary.MenuManager_IGBShowPrivacyPolicy();
		}

		public static void IGBShowGameUpdate()
		{
			NativeEngineLibrary.MenuManager_IGBShowGameUpdate();
		}

		public static void IGBShowEula()
		{
			NativeEngineLibrary.MenuManager_IGBShowEula();
		}

		/// <summary>
		/// No managed cache: every get and set crosses into native code, so values changed on the
		/// native side show up at once.
		/// </summary>
		public static bool UseLowResMenu
		{
			get
			{
				return NativeEngineLibrary.MenuManager_GetUseLowResMenu();
			}
			set
			{
				NativeEngineLibrary.MenuManager_SetUseLowResMenu(value);
			}
		}

		/// <summary>
		/// Native code writes into the address of this local. The local is zeroed first, so any
		/// field native code leaves unwritten reads as 0. The pointer is valid only during the
		/// call.
		/// </summary>
		public static unsafe Vector2 GetGlyphTextureSize()
		{
			Vector2 result = default(Vector2);
			NativeEngineLibrary.MenuManager_GetGlyphTextureSize((IntPtr)(void*)(&result));
			return result;
		}

		public static unsafe void SetGlyphTextureSize(Vector2 size)
		{
			// size is a by-value copy on the stack, so its address is valid only while the native
			// call runs. Native code must copy the value rather than keep the pointer.
			NativeEngineLibrary.MenuManager_SetGlyphTextureSize((IntPtr)(void*)(&size));
		}

		/// <summary>
		/// Like UseLowResMenu, each access goes to native code with no managed copy.
		/// </summary>
		public static float FontScale
		{
			get
			{
				return NativeEngineLibrary.MenuManager_GetFontScale();
			}
			set
			{
				NativeEngineLibrary.MenuManager_SetFontScale(value);
			}
		}

		/// <summary>
		/// Reads and writes the native flag directly; setting it does not refresh already laid-out
		/// text from the managed side.
		/// </summary>
		public static bool InvertAlignmentRTL
		{
			get
			{
				return NativeEngineLibrary.MenuManager_GetInvertAlignmentRTL();
			}
			set
			{
				NativeEngineLibrary.MenuManager_SetInvertAlignmentRTL(value);
			}
		}

		/// <summary>
		/// All four integers are passed straight through, and the one-byte native result is
		/// returned with no managed check.
		/// </summary>
		public static bool showPlusOneButton(int size, int annotation, int left, int top)
		{
			return NativeEngineLibrary.MenuManager_showPlusOneButton(size, annotation, left, top);
		}

		public static void hidePlusOneButton()
		{
			NativeEngineLibrary.MenuManager_hidePlusOneButton();
		}

		/// <summary>
		/// Returns the native status code as-is; its meaning is defined on the native side.
		/// </summary>
		public static int getPlusOneButtonStatus()
		{
			return NativeEngineLibrary.MenuManager_getPlusOneButtonStatus();
		}
	}
}
