// Stand-in for MiniJSON (Hashtable/ArrayList flavour), handing on to Newtonsoft.Json: objects become
// Hashtable, arrays ArrayList, numbers double, strings string; invalid JSON gives null.
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSON
{
    public static object jsonDecode(string json)
    {
        if (json == null)
        {
            return null;
        }
        try
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                JToken token = JToken.ReadFrom(reader);
                if (reader.Read())
                {
                    return null;
                }
                return ToValue(token);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object ToValue(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                Hashtable table = new Hashtable();
                foreach (JProperty property in ((JObject)token).Properties())
                {
                    table[property.Name] = ToValue(property.Value);
                }
                return table;
            case JTokenType.Array:
                ArrayList list = new ArrayList();
                foreach (JToken item in (JArray)token)
                {
                    list.Add(ToValue(item));
                }
                return list;
            case JTokenType.Integer:
            case JTokenType.Float:
                return token.Value<double>();
            case JTokenType.Boolean:
                return token.Value<bool>();
            case JTokenType.Null:
            case JTokenType.Undefined:
                return null;
            default:
                return token.Value<string>();
        }
    }
}
