using System.Collections.Generic;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The leaderboards: the global board and the board of the player's country, one tab each, read
/// from PlayFabManager. Both boards are requested on show; a tab shows the entries last received
/// for it. A player placed below the first 100 also sees their own row under the list.
/// </summary>
public class LeaderboardsScreen : ScreenUI
{
	#region Inspector
	[Header("Common buttons")]
	public Button CloseButton;

	[Header("Tabs Section")]
	public Toggle GlobalToggle;
	public Toggle LocalToggle;

	/// <summary>
	/// One row per entry, reading "position. name score".
	/// </summary>
	[Header("Content Section")]
	public TextMeshProUGUI LeaderboardRowPrefab;
	public ContentSizeFitter LeaderboardContentParent;

	[Header("Player Over 100")]
	public GameObject PlayerOver100RankGo;
	public TextMeshProUGUI PlayerOver100RankText;
	#endregion

	#region PrivateVariables
	private const string LOCAL_LEADERBOARD_DATA = "LOCAL";

	private readonly List<TextMeshProUGUI> _pooledRows = new List<TextMeshProUGUI>();
	#endregion

	#region Public
	/// <summary>
	/// The rows shown, one per entry of the current tab's board, in board order.
	/// </summary>
	public List<TextMeshProUGUI> LeaderboardRows { get; private set; } = new List<TextMeshProUGUI>();

	/// <summary>
	/// True while the country tab is selected.
	/// </summary>
	public bool IsShowingLocalLeaderboard
	{
		get { return LocalToggle.isOn; }
	}

	/// <summary>
	/// Showing the screen requests both boards; each tab fills as its board arrives.
	/// </summary>
	public override void Show(bool state)
	{
		base.Show(state);

		if (state)
		{
			PlayerOver100RankGo.SetActive(false);
			RefreshRows();
			FSGSingleton<PlayFabManager>.Instance.GetLeaderboard(false, OnGetLeaderboardData);
			FSGSingleton<PlayFabManager>.Instance.GetLeaderboard(true, OnGetLeaderboardData);
		}
	}

	/// <summary>
	/// Shows the player's own row under the list, for a position below the first 100 that the
	/// boards do not hold.
	/// </summary>
	public void ShowPlayerOver100RankStat()
	{
		PlayerLeaderboardEntry playerEntry = FSGSingleton<PlayFabManager>.Instance.CurrentPlayerLeaderboardEntry;
		PlayerOver100RankGo.SetActive(playerEntry != null);

		if (playerEntry != null)
		{
			PlayerOver100RankText.text = GetRowText(playerEntry);
		}
	}
	#endregion

	#region MonobehavioursMethods
	private void Awake()
	{
		// Set before OnEnable subscribes, so the first tab is chosen without a refresh.
		GlobalToggle.isOn = true;
		LocalToggle.isOn = false;
	}

	private void OnEnable()
	{
		CloseButton.onClick.AddListener(OnCloseButtonClicked);
		GlobalToggle.onValueChanged.AddListener(OnGlobalSelected);
		LocalToggle.onValueChanged.AddListener(OnLocalSelected);
	}

	private void OnDisable()
	{
		CloseButton.onClick.RemoveListener(OnCloseButtonClicked);
		GlobalToggle.onValueChanged.RemoveListener(OnGlobalSelected);
		LocalToggle.onValueChanged.RemoveListener(OnLocalSelected);
	}
	#endregion

	#region Private
	/// <summary>
	/// Both boards answer here, told apart by "LOCAL" or "GLOBAL". Only the current tab's board is
	/// shown; the other stays cached in PlayFabManager until its tab is selected.
	/// </summary>
	private void OnGetLeaderboardData(string leaderboardData)
	{
		if (IsShown && (leaderboardData == LOCAL_LEADERBOARD_DATA) == IsShowingLocalLeaderboard)
		{
			RefreshRows();
		}
	}

	/// <summary>
	/// The tabs work like a toggle group: each handler acts only on the toggle turned on, and turns
	/// the other tab off.
	/// </summary>
	private void OnGlobalSelected(bool state)
	{
		if (state)
		{
			LocalToggle.isOn = false;
			RefreshRows();
			FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
		}
	}

	private void OnLocalSelected(bool state)
	{
		if (state)
		{
			GlobalToggle.isOn = false;
			RefreshRows();
			FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
		}
	}

	/// <summary>
	/// Shows the current tab's board. The rows are pooled and the ones not needed are hidden; a
	/// board not received yet shows no rows.
	/// </summary>
	private void RefreshRows()
	{
		List<PlayerLeaderboardEntry> entries = IsShowingLocalLeaderboard
			? FSGSingleton<PlayFabManager>.Instance.LocalLeaderboardEntries
			: FSGSingleton<PlayFabManager>.Instance.GlobalLeaderboardEntries;

		LeaderboardRows = new List<TextMeshProUGUI>();

		foreach (PlayerLeaderboardEntry entry in entries ?? new List<PlayerLeaderboardEntry>())
		{
			if (_pooledRows.Count <= LeaderboardRows.Count)
			{
				_pooledRows.Add(Instantiate(LeaderboardRowPrefab, LeaderboardContentParent.transform));
			}

			TextMeshProUGUI row = _pooledRows[LeaderboardRows.Count];
			row.gameObject.SetActive(true);
			row.text = GetRowText(entry);
			LeaderboardRows.Add(row);
		}

		for (int i = LeaderboardRows.Count; i < _pooledRows.Count; i++)
		{
			_pooledRows[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Positions are zero-based, so the first place reads "1.". A player without a display name
	/// shows their PlayFab id.
	/// </summary>
	private string GetRowText(PlayerLeaderboardEntry entry)
	{
		string playerName = string.IsNullOrEmpty(entry.DisplayName) ? entry.PlayFabId : entry.DisplayName;
		return string.Format("{0}. {1} {2}", entry.Position + 1, playerName, entry.StatValue);
	}

	private void OnCloseButtonClicked()
	{
		FSGSingleton<UIManager>.Instance.ShowPreviousScreen();
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
	}
	#endregion
}
