/*
 * Delivers a message from a sender's blackboard queue to its recipients' blackboard queues once
 * its send time has come. trySendMessage compares the scene's total time with toSendAt and, when
 * the message is due, calls doSendMessage. doSendMessage looks up each recipient's
 * ReceivedMessages list and appends the message to it. On the first successful delivery it stamps
 * the send time and removes the message from the sender's ToSendMessages list. Both queues are
 * found through BlackBoardComponent under the two static keys, and a recipient without such a list
 * is skipped.
 */
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Type held in the blackboard queues; findMessagesList only accepts a list of this element
    /// type.
    /// </summary>
    interface IMessageable
    {
        void openMessage();
    }
    class AIMessage : IMessageable
    {

        public static readonly string ReceivedMessagesQueueKey = "ReceivedMessages";
        public static readonly string ToSendMessagesQueueKey = "ToSendMessages";

        protected GameObject sender;
        protected List<GameObject> recipients;
        private Time toSendAt;
        private Time sentAt;

        public AIMessage() { }

        public AIMessage(GameObject sender, List<GameObject> recipients, Time toSendAt)
        {
            this.sender = sender;
            this.recipients = recipients;
            this.toSendAt = toSendAt;
            sentAt = Time.Zero;
        }

        public GameObject Sender
        {
            get { return sender; }
            protected set { }
        }
        public List<GameObject> Recipients
        {
            get { return recipients; }
            protected set { }
        }

        /// <summary>
        /// Returns null unless the object has a BlackBoardComponent with an entry under listType
        /// whose obj is a List&lt;IMessageable&gt;.
        /// </summary>
        private List<IMessageable> findMessagesList(GameObject go, string listType)
        {
            List<IMessageable> returnList = null;
            BlackBoardComponent bbComponent = go.GetComponent<BlackBoardComponent>();
            BlackBoardComponent.Knowledge queueKnowledge;
            if (bbComponent != null && bbComponent.TryGetValue(listType, out queueKnowledge) && (queueKnowledge.obj as List<IMessageable>) != null)
            {
                returnList = queueKnowledge.obj as List<IMessageable>;
            }
            return returnList;
        }

        protected void doSendMessage(World scene)
        {

            bool messageSent = false;
            // A recipient listed twice gets the message appended twice.
            foreach (GameObject recipient in recipients)
            {
                List<IMessageable> recipientReceivedMessage = findMessagesList(recipient, ReceivedMessagesQueueKey);
                if (recipientReceivedMessage != null)
                {
                    recipientReceivedMessage.Add(this);
                    // Stamping and removal from the sender's queue happen once, on the first
                    // recipient that has a queue; if none has one, the message stays queued at the
                    // sender.
                    if (!messageSent)
                    {
                        messageSent = true;
                        sentAt = scene.TotalTime;
                        List<IMessageable> senderToSendMessage = findMessagesList(sender, ToSendMessagesQueueKey);
                        if (senderToSendMessage != null)
                        {
                            senderToSendMessage.Remove(this);
                        }
                    }
                }
            }
        }
        public void trySendMessage(World scene)
        {
            // Equal times count as due.
            if (scene.TotalTime >= toSendAt)
            {
                this.doSendMessage(scene);
                sentAt = scene.TotalTime;
            }
        }
        /// <summary>
        /// Explicit interface implementation with an empty body, so it is reachable only through an
        /// IMessageable reference.
        /// </summary>
        void IMessageable.openMessage()
        {
        }
    }
}
