/*
 * Turns a boss prefab name into a lowercase key by looking it up in a fixed table. Any name not in
 * the table gives null, so callers must check the result.
 */
using System.Collections.Generic;

namespace TheRavensCall
{
    /// <summary>
    /// Maps Valheim boss prefab names to the API-facing boss key strings.
    /// </summary>
    internal static class BossKeys
    {
        /// <summary>
        /// Lookups use the default ordinal, case-sensitive comparer, so "eikthyr" does not match
        /// the "Eikthyr" entry.
        /// </summary>
        private static readonly Dictionary<string, string> Map = new Dictionary<string, string>
        {
            { "Eikthyr",    "eikthyr"  },
            { "gd_king",    "elder"    },
            { "Bonemass",   "bonemass" },
            { "Dragon",     "moder"    },
            { "GoblinKing", "yagluth"  },
            { "SeekerQueen","queen"    },
            { "Fader",      "fader"    },
        };

        public static string Resolve(string prefab)
        {
            return Map.TryGetValue(prefab, out string key) ? key : null;
        }
    }
}
