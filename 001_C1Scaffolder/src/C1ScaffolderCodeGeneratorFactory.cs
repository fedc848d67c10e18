using C1.Scaffolder.Localization;
using C1.Scaffolder.VS;
using EnvDTE;
using Microsoft.AspNet.Scaffolding;
using System.ComponentModel.Composition;
using System.Linq;
using System.Resources;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Interop;
using Microsoft.VisualStudio.Shell;

namespace C1.Scaffolder
{
    /// <summary>
    /// Exported through MEF so ASP.NET Scaffolding lists this generator; its metadata comes from
    /// FactoryHelper.Info.
    /// </summary>
    [Export(typeof(CodeGeneratorFactory))]
    public class C1ScaffolderCodeGeneratorFactory : CodeGeneratorFactory
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="C1ScaffolderCodeGeneratorFactory"/> class with the information from <see cref="FactoryHelper.Info"/>.
        /// </summary>
        public C1ScaffolderCodeGeneratorFactory() : base(FactoryHelper.Info)
        {

        }

        #endregion

        #region Implementation of CodeGeneratorFactory
        /// <summary>
        /// Creates a new instance of <see cref="ICodeGenerator"/> using the specified <see cref="CodeGenerationContext"/>.
        /// </summary>
        /// <param name="context">The <see cref="CodeGenerationContext"/> used to create of new instance of <see cref="ICodeGenerator"/>.</param>
        /// <returns>A new instance of <see cref="ICodeGenerator"/> from the specified <paramref name="context"/>.</returns>
        public override ICodeGenerator CreateInstance(CodeGenerationContext context)
        {
            // A new generator is created for each scaffolding invocation, sharing the factory's
            // Information.
            return new C1ScaffolderCodeGenerator(context, Information);
        }

        /// <summary>
        /// Determines whether the <see cref="ICodeGenerator"/> created from the factory is supported for the specified <see cref="CodeGenerationContext"/>.
        /// </summary>
        /// <param name="codeGenerationContext">The <see cref="CodeGenerationContext"/> used for determining if <see cref="ICodeGenerator"/> is supported for this context.</param>
        /// <returns><c>true</c> if the <see cref="ICodeGenerator"/> created from the factory is supported for the specified <paramref name="codeGenerationContext"/>; otherwise, <c>false</c>.</returns>
        public override bool IsSupported(CodeGenerationContext codeGenerationContext)
        {
            // Hidden for projects whose language fails FactoryHelper's check.
            return FactoryHelper.IsSupported(codeGenerationContext);
        }

        #endregion
    }
}
