using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Design.Server.Designers.Generic;
using Microsoft.DotNet.DesignTools.Client;
using WinFormsSurface;
using Xunit;

[assembly: AssemblyProduct("VelteNor Design Tests")]
[assembly: AssemblyVersion("5.0.20203.468")]

namespace C1.Win.Design.Server.Tests
{
    /// <summary>A control that names the generic C1 control designer, as the C1 controls do.</summary>
    [Designer("C1.Win.Design.C1ControlDesigner, C1.Win.5.Design")]
    public class DesignedControl : Control { }

    public class DesignerTests
    {
        private static DesignToolsServer Server(out DesignToolsClient client)
        {
            // The server loads only the assembly of the generic designer, and the client gets the
            // protocol endpoint names and the assembly that holds AboutForm.
            var server = new DesignToolsServer(typeof(C1ControlDesigner).Assembly);
            client = new DesignToolsClient(server, typeof(C1.Win.Design.Protocol.Endpoints.EndpointNames).Assembly,
                typeof(C1.Win.Design.Client.AboutForm).Assembly);
            return server;
        }

        /// <summary>Runs the action and reads the modal form it shows, then closes that form.</summary>
        internal static T ReadModal<T>(Action action, Func<Form, T> read)
        {
            var seen = default(T);
            // The action blocks until its modal form closes, so the form is found by polling every
            // 50 ms from timer ticks, which run inside the modal message loop.
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (form == null)
                    return;
                // Stopping before the read keeps a later tick from reading or closing a second
                // form.
                timer.Stop();
                seen = read(form);
                form.Close();
            };
            timer.Start();
            action();
            // If the action showed no modal form, the timer is still running here and the result
            // stays default(T).
            timer.Stop();
            return seen;
        }

        [Fact]
        public void AboutVerbShowsTheProductAndVersionOnTheClient()
        {
            DesignToolsClient client;
            var server = Server(out client);
            var control = server.CreateComponent(typeof(DesignedControl));
            client.GetProxy(control);

            var designer = server.GetDesigner(control);
            Assert.IsType<C1ControlDesigner>(designer);
            // Single() fails unless the designer carries exactly one verb.
            var verb = designer.Verbs.Cast<System.ComponentModel.Design.DesignerVerb>().Single();
            Assert.Equal("About DesignedControl", verb.Text);

            var shown = ReadModal(verb.Invoke, f => f.Text + "|" + string.Join("|", f.Controls.OfType<Label>().Select(l => l.Text)));
            // The "VelteNor" prefix is cut from the product name.
            Assert.Equal("About Design Tests|Design Tests" + Environment.NewLine + "Version 5.0.20203.468", shown);
        }

        [Fact]
        public void AboutVerbOfTheLabelShowsItsAssemblyProductAndVersion()
        {
            // As the designers example joins them: the label gets the generic C1 control designer.
            DesignToolsClient client;
            var server = Server(out client);
            // The attribute is added to the type for the rest of the process, not only for this
            // test.
            TypeDescriptor.AddAttributes(typeof(C1.Win.SuperTooltip.C1SuperLabel), new DesignerAttribute("C1.Win.Design.C1ControlDesigner, C1.Win.5.Design"));
            var label = server.CreateComponent(typeof(C1.Win.SuperTooltip.C1SuperLabel));
            client.CreateDesigner(label, "C1.Win.Design.C1ControlDesigner");

            var verb = server.GetDesigner(label).Verbs.Cast<System.ComponentModel.Design.DesignerVerb>().Single();
            var shown = ReadModal(verb.Invoke, f => f.Controls.OfType<Label>().Single().Text);
            // The product and version come from the label's own assembly, not from this test
            // assembly.
            Assert.Equal("Basic Library for .NET" + Environment.NewLine + "Version 5.0.20203.468", shown);
        }

        [Fact]
        public void IconCollectionEditorCreatesSixteenPixelIconsOfEachKind()
        {
            DesignToolsClient client;
            var server = Server(out client);
            var icons = new IconSet();
            var model = server.CreateCollectionEditor("IconCollectionEditor", typeof(IconSet)).EditValue(null, icons);

            Assert.Equal(new[] { typeof(C1BitmapIcon), typeof(C1FontIcon), typeof(C1PathIcon) }, model.NewItemTypes);
            Assert.False(model.CanSelectMultipleInstances);
            var font = (C1Icon)model.AddNew(typeof(C1FontIcon))[0];
            Assert.Equal(new Size(16, 16), font.Size);
            model.Commit();
            Assert.Same(font, icons.Single());
        }
    }
}
