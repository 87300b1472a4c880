using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class EffectsTests
	{
		[Fact]
		public void GrantedCoinsFlyToTheHudWhichCountsUpToTheNewTotal()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				var hud = session.UI.HUDUIInstance;
				var icons = session.UI.FloatingAnimationsInstance;
				Assert.Equal("3000", hud.CoinsText.text);

				// 7 coins fly as 3 icons of 2 (and one icon for the rest); the 1 left over is added
				// when the last icon lands.
				PlayerDataManager.Instance.AddCurrency(Currency.Coin, 7, null, null, Vector3.zero);
				Assert.Equal(3007, session.Player.GameDatas.Coins);
				session.Frames(5);
				Assert.Equal(4, Flying(icons));
				Assert.Equal("3000", hud.CoinsText.text);

				session.RunUntil(() => hud.CoinsText.text == "3007", 120);
				session.Frames(30);
				Assert.Equal("3007", hud.CoinsText.text);
				Assert.Equal(0, Flying(icons));
			}
		}

		/// <summary>
		/// The icons shown, not counting the prefab the scene keeps under the pool.
		/// </summary>
		private static int Flying(FloatingAnimations icons)
		{
			return icons.GetComponentsInChildren<FloatingImageUIItem>().Count(icon => icon != icons.FloatingImagePrefab);
		}

		[Fact]
		public void SplashLoadsTheGameSceneAfterItsWait()
		{
			using (new GameSession())
			{
				var splash = new GameObject("Splash").AddComponent<WaitThenLoad>();
				splash.SceneToLoad = SceneConstants.BuildSceneName.Game;

				Engine.Frames(85);
				Assert.Empty(Engine.LoadedScenes);
				Engine.Frames(10);
				Assert.Equal(new[] { "Game" }, Engine.LoadedScenes);
			}
		}
	}
}
