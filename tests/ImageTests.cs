/*
 * Checks how player faces, card pictures and club badges are fetched over HTTP and cached on disk,
 * with the image host redirected to a local listener through the WWW_HOSTS environment variable.
 * FreePort finds an unused loopback port. WithHost sets the variable for the length of a body,
 * then restores it and closes the listener. WithCdn pairs that with a CdnServer that serves the
 * pool in data.json. Game.Start returns the save folder, and passing it to a later start reuses
 * the same cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ImageTests
{
    /// <summary>
    /// The card pool file that the stub server serves from.
    /// </summary>
    static string Pool { get { return Path.Combine(Application.streamingAssetsPath, "data.json"); } }

    static int FreePort()
    {
        // Port 0 lets the OS pick a free port, which is read back and released. Another process
        // could take it before the host binds.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Runs body with the image host pointed at the given host on 127.0.0.1:port, then stops that host.</summary>
    static void WithHost(int port, HttpListener host, Action body)
    {
        // Keeps the earlier value, possibly null, so it is restored even if body throws.
        string old = Environment.GetEnvironmentVariable("WWW_HOSTS");
        Environment.SetEnvironmentVariable("WWW_HOSTS", "futhead.cursecdn.com=127.0.0.1:" + port);
        try { body(); }
        finally
        {
            Environment.SetEnvironmentVariable("WWW_HOSTS", old);
            // Closing the listener stops its server, so any later request to that port fails.
            host.Close();
        }
    }

    static void WithCdn(Action body)
    {
        int port = FreePort();
        WithHost(port, CdnServer.Start(port, Pool), body);
    }

    /// <summary>
    /// Child index selects the picture: 3 is the face and 5 is the club badge on the player prefab.
    /// </summary>
    static UITexture Picture(GameObject card, int child) { return card.transform.GetChild(child).GetComponent<UITexture>(); }

    [Fact]
    public void UpdatingFacesFetchesAndCachesThenReadsTheCache()
    {
        // Offline first: the blank faces are shown but not cached, so the next start fetches them.
        string folder = Game.Start();
        // With no host redirected, the downloads fail. After 12 s the window is closed and no face
        // file exists.
        Game.Play("wait 12");
        Assert.False(FaceDownloader.instance.download_window.activeSelf);
        Assert.DoesNotContain(PlayerGenerator.instance.allRoundData, c => File.Exists(Path.Combine(folder, c.Id)));
        WithCdn(() =>
        {
            Game.Start(folder);
            Game.Play("wait 1");
            // One second in, the download window is open and shows its progress text.
            Assert.True(FaceDownloader.instance.download_window.activeSelf);
            Assert.StartsWith("Connecting to database. Updating players... ", FaceDownloader.instance.download_count_label.text);
            Game.Play("wait 12");
        });
        RoundData[] cards = PlayerGenerator.instance.allRoundData;
        Assert.False(FaceDownloader.instance.download_window.activeSelf);
        // When done, progress reads n / n; a pool of 320 cards would show 320 / 320.
        Assert.Equal("Connecting to database. Updating players... " + cards.Length + " / " + cards.Length, FaceDownloader.instance.download_count_label.text);
        Assert.Equal(cards.Length, PlayerGenerator.instance.playerData.Count);
        for (int i = 0; i < cards.Length; i++)
        {
            // playerData follows allRoundData order, one entry per card. Each face is 64 pixels
            // wide and saved under its Id.
            Assert.Equal(cards[i].Id, PlayerGenerator.instance.playerData[i].id);
            Assert.Equal(64, PlayerGenerator.instance.playerData[i].player_face.width);
            Assert.True(File.Exists(Path.Combine(folder, cards[i].Id)));
        }

        // Host gone: offline a face would be a blank 8x8, so 64x64 faces come from the cache.
        Game.Start(folder);
        Game.Play("wait 7");
        Assert.False(FaceDownloader.instance.download_window.activeSelf);
        Assert.All(PlayerGenerator.instance.playerData, d => Assert.Equal(64, d.player_face.width));
    }

    [Fact]
    public void CardPicturesShowTheDownloadAndPlayerEmptyOnError()
    {
        WithCdn(() =>
        {
            Game.Start();
            GameObject screen = MainMenyManager.instance.mainMenu;
            GameObject known = NGUITools.AddChild(screen, Resources.Load("Players/player") as GameObject);
            GameObject unknown = NGUITools.AddChild(screen, Resources.Load("Players/player") as GameObject);
            GameObject club = NGUITools.AddChild(screen, Program.instance.club);
            // The club picture's URL is set directly, before the component fetches it.
            club.GetComponent<PlayerClub>().playerFaceURL = "http://futhead.cursecdn.com/static/img/18/clubs/117.png";
            Manager.instance.StartCoroutine(known.transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage("201007"));
            Manager.instance.StartCoroutine(known.transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage("117"));
            // Unknown Ids have no image on the stub server. The face falls back to player_empty,
            // the badge stays null, and the Id is logged.
            Manager.instance.StartCoroutine(unknown.transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage("999999"));
            Manager.instance.StartCoroutine(unknown.transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage("999"));

            string printed = Game.Play("wait 1");

            Assert.Equal(64, Picture(known, 3).mainTexture.width);
            Assert.Equal(64, Picture(known, 5).mainTexture.width);
            Assert.Equal(64, club.GetComponent<UITexture>().mainTexture.width);
            Assert.Equal("player_empty", Picture(unknown, 3).mainTexture.name);
            Assert.Null(Picture(unknown, 5).mainTexture);
            Assert.Contains("[log] 999", printed);
        });
    }

    [Fact]
    public void IdsWithPComeFromPlayersAlt()
    {
        int port = FreePort();
        HttpListener recorder = new HttpListener();
        recorder.Prefixes.Add("http://127.0.0.1:" + port + "/");
        recorder.Start();
        List<string> paths = new List<string>();
        // A background loop records each requested path and answers 404. GetContext throws once
        // the listener is closed, and that ends the loop.
        Task.Run(() =>
        {
            while (recorder.IsListening)
            {
                HttpListenerContext context;
                try { context = recorder.GetContext(); } catch (Exception) { return; }
                lock (paths) paths.Add(context.Request.Url.AbsolutePath);
                context.Response.StatusCode = 404;
                context.Response.Close();
            }
        });
        WithHost(port, recorder, () =>
        {
            Game.Start();
            // Startup requests every pool face first, so the recorded paths begin with one per
            // card.
            Game.Play("wait 12");
            GameObject card = NGUITools.AddChild(MainMenyManager.instance.mainMenu, Resources.Load("Players/player") as GameObject);
            Manager.instance.StartCoroutine(card.transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage("p91066"));
            Manager.instance.StartCoroutine(card.transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage("201007"));
        });

        List<string> expected = PlayerGenerator.instance.allRoundData
            .Select(c => "/static/img/18/" + (c.Id.Contains("p") ? "players_alt/" : "players/") + c.Id + ".png").ToList();
        expected.Add("/static/img/18/players_alt/p91066.png");
        expected.Add("/static/img/18/players/201007.png");
        // Makes sure the pool itself contains an alt Id, so both branches are exercised.
        Assert.Contains(expected, p => p.Contains("players_alt/"));
        // Locks the same list as the recorder thread. The request order has to match the expected
        // order exactly.
        lock (paths) Assert.Equal(expected, paths);
    }

    [Fact]
    public void ClubDownloaderWritesEveryBadgeIntoItsFolder()
    {
        string folder = null;
        WithCdn(() =>
        {
            folder = Game.Start();
            // add attaches a ClubDownloader component, and the 14 s wait lets it finish.
            Game.Play("add ClubDownloader", "wait 14");
        });

        // Every distinct club in the pool must have a decodable PNG, 64 pixels wide, named by its
        // Club_Id.
        foreach (string clubId in PlayerGenerator.instance.allRoundData.Select(c => c.Club_Id).Distinct())
        {
            Texture2D badge = new Texture2D(1, 1);
            Assert.True(badge.LoadImage(File.ReadAllBytes(Path.Combine(folder, clubId + ".png"))));
            Assert.Equal(64, badge.width);
        }
    }

    [Fact]
    public void ThePoolLoadsOnceAndOutlastsASceneLoad()
    {
        Game.Start();
        PlayerGenerator kept = PlayerGenerator.instance;
        Assert.Equal(kept.allRoundData.Length, kept.playerData.Count);

        // Restart reloads the scene. The same generator must survive, with no second root named
        // PlayerGenerator.
        Game.Play("call OptionsManager.Restart", "wait 1");

        Assert.Same(kept, PlayerGenerator.instance);
        Assert.Single(Engine.Roots, r => r.name == "PlayerGenerator");
        Assert.True(kept.allRoundData.Length > 300);
    }
}
