/*
 * A marker on a milestone progress bar, made of a notch image with a label below it. The Milestone
 * property reads and writes the label's text. Setting State picks the label colour and notch
 * image. Claimed, Next and every other state each have their own colour. The notch image changes
 * only between on and off.
 */
using UserInterface.Components;
using UserInterface.Config;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using UserInterface.Assets;

namespace UserInterface.Menus.ActivityJournal.Controls
{
  public class CurrencyEventMilestoneItem : Sprite
  {
    private MilestoneState _state;
    /// <summary>
    /// Stays false until State is first set, so the constructor's look is never taken for an
    /// applied state.
    /// </summary>
    private bool _stateApplied;

    public string Milestone
    {
      get
      {
        return this.tf_milestone.Text;
      }
      set
      {
        this.tf_milestone.Text = value;
      }
    }

    public MilestoneState State
    {
      get
      {
        return this._state;
      }
      set
      {
        // The early return skips a repeated assignment only once a state's look has been applied,
        // so the first assignment always replaces the constructor's look (colour 15396086, off notch).
        if (this._stateApplied && this._state == value)
          return;
        this._stateApplied = true;
        this._state = value;
        switch (this._state)
        {
          case MilestoneState.Claimed:
            this.tf_milestone.TextColor = 15396086U;
            this.mc_notch.Img = menuEvent.event_currency_progressBar_separator_on;
            break;
          // Only Claimed switches the notch image on, and Next keeps it off.
          case MilestoneState.Next:
            this.tf_milestone.TextColor = 9869556U;
            this.mc_notch.Img = menuEvent.event_currency_progressBar_separator_off;
            break;
          // Any state other than Claimed or Next lands here.
          default:
            this.tf_milestone.TextColor = 5529500U;
            this.mc_notch.Img = menuEvent.event_currency_progressBar_separator_off;
            break;
        }
      }
    }

    private BitmapBase mc_notch;
    private TextBase tf_milestone;

    public CurrencyEventMilestoneItem()
    {
      // The notch starts off, matching every state except Claimed.
      this.mc_notch = new BitmapBase(menuEvent.event_currency_progressBar_separator_off);
      mc_notch.Name = "mc_notch";
      mc_notch.X = -2f;
      mc_notch.Y = -2f;
      base.AddChild(mc_notch);

      this.tf_milestone = new TextBase();
      tf_milestone.Name = "tf_milestone";
      // The 150-wide label starting at -75 is centred on the item's origin, and the notch sits
      // near that origin.
      tf_milestone.X = -75f;
      tf_milestone.Y = 100f;
      tf_milestone.Width = 150f;
      this.tf_milestone.FontName = "BebasNeue";
      this.tf_milestone.FontSize = 50;
      this.tf_milestone.TextColor = 15396086U;
      base.AddChild(tf_milestone);
    }
  }
}
