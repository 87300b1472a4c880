/*
 * Tests shop purchases and rewarded ads for a later player. StoreStandIn.SetPaying and
 * Monetization.SetShowResult decide how a purchase or an ad ends. TitleServer.PlayerEvents and
 * MasterAudio.PlayedSounds record what the game reported or played. Pack sizes differ by player
 * rank, so expected amounts are looked up in the IAP table instead of being written as constants.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using PlayFab.StandIn;
using UnityEngine.Monetization;
using UnityEngine.Purchasing.StandIn;
using Xunit;

namespace Tests
{
	public class PurchaseTests
	{
		private static int PackAmount(GameSession session, int sku)
		{
			// The table is keyed first by the rank's description and then by SKU; for example, SKU
			// 8 is the gem pack that the third gem element shows, and SKU 1 is the coin pack of
			// the second coin element.
			return SettingsManager.Instance.IAPDataInstance.IAPSData[session.Player.CurrentPlayerRank.Description()][sku];
		}

		[Fact]
		public void AnUnpaidPurchaseGrantsNothing()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				var iap = session.UI.IAPUIInstance;
				session.UI.HUDUIInstance.GemsButton.onClick.Invoke();
				// The please-wait popup stays open until the shop is ready, so no purchase is made
				// before that.
				session.RunUntil(() => !iap.PleaseWaitPopup.activeSelf);
				int gems = session.Player.GameDatas.Gems;

				iap.GemPurchaseElements[0].PurchaseButton.onClick.Invoke();
				// The shop stops blocking raycasts while a purchase is pending, and it blocks them
				// again once the purchase has ended, two frames later.
				Assert.False(iap.CanvasGroup.blocksRaycasts);
				session.Frames(2);

				Assert.True(iap.CanvasGroup.blocksRaycasts);
				Assert.Equal(UIManager.Screen.IAPGems, session.UI.CurrentScreen);
				Assert.Equal(gems, session.Player.GameDatas.Gems);
				// With paying left unset, the purchase only reaches the started event: no
				// real-money event is sent and no gems are added.
				Assert.Contains(TitleServer.PlayerEvents, e => e.EventName == "player_started_purchase");
				Assert.DoesNotContain(TitleServer.PlayerEvents, e => e.EventName == "player_realmoney_purchase");
			}
		}

		[Fact]
		public void APaidPurchaseGrantsThePackOfThePlayersRank()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				// Paying is switched on before the shop opens, so both purchases below complete.
				StoreStandIn.SetPaying(true);
				var iap = session.UI.IAPUIInstance;
				int gems = session.Player.GameDatas.Gems;
				int coins = session.Player.GameDatas.Coins;

				session.UI.HUDUIInstance.GemsButton.onClick.Invoke();
				session.RunUntil(() => !iap.PleaseWaitPopup.activeSelf);
				Assert.Equal(PackAmount(session, 8).ToString(), iap.GemPurchaseElements[2].IAPAmountText.text);
				iap.GemPurchaseElements[2].PurchaseButton.onClick.Invoke();
				session.Frames(2);
				// Tapping the toggle switches the shop to its coin list before the coin pack is
				// bought.
				session.Tap(iap.BuyCoinsToggle);
				iap.CoinPurchaseElements[1].PurchaseButton.onClick.Invoke();
				session.Frames(2);

				Assert.Equal(gems + PackAmount(session, 8), session.Player.GameDatas.Gems);
				Assert.Equal(coins + PackAmount(session, 1), session.Player.GameDatas.Coins);
				// One real-money event is expected for each completed purchase.
				Assert.Equal(2, TitleServer.PlayerEvents.Count(e => e.EventName == "player_realmoney_purchase"));
			}
		}

		[Fact]
		public void WatchingAnAdAddsTheGemsOfOneTier()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				var ads = session.UI.AdsBuildingUIInstance;
				var data = SettingsManager.Instance.GameDataInstance.GameDataValues;
				// The four gem tiers come from the game data keys ending in 1 to 4. An ad grants
				// one of them, and the message repeats the number granted.
				var tiers = Enumerable.Range(1, 4).Select(tier => (int)data["AdvertisementsPercentageGemsReturn-" + tier]);
				int gems = session.Player.GameDatas.Gems;

				session.UI.HUDUIInstance.WatchAdsButton.onClick.Invoke();
				Assert.True(ads.WatchAdButton.interactable);
				ads.WatchAdButton.onClick.Invoke();
				session.Frames(2);

				int earned = session.Player.GameDatas.Gems - gems;
				Assert.Contains(earned, tiers);
				Assert.Contains(earned.ToString(), ads.WatchAdsMessageText.text);
			}
		}

		[Fact]
		public void ASkippedAdBringsTheAmbienceBackAndALaterDefaultAdOnlyCallsItsCaller()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				int gems = session.Player.GameDatas.Gems;
				int ambience = MasterAudio.PlayedSounds.Count(sound => sound == "ArenaAmbience");
				// A skipped ad must play the arena ambience once more than before it started.
				Monetization.SetShowResult(ShowResult.Skipped);
				session.UI.HUDUIInstance.WatchAdsButton.onClick.Invoke();
				session.UI.AdsBuildingUIInstance.WatchAdButton.onClick.Invoke();
				session.Frames(2);
				Assert.Equal(ambience + 1, MasterAudio.PlayedSounds.Count(sound => sound == "ArenaAmbience"));

				bool called = false;
				Monetization.SetShowResult(ShowResult.Finished);
				// A default ad that finishes calls its callback but adds no gems; the skipped ad
				// before it added none either.
				AdsManager.Instance.ShowDefaultAd(() => called = true);
				session.Frames(2);
				Assert.True(called);
				Assert.Equal(gems, session.Player.GameDatas.Gems);
			}
		}
	}
}
