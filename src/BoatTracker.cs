using UnityEngine;

namespace TheRavensCall
{
    /// <summary>
    /// Detects the local player's current boat, reads speed and hull health.
    /// </summary>
    internal static class BoatTracker
    {
        public static string GetJson(Player player)
        {
            // Any exception gives "[]", the same as not being aboard.
            try
            {
                // A boat is found only when the player is parented inside a Ship hierarchy.
                Ship ship = player != null ? player.GetComponentInParent<Ship>() : null;
                if (ship == null) return "[]";

                // Strips Unity's "(Clone)" suffix; the result is used as both name and type.
                string boatType  = Companion.Esc(ship.gameObject.name.Replace("(Clone)", "").Trim().ToLower());
                string speed     = Companion.F(ship.GetSpeed());

                // Hull health — WearNTear on the boat root
                WearNTear wnt = ship.GetComponent<WearNTear>();
                // Scaled by 1000 to pair with the fixed max_health, so 0.5 gives 500.
                string hp     = wnt != null ? Companion.F(wnt.GetHealthPercentage() * 1000f) : "0.0";

                return $"[{{\"name\":\"{boatType}\",\"type\":\"{boatType}\",\"speed\":{speed},\"health\":{hp},\"max_health\":1000}}]";
            }
            catch { return "[]"; }
        }
    }
}
