/*
 * Shows one newsfeed event image that is fetched through GameCrmComponent. While a download is
 * pending, the item is covered by a dark 975×784 blocker with a dot throbber. DownloadImage starts
 * a request, and OnDownloadComplete either shows the image and removes the overlay or schedules a
 * retry after a second. Removal from the stage cancels any pending retry and drops the component,
 * which stops further attempts.
 */
using System;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges.Quest;
using UserInterface.Components;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActivityJournal
{
    class TodayEventBackgroundItem : Sprite, IFastAccess
    {
        public GameCrmComponent.GameNewsFeedItem CRMEventItem { get; internal set; }
        public bool IsDownloadableImage = false;
        private GameCrmComponent _crmComponent;
        private Tween _tween = null;
        public bool IsDownloading = false;
        public string ImageKey;
        public ImageLoaderBase ImageLoader;
        public Sprite Blocker = null;
        public DotThrobber Throbber = null;

        public TodayEventBackgroundItem()
        {
            ImageLoader = new ImageLoaderBase();
            ImageLoader.Name = "mc_imageLoader";
            ImageLoader.BasePath = "";
            AddChild(ImageLoader);
            this.RemovedFromStage += RemovedFromStageHandler;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            // The handler unsubscribes itself, so the cleanup runs only on the first removal.
            this.RemovedFromStage -= RemovedFromStageHandler;
            _tween?.Kill(false);
            _tween = null;
            _crmComponent = null;
        }

        private void OnDownloadComplete(GameCrmComponent.NewsfeedRequestResponse response)
        {
            IsDownloading = false;
            if (response.Status == GameCrmComponent.NewsfeedRequestResponse.RequestStatus.Success)
            {
                // The loader is pointed at the path returned by the component, and the overlay is
                // then removed.
                ImageLoader.ImagePath = response.Path;
                Throbber?.Parent?.RemoveChild(Throbber);
                Throbber = null;
                Blocker?.Parent?.RemoveChild(Blocker);
                Blocker = null;
                // The component is dropped on success or removal, because a retry reads it back
                // from this field.
                _crmComponent = null;
                _tween?.Kill(false);
                _tween = null;
            }
            else
            {
                // Failure keeps the blocker and throbber on screen and, while the item is still
                // attached, schedules the next attempt after 1000 ms with the same key.
                if (_crmComponent != null)
                    _tween = Tween.DelayedCall(1000,RetryDownloading,null);
            }
        }

        private void RetryDownloading(object param)
        {
            DownloadImage(_crmComponent, ImageKey);
        }

        public void DownloadImage(GameCrmComponent crmComponent, string image)
        {
            _crmComponent = crmComponent;
            IsDownloading = true;
            // The blocker and throbber are created only when missing, so retries reuse the
            // existing overlay instead of stacking new ones.
            if (Blocker == null)
            {
                Blocker = Draw.DrawRectangle(975, 784, 0x1C1F34, new Sprite() {Alpha = 0.85f});
                Blocker.Name = "mc_blocker";
                AddChild(Blocker);
            }
            if(Throbber == null)
            {
                // Centred on the blocker at (487.5, 392).
                Throbber = new DotThrobber(3, 0xFFFFFF, 18, 18, 30, 15) { X = 975 / 2f, Y = 784 / 2f };
                Throbber.Name = "mc_blocker";
                AddChild(Throbber);
            }
            // ImageKey is assigned inside the argument before the request starts, so
            // RetryDownloading asks for the same key.
            crmComponent.GetNewsFeedImagePath(ImageKey = image, OnDownloadComplete);
        }
    }
}
