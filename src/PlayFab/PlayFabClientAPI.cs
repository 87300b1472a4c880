/*
 * Declares ErrorCallback, the delegate shape for handlers that receive a single PlayFabError and
 * return nothing.
 */
using PlayFab.Public;
using PlayFab.Internal;
using PlayFab.ClientModels;
using PlayFab.Json;
using PlayFab.SharedModels;
using PlayFab.CloudScriptModels;
using PlayFab.DataModels;
using PlayFab.ProfilesModels;

namespace PlayFab
{
	public delegate void ErrorCallback(PlayFabError error);
}
