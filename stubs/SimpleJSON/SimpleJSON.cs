// Replaces the missing core of SimpleJSON (JSONNode, JSONArray); System.Text.Json does the parsing.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// A read-only view of one JSON value. A key that is missing (or asked of a non-object) gives
    /// an empty node, whose Value is "" and whose numbers are 0.
    /// </summary>
    public class JSONNode
    {
        readonly JsonElement element;

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument document = JsonDocument.Parse(aJSON))
            {
                return Wrap(document.RootElement.Clone());
            }
        }

        internal static JSONNode Wrap(JsonElement element)
        {
            return element.ValueKind == JsonValueKind.Array ? new JSONArray(element) : new JSONNode(element);
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement child;
                if (aKey != null && element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out child))
                {
                    return Wrap(child);
                }
                return new JSONNode(default(JsonElement));
            }
        }

        /// <summary>A string as it is, a number or boolean as written in the file, anything else "".</summary>
        public string Value
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String:
                        return element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        return element.GetRawText();
                    default:
                        return string.Empty;
                }
            }
        }

        public int AsInt
        {
            get
            {
                int result;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                {
                    return result;
                }
                return (int)AsFloat;
            }
        }

        public float AsFloat
        {
            get
            {
                float result;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
            }
        }

        public static implicit operator int(JSONNode node)
        {
            return node == null ? 0 : node.AsInt;
        }
    }

    /// <summary>A JSON array: Count and foreach over its elements.</summary>
    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();

        internal JSONArray(JsonElement element) : base(element)
        {
            foreach (JsonElement item in element.EnumerateArray())
            {
                items.Add(Wrap(item));
            }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public List<JSONNode>.Enumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
