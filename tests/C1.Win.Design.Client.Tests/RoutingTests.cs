using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Threading;
using C1.Framework;
using C1.Win.Design.Server.Designers.Generic;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Values;
using WinFormsSurface;
using Xunit;
using ClientEditor = Microsoft.DotNet.DesignTools.Client.Editors.CollectionEditor;

namespace C1.Win.Design.Client.Tests
{
    public class RoutingTests
    {
        [Fact]
        public void EachNameRoutesToItsServerAndClientClass()
        {
            var server = new DesignToolsServer(typeof(C1ControlDesigner).Assembly);
            var client = new DesignToolsClient(server, typeof(C1.Win.Design.Protocol.Endpoints.EndpointNames).Assembly, typeof(AboutForm).Assembly);

            foreach (var name in new[] { "C1.Win.Design.C1ComponentDesigner", "C1.Win.Design.C1ControlDesigner" })
                Assert.Equal(name.Replace("Design.", "Design.Server.Designers.Generic."), server.Route("Designer", name).FullName);
            Assert.Equal(typeof(Designers.Generic.C1ControlProxyDesigner), client.Route("Designer", "C1.Win.Design.C1ControlDesigner"));

            // The client editor opens the server editor exported under its name.
            var type = client.Route("Editor", "C1.Win.Design.IconCollectionEditor");
            // The client editor is built for the edited type. Its ServerEditorName is the key the
            // server editor is created under.
            var editor = (ClientEditor)Activator.CreateInstance(type, typeof(IconSet));
            Assert.NotNull(server.CreateCollectionEditor(editor.ServerEditorName, typeof(IconSet)));

            // The converter is routed under the name of the runtime's converter.
            var converter = TypeDescriptor.GetConverter(typeof(Thickness)).GetType();
            Assert.Equal(converter, client.Route("TypeConverter", converter.FullName));
        }

        [Fact]
        public void ThicknessCrossesAsInvariantTextOnBothSides()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses ";" as its list separator, so getting "1, 2, 3, 4" shows the text is
            // written in the invariant format.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // The client and the server assemblies each carry a serializer with this name, and
                // both must produce the same text.
                foreach (var assembly in new[] { typeof(AboutForm).Assembly, typeof(C1ControlDesigner).Assembly })
                {
                    var type = assembly.GetType("C1.Win.Design.Protocol.Serialization.Values.ThicknessValueSerializer");
                    Assert.True(type.IsDefined(typeof(ExportValueSerializerAttribute)));
                    // The constructor is non-public, hence the nonPublic flag.
                    var serializer = (ValueSerializer<Thickness>)Activator.CreateInstance(type, true);
                    var pipe = new DataPipe();
                    type.GetMethod("Serialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(serializer, new object[] { new Thickness(1, 2, 3, 4), pipe.CreateWriter() });
                    Assert.Equal("1, 2, 3, 4", pipe.CreateReader().ReadString("Text"));
                    // A two-value Thickness repeats its values: (1, 2) becomes (1, 2, 1, 2).
                    Assert.Equal(new Thickness(1, 2, 1, 2), serializer.Send(new Thickness(1, 2)));
                }
            }
            finally
            {
                // The culture is restored even when an assertion fails, so later tests on this
                // thread are not affected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
