/*
 * Link contract joining a read-only source and target node, with a settable index.
 */
using C1.D3.Chart.Force;

namespace C1.D3.Force
{
	internal interface ILink
	{
		Node source { get; }
		Node target { get; }
		int index { get; set; }
	}
}
