// Defines host environment type. This enum is separate copy of the ones declared
// in different controls. Reason to have it here: declaring this enum as public
// and place one file to be linked in different project is not a very good idea.
internal enum HostType
{
    /// <summary>
    /// Expression stands for the Blend designer host, VisualStudio for the devenv designer.
    /// </summary>
    Expression,
    VisualStudio
}
