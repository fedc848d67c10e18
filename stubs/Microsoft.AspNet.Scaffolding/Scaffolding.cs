// Stand-in for ASP.NET Scaffolding (Microsoft.AspNet.Scaffolding.12.0), the Visual Studio host part that lists the code
// generators under Add > New Scaffolded Item and runs the one picked. Only the members the scaffolder calls.
using System;
using System.Collections.Generic;
using System.Windows.Media;
using EnvDTE;

namespace Microsoft.AspNet.Scaffolding
{
    /// <summary>What the host hands a generator: the project and item it was started on, and the host's services.</summary>
    public class CodeGenerationContext
    {
        public CodeGenerationContext(Project activeProject, IServiceProvider serviceProvider)
        {
            ActiveProject = activeProject;
            ServiceProvider = serviceProvider;
        }

        public Project ActiveProject { get; private set; }

        public IServiceProvider ServiceProvider { get; private set; }
    }

    /// <summary>The entry the host shows in its list of generators.</summary>
    public class CodeGeneratorInformation
    {
        public CodeGeneratorInformation(string displayName, string description, string author, Version version, string id,
            ImageSource icon, IEnumerable<string> gestures, IEnumerable<string> categories)
        {
            DisplayName = displayName;
            Description = description;
            Author = author;
            Version = version;
            Id = id;
            Icon = icon;
            Gestures = gestures;
            Categories = categories;
        }

        public string DisplayName { get; private set; }
        public string Description { get; private set; }
        public string Author { get; private set; }
        public Version Version { get; private set; }
        public string Id { get; private set; }
        public ImageSource Icon { get; private set; }
        public IEnumerable<string> Gestures { get; private set; }
        public IEnumerable<string> Categories { get; private set; }
    }

    /// <summary>A generator the host runs: first its dialog, then, when that is confirmed, the code generation.</summary>
    public interface ICodeGenerator
    {
        CodeGenerationContext Context { get; }

        CodeGeneratorInformation Information { get; }

        bool ShowUIAndValidate();

        void GenerateCode();
    }

    /// <summary>Exported through MEF; the host asks it whether it applies to a context and to create the generator.</summary>
    public abstract class CodeGeneratorFactory
    {
        protected CodeGeneratorFactory(CodeGeneratorInformation information)
        {
            Information = information;
        }

        public CodeGeneratorInformation Information { get; private set; }

        public abstract ICodeGenerator CreateInstance(CodeGenerationContext context);

        public virtual bool IsSupported(CodeGenerationContext codeGenerationContext)
        {
            return true;
        }
    }

    /// <summary>The host's service that lists the code types of a project.</summary>
    public interface ICodeTypeService
    {
        IEnumerable<CodeType> GetAllCodeTypes(Project project);
    }
}
