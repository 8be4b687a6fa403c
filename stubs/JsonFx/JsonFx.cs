// Stand-in for JsonFx.Json (JsonReader, JsonWriter): reads and writes JSON through Newtonsoft.Json
// (public fields and properties; enums read from names or numbers).
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
		string input;

		public JsonReader(string input)
		{
			this.input = input;
		}

		public T Deserialize<T>()
		{
			return JsonConvert.DeserializeObject<T>(input, settings);
		}

		public static T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value, settings);
		}
	}

	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value);
		}
	}
}
