using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using C1.Win.Design.Client.Proxies.InputPanel;
using C1.Win.Design.Server.Designers.Generic;
using Microsoft.DotNet.DesignTools.Client;
using WinFormsSurface;
using Xunit;

namespace C1.Win.InputPanel.Design.Server.Tests
{
    public class InputPanelDesignerTests
    {
        private readonly DesignToolsServer _server = new DesignToolsServer(typeof(C1ControlDesigner).Assembly, typeof(C1InputPanelDesigner).Assembly);
        private readonly DesignToolsClient _client;
        private readonly C1InputPanel _panel;

        public InputPanelDesignerTests()
        {
            _client = new DesignToolsClient(_server, typeof(C1.Win.Design.Protocol.Endpoints.EndpointNames).Assembly, typeof(C1InputPanelAspect).Assembly);
            _panel = (C1InputPanel)_server.CreateComponent(typeof(C1InputPanel));
            _client.GetProxy(_panel);
        }

        /// <summary>Plays the user at the client's file dialog: types the file name and presses Open or Save.</summary>
        private static void PickFile(Action action, string fileName)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (dialog == null)
                    return;
                timer.Stop();
                dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
                dialog.Controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            };
            timer.Start();
            action();
            timer.Stop();
        }

        [Fact]
        public void SaveAndLoadXmlVerbsAskTheClientForTheFileAndApplyIt()
        {
            var designer = _server.GetDesigner(_panel);
            Assert.IsType<C1InputPanelDesigner>(designer);
            _panel.Items.Add(new InputLabel { Text = "Name" });
            _panel.Items.Add(new InputTextBox { Text = "Tea", Break = true });
            var changes = 0;
            ((IComponentChangeService)_panel.Site.GetService(typeof(IComponentChangeService))).ComponentChanged += (s, e) => changes++;
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                var verbs = designer.Verbs.Cast<DesignerVerb>().ToArray();
                Assert.Equal(new[] { "Load from XML...", "Save as XML...", "About C1InputPanel" }, verbs.Select(v => v.Text));

                PickFile(verbs[1].Invoke, file);
                Assert.Contains("<InputTextBox", File.ReadAllText(file));
                Assert.Equal(0, changes);

                _panel.Items.Clear(true);
                PickFile(verbs[0].Invoke, file);
                Assert.Equal(new[] { "Name", "Tea" }, _panel.Items.Cast<InputComponent>().Select(i => i.Text));
                Assert.Equal(1, changes);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CollectionEditorMenuTextsAreLocalizedOnTheServer()
        {
            var aspect = default(InputPanelCollectionViewModelAspect);
            Assert.True(_client.GetProxy(_panel.Items).TryGetAspect(out aspect));

            var texts = aspect.GetLocalizedMenuItemTexts();
            Assert.Equal("&Reset", texts.ResetMenuItemText);
            Assert.Equal("&Description", texts.DescriptionMenuItemText);
        }

        [Fact]
        public void CollectionEditorCreatesSitedItemsOfEachKind()
        {
            var editor = _server.CreateCollectionEditor("InputPanelCollectionEditor", typeof(InputComponentCollection));
            var model = editor.EditValue(new Context(_panel), _panel.Items);

            Assert.Equal(21, model.NewItemTypes.Length);
            Assert.Contains(typeof(InputNumericBox), model.NewItemTypes);
            Assert.False(model.CanSelectMultipleInstances);
            var combo = (InputComboBox)model.AddNew(typeof(InputComboBox))[0];
            Assert.NotNull(combo.Site);
            combo.Text = "Tea";
            Assert.Equal("Tea", model.GetDisplayText(combo));
        }

        /// <summary>The property grid's context: the panel's Items property.</summary>
        private sealed class Context : ITypeDescriptorContext
        {
            public Context(object instance) { Instance = instance; }
            public IContainer Container { get { return null; } }
            public object Instance { get; private set; }
            public PropertyDescriptor PropertyDescriptor { get { return TypeDescriptor.GetProperties(Instance)["Items"]; } }
            public object GetService(Type serviceType) { return null; }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
        }
    }
}
