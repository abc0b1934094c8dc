// Stand-in for the image host (futhead.cursecdn.com) that the scripts download player faces and
// club badges from: on loopback, a blank placeholder PNG for each card and club id in data.json,
// 404 for anything else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Threading;

public static class CdnServer
{
    /// <summary>
    /// Starts answering on http://127.0.0.1:port/ and returns at once; a background thread serves
    /// until the returned listener is stopped. Served paths: /static/img/18/players/&lt;Id&gt;.png
    /// and /static/img/18/players_alt/&lt;Id&gt;.png for every card Id, and
    /// /static/img/18/clubs/&lt;Club_Id&gt;.png for every Club_Id of the pool in dataJsonPath.
    /// </summary>
    public static HttpListener Start(int port, string dataJsonPath)
    {
        HashSet<string> paths = ReadPaths(dataJsonPath);
        byte[] png = new UnityEngine.Texture2D(64, 64).EncodeToPNG();

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();

        Thread thread = new Thread(() => Serve(listener, paths, png));
        thread.IsBackground = true;
        thread.Name = "CdnServer";
        thread.Start();
        return listener;
    }

    /// <summary>
    /// The image paths of every card and club in the pool file ({"allRoundData":[{"Id":..,
    /// "Club_Id":..}, ...]}). Ids may be written as strings or numbers.
    /// </summary>
    static HashSet<string> ReadPaths(string dataJsonPath)
    {
        HashSet<string> paths = new HashSet<string>();
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(dataJsonPath)))
        {
            foreach (JsonElement card in doc.RootElement.GetProperty("allRoundData").EnumerateArray())
            {
                string id = Read(card, "Id");
                if (id != null)
                {
                    paths.Add("/static/img/18/players/" + id + ".png");
                    paths.Add("/static/img/18/players_alt/" + id + ".png");
                }

                string clubId = Read(card, "Club_Id");
                if (clubId != null)
                {
                    paths.Add("/static/img/18/clubs/" + clubId + ".png");
                }
            }
        }
        return paths;
    }

    static string Read(JsonElement card, string field)
    {
        JsonElement value;
        if (!card.TryGetProperty(field, out value))
        {
            return null;
        }

        switch (value.ValueKind)
        {
            case JsonValueKind.String:
                return value.GetString();
            case JsonValueKind.Number:
                return value.GetRawText();
            default:
                return null;
        }
    }

    static void Serve(HttpListener listener, HashSet<string> paths, byte[] png)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                // Stopping or closing the listener ends the wait for a request.
                return;
            }

            try
            {
                Answer(context, paths, png);
            }
            catch (Exception)
            {
                // The client went away mid-answer; serve the next request.
            }
        }
    }

    static void Answer(HttpListenerContext context, HashSet<string> paths, byte[] png)
    {
        HttpListenerResponse response = context.Response;
        string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);

        if (context.Request.HttpMethod == "GET" && paths.Contains(path))
        {
            response.StatusCode = 200;
            response.ContentType = "image/png";
            response.ContentLength64 = png.Length;
            response.OutputStream.Write(png, 0, png.Length);
        }
        else
        {
            response.StatusCode = 404;
        }
        response.Close();
    }
}
