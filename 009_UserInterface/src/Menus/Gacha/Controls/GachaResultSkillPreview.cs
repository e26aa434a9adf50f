using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;

namespace UserInterface.Menus.Gacha.Controls
{
	/// <summary>
	/// The detail of a skill or of a strength, shown over the gacha's result and the fusion: its
	/// icon, title and description; a tap closes it and CloseMethod is told.
	/// </summary>
	public class GachaResultSkillPreview : ContainerBase
	{
		private readonly BitmapBase mc_icon;
		private readonly TextBase tf_title;
		private readonly TextBase tf_description;

		public Action CloseMethod { get; set; }

		// A skill's preview (true) or a strength's (false).
		public bool IsSkill { get; set; }

		public SkillVO SkillVO { get; set; }

		public uint IconColor { get; set; }

		public string Icon
		{
			get { return mc_icon.Img; }
			set { mc_icon.Img = value; }
		}

		public string TitleStrId
		{
			get { return tf_title.StringID; }
			set { tf_title.StringID = value; }
		}

		public string DescriptionText
		{
			get { return tf_description.Text; }
			set { tf_description.Text = value; }
		}

		public GachaResultSkillPreview()
		{
			mc_icon = new BitmapBase();
			mc_icon.Name = "mc_icon";
			Content.AddChild(mc_icon);

			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.X = 100;
			Content.AddChild(tf_title);

			tf_description = new TextBase();
			tf_description.Name = "tf_description";
			tf_description.Y = 100;
			Content.AddChild(tf_description);

			TouchEnd += CloseTouchEndHandler;
		}

		public override void Show()
		{
			// A skill's preview shows the skill's own icon.
			if (IsSkill && SkillVO != null)
			{
				mc_icon.Img = SkillVO.IconPath;
			}
			base.Show();
		}

		public override void Hide()
		{
			bool wasVisible = Visible;
			base.Hide();
			if (wasVisible)
			{
				CloseMethod?.Invoke();
			}
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs e)
		{
			Hide();
		}
	}
}
