/*
 * Reads typed values out of JSONObject nodes. In debug builds, every bad input is logged as a
 * warning. JsonObjIsNull lets the DLC controls skip missing blocks. The lang-dictionary parsers
 * turn strings such as "none_7_en_6" into per-language values.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/*---------------------------
 * Gets default values if "jsonObjWithValue" is NULL or Type NULL 
 * or not type of required value (for example: string instead of float/int/bool/enum)
 * ------------------------*/
public static class LAJsonHelper
{
    public static bool JsonObjIsNull(JSONObject inputJsonObj,bool logResult = false, string sourceLabel = "")
    {
        // A C# null and a JSON null node both count as empty.
        if (inputJsonObj == null || (inputJsonObj.type == JSONObject.Type.NULL))
        {
            if (logResult && Debug.isDebugBuild)
                Debug.Log(sourceLabel + ": this json obj is empty! At " + Time.time);
            return true;
        }
        else
        {
            if (logResult && Debug.isDebugBuild)
                Debug.Log(sourceLabel + ": this json obj is not empty! At " + Time.time);
            return false;
        }
    }

    public static int ParseJsonInt(JSONObject jsonObjWithIntValue, int defaultValue = -1)
    {
        if (jsonObjWithIntValue != null && jsonObjWithIntValue.IsNumber)
        {
            try
            {
                return (int)jsonObjWithIntValue.i;
            }
            catch (Exception e)
            {
                if (Debug.isDebugBuild)
                    Debug.LogWarning("ParseJsonInt caught exception: " + e);

                return defaultValue;
            }
        }
        else
        {
            if (Debug.isDebugBuild)
                Debug.LogWarning("ParseJsonInt received empty data, so it will return default value");
            return defaultValue;
        }

    }

    public static bool ParseJsonBool(JSONObject jsonObjWithBoolValue, bool defaultValue = false)
    {
        if (jsonObjWithBoolValue != null && jsonObjWithBoolValue.IsBool)
        {
            try
            {
                return jsonObjWithBoolValue.b;
            }
            catch(Exception e)
            {
                if (Debug.isDebugBuild)
                    Debug.LogWarning("ParseJsonBool caught exception: " + e);

                return defaultValue;
            }
        }
        else
        {
            if (Debug.isDebugBuild)
                Debug.LogWarning("ParseJsonBool received empty data, so it will return default value");
            return defaultValue;
        }
    }

    public static T ParseJsonEnum<T>(JSONObject jsonObjWithStringValue, T defaultValue = default(T))
    {
        if (jsonObjWithStringValue != null && jsonObjWithStringValue.IsString)
        {
            try
            {
                return EnumTools.Parse<T>(jsonObjWithStringValue.str);
            }
            catch (Exception e)
            {
                if (Debug.isDebugBuild)
                    Debug.LogWarning("ParseJsonEnum caught exception: " + e);
                return defaultValue;
            }
        }
        else
        {
            if (Debug.isDebugBuild)
                Debug.LogWarning("ParseJsonEnum received empty data, so it will return default value");
            return defaultValue;
        }
    }

    //parse Json String Into Lang Dictionary like:
    //"en_20_it_20_fr_20_sp_20"
    public static Dictionary<MageAppUILang, T> ParseJsonStringIntoLangDictionary<T>(JSONObject jsonObjWithStringValue, char[] separators)
    {
        Dictionary<MageAppUILang, T> output = new Dictionary<MageAppUILang, T>();

        // A null node, a non-string node or an empty string gives an empty dictionary.
        if(jsonObjWithStringValue == null || !jsonObjWithStringValue.IsString || string.IsNullOrEmpty(jsonObjWithStringValue.str))
        {
            return output;
        }

        string[] values = jsonObjWithStringValue.str.Split(separators, StringSplitOptions.RemoveEmptyEntries);

        // Values before the first language name are assigned to none: "7_en_6" → none 7, en 6.
        MageAppUILang currentLang = MageAppUILang.none;
        int value;
        for (int i = 0; i < values.Length; i++)
        {
            try
            {
                // A string passed to IsDefined is matched against enum member names only, so
                // numeric tokens fall through to the value branch.
                if (Enum.IsDefined(typeof(MageAppUILang), values[i]))
                {
                    currentLang = (MageAppUILang)Enum.Parse(typeof(MageAppUILang), values[i]);
                }
                else
                {
                    // A non-numeric token throws here and is skipped. Add throws on a language
                    // already present, so "en_6_en_9" and "en_6_9" both keep en 6.
                    value = Convert.ToInt32(values[i]);

                    // For any T other than bool or int, no entries are added.
                    if (typeof(T) == typeof(bool))
                    {
                        output.Add(currentLang, (T)(object)(value != 0));
                    }
                    else if (typeof(T) == typeof(int))
                    {
                        output.Add(currentLang, (T)(object)value);
                    }
                }
            }
            catch
            {
            }
        }

        return output;
    }

    public static Dictionary<MageAppUILang, T> ParseJsonStringIntoLangDictionary<T>(JSONObject jsonObjWithStringValue, char separator = '_')
    {
        // Wraps the single separator in an array for the overload above.
        return ParseJsonStringIntoLangDictionary<T>(jsonObjWithStringValue, new char[]{separator});
    }

}
