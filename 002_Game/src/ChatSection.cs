/*
 * Keeps saved chats as a raw JSON profile string under the game's profile selector. The
 * constructor seeds an empty object, SetProfileString replaces it, and GetChatsInfo deserializes
 * it into SavedChatsInfo.
 */
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;

namespace Game
{
    public class ChatSection : ProfileSection
    {
        public const string ProfileKey = "chatProfile";
        public ChatSection(Profile profile) : base(profile, GameApplication.Instance.GameProfileSelector + "." + ProfileKey)
        {
            ProfileString = "{}";
            return;
        }

        public void SetProfileString(string profileString)
        {
            ProfileString = profileString;
        }

        public SavedChatsInfo GetChatsInfo()
        {
            return JsonConvert.DeserializeObject<SavedChatsInfo>(ProfileString);
        }
    }
}
