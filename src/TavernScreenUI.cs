using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tavern: the list of player ranks with what each unlocks, the current rank marked and the
/// ranks above it locked. Opened by a rank-up, by the HUD's rank button and by the Tavern building.
/// The first time the player sees a newly reached rank here, that rank's dialogue plays once.
/// </summary>
public class TavernScreenUI : ScreenUI
{
	#region Inspector
	[Header("Common buttons")]
	public Button CloseButton;
	public Button LeaderboardButton;

	[Header("Content Section")]
	public RankUpElement RankUpElementPrefab;
	public ContentSizeFitter RankUpContentParent;

	[Header("Current Rank")]
	public TextMeshProUGUI CurrentRankText;

	/// <summary>
	/// Moved onto the row of the player's current rank.
	/// </summary>
	public GameObject CurrentRankMarker;
	#endregion

	#region PrivateVariables
	private readonly Dictionary<PlayerRank, RankUpElement> _rankUpElementsByRank = new Dictionary<PlayerRank, RankUpElement>();
	#endregion

	#region Public
	/// <summary>
	/// One row per rank of the RankUp settings, in their order; built on the first show.
	/// </summary>
	public List<RankUpElement> RankUpElements { get; private set; } = new List<RankUpElement>();

	/// <summary>
	/// The row of the player's current rank, as of the last show.
	/// </summary>
	public RankUpElement CurrentRankElement { get; private set; }

	/// <summary>
	/// Showing the screen refreshes the ranks, starts the tavern music and plays the dialogue of a
	/// rank the player has not seen yet.
	/// </summary>
	public override void Show(bool state)
	{
		base.Show(state);

		if (state)
		{
			RefreshRanks();

			// Coming back from the leaderboard, the tavern music is already playing.
			if (FSGSingleton<UIManager>.Instance.PreviousScreen != UIManager.Screen.Leaderboard)
			{
				FSGSingleton<AudioManager>.Instance.StopAmbienceAudio();
				FSGSingleton<AudioManager>.Instance.PlayMusic(AudioManager.TAVERN_MUSIC_PLAYLIST_NAME);
			}

			PlayRankUpDialog();
		}
	}
	#endregion

	#region MonobehavioursMethods
	private void OnEnable()
	{
		CloseButton.onClick.AddListener(OnCloseButtonClicked);
		LeaderboardButton.onClick.AddListener(OnLeaderboardButtonClicked);
	}

	private void OnDisable()
	{
		CloseButton.onClick.RemoveListener(OnCloseButtonClicked);
		LeaderboardButton.onClick.RemoveListener(OnLeaderboardButtonClicked);
	}
	#endregion

	#region Private
	/// <summary>
	/// The rows are created once, one per rank, and only their locks are refreshed afterwards.
	/// </summary>
	private void RefreshRanks()
	{
		if (RankUpElements.Count == 0)
		{
			foreach (KeyValuePair<PlayerRank, RankUpData.PlayerRankUnlockData> rankData in FSGSingleton<SettingsManager>.Instance.RankUpDataInstance.RankUpValues)
			{
				RankUpElement rankUpElement = Instantiate(RankUpElementPrefab, RankUpContentParent.transform);
				rankUpElement.Init(rankData);
				RankUpElements.Add(rankUpElement);
				_rankUpElementsByRank.Add(rankData.Key, rankUpElement);
			}
		}
		else
		{
			foreach (RankUpElement rankUpElement in RankUpElements)
			{
				rankUpElement.RefreshRankLock();
			}
		}

		PlayerRank currentRank = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank;
		CurrentRankText.text = LocalizationManager.GetTermTranslation(currentRank.Description());

		CurrentRankElement = _rankUpElementsByRank.ContainsKey(currentRank) ? _rankUpElementsByRank[currentRank] : null;
		CurrentRankMarker.SetActive(CurrentRankElement != null);
		if (CurrentRankElement != null)
		{
			CurrentRankMarker.transform.SetParent(CurrentRankElement.transform, false);
			CurrentRankMarker.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// A rank above the last one whose dialogue was seen plays its RankUpDialogueKey here, on the
	/// tavern screen, and is recorded at once, so the dialogue plays only once. A player who rose
	/// several ranks at once sees the dialogue of the current rank only.
	/// </summary>
	private void PlayRankUpDialog()
	{
		PlayerData.GameData gameDatas = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;
		PlayerRank currentRank = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank;

		if (currentRank <= gameDatas.HasSeenRankUpDialogForRank)
		{
			return;
		}

		gameDatas.HasSeenRankUpDialogForRank = currentRank;
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.RankUpUnlock);

		Dictionary<PlayerRank, RankUpData.PlayerRankUnlockData> rankUpValues = FSGSingleton<SettingsManager>.Instance.RankUpDataInstance.RankUpValues;
		string dialogueKey = rankUpValues.ContainsKey(currentRank) ? rankUpValues[currentRank].RankUpDialogueKey : null;

		// Only a known conversation is played.
		if (!string.IsNullOrEmpty(dialogueKey) && FSGSingleton<SettingsManager>.Instance.DialogueDataInstance.Dialogues.ContainsKey(dialogueKey))
		{
			FSGSingleton<UIManager>.Instance.DialogUIInstance.PlayDialogOnCurrentScreen(dialogueKey, OnRankUpDialogComplete);
		}
	}

	private void OnRankUpDialogComplete()
	{
		FSGSingleton<UIManager>.Instance.DialogUIInstance.Show(false);
	}

	private void OnCloseButtonClicked()
	{
		FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.HUD);
		FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding = Building.None;
		FSGSingleton<AudioManager>.Instance.PlayMusic(AudioManager.MAIN_GAME_MUSIC_PLAYLIST_NAME);
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
		FSGSingleton<AudioManager>.Instance.PlayAmbienceAudio();
	}

	private void OnLeaderboardButtonClicked()
	{
		FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.Leaderboard);
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
	}
	#endregion
}
