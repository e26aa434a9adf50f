/*
 * Gathers social entries from several source types into one list keyed by FedId, wrapping each in
 * a SocialDataObject before a shared private add step. That step drops entries without an id,
 * merges repeats into the existing entry, and records non-suggested-friend ids in
 * CredentialsToUpdate. Filter then strips incomplete entries.
 */
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class SocialDataList : List<SocialDataObject>
    {
        /// <summary>
        /// Being a set, an id added more than once is stored once.
        /// </summary>
        public HashSet<string> CredentialsToUpdate = new HashSet<string>();
        
        private void @add(SocialDataObject item)
        {
            if (item.FedId==null)
            {
                return;
            }

            // A second item with the same FedId updates the stored object in place instead of
            // adding a duplicate.
            SocialDataObject oldItem = Find(x => x.FedId == item.FedId);
           
            if (oldItem==null)
            {
                base.Add(item);
            }
            else
            {
                oldItem.UpdateData(item);
            }
            // The type tested is the incoming item's, not that of the stored entry it merged into.
            SocialConnectionType type = item.Type;
            
            if (type != SocialConnectionType.SuggestedFriend)
            {
                CredentialsToUpdate.Add(item.FedId);
            }
        }

        public void Add(SocialConnection item)
        {
            @add(new SocialDataObject(item));
        }

        public void Add(SocialRequestObject item, SocialConnectionType type)
        {
            @add(new SocialDataObject(item, type));
        }
        
        public void Add(ExtraSocialData item, SocialConnectionSubtype subtype = SocialConnectionSubtype.None)
        {
            @add(new SocialDataObject(item, subtype));
        }

        public void Add(List<SocialConnection> friendList)
        {
            foreach (var i in friendList)
            {
                Add(i);
            }
        }

        public void Add(List<SocialRequestObject> requestList, SocialConnectionType type)
        {
            foreach (var i in requestList)
            {
                Add(i, type);
            }
        }
        
        /// <summary>
        /// Unlike the other list overloads, a null list or null entries are skipped here.
        /// </summary>
        public void Add(List<ExtraSocialData> suggestedFriendList, SocialConnectionSubtype subtype = SocialConnectionSubtype.None)
        {
            if (suggestedFriendList!=null)
            {
                foreach (var i in suggestedFriendList)
                {
                    if (i != null)
                    {
                        Add(i, subtype);
                    }
                }    
            }
        }

        /// <summary>
        /// Keeps only entries with FedId, Name and Avatar set and a nonzero Level.
        /// </summary>
        public void Filter()
        {
            RemoveAll(x => x.FedId == null || x.Name == null || x.Level == 0 ||
                           x.Avatar==null);
        }
    }
}
