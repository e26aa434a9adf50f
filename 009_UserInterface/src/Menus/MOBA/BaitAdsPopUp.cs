/*
 * Shows a popup that advertises a champion reward and offers a button that redirects the player to
 * joining a guild. Init lays out a stretchable background, a title, a BaitAds panel, a
 * description, a redirect button and a close button inside mc_content, then centers that content
 * on the screen. The first focus while IsDataUpToDate is false fills the panel with a preview
 * champion and starts two looping effects, and popping the menu releases those effects. Button
 * handlers are attached through the focused-listener overrides, and the IFastAccess members and
 * bok give token-based access to the six child fields.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Assets;
using UserInterface.Bridges;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Rewards;
using UserInterface.Managers;
namespace UserInterface.Menus.MOBA;

public class BaitAdsPopUp : PopUpMenu, IFastAccess
{
    NineSliceBase mc_background;

    BaitAds mc_baitAds;

    SimpleButton btn_redirection;

    TextBase tf_title;

    TextBase tf_desc;

    CloseButton btn_close;

    static Dictionary<FastTokenKey, int> __FastAccessMap;

    /// <summary>
    /// Only the name is set here. The children are built in Init, so the fields stay null until it
    /// runs.
    /// </summary>
    public BaitAdsPopUp() {
        base.Name = "menu_baitAds";
    }

    protected override void Init() {
        base.Init();
        // Later positions are derived from this background's Width, so it must be created before
        // the other children.
        mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable, 1300f, 860f, 2f);
        mc_background.Name = "mc_background";
        mc_background.MouseChildren = false;
        mc_background.MouseEnabled = false;
        mc_content.AddChild(mc_background);
        tf_title = new TextBase();
        tf_title.Name = "tf_title";
        tf_title.FontName = "BebasNeue";
        tf_title.FontSize = 80;
        tf_title.TextColor = 15396086u;
        tf_title.Filters = new Filter[1] {
            new GlowFilter(Color32.FromARGB(2856795591u), 28f, 24f)
        };
        tf_title.MouseEnabled = false;
        tf_title.Y = 80f;
        tf_title.Width = mc_background.Width;
        tf_title.StringID = "*Guild Wars";
        mc_content.AddChild(tf_title);
        mc_baitAds = new BaitAds();
        mc_baitAds.Name = "mc_baitAds";
        // BaitAds draws around its own origin, so placing it at half the background width centers
        // it horizontally; with a width of 1300 that is X = 650.
        mc_baitAds.X = mc_background.Width * 0.5f;
        mc_baitAds.Y = 400f;
        mc_content.AddChild(mc_baitAds);
        tf_desc = new TextBase();
        tf_desc.Name = "tf_desc";
        tf_desc.FontName = "Roboto";
        tf_desc.FontSize = 30;
        tf_desc.TextColor = 15396086u;
        // Width minus 200 at X 100 leaves a 100-unit margin on each side; for a width of 1300, the
        // text spans 100 to 1200.
        tf_desc.Width = mc_background.Width - 200f;
        tf_desc.Height = 80f;
        tf_desc.X = 100f;
        tf_desc.Y = 580f;
        tf_desc.AntiSpillType = AntiSpillType.Normal;
        tf_desc.StringID = "*Something *Something *Something *Something *Something";
        mc_content.AddChild(tf_desc);
        btn_redirection = new SimpleButton(Assets.commonButton.btn_large);
        btn_redirection.Name = "btn_redirection";
        btn_redirection.X = mc_background.Width * 0.5f;
        btn_redirection.Y = 750f;
        btn_redirection.LabelID = "*Join Guild";
        mc_content.AddChild(btn_redirection);
        btn_close = new CloseButton();
        btn_close.Name = "btn_close";
        btn_close.ScaleX = 1.2f;
        btn_close.ScaleY = 1.2f;
        // 1216 lies near the right end of the 1300-wide background requested above, which puts the
        // close button at the top-right corner.
        btn_close.X = 1216f;
        btn_close.Y = 83f;
        mc_content.AddChild(btn_close);
        // Subtracting half the resized size from the screen center puts the background's middle on
        // the screen's middle; for example, a center X of 960 and a resized width of 1300 give X =
        // 310.
        mc_content.X = Global.Master.Center.X - mc_background.ResizedWidth * 0.5f;
        mc_content.Y = Global.Master.Center.Y - mc_background.ResizedHeight * 0.5f;
    }

    protected override void OnPush(object sender, MenuEventArgs e) {
        base.OnPush(sender, e);
    }

    /// <summary>
    /// The effects started in OnFocusIn loop until they are released, so they are handed back to
    /// the manager when the menu leaves the stack.
    /// </summary>
    protected override void OnPop(object sender, global::System.EventArgs e) {
        base.OnPop(sender, e);
        mc_baitAds.ReleaseVFX();
    }

    protected override void OnFocusIn(object sender, global::System.EventArgs e) {
        base.OnFocusIn(sender, e);
        // The guard keeps repeated focus events from stacking extra copies of the effects.
        // RefreshData runs before PlayVFX, so VfxManager is already set from Root and no stage
        // lookup is needed. The flag is set only after both effects have started.
        if (!IsDataUpToDate) {
            mc_baitAds.RefreshData(Root, Root.GetBridge<InventoryBridge>().GetPreviewChampion("cowboy_fire_awk"));
            mc_baitAds.PlayVFX("3d/VFX/menus/reward/vfx_menus_reward_screen_rays.bdae", 0f, 0f, 30f);
            mc_baitAds.PlayVFX("3d/VFX/menus/reward/vfx_menus_reward_screen_triangles.bdae", 0f, 0f, 50f);
            IsDataUpToDate = true;
        }
    }

    protected override void OnFocusOut(object sender, global::System.EventArgs e) {
        base.OnFocusOut(sender, e);
    }

    /// <summary>
    /// Handlers are attached here and detached with the same pairs in UnregisterFocusedListeners.
    /// The two methods must stay paired so a handler is never attached twice and a touch fires it
    /// only once.
    /// </summary>
    protected override void RegisterFocusedListeners() {
        base.RegisterFocusedListeners();
        btn_close.TouchEnd += CloseBtnTouchEndHandler;
        btn_redirection.TouchEnd += RedirectionBtnTouchEndHandler;
    }

    protected override void UnregisterFocusedListeners() {
        base.UnregisterFocusedListeners();
        btn_close.TouchEnd -= CloseBtnTouchEndHandler;
        btn_redirection.TouchEnd -= RedirectionBtnTouchEndHandler;
    }

    void RedirectionBtnTouchEndHandler(object sender, TouchEventArgs touchEvent) {
        RedirectionManager.Redirect(Root, RedirectionType.GuildJoin, null, null, null, null, null, true);
    }

    /// <summary>
    /// The popup pops only when it is the top menu, so a touch cannot remove another menu that was
    /// pushed above it.
    /// </summary>
    void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent) {
        if (base.MenuStack.Top == this) {
            base.MenuStack.Pop();
        }
    }

    /// <summary>
    /// This uses the same scheme as BaitAds: level 0 selects one of this class's six fields by
    /// token, and higher levels go to the base class with the level reduced by one.
    /// </summary>
    void IFastAccess.SetFastValue(int token, int level, object value) {
        if (level != 0) {
            base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
            return;
        }
        switch (token) {
            case 1:
                mc_background = (NineSliceBase)value;
                break;
            case 2:
                mc_baitAds = (BaitAds)value;
                break;
            case 3:
                btn_redirection = (SimpleButton)value;
                break;
            case 4:
                tf_title = (TextBase)value;
                break;
            case 5:
                tf_desc = (TextBase)value;
                break;
            case 6:
                btn_close = (CloseButton)value;
                break;
            default:
                throw new FastAccessException(token);
        }
    }

    /// <summary>
    /// Reads use the same token numbers as SetFastValue, and an unknown token at level 0 throws
    /// FastAccessException.
    /// </summary>
    object IFastAccess.GetFastValue(int token, int level) {
        return level != 0 ? base.__n7e112281d370f3d69a0cd4d1(token, level - 1) : ((token) switch {
            1 => mc_background, 
            2 => mc_baitAds, 
            3 => btn_redirection, 
            4 => tf_title, 
            5 => tf_desc, 
            6 => btn_close, 
            _ => throw new FastAccessException(token), 
        });
    }

    /// <summary>
    /// The map is built once under a type-wide lock. Names not found here are tried in PopUpMenu's
    /// table with the level raised by one, and a found name returns token | (level &lt;&lt; 24);
    /// for example, btn_close at level 0 gives 6.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected static int bok(FastTokenKey fastTokenKey, int level) {
        if (__FastAccessMap == null) {
            __FastAccessMap = new Dictionary<FastTokenKey, int>(6) {
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.BaitAdsPopUp", "mc_background")] = 1,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.BaitAdsPopUp", "mc_baitAds")] = 2,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.BaitAdsPopUp", "btn_redirection")] = 3,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.BaitAdsPopUp", "tf_title")] = 4,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.BaitAdsPopUp", "tf_desc")] = 5,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.BaitAdsPopUp", "btn_close")] = 6
            };
        }
        if (!__FastAccessMap.TryGetValue(fastTokenKey, out var value)) {
            return PopUpMenu.dsr(fastTokenKey, level + 1);
        }
        return value | (level << 24);
    }
}
