/*
 * Typed model for JSON laid out like Json.NET's XML-to-JSON output, where "?xml" keys hold
 * declarations and "@"-prefixed keys hold attributes. Welcome.FromJson and the ToJson extension
 * share Converter.Settings, so reading and writing follow the same metadata and date rules.
 */
using System;
using System.Text.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Repository.Models
{
    public class Welcome
    {
        [JsonProperty("?xml")]
        public Xml Xml { get; set; }
        [JsonProperty("?xml-stylesheet")]
        public string XmlStylesheet { get; set; }
        [JsonProperty("obj")]
        public Obj Obj { get; set; }

        public static Welcome FromJson(string json) => JsonConvert.DeserializeObject<Welcome>(json, Converter.Settings);
    }
    public class Obj
    {
        [JsonProperty("@display")]
        public string Display { get; set; }
        [JsonProperty("@xmlns")]
        public Uri Xmlns { get; set; }
        [JsonProperty("@xsi:schemaLocation")]
        public Uri XsiSchemaLocation { get; set; }
        [JsonProperty("@xmlns:xsi")]
        public Uri XmlnsXsi { get; set; }
        /// <summary>
        /// Both the str and ref arrays deserialize into Str, which has Name, Val and Href. An entry
        /// that lacks one of those keys leaves that property null.
        /// </summary>
        [JsonProperty("str")]
        public Str[] Str { get; set; }
        [JsonProperty("ref")]
        public Str[] Ref { get; set; }
    }
    public class Str
    {
        [JsonProperty("@name")]
        public string Name { get; set; }
        [JsonProperty("@val")]
        public string Val { get; set; }
        [JsonProperty("@href")]
        public string Href { get; set; }
    }
    public class Ref
    {
        [JsonProperty("@name")]
        public string Name { get; set; }
        [JsonProperty("@href")]
        public string Href { get; set; }
    }
    public class Xml
    {
        [JsonProperty("@version")]
        public string Version { get; set; }
        [JsonProperty("@encoding")]
        public string Encoding { get; set; }
    }
    public static class Serialize
    {
        public static string ToJson(this Welcome self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }
    internal static class Converter
    {
        /// <summary>
        /// MetadataPropertyHandling.Ignore treats keys such as "$id" or "$type" as ordinary data,
        /// and DateParseHandling.None keeps date-like strings as strings. The IsoDateTimeConverter
        /// acts only on DateTime members and reads offset-less values as UTC.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                new IsoDateTimeConverter { DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal }
              }
        };
    }
}
