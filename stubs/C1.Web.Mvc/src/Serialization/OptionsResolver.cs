// Stand-in for C1.Web.Mvc's serialization of a control's options for its client (camel case, no nulls or defaults).
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using C1.JsonNet;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace C1.Web.Mvc.Serialization
{
    /// <summary>
    /// Writes a control's options for its client: its properties in camel case, without those
    /// hidden from editors (unless marked <see cref="JsonAttribute"/>), nulls and default values.
    /// </summary>
    internal sealed class OptionsResolver : DefaultContractResolver
    {
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new OptionsResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            DefaultValueHandling = DefaultValueHandling.Ignore,
            Converters = { new StringEnumConverter() }
        });

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            property.PropertyName = char.ToLowerInvariant(property.PropertyName[0]) + property.PropertyName.Substring(1);
            var json = member.GetCustomAttribute<JsonAttribute>();
            var browsable = member.GetCustomAttribute<EditorBrowsableAttribute>();
            if (json != null)
            {
                property.Order = json.Order;
                property.DefaultValueHandling = DefaultValueHandling.Include;
            }
            else if (browsable != null && browsable.State == EditorBrowsableState.Never)
            {
                property.Ignored = true;
            }
            return property;
        }
    }
}
