/*
 * Queries a Flash-style display tree using only the Parent, Stage and Children links, so every
 * answer reflects the tree at the moment of the call. It finds the RootManager stored on a stage
 * under the configured root name, tests whether one object sits under another, collects
 * descendants or the nearest ancestor of a given type, and checks whether an object and all of its
 * ancestors are visible. GetRoot for a DisplayObject and IsDisplayObjectChildOf can be called as
 * extension methods.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Managers;

namespace UserInterface.Utilities
{
    public static class DisplayObjectUtilities
    {
        public static RootManager GetRoot(this DisplayObject displayObject)
        {
            // A null object, or one whose Stage is null, ends with a null result because the Stage
            // overload returns null for a null stage.
            if (displayObject == null)
            {
                return null;
            }

            return GetRoot(displayObject.Stage);
        }

        public static RootManager GetRoot(Stage stage)
        {
            if (stage == null)
            {
                return null;
            }

            // The `as` cast gives null when no child has that name or when that child is not a
            // RootManager.
            return stage.GetChildByName(Config.Global.RootName) as RootManager;
        }

        public static bool IsDisplayObjectOrChildOf(DisplayObject displayObject, DisplayObject targetParent)
        {
            return (displayObject == targetParent) || IsDisplayObjectChildOf(displayObject, targetParent);
        }

        public static bool IsDisplayObjectChildOf(this DisplayObject displayObject, DisplayObject targetParent)
        {
            if (displayObject == null || targetParent == null || displayObject == displayObject.Stage)
            {
                return false;
            }

            // Any object attached to a stage counts as a descendant of that stage, so the walk is
            // skipped.
            if (targetParent == displayObject.Stage)
            {
                return true;
            }

            // Only ancestors are compared, never the object itself, which is why
            // IsDisplayObjectOrChildOf adds its own equality test.
            for (DisplayObjectContainer parent = displayObject.Parent; parent != displayObject.Stage; parent = parent.Parent)
            {
                if (parent == targetParent)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Recursion is depth-first, and each child is added before its own matches. A container
        /// holding A (which holds B) and then C, all of type T, yields A, B, C. The parent itself
        /// is never included, and it must not be null.
        /// </summary>
        public static List<T> GetChildsByType<T>(DisplayObjectContainer parent)
        {
            var result = new List<T>();
            var temp = new List<T>();

            foreach (DisplayObject child in parent.Children)
            {
                if (child is T)
                {
                    result.Add((T)(object)child);
                }

                if (child is DisplayObjectContainer)
                {
                    temp = GetChildsByType<T>(child as DisplayObjectContainer);

                    if (temp.Count > 0)
                    {
                        result = result.Concat(temp).ToList<T>();
                    }
                }
            }

            return result;
        }

        public static T GetParentByType<T>(DisplayObject displayObject) where T : DisplayObjectContainer
        {
            if (displayObject == null || displayObject == displayObject.Stage)
            {
                return null;
            }

            // The direct parent is tested first, and the loop then tests each further ancestor.
            // Null comes back once the top of the chain has no matching parent.
            if (displayObject.Parent is T)
            {
                return displayObject.Parent as T;
            }

            while (displayObject.Parent != null)
            {
                displayObject = displayObject.Parent;

                if (displayObject.Parent is T)
                {
                    return displayObject.Parent as T;
                }
            }

            return null;
        }

        public static bool IsTargetAbsoluteVisible(DisplayObject target)
        {
            // Only an object attached to a stage can count as visible. After that, every object
            // from target up through the last non-null Parent must have Visible set to true.
            if (target.Stage == null)
            {
                return false;
            }

            do
            {
                if (target.Visible == false)
                {
                    return false;
                }

                target = target.Parent;
            }
            while (target != null);

            return true;
        }
    }
}
