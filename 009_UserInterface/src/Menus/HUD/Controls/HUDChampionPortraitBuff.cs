/*
 * Shows one 44x44 buff slot on a champion portrait. The slot shows an image loaded from a path, or
 * a placeholder rectangle when the path is null or empty, with a stack-count badge drawn over it
 * at offset 20,20. Setting IconPath or BuffType reruns RefreshIcon. Setting BuffStack reruns
 * RefreshStackDisplay, which does nothing until the slot is on stage, so the AddedToStage handler
 * replays it once the slot is attached.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;


using UserInterface.Controls;
using UserInterface.Utilities;
using UserInterface.Components;

using Game;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDChampionPortraitBuff : Sprite
	{
		private string _iconPath;
		public string IconPath
		{
			get
			{
				return this._iconPath;
			}
			set
			{
				// Returning early on an unchanged path keeps a repeated assignment from setting
				// ImagePath again.
				if(this._iconPath == value)
				{
					return;
				}
				this._iconPath = value;
				this.RefreshIcon();
			}
		}
		private BuffType _bufftype;
		public BuffType BuffType
		{
			get
			{
				return this._bufftype;
			}

			set
			{
				// RefreshIcon does not read BuffType, so this setter only reapplies the current
				// icon-or-placeholder choice.
				this._bufftype = value;
				this.RefreshIcon();
			}
		}

		private int _buffStack;

		public int BuffStack
		{
			get
			{
				return this._buffStack;
			}
			set
			{
				this._buffStack = value;
				this.RefreshStackDisplay();
			}
		}

		protected Sprite mc_stack;
		protected TextBase tf_stack;
		protected ImageLoaderBase mc_icon;
		protected Sprite mc_defaultBuff;

		public HUDChampionPortraitBuff()
		{
			// EXACT_FIT stretches any image to 44x44, the same size as the placeholder, so
			// swapping between them keeps the layout.
			this.mc_icon = new ImageLoaderBase(44f, 44f, ImageLoader.ScaleModes.EXACT_FIT);
			this.mc_icon.Name = "mc_icon";
			this.AddChild(this.mc_icon);
			this.mc_defaultBuff = Draw.DrawRectangle(0, 0, 44, 44, 0xFF0000, null);
			this.mc_defaultBuff.Name = "mc_defaultBuff";
			this.mc_defaultBuff.Visible = false;
			this.AddChild(this.mc_defaultBuff);
			this.mc_stack= new Sprite();
			this.mc_stack.Name = "mc_stack";
			this.mc_stack.X = 20;
			this.mc_stack.Y = 20;
			this.AddChild(this.mc_stack);
			
			Sprite stackBackground = Draw.DrawRectangle(28, 28, 0, null);
			stackBackground.Name = "mc_stackBaground";
			this.mc_stack.AddChild(stackBackground);
			this.tf_stack = new TextBase();
			this.tf_stack.Name = "tf_stack";
			// The 60-wide text box starts 16 left of the badge origin.
			this.tf_stack.X = -16;
			this.tf_stack.Y = 12;
			this.tf_stack.Width = 60;
			this.tf_stack.FontName = "BebasNeue";
			this.tf_stack.FontSize = 30;
			this.tf_stack.TextColor = 0xEAECF6;
			this.mc_stack.AddChild(this.tf_stack);
			
			this.AddedToStage += this.AddedToStageHandler;
		}

		private void AddedToStageHandler(object sender, System.EventArgs e)
		{
			this.RefreshStackDisplay();
		}

		private void RefreshIcon()
		{
			if(!string.IsNullOrEmpty(this._iconPath))
			{
				this.mc_icon.ImagePath = this._iconPath;
				this.mc_icon.Visible = true;
				this.mc_defaultBuff.Visible = false;
			}
			else
			{
				this.mc_icon.Visible = false;
				this.mc_defaultBuff.Visible = true;
			}
		}


		private void RefreshStackDisplay ()
		{
			// Until this is on stage with a parent, the value is stored but not shown; the
			// refresh runs again when it is added to the stage.
			if (this.Stage == null || this.Parent == null)
			{
				return;
			}
			
			// The badge appears only for 2 or more stacks, so 0 or 1 hides it and 3 shows "3".
			// While the badge is hidden the text is left as it was.
			this.mc_stack.Visible = (this._buffStack > 1);
			if (this.mc_stack.Visible)
			{
				this.tf_stack.Text = this._buffStack.ToString();
			}
		}
	}
}
