using System;
using System.Collections.Generic;
using System.Linq;
using C1.D3.Chart.Force;
using C1.D3.Force;

namespace Examples
{
    internal static partial class Program
    {
        /// <summary>029: lays out a small graph (a ring of N nodes, 6 by default) with the force simulation and prints the positions.</summary>
        [Part("ForceLayout")]
        private static int ForceLayout(string[] args)
        {
            int n = args.Length > 0 ? int.Parse(args[0]) : 6;
            var nodes = Enumerable.Range(0, n).Select(i => new Node()).ToList();
            var links = Enumerable.Range(0, n).Select(i => (ILink)new Link(nodes[i], nodes[(i + 1) % n])).ToList();
            new Simulation(nodes).force(new ManyBodyForce()).force(new LinkForce(links)).force(new CenterForce(0, 0)).run();
            foreach (var node in nodes)
                Console.WriteLine("node {0}: ({1:F1}, {2:F1})", node.index, node.x, node.y);
            return 0;
        }
    }
}
