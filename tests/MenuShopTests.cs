/*
 * End-to-end tests for the menus and shop drive a scripted Game with clicks, waits and screen
 * dumps, then check the printed screens and the log. RunAccepted starts a game from a command
 * list. Later Run calls continue on the same instance, so the asserts after "wait 5" check that
 * bought items, choices and upgrades are still there. Last cuts the output at the final
 * "textMoney:" so asserts see only the newest screen. RadioAdTests instead calls the in-process
 * game's Automation and Boot objects directly.
 */
using Battle_Royale;
using UnityEngine;
using Xunit;

public class MenuShopTests
{
    // The last menu screen printed: the money bar comes first on every menu screen.
    private static string Last(Game game) => game.Output.Substring(game.Output.LastIndexOf("textMoney:"));

    [Fact]
    public void ShopPagesListItemsBuyAndSelectAndKeepTheChoice()
    {
        // The second "screen" dumps the hokey_pokey confirm dialog, whose title line is asserted
        // below; btnYes then completes that purchase.
        var game = new Game().RunAccepted("click btnShop", "click btnSkins", "screen",
            "click Criminal", "click btnBuy", "click btnSelect",
            "click btnEmodjis", "click hokey_pokey", "click btnBuy", "screen", "click btnYes", "click btnBack", "screen");
        Assert.Contains("Recruit: Recruit In use", game.Output);
        Assert.Contains("Soldier: Soldier 800", game.Output);
        Assert.Contains("title: Buy HOKEY_POKEY?", game.Output);
        Assert.Contains("[btnSkins]", Last(game));
        // The trailing newline pins the value to exactly 0, so a longer number starting with 0
        // cannot match.
        Assert.Contains("textMoney: 0\n", Last(game));

        // After reopening the menus, Criminal shows In use and Recruit only Owned, so the
        // btnSelect choice was kept.
        game.Run("wait 5", "click btnShop", "click btnSkins", "screen", "click btnBack", "click btnEmodjis", "screen");
        Assert.Contains("Criminal: Criminal In use", game.Output);
        Assert.Contains("Recruit: Recruit Owned", game.Output);
        Assert.Contains("hokey_pokey: hokey_pokey In use", Last(game));
        Assert.Contains("wave: wave Owned", Last(game));
        // (?m) makes ^ match at each log line, so no line of the log may start with "Exception: ".
        Assert.DoesNotMatch("(?m)^Exception: ", game.Log);
    }

    [Fact]
    public void MoneyPacksStarterPackAndRestorePurchases()
    {
        var game = new Game().RunAccepted("click btnShop", "click btnCashShop", "screen", "click money_pack_1", "click btnBack", "click btnBack",
            "click btnRestorePurchasing", "wait 3", "click btnCollect", "screen");
        // The pack's priceView prints empty, and the log below reports the store as not
        // initialized.
        Assert.Contains("[money_pack_1]\npriceView: \n", game.Output);
        Assert.Contains("RestorePurchases FAIL. Not initialized.", game.Log);
        Assert.Contains("textMoney: 1010", Last(game));
        Assert.DoesNotContain("[btnRestorePurchasing]", Last(game));

        game.Run("wait 9", "screen", "click buySpecialOffer", "screen");
        Assert.Contains("specialOfferBuyNowPrice: \n", game.Output);
        // 11010 - 1010 = 10000, the money the special offer adds.
        Assert.Contains("textMoney: 11010", Last(game));
        Assert.Contains("radioCount: 24", Last(game));
        Assert.DoesNotContain("[btnRestorePurchasing]", game.Output);
        Assert.DoesNotMatch("(?m)^Exception: ", game.Log);
    }

    // The radio page's Yes starts the device's video; the radio waits for its report (RadioAdTests), which no
    // device gives here, so No leaves without one.
    [Fact]
    public void FreeCashAndRadioForAnAd()
    {
        var game = new Game().RunAccepted("click adsButton", "screen", "click btnClose", "wait 2",
            "click btnBuyRadio", "click btnYes", "wait 2", "click btnNo", "screen");
        Assert.Contains("textMoney: 300", game.Output);
        // The ad message's moneyText shows 10, and 300 + 10 = 310 is the balance asserted next.
        Assert.Contains("moneyText: 10\n[btnClose]", game.Output);
        Assert.Contains("textMoney: 310", Last(game));
        Assert.Contains("radioCount: 3", Last(game));
        Assert.Contains("[btnPlay]", Last(game));
        Assert.DoesNotMatch("(?m)^Exception: ", game.Log);
        // Without an ad provider (this platform) a rewarded ad counts as watched, and only as that.
        int cancelled = 0;
        // The second callback is the cancel path, which EmptyAds must not call.
        new EmptyAds().ShowRewarded(() => { }, () => cancelled++);
        Assert.Equal(0, cancelled);

        // The free cash is credited when the message closes, before its count-up: quitting during it keeps it.
        game = new Game().RunAccepted("click adsButton", "click btnClose", "key Escape");
        // Continuing after Escape and waiting shows 310, so the 10 was kept although the count-up
        // was cut short.
        game.Run("wait 5", "screen");
        Assert.Contains("textMoney: 310", game.Output);
    }

    [Fact]
    public void UpgradesCostMoneyRaiseTheLevelAndAreSaved()
    {
        var game = new Game().RunAccepted("click btnShop", "click btnCashShop", "click money_pack_3", "click btnBack",
            "click btnUpgrade", "click UpgradeMelees", "click btnYes", "click vehiclesTabBtn", "click HackBaggy", "click btnYes", "screen");
        // 2100 remains after the 600 melee upgrade and the 1200 HackBaggy upgrade, so 3900 was on
        // hand before them.
        Assert.Contains("textMoney: 2100", Last(game));
        Assert.Contains("HackBaggyPrice: 1200\nperText: 10%\npercText: 40%\ntimeText: 4s", Last(game));

        game.Run("wait 5", "click btnUpgrade", "screen", "click vehiclesTabBtn", "screen");
        // After reopening the menu, stats show +1%, so the melee level bought earlier is still
        // there.
        Assert.Contains("UpgradeMeleesPrice: 600\nheaderText: \nstats: +1%", game.Output);
        Assert.Contains("HackBaggyPrice: 1200", Last(game));
        Assert.DoesNotMatch("(?m)^Exception: ", game.Log);
    }

    [Fact]
    public void NotEnoughMoneyIsRefusedNoKeepsTheMoneyAndTheTopLevelEndsUpgrades()
    {
        var game = new Game().RunAccepted("click btnShop", "click btnSkins", "click Soldier", "click btnBuy", "screen",
            "click btnClose", "click btnBack", "click btnEmodjis", "click hokey_pokey", "click btnBuy", "click btnNo", "screen");
        // 300 on hand is less than Soldier's 800, so the buy is refused, and the balance below is
        // unchanged.
        Assert.Contains("title: Not enough money\nmessage: You need 800 to buy Soldier", game.Output);
        Assert.Contains("textMoney: 300", Last(game));
        Assert.Contains("hokey_pokey: hokey_pokey 300", Last(game));

        game.Run("wait 5", "click btnShop", "click btnCashShop", "click money_pack_4", "click money_pack_1", "click btnBack",
            "click btnUpgrade", "click UpgradeMelees", "click btnYes", "click UpgradeMelees", "click btnYes", "click UpgradeMelees",
            "click btnYes", "click UpgradeMelees", "click btnYes", "click UpgradeMelees", "click btnYes", "screen");
        // Five melee upgrades leave 10 and stats at +5%.
        Assert.Contains("textMoney: 10\n", Last(game));
        Assert.Contains("stats: +5%", Last(game));
        // At +5% the UpgradeMelees entry no longer appears, so no sixth upgrade can be bought.
        Assert.DoesNotContain("[UpgradeMelees]", Last(game));
    }
}

/// <summary>
/// xUnit runs tests in one named collection one after another, not in parallel.
/// </summary>
[Collection("InProcessGame")]
public class RadioAdTests
{
    // Job 7: the video's report of success (handleReward) gives the one radio and returns to the main menu.
    [Fact]
    public void RadioComesWhenTheVideoReportsSuccess()
    {
        Game.StartHere();
        Automation.Click("btnBuyRadio");
        Automation.Click("btnYes");
        // The radio count is read before the reward, so the assert can show one radio added to 3.
        int before = Boot.Data.Profile.radios;
        // Calls the reward handler directly with "true", standing in for the device's success
        // report.
        Boot.UIRoot.handleReward("true");
        string screen = Automation.Screen();
        // The screen is captured and the engine loop reset before any assert, so a failing assert
        // cannot skip the reset.
        EngineLoop.Reset();
        Assert.Equal(3, before);
        Assert.Contains("radioCount: 4", screen);
        Assert.Contains("[btnPlay]", screen);
    }
}
