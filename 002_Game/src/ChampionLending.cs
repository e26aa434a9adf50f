/*
 * Wraps one HeroHolder for lending and renders it as text through the TObject template library.
 */
using Newtonsoft.Json;

namespace Game
{
    public class ChampionLending
    {
        public HeroHolder Champion { get; set; } = new HeroHolder();
        public ChampionLending(){}
        public string toJson()
        {
            return Ixtarex.Templates.TObject.FromObject(Champion).ToString("j");
        }
    }
}
