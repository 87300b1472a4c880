/*
 * Tests how weapon XP from a testing-hut collect raises the player's rank, what the tavern shows
 * afterwards and how the rank-up dialog plays. It also covers the discovered-weapon record a
 * collect creates, and the leaderboard built from the title server's statistics.
 */
using System.Linq;
using PlayFab.StandIn;
using Xunit;

namespace Tests
{
	public class RankTests
	{
		[Fact]
		public void WeaponXPRanksThePlayerUpAndTheTavernPlaysTheRankDialogOnce()
		{
			using (var session = new GameSession())
			{
				session.BootInTown();

				// The testing hut's collect: a quality 20 bronze axe is worth 30 XP, past Apprentice II's 25.
				session.CollectWeapon("BronzeAxe", 20);

				var tavern = session.UI.TavernScreenUIInstance;
				// The rank-up opens the tavern directly, with the tavern's music playlist.
				Assert.Equal(PlayerRank.Apprentice2, session.Player.CurrentPlayerRank);
				Assert.Equal(UIManager.Screen.Tavern, session.UI.CurrentScreen);
				Assert.Equal("TavernPlaylist", AudioManager.Instance.MusicPlaylistController.PlaylistName);
				Assert.Equal(13, tavern.RankUpElements.Count);
				// Row index 1 is Apprentice II, the current rank, so that row is unlocked while
				// the row after it stays locked.
				Assert.Same(tavern.RankUpElements[1], tavern.CurrentRankElement);
				Assert.False(tavern.RankUpElements[1].LockedRankImage.gameObject.activeSelf);
				Assert.True(tavern.RankUpElements[2].LockedRankImage.gameObject.activeSelf);
				// Every row shows; an empty unlock slot hides only itself (Apprentice II unlocks three).
				Assert.All(tavern.RankUpElements, row => Assert.True(row.gameObject.activeSelf));
				Assert.True(tavern.RankUpElements[1].UnlockedItemImage1.transform.parent.gameObject.activeSelf);
				Assert.False(tavern.RankUpElements[1].UnlockedItemImage4.transform.parent.gameObject.activeSelf);

				Assert.True(session.UI.DialogUIInstance.IsShown);
				// The rank-up dialog has one line. Once it is read, the rank it was shown for is
				// stored, so reopening the tavern through its building plays no dialog.
				Assert.StartsWith("Apprentice II!", Assert.Single(session.TapThroughDialog()));
				Assert.False(session.UI.DialogUIInstance.IsShown);
				Assert.Equal(PlayerRank.Apprentice2, session.Player.GameDatas.HasSeenRankUpDialogForRank);

				tavern.CloseButton.onClick.Invoke();
				session.Tap(Building.Tavern);
				Assert.Equal(UIManager.Screen.Tavern, session.UI.CurrentScreen);
				Assert.False(session.UI.DialogUIInstance.IsShown);
			}
		}

		[Fact]
		public void AWeaponCollectedBeforeItsRecipeIsKnownKeepsItsXPAndQuality()
		{
			// BootInTown returns the session itself, so it can be chained inside the using.
			using (var session = new GameSession().BootInTown())
			{
				// A quality 20 bronze dagger is worth 36 XP.
				session.CollectWeapon("BronzeDagger", 20);

				// The collect creates the discovered entry, keeping both the weapon's XP and its
				// quality; 36 XP also leaves the rank at Apprentice II.
				var dagger = session.Player.DiscoveredWeapons["BronzeDagger"];
				Assert.Equal(36, dagger.CurrentXP);
				Assert.Equal(20, dagger.WeaponQuality);
				Assert.Equal(PlayerRank.Apprentice2, session.Player.CurrentPlayerRank);
			}
		}

		[Fact]
		public void LeaderboardShowsThePlayersScoreAmongOthers()
		{
			using (var session = new GameSession())
			{
				session.BootInTown();
				// Two other accounts are given scores of 50 and 5, so the player's 19 should rank
				// between them.
				TitleServer.UpdateStatistic(TitleServer.CreateAccount("other-device-1", "Ada", null), "Score_GLOBAL", 50);
				TitleServer.UpdateStatistic(TitleServer.CreateAccount("other-device-2", "Bo", null), "Score_GLOBAL", 5);

				// A quality 10 bronze axe is worth 19 XP, sent as the player's score.
				session.CollectWeapon("BronzeAxe", 10);
				session.Frames(2);
				session.UI.HUDUIInstance.PlayerRankButton.onClick.Invoke();
				session.UI.TavernScreenUIInstance.LeaderboardButton.onClick.Invoke();
				var leaderboard = session.UI.LeaderboardsUIInstance;
				// The rows are built from the server's answer, which gets at most ten frames to
				// arrive.
				session.RunUntil(() => leaderboard.LeaderboardRows.Count == 3, 10);

				string player = PlayFabManager.Instance.PlayerDisplayName;
				// Rows read "place. name score", ordered from the highest score down.
				Assert.Equal(new[] { "1. Ada 50", "2. " + player + " 19", "3. Bo 5" }, leaderboard.LeaderboardRows.Select(row => row.text));
			}
		}
	}
}
