// Stand-in for the SimpleJSON library: the parsing is handed to System.Text.Json. Only what the
// game's scripts call: Parse, the string indexer and the conversion to string. See README.md.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly JsonElement element;

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        /// <summary>The member of that name, or null when there is none.</summary>
        public JSONNode this[string key]
        {
            get
            {
                return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out var value)
                    ? new JSONNode(value)
                    : null;
            }
        }

        public static implicit operator string(JSONNode node)
        {
            if (node == null) return null;
            return node.element.ValueKind == JsonValueKind.String ? node.element.GetString() : node.element.GetRawText();
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            using (var document = JsonDocument.Parse(text))
            {
                return new JSONNode(document.RootElement.Clone());
            }
        }
    }
}
