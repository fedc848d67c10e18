using System;
using System.Linq;
using System.Reflection;

namespace Examples
{
    /// <summary>
    /// Starts one part's short example: <c>dotnet run --project examples/Net -- PART [ARGS]</c>.
    /// Each part adds one method marked with <see cref="PartAttribute"/> in a file of its own under Parts/.
    /// </summary>
    internal static partial class Program
    {
        private static int Main(string[] args)
        {
            var parts = typeof(Program).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .Select(m => new { Method = m, Part = (PartAttribute)Attribute.GetCustomAttribute(m, typeof(PartAttribute)) })
                .Where(p => p.Part != null)
                .ToDictionary(p => p.Part.Name, p => p.Method, StringComparer.OrdinalIgnoreCase);
            MethodInfo method;
            if (args.Length == 0 || !parts.TryGetValue(args[0], out method))
            {
                Console.WriteLine("usage: dotnet run --project examples/Net -- PART [ARGS]; the parts:");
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
