/*
 * Wraps Newtonsoft.Json, writing indented JSON and returning default or null for null or empty
 * input instead of parsing it.
 */
using System;
using Newtonsoft.Json;

public static class JsonHelper {
    public static string SerializeObject(object obj) {


        return JsonConvert.SerializeObject(obj, Formatting.Indented);
    }
    public static T DeserializeObject<T>(string content) {

		if (string.IsNullOrEmpty(content)) {
			return default(T);
			}
        return JsonConvert.DeserializeObject<T>(content);
    }
        public static object DeserializeObject(string content, Type t){
            if (string.IsNullOrEmpty(content)) {
                return null;
			}
			return JsonConvert.DeserializeObject(content,t);
		}
}
