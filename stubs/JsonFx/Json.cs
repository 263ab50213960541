// Stand-in for JsonFx, which no registry serves: its reader and writer hand on to Newtonsoft.Json,
// which also reads the single-quoted and unquoted names the scripts write.
namespace JsonFx.Json
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value) { return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(value); }
    }

    public class JsonWriter
    {
        public static string Serialize(object value) { return Newtonsoft.Json.JsonConvert.SerializeObject(value); }
    }
}
