namespace C1.Scaffolder.Models.Input
{
    /// <summary>
    /// The model property an input edits.
    /// </summary>
    internal class InputValueBinding
    {
        public ModelTypeDescription ModelType { get; set; }

        public string ValuePath { get; set; }
    }
}
