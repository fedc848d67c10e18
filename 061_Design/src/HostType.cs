/// <summary>
/// Names two design hosts, Expression and Visual Studio, as enum values.
/// </summary>
enum HostType
{
	Expression,
	VisualStudio
}
