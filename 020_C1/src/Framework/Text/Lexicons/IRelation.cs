namespace C1.Framework.Text.Lexicons
{
    /// <summary>
    /// Start and End are typed object, so callers cast them to the token type they expect.
    /// </summary>
    public interface IRelation
    {
        /// <summary>
        /// Gets a <see cref="T:C1.Text.Lexicons.IToken" /> from which the relation starts.
        /// </summary>
        object Start { get; }

        /// <summary>
        /// Gets a <see cref="T:C1.Text.Lexicons.IToken" /> to which the relation ends.
        /// </summary>
        object End { get; }

        /// <summary>
        /// Gets the <see cref="T:C1.Text.Lexicons.RelationDirections" /> value that indicates the direction of the relation.
        /// </summary>
        RelationDirections Direction { get; }
    }
}
