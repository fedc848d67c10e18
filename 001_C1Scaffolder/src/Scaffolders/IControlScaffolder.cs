using System;
using System.Collections.Generic;
using C1.Scaffolder.Models;

namespace C1.Scaffolder.Scaffolders
{
    /// <summary>
    /// Scaffolds one control: its options, and what it adds around its markup.
    /// </summary>
    internal interface IControlScaffolder
    {
        IServiceProvider ServiceProvider { get; }

        ComponentOptionsModel OptionsModel { get; }

        IDictionary<string, object> TemplateParameters { get; }

        void BeforeGenerateCode();

        void BeforeSerializeComponent();

        void AfterSerializeComponent();
    }
}
