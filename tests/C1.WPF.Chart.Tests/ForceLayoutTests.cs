using System;
using System.Collections.Generic;
using System.Linq;
using C1.D3.Chart.Force;
using C1.D3.Force;
using Xunit;

public class ForceLayoutTests
{
    static double Distance(Node a, Node b) => Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

    [Fact]
    public void LinkedNodesSettleCloserThanUnlinkedOnesAroundTheCentre()
    {
        // a chain 0-1-2-3 and a lone node 4
        var nodes = Enumerable.Range(0, 5).Select(i => new Node()).ToList();
        var links = new List<ILink> { new Link(nodes[0], nodes[1]), new Link(nodes[1], nodes[2]), new Link(nodes[2], nodes[3]) };
        var simulation = new Simulation(nodes).force(new ManyBodyForce()).force(new LinkForce(links)).force(new CenterForce(100, 50));
        simulation.run();

        Assert.True(simulation.alpha < simulation.alphaMin);
        foreach (var link in links)
            Assert.InRange(Distance(link.source, link.target), 20, 45);
        Assert.True(Distance(nodes[0], nodes[3]) > Distance(nodes[0], nodes[1]));
        Assert.True(nodes.Where(n => n != nodes[4]).All(n => Distance(n, nodes[4]) > 30));
        Assert.Equal(100, nodes.Average(n => n.x), 2);
        Assert.Equal(50, nodes.Average(n => n.y), 2);
    }

    [Fact]
    public void ManyBodyPartsNodesOnOnePoint()
    {
        var nodes = new List<Node> { new Node { x = 0, y = 0 }, new Node { x = 0, y = 0 } };
        new Simulation(nodes).force(new ManyBodyForce()).run();
        Assert.True(Distance(nodes[0], nodes[1]) > 10);
    }
}
