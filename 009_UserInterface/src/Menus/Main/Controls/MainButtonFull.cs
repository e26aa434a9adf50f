/*
 * Builds a large main-menu button with a headline label, a multiline description and a caption
 * shown only while the button is disabled, and greys out its content when mouse input is turned
 * off. It also exposes its fields and properties through IFastAccess by integer token. bjg turns a
 * type-and-member key into a token, with the class's depth in the hierarchy stored from bit 24
 * upward. SetFastValue and GetFastValue handle tokens at level 0 and pass any other level to the
 * base class with the level reduced by one.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Aspects.Sharpmake;
using Ixtarex.Engine;
using Ixtarex.Engine.Audio;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.Particle;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.Vfx;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;

namespace UserInterface.Menus.Main.Controls
{
  public class MainButtonFull : RedDotVFXButton, IFastAccess
  {
    public MainButtonFull(string backgroundPath) : base(backgroundPath)
    {
      tf_description = new TextBase();
      tf_description.Name = "tf_description";
      tf_description.X = 80f;
      tf_description.Y = 750f;
      tf_description.Width = 500f;
      tf_description.FontName = "Roboto";
      tf_description.FontSize = 30;
      tf_description.TextColor = 9400678U;
      tf_description.Multiline = true;
      tf_description.AntiSpillType = AntiSpillType.NO_EFFECT;
      // The description goes into mc_content, so it is greyed out along with the rest of the
      // content when the button is disabled.
      mc_content.AddChild(tf_description);
      tf.Name = "tf_label";
      tf.X = 60f;
      tf.Y = 632f;
      tf.Width = mc_background.Width - 80f;
      tf.FontName = "BebasNeue";
      tf.FontSize = 80;
      tf.TextColor = 15396086U;
      tf.Filters = new Filter[]
      {
        new GlowFilter(Color32.FromARGB(4292177709U), 50f, 50f, 1f, false)
      };
      tf_disabled = new TextBase();
      tf_disabled.Name = "tf_disabled";
      tf_disabled.X = 10f;
      tf_disabled.Y = 418f;
      tf_disabled.Width = mc_background.Width - 20f;
      tf_disabled.FontName = "BebasNeue";
      tf_disabled.FontSize = 60;
      tf_disabled.TextColor = 15396086U;
      tf_disabled.StringID = "";
      // tf_disabled is added to the button itself rather than to mc_content, so desaturating the
      // content leaves this caption in full colour. It must exist before MouseEnabled is set
      // below, because that setter changes its visibility.
      AddChild(tf_disabled);
      AssetRedDot.X = 40f;
      AssetRedDot.Y = 15f;
      AssetRedDot.ScaleX = 1.5f;
      AssetRedDot.ScaleY = 1.5f;
      PressAnimationScale = 0.975f;
      ReleaseAnimationScale = 1.025f;
      // This goes through the new MouseEnabled setter, which hides tf_disabled and clears the
      // content filters.
      MouseEnabled = true;
      HitRect = new Rectangle(34f, 0f, 588f, 842f);
    }

    public string DescriptionStringID
    {
      get
      {
        return this.tf_description.StringID;
      }
      set
      {
        this.tf_description.StringID = value;
      }
    }

    public new bool MouseEnabled
    {
      get
      {
        return base.MouseEnabled;
      }
      set
      {
        base.MouseEnabled = value;
        // The disabled caption is visible exactly when mouse input is off.
        this.tf_disabled.Visible = !this.MouseEnabled;
        if (!this.MouseEnabled)
        {
          Colorize.Desaturate(this.mc_content);
          return;
        }
        // Re-enabling replaces every filter on mc_content with an empty array, so any other filter
        // placed there is removed as well.
        this.mc_content.Filters = new Filter[0];
      }
    }

    public TextBase TextFieldLabel
    {
      get
      {
        return this.Textfield;
      }
    }

    public TextBase TextFieldDescription
    {
      get
      {
        return this.tf_description;
      }
    }

    void IFastAccess.SetFastValue(int token, int level, object value)
    {
      if (level == 0)
      {
        switch (token)
        {
          case 1:
            this.tf_disabled = ((global::UserInterface.Components.TextBase)value);
            return;
          case 2:
            this.tf_description = ((global::UserInterface.Components.TextBase)value);
            return;
          case 3:
            this.DescriptionStringID = ((string)value);
            return;
          case 4:
            this.MouseEnabled = ((bool)value);
            return;
          // Tokens 5 and 6 are the read-only label and description accessors, so writes to them
          // are ignored without error.
          case 5:
          case 6:
            return;
        }
        // At level 0, any token that is not one of the six listed raises FastAccessException.
        throw new global::Ixtarex.Aspects.FastAccessException(token);
      }
      // A level above 0 means the token belongs to an ancestor. The level is lowered by one so the
      // base class receives it as its own level 0.
      base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
    }

    object IFastAccess.GetFastValue(int token, int level)
    {
      if (level == 0)
      {
        switch (token)
        {
          case 1:
            return this.tf_disabled;
          case 2:
            return this.tf_description;
          case 3:
            return this.DescriptionStringID;
          case 4:
            return this.MouseEnabled;
          case 5:
            return this.TextFieldLabel;
          case 6:
            return this.TextFieldDescription;
        }
        throw new global::Ixtarex.Aspects.FastAccessException(token);
      }
      return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
    }

    /// <summary>
    /// The lock on the type means the lazy map below is built at most once, even when several
    /// threads call at the same time.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected static int bjg(FastTokenKey fastTokenKey, int level)
    {
      if (MainButtonFull.__FastAccessMap == null)
      {
        MainButtonFull.__FastAccessMap = new Dictionary<FastTokenKey, int>(6)
        {
          {
            new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainButtonFull", "tf_disabled"),
            1
          },
          {
            new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainButtonFull", "tf_description"),
            2
          },
          {
            new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainButtonFull", "DescriptionStringID"),
            3
          },
          {
            new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainButtonFull", "MouseEnabled"),
            4
          },
          {
            new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainButtonFull", "TextFieldLabel"),
            5
          },
          {
            new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainButtonFull", "TextFieldDescription"),
            6
          }
        };
      }
      int result;
      if (!MainButtonFull.__FastAccessMap.TryGetValue(fastTokenKey, out result))
      {
        // A key this class does not own is resolved by the base class, one level further up.
        result = RedDotVFXButton.dqf(fastTokenKey, level + 1);
      }
      else
      {
        // For example, tf_description maps to 2. Asked at level 1, the result is 2 | (1 << 24) =
        // 16777218, and the getter forwards it once before the switch handles token 2.
        result |= level << 24;
      }
      return result;
    }

    private TextBase tf_disabled;

    private TextBase tf_description;

    /// <summary>
    /// Shared by all instances, filled on first use by bjg, and null until then.
    /// </summary>
    private static Dictionary<FastTokenKey, int> __FastAccessMap;
  }
}
