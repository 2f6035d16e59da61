// Stand-in for the JSONObject library the scripts parse JSON with: just the members they call,
// handing the parsing to Newtonsoft.Json.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	public List<string> keys = new List<string> ();
	public float n;
	public string str;

	readonly JToken m_token;

	public JSONObject (string str) : this (JToken.Parse (str))
	{
	}

	/// <summary>
	/// These three arguments are ignored in this stub, unlike the JSONObject library, which uses
	/// them to bound and govern parsing.
	/// </summary>
	public JSONObject (string str, int maxDepth, bool storeExcessLevels, bool strict) : this (str)
	{
	}

	JSONObject (JToken token)
	{
		m_token = token;
		if (token is JObject)
			foreach (JProperty p in ((JObject)token).Properties ())
				keys.Add (p.Name);
		if (token.Type == JTokenType.Integer || token.Type == JTokenType.Float)
			n = token.Value<float> ();
		if (token.Type == JTokenType.String)
			str = token.Value<string> ();
	}

	public int Count {
		get { return m_token is JContainer ? ((JContainer)m_token).Count : 0; }
	}

	public JSONObject GetField (string name)
	{
		JToken field = m_token is JObject ? m_token [name] : null;
		return field == null ? null : new JSONObject (field);
	}
}
