using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Examples
{
    /// <summary>
    /// Starts one part's short example: <c>mono Examples.exe PART [ARGS]</c>.
    /// Each part adds one method marked with <see cref="PartAttribute"/> in a file of its own under Parts/.
    /// </summary>
    internal static partial class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            var parts = typeof(Program).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .Select(m => new { Method = m, Part = (PartAttribute)Attribute.GetCustomAttribute(m, typeof(PartAttribute)) })
                .Where(p => p.Part != null)
                .ToDictionary(p => p.Part.Name, p => p.Method, StringComparer.OrdinalIgnoreCase);
            MethodInfo method;
            if (args.Length == 0 || !parts.TryGetValue(args[0], out method))
            {
                Console.WriteLine("usage: Examples.exe PART [ARGS]; the parts:");
                foreach (var name in parts.Keys.OrderBy(n => n))
                    Console.WriteLine("  " + name);
                return 1;
            }
            try
            {
                var result = method.Invoke(null, new object[] { args.Skip(1).ToArray() });
                return result is int ? (int)result : 0;
            }
            catch (TargetInvocationException ex)
            {
                Console.WriteLine(ex.InnerException);
                return 2;
            }
        }

        /// <summary>
        /// Shows a form; where the environment sets EXAMPLES_CLOSE_MS (as CI does) the form closes after that many milliseconds.
        /// </summary>
        internal static void ShowForm(Form form)
        {
            int ms;
            if (int.TryParse(Environment.GetEnvironmentVariable("EXAMPLES_CLOSE_MS"), out ms))
            {
                var timer = new Timer { Interval = Math.Max(1, ms) };
                timer.Tick += delegate { timer.Stop(); form.Close(); };
                timer.Start();
            }
            Application.Run(form);
        }
    }

    /// <summary>Marks the method that runs a part's short example, under the part's name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class PartAttribute : Attribute
    {
        public PartAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
