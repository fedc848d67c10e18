using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;

namespace C1.Win.Map.Design
{
	/// <summary>
	/// Writes a <see cref="MarkerImageShape"/> as its base class's serializer does, then adds the pin point
	/// (hidden from the ordinary serialization) as an assignment of a new PointF when it is not the centre.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class MarkerImageShapeCodeDomSerializer : CodeDomSerializer
	{
		public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
		{
			return BaseSerializer(manager).Deserialize(manager, codeObject);
		}

		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			var code = BaseSerializer(manager).Serialize(manager, value);
			var statements = code as CodeStatementCollection;
			var shape = value as MarkerImageShape;
			if (statements != null && shape != null && shape.PinPoint != new PointF(0.5f, 0.5f))
			{
				var target = SerializeToExpression(manager, value);
				if (target != null)
				{
					statements.Add(new CodeAssignStatement(
						new CodePropertyReferenceExpression(target, "PinPoint"),
						new CodeObjectCreateExpression(typeof(PointF), new CodePrimitiveExpression(shape.PinPoint.X), new CodePrimitiveExpression(shape.PinPoint.Y))));
				}
			}
			return code;
		}

		private static CodeDomSerializer BaseSerializer(IDesignerSerializationManager manager)
		{
			return (CodeDomSerializer)manager.GetSerializer(typeof(CustomShape), typeof(CodeDomSerializer));
		}
	}
}
