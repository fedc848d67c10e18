using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Design.Server.Designers.Generic;
using C1.Win.SuperTooltip;
using Microsoft.DotNet.DesignTools.Client;
using WinFormsSurface;

namespace Examples
{
	internal static partial class Program
	{
		/// <summary>
		/// The WinForms designers (004, 005, 006, 022) doing the host's part, as Visual Studio and its designer server would:
		/// the server designs a control and the client proxies it; the About verb's notification shows the about box on
		/// the client; the input panel's Load/Save XML verbs show the client's file dialog; the icon editor the routing
		/// names adds a 16x16 icon; the thickness converter is routed by name.
		/// </summary>
		[Part("designers")]
		private static int Designers(string[] args)
		{
			var server = new DesignToolsServer(typeof(C1ControlDesigner).Assembly, System.Reflection.Assembly.Load("C1.Win.InputPanel.Design.Server"));
			var client = new DesignToolsClient(server, typeof(C1.Win.Design.Protocol.Endpoints.EndpointNames).Assembly, typeof(C1.Win.Design.Client.AboutForm).Assembly);

			// The label names no designer of its own: the host gives it the generic C1 control designer.
			TypeDescriptor.AddAttributes(typeof(C1SuperLabel), new DesignerAttribute("C1.Win.Design.C1ControlDesigner, C1.Win.5.Design"));
			var label = server.CreateComponent(typeof(C1SuperLabel));
			client.CreateDesigner(label, "C1.Win.Design.C1ControlDesigner");
			// The input panel's designer (022): its Load/Save XML verbs ask the client, which shows the file dialog.
			var panel = server.CreateComponent(typeof(C1.Win.InputPanel.C1InputPanel));
			client.GetProxy(panel);
			CloseModalAfter(Environment.GetEnvironmentVariable("EXAMPLES_CLOSE_MS"));
			foreach (DesignerVerb verb in server.GetDesigner(label).Verbs.Cast<DesignerVerb>().Concat(server.GetDesigner(panel).Verbs.Cast<DesignerVerb>()))
			{
				Console.WriteLine("verb: " + verb.Text);
				verb.Invoke();
			}

			var editor = (Microsoft.DotNet.DesignTools.Client.Editors.CollectionEditor)Activator.CreateInstance(client.Route("Editor", "C1.Win.Design.IconCollectionEditor"), typeof(IconSet));
			var icons = new IconSet();
			var model = server.CreateCollectionEditor(editor.ServerEditorName, typeof(IconSet)).EditValue(null, icons);
			var icon = (C1Icon)model.AddNew(model.NewItemTypes[1])[0];
			model.Commit();
			Console.WriteLine("icon editor: {0} of {1}: {2} {3}", editor.ServerEditorName, string.Join(", ", model.NewItemTypes.Select(t => t.Name)), icons.Count, icon.Size);
			Console.WriteLine("converter routed: " + client.Route("TypeConverter", TypeDescriptor.GetConverter(typeof(Thickness)).GetType().FullName));
			return 0;
		}

		/// <summary>
		/// Where EXAMPLES_CLOSE_MS is set, closes each modal form (the about box, the file dialogs) after that many milliseconds.
		/// </summary>
		private static void CloseModalAfter(string ms)
		{
			int interval;
			if (!int.TryParse(ms, out interval))
				return;
			var timer = new Timer { Interval = Math.Max(1, interval) };
			timer.Tick += delegate
			{
				foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
				{
					Console.WriteLine("shown: {0} [{1}]", form.Text, string.Join(" ", form.Controls.Cast<Control>().Select(c => c.Text.Replace(Environment.NewLine, " / "))));
					form.Close();
				}
			};
			timer.Start();
		}
	}
}
