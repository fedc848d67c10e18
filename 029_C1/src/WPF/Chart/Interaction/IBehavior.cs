namespace C1.WPF.Chart.Interaction
{
	/// <summary>
	/// Interaction interface for chart behaviors.
	/// </summary>
	public interface IBehavior
	{
		/// <summary>
		/// Gets or sets the chart that this behavior adds interaction to.
		/// </summary>
		C1.Chart.IChart Chart { get; set; }

		/// <summary>
		/// Called when behavior is added to behavior collection.
		/// </summary>
		void OnAttach();

		/// <summary>
		/// Called when behavior is removed from behavior collection.
		/// </summary>
		void OnDetach();
	}
}
