// Working replacement for the JSON reader, handing on to System.Text.Json; only what ReadJson calls.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON) => new JSONNode(JsonDocument.Parse(aJSON).RootElement);
	}

	public class JSONNode
	{
		readonly JsonElement element;

		internal JSONNode(JsonElement element) { this.element = element; }

		public JSONNode this[string aKey] => new JSONNode(element.GetProperty(aKey));

		/// <summary>The members of an object, in file order.</summary>
		public IEnumerable<KeyValuePair<string, JSONNode>> AsObject =>
			element.EnumerateObject().Select(member => new KeyValuePair<string, JSONNode>(member.Name, new JSONNode(member.Value)));

		/// <summary>The node's JSON text: a string keeps its quotes.</summary>
		public override string ToString() => element.GetRawText();
	}
}
