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
