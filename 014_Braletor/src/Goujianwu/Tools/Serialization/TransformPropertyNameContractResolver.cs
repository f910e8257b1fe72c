/*
 * Renames serialized properties through a supplied name map and falls back to the default Json.NET
 * naming for any name the map lacks.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Serialization;

namespace Braletor.Goujianwu.Tools.Serialization
{
    public class TransformPropertyNameContractResolver : DefaultContractResolver
    {
        public TransformPropertyNameContractResolver(IReadOnlyDictionary<string, string> propertyNamesMap)
        {
            PropertyNamesMap = propertyNamesMap;
        }

        private IReadOnlyDictionary<string, string> PropertyNamesMap { get; }

        protected override string ResolvePropertyName(string propertyName)
        {
            if (PropertyNamesMap.ContainsKey(propertyName))
            {
                var mappedName = PropertyNamesMap[propertyName];

                // A key mapped to null counts as unmapped; with {"Id": "id"}, Id serializes as
                // "id" and other names stay unchanged.
                if (mappedName != null)
                {
                    return mappedName;
                }
            }

            return base.ResolvePropertyName(propertyName);
        }
    }
}
