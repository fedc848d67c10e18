/*
 * Provides the server-side design-time behaviour of the input panel: verbs and a smart-tag action
 * list that load and save the panel as XML. Each operation runs in two halves. First, the verb or
 * action sends the client an object notification carrying a file pattern and a caption. Then a
 * request handler calls the internal overload with the chosen file name and DialogResult. Loading
 * is wrapped in component-change notifications; saving is not.
 */
using C1.Win.Design.Protocol;
using C1.Win.Design.Protocol.Notifications.InputPanel;
using C1.Win.InputPanel.Design.Server.Util;
using C1.Win.InputPanel.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using WinFormsSurface.Services;
using C1.Util.Licensing;
using C1.Win.Design.Server.Designers.Generic;

namespace C1.Win.InputPanel.Design.Server
{
	class C1InputPanelDesigner : C1ControlDesigner
	{
		#region Fields

		/// <summary>
		/// Typed reference to the designed component, set in Initialize and used by the internal
		/// LoadXml and SaveXml overloads.
		/// </summary>
		private C1InputPanel _inputPanel;
		/// <summary>
		/// Built on the first read of Verbs and reused afterwards, so base.Verbs is read only that
		/// once.
		/// </summary>
		private DesignerVerbCollection _verbs;

		private static Dictionary<NewItemType, Image> _itemImages;

		#endregion

		#region Properties

		/// <summary>
		/// Read by InputPanelActionList to offer the DataSource item only when the panel is not
		/// inherited.
		/// </summary>
		public bool IsNotInherited
		{
			get
			{
				return this.InheritanceAttribute == InheritanceAttribute.NotInherited;
			}
		}

		#endregion

		#region Infrastructure

		public override void Initialize(IComponent component)
		{
			// The cast throws InvalidCastException for any component that is not a C1InputPanel.
			_inputPanel = (C1InputPanel)component;

			base.Initialize(component);
		}
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// A new collection is built on every read, with the base lists first and then the
				// panel's own list.
				var lists = new DesignerActionListCollection();
				lists.AddRange(base.ActionLists);
				lists.Add(new InputPanelActionList(this));
				return lists;
			}
		}

		public override DesignerVerbCollection Verbs
		{
			get
			{
				if (_verbs == null)
				{
					_verbs = new DesignerVerbCollection
					{
						new DesignerVerb(DesignStrings.Action.LoadFromXML, LoadXml),
						new DesignerVerb(DesignStrings.Action.SaveAsXML, SaveXml)
					};

					// Base verbs are appended after the two XML verbs, so Load and Save are listed
					// first.
					_verbs.AddRange(base.Verbs);
				}

				return _verbs;
			}
		}
		#endregion

		#region Actions section
		public void EditItems(object sender, EventArgs e)
		{
		}

		public void CheckAccelerators(object sender, EventArgs e)
		{
		}

		public void ClearAll(object sender, EventArgs e)
		{
		}

		public void LoadXml(object sender, EventArgs e)
		{
			// If the component, its site or the notification service is missing, the call ends
			// silently. Otherwise the client is sent the XML file pattern and the load caption on
			// the LoadXml channel, and LoadXmlRequestHandler later delivers the outcome.
			var component = Component;
			if (component == null)
				return;

			var site = component.Site;
			if (site == null)
				return;

			var notificationService = site.GetRequiredService<INotificationService>();
			if (notificationService == null)
				return;

			notificationService.SendObjectNotification(
				"C1InputPanelDesignerActions/LoadXml",
				Component,
				new LoadXmlData(DesignStrings.Misc.XmlFilePattern, DesignStrings.Action.LoadFromXML));
		}

		internal void LoadXml(string fileName, DialogResult dialogResult)
		{
			// Runs only when a change service exists and the dialog returned OK. Changing lets the
			// host refuse the edit, and Changed reports it once the file is loaded.
			var ccs = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			if (ccs != null && dialogResult == DialogResult.OK)
			{
				if (!Changing(ccs))
					return;

				_inputPanel.Load(fileName);

				Changed(ccs);
			}
		}

		/// <summary>
		/// Mirrors the LoadXml verb, with the same guards and file pattern but the save caption and
		/// the SaveXml channel; SaveXmlRequestHandler completes it.
		/// </summary>
		public void SaveXml(object sender, EventArgs e)
		{
			var component = Component;
			if (component == null)
				return;

			var site = component.Site;
			if (site == null)
				return;

			var notificationService = site.GetRequiredService<INotificationService>();
			if (notificationService == null)
				return;

			notificationService.SendObjectNotification(
				"C1InputPanelDesignerActions/SaveXml",
				Component,
				new SaveXmlData(DesignStrings.Misc.XmlFilePattern, DesignStrings.Action.SaveAsXML));
		}

		internal void SaveXml(string fileName, DialogResult dialogResult)
		{
			// Saving only reads the panel, so no change service is needed and no change
			// notifications are raised.
			if (dialogResult == DialogResult.OK)
				_inputPanel.Save(fileName);
		}
		#endregion

		#region Service

		internal static Image GetItemImage(NewItemType itemType)
		{
			return null;
		}

		/// <summary>
		/// When OnComponentChanging throws InvalidOperationException, the error is shown and false
		/// is returned. Callers must then skip the edit and not call Changed. A null member means
		/// the component changes as a whole.
		/// </summary>
		bool Changing(System.ComponentModel.Design.IComponentChangeService ccs)
		{
			try
			{
				ccs.OnComponentChanging(Component, null);
				return true;
			}
			catch (InvalidOperationException e)
			{
				DisplayError(e);
				return false;
			}
		}

		void Changed(System.ComponentModel.Design.IComponentChangeService ccs)
		{
			// Null member and values report a whole-component change, matching the null member
			// passed in Changing.
			ccs.OnComponentChanged(Component, null, null, null);
		}
		#endregion
	}
}
