using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>A control with a label; the label is a string id shown through its text field.</summary>
	public class Button : Control
	{
		protected Textfield tf;
		protected string labelID;

		public Button()
		{
			tf = new Textfield();
			tf.Name = "tf";
			AddChild(tf);
		}

		public string Label
		{
			get { return tf.Text; }
			set { tf.Text = value; }
		}

		public virtual string LabelID
		{
			get { return labelID; }
			set
			{
				labelID = value;
				RefreshText();
			}
		}

		/// <summary>Shows the label's string id again (the text field localizes it).</summary>
		public virtual void RefreshText()
		{
			if (labelID != null)
				Label = labelID;
		}
	}
}
