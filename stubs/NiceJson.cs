// Replacement for the NiceJson library: JsonNode, JsonObject, JsonArray and JsonBasic (a string,
// number, bool or null value) over System.Text.Json.Nodes.
using System.Collections;
using System.Collections.Generic;
using Nodes = System.Text.Json.Nodes;

namespace NiceJson
{
    public abstract class JsonNode
    {
        internal readonly Nodes.JsonNode node;

        internal JsonNode(Nodes.JsonNode node)
        {
            this.node = node;
        }

        public static JsonNode ParseJsonString(string json) => Wrap(Nodes.JsonNode.Parse(json));

        internal static JsonNode Wrap(Nodes.JsonNode node)
        {
            switch (node)
            {
                case Nodes.JsonObject o: return new JsonObject(o);
                case Nodes.JsonArray a: return new JsonArray(a);
                default: return new JsonBasic(node);
            }
        }

        public JsonNode this[string key]
        {
            get => Wrap(node[key]);
            set => node[key] = value.node?.Parent == null ? value.node : value.node.DeepClone();
        }

        public string ToJsonString() => node == null ? "null" : node.ToJsonString();

        public static implicit operator JsonNode(string value) => new JsonBasic(Nodes.JsonValue.Create(value));
        public static implicit operator JsonNode(int value) => new JsonBasic(Nodes.JsonValue.Create(value));

        // A string value gives its text, a JSON null gives null, anything else its JSON.
        public static implicit operator string(JsonNode value)
        {
            if (value.node is Nodes.JsonValue v && v.TryGetValue(out string text)) return text;
            return value.node == null ? null : value.ToJsonString();
        }
    }

    public class JsonBasic : JsonNode
    {
        internal JsonBasic(Nodes.JsonNode node) : base(node)
        {
        }
    }

    public class JsonObject : JsonNode, IEnumerable<KeyValuePair<string, JsonNode>>
    {
        public JsonObject() : base(new Nodes.JsonObject())
        {
        }

        internal JsonObject(Nodes.JsonObject node) : base(node)
        {
        }

        public void Add(string key, JsonNode value) => this[key] = value;

        public IEnumerator<KeyValuePair<string, JsonNode>> GetEnumerator()
        {
            foreach (var pair in (Nodes.JsonObject)node) yield return new KeyValuePair<string, JsonNode>(pair.Key, Wrap(pair.Value));
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class JsonArray : JsonNode, IEnumerable<JsonNode>
    {
        internal JsonArray(Nodes.JsonArray node) : base(node)
        {
        }

        public IEnumerator<JsonNode> GetEnumerator()
        {
            foreach (var item in (Nodes.JsonArray)node) yield return Wrap(item);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
