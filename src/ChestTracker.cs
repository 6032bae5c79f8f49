/*
 * Builds one flat JSON array of item stacks, taken from every loaded container whose network
 * creator value equals the given player ID. Each container is checked in turn and skipped if it
 * fails any filter. Each item is then written as an object followed by a comma, and the last comma
 * is trimmed once at the end.
 */
using System.Text;
using UnityEngine;

namespace TheRavensCall
{
    /// <summary>
    /// Scans all containers currently loaded on the client for those
    /// created by the local player, returning their inventory contents as JSON.
    /// </summary>
    internal static class ChestTracker
    {
        public static string GetJson(long playerID)
        {
            var sb = new StringBuilder("[");

            foreach (var container in UnityEngine.Object.FindObjectsByType<Container>(FindObjectsSortMode.None))
            {
                if (container == null) continue;

                Inventory inv = container.GetInventory();
                if (inv == null) continue;

                // A player ID of zero matches no container, so the result is always "[]".
                if (playerID == 0) continue;

                // Only include if the creator matches
                ZNetView nv = container.GetComponent<ZNetView>();
                if (nv == null || !nv.IsValid()) continue;

                long ownerUID = nv.GetZDO().GetLong(ZDOVars.s_creator, 0L);
                // A container with no recorded creator reads back as 0 and is skipped.
                if (ownerUID == 0 || ownerUID != playerID) continue;

                foreach (ItemDrop.ItemData item in inv.GetAllItems())
                {
                    string slug     = Companion.Esc(item.m_shared.m_name);
                    string name     = Companion.Esc(Companion.Loc(item.m_shared.m_name));
                    string category = item.m_shared.m_itemType.ToString();

                    sb.Append($"{{\"slug\":\"{slug}\",\"name\":\"{name}\"," +
                              $"\"qty\":{item.m_stack},\"category\":\"{category}\"}},");
                }
            }

            // Drops the last trailing comma. If no item was written, only "[" is left, and the
            // result becomes "[]".
            if (sb.Length > 1) sb.Length -= 1;
            sb.Append("]");
            return sb.ToString();
        }
    }
}
