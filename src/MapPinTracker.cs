/*
 * Writes the minimap's pins as a JSON array by reading the private m_pins list and each pin's
 * fields through reflection. The field lookups are done once, using the runtime type of the first
 * pin, and reused for every pin. If a field is not found, a default is used instead: an empty
 * name, the type "Unknown", false flags and the zero position. Any exception is logged as a
 * warning and makes the result "[]".
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace TheRavensCall
{
    /// <summary>
    /// Reads local Minimap pins via reflection to avoid a hard dependency on
    /// Minimap internals.
    /// </summary>
    internal static class MapPinTracker
    {
        public static string GetJson()
        {
            try
            {
                Minimap minimap = Minimap.instance;
                if (minimap == null) return "[]";

                FieldInfo pinsField = typeof(Minimap)
                    .GetField("m_pins", BindingFlags.NonPublic | BindingFlags.Instance);
                if (pinsField == null) return "[]";

                // If the value is missing, is not an IList, or is empty, the method returns "[]"
                // before pins[0] is read.
                IList pins = pinsField.GetValue(minimap) as IList;
                if (pins == null || pins.Count == 0) return "[]";

                // Grab pin field names via reflection
                Type pinType = pins[0].GetType();
                // GetField with only a name searches public fields, so a pin field that is not
                // public comes back null here, and its default is used below.
                FieldInfo fPos     = pinType.GetField("m_pos");
                FieldInfo fType    = pinType.GetField("m_type");
                FieldInfo fName    = pinType.GetField("m_name");
                FieldInfo fChecked = pinType.GetField("m_checked");
                FieldInfo fOwner   = pinType.GetField("m_ownerID");

                var sb = new StringBuilder("[");
                bool first = true;
                foreach (object pin in pins)
                {
                    if (pin == null) continue;
                    // A comma is written before every pin except the first one written, so a
                    // skipped null pin leaves no stray comma.
                    if (!first) sb.Append(",");

                    string pName    = Companion.Esc(fName != null ? (string)fName.GetValue(pin) ?? "" : "");
                    string pType    = fType != null ? fType.GetValue(pin).ToString() : "Unknown";
                    bool   pChecked = fChecked != null && (bool)fChecked.GetValue(pin);
                    // A pin counts as shared whenever its owner ID is non-zero.
                    bool   pShared  = fOwner != null && (long)fOwner.GetValue(pin) != 0;
                    Vector3 pos     = fPos != null ? (Vector3)fPos.GetValue(pin) : Vector3.zero;

                    sb.Append($"{{\"name\":\"{pName}\",\"type\":\"{pType}\",\"checked\":{Companion.B(pChecked)}," +
                              $"\"shared\":{Companion.B(pShared)},\"x\":{Companion.F(pos.x)},\"y\":{Companion.F(pos.y)},\"z\":{Companion.F(pos.z)}}}");
                    first = false;
                }
                sb.Append("]");
                return sb.ToString();
            }
            catch (System.Exception ex)
            {
                Companion.Log?.LogWarning($"MapPinTracker: {ex.Message}");
                return "[]";
            }
        }
    }
}
