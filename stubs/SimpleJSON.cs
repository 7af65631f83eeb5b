// A stand-in for SimpleJSON, which NuGet does not serve: only the members that src/ calls, parsed by
// System.Text.Json. A key that is missing reads as null, and as false for AsBool.
using System.Text.Json;

namespace SimpleJSON {

	public static class JSON {
		public static JSONNode Parse(string json) { return new JSONNode(JsonDocument.Parse(json).RootElement); }
	}

	public class JSONNode {
		private readonly JsonElement? element;
		public JSONNode(JsonElement? element) { this.element = element; }

		public JSONNode this[string key] => new JSONNode(element?.ValueKind == JsonValueKind.Object && element.Value.TryGetProperty(key, out var value) ? value : null);
		public bool AsBool => element?.ValueKind == JsonValueKind.True;

		public static explicit operator string(JSONNode node) {
			return node.element?.ValueKind == JsonValueKind.String ? node.element.Value.GetString() : node.element?.GetRawText();
		}
	}
}
