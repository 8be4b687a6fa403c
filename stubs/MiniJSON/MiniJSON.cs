// Stand-in for MiniJSON (the Hashtable/ArrayList JSON helper): jsonDecode gives Hashtable, ArrayList, string,
// double, bool or null (null when the text is not JSON); jsonEncode writes those back. Parsing through
// Newtonsoft.Json.
using System.Collections;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSON
{
	public static object jsonDecode(string json)
	{
		try
		{
			using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
				return Value(JToken.ReadFrom(reader));
		}
		catch (JsonException)
		{
			return null;
		}
	}

	public static string jsonEncode(object json)
	{
		return JsonConvert.SerializeObject(json);
	}

	static object Value(JToken token)
	{
		switch (token.Type)
		{
		case JTokenType.Object:
			Hashtable table = new Hashtable();
			foreach (JProperty p in ((JObject)token).Properties())
				table[p.Name] = Value(p.Value);
			return table;
		case JTokenType.Array:
			return new ArrayList(token.Select(Value).ToList());
		case JTokenType.Integer:
		case JTokenType.Float:
			return token.Value<double>();
		case JTokenType.Boolean:
			return token.Value<bool>();
		case JTokenType.Null:
			return null;
		}
		return token.ToString();
	}
}
