/*
 * Holds one entry of the player's social list, built from an artificial friend, a platform
 * connection, a friend request or a suggestion profile, and refreshed later through the UpdateData
 * overloads. Type and Subtype decide what the entry is. A later Type replaces the current one only
 * when it is greater, and an ArtificialFriend subtype cannot be overwritten once set.
 */
using System;
using Ixtarex.OnlinePlatform;

using Ixtarex.Engine;

namespace Game
{
public class SocialDataObject
{
	public const string ARTIFICIAL_FRIEND_CREDENTIAL = "friend";
	public const int RECRUITER_FRIEND_CODE_MIN_LVL = 10;
	public string Name { get; private set; }
	public string Alias { get; private set; }
	public string Avatar { get; private set; }
	public int Level { get; private set; }
	public string FedId { get; private set; }
	public DateTime LastLogin { get; private set; }
	public bool IsOnline { get; set; }
	public string RequestId { get; private set; }
	public SocialConnectionType Type;

	private SocialConnectionSubtype subtype;
	public SocialConnectionSubtype Subtype
	{
		get
		{
			return subtype;
		} 
		set
		{
			// Once ArtificialFriend is stored the setter ignores all later values, including those
			// passed from UpdateData.
			if (subtype != SocialConnectionSubtype.ArtificialFriend) 
			{
				subtype = value;
			}
		}
	} 

    public int? ArenaScore { get; private set; }
    public int? MobaScore { get; private set; }

    public int? ArenaRank { get; set; }
    public int? MobaRank { get; set; }
	public HeroDef ChampionLending { get; set; }
	public bool IsChampionLendingLoaded { get; set; }
    public int BattleRating { get; private set; }
    public bool HasClan { get; set; }
    public bool IsRestricted { get; set; }
    public bool IsUnderCOPPA_GDPRRestriction { get; set; }
    public bool isPrivateChatUnlocked { get; set; }

    //Artificial Friend
    public SocialDataObject(string name, string avatar, int level, HeroDef championLending, SocialConnectionSubtype subType = SocialConnectionSubtype.ArtificialFriend)
    {
        Name = name;
        Level = level;

		ChampionLending = championLending;
		IsChampionLendingLoaded = true;

        // These entries use the credential constant as FedId, so every artificial friend shares
        // the same FedId.
        FedId = ARTIFICIAL_FRIEND_CREDENTIAL;
        Avatar = avatar;
        Subtype = subType;
        Type = SocialConnectionType.Friend;
        Alias = string.Empty;
        LastLogin = DateTime.MinValue;
        RequestId = string.Empty;
        ArenaScore = null;
        BattleRating = 0;
    }

	public SocialDataObject(SocialConnection connection)
	{
		Type = SocialConnectionType.Friend;
		Name = connection.Name;
		FedId = connection.FedId;
		IsOnline = connection.Online;
	}

	public SocialDataObject(SocialRequestObject request, SocialConnectionType type)
	{
		Type = type;
		var now = GameApplication.Instance.World.GetWorldServerTime();
		// Incoming and rejected requests take the requester's identity, while sent requests and
		// friends take the connector's; any other type leaves Name and FedId null, and RequestId
		// is set in every case.
		switch (type) 
		{
			case SocialConnectionType.RejectedRequest:
			case SocialConnectionType.PendingRequest:
				Name = request.Requester.Name;
				FedId = request.Requester.FedId;
				IsOnline = request.Requester.Online;
			break;
			case SocialConnectionType.SentRequest:
			case SocialConnectionType.Friend:
				Name = request.Connector.Name;
				FedId = request.Connector.FedId;
				break;
		}
		RequestId = request.Id;
	}

	public SocialDataObject(ExtraSocialData suggestion, SocialConnectionSubtype subtype)
	{
        // Suggestions copy the already prefixed FedId, so later UpdateData calls with profile data
        // can match them.
        Type = SocialConnectionType.SuggestedFriend;
		Subtype = subtype;
        Name = suggestion.Name;
        Alias = suggestion.Alias;
        Avatar = suggestion.Avatar;
        Level = suggestion.Level;
        FedId = suggestion.FedId;
        BattleRating = suggestion.BattleRating;
		LastLogin = suggestion.LastLogin;
	}

	public void UpdateData(SocialDataObject newData)
	{
		// Relies on enum order: the type only moves to a greater value, never back.
		if (newData.Type > Type) Type = newData.Type;
		if (newData.Subtype != SocialConnectionSubtype.None) Subtype = newData.Subtype;
		Name = newData.Name;
        LastLogin = newData.LastLogin; //When we receive data from the FE (social request) it might not contain last login
		// A null RequestId keeps the current one, unlike the third overload, which clears it when
		// none is given.
		if(newData.RequestId != null) RequestId = newData.RequestId;
	}

	public void UpdateData(ExtraSocialData newData)
	{
		// Matches only on exact FedId equality; ExtraSocialData stores non-null ids with the
		// fed_id: prefix, so an entry whose FedId lacks it is left untouched.
		if (FedId == newData.FedId) {
			Name = newData.Name;
			Alias = newData.Alias;
			Avatar = newData.Avatar;
			Level = newData.Level;
            ArenaScore = newData.ArenaScore;
            MobaScore = newData.MobaScore;
            ArenaRank = newData.ArenaRank;
            MobaRank = newData.MobaRank;
			ChampionLending = newData.ChampionLendingHero;
			BattleRating = newData.BattleRating;
			LastLogin = newData.LastLogin;
            IsUnderCOPPA_GDPRRestriction = newData.IsUnderCOPPA_GDPRRestriction;
            isPrivateChatUnlocked = newData.isPrivateChatUnlocked;
		}
	}

	public void UpdateData(SocialConnectionType type, string requestId = null)
	{
		this.Type = type;
		// Omitting requestId resets RequestId to null.
		this.RequestId = requestId;
	}
}
}
