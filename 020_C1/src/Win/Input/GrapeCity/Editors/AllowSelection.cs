/*
 * Serializable day selection filter: any day, workdays only or holidays only.
 */
using System;

#nullable disable
namespace C1.Win.Input.GrapeCity.Editors
{
    [Serializable]
    enum AllowSelection
    {
        Anyday,
        Workday,
        Holiday,
    }
}
