/*
 * Base for the social list entries. It copies name, alias, level, avatar, last login, battle
 * rating, online state, FedId and clan flag from a SocialDataObject, and a null source leaves all
 * of them at their defaults. Subclasses set Id themselves.
 */
using System;

namespace UserInterface.Bridges.Social.VO
{
    public abstract class SocialItemVO : VariableObject
    {
        public SocialItemVO()
        { }

        public SocialItemVO(Game.SocialDataObject connection)
        {
            if (connection != null)
            {
                Name = Managers.LocalizationManager.ApplyFontAsLengthEncode(connection.Name);
                // LocalizedName is the encoded name with each LatinTitle substring replaced by
                // LatinRegular.
                LocalizedName = Name.Replace("LatinTitle", "LatinRegular");
                Alias = connection.Alias;
                Level = connection.Level;

                //Load the converted avatar for the friends (the profile page uses dynamic icons for DH/DC
                //Load the converted avatar when a clanmember is recruited
                string avatarN = connection.Avatar?.Replace("heroPortraits/", "").Replace(".png", "");
                // The avatar path is reduced to a bare name, so heroPortraits/xyz.png becomes xyz,
                // and that name is looked up as hero data; a missing root or database gives null
                // and keeps the raw avatar.
                Game.HeroData heroData = UserInterface.Managers.RootManager.RootInstance?.GameDataBase?.GetHeroData(avatarN);
                // For a hero with a saga, the saga's lowercase name is removed from the bare name
                // before it is wrapped back into a heroPortraits path.
                if (heroData != null && heroData.Saga != Game.Saga.None)
                {
                    //creating the converted path
                    Portrait = string.Format("heroPortraits/{0}.png", avatarN.Replace(heroData.Saga.ToString().ToLower(), ""));
                }
                else
                {
                    Portrait = connection.Avatar;
                } //end - loading converted avatar

                LastLogin = connection.LastLogin;
                BattleRating = connection.BattleRating;
                IsOnline = connection.IsOnline;
                FedID = connection.FedId;
                HasClan = connection.HasClan;
            }
        }

        public string Id { get; set; }
        public string FedID { get; set; }
        public bool HasClan { get; set; }
        public string Name { get; set; }
        public string LocalizedName { get; set; }
        public string Alias { get; set; }
        public int Level { get; set; }
        public string Portrait { get; set; }
        public DateTime LastLogin { get; set; }
        public int BattleRating { get; set; }
        public bool IsOnline { get; set; }
        public bool IsRestricted { get; set; }
    }
}
