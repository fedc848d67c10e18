using System;
using System.Collections.Generic;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The search applied by ApplySearch.
    /// </summary>
    internal class SearchCriterion
    {
    }
}
