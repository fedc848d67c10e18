using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.RulesManager;
using C1.Win.RulesManager.Model;

namespace Examples
{
	internal static partial class Program
	{
		/// <summary>
		/// C1.Win.RulesManager (025): conditional formatting rules with their ranges; moving a rule's priority
		/// raises one ItemMoved. The rules manager control's beta ended on 2020-12-31, so it refuses with its
		/// LicenseException and the form shows that refusal.
		/// </summary>
		[Part("rules")]
		private static int Rules(string[] args)
		{
			var rules = new RuleCollection();
			rules.ListChanged += (s, e) => Console.WriteLine("rules: {0} {1} -> {2}", e.ListChangedType, e.OldIndex, e.NewIndex);
			var high = new Rule { Name = "High", Expression = "[Price]>10", Style = new ItemStyle { BackColor = Color.LightCoral } };
			Console.WriteLine("ranges '{0}': {1} -> {2}", args.Length > 0 ? args[0] : "1:3;[Price]", high.AppliesTo.SetRange(args.Length > 0 ? args[0] : "1:3;[Price]"), high.AppliesTo);
			rules.Add(new Rule { Name = "Empty", Expression = "IsNull([Price])", Style = new ItemStyle { BackColor = Color.Gray } });
			rules.Add(high);
			rules.IncreasePriority(high);
			Console.WriteLine("first rule: " + rules[0].Name);

			// the beta nag is modal: with EXAMPLES_CLOSE_MS it closes by itself
			int ms;
			var timer = new Timer { Interval = int.TryParse(Environment.GetEnvironmentVariable("EXAMPLES_CLOSE_MS"), out ms) ? Math.Max(1, ms) : int.MaxValue };
			timer.Tick += delegate { foreach (Form f in new System.Collections.ArrayList(Application.OpenForms)) f.Close(); };
			timer.Start();
			var form = new Form { Text = "C1RulesManager", ClientSize = new Size(360, 240) };
			try
			{
				var manager = new C1RulesManager { Dock = DockStyle.Fill };
				manager.Rules.AddRange(rules);
				form.Controls.Add(manager);
			}
			catch (LicenseException ex)
			{
				Console.WriteLine("C1RulesManager refused: " + ex.Message);
				form.Controls.Add(new Label { Dock = DockStyle.Fill, Text = "C1RulesManager refused to start:\n" + ex.Message });
			}
			ShowForm(form);
			return 0;
		}
	}
}
