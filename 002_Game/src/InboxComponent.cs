/*
 * Handles batches of platform inbox messages for one player. InboxMessage_MessageReceived uses the
 * sending transport's session FedId to find that player's profile, then dispatches each message by
 * its Type or gift type. Some kinds only raise one of the four public events, and some start
 * social or clan work without awaiting it. The rest change the profile by adding inbox entries,
 * revenge opponents, refunds, recruits or clan gift rewards. Body texts in the
 * "Title--SubTitle--Message" form are split by FormatMessageTexts. Branches that change saved data
 * set a shared saveOnline flag, so the profile is saved at most once per batch, and
 * synchronization is requested at the end of every batch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.Managed;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.OnlinePlatform.Messaging;
using static Ixtarex.OnlinePlatform.SocialApi;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
    [KeepInHeadlessMode(true)]
    [Component("Meta/Inbox", false)]
    public partial class InboxComponent : Component
    {
        /// <summary>
        /// Raised with this component as sender once all gifts of a body message are handled, if
        /// any of them marked the message as a reset or customer-care kind; From carries that gift
        /// type and FedId the profile's id.
        /// </summary>
        public event EventHandler<HermesMessageReceivedEventArgs> HermesMessageReceived;
        /// <summary>
        /// Raised for groupPlayInvitation messages created less than two hours before the profile's
        /// server time, passing the message's AdditionalData unchanged.
        /// </summary>
        public event EventHandler<JObject> GroupPlayInvitationReceived;
        /// <summary>
        /// Raised for groupPlayInvitationAnswer messages under the same two-hour rule as
        /// invitations, with this component as sender.
        /// </summary>
        public event EventHandler<JObject> GroupPlayInvitationAnswerReceived;
        /// <summary>
        /// Raised for multipleConnectionDetected messages; unlike the other events, the sender is
        /// the transport that delivered the batch, not this component.
        /// </summary>
        public event EventHandler<JObject> MultipleConnectionDetected;
        
        /// <summary>
        /// Forwards the claim to the profile found for this World; the callback is passed on as
        /// given and may be null.
        /// </summary>
        public void ClaimRewardsForMessage(string messageId, Action<UserInterfaceRequestResponse> callback = null)
        {
            PlayerProfileSceneExtension.GetProfile(World).ClaimInboxMessage(messageId, callback);
        }

        #region //message formatter
        /// <summary>
        /// All three ref values change only when msg splits on "--" into exactly three parts. A
        /// part wrapped in braces has every leading '{' and trailing '}' removed; the first and last
        /// parts need only start or end with a brace. For example,
        /// "{A--B--C}" gives "A", "B" and "C".
        /// </summary>
        public static void FormatMessageTexts(ref string title, ref string subtitle, ref string msg)
        {
            // An empty msg leaves all three values untouched, and so does any split that is not
            // exactly three parts; for example "A--B" gives two parts and changes nothing.
            if (msg != ""){
                string[] parts = msg.Split(new string[]{"--"}, StringSplitOptions.None);
                if (parts.Length == 3){
                    title = parts[0];
                    if (title.StartsWith("{") || title.EndsWith("}")){
                        title = title.TrimStart('{').TrimEnd('}');
                    }
                    
                    subtitle = parts[1];
                    // The middle part needs a brace at both ends: "{B}" becomes "B", but "{B" is
                    // kept as it is.
                    if (subtitle.StartsWith("{") && subtitle.EndsWith("}")){
                        subtitle = subtitle.TrimStart('{').TrimEnd('}');
                    }

                    msg = parts[2];
                    if (msg.StartsWith("{") || msg.EndsWith("}")){
                        msg = msg.TrimStart('{').TrimEnd('}');
                    }
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Refreshes the player's clan invitations first and then social data, with both components
        /// looked up by fedId; each step is skipped when its lookup returns null. Every await here
        /// uses World.CancellationToken, not the ct parameter.
        /// </summary>
        [Remote(Authority = RemoteAttribute.Permission.Client, Others = RemoteAttribute.Permission.Both)]
        private async Task SocialRefresh(CancellationToken ct, string fedId)
        {
            GameSocialComponent socialCmp = await World.Social.GetUserComponentAsync<GameSocialComponent>(fedId, World.CancellationToken);
            GameClanComponent clanCmp = await World.Clan.GetUserComponentAsync<GameClanComponent>(fedId, World.CancellationToken);

            if (clanCmp != null)
                await clanCmp.GetPendingInvitationsAsync(World.CancellationToken);

            if (socialCmp != null)
                await socialCmp.Refresh();
        }
        
        /// <summary>
        /// Answers a friend request from a new recruit by accepting it while the player is under
        /// the friend limit, or deleting it otherwise. Any exception is caught here and goes no
        /// further, and callers start this without awaiting it.
        /// </summary>
        private async Task AcceptRecruitFriendRequest(CancellationToken ct, string fedId, string requestId)
        {
            try
            {
                GameSocialComponent socialCmp = await World.Social.GetUserComponentAsync<GameSocialComponent>(fedId, World.CancellationToken);
                if (socialCmp != null)
                {
                    if (!socialCmp.HasMaxFriends)
                        await socialCmp.MakeChoiceOnPendingRequestRequest(ct, RequestOperation.AcceptId, requestId, false);
                    else
                        await socialCmp.MakeChoiceOnPendingRequestRequest(ct, RequestOperation.DeleteId, requestId, false);
                }
            }
            catch (Exception e)
            {
                
            }
        }

        /// <summary>
        /// Called with the transport that received the batch as sender. Messages are handled in
        /// list order, and each one takes only the first branch whose test it matches.
        /// </summary>
        public void InboxMessage_MessageReceived(object sender, IEnumerable<MessageData> messagesList)
        {
            // The transport's session FedId selects the one profile that every message in this
            // batch updates.
            MessagingTransport transport = sender as MessagingTransport;
            //The InboxComponent is attached to the GameUser
            PlayerProfileComponent profileCmp = World.GetProfileComponent(transport.Session.FedId);

            // Set by branches that change saved profile data and read only once after the loop, so
            // one batch causes at most one save.
            bool saveOnline = false;

            foreach (var message in messagesList)
            {
                if (message.Type == "multipleConnectionDetected")
                {
                    MultipleConnectionDetected?.Invoke(sender, message.AdditionalData);
                }
                else if (message.Type == "NewRevenge")
                {
                    // A new revenge entry needs a save; the entry itself is built from
                    // AdditionalData as received.
                    saveOnline = true;
                    profileCmp.AddRevengeOpponentEntry(message.AdditionalData);
                }
                else if (message.Type == "RefreshFriends")
                {
                    // Started without awaiting, so the remaining messages in the batch are handled
                    // straight away.
                    SocialRefresh(World.CancellationToken, (string)transport.Session.FedId).FireAndForgetTask(); // called as a remote call
                }
                else if (message.Type == InboxMessage.MessageType.GWDefenseReward.ToString())
                {
                    // The bank increase uses the message's "value" field, with 0 passed as the
                    // fallback, and is not awaited.
                    profileCmp.GW_IncWarTokenBankRequest(message.AdditionalData.SafeGetInt("value", 0)).FireAndForgetTask();
                }
                else if (message.Type == InboxMessage.MessageType.PrivateInvitationRequest.ToString())
                {
                    // The invitation is forwarded with the "friend_fedid" field, with "" passed as
                    // its fallback.
                    World.GetGlobalComponent<GameClientPrivateChatComponent>().PrivateChatInvitationReceived(World.CancellationToken, message.AdditionalData.SafeGetString("friend_fedid", ""));
                }
                else if (message.Type == "RecruitementProgress")
                {
                    // The key is read exactly as spelled, "achievmentId". Only MissionRecruitment
                    // can grant recruiter rewards, but RecruitAchievement below runs for any
                    // non-empty name.
                    var achievementName = message.AdditionalData["achievmentId"]?.ToString();
                    if (!string.IsNullOrEmpty(achievementName))
                    {
                        if (achievementName == "MissionRecruitment")
                        {
                            var recruitFedId = message.AdditionalData["recruitFedId"]?.ToString();
                            // A recruit already in Recruits is skipped, so a repeated progress
                            // message for the same recruit grants nothing a second time.
                            if(!profileCmp.Recruits.Contains(recruitFedId))
                            {
                                profileCmp.RecruitPlayer();
                                // This test runs after RecruitPlayer. The recruit is stored and
                                // rewarded only while RecruitedAmount is at or under
                                // GetMaxRecruits: with a maximum of 5, an amount of 5 passes and 6
                                // fails.
                                if(profileCmp.RecruitedAmount <= profileCmp.GetMaxRecruits())
                                {
                                    profileCmp.Recruits.Add(recruitFedId);
                                    InboxMessage.LocInfo recruiterTitle = new InboxMessage.LocInfo("china.recruitment_inbox_recruiter_reward_title");
                                    InboxMessage.LocInfo recruiterSubtitle = new InboxMessage.LocInfo("china.recruitment_inbox_recruiter_reward_subtitle");
                                    InboxMessage.LocInfo recruiterBody = new InboxMessage.LocInfo("china.recruitment_inbox_recruiter_reward_message", message.AdditionalData["recruitName"]?.ToString());
                                    InboxMessage invitationSent = new InboxMessage(InboxMessage.Category.Message, recruiterTitle, recruiterSubtitle, recruiterBody, InboxMessage.Sender.Recruit.ToString());
                                    var achievementComponent = World.GetGlobalComponent<AchievementComponent>();
                                    if(achievementComponent != null)
                                    {
                                        // Each recruiter reward from the global achievement
                                        // settings is processed against the new message with
                                        // RECRUIT as its income source; without an
                                        // AchievementComponent, the message is still added, just
                                        // with no rewards processed.
                                        foreach(var reward in achievementComponent.RecruiterRewards)
                                        {
                                            profileCmp.ProcessReward(invitationSent, new KeyValuePair<string, int>(reward.Id, reward.Amount), Game.Tracking.IncomeSource.RECRUIT, reward);
                                        }
                                    }
                                
                                    profileCmp.AddMessage(invitationSent);

                                    // The recruit's name is also used as the id of the friend
                                    // request to answer.
                                    string requestId = message.AdditionalData["recruitName"]?.ToString();
                                    if (!string.IsNullOrEmpty(requestId))
                                    {
                                        AcceptRecruitFriendRequest(World.CancellationToken, (string)profileCmp.FedId, requestId).FireAndForgetTask();
                                    }
                                }
                            }
                        }
                        profileCmp.RecruitAchievement(achievementName, message.AdditionalData);
                    }
                }
                else if (message.Type == "groupPlayInvitation")
                {
                    // Worked example: with a server time of 14:00 the cutoff is 12:00, so an
                    // invitation created at 12:30 is raised and one created at 11:45 is dropped.
                    if (profileCmp.GetServerTime().AddHours(-2) < message.CreationDate) // ignore expired invitation
                    {
                        GroupPlayInvitationReceived?.Invoke(this, message.AdditionalData);
                    }
                }
                else if (message.Type == "groupPlayInvitationAnswer")
                {
                    if (profileCmp.GetServerTime().AddHours(-2) < message.CreationDate) // ignore expired invitation
                    {
                        GroupPlayInvitationAnswerReceived?.Invoke(this, message.AdditionalData);
                    }
                }
                else if (message.Type == "refundIAP")
                {
                    // A save is requested even when the message carries no body.
                    saveOnline = true;
                    string json = message.AdditionalData.SafeGetString("body", null);
                    if (json != null)
                    {
                        var jBody = JObject.Parse(json);
                        var transaction = jBody["transaction"]?.ToString();
                        // A body is queued in RefundMessages only when its transaction id is not
                        // already in RefundTransactions.
                        if (!profileCmp.RefundTransactions.Contains(transaction))
                        {
                            profileCmp.RefundMessages.Add(json);
                        }
                    }    
                    // RefundTransactions is emptied after every refundIAP message, with or without
                    // a body, so the test above sees only the entries present when this message
                    // arrived.
                    profileCmp.RefundTransactions.Clear();    
                }
                else if (message is GiftData && (message as GiftData).GiftType == "clan_gift")
                {
                    string json = message.AdditionalData.SafeGetString("body", null);
                    if (json != null)
                    {
                        var jBody = JObject.Parse(json);
                        var jGifts = jBody["gifts"] as JArray;
                        if (jGifts != null && jGifts.Count > 0)
                        {
                            LevelRewardData reward = null;
                            // Only the first gift entry is read; any further entries in the array
                            // are ignored.
                            var jGift = jGifts.First();
                            var rewardType = jGift["name"]?.ToString();
                            var rewardAmount = jGift["value"]?.ToString();
                            
                            // The amount must parse as an invariant-culture integer. Otherwise
                            // reward stays null, and the clan gift is still recorded with the
                            // message's creation date.
                            if (rewardType != null && rewardAmount != null && int.TryParse(rewardAmount, NumberStyles.Integer, CultureInfo.InvariantCulture, out int amount))
                            {
                                reward = profileCmp.GetReward(new KeyValuePair<string, int>(rewardType, amount), Game.Tracking.IncomeSource.TRACKING_TODO);
                            }
                            
                            profileCmp.AddClanGiftReward(reward, message.CreationDate);
                            
                            // A save is requested only when the gifts array is present and not
                            // empty.
                            saveOnline = true;
                        }
                    }
                }
                else
                {
                    // Filled in by the branches below; it is stored only if it ends up with
                    // rewards or is flagged as an energy gift.
                    InboxMessage invitationSent = null;
                    
                    bool isEnergyGift = false;
                    bool isResetPgr = false;
                    string giftType = "";

                    // alter_DC gifts are read without a body. A "switch" action with a data center
                    // name becomes a customer-care restart message whose single reward key is
                    // "SetDatacenter_" plus that name, so "eu" gives "SetDatacenter_eu".
                    if (message.AdditionalData.SafeGetString("gift_type", null) == "alter_DC")
                    {
                        string dataCenterName = message.AdditionalData.SafeGetString("dataCenterName", null);
                        string actionName = message.AdditionalData.SafeGetString("action", null);

                        if (dataCenterName != null && actionName == "switch")
                        {
                            invitationSent = new InboxMessage(InboxMessage.Category.Message, null, null, null, InboxMessage.Sender.CustomerCare.ToString());
                            invitationSent.Rewards.Add(profileCmp.GetReward(new KeyValuePair<string, int>($"SetDatacenter_{dataCenterName}", 1), Game.Tracking.IncomeSource.TRACKING_TODO));
                            invitationSent.MessageCategory = InboxMessage.Category.SystemRestart;
                            invitationSent.TitleLocInfo = new InboxMessage.LocInfo("menu.settings_customer_care");
                            var giftTypeMessage = (message as GiftData).GiftType;
                            isResetPgr = true;
                            giftType = giftTypeMessage;
                        }
                    }
                    else
                    {
                        string json = message.AdditionalData.SafeGetString("body", null);
                        if (json != null)
                        {
                            var jBody = JObject.Parse(json);
                            // Format = "{Title--SubTitle--Message}";
                            string tempTitle = (jBody["body"] != null && jBody["body"]["title"] != null ? jBody["body"]["title"].ToString() : "menu.inbox_message_cc_gift_title");
                            string tempSubtitle = (jBody["body"] != null && jBody["body"]["subtitle"] != null ? jBody["body"]["subtitle"].ToString() : "menu.inbox_message_cc_gift_subtitle");
                            string tempText = (jBody["body"] != null && jBody["body"]["message"] != null ? jBody["body"]["message"].ToString() : jBody != null ? jBody.SafeGetString("message", "") : null);
                            
                            // When the text has the "{Title--SubTitle--Message}" form, its three
                            // parts replace the title and subtitle read above.
                            FormatMessageTexts(ref tempTitle, ref tempSubtitle, ref tempText);
                            invitationSent = new InboxMessage(InboxMessage.Category.Message, new InboxMessage.LocInfo(tempTitle), new InboxMessage.LocInfo(tempSubtitle), new InboxMessage.LocInfo(tempText), InboxMessage.Sender.CustomerCare.ToString());
                            // With a gifts array, each entry is classified below. Without one, the
                            // message becomes an energy notice and its text is sent as a clan chat
                            // warning.
                            var jGifts = jBody["gifts"] as JArray;
                            if (jGifts != null)
                            {
                                foreach(var jGift in jGifts)
                                {
                                    var rewardType = jGift["name"]?.ToString();
                                    var rewardAmount = jGift["value"]?.ToString();

                                    // Entries with no name, no value or a value that is not an
                                    // integer are skipped without notice.
                                    if (rewardType != null && rewardAmount != null && int.TryParse(rewardAmount, NumberStyles.Integer, CultureInfo.InvariantCulture, out int amount))
                                    {
                                        // Order matters: "Reset_" is tested first and gives a
                                        // SystemNotification. Names such as "ResetProfile" lack
                                        // the underscore, so they reach the next test, which gives
                                        // SystemRestart.
                                        if (rewardType.Contains("Reset_"))
                                        {
                                            invitationSent.Rewards.Add(profileCmp.GetReward(new KeyValuePair<string, int>(rewardType, amount), Game.Tracking.IncomeSource.TRACKING_TODO));
                                            invitationSent.MessageCategory = InboxMessage.Category.SystemNotification;
                                            invitationSent.TitleLocInfo = new InboxMessage.LocInfo("menu.settings_customer_care");
                                            var giftTypeMessage = (message as GiftData).GiftType;
                                            isResetPgr = true;
                                            giftType = giftTypeMessage;
                                        }
                                        else if (rewardType.Contains("SetDatacenter") ||
                                                  rewardType.Contains("ResetProfile") ||
                                                  rewardType.Contains("ResetAge") ||
                                                  rewardType.Contains("WithdrawParentalConsent"))
                                        {
                                            invitationSent.Rewards.Add(profileCmp.GetReward(new KeyValuePair<string, int>(rewardType, amount), Game.Tracking.IncomeSource.TRACKING_TODO));
                                            invitationSent.MessageCategory = InboxMessage.Category.SystemRestart;
                                            invitationSent.TitleLocInfo = new InboxMessage.LocInfo("menu.settings_customer_care");
                                            var giftTypeMessage = (message as GiftData).GiftType;
                                            isResetPgr = true;
                                            giftType = giftTypeMessage;
                                        }
                                        else if (rewardType == "Message")//Send Energy
                                        {
                                            // An entry named "Message" adds no reward; it only
                                            // retitles the message and flags it as an energy gift
                                            // so the message is still stored.
                                            invitationSent.TitleLocInfo = new InboxMessage.LocInfo("menu.inbox_level_up_energy_from");
                                            isEnergyGift = true;
                                        }
                                        else
                                        {
                                            // For ordinary rewards, the gift types hacker_redeem
                                            // and customer_care flag the message for
                                            // HermesMessageReceived, and so does any gift type
                                            // containing "reset" in any letter case, such as
                                            // "ProfileReset".
                                            var giftTypeMessage = (message as GiftData).GiftType;
                                            switch (giftTypeMessage)
                                            {
                                                case "hacker_redeem":
                                                case "customer_care":
                                                    isResetPgr = true;
                                                    giftType = giftTypeMessage;
                                                    break;
                                                default:
                                                    if (giftTypeMessage != null && giftTypeMessage.ToString().ToLower().Contains("reset"))
                                                    {
                                                        isResetPgr = true;
                                                        giftType = giftTypeMessage;
                                                    }
                                                    break;
                                            }

                                            // The registration-reward text id gets its own
                                            // localized body and is tracked as CRM_REWARD; every
                                            // other ordinary reward is tracked as CC_GIFT.
                                            if (tempText == "China_Registration_Rewards_Message_ID")
                                            {
                                                invitationSent.MessageLocInfo = new InboxMessage.LocInfo("menu.compliancy_reg_rewards_inbox_msg");
                                                profileCmp.ProcessReward(invitationSent, new KeyValuePair<string, int>(rewardType, amount), Game.Tracking.IncomeSource.CRM_REWARD);
                                            }
                                            else
                                                profileCmp.ProcessReward(invitationSent, new KeyValuePair<string, int>(rewardType, amount), Game.Tracking.IncomeSource.CC_GIFT); 
                                            // In this branch, only ordinary rewards request a
                                            // save; reset, data-center and energy entries do not.
                                            saveOnline = true;
                                        }
                                    }
                                }

                                // Raised at most once per message, after every entry is handled,
                                // with the gift type of the last entry that set the flag.
                                if (isResetPgr)
                                {
                                    HermesMessageReceived?.Invoke(this, new HermesMessageReceivedEventArgs()
                                    {
                                        From = giftType,
                                        FedId = (string)profileCmp.FedId
                                    });
                                }
                            }
                            else
                            {
                                invitationSent.TitleLocInfo = new InboxMessage.LocInfo("menu.inbox_level_up_energy_from");
                                isEnergyGift = true;

                                // The warning is sent only when a clan chat component is found.
                                var clanChatCmp = World.Social.GetUserComponent<GameClanChatComponent>();
                                clanChatCmp?.SendWarning(tempText);
                            }
                        }
                    }
                    
                    if ((invitationSent != null && invitationSent.Rewards.Count > 0) || isEnergyGift)
                    {
                        // Any non-empty "hidden" value gives the rewards to the profile at once
                        // without storing the message. continue then moves to the next message,
                        // and the save and synchronization after the loop still run.
                        if (!string.IsNullOrEmpty(message.AdditionalData["hidden"]?.ToString()))
                        {
                            foreach (var reward in invitationSent.Rewards)
                            {
                                reward.Give(profileCmp);
                            }

                            continue;
                        }

                        profileCmp.AddMessage(invitationSent);
                    }
                }
            }

            if (saveOnline)
                profileCmp._SaveOnline();

            bool isServer = World.Synchronization.IsServer;
            // linked to Inbox and has changed --> the inbox data is replicated
            World.Synchronization.RequestSynchronization();
        }
    }
}
