/*
 * Goes through ObjectDB's recipe list once and writes one JSON object per recipe. Each recipe's
 * ingredient array is built in its own builder and then placed inside the recipe object. Returns
 * "[]" until ObjectDB has an instance. Recipes with no output item and requirements with no
 * resource item are skipped.
 */
using System.Text;
using UnityEngine;

namespace TheRavensCall
{
    /// <summary>
    /// Dumps all Valheim crafting recipes.
    /// Emits English name, slug, recipe key, category, amount, station and ingredients.
    /// </summary>
    internal static class RecipeDumper
    {
        public static string BuildJson()
        {
            if (ObjectDB.instance == null)
                return "[]";

            var sb = new StringBuilder("[");

            foreach (Recipe recipe in ObjectDB.instance.m_recipes)
            {
                if (recipe == null || recipe.m_item == null) continue;

                ItemDrop.ItemData.SharedData shared = recipe.m_item.m_itemData.m_shared;
                string name      = Companion.Esc(Companion.Loc(shared.m_name));
                // The slug is the raw m_name token, while name above is the same token passed
                // through Companion.Loc.
                string slug      = Companion.Esc(shared.m_name);
                string recipeKey = Companion.Esc(recipe.name);
                string category  = shared.m_itemType.ToString();
                int    amount     = recipe.m_amount;
                // A recipe with no crafting station reports the literal station "Hand".
                string station    = recipe.m_craftingStation != null
                    ? Companion.Esc(Companion.Loc(recipe.m_craftingStation.m_name))
                    : "Hand";

                var ingredients = new StringBuilder("[");
                foreach (Piece.Requirement req in recipe.m_resources)
                {
                    if (req.m_resItem == null) continue;
                    string ingSlug = Companion.Esc(req.m_resItem.m_itemData.m_shared.m_name);
                    string ingName = Companion.Esc(Companion.Loc(req.m_resItem.m_itemData.m_shared.m_name));
                    ingredients.Append($"{{\"slug\":\"{ingSlug}\",\"name\":\"{ingName}\",\"qty\":{req.m_amount}}},");
                }
                // Uses the same trailing-comma trim as the outer array, so a recipe with no usable
                // ingredients gets "[]".
                if (ingredients.Length > 1) ingredients.Length -= 1;
                ingredients.Append("]");

                // The ingredients builder is inserted through its ToString without quotes, so it
                // appears as a nested JSON array rather than a string.
                sb.Append($"{{\"slug\":\"{slug}\",\"recipe_key\":\"{recipeKey}\",\"name\":\"{name}\"," +
                          $"\"category\":\"{category}\",\"amount\":{amount}," +
                          $"\"station\":\"{station}\",\"ingredients\":{ingredients}}},");
            }

            if (sb.Length > 1) sb.Length -= 1; // remove trailing comma
            sb.Append("]");
            return sb.ToString();
        }
    }
}
