using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Components
{
    /// <summary>
    /// Image loader whose BasePath points to the folder of loaded PNGs.
    /// </summary>
    public class ImageLoaderBase : ImageLoader
    {
        public override string ImagePath
        {
            get
            {
                return _imagePath;
            }
            set
            {
                // Assigning the current path again does nothing, so it never reloads.
                if (_imagePath != value)
                {
                    _imagePath = value;

                    // When null is set, dispose image
                    if (_imagePath == null)
                    {
                        // Null clears the shown image and returns before Load, so Load never
                        // receives null.
                        Bitmap.BitmapData = null;
                        return;
                    }
                    Load(value);
                }
            }
        }

        /// <summary>
        /// The default uses an empty rectangle with NoScale. Constructors without a scale mode use
        /// ExactFit.
        /// </summary>
        /// <summary>Whether the last image asked for could be loaded.</summary>
        public bool LastLoadingSucceeded { get; protected set; }

        /// <summary>The bitmap the image is shown in.</summary>
        protected Ixtarex.Engine.UI.Flash.Display.Bitmap bitmap => Bitmap;

        /// <summary>The path of the image it shows.</summary>
        public string Path => ImagePath;

        /// <summary>The box the image is fitted to.</summary>
        public Rectangle Bounds
        {
            get { return ImageBounds; }
            set { ImageBounds = value; }
        }

        public ImageLoaderBase():this(new Rectangle(), ScaleModes.NoScale)
        {        
        }

        public ImageLoaderBase(float width, float height):this(new Rectangle(0, 0, width, height), ScaleModes.ExactFit)
        {        
        }

        public ImageLoaderBase(float width, float height, ScaleModes scaleMode):this(new Rectangle(0, 0, width, height), scaleMode)
        {        
        }

        public ImageLoaderBase(float x, float y, float width, float height):this(new Rectangle(x, y, width, height), ScaleModes.ExactFit)
        {        
        }

        public ImageLoaderBase(float x, float y, float width, float height, ScaleModes scaleMode):this(new Rectangle(x, y, width, height), scaleMode)
        {        
        }

        public ImageLoaderBase(Rectangle bounds):this(bounds, ScaleModes.ExactFit)
        {        
        }

        public ImageLoaderBase(Rectangle bounds, ScaleModes scaleMode):base(bounds)
        {
            ScaleMode = scaleMode;
            BasePath = "./Menus/assets/png/_loaded/";
        }
    }
}
