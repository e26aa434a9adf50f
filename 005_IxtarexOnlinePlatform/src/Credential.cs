/*
 * Parses, prints, compares and serializes an account reference of the form "type:username". Text
 * from strings or JSON goes through the string constructor and ToString writes it back. The JSON
 * converter and the URL encoding both rely on that text form, so parsing and printing must stay
 * each other's inverse.
 */
using System;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// An account name as the online services write it: "type:username", e.g. "fed_id:1234"; "me"
	/// names the session's own account.
	/// </summary>
	[JsonConverter(typeof(Credential.Converter))]
	public struct Credential : IEquatable<Credential>
	{
		public static readonly Credential Me = new Credential(CredentialType.none, "me");
		public static readonly Credential None = new Credential();

		public Credential(CredentialType credentialType, string username)
		{
			CredentialType = credentialType;
			Username = username;
		}

		/// <summary>
		/// Text without a known "type:" prefix gives type none with the whole text as username.
		/// </summary>
		public Credential(string credential)
		{
			CredentialType = CredentialType.none;
			Username = credential;
			// Only a colon after at least one character counts, and the prefix must parse
			// case-sensitively to a type other than none: "game_server:abc" gives game_server and
			// "abc", while "me", ":abc" or "none:abc" keep type none and the whole text; null
			// leaves Username null.
			int index = credential?.IndexOf(':') ?? -1;
			if (index > 0 && Enum.TryParse(credential.Substring(0, index), false, out CredentialType type) && type != CredentialType.none)
			{
				CredentialType = type;
				Username = credential.Substring(index + 1);
			}
		}

		public CredentialType CredentialType { get; private set; }
		public string Username { get; private set; }

		/// <summary>
		/// True also for any credential parsed from the text "me", since it equals Me.
		/// </summary>
		public bool IsMe => this == Me;
		public bool IsValid => CredentialType != CredentialType.none && !string.IsNullOrEmpty(Username);
		public bool IsGameServer => CredentialType == CredentialType.game_server;
		public bool IsSns => CredentialType == CredentialType.facebook;
		public string FormattedCredential => ToString();

		public string ToUrlEncodedString()
		{
			return Uri.EscapeDataString(ToString());
		}

		public override string ToString()
		{
			// Type none prints just the username, so Me prints "me"; a null username prints as
			// empty.
			return CredentialType == CredentialType.none ? Username ?? "" : $"{CredentialType}:{Username}";
		}

		public static implicit operator Credential(string credential)
		{
			return new Credential(credential);
		}

		public static explicit operator string(Credential credential)
		{
			return credential.ToString();
		}

		public bool Equals(Credential other)
		{
			// A null and an empty username compare equal, matching ToString, which GetHashCode
			// hashes, so equal credentials hash alike.
			return CredentialType == other.CredentialType && (Username ?? "") == (other.Username ?? "");
		}

		public override bool Equals(object obj)
		{
			return obj is Credential other && Equals(other);
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		public static bool operator ==(Credential a, Credential b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(Credential a, Credential b)
		{
			return !a.Equals(b);
		}

		/// <summary>
		/// Reads and writes a credential as its text.
		/// </summary>
		public class Converter : JsonConverter
		{
			public override bool CanConvert(Type objectType)
			{
				return objectType == typeof(Credential) || objectType == typeof(Credential?);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.Null)
				{
					// JSON null gives a default Credential for the struct type and null for the
					// nullable one.
					return objectType == typeof(Credential) ? new Credential() : (object)null;
				}
				return new Credential(reader.Value?.ToString());
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				writer.WriteValue(value.ToString());
			}
		}
	}
}
