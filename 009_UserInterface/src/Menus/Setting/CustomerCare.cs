/*
 * Runs a customer-care menu with six panels that share one holder sprite: FAQ categories, FAQ
 * questions, ticket categories, ticket submission, ticket history and one ticket's message thread.
 * A three-entry tab strip and the back button set CurrentTab, and RefreshDisplay then shows only
 * the matching panel, toggles the back button and sets the red dot on the history tab. Init must
 * build every control before the focus listeners attach their handlers. OnFocusIn then fills list
 * counts and calls RefreshData, which awaits the issue fetch before redrawing. Ticket creation and
 * closing go through CustomerCareComponent callbacks wrapped in named throbber transactions, and
 * each success reloads the data.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UserInterface.Assets;
using UserInterface.Bridges.Setting;
using UserInterface.Components;
using UserInterface.Configurations;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Setting.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.Setting {
    /// <summary>
    /// All panels stay in the display tree at once. Switching between them only flips Visible
    /// flags, so their controls and event wiring live as long as the menu does.
    /// </summary>
    public class CustomerCare : MenuBase {

        /// <summary>
        /// Panels the menu can show. RefreshDisplay makes visible only the sprite for the current
        /// value. FaqContent, TicketSubmit and TicketDetails are nested panels that the back button
        /// maps to their parent lists.
        /// </summary>
        public enum CustomerCareTab : int {
            FaqCategory,
            FaqContent,
            TicketCategory,
            TicketSubmit,
            TicketHistory,
            TicketDetails,
        }

        /// <summary>
        /// Row indices of the three tab buttons. The values are compared with list item indices, so
        /// the declared order must match the order the tab list draws: Faq is row 0 and
        /// TicketHistory is row 2.
        /// </summary>
        public enum CustomerCareTabButton : int {
            Faq,
            TicketSubmit,
            TicketHistory
        }

        /// <summary>
        /// FAQ groups, cast from the FAQ category list's row index. The list's ItemCount is the
        /// member count here (six), and LoadFAQ switches on the same integers, so reordering the
        /// members changes which questions each button loads.
        /// </summary>
        private enum FAQCategory : int {
            Event,
            Profile,
            Setting,
            General,
            ConnectFeedback,
            MeAndOther
        }

        #region Popup Constants

        /// <summary>
        /// Name given to each reply popup, so the keyboard handlers can find it by name in the
        /// popup layer.
        /// </summary>
        private const string REPLY_POPUP_NAME = "mc_replyPopUp";

        #endregion

        #region Private members

        /// <summary>
        /// Push parameter kept from OnPush. Only its TabIndex is read, to choose the starting tab
        /// when data is filled. It is null when the menu was pushed without a CustomerCareParam.
        /// </summary>
        private CustomerCareParam _param;

        /// <summary>
        /// The tab strip is added to the menu itself, not to mc_mainHolder, so it does not move
        /// when the keyboard handlers shift the holder.
        /// </summary>
        private ScrollableListBase list_tabs;

        // Main MC
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_mainHolder;

        // Back button
        private SimpleButton btn_back;

        // FAQ Category Menu
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_faqCategories;
        private TextBase tf_faqCategories;
        private ScrollableListBase list_faqCategories;

        // FAQ Content Menu
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_faqContent;
        private TextBase tf_faqContentTitle;
        private ScrollableListBase list_faqQuestions;

        // Ticket Category Menu
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_ticketCategories;
        private TextBase tf_ticketCategories;
        private ScrollableListBase list_ticketCategories;

        // Ticket Submit Menu
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_ticketSubmit;
        /// <summary>
        /// Large heading on the submit panel, set to the chosen category's label by
        /// RefreshTicketSubmit.
        /// </summary>
        private TextBase tf_ticketTitle;
        private TextBase tf_ticketTitleLabel;
        /// <summary>
        /// Placeholder text under the title input. It is hidden on focus and shown again when the
        /// input is empty.
        /// </summary>
        private TextBase tf_ticketTitleFiller;
        private TextBase tf_ticketTitleInput;
        private TextBase tf_ticketDescriptionLabel;
        private TextBase tf_ticketDescriptionFiller;
        private TextBase tf_ticketDescriptionInput;
        private TextBase tf_ticketSubtitle;
        /// <summary>
        /// Side text on the submit panel holding the instructions for the chosen category.
        /// </summary>
        private TextBase tf_ticketSubmitDescription;
        private SimpleButton btn_submitTicket;

        // Ticket History Menu
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_ticketHistory;
        private ScrollableListBase list_ticketHistory;
        /// <summary>
        /// Shown only when the fetched issue list has no entries.
        /// </summary>
        private TextBase tf_ticketHistoryEmpty;

        // Ticket Details Menu
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_ticketDetails;
        /// <summary>
        /// Status icon for the open ticket. RefreshTicketDisplay replaces its image per ticket and
        /// recenters it after each swap.
        /// </summary>
        private BitmapBase mc_ticketDetailIcon;
        private TextBase tf_ticketDetailTitle;
        /// <summary>
        /// Holds one row per message of SelectedTicketVO, plus one extra trailing row.
        /// </summary>
        private ScrollableListBase list_ticketDetails;
        /// <summary>
        /// Both ticket action buttons take touches only while the selected ticket is Open; see
        /// RefreshTicketDisplay.
        /// </summary>
        private SimpleButton btn_closeTicket;
        private SimpleButton btn_replyTicket;

        #endregion
        #region Public properties

        /// <summary>
        /// RefreshDisplay reads this value. Setting it alone does not change the screen, so every
        /// handler that assigns it then calls RefreshDisplay.
        /// </summary>
        public CustomerCareTab CurrentTab { get; set; }
        /// <summary>
        /// Ticket whose thread the details panel shows. RefreshTicketDisplay sets it, and reply,
        /// close and the rating popup read it. It stays set after leaving the details panel, so
        /// RefreshData rebinds it after every reload.
        /// </summary>
        public CustomerCareIssueVO SelectedTicketVO { get; set; }
        /// <summary>
        /// Issues read from SettingBridge by RefreshIssueList. It is null until the first fetch
        /// completes. Index i matches row i of the history list.
        /// </summary>
        public List<CustomerCareIssueVO> ListCustomerCareIssue { get; set; }
        /// <summary>
        /// Entries for the FAQ group opened last. LoadFAQ clears and refills it on each category
        /// tap, and the question list reads rows from it by index.
        /// </summary>
        public List<CustomerCareFAQVO> FAQList { get; set; } = new List<CustomerCareFAQVO>();

        public string TicketDescriptionCache { get; set; }

        /// <summary>
        /// Resolved from Root on every access; the bridge is not cached.
        /// </summary>
        public SettingBridge SettingBridge {
            get {
                return Root.GetBridge<SettingBridge>();
            }
        }

        /// <summary>
        /// Looked up from the world's global components on every access.
        /// </summary>
        public CustomerCareComponent CustomerCareComponent {
            get {
                return Stage.World.GetGlobalComponent<CustomerCareComponent>();
            }
        }

        #endregion

        #region Constructor Destructor

        /// <summary>
        /// Sets only the title ID, name and mockup. All controls are created later in Init.
        /// </summary>
        public CustomerCare()
        {
            TitleStrId = "menu.settings_customer_care";
            this.Name = "menu_customerCare";
            Mockup = "dh6_customerCare.png";
        }

        #endregion

        #region Base override methods

        /// <summary>
        /// Builds the whole control tree once. The six panel sprites are added to mc_mainHolder at
        /// the same origin, and only their Visible flags, set by RefreshDisplay, keep them from
        /// overlapping on screen.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            mc_mainHolder = new Ixtarex.Engine.UI.Flash.Display.Sprite();
            mc_mainHolder.Name = "mc_mainHolder";
            // Resting position of the holder. DeviceKeyboardWillHide restores Y to this same 175,
            // so the two values must change together.
            mc_mainHolder.X = 530f;
            mc_mainHolder.Y = 175f;
            base.AddChild(mc_mainHolder);

            // MC_Background
            var mc_background = new NineSliceBase(menuPopup.popup_strechable_02,1472f,950f,2f);
            mc_background.Name = "mc_background";
            mc_mainHolder.AddChild(mc_background);

            #region Ticket Details

            mc_ticketDetails = new Ixtarex.Engine.UI.Flash.Display.Sprite();
            mc_ticketDetails.Name = "mc_ticketDetails";
            mc_mainHolder.AddChild(mc_ticketDetails);

            Rectangle list_ticketDetails_itemSize = new Rectangle(-30,-30,1405,595);
            Rectangle list_ticketDetails_displaySize = new Rectangle(0,0,1465,735);
            Rectangle list_ticketDetails_mask = new Rectangle(-80,-25,1485,650);
            list_ticketDetails = new ScrollableListBase(ListStrategies.LOCK_TO_TOP,typeof(CustomerCareMessageItem), list_ticketDetails_itemSize, list_ticketDetails_displaySize, 1f, 1, 17f, 0f, false, 0.0001f);
            list_ticketDetails.Name = "list_ticketDetails";
            list_ticketDetails.X = 42f;
            list_ticketDetails.Y = 182f;
            list_ticketDetails.AddMask(list_ticketDetails_mask);
            // The message list is placed inside the details sprite, so it hides along with that
            // panel.
            mc_ticketDetails.AddChild(list_ticketDetails);

            btn_replyTicket = new SimpleButton(commonButton.btn_large);
            btn_replyTicket.Name = "btn_replyTicket";
            btn_replyTicket.X = 1099f;
            btn_replyTicket.Y = 815f;
            btn_replyTicket.AssetBackground.ScaleX = btn_replyTicket.AssetBackground.ScaleY = 0.88f;
            btn_replyTicket.RefreshTextDisplay();
            btn_replyTicket.LabelID = "settings.customercare_btn_reply";
            mc_ticketDetails.AddChild(btn_replyTicket);

            btn_closeTicket = new SimpleButton(commonButton.btn_large_red);
            btn_closeTicket.Name = "btn_closeTicket";
            btn_closeTicket.X = 750f;
            btn_closeTicket.Y = 815f;
            // The close button copies the reply button's already-scaled background size, so it
            // must be built after btn_replyTicket has been scaled.
            btn_closeTicket.AssetBackground.Width = btn_replyTicket.AssetBackground.Width;
            btn_closeTicket.AssetBackground.Height = btn_replyTicket.AssetBackground.Height;
            btn_closeTicket.RefreshTextDisplay();
            btn_closeTicket.LabelID = "settings.customercare_btn_close";
            mc_ticketDetails.AddChild(btn_closeTicket);

            tf_ticketDetailTitle = new TextBase();
            tf_ticketDetailTitle.Name = "tf_detailTitle";
            tf_ticketDetailTitle.X = 182f;
            tf_ticketDetailTitle.Y = 102f;
            tf_ticketDetailTitle.Width = 1250f;
            tf_ticketDetailTitle.FontName = "BebasNeue";
            tf_ticketDetailTitle.FontSize = 80;
            tf_ticketDetailTitle.TextColor = 15396086;
            tf_ticketDetailTitle.Align = TextFormatAlign.Left;
            mc_ticketDetails.AddChild(tf_ticketDetailTitle);

            // Starts with the pending icon until RefreshTicketDisplay assigns the selected
            // ticket's own icon.
            mc_ticketDetailIcon = new BitmapBase(menuSettings.customareCare_submit_icon_pending);
            mc_ticketDetailIcon.Name = "mc_ticketDetailIcon";
            mc_ticketDetailIcon.X = 120f;
            mc_ticketDetailIcon.Y = 105f;
            mc_ticketDetailIcon.Center();
            mc_ticketDetails.AddChild(mc_ticketDetailIcon);

            #endregion

            #region Ticket History

            mc_ticketHistory = new Ixtarex.Engine.UI.Flash.Display.Sprite();
            mc_ticketHistory.Name = "mc_ticketHistory";
            mc_mainHolder.AddChild(mc_ticketHistory);

            tf_ticketHistoryEmpty = new TextBase();
            tf_ticketHistoryEmpty.Name = "tf_ticketHistoryEmpty";
            tf_ticketHistoryEmpty.X = 50f;
            tf_ticketHistoryEmpty.Y = 450f;
            tf_ticketHistoryEmpty.Width = 1380f;
            tf_ticketHistoryEmpty.FontName = "Roboto";
            tf_ticketHistoryEmpty.FontSize = 35;
            tf_ticketHistoryEmpty.TextColor = 9869556;
            tf_ticketHistoryEmpty.StringID = "settings.customercare_ticket_history_empty";
            // Starts hidden. RefreshIssueList shows it only when the ticket count is zero.
            tf_ticketHistoryEmpty.Visible = false;
            mc_ticketHistory.AddChild(tf_ticketHistoryEmpty);

            Rectangle list_ticketHistory_itemSize = new Rectangle(-30,-30,1500,910);
            Rectangle list_ticketHistory_displaySize = new Rectangle(0,0,1490,880);
            Rectangle list_ticketHistory_mask = new Rectangle(-25,-25,1500,900);
            // One column of CustomerCareTicketItem rows. Row content comes from
            // TicketHistoryItemDataHandler, reading ListCustomerCareIssue by row index.
            list_ticketHistory = new ScrollableListBase(ListStrategies.LOCK_TO_TOP,typeof(CustomerCareTicketItem),list_ticketHistory_itemSize, list_ticketHistory_displaySize, 1f, 1, 17f);
            list_ticketHistory.Name = "list_ticketHistory";
            list_ticketHistory.X = 50f;
            list_ticketHistory.Y = 50f;
            list_ticketHistory.AddMask(list_ticketHistory_mask);
            mc_ticketHistory.AddChild(list_ticketHistory);

            #endregion

            #region Ticket Submit

            mc_ticketSubmit = new Ixtarex.Engine.UI.Flash.Display.Sprite();
            mc_ticketSubmit.Name = "mc_ticketSubmit";
            mc_mainHolder.AddChild(mc_ticketSubmit);

            BitmapBase mc_separator = new BitmapBase(menuSettings.customareCare_separator);
            mc_separator.Name = "mc_separator";
            mc_separator.X = 972f;
            mc_separator.Y = 162f;
            mc_ticketSubmit.AddChild(mc_separator);

            // Plain rectangles behind the two inputs. The description box is 361 tall to hold the
            // eight-line input, and the title box is 88 tall for a single line.
            var mc_descriptionBackground = Draw.DrawRectangle(807f,361f,15396086,null);
            mc_descriptionBackground.Name = "mc_descriptionBackground";
            mc_descriptionBackground.X = 86f;
            mc_descriptionBackground.Y = 398f;
            mc_ticketSubmit.AddChild(mc_descriptionBackground);

            var mc_titleBackground = Draw.DrawRectangle(807f,88f,15396086,null);
            mc_titleBackground.Name = "mc_titleBackground";
            mc_titleBackground.X = 86f;
            mc_titleBackground.Y = 233f;
            mc_ticketSubmit.AddChild(mc_titleBackground);

            btn_submitTicket = new SimpleButton(commonButton.btn_large);
            btn_submitTicket.Name = "btn_submitTicket";
            btn_submitTicket.X = 570f;
            btn_submitTicket.Y = 800f;
            btn_submitTicket.AssetBackground.ScaleX = btn_submitTicket.AssetBackground.ScaleY = 0.88f;
            btn_submitTicket.RefreshTextDisplay();
            // The send button reuses the chat send label. SubmitTouchEndHandler validates the
            // inputs before anything is sent.
            btn_submitTicket.LabelID = "menu.chat_send";
            mc_ticketSubmit.AddChild(btn_submitTicket);

            tf_ticketSubmitDescription = new TextBase();
            tf_ticketSubmitDescription.Name = "tf_ticketSubmitDescription";
            tf_ticketSubmitDescription.X = 1056f;
            tf_ticketSubmitDescription.Y = 254f;
            tf_ticketSubmitDescription.Width = 385f;
            tf_ticketSubmitDescription.Height = 630f;
            tf_ticketSubmitDescription.FontName = "Roboto";
            tf_ticketSubmitDescription.FontSize = 30;
            tf_ticketSubmitDescription.TextColor = 9869556;
            tf_ticketSubmitDescription.Align = TextFormatAlign.Left;
            tf_ticketSubmitDescription.VAlign = TextFormatVAlign.Top;
            tf_ticketSubmitDescription.Multiline = true;
            mc_ticketSubmit.AddChild(tf_ticketSubmitDescription);

            tf_ticketSubtitle = new TextBase();
            tf_ticketSubtitle.Name = "tf_ticketSubtitle";
            tf_ticketSubtitle.X = 1054f;
            tf_ticketSubtitle.Y = 205f;
            tf_ticketSubtitle.Width = 385f;
            tf_ticketSubtitle.FontName = "BebasNeue";
            tf_ticketSubtitle.FontSize = 50;
            tf_ticketSubtitle.TextColor = 15396086;
            tf_ticketSubtitle.Align = TextFormatAlign.Left;
            mc_ticketSubmit.AddChild(tf_ticketSubtitle);

            tf_ticketDescriptionFiller = new TextBase();
            tf_ticketDescriptionFiller.Name = "tf_ticketDescriptionFiller";
            tf_ticketDescriptionFiller.X = 102f;
            tf_ticketDescriptionFiller.Y = 438f;
            tf_ticketDescriptionFiller.Width = 770f;
            tf_ticketDescriptionFiller.FontName = "Roboto";
            tf_ticketDescriptionFiller.FontSize = 30;
            tf_ticketDescriptionFiller.TextColor = 6122655;
            tf_ticketDescriptionFiller.Align = TextFormatAlign.Left;
            // The description placeholder reuses the chat bar's placeholder string, as does the
            // title placeholder below.
            tf_ticketDescriptionFiller.StringID = "menu.chat_bar_type_your_text_here";
            mc_ticketSubmit.AddChild(tf_ticketDescriptionFiller);

            tf_ticketDescriptionInput = new TextBase();
            tf_ticketDescriptionInput.Name = "tf_ticketDescriptionInput";
            tf_ticketDescriptionInput.TextfieldType = TextfieldType.Input;
            tf_ticketDescriptionInput.X = 102f;
            tf_ticketDescriptionInput.Y = 420f;
            tf_ticketDescriptionInput.Width = 770f;
            tf_ticketDescriptionInput.Height = 320f;
            tf_ticketDescriptionInput.FontName = "Roboto";
            tf_ticketDescriptionInput.FontSize = 30;
            tf_ticketDescriptionInput.TextColor = 3814706;
            tf_ticketDescriptionInput.Align = TextFormatAlign.Left;
            tf_ticketDescriptionInput.VAlign = TextFormatVAlign.Top;
            // The description input is capped at eight lines. The title input further down is one
            // line capped at 30 characters.
            tf_ticketDescriptionInput.MaxLines = 8;
            tf_ticketDescriptionInput.Multiline = true;
            mc_ticketSubmit.AddChild(tf_ticketDescriptionInput);

            tf_ticketDescriptionLabel = new TextBase();
            tf_ticketDescriptionLabel.Name = "tf_ticketDescriptionLabel";
            tf_ticketDescriptionLabel.X = 82f;
            tf_ticketDescriptionLabel.Y = 362f;
            tf_ticketDescriptionLabel.Width = 1250f;
            tf_ticketDescriptionLabel.FontName = "Roboto";
            tf_ticketDescriptionLabel.FontSize = 30;
            tf_ticketDescriptionLabel.TextColor = 9869556;
            tf_ticketDescriptionLabel.Align = TextFormatAlign.Left;
            tf_ticketDescriptionLabel.StringID = "settings.customercare_submit_ticket_description";
            mc_ticketSubmit.AddChild(tf_ticketDescriptionLabel);

            tf_ticketTitleFiller = new TextBase();
            tf_ticketTitleFiller.Name = "tf_ticketTitleFiller";
            tf_ticketTitleFiller.X = 102f;
            tf_ticketTitleFiller.Y = 272f;
            tf_ticketTitleFiller.Width = 770f;
            tf_ticketTitleFiller.FontName = "Roboto";
            tf_ticketTitleFiller.FontSize = 30;
            tf_ticketTitleFiller.TextColor = 6122655;
            tf_ticketTitleFiller.Align = TextFormatAlign.Left;
            tf_ticketTitleFiller.StringID = "menu.chat_bar_type_your_text_here";
            mc_ticketSubmit.AddChild(tf_ticketTitleFiller);

            tf_ticketTitleInput = new TextBase();
            tf_ticketTitleInput.Name = "tf_ticketTitleInput";
            tf_ticketTitleInput.TextfieldType = TextfieldType.Input;
            tf_ticketTitleInput.X = 102f;
            tf_ticketTitleInput.Y = 254f;
            tf_ticketTitleInput.Width = 770f;
            tf_ticketTitleInput.Height = 36f;
            tf_ticketTitleInput.FontName = "Roboto";
            tf_ticketTitleInput.FontSize = 30;
            tf_ticketTitleInput.TextColor = 3814706;
            tf_ticketTitleInput.Align = TextFormatAlign.Left;
            // The title input accepts at most 30 characters.
            tf_ticketTitleInput.MaxChars = 30;
            mc_ticketSubmit.AddChild(tf_ticketTitleInput);

            tf_ticketTitleLabel = new TextBase();
            tf_ticketTitleLabel.Name = "tf_ticketTitleLabel";
            tf_ticketTitleLabel.X = 82f;
            tf_ticketTitleLabel.Y = 198f;
            tf_ticketTitleLabel.Width = 1250f;
            tf_ticketTitleLabel.FontName = "Roboto";
            tf_ticketTitleLabel.FontSize = 30;
            tf_ticketTitleLabel.TextColor = 9869556;
            tf_ticketTitleLabel.Align = TextFormatAlign.Left;
            tf_ticketTitleLabel.StringID = "settings.customercare_submit_ticket_title";
            mc_ticketSubmit.AddChild(tf_ticketTitleLabel);

            tf_ticketTitle = new TextBase();
            tf_ticketTitle.Name = "tf_ticketTitle";
            tf_ticketTitle.X = 82f;
            tf_ticketTitle.Y = 102f;
            tf_ticketTitle.Width = 1250f;
            tf_ticketTitle.FontName = "BebasNeue";
            tf_ticketTitle.FontSize = 80;
            tf_ticketTitle.TextColor = 15396086;
            tf_ticketTitle.Align = TextFormatAlign.Left;
            mc_ticketSubmit.AddChild(tf_ticketTitle);

            #endregion

            #region Ticket Categories

            mc_ticketCategories = new Ixtarex.Engine.UI.Flash.Display.Sprite();
            mc_ticketCategories.Name = "mc_ticketCategories";
            mc_mainHolder.AddChild(mc_ticketCategories);

            Rectangle list_ticketCategories_itemSize = new Rectangle(0,0,1375,780);
            Rectangle list_ticketCategories_displaySize = new Rectangle(0,-16,1375,796);
            // A three-column grid. Buttons come from CategoriesItemCreationHandler, the same
            // factory the FAQ category grid uses, and their labels are set later by
            // TicketCategoryItemDataHandler.
            list_ticketCategories = new ScrollableListBase(ListStrategies.LOCK_TO_TOP,typeof(Ixtarex.Engine.UI.Flash.Display.Sprite),list_ticketCategories_itemSize, list_ticketCategories_displaySize,1f, 3, 24f, 40f);
            list_ticketCategories.Name = "list_ticketCategories";
            list_ticketCategories.X = 52f;
            list_ticketCategories.Y = 172f;
            list_ticketCategories.CreateItemFunction = CategoriesItemCreationHandler;
            mc_ticketCategories.AddChild(list_ticketCategories);

            tf_ticketCategories = new TextBase();
            tf_ticketCategories.Name = "tf_ticketCategories";
            tf_ticketCategories.X = 46f;
            tf_ticketCategories.Y = 84f;
            tf_ticketCategories.Width = 1375f;
            tf_ticketCategories.FontName = "Roboto";
            tf_ticketCategories.FontSize = 40;
            tf_ticketCategories.TextColor = 9869556;
            tf_ticketCategories.StringID = "settings.customercare_submit_category_desc";
            mc_ticketCategories.AddChild(tf_ticketCategories);

            #endregion

            #region FAQ Content

            mc_faqContent = new Ixtarex.Engine.UI.Flash.Display.Sprite();
            mc_faqContent.Name = "mc_faqContent";
            mc_mainHolder.AddChild(mc_faqContent);

            Rectangle list_faqQuestions_itemSize = new Rectangle(0,0,1305,715);
            Rectangle list_faqQuestions_mask = new Rectangle(-80,-25,1385,740);
            // One column of CustomerCareFAQItem rows. This list passes null for the display
            // rectangle, unlike the other lists, and relies on the mask added next.
            list_faqQuestions = new ScrollableListBase(ListStrategies.LOCK_TO_TOP, typeof(CustomerCareFAQItem), list_faqQuestions_itemSize, null, 1f, 1, 70f);
            list_faqQuestions.Name = "list_faqQuestions";
            list_faqQuestions.X = 142f;
            list_faqQuestions.Y = 212f;
            list_faqQuestions.AddMask(list_faqQuestions_mask);
            mc_faqContent.AddChild(list_faqQuestions);

            tf_faqContentTitle = new TextBase();
            tf_faqContentTitle.Name = "tf_faqContentTitle";
            tf_faqContentTitle.X = 82f;
            tf_faqContentTitle.Y = 102f;
            tf_faqContentTitle.Width = 1250f;
            tf_faqContentTitle.FontName = "BebasNeue";
            tf_faqContentTitle.FontSize = 80;
            tf_faqContentTitle.TextColor = 15396086;
            tf_faqContentTitle.Align = TextFormatAlign.Left;
            mc_faqContent.AddChild(tf_faqContentTitle);
            #endregion

            #region FAQ Categories

            mc_faqCategories = new Ixtarex.Engine.UI.Flash.Display.Sprite();
            mc_faqCategories.Name = "mc_faqCategories";
            mc_mainHolder.AddChild(mc_faqCategories);

            Rectangle list_faqCategories_itemSize = new Rectangle(0,0,1375,780);
            Rectangle list_faqCategories_displaySize = new Rectangle(0,-16,1375,796);
            // Same layout and factory as the ticket category grid. Here the row count comes from
            // the FAQCategory enum in OnFocusIn.
            list_faqCategories = new ScrollableListBase(ListStrategies.LOCK_TO_TOP,typeof(Ixtarex.Engine.UI.Flash.Display.Sprite),list_faqCategories_itemSize, list_faqCategories_displaySize, 1f, 3, 24f, 40f);
            list_faqCategories.Name = "list_faqCategories";
            list_faqCategories.X = 52f;
            list_faqCategories.Y = 172f;
            list_faqCategories.CreateItemFunction = CategoriesItemCreationHandler;
            mc_faqCategories.AddChild(list_faqCategories);

            tf_faqCategories = new TextBase();
            tf_faqCategories.Name = "tf_faqCategories";
            tf_faqCategories.X = 46f;
            tf_faqCategories.Y = 84f;
            tf_faqCategories.Width = 1375f;
            tf_faqCategories.FontName = "Roboto";
            tf_faqCategories.FontSize = 40;
            tf_faqCategories.TextColor = 9869556;
            tf_faqCategories.StringID = "settings.customercare_FAQ_category_desc";
            mc_faqCategories.AddChild(tf_faqCategories);

            #endregion

            // Hidden except on the three nested panels; RefreshDisplay sets its visibility.
            btn_back = new SimpleButton(commonButton.button_back, true);
            btn_back.Name = "btn_back";
            btn_back.X = 1380f;
            btn_back.Y = 80f;
            btn_back.SfxTouchEnd = "sfx_ui_back";
            mc_mainHolder.AddChild(btn_back);

            #region TAB
            Rectangle tabListMask = new Rectangle(0, -38, 480, 975);
            // The tab list uses one rectangle for item size, display size and mask. Its buttons
            // come from TabsItemCreationHandler.
            list_tabs = new ScrollableListBase(ListStrategies.LOCK_TO_TOP, typeof(CommonTabButton), tabListMask, tabListMask, 1f, 1,-25f);
            list_tabs.Name = "list_tabs";
            list_tabs.X = 11f;
            list_tabs.Y = 190f;
            list_tabs.AddMask(tabListMask);
            list_tabs.CreateItemFunction = TabsItemCreationHandler;
            AddChild(list_tabs);

            #endregion
        }

        /// <summary>
        /// Attaches every handler while the menu has focus. Each += here has a matching -= in
        /// UnregisterFocusedListeners. If the two lists fall out of step, a handler could fire
        /// twice after refocusing, or keep firing after focus is lost.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            list_tabs.ItemData += TabsItemDataHandler;
            list_tabs.ItemSelect += TabsItemSelectHandler;
            list_tabs.ItemDeselect += TabsItemDeselectHandler;

            btn_back.TouchEnd += BackTouchEndHandler;

            list_faqCategories.ItemData += FaqCategoryItemDataHandler;
            list_faqCategories.ItemTap += FaqCategoryItemTapHandler;
            list_faqQuestions.ItemData += FaqQuestionItemDataHandler;

            list_ticketCategories.ItemData += TicketCategoryItemDataHandler;
            list_ticketCategories.ItemTap += TicketCategoryItemTapHandler;
            btn_submitTicket.TouchEnd += SubmitTouchEndHandler;
            tf_ticketTitleInput.FocusIn += TicketTitleFocusInHandler;
            tf_ticketTitleInput.FocusOut += TicketTitleFocusOutHandler;
            tf_ticketDescriptionInput.FocusIn += TicketDescriptionFocusInHandler;
            tf_ticketDescriptionInput.FocusOut += TicketDescriptionFocusOutHandler;

            // keyboard will show
            InputManager.KeyboardWillShow += DeviceKeyboardWillShow;
            InputManager.KeyboardWillHide += DeviceKeyboardWillHide;

            list_ticketHistory.ItemData += TicketHistoryItemDataHandler;
            list_ticketHistory.ItemTap += TicketHistoryItemTapHandler;
            list_ticketDetails.ItemData += TicketDetailsItemDataHandler;
            btn_closeTicket.TouchEnd += CloseTicketTouchEndHandler;
            btn_replyTicket.TouchEnd += ReplyTicketTouchEndHandler;
        }

        /// <summary>
        /// Mirrors RegisterFocusedListeners one for one, detaching the same handlers from the same
        /// sources.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            list_tabs.ItemData -= TabsItemDataHandler;
            list_tabs.ItemSelect -= TabsItemSelectHandler;
            list_tabs.ItemDeselect -= TabsItemDeselectHandler;

            btn_back.TouchEnd -= BackTouchEndHandler;

            list_faqCategories.ItemData -= FaqCategoryItemDataHandler;
            list_faqCategories.ItemTap -= FaqCategoryItemTapHandler;
            list_faqQuestions.ItemData -= FaqQuestionItemDataHandler;

            list_ticketCategories.ItemData -= TicketCategoryItemDataHandler;
            list_ticketCategories.ItemTap -= TicketCategoryItemTapHandler;
            btn_submitTicket.TouchEnd -= SubmitTouchEndHandler;
            tf_ticketTitleInput.FocusIn -= TicketTitleFocusInHandler;
            tf_ticketTitleInput.FocusOut -= TicketTitleFocusOutHandler;
            tf_ticketDescriptionInput.FocusIn -= TicketDescriptionFocusInHandler;
            tf_ticketDescriptionInput.FocusOut -= TicketDescriptionFocusOutHandler;

            InputManager.KeyboardWillShow -= DeviceKeyboardWillShow;
            InputManager.KeyboardWillHide -= DeviceKeyboardWillHide;

            list_ticketHistory.ItemData -= TicketHistoryItemDataHandler;
            list_ticketHistory.ItemTap -= TicketHistoryItemTapHandler;
            list_ticketDetails.ItemData -= TicketDetailsItemDataHandler;
            btn_closeTicket.TouchEnd -= CloseTicketTouchEndHandler;
            btn_replyTicket.TouchEnd -= ReplyTicketTouchEndHandler;
        }

        /// <summary>
        /// Does its work only while IsDataUpToDate is false, so regaining focus normally skips the
        /// server round trip. RefreshData is async void and returns at its first await, so the flag
        /// is set to true before the fetch finishes. CloseTicketCallback clears the flag so the
        /// next focus reloads.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            if (!IsDataUpToDate)
            {
                list_tabs.ItemCount = 3;
                // TabIndex is a row of the three tabs. Without a param the menu starts on row 0,
                // the FAQ tab.
                list_tabs.SelectedIndex = (_param != null) ? _param.TabIndex : 0;
                // Six FAQ buttons, one per FAQCategory member.
                list_faqCategories.ItemCount = Enum.GetValues(typeof(FAQCategory)).Length;
                // Nine ticket categories, matching cases 0 to 8 in both category lookup methods.
                list_ticketCategories.ItemCount = GetTicketCategoryCount();
                RefreshData();
                IsDataUpToDate = true;
            }
        }

        /// <summary>
        /// With a null param the previously stored _param is kept. A param of another type becomes
        /// null through the as cast.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            if (e.Param != null) {
                _param = e.Param as CustomerCareParam;
            }
        }

        /// <summary>
        /// Leaving the menu always reports the agent read status through the component.
        /// </summary>
        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
            SetReadStatusForCCAgent();
        }

        #endregion
#region Internal event handlers

        /// <summary>
        /// Maps each nested panel to its parent: FaqContent goes to FaqCategory, TicketSubmit to
        /// TicketCategory, and TicketDetails to TicketHistory. Any other tab falls back to
        /// FaqCategory, though the button is only visible on the three nested panels. The tab strip
        /// selection is left unchanged, because each parent belongs to the tab that is already
        /// selected.
        /// </summary>
        private void BackTouchEndHandler(object sender, TouchEventArgs touchEvent) {
            switch (CurrentTab)
            {
                case CustomerCareTab.FaqContent:
                    CurrentTab = CustomerCareTab.FaqCategory;
                    break;
                case CustomerCareTab.TicketSubmit:
                    CurrentTab = CustomerCareTab.TicketCategory;
                    break;
                case CustomerCareTab.TicketDetails:
                    CurrentTab = CustomerCareTab.TicketHistory;
                    break;
                default:
                    CurrentTab = CustomerCareTab.FaqCategory;
                    break;
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Factory for the three tab buttons. The hit bounds are taken from the selected-state
        /// asset after it is offset by (-20, -24), so the touch area follows that offset.
        /// </summary>
        private DisplayObject TabsItemCreationHandler(int itemIndex, object[] args) {
            CommonTabButton comp = new CommonTabButton(menuGuide.guide_frame_topic, menuGuide.guide_frame_topic_selected);
            comp.Name = "item_" + itemIndex;
            comp.AssetSelected.X = -20f;
            comp.AssetSelected.Y = -24f;
            comp.RefreshText();
            comp.Textfield.FontName = "BebasNeue";
            comp.Textfield.FontSize = 60;
            comp.Textfield.TextColor = 15396086;
            comp.Textfield.Align = TextFormatAlign.Center;
            comp.Textfield.X = 43f;
            comp.Textfield.Width = 400f;
            comp.HitBounds = comp.AssetSelected.GetBounds(comp);
            comp.SfxTouchEnd = "sfx_ui_tabs";
            comp.AnimationEnabled = false;
            // Moves the red dot 100 to the right of wherever the button placed it, so it clears
            // the centred label.
            comp.AssetRedDot.X += 100f;
            return comp;
        }

        /// <summary>
        /// Runs whenever a row is bound to an index. The selected look comes from
        /// list_tabs.SelectedIndex, so a recycled button always matches the current selection.
        /// </summary>
        private void TabsItemDataHandler(object sender, ListViewItemEventArgs e) {
            CommonTabButton comp = e.DisplayItem as CommonTabButton;
            comp.Name = "item_" + e.ItemIndex;
            comp.IsSelected = (list_tabs.SelectedIndex == e.ItemIndex);
            comp.LabelID = GetTabLabelId(e.ItemIndex);
        }

        /// <summary>
        /// Maps the tab row to the panel to show: row 0 opens the FAQ category grid, row 1 the
        /// ticket category grid, and row 2 the history list. A row outside 0 to 2 leaves CurrentTab
        /// unchanged, but the display is still refreshed.
        /// </summary>
        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e) {
            CommonTabButton button = e.DisplayItem as CommonTabButton;
            if (button != null) {
                button.IsSelected = true;
            }

            switch (e.ItemIndex)
            {
                case (int)CustomerCareTabButton.Faq:
                    CurrentTab = CustomerCareTab.FaqCategory;
                    break;
                case (int)CustomerCareTabButton.TicketSubmit:
                    CurrentTab = CustomerCareTab.TicketCategory;
                    break;
                case (int)CustomerCareTabButton.TicketHistory:
                    CurrentTab = CustomerCareTab.TicketHistory;
                    break;
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Only clears the highlight. The panel switch happens in the select handler for the newly
        /// chosen tab.
        /// </summary>
        private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e) {
            CommonTabButton button = e.DisplayItem as CommonTabButton;
            if (button != null) {
                button.IsSelected = false;
            }
        }

        // Common - Categories Item
        private DisplayObject CategoriesItemCreationHandler(int itemIndex, object[] args)
        {

            // Shared factory for FAQ and ticket category buttons. Only styling is set here; each
            // list's ItemData handler assigns the label, so the same button type serves both
            // grids.
            SimpleButton comp = new SimpleButton(menuSettings.customareCare_button)
            {
                Name = "item_" + itemIndex,
            };
            comp.RefreshText();
            comp.Textfield.X = 45f;
            comp.Textfield.Y = 35f;
            comp.Textfield.Width = 340f;
            comp.Textfield.Height = 160f;
            comp.Textfield.FontName = "BebasNeue";
            comp.Textfield.FontSize = 60;
            comp.Textfield.TextColor = 15396086;
            comp.Textfield.Multiline = true;
            return comp;
        }

        // FAQ - Categories Item
        private void FaqCategoryItemDataHandler(object sender, ListViewItemEventArgs e) {
            // Casts the row index to FAQCategory, so row 0 is Event and row 5 is MeAndOther. An
            // index beyond the enum matches no case, and the button keeps whatever label it had.
            SimpleButton button = e.DisplayItem as SimpleButton;
            switch ((FAQCategory)e.ItemIndex)
            {
                case FAQCategory.General:
                    button.LabelID = "china.settings_cc_faqs_general";
                    break;
                case FAQCategory.Profile:
                    button.LabelID = "china.settings_cc_faqs_profile";
                    break;
                case FAQCategory.Setting:
                    button.LabelID = "menu.settings_title";
                    break;
                case FAQCategory.Event:
                    button.LabelID = "menu.shop_tab_event";
                    break;
                case FAQCategory.ConnectFeedback:
                    button.LabelID = "menu.ageGating_coppa_popup_anniversary_2_title";
                    break;
                case FAQCategory.MeAndOther:
                    button.LabelID = "china.settings_cc_faqs_meandother";
                    break;
            }
        }
        /// <summary>
        /// LoadFAQ must run before ItemCount is set, because the count comes from the freshly
        /// filled FAQList. The content title reuses the tapped button's LabelID, so it shows the
        /// same text as the category. Example: tapping row 3 loads the two General entries, and the
        /// question list gets two rows.
        /// </summary>
        private void FaqCategoryItemTapHandler(object sender, ListViewItemEventArgs e) {
            SimpleButton button = e.DisplayItem as SimpleButton;
            CurrentTab = CustomerCareTab.FaqContent;
            LoadFAQ(e.ItemIndex);
            tf_faqContentTitle.StringID = button.LabelID;
            list_faqQuestions.ItemCount = FAQList.Count;
            RefreshDisplay();
        }

        // FAQ - Questions Item
        private void FaqQuestionItemDataHandler(object sender, ListViewItemEventArgs e) {
            CustomerCareFAQItem item = e.DisplayItem as CustomerCareFAQItem;
            // ElementAtOrDefault returns null past the end of the list, and the null-conditional
            // then hands null to both item fields.
            CustomerCareFAQVO data = FAQList.ElementAtOrDefault(e.ItemIndex);
            item.TitleStrId = data?.Question;
            item.DescriptionStrId = data?.Answer;
        }

        // Ticket - Categories Item
        private void TicketCategoryItemDataHandler(object sender, ListViewItemEventArgs e) {
            SimpleButton button = e.DisplayItem as SimpleButton;
            // Labels come from the shared index table. A row index of 9 or more would show the
            // generic category string.
            button.LabelID = GetTicketCategoryStringID(e.ItemIndex);
        }
        /// <summary>
        /// Fills the submit panel for the tapped category and clears both inputs before the panel
        /// becomes visible. SubmitTouchEndHandler later reads the category from
        /// list_ticketCategories.SelectedIndex, not from this row index.
        /// </summary>
        private void TicketCategoryItemTapHandler(object sender, ListViewItemEventArgs e) {
            CurrentTab = CustomerCareTab.TicketSubmit;
            RefreshTicketSubmit(e.ItemIndex);
            RefreshDisplay();
        }

        // Ticket - Submit
        private void SubmitTouchEndHandler(object sender, TouchEventArgs touchEvent) {
            // Checks run in order: both fields empty, title empty, description empty, otherwise
            // submit. The first check trims only the title, so a description of only spaces falls
            // through to a later branch. Each failing branch resets the fields it names by writing
            // a space to PlainText and then an empty Text, then shows an alert built from string
            // IDs.
            if (tf_ticketTitleInput.PlainText.Trim().Length == 0 && tf_ticketDescriptionInput.PlainText.Length == 0)
            {
                tf_ticketTitleInput.PlainText = tf_ticketDescriptionInput.PlainText = " ";
                tf_ticketTitleInput.Text = tf_ticketDescriptionInput.Text = "";
                tf_ticketTitleInput.PlainText = tf_ticketDescriptionInput.PlainText = " ";
                tf_ticketTitleInput.Text = tf_ticketDescriptionInput.Text = "";
                Root?.GetControl<GenericAlert>().Alert(
                        "settings.customercare_error_no_title_no_desc_body",
                        "settings.customercare_error_incomplete_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel");
            }
            else if (tf_ticketTitleInput.PlainText.Trim().Length == 0)
            {
                tf_ticketTitleInput.PlainText = " ";
                tf_ticketTitleInput.Text = "";
                Root?.GetControl<GenericAlert>().Alert(
                        "settings.customercare_error_no_title_body",
                        "settings.customercare_error_incomplete_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel");
            }
            else if (tf_ticketDescriptionInput.PlainText.Trim().Length == 0)
            {
                tf_ticketDescriptionInput.PlainText = " ";
                tf_ticketDescriptionInput.Text = "";
                Root?.GetControl<GenericAlert>().Alert(
                        "settings.customercare_error_no_desc_body",
                        "settings.customercare_error_incomplete_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel");
            }
            else {
                // The category sent is the localized label text of the selected category row, not
                // its index.
                string category = LocalizationManager.FromStringID(GetTicketCategoryStringID(list_ticketCategories.SelectedIndex));
                string title = tf_ticketTitleInput.PlainText;
                string description = tf_ticketDescriptionInput.PlainText;
                // No alert is shown on this path. The result arrives in CreateTicketCallback once
                // the component answers.
                CreateTicket(category, title, description);
            }

            // Runs after every branch. A placeholder reappears for each field left blank or
            // holding only whitespace.
            tf_ticketTitleFiller.Visible = (tf_ticketTitleInput.PlainText.Trim().Length == 0);
            tf_ticketDescriptionFiller.Visible = (tf_ticketDescriptionInput.PlainText.Trim().Length == 0);
        }

        /// <summary>
        /// The placeholder hides as soon as the title field takes focus.
        /// </summary>
        private void TicketTitleFocusInHandler(object sender, FocusEventArgs e) {
            tf_ticketTitleFiller.Visible = false;
        }
        private void TicketTitleFocusOutHandler(object sender, FocusEventArgs e) {
            // On focus loss the placeholder returns only if the title has no characters at all.
            tf_ticketTitleFiller.Visible = (tf_ticketTitleInput.PlainText.Length == 0);
        }
        private void TicketDescriptionFocusInHandler(object sender, FocusEventArgs e) {
            // Same behaviour as the title placeholder, for the description field.
            tf_ticketDescriptionFiller.Visible = false;
        }
        private void TicketDescriptionFocusOutHandler(object sender, FocusEventArgs e) {
            tf_ticketDescriptionFiller.Visible = (tf_ticketDescriptionInput.PlainText.Length == 0);
        }
        /// <summary>
        /// Moves whichever view sits under the keyboard. If a popup named REPLY_POPUP_NAME is in
        /// the popup layer, it moves to Y -170. Otherwise the main holder moves from 175 to -275, a
        /// lift of 450. The tab strip, not being in the holder, stays put.
        /// </summary>
        private void DeviceKeyboardWillShow(object sender, KeyboardEventArgs e) {
            // Resize window
            var popUp = Root.LayerPopUps.GetChildByName(REPLY_POPUP_NAME) as ReplyIssuePopUp;
            if (popUp == null) {
                mc_mainHolder.Y = -275f;
            } else {
                popUp.Y = -170f;
            }
        }
        /// <summary>
        /// Puts back whichever object the show handler moved: the holder returns to 175 from Init,
        /// or the reply popup returns to 0.
        /// </summary>
        private void DeviceKeyboardWillHide(object sender, KeyboardEventArgs e) {
            // Reset window
            var popUp = Root.LayerPopUps.GetChildByName(REPLY_POPUP_NAME) as ReplyIssuePopUp;
            if (popUp == null) {
                mc_mainHolder.Y = 175f;
            } else {
                popUp.Y = 0f;
            }
        }

        // Ticket - History
        private void TicketHistoryItemDataHandler(object sender, ListViewItemEventArgs e) {
            CustomerCareTicketItem comp = e.DisplayItem as CustomerCareTicketItem;
            // Passes Root along with the issue. A row index past the end of the list hands SetData
            // a null issue.
            comp.SetData(ListCustomerCareIssue.ElementAtOrDefault(e.ItemIndex), Root);
        }
        private void TicketHistoryItemTapHandler(object sender, ListViewItemEventArgs e) {
            CustomerCareTicketItem comp = e.DisplayItem as CustomerCareTicketItem;
            // The read status is sent to the component only for unread tickets. The row's dot and
            // the local copy are then marked read, so the red dot clears without a reload.
            if (!ListCustomerCareIssue.ElementAtOrDefault(e.ItemIndex).Read) {
                SetReadStatus(ListCustomerCareIssue.ElementAtOrDefault(e.ItemIndex).TicketMask);
            }
            comp.ShowRedDot = false;
            ListCustomerCareIssue[e.ItemIndex].Read = true;
            CurrentTab = CustomerCareTab.TicketDetails;
            // RefreshTicketDisplay binds the thread before RefreshDisplay reveals the panel, so
            // the details never show stale content.
            RefreshTicketDisplay(ListCustomerCareIssue[e.ItemIndex].TicketID);
            RefreshDisplay();
        }

        // Ticket - Details
        private void TicketDetailsItemDataHandler(object sender, ListViewItemEventArgs e) {
            CustomerCareMessageItem comp = e.DisplayItem as CustomerCareMessageItem;
            // The details list has one more row than there are messages, and that trailing row
            // gets SetData(null, null). Example: three messages give four rows, and row 3 is the
            // extra one.
            if (SelectedTicketVO.MessageList.Count == e.ItemIndex) {
                comp.SetData(null, null);
            } else {
                comp.SetData(SelectedTicketVO.MessageList.ElementAtOrDefault(e.ItemIndex), Root);
            }
        }
        private void SetReadStatus(string ticketMask) {
            // Logs to the console, then forwards the ticket mask to the component.
            Console.WriteLine("CustomerCare SetReadStatus");
            CustomerCareComponent.SetReadStatus(ticketMask);
        }

#endregion
#region Popup event handlers
        // Ticket - Reply
        private void ReplyTicketTouchEndHandler(object sender, TouchEventArgs touchEvent) {
            // Creates a fresh popup on each tap and names it so the keyboard handlers can find it.
            // It is given the currently selected ticket.
            ReplyIssuePopUp popup = new ReplyIssuePopUp();
            popup.Name = REPLY_POPUP_NAME;
            popup.CurrentIssue = SelectedTicketVO;
            Root.LayerPopUps.AddChild(popup);
            popup.Show();
        }

        // Ticket - Close
        private void CloseTicketTouchEndHandler(object sender, TouchEventArgs touchEvent) {
            // Asks for confirmation first. Unlike the submit alerts, these strings are localized
            // here before being passed to Alert.
            Root.GetControl<GenericAlert>().Alert(
                LocalizationManager.FromStringID("settings.customercare_close_body"),
                LocalizationManager.FromStringID("menu.settings_customer_care"),
                LocalizationManager.FromStringID("menu.common_btn_yes"),
                LocalizationManager.FromStringID("menu.common_btn_cancel"),
                CloseTicketConfirmationHandler,
                true);
        }
        private void CloseTicketConfirmationHandler(object sender, PopUpAnswer args) {
            // Only a Confirm answer closes the ticket. The numeric ID is sent as a string.
            if (args.Action == PopUpAnswer.PopUpAction.Confirm) {
                CloseTicket(SelectedTicketVO.TicketID.ToString());
            }
        }

#endregion

#region Public methods

        // Refresh Data
        public async void RefreshData() {
            // RefreshData is async void, so callers continue as soon as this await starts and get
            // no task to observe errors on. After the list arrives it redraws and, if a ticket was
            // open, looks that ticket up again by ID in the new list, so its messages and buttons
            // show the reloaded state.
            await RefreshIssueList();
            RefreshDisplay();
            if (SelectedTicketVO != null) {
                RefreshTicketDisplay(SelectedTicketVO.TicketID);
            }
        }
#endregion

#region Private methods
        // Tab
        private string GetTabLabelId(int itemIndex) {
            // Returns the label ID for a tab row, or "?" for any row outside the three tabs.
            switch ((CustomerCareTabButton)itemIndex) {
                case CustomerCareTabButton.Faq:
                    return "china.settings_cc_faqs";
                case CustomerCareTabButton.TicketSubmit:
                    return "china.settings_cc_submit_ticket";
                case CustomerCareTabButton.TicketHistory:
                    return "china.settings_cc_my_tickets";
                default:
                    return "?";
            }
        }

        // Ticket
        private int GetTicketCategoryCount() {
            // Fixed at nine, the number of cases 0 to 8 in the two category lookups below.
            return 9;
        }

        private string GetTicketCategoryStringID(int index) {
            // Maps a category row to its label string ID. Any index outside 0 to 8 returns the
            // generic category ID.
            switch (index) {
                case 0:
                    return "china.settings_cc_submit_ticket_connection";
                case 1:
                    return "china.settings_cc_submit_ticket_game_crashes";
                case 2:
                    return "china.settings_cc_submit_ticket_iap_issue";
                case 3:
                    return "china.settings_cc_submit_ticket_installation";
                case 4:
                    return "china.settings_cc_submit_ticket_item_currency_loss";
                case 5:
                    return "china.settings_cc_submit_ticket_question";
                case 6:
                    return "china.settings_cc_submit_ticket_report_a_player";
                case 7:
                    return "china.settings_cc_submit_ticket_reward_not_received";
                case 8:
                    return "china.settings_cc_submit_ticket_other";
                default:
                    return "china.settings_cc_submit_ticket_category";
            }
        }

        private string GetTicketCategoryDescriptionStringID(int itemIndex) {
            // Returns text already passed through LocalizationManager.FromStringID rather than a
            // raw ID, and RefreshTicketSubmit assigns it to StringID. Any index outside 0 to 8
            // returns an empty string.
            switch (itemIndex) {
                case 0:
                    return LocalizationManager.FromStringID("customercare.cc_instruction_connection");
                case 1:
                    return LocalizationManager.FromStringID("customercare.cc_instruction_crash");
                case 2:
                    return LocalizationManager.FromStringID("customercare.cc_instruction_iap");
                case 3:
                    return LocalizationManager.FromStringID("customercare.cc_instruction_update");
                case 4:
                    return LocalizationManager.FromStringID("customercare.cc_instruction_item");
                case 5:
                    return LocalizationManager.FromStringID("customercare.cc_instruction_suggestion");
                case 6:
                    return LocalizationManager.FromStringID("customercare.cc_instruction_report");
                case 7:
                    return LocalizationManager.FromStringID("customercare.cc_instruction_reward");
                case 8:
                    return LocalizationManager.FromStringID("customercare.cc_instruction_other");
                default:
                    return "";
            }
        }

        // FAQ
        private void LoadFAQ(int type) {
            // Clears and refills FAQList for one group. The integer matches the FAQCategory values
            // from 0 (Event) to 5 (MeAndOther). Each group reads numbered question and answer keys
            // starting at 0, so a two-entry group uses keys ending in 0 and 1. The last
            // constructor argument is fixed per group.
            FAQList.Clear();
            switch (type) {
                case 3: // General
                    for (int i = 0; i < 2; i++) {
                        string question = LocalizationManager.FromStringID("customercare.GeneralQuestion" + i);
                        string answer = LocalizationManager.FromStringID("customercare.GeneralAnswer" + i);
                        FAQList.Add(new CustomerCareFAQVO("", question, answer, 1));
                    }
                    break;
                case 1: // Profile
                    for (int i = 0; i < 2; i++) {
                        string question = LocalizationManager.FromStringID("customercare.ProfileQuestion" + i);
                        string answer = LocalizationManager.FromStringID("customercare.ProfileAnswer"+i);
                        FAQList.Add(new CustomerCareFAQVO("", question, answer, 3));
                    }
                    break;
                case 2: // Settings
                    for (int i = 0; i < 2; ++i) {
                        string content = LocalizationManager.FromStringID("customercare.SettingQuestion" + i);
                        string answer = LocalizationManager.FromStringID("customercare.SettingAnswer" + i);
                        // In the Settings group, entry 0 is added only when
                        // PlayerProfileWorldExt.IsChina returns true. Otherwise the group has one
                        // entry, built from key 1.
                        if(i > 0 || PlayerProfileWorldExt.IsChina(Stage.Component.World)) {
                            FAQList.Add(new CustomerCareFAQVO("", content, answer, 4));
                        }
                    }
                    break;
                case 0: // Events
                    // The Events group has a single entry, built from key 0.
                    for (int i = 0; i < 1; i++) {
                        string question = LocalizationManager.FromStringID("customercare.EventQuestion" + i);
                        string answer = LocalizationManager.FromStringID("customercare.EventAnswer"+i);
                        FAQList.Add(new CustomerCareFAQVO("", question, answer, 0));
                    }
                    break;
                case 4: // Connect Feedback
                    for (int i = 0; i < 2; i++) {
                        string question = LocalizationManager.FromStringID("customercare.ConnectFeedbackQuestion" + i);
                        string answer = LocalizationManager.FromStringID("customercare.ConnectFeedbackAnswer"+i);
                        FAQList.Add(new CustomerCareFAQVO("", question, answer, 2));
                    }
                    break;
                case 5: // Me And Other
                    for (int i = 0; i < 2; i++) {
                        string question = LocalizationManager.FromStringID("customercare.MeAndOtherPlayerQuestion" + i);
                        string answer = LocalizationManager.FromStringID("customercare.MeAndOtherPlayerAnswer"+i);
                        FAQList.Add(new CustomerCareFAQVO("", question, answer, 5));
                    }
                    break;
                default:
                    // An unknown group replaces FAQList with a new empty list rather than keeping
                    // the cleared one.
                    FAQList = new List<CustomerCareFAQVO>();
                    break;
            }
        }

        // Refresh Normal Display
        private void RefreshDisplay() {
            // The back button shows only on the three nested panels. Each panel's visibility is an
            // equality test on CurrentTab, so exactly one panel is visible for any defined tab
            // value.
            btn_back.Visible = (CurrentTab == CustomerCareTab.FaqContent ||
                                CurrentTab == CustomerCareTab.TicketSubmit ||
                                CurrentTab == CustomerCareTab.TicketDetails);
            mc_faqCategories.Visible = (CurrentTab == CustomerCareTab.FaqCategory);
            mc_faqContent.Visible = (CurrentTab == CustomerCareTab.FaqContent);
            mc_ticketCategories.Visible = (CurrentTab == CustomerCareTab.TicketCategory);
            mc_ticketSubmit.Visible = (CurrentTab == CustomerCareTab.TicketSubmit);
            mc_ticketHistory.Visible = (CurrentTab == CustomerCareTab.TicketHistory);
            mc_ticketDetails.Visible = (CurrentTab == CustomerCareTab.TicketDetails);

            // Handle UnreadNotifications
            CommonTabButton notifTab = list_tabs.GetItemByDataIndex((int)CustomerCareTabButton.TicketHistory) as CommonTabButton;
            notifTab.ShowRedDot = CustomerCareComponent.HasUnreadMessages;
        }

        /// <summary>
        /// Wraps the fetch in a throbber transaction named RefreshTicketList, using the same name
        /// for begin and end. After the awaited task completes, the list is read through
        /// SettingBridge rather than taken from the task. The history row count and the empty-list
        /// text are then set from it.
        /// </summary>
        private async Task RefreshIssueList() {
            Root.GetControl<Throbber>().TransactionBegin("RefreshTicketList");
            await CustomerCareComponent.GetCCMessagesTask(Stage.World.CancellationToken);
            Root.GetControl<Throbber>().TransactionEnd("RefreshTicketList");
            ListCustomerCareIssue = Root.GetBridge<SettingBridge>().GetCustomerCareList();
            list_ticketHistory.ItemCount = ListCustomerCareIssue.Count;
            tf_ticketHistoryEmpty.Visible = (list_ticketHistory.ItemCount == 0);
        }

        // Ticket Details
        private void RefreshTicketDisplay(int ticketID) {
            // Finds the ticket by ID in the current list and gives the details list one row more
            // than its messages. Reply and close take touches only while the status is Open, so
            // closed tickets are read-only.
            SelectedTicketVO = ListCustomerCareIssue.FirstOrDefault(x => x.TicketID == ticketID);
            mc_ticketDetailIcon.Img = SelectedTicketVO.GetIcon();
            mc_ticketDetailIcon.Center();
            tf_ticketDetailTitle.Text = SelectedTicketVO.Title;
            list_ticketDetails.ItemCount = SelectedTicketVO.MessageList.Count+1;
            btn_closeTicket.MouseEnabled = btn_replyTicket.MouseEnabled = (SelectedTicketVO.Status == CustomerCareTicketStatus.Open);
        }

        // Ticket Submit Title/Description
        private void RefreshTicketSubmit(int categoryIndex) {
            // Title and subtitle both show the category label; the side text shows that category's
            // instructions.
            tf_ticketTitle.StringID = tf_ticketSubtitle.StringID = GetTicketCategoryStringID(categoryIndex);
            tf_ticketSubmitDescription.StringID = GetTicketCategoryDescriptionStringID(categoryIndex);

            // Each input is cleared by writing a space to PlainText and then an empty Text, the
            // same pair the submit checks use. Both placeholders are then shown.
            tf_ticketTitleInput.PlainText = " ";
            tf_ticketTitleInput.Text = "";
            tf_ticketDescriptionInput.PlainText = " ";
            tf_ticketDescriptionInput.Text = "";
            tf_ticketTitleFiller.Visible = true;
            tf_ticketDescriptionFiller.Visible = true;
        }

        // Waiting Popup
        private void CreateTicket(string category, string title, string description) {
            // Begins the CreateTicket throbber transaction. CreateTicketCallback ends it under the
            // same name whatever the outcome.
            Root.GetControl<Throbber>().TransactionBegin("CreateTicket");
            CustomerCareComponent.CreateTicket(category, title, description, CreateTicketCallback);
        }
        private void CreateTicketCallback(CustomerCareResponse response) {
            Root.GetControl<Throbber>().TransactionEnd("CreateTicket");
            // A timeout passes response.TimeoutHandled to the root's timeout alert, and an error
            // shows a generic failure alert. Any other status counts as success.
            if (response.Status == UserInterfaceRequestResponse.RequestStatus.Timeout) {
                Root.TimeoutAlert(false, null, null, response.TimeoutHandled);
            } else if (response.Status == UserInterfaceRequestResponse.RequestStatus.Error) {
                Root.GetControl<GenericAlert>().Alert(
                        "menu.summon_fusion_popup_fail_exception_body",
                        "menu.error_transaction_failed_not_iap_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel");
            } else {
                RefreshData();
                // On success the data reloads and the history tab is selected, so the user ends up
                // on the ticket list.
                list_tabs.SelectedIndex = (int)CustomerCareTabButton.TicketHistory;
            }
        }
        private void CloseTicket(string ticketID) {
            // Begins the CloseTicket transaction, which CloseTicketCallback ends under the same
            // name.
            Root.GetControl<Throbber>().TransactionBegin("CloseTicket");
            CustomerCareComponent.CloseTicket(ticketID, CloseTicketCallback);
        }
        private void CloseTicketCallback(CustomerCareResponse response) {
            Root.GetControl<Throbber>().TransactionEnd("CloseTicket");
            if (response.Status == UserInterfaceRequestResponse.RequestStatus.Timeout) {
                Root.TimeoutAlert(false, null, null, response.TimeoutHandled);
            } else if (response.Status == UserInterfaceRequestResponse.RequestStatus.Error) {
                // Close errors show the root's unknown-error alert instead of the generic alert
                // used for create errors.
                Root.UnknownAlert();
            } else {
                // On success the data reloads, the rating popup is pushed with SelectedTicketVO,
                // and IsDataUpToDate is cleared so OnFocusIn reloads again when this menu regains
                // focus. RefreshData is not awaited, so the push does not wait for the reload.
                RefreshData();
                RateCCServicePopUpParam param = new RateCCServicePopUpParam(SelectedTicketVO);
                MenuStack.Push(typeof(RateCCServicePopUp), param);
                IsDataUpToDate = false;
            }
        }

        /// <summary>
        /// Called from OnPop; it forwards to the component's agent status update.
        /// </summary>
        private void SetReadStatusForCCAgent() {
            CustomerCareComponent.SetStatusForCCAgent();
        }

#endregion
    }
}
