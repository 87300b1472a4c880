/*
 * Checks self-contained UI and utility behaviour. The cases are currency icons flying to the HUD,
 * scale, colour and fill animators, the splash scene loader, two-finger input, cleanup of material
 * copies, typed text, salted hashing, and the XML metadata classes. Most tests open a GameSession
 * only for its engine, add components to new GameObjects and advance Engine.Frames. The hashing
 * and XML tests use no session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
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

				// The HUD counts up over up to 120 frames. Thirty more frames then confirm it
				// stops at 3007 and that no icon is left flying.
				session.RunUntil(() => hud.CoinsText.text == "3007", 120);
				session.Frames(30);
				Assert.Equal("3007", hud.CoinsText.text);
				Assert.Equal(0, Flying(icons));
			}
		}

		[Fact]
		public void CoinsAndGemsGrantedTogetherEachCountUpToTheirOwnTotal()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				var hud = session.UI.HUDUIInstance;
				var icons = session.UI.FloatingAnimationsInstance;

				// Granting 7 coins and 7 gems together must move each counter on its own, from
				// 3000 to 3007 and from 40 to 47.
				icons.StartAnimatingCurrency(7, 7, Vector3.zero);
				session.Frames(5);
				session.RunUntil(() => Flying(icons) == 0, 120);
				Assert.Equal("3007", hud.CoinsText.text);
				Assert.Equal("47", hud.GemsText.text);
			}
		}

		/// <summary>
		/// The icons shown, not counting the prefab the scene keeps under the pool.
		/// </summary>
		private static int Flying(FloatingAnimations icons)
		{
			// The prefab sits under the pool object, so it is excluded by reference to keep the
			// count at the icons actually shown.
			return icons.GetComponentsInChildren<FloatingImageUIItem>().Count(icon => icon != icons.FloatingImagePrefab);
		}

		[Fact]
		public void RectTransformScalePingPongsBetweenItsValues()
		{
			using (new GameSession())
			{
				var badge = new GameObject("Badge");
				// The object is kept inactive while fields are set, so the component's Awake and
				// OnEnable run with the values in place.
				badge.SetActive(false);
				var scale = badge.AddComponent<AnimateRectTransformScale>();
				scale.TimeToLerp = 0.5f;
				scale.MaxValue = Vector3.one * 2f;
				badge.SetActive(true);

				// Fifteen frames make one 0.5 s lerp up to the maximum of 2, and the next 15
				// frames bring the scale back to 1.
				Engine.Frames(15);
				Assert.Equal(2f, badge.transform.localScale.x, 3);
				Engine.Frames(15);
				Assert.Equal(1f, badge.transform.localScale.x, 3);
			}
		}

		[Fact]
		public void SplashLoadsTheGameSceneAfterItsWait()
		{
			using (new GameSession())
			{
				var splash = new GameObject("Splash").AddComponent<WaitThenLoad>();
				splash.SceneToLoad = SceneConstants.BuildSceneName.Game;

				// No scene is loaded at 85 frames, but one is at 95, so the wait ends between the
				// two.
				Engine.Frames(85);
				Assert.Empty(Engine.LoadedScenes);
				Engine.Frames(10);
				Assert.Equal(new[] { "Game" }, Engine.LoadedScenes);
			}
		}

		[Fact]
		public void InputUiTurnsASecondDraggingFingerIntoAZoom()
		{
			using (new GameSession())
			{
				var input = new GameObject("Input").AddComponent<InputUI>();
				var zooms = new List<ZoomInputData>();
				var pans = new List<PanInputData>();
				input.OnZoomInput += zooms.Add;
				input.OnPanInput += pans.Add;
				var first = new PointerEventData(EventSystem.current) { pointerId = 0, position = new Vector2(400f, 900f) };
				var second = new PointerEventData(EventSystem.current) { pointerId = 1, position = new Vector2(600f, 900f) };

				// The first finger's down and drag start a pan. When the second finger begins to
				// drag, the pan is cancelled and a zoom starts. The 50-pixel move is reported as a
				// ZoomDelta of 50. Lifting the second finger ends the zoom and starts a fresh pan.
				input.OnPointerDown(first);
				input.OnBeginDrag(first);
				input.OnBeginDrag(second);
				second.position = new Vector2(650f, 900f);
				second.delta = new Vector2(50f, 0f);
				input.OnDrag(second);
				input.OnEndDrag(second);

				Assert.Equal(new[] { InputData.InputMode.Start, InputData.InputMode.InProgress, InputData.InputMode.End }, zooms.Select(zoom => zoom.Mode));
				Assert.Equal(50f, zooms[1].ZoomDelta, 3);
				Assert.Equal(new[] { InputData.InputMode.Start, InputData.InputMode.Cancel, InputData.InputMode.Start }, pans.Select(pan => pan.Mode));
			}
		}

		[Fact]
		public void AFadeThatDoesNotLoopKeepsItsEndColour()
		{
			using (new GameSession())
			{
				var label = new GameObject("Label");
				var fade = label.AddComponent<AnimateTextColor>();
				fade.TextToFade = label.AddComponent<Text>();
				fade.FadeTypeMode = AnimateTextColor.FadeType.FadeIn;
				fade.Loop = false;
				fade.EndColor = Color.red;
				fade.TimeToFadeIn = 0.5f;

				// Thirty frames run well past the 0.5 s fade-in. A fade that does not loop must
				// then still hold the end colour.
				Engine.Frames(30);
				Assert.Equal(Color.red, fade.TextToFade.color);
			}
		}

		[Fact]
		public void AFillAnimatedDownEmptiesToItsTarget()
		{
			using (new GameSession())
			{
				var bar = new GameObject("Bar");
				var image = bar.AddComponent<Image>();
				image.type = Image.Type.Filled;
				image.fillAmount = 1f;
				var fill = bar.AddComponent<ImageFillHelper>();
				fill.TimeToFill = 2f;

				fill.AnimateTo(0.2f);
				Engine.Frames(1);
				// After one frame the fill has started down from 1 but not below 0.8. By the later
				// check it rests on the 0.2 target.
				Assert.InRange(image.fillAmount, 0.8f, 1f);
				Engine.Frames(30);
				Assert.Equal(0.2f, image.fillAmount, 3);
			}
		}

		[Fact]
		public void OffsetAnimatorsDestroyTheMaterialCopiesTheyMade()
		{
			using (new GameSession())
			{
				// Made inactive, so the inspector's material can be left out before Awake.
				var belt = new GameObject("Belt");
				var sheet = new GameObject("Sheet");
				belt.SetActive(false);
				sheet.SetActive(false);
				var offset = belt.AddComponent<MaterialOffsetUtil>();
				var steps = sheet.AddComponent<MaterialStepOffsetUtil>();
				// Both materials are left empty before activation, so each component makes its own
				// copy when it wakes.
				offset.MaterialToOffset = steps.MaterialToOffset = null;
				belt.AddComponent<MeshRenderer>();
				sheet.AddComponent<MeshRenderer>();
				belt.SetActive(true);
				sheet.SetActive(true);
				// The copies are captured before destroying the objects. After a frame they
				// compare equal to null under Unity's equality for destroyed objects.
				var materials = new[] { offset.MaterialToOffset, steps.MaterialToOffset };

				UnityEngine.Object.Destroy(belt);
				UnityEngine.Object.Destroy(sheet);
				Engine.Frames(1);
				Assert.All(materials, material => Assert.True(material == null));
			}
		}

		[Fact]
		public void ATypedLinesCompletionCanTypeTheNextLineInTheSameText()
		{
			using (new GameSession())
			{
				var text = new GameObject("Line").AddComponent<TextMeshProUGUI>();
				// The completion callback starts a second line on the same text. The result shows
				// that a line's completion can start typing the next line.
				AutoTextTyper.Instance.SetText(text, "Hi", onComplete: () => AutoTextTyper.Instance.SetText(text, "Bye"));

				Engine.Frames(30);
				Assert.Equal("Bye", text.text);
			}
		}

		[Fact]
		public void TwoTextsTypedAtOnceKeepTheirOwnColours()
		{
			using (new GameSession())
			{
				var red = new GameObject("Red").AddComponent<TextMeshProUGUI>();
				var green = new GameObject("Green").AddComponent<TextMeshProUGUI>();
				// Both texts carry colour tags and are typed over the same frames. Each must end
				// with its full markup and not the other's.
				AutoTextTyper.Instance.SetText(red, "<color=#ff0000>Red</color> one");
				AutoTextTyper.Instance.SetText(green, "<color=#00ff00>Green</color> two");

				Engine.Frames(60);
				Assert.Equal("<color=#ff0000>Red</color> one", red.text);
				Assert.Equal("<color=#00ff00>Green</color> two", green.text);
			}
		}

		[Theory]
		[InlineData("SHA512")]
		[InlineData("SHA256")]
		[InlineData("SHA1")]
		[InlineData("MD5")]
		public void SimpleHashVerifiesItsOwnSaltedHashAndRefusesAChangedOne(string algorithm)
		{
			string hash = SimpleHash.ComputeHash("player-42", algorithm);

			Assert.True(SimpleHash.VerifyHash("player-42", hash, algorithm));
			// Hashing the same input twice gives different strings, yet the first still verifies.
			// This shows a fresh salt is used on each call and read back from the hash.
			Assert.NotEqual(hash, SimpleHash.ComputeHash("player-42", algorithm));
			Assert.False(SimpleHash.VerifyHash("player-43", hash, algorithm));
			byte[] changed = Convert.FromBase64String(hash);
			// Flipping one bit of the decoded hash must make verification fail.
			changed[0] ^= 1;
			Assert.False(SimpleHash.VerifyHash("player-42", Convert.ToBase64String(changed), algorithm));
		}

		/// <summary>
		/// A sample package document with one version, one locale with two keywords, and two in-app
		/// purchases. Only the first purchase carries a price tier, a cleared-for-sale flag and a
		/// screenshot checksum.
		/// </summary>
		private const string METADATA =
			"<package xmlns=\"http://apple.com/itunes/importer\" version=\"software5.4\">" +
			"<provider>Provider</provider><team_id>TEAM1</team_id>" +
			"<software><vendor_id>town</vendor_id><software_metadata app_platform=\"ios\">" +
			"<versions><version string=\"1.0.0\"><locales><locale name=\"en-US\"><title>Town</title>" +
			"<keywords><keyword>forge</keyword><keyword>smith</keyword></keywords></locale></locales></version></versions>" +
			"<in_app_purchases><in_app_purchase><product_id>coins.small</product_id><type>consumable</type>" +
			"<products><product><cleared_for_sale>true</cleared_for_sale><intervals><interval><wholesale_price_tier>1</wholesale_price_tier></interval></intervals></product></products>" +
			"<review_screenshot><file_name>coins.png</file_name><checksum type=\"md5\">abc</checksum></review_screenshot>" +
			"</in_app_purchase><in_app_purchase><product_id>gems.small</product_id></in_app_purchase></in_app_purchases>" +
			"</software_metadata></software></package>";

		[Fact]
		public void AppStoreMetadataRoundTripsThroughTheXmlClasses()
		{
			var serializer = new XmlSerializer(typeof(Xml2CSharp.Package));
			var package = (Xml2CSharp.Package)serializer.Deserialize(new StringReader(METADATA));
			var writer = new StringWriter();
			// The second read is made from the serializer's own output. The assertions therefore
			// check that both reading and writing keep each field.
			serializer.Serialize(writer, package);
			var again = (Xml2CSharp.Package)serializer.Deserialize(new StringReader(writer.ToString()));

			var metadata = again.Software.Software_metadata;
			Assert.Equal("software5.4", again.Version);
			Assert.Equal("ios", metadata.App_platform);
			Assert.Equal("1.0.0", metadata.Versions.Version.String);
			// Assert.Single both checks that there is exactly one locale and returns it for the
			// keyword check.
			var locale = Assert.Single(metadata.Versions.Version.Locales.Locale);
			Assert.Equal(new[] { "forge", "smith" }, locale.Keywords.Keyword);
			Assert.Equal(new[] { "coins.small", "gems.small" }, metadata.In_app_purchases.In_app_purchase.Select(purchase => purchase.Product_id));
			var coins = metadata.In_app_purchases.In_app_purchase[0];
			Assert.Equal("1", coins.Products.Product.Intervals.Interval.Wholesale_price_tier);
			Assert.Equal("md5", coins.Review_screenshot.Checksum.Type);
			Assert.Equal("abc", coins.Review_screenshot.Checksum.Text);
		}
	}
}
