/*
 * Sends a Thickness across the designer data pipe as one string field, written and parsed by
 * ThicknessConverter in the invariant culture so both ends read the same comma-separated text.
 */
using C1.Framework;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Values;

namespace C1.Win.Design.Protocol.Serialization.Values
{
	[ExportValueSerializer()]
	internal class ThicknessValueSerializer : ValueSerializer<Framework.Thickness>
	{
		private static readonly ThicknessConverter _converter = new ThicknessConverter();

		/// <summary>
		/// Field name used by both Serialize and Deserialize; the two must agree on it.
		/// </summary>
		private const string Text = "Text";

		protected override Thickness Deserialize(IDataPipeReader reader)
		{
			return reader.ReadObject((IDataPipeReader r) =>
			{
				string value = r.ReadString(Text);
				return (Thickness)_converter.ConvertFromInvariantString(value);
			});
		}

		protected override void Serialize(Thickness value, IDataPipeWriter writer)
		{
			writer.WriteObject(value, (w, v) =>
			{
				string str = _converter.ConvertToInvariantString(v);
				w.Write(Text, str);
			});
		}
	}
}
