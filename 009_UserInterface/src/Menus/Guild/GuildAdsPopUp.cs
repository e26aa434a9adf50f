/*
 * Builds and runs a guild advertisement popup that shows a list of hints, a reward and a champion
 * preview, and offers buttons to create or join a guild. Init builds the display tree once,
 * placing most children in mc_content and centring that container on the stage. While the popup
 * has focus, RegisterFocusedListeners attaches the list and button handlers, and
 * UnregisterFocusedListeners removes them. OnFocusIn reads the first guild-ad record from the game
 * database into _hints and _rewardVO, which HintsItemDataHandler then reads for each visible list
 * row. The create button is hidden under legal restrictions, and the close button pops the menu
 * stack only when this popup is on top.
 */
using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Rewards;
using UserInterface.Managers;
using UserInterface.Menus.Help.Controls;
using UserInterface.Utilities;
using Game;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.Guild
{
  public class GuildAdsPopUp : PopUpMenu
  {
    /// <summary>
    /// Filled in OnFocusIn; its Amount and Id also feed the parameters of the first hint row.
    /// </summary>
    private RewardVO _rewardVO;
    /// <summary>
    /// Hint strings indexed by list row, and their count sets list_hints.ItemCount.
    /// </summary>
    private List<string> _hints;
    /// <summary>
    /// Added to the popup itself rather than mc_content, so the content offset set in Init does not
    /// move it.
    /// </summary>
    private AssetBase mc_boonSister;
    private NineSliceBase mc_background;
    private TextBase tf_title;
    private CloseButton btn_close;
    private SimpleButton btn_createGuild;
    private SimpleButton btn_joinGuild;
    private ScrollableListBase list_hints;
    private Sprite mc_rewardHolder;
    private NineSliceBase mc_rewardFrame;
    private RewardPortrait mc_rewardPortrait;
    private RewardPortrait mc_championPortrait;
    
    public GuildAdsPopUp() => this.Name = "menu_GuildAdsPopUp";

    protected override void Init()
    {
      base.Init();
      // Later steps read the background's Width, ResizedWidth and ResizedHeight for the title, the
      // buttons and the content offset, so it must be created first.
      this.mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable, 1334f, 891f, 2f);
      this.mc_background.Name = "mc_background";
      this.mc_background.MouseChildren = false;
      this.mc_background.MouseEnabled = false;
      this.mc_content.AddChild(mc_background);
      // Groups the frame, glow and both portraits so that they share one 0.85 scale and one
      // offset.
      this.mc_rewardHolder = new Sprite();
      this.mc_rewardHolder.Name = "mc_rewardHolder";
      this.mc_rewardHolder.ScaleX = 0.85f;
      this.mc_rewardHolder.ScaleY = 0.85f;
      this.mc_rewardHolder.X = 360f;
      this.mc_rewardHolder.Y = 475f;
      this.mc_rewardFrame = new NineSliceBase(Assets.menuStarterPack.pack01_gemFrame, 600f, 300f, 2f);
      this.mc_rewardFrame.Name = "mc_rewardFrame";
      this.mc_rewardFrame.X = 50f;
      this.mc_rewardHolder.AddChild(mc_rewardFrame);
      AssetBase assetBase = new AssetBase(Assets.menuHeroInventory.glow_element_dark);
      assetBase.Name = "mc_glow";
      assetBase.ScaleX = 1.4f;
      assetBase.ScaleY = 1.4f;
      assetBase.X = 350f;
      assetBase.Y = 40f;
      Colorize.Brightness(assetBase, 80);
      this.mc_rewardHolder.AddChild(assetBase);
      this.mc_rewardPortrait = new RewardPortrait();
      this.mc_rewardPortrait.Name = "mc_rewardPortrait";
      this.mc_rewardPortrait.X = 450f;
      this.mc_rewardPortrait.Y = 150f;
      this.mc_rewardHolder.AddChild(mc_rewardPortrait);
      this.mc_championPortrait = new RewardPortrait();
      this.mc_championPortrait.Name = nameof (mc_championPortrait);
      this.mc_championPortrait.ScaleX = 0.6f;
      this.mc_championPortrait.ScaleY = 0.6f;
      this.mc_championPortrait.X = 250f;
      this.mc_championPortrait.Y = 140f;
      this.mc_rewardHolder.AddChild(mc_championPortrait);
      this.tf_title = new TextBase();
      this.tf_title.Name = "tf_title";
      this.tf_title.FontName = "BebasNeue";
      this.tf_title.FontSize = 80;
      this.tf_title.TextColor = 13686517U;
      this.tf_title.Filters = new Filter[1]
      {
        new GlowFilter(Color32.FromARGB(2856795591U), 28f, 24f, 2f)
      };
      this.tf_title.MouseEnabled = false;
      this.tf_title.Y = 80f;
      // Makes the title as wide as the background, so the text is laid out across the whole popup.
      this.tf_title.Width = this.mc_background.Width;
      this.tf_title.StringID = "guild.guild_ad_popup_title";
      this.mc_content.AddChild(tf_title);
      Rectangle rect1 = new Rectangle(0.0f, -1024f, 830f, 2048f);
      Rectangle rect2 = new Rectangle(0.0f, 0.0f, 830f, 630f);
      Rectangle rect3 = new Rectangle(-100f, 0.0f, 1300f, 630f);
      this.list_hints = new ScrollableListBase(ListStrategies.Horizontal, typeof (HintListItem), rect1, new Rectangle?(rect2), 1f, 1, 35f, 0.0f, false, 0.1f, 0.1f, 0.75f, 20f);
      this.list_hints.Name = "list_hints";
      this.list_hints.X = 180f;
      this.list_hints.Y = 190f;
      // The mask spans x from -100 to 1200 and 630 high in list coordinates, which is wider than
      // the 830-wide view rectangle.
      this.list_hints.AddMask(rect3);
      // Touch input is disabled, so the user cannot scroll or tap the hints.
      this.list_hints.MouseChildren = false;
      this.list_hints.MouseEnabled = false;
      this.mc_content.AddChild(list_hints);
      // Added after the list, so the reward group draws above it.
      this.mc_content.AddChild(mc_rewardHolder);
      this.btn_close = new CloseButton();
      this.btn_close.Name = "btn_close";
      this.btn_close.ScaleX = 1.2f;
      this.btn_close.ScaleY = 1.2f;
      this.btn_close.X = 1249f;
      this.btn_close.Y = 83f;
      this.mc_content.AddChild(btn_close);
      this.btn_createGuild = new SimpleButton(Assets.commonButton.btn_large);
      this.btn_createGuild.Name = "btn_createGuild";
      this.btn_createGuild.Textfield.Filters = TextColors.BasicShadow;
      this.btn_createGuild.LabelID = "guild.create_guild_button";
      // The two buttons sit 250 either side of the background's horizontal centre. If ResizedWidth
      // is 1334, that puts them at x 417 and 917.
      this.btn_createGuild.X = (float) ((double) this.mc_background.ResizedWidth * 0.5 - 250.0);
      this.btn_createGuild.Y = 775f;
      this.mc_content.AddChild(btn_createGuild);
      this.btn_joinGuild = new SimpleButton(Assets.commonButton.btn_large);
      this.btn_joinGuild.Name = "btn_joinGuild";
      this.btn_joinGuild.Textfield.Filters = TextColors.BasicShadow;
      this.btn_joinGuild.LabelID = "guild.join_guild_title";
      this.btn_joinGuild.X = (float) ((double) this.mc_background.ResizedWidth * 0.5 + 250.0);
      this.btn_joinGuild.Y = 775f;
      this.mc_content.AddChild(btn_joinGuild);
      // Centres the content on the stage and then shifts it 200 right. With a centre X of 960 and
      // a width of 1334: 960 - 667 + 200 = 493.
      this.mc_content.X = Global.Master.Center.X - this.mc_background.ResizedWidth * 0.5f + 200f;
      this.mc_content.Y = Global.Master.Center.Y - this.mc_background.ResizedHeight * 0.5f;
      this.mc_boonSister = new AssetBase(!this.Stage.World.IsChina() ? Assets.menuPopup.popup_boonSister : Assets.menuPopup.popup_boonSister_chinese);
      this.mc_boonSister.Name = "mc_boonSister";
      // X is read from the width before Width is negated. Swapping these two lines would make X
      // negative.
      this.mc_boonSister.X = this.mc_boonSister.Width;
      this.mc_boonSister.Width = -this.mc_boonSister.Width;
      this.AddChild(mc_boonSister);
    }

    protected override void Destroy() => base.Destroy();

    protected override void RegisterFocusedListeners()
    {
      base.RegisterFocusedListeners();
      // Handlers are attached only while focused. Removal works because delegates with the same
      // target and method compare equal.
      this.list_hints.ItemData += new Ixtarex.Engine.UI.Controls.List.ItemDataDelegate(this.HintsItemDataHandler);
      this.btn_close.TouchEnd += new TouchEventHandler(this.CloseBtnTouchEndHandler);
      this.btn_createGuild.TouchEnd += new TouchEventHandler(this.CreateGuildTouchEndHandler);
      this.btn_joinGuild.TouchEnd += new TouchEventHandler(this.JoinGuildTouchEndHandler);
    }

    protected override void UnregisterFocusedListeners()
    {
      base.UnregisterFocusedListeners();
      this.list_hints.ItemData -= new Ixtarex.Engine.UI.Controls.List.ItemDataDelegate(this.HintsItemDataHandler);
      this.btn_close.TouchEnd -= new TouchEventHandler(this.CloseBtnTouchEndHandler);
      this.btn_createGuild.TouchEnd -= new TouchEventHandler(this.CreateGuildTouchEndHandler);
      this.btn_joinGuild.TouchEnd -= new TouchEventHandler(this.JoinGuildTouchEndHandler);
    }

    protected override void OnFocusIn(object sender, EventArgs e)
    {
      base.OnFocusIn(sender, e);
      // The data is loaded once and the flag is set only at the end. An exception part-way through
      // leaves the flag false, so the next focus retries.
      if (this.IsDataUpToDate)
        return;
      // Only the first AdsGuild record is used.
      AdsGuild adsGuild = this.Root?.Stage.World.GetGameDatabase().SocialHubAdsGuild.FirstOrDefault<AdsGuild>();
      this._hints = adsGuild.Description;
      this._rewardVO = new RewardVO();
      this._rewardVO.Id = adsGuild.Reward;
      this._rewardVO.Amount = adsGuild.Amount;
      RewardType result;
      // If Reward is not a RewardType name, Type keeps its default. Id still keeps the raw string,
      // which the currency lookups for the first hint use.
      if (Enum.TryParse<RewardType>(adsGuild.Reward, out result))
        this._rewardVO.Type = result;
      // Set after _hints is assigned, because row handlers index into _hints.
      this.list_hints.ItemCount = this._hints.Count;
      this.mc_rewardPortrait.RewardVO = this._rewardVO;
      this.mc_rewardPortrait.ShowIconOnly();
      // After ShowIconOnly, the amount field is repositioned, its text set and it is forced
      // visible.
      this.mc_rewardPortrait.AmountTextField.X = -50f;
      this.mc_rewardPortrait.AmountTextField.Y = 50f;
      this.mc_rewardPortrait.AmountTextField.Text = this._rewardVO.Amount.ToString();
      this.mc_rewardPortrait.AmountTextField.Visible = true;
      RewardVO rewardVo = new RewardVO();
      rewardVo.Type = RewardType.Champion;
      // The preview champion is always the one with this fixed id, whatever the ad record
      // contains.
      rewardVo.ChampionVO = this.Root.GetBridge<InventoryBridge>().GetPreviewChampion("cowboy_fire_awk");
      this.mc_championPortrait.RewardVO = rewardVo;
      this.mc_championPortrait.Show();
      this.mc_championPortrait.AmountTextField.Y = 120f;
      this.mc_championPortrait.AmountTextField.FontSize = 40;
      // Replace strips every "_awk" from the name id, so "abc_awk" becomes "abc".
      this.mc_championPortrait.AmountTextField.StringID = rewardVo.ChampionVO.NameStrId.Replace("_awk", "");
      // Comparing with false keeps the button hidden when Root or Profile is null, because the
      // null-conditional then yields null, not false.
      this.btn_createGuild.Visible = this.Root?.Profile?.IsUnderLegalRestrictions == false;
      if (!this.btn_createGuild.Visible)
        this.btn_joinGuild.X = (float) ((double) this.mc_background.ResizedWidth * 0.5);
      this.IsDataUpToDate = true;
    }

    protected override void OnFocusOut(object sender, EventArgs e) => base.OnFocusOut(sender, e);

    /// <summary>
    /// Sends the user to guild joining through the redirection manager.
    /// </summary>
    private void JoinGuildTouchEndHandler(object sender, TouchEventArgs touchEvent) => RedirectionManager.Redirect(this.Root, RedirectionType.GuildJoin);

    /// <summary>
    /// Sends the user to guild creation through the redirection manager.
    /// </summary>
    private void CreateGuildTouchEndHandler(object sender, TouchEventArgs touchEvent) => RedirectionManager.Redirect(this.Root, RedirectionType.GuildCreate);

    private void HintsItemDataHandler(object sender, ListViewItemEventArgs e)
    {
      // Rows that are not HintListItem are skipped without changes.
      HintListItem displayItem = e.DisplayItem as HintListItem;
      if (displayItem == null)
        return;
      displayItem.AssetBullet.Img = Assets.menuPopup.popup_bulletPoint;
      displayItem.AssetBullet.X = 0.0f;
      displayItem.AssetBullet.Y = 12f;
      // Only the first hint is a template. It is filled with the reward amount, the currency icon
      // and the currency id, both looked up from the reward Id. Every later hint is shown as
      // stored.
      if (e.ItemIndex == 0)
      {
        string id = LocalizationManager.ParseStringID(this._hints[e.ItemIndex], _rewardVO.Amount, CurrencyData.GetCurrencyLocIcon(this._rewardVO.Id), CurrencyData.GetCurrencyLocId(this._rewardVO.Id));
        displayItem.SetText(id, 1200);
      }
      else
        displayItem.SetText(this._hints[e.ItemIndex], 1200);
      // The text sits at x 45, to the right of the bullet placed at x 0.
      displayItem.DescriptionTF.X = 45f;
      displayItem.DescriptionTF.TextColor = 9869556U;
    }

    private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
      // Popping only when this popup is on top stops a late touch from removing a different menu.
      if (this.MenuStack.Top != this)
        return;
      this.MenuStack.Pop();
    }
  }
}
