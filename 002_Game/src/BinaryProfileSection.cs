/*
 * Loads a profile section from its binary form first, falls back to its JSON form, and only on a
 * final binary attempt lets the base class create the profile. Saves go through the base class,
 * and when the data came from JSON, an extra UploadJson request follows each save.
 */
using System;
using Ixtarex.OnlinePlatform;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using Ixtarex.Util.Io;
using Ixtarex.OnlinePlatform.StorageApi;
using Ixtarex.OnlinePlatform.Internal.Data;
using System.Net.Http.Headers;
using Ixtarex.Aspects;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using System.Xml.XPath;
using Ixtarex.Logs;

#pragma warning disable 1998

namespace Game
{
public class BinaryProfileSection : Ixtarex.OnlinePlatform.BinaryProfileSection
{
	/// <summary>
	/// Kept false until both the binary and JSON attempts have failed, so ShouldCreateProfile
	/// returns false on those attempts.
	/// </summary>
	private bool shouldCreateProfile = false;

	public BinaryProfileSection(Profile profile, string selector) : base(profile, selector)
	{
	}

	private bool LoadedJson { get; set; }

	protected override bool ShouldCreateProfile(System.Net.Http.HttpResponseMessage response)
	{
		return shouldCreateProfile && base.ShouldCreateProfile(response);
	}

	protected override async Task LoadImplementation(string scope, CancellationToken ct,[CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
	{
		try { await LoadBinary(scope, ct, file, member, line); } catch {}
		if(!IsLoaded)
		{
			try { await LoadJson(scope, ct, file, member, line); } catch {}
			// Records whether the JSON attempt succeeded, which decides whether saves send the
			// extra upload.
			LoadedJson = IsLoaded;
			if(!IsLoaded)
			{
				shouldCreateProfile = true;
				// Unlike the two earlier attempts, errors from this one reach the caller.
				await LoadBinary(scope, ct, file, member, line);
			}
		}
	}

	protected override async Task SaveImplementation(Ixtarex.OnlinePlatform.StorageApi.Operation operation, bool useEtag, CancellationToken ct,[CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
	{
		await base.SaveImplementation(operation, useEtag, ct, file, member, line);
		if (LoadedJson)
			using(var req = StorageApi.SetProfileRequest(Session, Credential, Scope, "", Selector, null, Ixtarex.OnlinePlatform.StorageApi.Operation.UploadJson, null))
				await Session.Federation.SendRequest(req, ct, file, member, line);
	}
}
}
