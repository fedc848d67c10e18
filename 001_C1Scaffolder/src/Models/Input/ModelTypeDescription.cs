using System.Collections.Generic;
using EnvDTE;

namespace C1.Scaffolder.Models.Input
{
    /// <summary>
    /// A model class of the project and its properties.
    /// </summary>
    internal class ModelTypeDescription
    {
        public ModelTypeDescription(CodeType codeType)
        {
            // The full name is kept because it becomes the generic parameter of the generated
            // code.
            Name = codeType.FullName;
            Properties = new List<PropertyDescription>();
            foreach (CodeElement member in codeType.Members)
            {
                // Only properties are kept. Fields, methods and other members are skipped.
                if (member.Kind == vsCMElement.vsCMElementProperty)
                {
                    Properties.Add(new PropertyDescription(member.Name));
                }
            }
        }

        public string Name { get; private set; }

        public IList<PropertyDescription> Properties { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
