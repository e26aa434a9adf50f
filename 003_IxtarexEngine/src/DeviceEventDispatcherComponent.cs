/*
 * Bridges a native engine object to the managed side. The constructor creates the native
 * counterpart with a static callback and records this object in a static field, so native code can
 * hand back text for the latest instance. ShowEmailAlert asks native code to show an alert and
 * awaits the text delivered through OnShowEmailAlert. While created, the component mutes sounds
 * when the app loses focus and mutes music while the user's own music plays. Disposal runs the
 * Disposing handlers, then destroys the native object and zeroes the pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	[KeepInHeadlessMode(false)]
	public class DeviceEventDispatcherComponent : Component, IDisposable, INativeReference
	{
		public delegate void ShowTextAlertCallback(string text);

		/// <summary>
		/// Every constructor overwrites this, so a native callback reaches only the most recently
		/// constructed instance.
		/// </summary>
		static DeviceEventDispatcherComponent instance;

		TaskCompletionSource<string> showEmailAlertSource;

		[TemplateIgnore]
		System.IntPtr INativeReference.Self
		{
			get
			{
				return self;
			}
		}

		public DeviceEventDispatcherComponent()
		{
			ConstructNative(OnShowEmailAlertDelegate);
			instance = this;
		}

		protected override void OnCreate()
		{
			base.OnCreate();

			GameApplication.Instance.AppFocusGained += GameApplication_AppFocusGained;
			GameApplication.Instance.AppFocusLost += GameApplication_AppFocusLost;
			VoxManager.UserMusicStateChanged += VoxManager_UserMusicStateChanged;
			// The event reports only later changes, so music already playing at creation is
			// handled here at once.
			if (VoxManager.IsUserMusicPlaying())
			{
				VoxManager_UserMusicStateChanged(true);
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			GameApplication.Instance.AppFocusGained -= GameApplication_AppFocusGained;
			GameApplication.Instance.AppFocusLost -= GameApplication_AppFocusLost;
			VoxManager.UserMusicStateChanged -= VoxManager_UserMusicStateChanged;
		}

		/// <summary>
		/// A new call cancels any alert still pending before starting its own. The result is the
		/// native text, or an empty string if the wait is cancelled or fails.
		/// </summary>
		public async Task<string> ShowEmailAlert()
		{
			string result = "";
			try
			{
				showEmailAlertSource?.TrySetCanceled();
				showEmailAlertSource = new TaskCompletionSource<string>();
				ShowEmailAlert_private();
				result = await showEmailAlertSource.Task;
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception)
			{
			}
			return result;
		}

		private void GameApplication_AppFocusGained()
		{
			// A null World.Browser also passes this test. While the in-game browser is shown,
			// focus changes leave sound as it is.
			if (World.Browser?.IsInGameBrowserDisplayed != true)
			{
				VoxManager.UnmuteAllSounds("AppFocusChanged");
			}
		}

		private void GameApplication_AppFocusLost()
		{
			if (World.Browser?.IsInGameBrowserDisplayed != true)
			{
				VoxManager.MuteAllSounds("AppFocusChanged");
			}
		}

		private void VoxManager_UserMusicStateChanged(bool isUserMusicPlaying)
		{
			if (isUserMusicPlaying)
			{
				VoxManager.MuteAllMusic("UserMusic");
			}
			else
			{
				// Falls back to full volume 1 when no user preferences exist.
				float volume = World.UserPreferences?.MusicVolume ?? 1;
				VoxManager.UnmuteAllMusic("UserMusic", volume);
			}
		}

		/// <summary>
		/// Native code calls this static method, and the attribute lets it be invoked from native
		/// code under ahead-of-time compilation.
		/// </summary>
		[MonoTouch.MonoPInvokeCallback(typeof(ShowTextAlertCallback))]
		internal static void OnShowEmailAlert(string text)
		{
			instance?.showEmailAlertSource?.TrySetResult(text);
		}

		#region Native methods
		
		[DllImport("nativeengine", EntryPoint = "DeviceEventDispatcherComponent_Destruct", CallingConvention = CallingConvention.Cdecl)]
		static extern void DeviceEventDispatcherComponent_Destruct(System.IntPtr self);
		[DllImport("nativeengine", EntryPoint = "DeviceEventDispatcherComponent_Construct", CallingConvention = CallingConvention.Cdecl)]
		static extern System.IntPtr DeviceEventDispatcherComponent_Construct(ShowTextAlertCallback showTextAlertCallback);
		/// <summary>
		/// Kept in a static field so the delegate handed to native code stays reachable and is not
		/// collected.
		/// </summary>
		static ShowTextAlertCallback OnShowEmailAlertDelegate = OnShowEmailAlert;
		[DllImport("nativeengine", EntryPoint = "DeviceEventDispatcherComponent_ShowEmailAlert_private", CallingConvention = CallingConvention.Cdecl)]
		static extern void DeviceEventDispatcherComponent_ShowEmailAlert_private(System.IntPtr self);
		[TemplateIgnore]
		System.IntPtr self;
		
		protected event Action Disposing;
		protected void InitSelf (System.IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
			if(!autoDestroy)
			{
				GC.SuppressFinalize(this);
			}
		}
		/// <summary>
		/// Zeroing the pointer makes a later ShowEmailAlert_private throw ObjectDisposedException.
		/// With autoDestroy false, the native object is not destroyed here.
		/// </summary>
		void CloseHandle()
		{
			if(self != IntPtr.Zero && autoDestroy)
			{
				NativeEngineLibrary.DeviceEventDispatcherComponent_Destruct(self);
				self = IntPtr.Zero;
			}
		}
		
		private bool autoDestroy = true;
		private bool disposed;
		
		void IDisposable.Dispose()
		{
			Dispose2(true);
			GC.SuppressFinalize (this);
		}
		public void Dispose ()
		{
			((IDisposable)this).Dispose ();
		}
		/// <summary>
		/// Disposing handlers run only on an explicit dispose, and the disposed flag makes repeated
		/// calls do nothing.
		/// </summary>
		protected virtual void Dispose2 (bool disposing)
		{
			if (!disposed) {
				if (disposing) {
					var handler = Disposing;
					if (handler != null) {
						handler();
					}
				}
				CloseHandle();
				disposed = true;
			}
		}
		~DeviceEventDispatcherComponent ()
		{
		}

		protected virtual void ConstructNative(ShowTextAlertCallback showTextAlertCallback)
		{
			InitSelf(NativeEngineLibrary.DeviceEventDispatcherComponent_Construct(showTextAlertCallback), true);
		}

		protected void ShowEmailAlert_private()
		{
			var _this = ((INativeReference)this).Self;
			if (_this == System.IntPtr.Zero)
			{
				throw new ObjectDisposedException("DeviceEventDispatcherComponent", "Failed to call DeviceEventDispatcherComponent_ShowEmailAlert_private. DeviceEventDispatcherComponent is disposed.");
			}
			NativeEngineLibrary.DeviceEventDispatcherComponent_ShowEmailAlert_private(_this);
		}

		#endregion
	}
}
