// Stand-in for the JSONObject helper: an object built field by field that prints as JSON text.
using System.Collections.Generic;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    private readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

    public void AddField(string name, string val)
    {
        m_Fields.Add(new KeyValuePair<string, string>(name, val));
    }

    /// <summary>The object as JSON text, fields in the order added: {"name":"value",...}.</summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder("{");
        foreach (KeyValuePair<string, string> field in m_Fields)
        {
            if (sb.Length > 1)
            {
                sb.Append(',');
            }
            sb.Append(JsonSerializer.Serialize(field.Key, s_Options)).Append(':').Append(JsonSerializer.Serialize(field.Value, s_Options));
        }
        return sb.Append('}').ToString();
    }
}
