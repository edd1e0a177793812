/*
 * Checks the shop against the shared gm: buying with coins and diamonds, single-use revives and
 * bombs, coin colour levels during a run, switching between owned worlds, cash purchases through
 * the IAP catalogue and practice mode. Tests set the bank or saved PlayerPrefs first, act through
 * ShopManager or UIManager, then step PlayerLoop and read state and saved keys back. Die is the
 * shared way to end a run before using the revive and bomb.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Item = ShopManager.item;
using MG = GameManager.minigameType;
using World = AmbientManager.world;

public class ShopTests : GameTest
{
	ShopManager shop => ShopManager.instance;
	UIManager ui => UIManager.instance;

	/// <summary>
	/// Steps single frames until player 0 is no longer alive, giving up after 3600, then runs 5.1
	/// more before the caller acts.
	/// </summary>
	void Die ()
	{
		for (int i = 0; i < 3600 && gm.currentMinigameManager.players [0].isAlive; i++)
			PlayerLoop.Frame ();
		PlayerLoop.Run (5.1f);
	}

	[Fact]
	public void ShopButtonsSpendTheBankOnlyWhenItIsEnoughAndSave ()
	{
		// The purchases that go through empty 6500 coins and 3 diamonds exactly, so the bomb and
		// London find nothing left and change nothing.
		gm.TotalCoins = 6500;
		gm.TotalDiamonds = 3;
		foreach (Item item in new[] { Item.MAGNET, Item.MAGNET_IMPROVED, Item.COINCOLOR, Item.FULL_SHIELD, Item.REVIVE, Item.BOMB, Item.LONDON })
			shop.Buy (item);
		Assert.Equal ((1, 1, true, 1, 0, false), (gm.MagnetLevel, gm.CoinColorLevel, gm.IsFullShieldActive, shop.ReviveCount, shop.BombCount, gm.HasLondon));
		Assert.Equal ((0, 0), (gm.TotalCoins, gm.TotalDiamonds));
		Assert.Equal (1f, gm.curMagnetSpawnProc);
		// Magnet level, shield, revive count and bank are already saved to PlayerPrefs after
		// buying.
		Assert.Equal (new[] { 1, 1, 1, 0 }, new[] { "MagnetLevel", "HasFullShield", "ReviveCount", "TotalCoins" }.Select (k => PlayerPrefs.GetInt (k)));
		// At maxPowerupLevel, 5 here, a magnet purchase neither raises the level nor takes the 500
		// coins.
		gm.MagnetLevel = gm.maxPowerupLevel;
		gm.TotalCoins = 500;
		shop.Buy (Item.MAGNET);
		Assert.Equal ((5, 500), (gm.MagnetLevel, gm.TotalCoins));
	}

	[Fact]
	public void TheSingleUseItemsAreUsedUpAndReviveOnlyAsOftenAsAGameAllows ()
	{
		// Two revives and one bomb are owned, but the second UseRevive in the same game leaves the
		// state at MENU and the count at 1.
		shop.reviveCount = 2;
		shop.bombCount = 1;
		Play ();
		Die ();
		ui.UseRevive ();
		Assert.Equal (GameManager.gameState.PLAYING, gm.currentGameState);
		Die ();
		Assert.True (ui.singleUseRevive.activeSelf);
		ui.UseRevive ();
		Assert.Equal (GameManager.gameState.MENU, gm.currentGameState);
		// The bomb is spent from the same menu, turning on the bomb boost and dropping its count
		// to 0.
		ui.UseBomb ();
		Assert.True (gm.isBombBoostActive);
		Assert.Equal ((1, 0), (shop.ReviveCount, shop.BombCount));
		Assert.Equal (1, PlayerPrefs.GetInt ("ReviveCount"));
	}

	[Fact]
	public void ASavedCoinColourLevelLaysYellowCoinsThenBlueOnesWorthMore ()
	{
		// Level 2 is saved before rebuilding so startup reads it; seeding Random keeps the coin
		// layout repeatable.
		PlayerPrefs.SetInt ("CoinColorLevel", 2);
		gm = Scene.Build ();
		Random.seed = 1;
		PlayerLoop.Frame ();
		Play ();
		gm.ForcedInvincibility = true;
		// For the first 3 only yellow coins come; the test then runs 90 more before looking for
		// blue ones.
		PlayerLoop.Run (3f);
		Assert.Equal (1f, gm.yCoinProc);
		PlayerLoop.Run (90f);
		int expected = gm.singleCoins, blue = 0;
		for (int i = 0; i < 3000 && blue == 0; i++) {
			// Coins active on any track before a frame that are inactive after it and not back
			// under the item pool count as picked up: blue ones, using coinMats [1], are worth 2,
			// others 1. A null from CoinsOn counts as no coins.
			List<GameObject> laid = gm.levelManager.trackList.SelectMany (t => gm.levelManager.CoinsOn (t) ?? new List<GameObject> ()).Where (c => c.activeSelf).ToList ();
			PlayerLoop.Frame ();
			foreach (GameObject coin in laid.Where (c => !c.activeSelf && c.transform.parent != gm.poolManagerItems.mTransform)) {
				bool isBlue = coin.GetComponent<Renderer> ().sharedMaterial == gm.coinMats [1];
				blue += isBlue ? 1 : 0;
				expected += isBlue ? 2 : 1;
			}
		}
		// At least one blue coin must turn up within 3000 frames, and the counted total must match
		// singleCoins exactly.
		Assert.True (blue > 0);
		Assert.Equal (expected, gm.singleCoins);
	}

	[Fact]
	public void AWorldOwnedIsChosenFromTheShopAndTheOneLeftIsHidden ()
	{
		// Choosing London before owning it leaves Barcelona; after buying it with 5000 coins the
		// choice switches the world and gm.poolManager to London's pool.
		PoolManager barcelona = gm.poolManager, london = shop.worldPools [(int)World.London];
		Transform barcelonaSky = barcelona.skybox;
		shop.ChooseWorld (World.London);
		Assert.Equal (World.Barcelona, AmbientManager.Instance.currentWorld);
		gm.TotalCoins = 5000;
		shop.Buy (Item.LONDON);
		shop.ChooseWorld (World.London);
		Assert.Equal (World.London, AmbientManager.Instance.currentWorld);
		Assert.Same (london, gm.poolManager);
		// Barcelona's pool, skybox and the sea animator are hidden; London shows its pool and
		// skybox but not its sea.
		Assert.False (barcelona.gameObject.activeSelf || barcelonaSky.gameObject.activeSelf || AmbientManager.Instance.seaAnimator.gameObject.activeSelf);
		Assert.True (london.gameObject.activeInHierarchy && london.skybox.gameObject.activeInHierarchy);
		Assert.False (london.sea.gameObject.activeInHierarchy);
		// After 1.6 the common and powerup panels are back; returning to Barcelona shows its sky
		// and sea and hides London's sky.
		PlayerLoop.Run (1.6f);
		Assert.True (ui.shopCommon.activeSelf && ui.shopPowerups.activeSelf);
		shop.ChooseWorld (World.Barcelona);
		PlayerLoop.Run (1.6f);
		Assert.True (barcelonaSky.gameObject.activeSelf && barcelona.sea.gameObject.activeSelf);
		Assert.False (london.skybox.gameObject.activeSelf);
	}

	[Fact]
	public void CashButtonsShowTheStorePriceAndBuyOnlyWhatIsPaid ()
	{
		// With an empty catalogue a cash button does nothing, not even the buying popup.
		shop.BuyWithCash ("coins_tier2");
		Assert.False (ui.popupBuying.activeSelf);
		foreach (string sku in new[] { "coins_tier2", "superpower_unlockpractice" })
			IAP.AddToCatalogue (new IAPProduct { productId = sku, price = "1,99 €", priceValue = 1.99f, currencyCode = "EUR" });
		// One frame after products are added, the price label named by each sku shows the store's
		// price string.
		PlayerLoop.Frame ();
		Assert.Equal ("1,99 €", shop.cashPriceLabels.First (l => l.name == "coins_tier2").text);
		// While purchases are unpaid the popup opens, then the next frame swaps it for the error
		// popup and no coins are given.
		shop.BuyWithCash ("coins_tier2");
		Assert.True (ui.popupBuying.activeSelf);
		PlayerLoop.Frame ();
		Assert.True (ui.popupBuyingError.activeSelf && gm.TotalCoins == 0);
		ui.HidePopupBuyingError ();
		Assert.False (ui.popupBuyingError.activeSelf);
		// Once paid, coins_tier2 gives 3000 coins and the practice sku sets HasPractice;
		// coins_tier9 is not in the catalogue, its handler count stays 0, and the error popup ends
		// up shown.
		IAP.SetPaid (true);
		shop.BuyWithCash ("coins_tier2");
		shop.BuyWithCash ("superpower_unlockpractice");
		int handled = 0;
		InAppManager.Instance.PurchaseConsumable (new Price { sku = "coins_tier9" }, () => handled++);
		PlayerLoop.Frame ();
		Assert.Equal ((3000, true, 0), (gm.TotalCoins, gm.HasPractice, handled));
		Assert.True (ui.popupBuyingError.activeSelf && !ui.popupBuying.activeSelf);
	}

	[Fact]
	public void PracticeOpensOnlyWhenBoughtAndLeavesToTheMenusDiscipline ()
	{
		// Practice is refused until HasPractice is set; after that the last Practice call picks
		// the minigame, and BackToMenu ends practice and restores MINIGAME02, the one chosen
		// before.
		ui.Practice (MG.MINIGAME04);
		Assert.False (gm.practiceMode);
		gm.HasPractice = true;
		gm.ChangeMinigame (MG.MINIGAME02, true, true);
		ui.Practice (MG.MINIGAME04);
		ui.Practice (MG.MINIGAME01);
		Assert.True (gm.practiceMode);
		Assert.Equal (MG.MINIGAME01, gm.currentMinigameType);
		Play ();
		PlayerLoop.Run (2f);
		ui.BackToMenu ();
		Assert.False (gm.practiceMode);
		Assert.Equal (MG.MINIGAME02, gm.currentMinigameType);
	}
}
