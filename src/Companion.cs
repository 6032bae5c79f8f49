/*
 * Runs a loopback HTTP server: the listener's callback thread only queues requests, and Update
 * answers them, so the trackers read game objects from the frame loop. Awake must run first,
 * because it applies the Harmony patches and starts the listener. Each Update refreshes the raid
 * fields in WorldState, then drains the whole queue. Each request is routed by path to a tracker
 * or to the /world JSON built here. The boss-kill postfix fills BossesDefeated, which /world
 * reports.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;

namespace TheRavensCall
{
    /// <summary>
    /// The plugin: serves the trackers as JSON on a local HTTP API, answered on the game's
    /// main thread, and holds the helpers they share.
    /// </summary>
    [BepInPlugin(PluginGuid, nameof(TheRavensCall), "1.0.0")]
    public class Companion : BaseUnityPlugin
    {
        public const string PluginGuid = "com." + nameof(TheRavensCall);
        public const int    Port       = 7777;

        internal static ManualLogSource Log;
        internal static readonly List<string> BossesDefeated = new List<string>();

        /// <summary>
        /// The listener's thread fills this queue and Update empties it, so it needs a concurrent
        /// collection.
        /// </summary>
        private static readonly ConcurrentQueue<HttpListenerContext> Requests = new ConcurrentQueue<HttpListenerContext>();
        private HttpListener listener;

        private void Awake()
        {
            Log = Logger;
            new Harmony(PluginGuid).PatchAll();

            listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        // Runs on the listener's thread: only queues the request for Update.
        private void OnRequest(System.IAsyncResult result)
        {
            Requests.Enqueue(listener.EndGetContext(result));
            // Re-arming here is what keeps serving; without it only the first request would ever
            // be answered.
            listener.BeginGetContext(OnRequest, null);
        }

        private void Update()
        {
            RandomEvent raid = RandEventSystem.instance != null ? RandEventSystem.instance.GetActiveEvent() : null;
            // This is refreshed on every frame before any request is answered, so /world shows the
            // event active at that frame, with "" as the type when there is none.
            WorldState.RaidActive = raid != null;
            WorldState.RaidType   = raid != null ? raid.m_name : "";

            while (Requests.TryDequeue(out HttpListenerContext context)) Answer(context);
        }

        private static void Answer(HttpListenerContext context)
        {
            Player player = Player.m_localPlayer;
            string json;
            // Only the path is matched, so a query string is ignored: "/boat?x=1" still goes to
            // the boat tracker.
            switch (context.Request.Url.AbsolutePath)
            {
                case "/boat":    json = BoatTracker.GetJson(player); break;
                // With no local player the chests are asked for with player ID 0.
                case "/chests":  json = ChestTracker.GetJson(player != null ? player.GetPlayerID() : 0L); break;
                case "/pins":    json = MapPinTracker.GetJson(); break;
                case "/recipes": json = RecipeDumper.BuildJson(); break;
                case "/world":
                    string bosses = string.Join(",", BossesDefeated.Select(b => $"\"{Esc(b)}\""));
                    json = $"{{\"raid_active\":{B(WorldState.RaidActive)},\"raid_type\":\"{Esc(WorldState.RaidType)}\"," +
                           $"\"bosses_defeated\":[{bosses}]}}";
                    break;
                default:
                    context.Response.StatusCode = 404;
                    json = "{\"error\":\"not found\"}";
                    break;
            }

            context.Response.ContentType = "application/json; charset=utf-8";
            // The status stays at its default of 200 unless the default branch set 404; Close
            // writes the body and ends the response.
            context.Response.Close(Encoding.UTF8.GetBytes(json), false);
        }

        /// <summary>
        /// Backslashes must be doubled first, or the backslash put in front of each quote would be
        /// doubled too; "Cave" in quotes becomes \"Cave\".
        /// </summary>
        internal static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\"", "\\\"");
        /// <summary>
        /// The invariant culture keeps the decimal point a dot in every locale: 2.5 gives "2.5" and
        /// 500 gives "500.0".
        /// </summary>
        internal static string F(float f)    => f.ToString("F1", CultureInfo.InvariantCulture);
        /// <summary>
        /// bool.ToString would give "True", which is not a JSON literal.
        /// </summary>
        internal static string B(bool b)     => b ? "true" : "false";
        internal static string Loc(string s) => Localization.instance.Localize(s);
    }

    /// <summary>
    /// Records each boss killed, once, by its key.
    /// </summary>
    [HarmonyPatch(typeof(Character), "OnDeath")]
    internal static class BossKillPatch
    {
        private static void Postfix(Character __instance)
        {
            // "Bonemass(Clone)" and "Bonemass" both become "Bonemass" before Resolve. A null key
            // skips the kill, and the Contains check keeps each boss in the list once.
            string key = BossKeys.Resolve(__instance.gameObject.name.Replace("(Clone)", "").Trim());
            if (key != null && !Companion.BossesDefeated.Contains(key)) Companion.BossesDefeated.Add(key);
        }
    }
}
