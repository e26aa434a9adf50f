/*
 * Lists saved chat entries as strings and serializes the whole object to JSON through Json.NET.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Game
{
    public class SavedChatsInfo
    {
        public List<string> SavedChatsList { get; set; } = new List<string>();
        public SavedChatsInfo() { }
        public string toJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
