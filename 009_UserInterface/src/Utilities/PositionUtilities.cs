/*
 * Helpers for placing display objects: stretching to the stage, mirroring in place, aligning a
 * text field beside an icon, and plane geometry on distances and angles. The layout methods write
 * X, Y, Width, Height or scale straight onto the objects passed in. They read only the stage
 * rectangle, the text field's alignment and measurements, and the current language. The geometry
 * methods return new values without touching any object, and the degree overloads all funnel into
 * GetPositionFromRad.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Managers;

namespace UserInterface.Utilities
{
    public static class PositionUtilities
    {
        public static void SetFullScreen(this DisplayObject target, Stage stage, float paddingTop = 0f, float paddingBottom = 0f, float paddingLeft = 0f, float paddingRight = 0f)
        {
            // The stage rectangle is converted into the parent's coordinates, so the target fills
            // the stage even when its parent is offset or scaled; target.Parent must be set.
            Rectangle bounds = target.Parent.GlobalToLocal(stage.StageRect);
            target.X = bounds.X + paddingLeft;
            target.Y = bounds.Y + paddingTop;
            // Padding shrinks the size from both sides: a bounds width of 1920 with left 10 and
            // right 20 gives X at bounds.X + 10 and a width of 1890.
            target.Width = bounds.Width - paddingLeft - paddingRight;
            target.Height = bounds.Height - paddingTop - paddingBottom;
        }

        public static void SetFullScreen(this DisplayObject target, Stage stage, bool setFullScreenPadding)
        {
            // A padding of -2 on every side grows the target 2 units past each stage edge, so its
            // width becomes bounds.Width + 4.
            float fullscreenPadX = (setFullScreenPadding) ? -2 : 0;
            SetFullScreen(target, stage, fullscreenPadX, fullscreenPadX, fullscreenPadX, fullscreenPadX);

        }

        public static void FlipInPosition(DisplayObject target, ScaleAxis axis = ScaleAxis.ScaleX)
        {
            switch (axis)
            {
                case ScaleAxis.ScaleX:
                    {
                        // Negating the scale mirrors the object about its own origin; X is then
                        // overwritten with Width, not adjusted, to shift the mirrored content
                        // back, so this suits objects that started at X 0, and the Y case works
                        // the same way.
                        target.ScaleX *= -1f;
                        target.X = target.Width;
                        break;
                    }
                case ScaleAxis.ScaleY:
                    {
                        target.ScaleY *= -1f;
                        target.Y = target.Height;
                        break;
                    }
            }
        }

        /* Align text with icon */
        public static void AlignTextWithIcon(Textfield tf, DisplayObject icon, float padding = 0f, bool isIconCentered = false, float origin = 0f)
        {
            // iconReference is the horizontal room kept for the icon: its full width, or half of
            // it when the icon is centred on its origin.
            float iconReference = icon.Width;
            if (isIconCentered)
            {
                iconReference = icon.Width * 0.5f;
            }
            switch (tf.Align)
            {
                case TextFormatAlign.Left:
                    {
                        // For Arabic Modern Standard the left and right cases swap, so
                        // left-aligned text puts the icon at the field's right edge and moves the
                        // field left by the icon room plus padding.
                        if (LocalizationManager.CurrentLanguage == LanguageInfo.ArabicModernStandard)
                        {
                            icon.X = origin + tf.Width - iconReference;
                            tf.X = origin - iconReference - padding;
                        }
                        else
                        {
                            icon.X = origin;
                            tf.X = origin + iconReference + padding;
                        }
                    }
                    break;
                case TextFormatAlign.Right:
                    {
                        if (LocalizationManager.CurrentLanguage == LanguageInfo.ArabicModernStandard)
                        {
                            icon.X = origin;
                            tf.X = origin + iconReference + padding;
                        }
                        else
                        {
                            icon.X = origin + tf.Width - iconReference;
                            tf.X = origin - iconReference - padding;
                        }
                    }
                    break;
                case TextFormatAlign.Center:
                    {

                        // Example for the centre case, which ignores language: field width 200,
                        // text width 100, icon width 20 not centred, padding 5 and origin 0 give
                        // icon.X 35 and tf.X 15. The centred glyphs then start at 65, so the icon
                        // spans 35 to 55, a gap of twice the padding.
                        icon.X = origin + ((tf.Width - tf.TextWidth) * 0.5f) - padding - (iconReference * 0.5f);
                        tf.X = origin + padding + (iconReference * 0.5f);
                    }
                    break;
                default:
                    break;

            }
        }

        /* Align text with rectangle bounds */
        public static void AlignTextWithIcon(Textfield tf, DisplayObject icon, Rectangle bounds, float padding = 0f, bool isIconCentered = false, float origin = 0f)
        {
            // Same layout as the overload above, but the icon's room comes from bounds.Width
            // instead of the icon's own width, and there is no swap for Arabic.
            float iconReference = bounds.Width;
            if (isIconCentered)
            {
                iconReference = bounds.Width * 0.5f;
            }
            switch (tf.Align)
            {
                case TextFormatAlign.Left:
                    {
                        icon.X = origin;
                        tf.X = origin + iconReference + padding;
                    }
                    break;
                case TextFormatAlign.Right:
                    {
                        icon.X = origin + tf.Width - iconReference;
                        tf.X = origin - iconReference - padding;
                    }
                    break;
                case TextFormatAlign.Center:
                    {
                        icon.X = origin + ((tf.Width - tf.TextWidth) * 0.5f) - padding - (iconReference * 0.5f);
                        tf.X = origin + padding + (iconReference * 0.5f);
                    }
                    break;
                default:
                    break;
            }
        }

        public static float GetDistance(float x1, float y1, float x2, float y2)
        {
            // Euclidean distance; because the differences are squared, taking absolute values
            // gives the same result as the raw differences.
            float dx = Math.Abs(x1 - x2);
            float dy = Math.Abs(y1 - y2);
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        public static float GetRotationAngle(float x1, float y1, float x2, float y2)
        {
            float dx = x2 - x1;
            float dy = y2 - y1;
            // Atan2 gives -180 to 180 degrees, and adding 360 when dy is negative maps the result
            // into 0 to 360; dx 0 and dy -1 give -90 + 360 = 270.
            float A = (float) (Math.Atan2(dy, dx) * 180.0 / Math.PI + (dy < 0 ? 360 : 0));
            return A;
        }

        /* Rotates the end-point's rad around a center point */
        public static Vector2 Rotate(float cx, float cy, float tx, float ty, float deg)
        {
            float rad = Matrix.Deg2Rad(deg);
            // A 2D rotation of the offset from the centre, then shifted back by the centre;
            // rotating (1, 0) around (0, 0) by 90 gives about (0, 1).
            float newX = (float)(((tx - cx) * Math.Cos(rad)) - ((ty - cy) * Math.Sin(rad)) + cx);
            float newY = (float)(((tx - cx) * Math.Sin(rad)) + ((ty - cy) * Math.Cos(rad)) + cy);
            return new Vector2(newX, newY);
        }


        public static Vector2 GetPositionFromRad(Vector2 center, float radius, float rad)
        {
            // Converts polar to Cartesian: angle 0 points along +X, and radius 10 at pi/2 gives
            // center plus (0, 10), up to float rounding.
            return new Vector2
            {
                X = center.X + (radius * (float)Math.Cos(rad)),
                Y = center.Y + (radius * (float)Math.Sin(rad))
            };
        }

        public static Vector2 GetPositionFromDegree(Vector2 center, float rayon, float degree)
        {
            // Degrees are turned into radians here, so 180 becomes pi and the point lands at
            // center.X - rayon.
            return GetPositionFromRad(center, rayon, degree * (float)(Math.PI / 180.0));
        }

        public static Vector2 GetPositionFromDegree(float centerX, float centerY, float rayon, float degree)
        {
            return GetPositionFromDegree(new Vector2(centerX, centerY), rayon, degree);
        }

        public static Vector2 GetPositionFromDegree(float rayon, float degree)
        {
            // Centred on (0, 0), so the result is just the offset for that radius and angle.
            return GetPositionFromDegree(new Vector2(0f, 0f), rayon, degree);
        }
    }
}
