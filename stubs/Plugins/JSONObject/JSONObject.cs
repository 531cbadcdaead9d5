// Stand-in for the JSONObject asset on System.Text.Json: holds parsed JSON and prints it back.
using System.Text.Json.Nodes;

public class JSONObject
{
	private JsonNode m_node;

	// An empty object.
	public JSONObject()
	{
		m_node = new JsonObject();
	}

	// Throws on malformed text.
	public static JSONObject Create(string json)
	{
		JSONObject result = new JSONObject();
		result.m_node = JsonNode.Parse(json);
		return result;
	}

	public override string ToString()
	{
		return m_node == null ? "null" : m_node.ToJsonString();
	}
}
