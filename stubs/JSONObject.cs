// Stand-in for the JSONObject asset (a JSON reader for Unity): parses text into a tree of typed values; the parsing is Newtonsoft.Json's.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// One JSON value. Text that does not parse gives a NULL object, as the asset does, rather than
/// an exception.
/// </summary>
public class JSONObject {
    public enum Type {
        NULL,
        STRING,
        NUMBER,
        OBJECT,
        ARRAY,
        BOOL
    }

    public Type type = Type.NULL;

    /// <summary>
    /// The text of a STRING value.
    /// </summary>
    public string str;

    /// <summary>
    /// The integer value of a NUMBER (a fractional number is truncated).
    /// </summary>
    public long i;

    /// <summary>
    /// The value of a BOOL.
    /// </summary>
    public bool b;

    private Dictionary<string, JSONObject> _fields;

    public JSONObject(string json) {
        JToken token;
        try {
            // Strings that look like dates stay strings; text that ends before its value does throws.
            token = JToken.ReadFrom(new JsonTextReader(new System.IO.StringReader(json ?? string.Empty)) {
                DateParseHandling = DateParseHandling.None
            });
        } catch (JsonException) {
            token = null;
        }
        Fill(token);
    }

    private JSONObject(JToken token) {
        Fill(token);
    }

    public bool IsNumber {
        get { return type == Type.NUMBER; }
    }

    public bool IsBool {
        get { return type == Type.BOOL; }
    }

    public bool IsString {
        get { return type == Type.STRING; }
    }

    /// <summary>
    /// True when this is an OBJECT with a member of that name.
    /// </summary>
    public bool HasField(string name) {
        return _fields != null && _fields.ContainsKey(name);
    }

    /// <summary>
    /// The member of that name, or null when this is not an OBJECT or has no such member.
    /// </summary>
    public JSONObject this[string name] {
        get {
            JSONObject field;
            if (_fields != null && _fields.TryGetValue(name, out field)) {
                return field;
            }
            return null;
        }
    }

    private void Fill(JToken token) {
        if (token == null) {
            type = Type.NULL;
            return;
        }
        switch (token.Type) {
            case JTokenType.Object:
                type = Type.OBJECT;
                _fields = new Dictionary<string, JSONObject>();
                foreach (JProperty property in ((JObject)token).Properties()) {
                    _fields[property.Name] = new JSONObject(property.Value);
                }
                break;
            case JTokenType.Array:
                type = Type.ARRAY;
                break;
            case JTokenType.String:
                type = Type.STRING;
                str = (string)token;
                break;
            case JTokenType.Integer:
                type = Type.NUMBER;
                i = ToLong(token);
                break;
            case JTokenType.Float:
                type = Type.NUMBER;
                i = (long)(double)token;
                break;
            case JTokenType.Boolean:
                type = Type.BOOL;
                b = (bool)token;
                break;
            default:
                type = Type.NULL;
                break;
        }
    }

    /// <summary>
    /// Integers beyond the range of long keep the nearest long.
    /// </summary>
    private static long ToLong(JToken token) {
        object value = ((JValue)token).Value;
        if (value is long) {
            return (long)value;
        }
        if (value is System.Numerics.BigInteger) {
            var big = (System.Numerics.BigInteger)value;
            return big > long.MaxValue ? long.MaxValue : big < long.MinValue ? long.MinValue : (long)big;
        }
        return Convert.ToInt64(value);
    }
}
