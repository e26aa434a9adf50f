/*
 * Response objects that requests hand back to the interface. The base class carries a coarse
 * RequestStatus, an error message, a timeout flag and generic data, and subclasses add payloads
 * for each feature. Many subclasses also pair a feature enum SubStatus with a setter that derives
 * Status from it: an integer value of zero gives Success, and any other value gives Failure.
 * Assigning SubStatus after SetTimeout therefore replaces the Timeout status, and assigning Status
 * directly afterwards overrides the derived value.
 */
namespace Game
{
	using System.Collections.Generic;

	/// <summary>
	/// Status starts at the enum's zero value, Success, until something sets it.
	/// </summary>
	public class UserInterfaceRequestResponse
	{
		/// <summary>
		/// The aliases share values with the first three members. For example, Error equals Failure
		/// and ERROR equals Timeout, so a switch cannot list both names of one value, and ToString
		/// on such a value may print either name.
		/// </summary>
		public enum RequestStatus
		{
			/// <summary>
			/// SubStatus setters rely on the same convention, where zero means success.
			/// </summary>
			Success = 0,
			Failure,
			Timeout,
			// A request still under way (an ad being shown).
			WorkInProgress,
			// A request that found nothing to answer (an unranked player).
			NoResult,
			// A request whose arguments the server refused (the arena defense's).
			InvalidParameters,
			// The names that the ads' and the tracking's readers give Success and Failure.
			OK = Success,
			Error = Failure,
			// The names that the renaming's readers give Success and a request lost on its way.
			SUCCEED = Success,
			ERROR = Timeout,
			// The social and compliance bridges' names for a failure and a timeout.
			Failed = Failure,
			FailWithTimeout = Timeout,
			// The names that the captcha's and the rewards' readers give Success and Timeout.
			SUCCESS = Success,
			TIMEOUT = Timeout,
		}

		public RequestStatus Status { get; set; }
		/// <summary>
		/// Only SetTimeout writes this flag.
		/// </summary>
		public bool TimeoutHandled { get; private set; }
		public string ErrorMessage { get; set; }

		// What a generic answer carries (a social connection, ...).
		public object Data { get; set; }

		/// <summary>
		/// Calling it without an argument also clears any earlier handled flag.
		/// </summary>
		public void SetTimeout(bool timeoutHandled = false)
		{
			this.Status = RequestStatus.Timeout;
			this.TimeoutHandled = timeoutHandled;
		}
	}

	/// <summary>
	/// Wrapper for transaction status / sub status.
	/// This classes offer an preferred way for checking transaction results
	/// instead of pure exceptions, which have a unsufficient granularity.
	/// </summary>
	public class TransactionResponse<E> : UserInterfaceRequestResponse where E : struct, System.IConvertible // := enum
	{
		/// <summary>
		/// Starts at default(E), which is zero, without running the setter. Status keeps its own
		/// default of Success until SubStatus is assigned.
		/// </summary>
		private E subStatus = default(E);
		public E SubStatus
		{
			get { return this.subStatus; }
			set
			{
				this.subStatus = value;
				// Convert.ToInt32 reads the enum through IConvertible. For example, a sub-status
				// with value 3 gives Failure.
				this.Status = (System.Convert.ToInt32(this.subStatus) == 0) ?
					RequestStatus.Success : RequestStatus.Failure;
			}
		}
	}

	/// <summary>
	/// Additional response for buying things as it may be useful
	/// to return missing currencies.
	/// </summary>
	public class GenericBuyTransactionResponse<E> : TransactionResponse<E> where E : struct, System.IConvertible
	{
		/// <summary>
		/// Starts empty, so callers can add to it or count it without a null check.
		/// </summary>
		public List<string> MissingCurrencies { get; set; } = new List<string>();
	}

	/// <summary>
	/// Has no SubStatus, so Status must be set directly.
	/// </summary>
	public class GameCmdResponse : UserInterfaceRequestResponse
	{
		/// <summary>
		/// Optional object for additional return value objects:
		/// E.g.: Changed inventory user property.
		/// </summary>
		public System.Object ResponseObject { get; set; }
	}

	public class UserInterfaceRequestResponseUnequipGearStatus : UserInterfaceRequestResponse
	{
		/// <summary>
		/// The initializer bypasses the setter, so Status is only derived once SubStatus is
		/// assigned.
		/// </summary>
		private UnequipGearStatus subStatus = UnequipGearStatus.Success;

		public UnequipGearStatus SubStatus
		{
			get
			{
				return this.subStatus;
			}
			set
			{
				this.subStatus = value;
				if (System.Convert.ToInt32(this.subStatus) == 0)
				{
					this.Status = RequestStatus.Success;
				}
				else
				{
					this.Status = RequestStatus.Failure;
				}
			}
		}
	}

	public class EvolutionUserInterfaceRequestResponse : UserInterfaceRequestResponse
	{
		private EvolutionStatus subStatus = EvolutionStatus.Success;

		public EvolutionStatus SubStatus
		{
			get
			{
				return this.subStatus;
			}
			set
			{
				this.subStatus = value;
				if (System.Convert.ToInt32(this.subStatus) == 0)
				{
					this.Status = RequestStatus.Success;
				}
				else
				{
					this.Status = RequestStatus.Failure;
				}
			}
		}

		public List<SkillComponent.SkillHudPositionId> SkillUps { get; set; } = new List<SkillComponent.SkillHudPositionId>();
		public HeroDef HeroDef { get; set; }
		public string ChatInfo { get; set; }
	}

	/// <summary>
	/// BlackMarketStatus is independent of Status, and setting one never changes the other.
	/// </summary>
	public class BlackMarketBuyItemResponse : UserInterfaceRequestResponse
	{
		public BlackMarketOperationResult BlackMarketStatus { get; set; }
	}

	public class BlackMarketRefreshResponse : UserInterfaceRequestResponse
	{
		public BlackMarketRefreshResult BlackMarketStatus { get; set; }
	}

	public class PowerUpUserInterfaceRequestResponse : UserInterfaceRequestResponse
	{
		private PowerUpStatus subStatus = PowerUpStatus.Success;

		public PowerUpStatus SubStatus
		{
			get
			{
				return this.subStatus;
			}
			set
			{
				this.subStatus = value;
				if (System.Convert.ToInt32(this.subStatus) == 0)
				{
					this.Status = RequestStatus.Success;
				}
				else
				{
					this.Status = RequestStatus.Failure;
				}
			}
		}

		public List<SkillComponent.SkillHudPositionId> SkillUps { get; set; } = new List<SkillComponent.SkillHudPositionId>();
		public HeroDef HeroDef { get; set; }
		public string ChatInfo { get; set; }
	}

	public class GearPowerUpUserInterfaceRequestResponse : UserInterfaceRequestResponse
	{
		private GearPowerUpStatus subStatus = GearPowerUpStatus.Success;

		public GearPowerUpStatus SubStatus
		{
			get
			{
				return this.subStatus;
			}
			set
			{
				this.subStatus = value;
				if (System.Convert.ToInt32(this.subStatus) == 0)
				{
					this.Status = RequestStatus.Success;
				}
				else
				{
					this.Status = RequestStatus.Failure;
				}
			}
		}

		/// <summary>
		/// A separate flag from Status, which only reflects whether SubStatus is zero.
		/// </summary>
		public bool PowerUpSuccessed { get; set; }
		public int NumLevelUps { get; set; }
		public GearInstance NewGear { get; set; }
		public SubStats SubStats { get; set; }
		public string ChatInfo { get; set; }
	}

	/// <summary>
	/// The claim and remove-all responses below inherit this SubStatus rule.
	/// </summary>
	public class InboxMessageResponse : UserInterfaceRequestResponse
	{
		private InboxMessage.ClaimResult subStatus = InboxMessage.ClaimResult.Success;

		public InboxMessage.ClaimResult SubStatus
		{
			get
			{
				return this.subStatus;
			}
			set
			{
				this.subStatus = value;
				if (System.Convert.ToInt32(this.subStatus) == 0)
				{
					this.Status = RequestStatus.Success;
				}
				else
				{
					this.Status = RequestStatus.Failure;
				}
			}
		}
	}

	/// <summary>
	/// Captcha, SessionStatus and Status are set independently of one another.
	/// </summary>
	public class CaptchaResponse : UserInterfaceRequestResponse
	{
		public ClientCaptchaResult Captcha { get; set; }
		public CaptchaComponent.CaptchaSessionStatus SessionStatus { get; set; }
	}

	public class CaptchaValidationResponse : UserInterfaceRequestResponse
	{
		public bool isValidAnswer { get; set; }
	}

	public class ClaimInboxMessageResponse : InboxMessageResponse
	{
		/// <summary>
		/// Starts empty and is shared by the claim-all response below.
		/// </summary>
		public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();
	}

	/// <summary>
	/// Adds no members. It exists only as a distinct type for the claim-all request.
	/// </summary>
	public class ClaimAllInboxMessagesResponse : ClaimInboxMessageResponse
	{
	}

	public class RemoveAllReadMessagesResponse : InboxMessageResponse
	{
	}

	/// <summary>
	/// Holds two separate lists, one for rewards given directly and one for rewards sent by mail.
	/// </summary>
	public class ClaimedSpendingEventMilestoneRewards : UserInterfaceRequestResponse
	{
		public List<LevelRewardData> GivenRewards { get; set; } = new List<LevelRewardData>();
		public List<LevelRewardData> MailedRewards { get; set; } = new List<LevelRewardData>();
	}

	public class DownloadIconUserInterfaceRequestResponse : UserInterfaceRequestResponse
	{
		/// <summary>
		/// A public field rather than a property, and it is null until set.
		/// </summary>
		public string IconPath;
	}

	/// <summary>
	/// Uses the same zero-means-success rule, plus the resulting hero.
	/// </summary>
	public class AwakeningUserInterfaceRequestResponse : UserInterfaceRequestResponse
	{
		private AwakeningStatus subStatus = AwakeningStatus.Success;

		public AwakeningStatus SubStatus
		{
			get
			{
				return this.subStatus;
			}
			set
			{
				this.subStatus = value;
				if (System.Convert.ToInt32(this.subStatus) == 0)
				{
					this.Status = RequestStatus.Success;
				}
				else
				{
					this.Status = RequestStatus.Failure;
				}
			}
		}

		public HeroDef NewHero { get; set; }
	}

	public class ReviveRequestResponse : UserInterfaceRequestResponse
	{
		private ReviveStatus subStatus = ReviveStatus.Success;

		public ReviveStatus SubStatus
		{
			get
			{
				return this.subStatus;
			}
			set
			{
				this.subStatus = value;
				if (System.Convert.ToInt32(this.subStatus) == 0)
				{
					this.Status = RequestStatus.Success;
				}
				else
				{
					this.Status = RequestStatus.Failure;
				}
			}
		}
	}

	/// <summary>
	/// Uses the same rule. The currency fields are filled independently of SubStatus.
	/// </summary>
	public class CollectSocialChestRequestResponse : UserInterfaceRequestResponse
	{
		private CollectSocialChestStatus subStatus = CollectSocialChestStatus.Success;

		public CollectSocialChestStatus SubStatus
		{
			get
			{
				return this.subStatus;
			}
			set
			{
				this.subStatus = value;
				if (System.Convert.ToInt32(this.subStatus) == 0)
				{
					this.Status = RequestStatus.Success;
				}
				else
				{
					this.Status = RequestStatus.Failure;
				}
			}
		}
		public string CurrencyType { get; set; }
		public int CurrencyAmount { get; set; }
	}
	public class UnsummonRequestResponse : UserInterfaceRequestResponse
	{
		private UnsummonStatus subStatus = UnsummonStatus.Success;

		public UnsummonStatus SubStatus
		{
			get
			{
				return this.subStatus;
			}
			set
			{
				this.subStatus = value;
				if (System.Convert.ToInt32(this.subStatus) == 0)
				{
					this.Status = RequestStatus.Success;
				}
				else
				{
					this.Status = RequestStatus.Failure;
				}
			}
		}
	}

	public class SetHeroPropertiesResponse : UserInterfaceRequestResponse
	{
		private SetHeroPropertiesStatus subStatus = SetHeroPropertiesStatus.Success;

		public SetHeroPropertiesStatus SubStatus
		{
			get
			{
				return this.subStatus;
			}
			set
			{
				this.subStatus = value;
				if (System.Convert.ToInt32(this.subStatus) == 0)
				{
					this.Status = RequestStatus.Success;
				}
				else
				{
					this.Status = RequestStatus.Failure;
				}
			}
		}
	}
}
