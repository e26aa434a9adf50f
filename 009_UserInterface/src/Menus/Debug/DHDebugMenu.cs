/*
 * A debug menu that closes itself at once unless the root profile is a developer's, scales itself
 * to the stage and shows a version label. Its constructor hooks focus-in and pop handlers, Init
 * applies a one-shot default category, and popping the menu dispatches a debug-changed event. It
 * also answers token-based get and set of its label field: level 0 is handled here, higher levels
 * go to the base class with the level reduced by one.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Diagnostics;
using System;

namespace UserInterface.Menus.Debug
{
    using Components;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Text;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using UserInterface.Config;
    using UserInterface.Utilities;

    public class DHDebugMenu : DebugMenu, IFastAccess
    {
        private TextBase tf_version;
        /// <summary>
        /// Consumed by the next Init and then cleared, so it affects only one opening.
        /// </summary>
        public static string DefaultSelectedCategory;
        /// <summary>
        /// Built lazily by cvo; its single entry maps tf_version to token 1.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public DHDebugMenu() 
        {
            base.Pop += new EventHandler(this.MenuPopHandler);
            base.FocusIn += new EventHandler(this.FocusInHandler);
        }

        private void FocusInHandler(object sender, EventArgs e)
        {
            base.Stage.MouseChildren = true;
            base.Stage.MouseEnabled = true;

            var profile = DisplayObjectUtilities.GetRoot(this).Profile;
            // A missing profile counts as non-developer, so the menu pops straight after gaining
            // focus.
            if (profile == null || !profile.IsDeveloper)
            {
                base.MenuStack.Pop();
            }
        }

        protected override void Init()
        {
            // Example: a master width twice the stage width gives a scale of 2, placing the label
            // at X 580 with font size 40.
            base.MenuScale = UserInterface.Config.Global.Master.Width / base.Stage.StageWidth;
            if (!string.IsNullOrEmpty(DefaultSelectedCategory))
            {
                base.Category = DefaultSelectedCategory;
                DefaultSelectedCategory = null;
            }
            base.Init();
            this.tf_version = new TextBase
            {
                Name = "tf_version",
                TextColor = 0xffffff,
                X = 290f * base.MenuScale,
                Y = 0f,
                Width = 800f * base.MenuScale,
                Height = 50f * base.MenuScale,
                Align = default(TextFormatAlign),
                Multiline = true,
                FontSize = (int) (20f * base.MenuScale)
            };
            // The embedded newline puts ClientId on a second line, which is why Multiline is set.
            this.tf_version.HtmlText = string.Format("Version: {0}, <Font color='#00FF00'>Revision: {1}</Font>,\nClientId: {2}", Ixtarex.Engine.GameApplication.Instance.Version, Ixtarex.Engine.GameApplication.Instance.Revision, Ixtarex.Engine.GameApplication.Instance.ClientId);
            this.tf_version.MouseEnabled = false;
            base.AddChild(this.tf_version);
        }

        private void MenuPopHandler(object sender, EventArgs e)
        {
            // Unhooking here keeps a later pop of the same instance from dispatching the event
            // again.
            base.Pop -= new EventHandler(this.MenuPopHandler);
            DisplayObjectUtilities.GetRoot(base.Stage).GlobalEventDispatcher.DispatchDebugChanged();
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                // Each level step moves one class up the hierarchy, so the level is decremented on
                // the way.
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
            }
            else
            {
                switch (token)
                {
                    case 1:
                        this.tf_version = (TextBase) value;
                        break;

                    default:
                        throw new FastAccessException(token);
                }
            }
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            switch (token)
            {
                case 1:
                    return this.tf_version;
            }
            throw new FastAccessException(token);
        }

        /// <summary>
        /// Synchronized so concurrent first calls cannot build the shared map twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int cvo(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(1) { { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.DHDebugMenu", "tf_version"), 1 } };
            }
            int num;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out num))
            {
                // Unknown keys go to DebugMenu with the level raised by one.
                return DebugMenu.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            // The level sits in the top byte above the token; token 1 at level 2 gives 0x02000001.
            return (num | (level << 0x18));
        }
    }
}
