// Stand-in for the game's own types: only what the plugin, the example and the tests call.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Character : MonoBehaviour
{
    public void SetHealth(float health)
    {
        if (health <= 0f) OnDeath();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void OnDeath() { }
}

public class Player : Character
{
    public static Player m_localPlayer;

    public long m_playerID;

    public long GetPlayerID() => m_playerID;
}

public class Ship : MonoBehaviour
{
    public float m_speed;

    public float GetSpeed() => m_speed;
}

public class WearNTear : MonoBehaviour
{
    public float m_healthPercentage = 1f;

    /// <summary>
    /// This returns the stored field as it is. The game works the percentage out from the health
    /// kept in the piece's ZDO.
    /// </summary>
    public float GetHealthPercentage() => m_healthPercentage;
}

public class Container : MonoBehaviour
{
    private readonly Inventory m_inventory = new Inventory();

    public Inventory GetInventory() => m_inventory;
}

public class Inventory
{
    private readonly List<ItemDrop.ItemData> m_items = new List<ItemDrop.ItemData>();

    public void AddItem(ItemDrop.ItemData item) => m_items.Add(item);

    public List<ItemDrop.ItemData> GetAllItems() => m_items;
}

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new ItemData();

    public class ItemData
    {
        public SharedData m_shared = new SharedData();
        public int        m_stack  = 1;

        public enum ItemType { Material, OneHandedWeapon }

        public class SharedData
        {
            public string   m_name;
            public ItemType m_itemType;
        }
    }
}

public class ZNetView : MonoBehaviour
{
    public ZDO m_zdo = new ZDO();

    public bool IsValid() => m_zdo != null;

    public ZDO GetZDO() => m_zdo;
}

public class ZDO
{
    private readonly Dictionary<int, long> m_longs = new Dictionary<int, long>();

    public void Set(int hash, long value) => m_longs[hash] = value;

    public long GetLong(int hash, long defaultValue) => m_longs.TryGetValue(hash, out long value) ? value : defaultValue;
}

public static class ZDOVars
{
    /// <summary>
    /// This uses string.GetHashCode, which .NET Core randomizes per process. The game uses a stable
    /// hash of the same word.
    /// </summary>
    public static readonly int s_creator = "creator".GetHashCode();
}

public class Minimap : MonoBehaviour
{
    public static Minimap instance;

    private readonly List<PinData> m_pins = new List<PinData>();

    public enum PinType { Icon0, Icon1, Boss }

    public class PinData
    {
        public string  m_name;
        public PinType m_type;
        public Vector3 m_pos;
        public bool    m_checked;
        public long    m_ownerID;
    }

    private void Awake() => instance = this;

    /// <summary>
    /// The save argument is ignored here. The game keeps it on the pin to decide whether the pin is
    /// saved.
    /// </summary>
    public void AddPin(Vector3 pos, PinType type, string name, bool save, bool isChecked, long ownerID) =>
        m_pins.Add(new PinData { m_name = name, m_type = type, m_pos = pos, m_checked = isChecked, m_ownerID = ownerID });
}

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance;

    public List<Recipe> m_recipes = new List<Recipe>();

    private void Awake() => instance = this;
}

public class Recipe : ScriptableObject
{
    public ItemDrop            m_item;
    public int                 m_amount    = 1;
    public CraftingStation     m_craftingStation;
    public Piece.Requirement[] m_resources = new Piece.Requirement[0];
}

public class CraftingStation : MonoBehaviour
{
    public string m_name;
}

public class Piece
{
    public class Requirement
    {
        public ItemDrop m_resItem;
        public int      m_amount = 1;
    }
}

public class Localization
{
    public static Localization instance { get; } = new Localization();

    private readonly Dictionary<string, string> m_words = new Dictionary<string, string>();

    public void AddWord(string key, string value) => m_words[key] = value;

    /// <summary>
    /// Only a whole string that starts with $ is looked up here, and an unknown key comes back
    /// unchanged. The game's Localize replaces every $ word inside a longer text.
    /// </summary>
    public string Localize(string text) =>
        text.StartsWith("$") && m_words.TryGetValue(text.Substring(1), out string word) ? word : text;
}

public class RandEventSystem : MonoBehaviour
{
    public static RandEventSystem instance;

    private RandomEvent m_activeEvent;

    private void Awake() => instance = this;

    public RandomEvent GetActiveEvent() => m_activeEvent;

    public void SetActiveEvent(RandomEvent ev) => m_activeEvent = ev;
}

public class RandomEvent
{
    public string m_name;
}
