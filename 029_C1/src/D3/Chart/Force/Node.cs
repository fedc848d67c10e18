namespace C1.D3.Chart.Force
{
	/// <summary>
	/// A node of the force-directed layout: its position and velocity.
	/// </summary>
	internal class Node
	{
		/// <summary>
		/// The node's index in the simulation's list, set when the simulation starts.
		/// </summary>
		public int index;
		public double x = double.NaN;
		public double y = double.NaN;
		public double vx;
		public double vy;
	}
}
