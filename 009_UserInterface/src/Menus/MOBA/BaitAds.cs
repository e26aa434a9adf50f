/*
 * Builds a reward teaser panel from a background slab, a holder for looping 3D effects, a
 * localized title and a champion reward portrait. RefreshData fills the portrait from a champion
 * record and takes the effect manager from the given root. PlayVFX then spawns looping effects
 * into the holder and records them, and ReleaseVFX hands every recorded effect back to that
 * manager. The IFastAccess members and bol map member names to numbered tokens, and they read or
 * write those members by token.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.Rewards;
using UserInterface.Managers;
namespace UserInterface.Menus.MOBA;

internal class BaitAds : Sprite, IVFXPlayable, IFastAccess
{
    AssetBase mc_background;

    RewardPortrait mc_portrait;

    TextBase tf_title;

    WorldDisplay mc_vfxHolder;

    static Dictionary<FastTokenKey, int> __FastAccessMap;

    public AssetBase AssetBackground {
        get => mc_background;
        set {
        }
    }

    /// <summary>
    /// Each effect spawned by PlayVFX stays here until ReleaseVFX returns it to the manager, and an
    /// effect left out of this list would never be released.
    /// </summary>
    private List<VFX> list_vfxInstances = new List<VFX>();

    public VFXManager VfxManager { get; set; }

    /// <summary>
    /// Children are added in draw order: background first, then the effect holder, the title and
    /// the portrait, so effects render above the slab but below the text and the portrait.
    /// </summary>
    public BaitAds() {
        mc_background = new AssetBase(menuSlabs.Background_RewardGW);
        mc_background.Name = "mc_background";
        // The offsets of -249 and -190 place the slab's top-left corner up and to the left of the
        // origin, so the panel sits around the point where a parent positions it.
        mc_background.X = -249f;
        mc_background.Y = -190f;
        mc_background.Height = 360f;
        AddChild(mc_background);
        mc_vfxHolder = new WorldDisplay();
        mc_vfxHolder.Name = "mc_vfxHolder";
        AddChild(mc_vfxHolder);
        tf_title = new TextBase();
        tf_title.Name = "tf_title";
        tf_title.FontName = "BebasNeue";
        tf_title.FontSize = 50;
        tf_title.Filters = TextColors.LightSkyBlueShadowLarge;
        tf_title.StringID = "menu.common_exclusive_reward";
        tf_title.Width = 500f;
        tf_title.X = -250f;
        tf_title.Y = -130f;
        AddChild(tf_title);
        mc_portrait = new RewardPortrait();
        mc_portrait.Name = "mc_portrait";
        mc_portrait.ScaleX = 0.8f;
        mc_portrait.ScaleY = 0.8f;
        AddChild(mc_portrait);
    }

    /// <summary>
    /// The manager is resolved once and then cached. A set VfxManager wins, then the vfxManager
    /// argument, then the root found on the stage by Global.RootName. When none is found, the call
    /// plays nothing. The scale value goes to UniformScale; the popup passes 30 and 50 for its two
    /// effects.
    /// </summary>
    public void PlayVFX(string filename, float posX = 0.0f, float posY = 0.0f, float scale = 100f, float rotationX = 0.0f, float rotationY = 0.0f, VFXManager vfxManager = null) {
        if (VfxManager == null) {
            if (vfxManager == null) {
                RootManager rootManager = (RootManager)base.Stage?.GetChildByName(Global.RootName);
                VfxManager = rootManager?.VfxManager;
            }
            else {
                VfxManager = vfxManager;
            }
        }
        if (mc_vfxHolder == null) {
            mc_vfxHolder = new WorldDisplay();
            mc_vfxHolder.Name = "mc_vfxHolder";
        }
        if (VfxManager != null) {
            VFX instance = VfxManager.GetInstance(filename);
            instance.Name = "mc_instance";
            instance.UniformScale = scale;
            // Effects loop until they are released, so they must be removed through ReleaseVFX
            // rather than ending on their own.
            instance.Loop = true;
            instance.X = posX;
            instance.Y = posY;
            instance.RotationX = rotationX;
            instance.RotationY = rotationY;
            mc_vfxHolder.AddChild(instance);
            list_vfxInstances.Add(instance);
        }
    }

    /// <summary>
    /// When no manager is cached, it is looked up the same way as in PlayVFX. If none is found, the
    /// list and the holder are left as they are, so the effects stay recorded for a later call.
    /// </summary>
    public void ReleaseVFX() {
        if (VfxManager == null) {
            RootManager rootManager = (RootManager)base.Stage?.GetChildByName(Global.RootName);
            VfxManager = rootManager?.VfxManager;
        }
        if (VfxManager != null) {
            foreach (VFX list_vfxInstance in list_vfxInstances) {
                VfxManager.ReleaseInstance(list_vfxInstance);
            }
            // Clearing the list after the loop keeps a second ReleaseVFX call from releasing the
            // same instances again.
            list_vfxInstances.Clear();
            mc_vfxHolder?.RemoveAllChildren();
        }
    }

    /// <summary>
    /// root is used at once, so it must not be null. Setting VfxManager here lets later PlayVFX
    /// calls skip the stage lookup.
    /// </summary>
    public void RefreshData(RootManager root, ChampionVO championVO) {
        VfxManager = root.VfxManager;
        RewardVO rewardVO = new RewardVO();
        rewardVO.Type = RewardType.Champion;
        rewardVO.ChampionVO = championVO;
        mc_portrait.RewardVO = rewardVO;
        mc_portrait.Show();
        mc_portrait.AmountTextField.Y = 130f;
        mc_portrait.AmountTextField.FontSize = 50;
        mc_portrait.AmountTextField.Filters = TextColors.LightSkyBlueShadowLarge;
        // Every "_awk" in the name id is removed before the id is used as the label's string id;
        // for example, an id "x_awk_name" becomes "x_name".
        mc_portrait.AmountTextField.StringID = championVO.NameStrId.Replace("_awk", "");
    }

    /// <summary>
    /// Level 0 addresses this class's own members by token. A higher level is passed to the base
    /// class with the level reduced by one, one step per class up the hierarchy.
    /// </summary>
    void IFastAccess.SetFastValue(int token, int level, object value) {
        if (level != 0) {
            base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
            return;
        }
        switch (token) {
            case 1:
                list_vfxInstances = (List<VFX>)value;
                break;
            case 2:
                mc_background = (AssetBase)value;
                break;
            case 3:
                mc_portrait = (RewardPortrait)value;
                break;
            case 4:
                tf_title = (TextBase)value;
                break;
            case 5:
                mc_vfxHolder = (WorldDisplay)value;
                break;
            case 6:
                AssetBackground = (AssetBase)value;
                break;
            case 7:
                VfxManager = (VFXManager)value;
                break;
            default:
                throw new FastAccessException(token);
        }
    }

    /// <summary>
    /// Reads follow the same token numbering and level rule as SetFastValue, and an unknown token
    /// at level 0 throws FastAccessException.
    /// </summary>
    object IFastAccess.GetFastValue(int token, int level) {
        return level != 0 ? base.__n7e112281d370f3d69a0cd4d1(token, level - 1) : ((token) switch {
            1 => list_vfxInstances, 
            2 => mc_background, 
            3 => mc_portrait, 
            4 => tf_title, 
            5 => mc_vfxHolder, 
            6 => AssetBackground, 
            7 => VfxManager, 
            _ => throw new FastAccessException(token), 
        });
    }

    /// <summary>
    /// Synchronized on a static method locks the type, so two threads cannot build __FastAccessMap
    /// at the same time; the map is built on the first call only.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected static int bol(FastTokenKey fastTokenKey, int level) {
        if (__FastAccessMap == null) {
            __FastAccessMap = new Dictionary<FastTokenKey, int>(7) {
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.BaitAds", "list_vfxInstances")] = 1,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.BaitAds", "mc_background")] = 2,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.BaitAds", "mc_portrait")] = 3,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.BaitAds", "tf_title")] = 4,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.BaitAds", "mc_vfxHolder")] = 5,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.BaitAds", "AssetBackground")] = 6,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.BaitAds", "VfxManager")] = 7
            };
        }
        // A name not found here is tried in Sprite's table with the level raised by one, so the
        // level counts how many classes up the member is declared.
        if (!__FastAccessMap.TryGetValue(fastTokenKey, out var value)) {
            return Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
        }
        // Tokens fill the low 24 bits and the level sits above them; for example, mc_portrait
        // found at level 2 gives 3 | (2 << 24) = 33554435.
        return value | (level << 24);
    }
}
