/*
 * A popup that shows the details of one spending event as a title and a scrolling list of text
 * rows. SetData stores the event, sets the title and rebuilds Texts. Texts holds the label, then
 * the description, then one line per point-action entry. SetData then sets the list's item count.
 * The list calls TextItemCreationHandler to build each CurrencyEventInfoItem row and raises
 * ItemData to refill rows by index. Both handlers read Texts, which stays null until SetData runs,
 * and the creation handler also reads SpendingEvent. Closing goes through Hide, which also
 * detaches the popup from its parent.
 */
using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;

namespace UserInterface.Menus.ActivityJournal.Controls
{
  public class CurrencyEventInfo : PopUp
  {
    public PlayerProfileComponent.SpendingEventInfo SpendingEvent { get; set; }

    public List<string> Texts { get; set; }

    private TextBase tf_title;
    private CloseButton btn_close;
    private ScrollableListBase list_texts;

    public CurrencyEventInfo()
    {
      NineSliceBase background = new NineSliceBase(UserInterface.Assets.menuPopup.popup_strechable, 1000, 800, 2f);
      background.Name = "mc_background";
      mc_content.AddChild(background);

      // The mask reaches 28 units above and below the list (y from -28, height 548 + 56 = 604), so
      // rows are not cut off exactly at the list's edges.
      const int kMaskPadding = 28;
      Rectangle listBounds = new Rectangle(0, 0, 930, 548);
      this.list_texts = new ScrollableListBase(ListStrategies.VERTICAL, typeof(Sprite), listBounds, new Rectangle?(), 1f, 1, 15f, 0.0f, false, 0.1f, 0.1f, 0.75f, 20f);
      list_texts.Name = "list_texts";
      list_texts.X = 87;
      list_texts.Y = 204;
      this.list_texts.AddMask(new Rectangle(0f, -kMaskPadding, listBounds.Width, listBounds.Height + kMaskPadding * 2));
      // Rows are built on demand by index and never cached here, so their look depends on
      // SpendingEvent and Texts at creation time.
      this.list_texts.CreateItemFunction = new ScrollableListView.CreateItemDelegate(this.TextItemCreationHandler);
      mc_content.AddChild(list_texts);

      // btn_close
      this.btn_close = new CloseButton();
      btn_close.Name = "btn_close";
      // This places the button's left edge half a button width plus 30 units in from the
      // background's right edge.
      btn_close.X = background.Width - btn_close.Width * 0.5f - 30f;
      btn_close.Y = 80;
      mc_content.AddChild(btn_close);

      // tf_title
      this.tf_title = new TextBase();
      tf_title.Name = "tf_title";
      tf_title.X = 100;
      tf_title.Y = 80;
      // Subtracting X twice leaves the same margin on both sides of the title.
      tf_title.Width = background.Width - tf_title.X * 2f;
      this.tf_title.FontName = "BebasNeue";
      this.tf_title.FontSize = 80;
      this.tf_title.TextColor = 15396086U;
      tf_title.Filters = TextColors.GetShadowByColor(255U, 1);
      mc_content.AddChild(tf_title);

      this.BlockerAlpha = 0.9f;
      this.CenterContent();
    }

    protected override void RegisterEventListeners()
    {
      base.RegisterEventListeners();
      btn_close.TouchEnd += new TouchEventHandler(this.CloseTouchEndHandler);
      this.list_texts.ItemData += new global::Ixtarex.Engine.UI.Controls.List.ItemDataDelegate(this.TextItemDataHandler);
    }

    protected override void UnregisterEventListeners()
    {
      base.UnregisterEventListeners();
      // C# delegate equality matches a new delegate for the same method and target, so this
      // removes what RegisterEventListeners added.
      btn_close.TouchEnd -= new TouchEventHandler(this.CloseTouchEndHandler);
      this.list_texts.ItemData -= new global::Ixtarex.Engine.UI.Controls.List.ItemDataDelegate(this.TextItemDataHandler);
    }

    public override void Show()
    {
      base.Show();
    }

    public override void Hide()
    {
      base.Hide();
      // The popup is taken out of the display tree on every hide, so showing it again requires
      // adding it back to a parent.
      this.Parent.RemoveChild(this);
    }

    // Private methods

    private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
      this.Hide();
    }

    private DisplayObject TextItemCreationHandler(int itemIndex, object[] args)
    {
      CurrencyEventInfoItem item = new CurrencyEventInfoItem();
      item.Name = "item_" + itemIndex;
      // The header style applies only when SetData put the label first. Without a label, row 0 is
      // the description and gets body styling.
      if (itemIndex == 0 && !String.IsNullOrEmpty(this.SpendingEvent.PointActionLabel))
      {
        item.Textfield.FontName = "BebasNeue";
        item.Textfield.FontSize = 45;
        item.Textfield.TextColor = 9869556U;
      }
      else
      {
        item.Textfield.FontName = "Roboto";
        item.Textfield.FontSize = 30;
        item.Textfield.TextColor = 15396086U;
      }
      // ElementAtOrDefault returns null for an index beyond Texts instead of throwing.
      item.Text = this.Texts.ElementAtOrDefault(itemIndex);
      return item;
    }

    private void TextItemDataHandler(object sender, ListViewItemEventArgs e)
    {
      CurrencyEventInfoItem item = e.DisplayItem as CurrencyEventInfoItem;
      string text = this.Texts.ElementAtOrDefault(e.ItemIndex);
      // Rows containing "{icon." markup keep their case, and all other text is upper-cased. Null
      // text skips Contains, the ?? gives false, and upper-casing stays on.
      item.Textfield.IsUpperCase = !(text?.Contains("{icon.") ?? false);
      item.Text = text;
    }

    public void SetData(PlayerProfileComponent.SpendingEventInfo data)
    {
      this.SpendingEvent = data;
      this.tf_title.Text = data.Title;
      // A fresh list each call drops the rows of any earlier event.
      this.Texts = new List<string>();
      if (!String.IsNullOrEmpty(data.PointActionLabel))
      {
        this.Texts.Add(data.PointActionLabel);
      }
      if (!String.IsNullOrEmpty(data.PointActionDesc))
      {
        this.Texts.Add(data.PointActionDesc);
      }
      foreach (var info in data.PointActionData)
      {
        // For example, Loc "Quest", Points 50 and an abbreviation "PTS" give "Quest: 50 pts".
        this.Texts.Add(String.Format("{0}: {1} {2}", info.Loc, info.Points.ToString(), LocalizationManager.FromStringID("menu.common_points_abbr").ToLower()));
      }
      // Setting the count last makes the list build rows from the finished Texts.
      this.list_texts.ItemCount = this.Texts.Count;
    }
  }
}
