// Stand-in for the JSONObject library (global namespace): a JSON node read through System.Text.Json.
using System.Text.Json;

public class JSONObject
{
	readonly JsonElement e;

	public JSONObject(string json) { using (JsonDocument d = JsonDocument.Parse(json)) e = d.RootElement.Clone(); }
	JSONObject(JsonElement e) { this.e = e; }

	public JSONObject GetField(string name)
	{
		JsonElement v;
		return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out v) ? new JSONObject(v) : null;
	}

	public string str { get { return e.ValueKind == JsonValueKind.String ? e.GetString() : null; } }
	public bool b { get { return e.ValueKind == JsonValueKind.True; } }

	public long i
	{
		get
		{
			long v;
			if (e.ValueKind != JsonValueKind.Number) return 0;
			return e.TryGetInt64(out v) ? v : (long)e.GetDouble();
		}
	}
}
