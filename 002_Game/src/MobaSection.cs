/*
 * Keeps match rating state as a raw JSON profile string under the game's profile selector and
 * deserializes it into MobaInfo on request.
 */
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;

namespace Game
{
    public class MobaSection : ProfileSection
    {
        public const string ProfileKey = "mobaProfile";

        public MobaSection(Profile profile) : base(profile, GameApplication.Instance.GameProfileSelector + "." + ProfileKey)
        {
            ProfileString = "{}";
            return;
        }

        public void SetProfileString(string profileString)
        {
            ProfileString = profileString;
        }

        public MobaInfo GetMobaInfo()
        {
            // With the seeded empty object, Json.NET keeps MobaInfo's initial values, so EloScore
            // starts at 1000.
            return JsonConvert.DeserializeObject<MobaInfo>(ProfileString);
        }
    }
}
