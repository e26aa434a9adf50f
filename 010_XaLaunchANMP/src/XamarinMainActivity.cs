/*
 * Starts the app's landscape activity: it builds launch arguments from an intent extra, runs
 * static OnInitialize hooks on several assembly types through reflection, passes an empty bundle
 * to the base activity, attaches a layout listener and then blocks inside MainLoop.Start. The
 * nested listener compares the window's visible height between layout passes and reports keyboard
 * show or hide events to InputManager.
 */
using Ixtarex.Engine;
using System;
using System.Reflection;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Graphics;
using Rect = Android.Graphics.Rect;

namespace XaLaunchANMP
{
    [Activity(Name = "com.ixtarex.android.XamarinMainActivity", 
             Label = "@string/icon_label", MainLauncher = true,
             ResizeableActivity = false, MultiProcess = false,
             LaunchMode = Android.Content.PM.LaunchMode.SingleTop,
             ScreenOrientation = Android.Content.PM.ScreenOrientation.SensorLandscape,
             Theme = "@style/Theme.acp.notitlebar.fullscreen",
             ConfigurationChanges = Android.Content.PM.ConfigChanges.Mcc |
        Android.Content.PM.ConfigChanges.Mnc |
        Android.Content.PM.ConfigChanges.Locale |
        Android.Content.PM.ConfigChanges.Touchscreen |
        Android.Content.PM.ConfigChanges.Keyboard |
        Android.Content.PM.ConfigChanges.KeyboardHidden |
        Android.Content.PM.ConfigChanges.Navigation |
        Android.Content.PM.ConfigChanges.Orientation |
        Android.Content.PM.ConfigChanges.ScreenLayout |
        Android.Content.PM.ConfigChanges.ScreenSize |
        Android.Content.PM.ConfigChanges.SmallestScreenSize |
        Android.Content.PM.ConfigChanges.UiMode |
        Android.Content.PM.ConfigChanges.Density |
        Android.Content.PM.ConfigChanges.LayoutDirection |
        Android.Content.PM.ConfigChanges.FontScale)]
    public class XamarinMainActivity : Com.Ixtarex.Android.MainActivity
    {
        public override void OnCreate(Bundle bundle)
        {
            string[] args = { };
            // GetStringExtra returns null when the extra is absent, so args stays empty and only
            // the prepended path is passed on.
            string argsStr = Intent.GetStringExtra("phantomArgs");
            if (argsStr != null)
            {
                // Colon-separated, and empty segments are kept: "a::b" yields three entries, the
                // middle one empty.
                args = argsStr.Split(':');
            }
            // Prepend path
            args = Enumerable.Repeat(System.IO.Path.Combine(MainLoop.Executable, "..", ".."), 1).Concat(args).ToArray();

            // Invoke Game.dll native methods
            if (typeof(Game.GameDll) != null)
            {
                // GetMethod matches a public method by name only and throws
                // AmbiguousMatchException if overloads exist; Invoke with a null target requires
                // the method to be static and parameterless, and any exception it raises arrives
                // wrapped in TargetInvocationException.
                MethodInfo onInitializeMethod = typeof(Game.GameDll).GetMethod("OnInitialize");
                if (onInitializeMethod != null)
                {
                    onInitializeMethod.Invoke(null, null);
                }
            }

            // Invoke UserInterface.dll native methods
            if (typeof(UserInterface.UserInterfaceDll) != null)
            {
                MethodInfo onInitializeMethod = typeof(UserInterface.UserInterfaceDll).GetMethod("OnInitialize");
                if (onInitializeMethod != null)
                {
                    onInitializeMethod.Invoke(null, null);
                }
            }

            // Invoke Tracking.dll native methods
            if (typeof(Tracking.TrackingDll) != null)
            {
                MethodInfo onInitializeMethod = typeof(Tracking.TrackingDll).GetMethod("OnInitialize");
                if (onInitializeMethod != null)
                {
                    onInitializeMethod.Invoke(null, null);
                }
            }

            // Invoke NativeDeltaDNA.dll native methods
            if (typeof(Ixtarex.DeltaDNA.NativeDeltaDNADll) != null)
            {
                MethodInfo onInitializeMethod = typeof(Ixtarex.DeltaDNA.NativeDeltaDNADll).GetMethod("OnInitialize");
                if (onInitializeMethod != null)
                {
                    onInitializeMethod.Invoke(null, null);
                }
            }

            // Invoke NativeMorpheme.dll native methods
            if (typeof(Ixtarex.Engine.NativeMorphemeDll) != null)
            {
                MethodInfo onInitializeMethod = typeof(Ixtarex.Engine.NativeMorphemeDll).GetMethod("OnInitialize");
                if (onInitializeMethod != null)
                {
                    onInitializeMethod.Invoke(null, null);
                }
            }

            // Use a fresh bundle instead of the saved state
            Bundle mbundle = new Bundle();
            // All the OnInitialize hooks above run before the base activity is created.
            base.OnCreate(mbundle);

            // Registered before MainLoop.Start, because that call does not return until the loop
            // ends.
            Window.DecorView.ViewTreeObserver.AddOnGlobalLayoutListener(new KeyboardListener(this));

            // Blocking call until the main loop is finished
            MainLoop.Start(MainLoop.ModeType.AndroidJava, args, false);
        }

        /// <summary>
        /// Infers the soft keyboard's state from the window's visible display frame, since the
        /// height change is the only signal it uses.
        /// </summary>
        public class KeyboardListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
        {
            Android.Views.View topView;
            Activity activity;
            Rect visibleRect = new Rect();

            /// <summary>
            /// Zero means no previous measurement, so the first layout pass only records a
            /// baseline.
            /// </summary>
            int lastVisibleHeight;
            int minThreshold;

            public KeyboardListener(Activity activity)
            {
                this.activity = activity;
                topView = activity.Window.DecorView;
                // Computed once at construction and never updated: a 1080-pixel-tall view gives a
                // threshold of 216.
                minThreshold = topView.Height / 5;
            }

            public void OnGlobalLayout()
            {
                topView.GetWindowVisibleDisplayFrame(visibleRect);

                int visibleHeight = visibleRect.Height();
                if (lastVisibleHeight != 0)
                {
                    // With the last height at 1080, a threshold of 216 and a visible height of
                    // 600, 1080 > 816, so a show is reported with a keyboard height of
                    // topView.Height - 600.
                    if (lastVisibleHeight > visibleHeight + minThreshold)
                    {
                        InputManager.OnKeyboardWillShow(topView.Width, topView.Height, 0, visibleHeight, topView.Width, topView.Height - visibleHeight);
                    }
                    else if (lastVisibleHeight + minThreshold < visibleHeight)
                    {
                        // Going from 600 back to 1080, 600 + 216 = 816 < 1080, so a hide is
                        // reported.
                        InputManager.OnKeyboardWillHide(topView.Width, topView.Height, 0, 0, 0, 0);
                    }
                }
                // Updated on every pass, so each comparison is between consecutive layouts; a
                // change within the threshold raises no event but still moves the baseline.
                lastVisibleHeight = visibleHeight;
            }
        }
    }
}
