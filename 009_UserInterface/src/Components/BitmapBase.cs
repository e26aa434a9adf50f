/*
 * Shows one image file as a child bitmap inside a control. The image name is joined to BasePath,
 * and setting Img loads or clears the bitmap data. The other methods tint the control or shift the
 * bitmap so the control's origin falls at a chosen fraction of the image.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Components
{
    public class BitmapBase : Control
    {
        private const string DEFAULT_PATH = "./Menus/assets/png/";
        /// <summary>
        /// Read on every load and Exists call; changing it does not reload the current image.
        /// </summary>
        public string BasePath {get; set;} = DEFAULT_PATH;
        private string _img;

        private Bitmap bitmap;
        public Bitmap Bitmap
        {
            get { return bitmap;}
            private set
            {
                bitmap = value;
            }
        }
        public string Img
        {
            get{ return _img; }
            set {

                // Equal values return early, so the default constructor's Img = null makes no
                // unload call, because _img already starts null.
                if (_img == value)
                {
                    return;
                }
                _img = value;
                // Both null and the empty string count as no image.
                if (_img == null || _img == "")
                {
                    UnloadBitmap();
                } else {
                    LoadBitmap();
                }
            }
        }

        public BitmapBase():this(null)
        {
        }

        public BitmapBase (string img)
        {
            // The bitmap child is made before Img is set, so a load started in the constructor
            // always has a target.
            bitmap = new Bitmap(null);
            bitmap.Name = "bitmap";
            AddChild(Bitmap);
            Img = img;
        }

        public bool Exists(string fileName)
        {
            return Ixtarex.Engine.TalrolinStream.Exists(BasePath + fileName);
        }

        /// <summary>
        /// A non-null argument replaces _img without going through Img, so no equality check or
        /// unload runs; with no argument the current name is reloaded.
        /// </summary>
        public void LoadBitmap(string img=null)
        {
            if (img != null)
            {
                _img = img;
            }
            Bitmap.BitmapData = BitmapData.FromFile(BasePath + _img);
        }

        public void UnloadBitmap()
        {
            // The BitmapData object is kept and only cleared, so a later load replaces it.
            if(Bitmap.BitmapData != null)
            {
                Bitmap.BitmapData.Clear();
            }
        }

        /// <summary>Mixes the colour in (percent of it) over the image.</summary>
        public void Tint(uint color, float percent = 100f)
        {
            UserInterface.Utilities.Colorize.Tint(this, color, percent);
        }

        public void SetColorMatrix(float brightness, float contrast, float saturation)
        {
            UserInterface.Utilities.Colorize.SetColorMatrix(this, brightness, contrast, saturation);
        }

        /// <summary>
        /// Negative offsets place the point at ratio of the bitmap's size on the control's origin:
        /// a 200 by 100 image with 0.5 goes to (-100, -50).
        /// </summary>
        public void Center(float ratio = 0.5f)
        {
            Bitmap.X = Bitmap.Width * -ratio;
            Bitmap.Y = Bitmap.Height * -ratio;
        }

        public void CenterV(float ratio = 0.5f)
        {
            Bitmap.Y = Bitmap.Height * -ratio;
        }

        public void CenterH(float ratio = 0.5f)
        {
            Bitmap.X = Bitmap.Width * -ratio;
        }

        public enum ScaleModeType
        {
            NoScale = 0,
            NoScaleCentered = 1,
            ExactFit = 2,
        }
    }
}
