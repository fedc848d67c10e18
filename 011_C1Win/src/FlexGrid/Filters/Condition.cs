using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A condition of a ConditionFilter: an operator and a parameter.
    /// </summary>
    public class Condition
    {
    }
}
