/*
 * Enumerates the two design hosts a value can name: Expression or VisualStudio.
 */
using System.Windows.Controls;

enum HostType
{
	Expression,
	VisualStudio
}
