// A stand-in for SimpleJSON, which NuGet does not serve: only the members that src/ calls, parsed by
// System.Text.Json.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON {

	public static class JSON {
		public static JSONNode Parse(string json) => new JSONNode(JsonNode.Parse(json));
	}

	public class JSONNode {
		readonly JsonNode node;
		public JSONNode(JsonNode node) { this.node = node; }

		public JSONNode this[string key] => new JSONNode((node as JsonObject)?[key]);
		public bool AsBool => node?.GetValueKind() == JsonValueKind.True;
		public static explicit operator string(JSONNode n) => n.node?.ToString();
	}
}
