/*
 * Drives the plugin end to end over real HTTP. The static fields build the manager and add
 * Companion once, which starts the listener and applies the patches. Each test builds stub objects
 * and calls Get, which keeps sending Update until the reply arrives. Stub objects are never
 * removed, and each Awake replaces the static instance with the newest object, so state from
 * earlier tests stays visible. BossesDefeated is also never cleared between tests.
 */
using System;
using System.Net;
using System.Net.Http;
using TheRavensCall;
using UnityEngine;
using Xunit;

/// <summary>
/// Loads the plugin once as BepInEx does; each test builds its bit of world and asks over HTTP.
/// </summary>
public class CompanionTests
{
    private static readonly GameObject Manager = new GameObject("BepInEx_Manager");
    /// <summary>
    /// Static fields initialize in textual order, so Manager exists before Companion is added.
    /// Adding Companion runs its Awake once for the whole class.
    /// </summary>
    private static readonly Companion  Plugin  = Manager.AddComponent<Companion>();
    private static readonly HttpClient Client  = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

    private static string Get(string path, HttpStatusCode status = HttpStatusCode.OK)
    {
        var pending = Client.GetAsync($"http://127.0.0.1:{Companion.Port}{path}");
        while (!pending.Wait(5)) Manager.SendMessage("Update");
        Assert.Equal(status, pending.Result.StatusCode);
        return pending.Result.Content.ReadAsStringAsync().Result;
    }

    private static ItemDrop Item(string name)
    {
        ItemDrop item = new GameObject(name).AddComponent<ItemDrop>();
        // A name without $ passes through Localize unchanged, so "tin" is both slug and name.
        item.m_itemData.m_shared.m_name = name;
        return item;
    }

    [Fact]
    public void BoatIsFoundOnlyAboard()
    {
        Player.m_localPlayer = new GameObject("Player").AddComponent<Player>();
        // A new player with no parent has no ship above it, so the boat list is empty.
        Assert.Equal("[]", Get("/boat"));

        Ship ship = new GameObject("Raft(Clone)").AddComponent<Ship>();
        ship.m_speed = 2.5f;
        ship.gameObject.AddComponent<WearNTear>().m_healthPercentage = 0.5f;
        Player.m_localPlayer.transform.SetParent(ship.transform);
        // The expected JSON shows speed formatted by F, and health reported as the percentage
        // times 1000, so 0.5 gives 500.0.
        Assert.Equal("[{\"name\":\"raft\",\"type\":\"raft\",\"speed\":2.5,\"health\":500.0,\"max_health\":1000}]", Get("/boat"));
    }

    [Fact]
    public void ChestsAreTheLocalPlayersOnly()
    {
        Player.m_localPlayer = new GameObject("Player").AddComponent<Player>();
        Player.m_localPlayer.m_playerID = 7;
        // The player's ID is 7, so the creator-8 chest's coins must not appear, and wood and resin
        // keep their creation order.
        foreach (var (creator, item) in new[] { (7L, "wood"), (8L, "coins"), (7L, "resin") })
        {
            Container chest = new GameObject("Chest").AddComponent<Container>();
            chest.gameObject.AddComponent<ZNetView>().GetZDO().Set(ZDOVars.s_creator, creator);
            chest.GetInventory().AddItem(Item(item).m_itemData);
        }
        Assert.Equal("[{\"slug\":\"wood\",\"name\":\"wood\",\"qty\":1,\"category\":\"Material\"}," +
                     "{\"slug\":\"resin\",\"name\":\"resin\",\"qty\":1,\"category\":\"Material\"}]", Get("/chests"));
    }

    [Fact]
    public void PinsShowSharedAndEscapedNames()
    {
        Minimap map = new GameObject("Minimap").AddComponent<Minimap>();
        map.AddPin(new Vector3(1f, 2f, 3f), Minimap.PinType.Icon1, "\"Cave\"", true, true, 0);
        // Owner 0 gives shared false and owner 42 gives shared true. The quoted name checks Esc.
        map.AddPin(Vector3.zero, Minimap.PinType.Boss, "Altar", false, false, 42);
        Assert.Equal("[{\"name\":\"\\\"Cave\\\"\",\"type\":\"Icon1\",\"checked\":true,\"shared\":false,\"x\":1.0,\"y\":2.0,\"z\":3.0}," +
                     "{\"name\":\"Altar\",\"type\":\"Boss\",\"checked\":false,\"shared\":true,\"x\":0.0,\"y\":0.0,\"z\":0.0}]", Get("/pins"));
    }

    [Fact]
    public void RecipesNameStationOrHandAndIngredients()
    {
        Localization.instance.AddWord("forge", "Forge");
        Localization.instance.AddWord("bronze", "Bronze");
        CraftingStation forge = new GameObject("forge").AddComponent<CraftingStation>();
        forge.m_name = "$forge";
        ObjectDB db = new GameObject("ObjectDB").AddComponent<ObjectDB>();
        db.m_recipes.Add(new Recipe { name = "R1", m_item = Item("$bronze"), m_craftingStation = forge,
            m_resources = new[] { new Piece.Requirement { m_resItem = Item("tin"), m_amount = 2 } } });
        // "$bronze" is localized to "Bronze" while its slug stays raw. R2 has no station, so it
        // expects "Hand", amount 3 and no ingredients. Both get "Material" because that is the
        // default item type.
        db.m_recipes.Add(new Recipe { name = "R2", m_item = Item("torch"), m_amount = 3 });
        Assert.Equal("[{\"slug\":\"$bronze\",\"recipe_key\":\"R1\",\"name\":\"Bronze\",\"category\":\"Material\",\"amount\":1," +
                     "\"station\":\"Forge\",\"ingredients\":[{\"slug\":\"tin\",\"name\":\"tin\",\"qty\":2}]}," +
                     "{\"slug\":\"torch\",\"recipe_key\":\"R2\",\"name\":\"torch\",\"category\":\"Material\",\"amount\":3," +
                     "\"station\":\"Hand\",\"ingredients\":[]}]", Get("/recipes"));
    }

    [Fact]
    public void WorldShowsRaidAndEachBossOnce()
    {
        RandEventSystem events = new GameObject("RandEventSystem").AddComponent<RandEventSystem>();
        // The event system exists but has no event yet, so this expects false and an empty type.
        Assert.Equal("{\"raid_active\":false,\"raid_type\":\"\",\"bosses_defeated\":[]}", Get("/world"));

        events.SetActiveEvent(new RandomEvent { m_name = "army_bonemass" });
        foreach (string name in new[] { "Bonemass(Clone)", "Bonemass", "Troll(Clone)" })
            new GameObject(name).AddComponent<Character>().SetHealth(0f);
        Assert.Equal("{\"raid_active\":true,\"raid_type\":\"army_bonemass\",\"bosses_defeated\":[\"bonemass\"]}", Get("/world"));
    }

    [Fact]
    public void UnknownPathIsNotFound() => Get("/nope", HttpStatusCode.NotFound);
}
