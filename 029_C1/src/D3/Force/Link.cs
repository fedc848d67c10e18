using C1.D3.Chart.Force;

namespace C1.D3.Force
{
	/// <summary>
	/// A link between two nodes.
	/// </summary>
	internal class Link : ILink
	{
		public Link(Node source, Node target)
		{
			this.source = source;
			this.target = target;
		}

		public Node source { get; private set; }
		public Node target { get; private set; }
		public int index { get; set; }
	}
}
