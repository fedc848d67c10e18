/*
 * Carries Thickness values across the design-tools data pipe as an object with one string field.
 * The value is converted to and from text through ThicknessConverter's invariant-culture form, so
 * both ends format and parse it alike.
 */
using C1.Framework;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Values;

namespace C1.Win.Design.Protocol.Serialization.Values
{
    [ExportValueSerializer]
    internal class ThicknessValueSerializer : ValueSerializer<Thickness>
    {
        private const string Text = nameof(Text);

        private static readonly ThicknessConverter _converter = new ThicknessConverter();

        protected override Thickness Deserialize(IDataPipeReader reader)
        {
            return reader.ReadObject(r =>
            {
                // The key must match the one Serialize writes, so both methods share the Text
                // constant.
                var value = r.ReadString(Text);
                return (Thickness)_converter.ConvertFromInvariantString(value);
            });
        }

        protected override void Serialize(Thickness value, IDataPipeWriter writer)
        {
            writer.WriteObject(value, (w, v) => {
                var s = _converter.ConvertToInvariantString(v);
                w.Write(Text, s);
            });
        }
    }
}
