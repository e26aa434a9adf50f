/*
 * Holds one social contact as read from JSON: identity, display data, presence and linked
 * credentials. All of these are set only from inside the class, apart from Alias and
 * CurrentAvatarPath. Derived getters build facebook avatar addresses and a local avatar file name
 * from the facebook credential in Credentials. From picks the social network the contact came
 * from, checking the primary credential before the list. FacebookAvatarUrl and From both cache
 * their result in a private field once found.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Util;
using System;

namespace Ixtarex.OnlinePlatform
{
	public class SocialConnection
	{
		private string mFedId;
		private string facebookAvatarUrl;

		[JsonProperty(PropertyName = "credential")]
		public Credential Credential { get; private set; }

		[JsonProperty(PropertyName = "name")]
		public string Name { get; private set; }

		[JsonProperty(PropertyName = "alias")]
		public string Alias { get; set; }

		[JsonProperty(PropertyName = "avatar")]
		public string Avatar { get; private set; }

		[JsonProperty(PropertyName = "online")]
		public bool Online { get; private set; }

		[JsonProperty(PropertyName = "status_line")]
		public string StatusLine { get; private set; }

		[JsonProperty(PropertyName = "game")]
		public string GameProductId { get; private set; }

		/// <summary>
		/// Starts at -1, and because nulls are ignored when reading JSON it stays -1 when the value
		/// is omitted or null.
		/// </summary>
		[JsonProperty(PropertyName = "seconds_since_last_status_change", NullValueHandling = NullValueHandling.Ignore)]
		public int SecondsSinceLastStatusChange { get; private set; } = -1;

		[JsonProperty(PropertyName = "credentials")]
		public List<Credential> Credentials { get; private set; }

		[JsonProperty(PropertyName = "fed_id")]
		public string FedId
		{
			get
			{
				return mFedId;
			}
			// Normalizes to a "fed_id:" prefix: "abc" becomes "fed_id:abc", while "fed_id:abc" and
			// null are kept as given.
			private set
			{
				mFedId = value;

				if (mFedId == null)
					return;

				if (!mFedId.StartsWith("fed_id:"))
					mFedId = string.Format("fed_id:{0}", mFedId);
			}
		}

		[JsonIgnore]
		public string CurrentAvatarPath { get; set; }

		/// <summary>
		/// Get the Facebook Avatar Url, ex: http://graph.facebook.com/[facebook id]/picture
		/// </summary>
		public string FacebookAvatarUrl
		{
			get
			{
				// Returns the cached address once built; until a facebook credential has produced
				// one, each call searches Credentials again.
				if (facebookAvatarUrl != null)
					return facebookAvatarUrl;

				var fbCredential = Credentials.FirstOrDefault(x => x.CredentialType == CredentialType.facebook);

				if (fbCredential.CredentialType == CredentialType.facebook)
				{
					facebookAvatarUrl = string.Format("http://graph.facebook.com/{0}/picture", fbCredential.Username);
				}

				return facebookAvatarUrl;
			}
		}

		/// <summary>
		/// facebook image size 50x50, check http://developers.facebook.com/docs/reference/api/user/
		/// </summary>
		public string FacebookAvatarUrlSmall50x50
		{
			get
			{
				// The three size variants append a type query to the base address and return null
				// when there is no base address.
				if (FacebookAvatarUrl == null)
					return null;

				return string.Format("{0}?type=small", FacebookAvatarUrl);
			}
		}

		/// <summary>
		/// facebook image size 100x100, check http://developers.facebook.com/docs/reference/api/user/
		/// </summary>
		public string FacebookAvatarUrlNormal100x100
		{
			get
			{
				if (FacebookAvatarUrl == null)
					return null;

				return string.Format("{0}?type=normal", FacebookAvatarUrl);
			}
		}

		/// <summary>
		/// facebook image size 200x200, check http://developers.facebook.com/docs/reference/api/user/
		/// </summary>
		public string FacebookAvatarUrlLarge200x200
		{
			get
			{
				if (FacebookAvatarUrl == null)
					return null;

				return string.Format("{0}?type=large", FacebookAvatarUrl);
			}
		}

		/// <summary>
		/// avatar_[facebook id].jpg 
		/// </summary>
		public string FacebookAvatarLocalFileName
		{
			get
			{
				// Only for contacts whose From is facebook. The first facebook credential's string
				// form has the invalid file-name characters passed to Replace with '_', and is
				// then wrapped as avatar_<id>.jpg.
				if (From != CredentialType.facebook)
					return null;

				var sFbId = (string)Credentials.First(x => x.CredentialType == CredentialType.facebook);
				sFbId = sFbId.Replace(Path.GetInvalidFileNameChars(), '_');
				sFbId = string.Format("avatar_{0}.jpg", sFbId);

				return sFbId;
			}
		}

		private CredentialType from = CredentialType.none;
		public CredentialType From
		{
			get
			{

				// none doubles as "not yet computed", so when no credential is a social network
				// the search runs again on every read.
				if (from == CredentialType.none)
				{
					if (Credential.IsSns)
						from = Credential.CredentialType;
					else
					{
						foreach (var c in Credentials)
						{
							if (c.IsSns)
							{
								from = c.CredentialType;
								break;
							}
						}
					}
				}

				return from;
			}
		}

		/// <summary>
		/// Internal, so code outside this assembly cannot create contacts directly.
		/// </summary>
		internal SocialConnection() { }
	}
}
