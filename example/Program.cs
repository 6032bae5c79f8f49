// The host's part: builds a small world in the stand-ins, loads the plugin as BepInEx does
// and runs frames until stopped.
using System;
using System.Threading;
using TheRavensCall;
using UnityEngine;
using static ItemDrop.ItemData.ItemType;

// Registers the display word under key and names the item "$" + key, so Localize turns
// "$item_wood" into "Wood".
ItemDrop Item(string key, string word, ItemDrop.ItemData.ItemType type)
{
    Localization.instance.AddWord(key, word);
    ItemDrop item = new GameObject(key).AddComponent<ItemDrop>();
    item.m_itemData.m_shared.m_name     = "$" + key;
    item.m_itemData.m_shared.m_itemType = type;
    return item;
}
ItemDrop wood  = Item("item_wood",  "Wood",      Material);
ItemDrop stone = Item("item_stone", "Stone",     Material);
ItemDrop club  = Item("item_club",  "Club",      OneHandedWeapon);
ItemDrop axe   = Item("item_axe",   "Stone axe", OneHandedWeapon);

Ship ship = new GameObject("Karve(Clone)").AddComponent<Ship>();
ship.m_speed = 4.5f;
ship.gameObject.AddComponent<WearNTear>().m_healthPercentage = 0.75f;
Player.m_localPlayer = new GameObject("Player").AddComponent<Player>();
Player.m_localPlayer.m_playerID = 1;
// Parenting the player to the ship is what puts a boat in /boat. The tests show [] for a player
// with no ship above it.
Player.m_localPlayer.transform.SetParent(ship.transform);

void Chest(long creator, params ItemDrop[] items)
{
    Container chest = new GameObject("piece_chest_wood(Clone)").AddComponent<Container>();
    chest.gameObject.AddComponent<ZNetView>().GetZDO().Set(ZDOVars.s_creator, creator);
    foreach (ItemDrop item in items) chest.GetInventory().AddItem(item.m_itemData);
}
// The local player's ID is 1, so only this chest's wood and stone belong in /chests. The club
// chest's creator is 2.
Chest(1, wood, stone);
Chest(2, club);

Minimap map = new GameObject("Minimap").AddComponent<Minimap>();
// The last argument is the owner ID. The tests show owner 0 reported as not shared and any other
// owner as shared.
map.AddPin(new Vector3(10f, 0f, -20f),   Minimap.PinType.Icon0, "Home",    true, false, 0);
map.AddPin(new Vector3(800f, 30f, 450f), Minimap.PinType.Boss,  "Eikthyr", true, true,  2);

CraftingStation workbench = new GameObject("piece_workbench").AddComponent<CraftingStation>();
workbench.m_name = "$piece_workbench";
Localization.instance.AddWord("piece_workbench", "Workbench");
ObjectDB db = new GameObject("ObjectDB").AddComponent<ObjectDB>();
db.m_recipes.Add(new Recipe { name = "Recipe_AxeStone", m_item = axe, m_craftingStation = workbench, m_resources = new[]
    { new Piece.Requirement { m_resItem = wood, m_amount = 5 }, new Piece.Requirement { m_resItem = stone, m_amount = 2 } } });
db.m_recipes.Add(new Recipe { name = "Recipe_Club", m_item = club, m_resources = new[]
    { new Piece.Requirement { m_resItem = wood, m_amount = 6 } } });

new GameObject("RandEventSystem").AddComponent<RandEventSystem>().SetActiveEvent(new RandomEvent { m_name = "army_eikthyr" });

GameObject manager = new GameObject("BepInEx_Manager");
manager.AddComponent<Companion>();
// This must come after adding Companion, whose Awake applies the Harmony patches. SetHealth(0)
// calls OnDeath, which the boss-kill postfix records.
new GameObject("Eikthyr(Clone)").AddComponent<Character>().SetHealth(0f);

Console.WriteLine($"Serving on http://127.0.0.1:{Companion.Port}/ (Ctrl+C stops)");
while (true)
{
    // Each call stands in for one frame and answers the queued requests; with the 50 ms sleep that
    // is about 20 frames a second.
    manager.SendMessage("Update");
    Thread.Sleep(50);
}
