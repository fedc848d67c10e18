/*
 * Names which element a drag acts on: none, the content or the lines.
 */
namespace C1.WPF.Chart.Interaction
{
	enum DragElement
	{
		None,
		Content,
		Lines
	}
}
