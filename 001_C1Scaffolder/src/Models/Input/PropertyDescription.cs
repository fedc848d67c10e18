namespace C1.Scaffolder.Models.Input
{
    /// <summary>
    /// A property of a model type.
    /// </summary>
    internal class PropertyDescription
    {
        public PropertyDescription(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
