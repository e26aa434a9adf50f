using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Help
{
    /// <summary>
    /// Base for paged help screens. Subclasses set the protected properties and implement paging.
    /// </summary>
    public abstract class HelpPage : Sprite
    {
        public HelpGroups Group { get; protected set; }
        public int Page { get; protected set; }
        public int PageCount { get; protected set; }
        public string TitleStrId { get; protected set; }
        public bool IsTabbed { get; protected set; }
        public string[] TabTitles { get; protected set; }

        /// <summary>
        /// Empty by default, so subclasses override only the hooks they need.
        /// </summary>
        public virtual void RegisterBaseListeners()
        {

        }

        public virtual void UnregisterBaseListeners()
        {

        }

        public abstract void ChangePage(int page);

        /// <summary>
        /// The pages' fast-access chain: HelpPage has no fields of its own, so the key goes on to
        /// the sprite's.
        /// </summary>
        protected static int FastTokenAccessor(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            return __ne3d4c169e652bd281002979e(fastTokenKey, level);
        }

    }
}
