/*
 * Covers the pack shop. Each of four packs opens either for coins or after a rewarded video, and
 * each video button then cools down. Scripted dialog answers (OK, Cancel) and ad results
 * (finished, skipped, failed) follow the click that raises them. Item and Video find a pack's info
 * and video children by index. Packs reads the method each opened pack calls, so an empty result
 * means no pack was granted.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PackShopTests
{
    /// <summary>
    /// Scene path prefix of the regular shop grid.
    /// </summary>
    const string Shop = "UIRoot/packShoppage/pack_shop_grid_regular/";

    static Transform Item(string name) { return PackManager.instance.pack_shop_grid_regular.transform.Find(name); }

    /// <summary>
    /// The video button is the fourth child of the item's info child.
    /// </summary>
    static Transform Video(string name) { return Item(name).GetChild(1).GetChild(3); }

    static string[] Packs()
    {
        return PackManager.instance.pack_grid.transform.Cast<Transform>()
            .Select(p => p.GetComponent<UIEventTrigger>().onClick[0].methodName).ToArray();
    }

    [Fact]
    public void TheShopListsFourPacksWithTheirCoinAndVideoButtons()
    {
        Game.Start();
        // show prints the grid's tree; exactly eight of its lines must end with " *".
        string shown = Game.Play("call MainMenyManager.OpenPacksShop", "show " + Shop.TrimEnd('/'));

        var expected = new[] { ("SPECIAL PACK", "100000"), ("GOLD PREMIUM", "50000"), ("GOLD RARE", "20000"), ("GOLD", "10000") };
        Assert.Equal(expected.Select(e => e.Item1), PackManager.instance.pack_shop_grid_regular.transform.Cast<Transform>().Select(t => t.name));
        // Each item shows its name label, its price under child 2, and an idle video label reading
        // Video?.
        foreach (var (name, price) in expected)
        {
            Transform info = Item(name).GetChild(1);
            Assert.Equal(name, info.GetChild(0).GetComponent<UILabel>().text);
            Assert.Equal(price, info.GetChild(2).GetChild(1).GetComponent<UILabel>().text);
            Assert.Equal("Video?", Video(name).GetChild(0).GetComponent<UILabel>().text);
        }
        Assert.Equal(8, shown.Split('\n').Count(l => l.EndsWith(" *")));
    }

    [Fact]
    public void BuyingAPackTakesAndSavesTheCoinsAndOpensItThenReturnsToTheShop()
    {
        string folder = Game.Start();
        // 30000 coins leave 10000 after buying a 20000 pack.
        PlayerManager.instance.gold = 30000;

        string shown = Game.Play("call MainMenyManager.OpenPacksShop", "click " + Shop + "GOLD RARE/info/coin", "OK", "wait 1");

        Assert.Contains("[dialog] : Spend 20000 coins to open this pack? [Cancel/OK]", shown);
        Assert.Equal(10000, PlayerManager.instance.gold);
        UIManager ui = UIManager.instance;
        // Every coin label mirrors the new balance.
        Assert.All(new[] { ui.gold_label, ui.gold_label_pack_shop, ui.gold_label_store, ui.gold_label_squad_building }, l => Assert.Equal("10000", l.text));
        Assert.True(MainMenyManager.instance.packsPage.activeSelf);
        Assert.False(MainMenyManager.instance.packShoppage.activeSelf);
        Assert.Equal(new[] { "OpenGoldPackRegular" }, Packs());

        string pack = PackManager.instance.pack_grid.transform.GetChild(0).name;
        // Opens the pack, waits for the reveal, taps the best card and finishes, which returns to
        // the shop.
        Game.Play("click UIRoot/packsPage/pack_grid/" + pack, "wait 12", "click UIRoot/packsPage/best_player_pack(Clone)", "wait 1", "click UIRoot/packsPage/finishButton");

        // The pack yields 9 cards. They, and the 10000 balance, are still there after a restart.
        Assert.Equal(9, SaveLoadCards.instance.cardToSave.Count);
        Assert.True(MainMenyManager.instance.packShoppage.activeSelf);
        Assert.False(MainMenyManager.instance.packsPage.activeSelf);
        Game.Start(folder);
        Assert.Equal(10000, PlayerManager.instance.gold);
        Assert.Equal(9, SaveLoadCards.instance.cardToSave.Count);
    }

    [Fact]
    public void AWatchedVideoOpensThePackAndStartsTheCoolDown()
    {
        Game.Start();

        // Clicking the pack name rather than the coin offers the video; finished completes the ad.
        string shown = Game.Play("call MainMenyManager.OpenPacksShop", "click " + Shop + "SPECIAL PACK/info/SPECIAL PACK", "OK", "finished", "wait 1");

        Assert.Contains("[dialog] : Watch a video to open this pack? [Cancel/OK]", shown);
        Assert.Contains("[ads] rewardedVideo", shown);
        Assert.True(MainMenyManager.instance.packsPage.activeSelf);
        Assert.Equal(new[] { "OpenLegendRegular" }, Packs());
        Assert.Equal(HelperUnityEngine.instance.HexToColor("C235FF"), PackManager.instance.pack_grid.transform.GetChild(0).GetComponent<UISprite>().color);
        Assert.False(Video("SPECIAL PACK").GetComponent<BoxCollider>().enabled);
        // The cool-down start is stored in PlayerPrefs. No coins change, so the fresh game's
        // balance stays 0.
        Assert.NotEqual("0", PlayerPrefs.GetString("SPECIALPACK", "0"));
        Assert.Equal(0, PlayerManager.instance.gold);
    }

    [Fact]
    public void NotEnoughCoinsAndCancelSpendNothing()
    {
        Game.Start();
        PlayerManager.instance.gold = 9999;

        string shown = Game.Play("call MainMenyManager.OpenPacksShop", "click " + Shop + "GOLD/info/coin");
        Assert.Contains("[toast] Not enough coins", shown);
        Assert.DoesNotContain("[dialog]", shown);

        PlayerManager.instance.gold = 10000;
        // Both Cancel answers leave coins, packs and the video button untouched, and no ad starts.
        shown = Game.Play("click " + Shop + "GOLD/info/coin", "Cancel", "click " + Shop + "GOLD/info/GOLD", "Cancel", "wait 1");

        Assert.Contains("Spend 10000 coins", shown);
        Assert.DoesNotContain("[ads]", shown);
        Assert.Equal(10000, PlayerManager.instance.gold);
        Assert.Empty(Packs());
        Assert.True(MainMenyManager.instance.packShoppage.activeSelf);
        Assert.True(Video("GOLD").GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void ASkippedOrFailedVideoGivesNoPackButEachButtonCoolsDownForItsTime()
    {
        Game.Start();
        string shown = Game.Play("call MainMenyManager.OpenPacksShop",
            "click " + Shop + "SPECIAL PACK/info/SPECIAL PACK", "OK", "skipped",
            "click " + Shop + "GOLD PREMIUM/info/GOLD PREMIUM", "OK", "failed",
            "click " + Shop + "GOLD RARE/info/GOLD RARE", "OK", "skipped",
            "click " + Shop + "GOLD/info/GOLD", "OK", "skipped", "wait 1");

        // Each attempt starts one ad, and a skipped or failed ad grants nothing.
        Assert.Equal(4, shown.Split('\n').Count(l => l == "[ads] rewardedVideo"));
        Assert.Empty(Packs());
        Assert.True(MainMenyManager.instance.packShoppage.activeSelf);
        foreach (var (name, hours) in new[] { ("SPECIAL PACK", 16), ("GOLD PREMIUM", 8), ("GOLD RARE", 12), ("GOLD", 4) })
        {
            // Parses the "h m s" label into seconds, which must lie within one minute below the
            // pack's hours. For GOLD, 3h 59m 30s is 14370, inside 14340 to 14400.
            int[] left = Video(name).GetChild(0).GetComponent<UILabel>().text.Split('h', 'm', 's').Take(3).Select(int.Parse).ToArray();
            Assert.InRange(left[0] * 3600 + left[1] * 60 + left[2], hours * 3600 - 60, hours * 3600);
        }
    }

    [Fact]
    public void TheCoolDownBlocksTapsAcrossARestartAndThenEnds()
    {
        string folder = Game.Start();
        Game.Play("call MainMenyManager.OpenPacksShop", "click " + Shop + "GOLD/info/GOLD", "OK", "skipped");
        Game.Start(folder);
        Game.Play("call MainMenyManager.OpenPacksShop", "wait 1");

        // After the restart the GOLD cool-down still blocks the dialog.
        Assert.DoesNotContain("[dialog]", Game.Play("click " + Shop + "GOLD/info/GOLD"));
        VideoTimer timer = Video("GOLD").GetComponent<VideoTimer>();
        UILabel label = Video("GOLD").GetChild(0).GetComponent<UILabel>();
        // Back-dating lastVideoViewed by 0.3 s leaves 3h 59m 59s of the 4 hours once the timer
        // ticks.
        timer.lastVideoViewed = (ulong)(DateTime.Now - TimeSpan.FromSeconds(0.3)).Ticks;
        Game.Play("wait 0");
        Assert.Equal("3h 59m 59s", label.text);

        // Once more than 4 hours have passed, the label returns to Video? and the dialog opens
        // again.
        timer.lastVideoViewed = (ulong)(DateTime.Now - TimeSpan.FromHours(4) - TimeSpan.FromSeconds(1)).Ticks;
        Game.Play("wait 0");

        Assert.Equal("Video?", label.text);
        Assert.Contains("Watch a video to open this pack?", Game.Play("click " + Shop + "GOLD/info/GOLD", "Cancel"));
    }
}
