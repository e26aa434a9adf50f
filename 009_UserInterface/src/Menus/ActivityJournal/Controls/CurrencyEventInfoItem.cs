/*
 * A list row holding one left-aligned, vertically centred text field over an invisible rectangle.
 * Setting Text resizes the rectangle to the text's height, with a minimum of 30, and sizes the
 * field to match. UpdateLocalBounds reports that rectangle, so the row is measured by it.
 */
using System;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using UserInterface.Assets;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActivityJournal.Controls
{
  public class CurrencyEventInfoItem : Sprite
  {
    public TextBase Textfield;
    public Sprite Bounds;

    public string Text
    {
      get
      {
        return this.Textfield.Text;
      }
      set
      {
        this.Textfield.Text = value;
        // The text is assigned first so TextHeight reflects the new content. For example, a height
        // of 12 gives 30, and 95 stays 95.
        this.Bounds.Height = Math.Max(this.Textfield.TextHeight, 30);
        this.Textfield.Height = this.Bounds.Height;
      }
    }

    public CurrencyEventInfoItem()
    {
      this.Textfield = new TextBase();
      Textfield.Name = "tf";
      Textfield.Width = 830f;
      Textfield.Height = 120f;
      this.Textfield.Align = TextFormatAlign.LEFT;
      this.Textfield.VAlign = TextFormatVAlign.CENTER;
      this.Textfield.AntiSpillType = AntiSpillType.BOUNDS;
      Textfield.IsUpperCase = true;
      base.AddChild(Textfield);
      // Index 0 puts the zero-alpha rectangle behind the text, where it only defines size.
      this.Bounds = Draw.DrawRectangle(0.0f, 0.0f, this.Textfield.Width, 30f, 0U, null);
      Bounds.Alpha = 0.0f;
      base.AddChildAt(Bounds, 0);
    }

    public override Rectangle UpdateLocalBounds()
    {
      // This ignores the field's initial 120 height, so a short row measures 30.
      return Bounds.GetBounds(this);
    }
  }
}
