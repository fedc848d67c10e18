using System;
using C1.Web.Mvc.Fluent;
using C1.Web.Mvc.Grid.Fluent;
using System.Web.UI;
using System.Web.Mvc;
using C1.Web.Mvc.Grid;
using System.Diagnostics.CodeAnalysis;

namespace C1.Web.Mvc.TransposedMultiRow.Fluent
{
	/// <summary>
	/// Each call adds a separate group panel extender to the grid.
	/// </summary>
	public static class TransposedMultiRowGroupPanelExtension
	{
		/// <summary>
		/// Configures the FlexGridGroupPanelBuilder object to the TransposedMultiRowBuilder object.
		/// </summary>
		/// <param name="gridBuilder">The TransposedMultiRowBuilder object is created to initiate the TransposedMultiRow component.</param>
		/// <param name="gridGroupPanelBuilder">A Action delegate which are used to <see cref="C1.Web.Mvc.Grid.FlexGridGroupPanel"/>.</param>
		/// <typeparam name="T">Generic Type Parameter.</typeparam>
		/// <param name="selector">Selector for the <see cref="C1.Web.Mvc.Grid.FlexGridGroupPanel"/>, optional.</param>
		/// <returns><see cref="TransposedMultiRowBuilder<T>"/>.</returns>
		public static TransposedMultiRowBuilder<T> ShowGroupPanel<T>(this TransposedMultiRowBuilder<T> gridBuilder, Action<FlexGridGroupPanelBuilder<T>> gridGroupPanelBuilder, string selector = null)
		{
			TransposedMultiRow<T> transposedMultiRow = gridBuilder.Object;

			// A null selector is passed to the panel unchanged.
			FlexGridGroupPanel<T> groupPanel = new FlexGridGroupPanel<T>(transposedMultiRow, selector);
			// The callback configures the panel before the panel is added to the extenders.
			gridGroupPanelBuilder(new FlexGridGroupPanelBuilder<T>(groupPanel));

			// The panel is added only after the callback returns without throwing.
			transposedMultiRow.Extenders.Add(groupPanel);
			return gridBuilder;
		}

		/// <summary>
		/// Configures the FlexGridGroupPanelBuilder object to the TransposedMultiRowBuilder object.
		/// </summary>
		/// <param name="gridBuilder">The TransposedMultiRowBuilder object is created to initiate the TransposedMultiRow component.</param>
		/// <typeparam name="T">Generic Type Parameter.</typeparam>
		/// <param name="selector">Selector for the <see cref="C1.Web.Mvc.Grid.FlexGridGroupPanel"/>, optional.</param>
		/// <returns><see cref="TransposedMultiRowBuilder<T>"/>.</returns>
		public static TransposedMultiRowBuilder<T> ShowGroupPanel<T>(this TransposedMultiRowBuilder<T> gridBuilder, string selector = null)
		{
			TransposedMultiRow<T> transposedMultiRow = gridBuilder.Object;

			FlexGridGroupPanel<T> groupPanel = new FlexGridGroupPanel<T>(transposedMultiRow, selector);

			// Adds a panel with its default settings.
			transposedMultiRow.Extenders.Add(groupPanel);
			return gridBuilder;
		}
	}
}
