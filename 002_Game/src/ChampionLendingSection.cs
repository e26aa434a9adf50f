/*
 * Keeps champion lending data as a raw profile string under the game's profile selector and reads
 * it back as a template or a HeroHolder. The constructor seeds an empty object, and
 * SetProfileString replaces the stored text.
 */
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Newtonsoft.Json;
using System.IO;
using System.Text;

namespace Game {
	public class ChampionLendingSection : ProfileSection {
		public const string ProfileKey = "championLending";
		/// <summary>
		/// The section key is the selector joined to the key with a dot, so selector S gives
		/// S.championLending.
		/// </summary>
		public ChampionLendingSection(Profile profile) : base(profile, GameApplication.Instance.GameProfileSelector + "." + ProfileKey)
        {
			ProfileString = "{}";
			return;
		}

        public void SetProfileString(string profileString)
        {
            ProfileString = profileString;
        }

        public TObject GetTemplate()
        {
            TObject template;
            // Blank text, the literal null and an empty object all count as no data, so no
            // template is parsed and null is returned.
            if (string.IsNullOrWhiteSpace(ProfileString) || ProfileString == "null" || ProfileString == "{}")
            {
                return null;
            }
            else
            {
                // The profile text is encoded as UTF-8 bytes for the reader, and the stream is
                // disposed once the default template has been read.
                using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(ProfileString)))
                {
                    template = TemplateReader.FromStream(memoryStream, "champion_lending.tx").ReadDefaultTemplate();
                }
            }
            return template;
        }

        public HeroHolder GetChampionLending()
        {
            return GetTemplate().ToObject<HeroHolder>();
        }

	}
}
