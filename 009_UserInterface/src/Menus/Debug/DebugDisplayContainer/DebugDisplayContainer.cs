/*
 * Shows on-screen debug text labels whose content comes from the world's global
 * DebugDisplayComponent. Init fetches that component, creates an empty id-to-label map, and shows
 * or hides the container from the static ShowDebugDisplayTexts flag; each global DebugChanged
 * event repeats that check. When the component raises OnTextModified for an id, UpdateDisplayText
 * reads the component's current text list and creates, updates or removes the matching child
 * label. The IFastAccess members read and write the two fields by integer token, passing other
 * levels up to the base class.
 */
#region Using Directives

using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Components;
using UserInterface.Managers;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;

#endregion

namespace UserInterface.Menus.Debug.DebugDisplayContainer
{
    /// <summary>
    /// Debug help container
    /// </summary>
    public class DebugDisplayContainer : ContainerBase, IFastAccess
    {
        /// <summary>
        /// Source of the text data; set in Init and cleared in Destroy, and both listener methods
        /// dereference it, so they rely on Init having run first.
        /// </summary>
        private DebugDisplayComponent _displayComponent;
        /// <summary>
        /// Child labels keyed by text id; an entry stays only while the component still lists that
        /// id.
        /// </summary>
        private Dictionary<int, DebugDisplayText> _textsById;

        #region Constructors

        public DebugDisplayContainer()
        {
            Name = "ui_debugDisplayText";
        }

        #endregion

        #region DisplayObject methods

        protected override void Init()
        {
            base.Init();

            _displayComponent = Stage.World.GetGlobalComponent<DebugDisplayComponent>();

            _textsById = new Dictionary<int, DebugDisplayText>();
            // Initial visibility only; later flag changes reach the container through
            // DebugChangedHandler.
            if (DebugDisplayComponent.ShowDebugDisplayTexts)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        protected override void Destroy()
        {
            base.Destroy();

            _displayComponent = null;

            // Detaches every label this container added, so none are left as children once the
            // container is destroyed.
            foreach (KeyValuePair<int, DebugDisplayText> text in _textsById)
            {
                RemoveChild(text.Value);
            }
            _textsById.Clear();
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();

            // Must be undone in UnregisterEventListeners, otherwise the component keeps calling
            // into this container.
            _displayComponent.OnTextModified += TextModifiedHandler;

            Root.GlobalEventDispatcher.DebugChanged += DebugChangedHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();

            _displayComponent.OnTextModified -= TextModifiedHandler;

            Root.GlobalEventDispatcher.DebugChanged -= DebugChangedHandler;
        }
        #endregion

        #region Event handlers

        private void TextModifiedHandler(DebugDisplayComponent swf, int id)
        {
            // Only the id is used; the handler re-reads the component's state rather than trusting
            // the sender.
            UpdateDisplayText(id);
        }

        private void DebugChangedHandler(EventDispatcher sender, Event e)
        {
            if (DebugDisplayComponent.ShowDebugDisplayTexts)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }
        #endregion

        #region Inner methods

        private void UpdateDisplayText(int id)
        {
            // FirstOrDefault yields null when the component no longer lists the id, which this
            // method treats as a removal request.
            DebugDisplayComponent.TextInfo textInfo = _displayComponent.GetDebugTexts().FirstOrDefault(x => x.Id == id);
            DebugDisplayText text;

            // Create text if needed
            if (!_textsById.TryGetValue(id, out text))
            {
                // An unknown id with no info has no label to create or remove, so nothing happens.
                if (textInfo == null)
                {
                    return;
                }

                // Position is copied only here, when the label is created; later updates change
                // scale, colours and text but keep the first X and Y.
                text = new DebugDisplayText();
                text.Name = "mc_displayText_" + id;
                text.X = textInfo.X;
                text.Y = textInfo.Y;

                AddChild(text);
                _textsById.Add(id, text);
            }

            // Remove text or update it
            if (textInfo == null)
            {
                RemoveChild(text);
                _textsById.Remove(id);
            }
            else
            {
                text.BackgroundColor = 0xFF;
                text.ScaleX = text.ScaleY = textInfo.Scale;
                text.TextColor = 0xFFFFFF;
                text.Text = textInfo.Text;
            }
        }

        #endregion

        #region IFastAccess implemented

        /// <summary>
        /// At level 0, token 1 writes _displayComponent and token 2 writes _textsById; any other
        /// token throws FastAccessException. A non-zero level is decremented and forwarded to the
        /// base class, so level counts how many classes up the field lives.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.SetFastValue(token, level - 1, value);
                return;
            }
            switch (token)
            {
                case 1:
                    this._displayComponent = (DebugDisplayComponent)value;
                    break;
                case 2:
                    this._textsById = (Dictionary<int, DebugDisplayText>)value;
                    break;
                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Read counterpart of SetFastValue, with the same token numbers and level forwarding.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.GetFastValue(token, level - 1);
            }
            switch (token)
            {
                case 1:
                    return this._displayComponent;
                case 2:
                    return this._textsById;
                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Maps type-and-field keys to this class's tokens; built on the first cvv call.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Synchronized on a static method locks on the type, so two threads cannot build the map
        /// at once. A key found here returns its token with level packed into bits 24 and up, e.g.
        /// _textsById at level 1 gives 2 | (1 &lt;&lt; 24) = 16777218. A key not found is passed to
        /// ContainerBase.dsk with level + 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static new int cvv(FastTokenKey fastTokenKey, int level)
        {
            if (DebugDisplayContainer.__FastAccessMap == null)
            {
                DebugDisplayContainer.__FastAccessMap = new Dictionary<FastTokenKey, int>
                {
                { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.DebugDisplayContainer.DebugDisplayContainer", "_displayComponent"), 1 },
                { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.DebugDisplayContainer.DebugDisplayContainer", "_textsById"), 2 }
                };
            }
            int result;
            if (!DebugDisplayContainer.__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                result = ContainerBase.dsk(fastTokenKey, level + 1);
            }
            else
            {
                result |= level << 24;
            }
            return result;
        }

        #endregion
    }
}
