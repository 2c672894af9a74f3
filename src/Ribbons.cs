using Elnerex;
using Elnerex.MindManager.Interop;
using System;
using System.Collections.Generic;

namespace DatabaseLinker
{
	internal partial class Ribbons : IDisposable
	{
		#region Variables

		const string __mapGroupUri = "http://www.elnerex.com/MindManager/Ribbon/2007/ToolsGroup";

		readonly Application _application;

		ribbonTab _ribbonInsert;
		RibbonGroup _ribbonGroupMap;

		// Controls
		Command _browseLarge;
		Command _browse;
		Command _manage;
		Command _add;
		Command _configure;

		Control _connections;
		Control _databases;

		List<CommandConfiguration> _commands;

		public bool finishedLoading = false;
		bool disposed = false;

		#endregion

		#region Construction

		public Ribbons(Application application)
		{
			_application = application;

			_commands = new List<CommandConfiguration>();

			Initialize();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Rebuilds slot 4 of the databases group: a popup of per-connection buttons when
		/// connections exist and editing is allowed, otherwise the disabled configure button.
		/// </summary>
		public void UpdateConnections()
		{
			// Old connection commands are disposed before the list is cleared so none stay
			// registered after their buttons go away.
			foreach (CommandConfiguration command in _commands)
			{
				command.Dispose();
			}
			if (_commands != null)
				_commands.Clear();

			// delete the old controls
			_databases.Controls[4].RemoveAllItems();
			// Slot 4 is emptied and deleted first so the new control can be inserted at the same
			// position.
			_databases.Controls[4].Delete();
			Utility.Release(_connections);

			// create the new controls
			_connections = null;
			// With no connections, or with editing turned off in the registry, the configure
			// button takes slot 4 instead of a popup.
			if (Component.connections.Count > 0 && Utility.GetKey(DatabaseLinker.RegistryAllowEditConnections))
			{
				_connections = _databases.Controls.AddPopupMenu(Properties.Resources.CommandConfigureConnection, 4);
				foreach (Connection connection in Component.connections)
				{
					CommandConfiguration command = new CommandConfiguration(connection.uri, connection.name);
					_connections.Controls.AddButton(command.Command, 0);
					_commands.Add(command);
				}
			}
			else
				_databases.Controls.AddButton(_configure, 4);

		}

		#endregion

		#region Command Events

		// Browse 
		private void _browse_UpdateState(ref bool pEnabled, ref bool pChecked)
		{
			// enable ribbon button
			pEnabled = !_application.GetTrialExpired();

			TaskPanes panes = _application.TaskPanes;
			// The task pane collection is 1-based, so the loop runs from 1 through Count
			// inclusive.
			for (int i = 1; i <= panes.Count; i++)
			{
				TaskPane pane = panes[i];
				if (pane.Caption == Properties.Resources.TaskPaneCaption)
				{
					// The button shows as checked only while the pane is visible and the trial has
					// not expired.
					pChecked = pane.Visible & !_application.GetTrialExpired();
					Utility.Release(pane);
					break;
				}
				// Each pane that doesn't match is released before moving on, and the match is
				// released before the break.
				Utility.Release(pane);
			}

			Utility.Release(panes);
		}
		private void _browse_Click()
		{
			// open the task pane
			TaskPanes panes = _application.TaskPanes;
			foreach (TaskPane pane in panes)
			{
				if (pane.Caption == Properties.Resources.TaskPaneCaption)
				{
					pane.Visible = !pane.Visible;
					// The tab's visibility is reapplied from settings on every toggle.
					pane.TabVisible = Component.settings.ShowTaskPaneTab;
					break;
				}
			}
		}

		// Manage
		private void _manage_UpdateState(ref bool pEnabled, ref bool pChecked)
		{
			// enable ribbon button
			pEnabled = true;
		}
		private void _manage_Click()
		{
			OptionPanes panes = _application.OptionPanes;
			foreach (OptionPane pane in panes)
			{
				if (pane.Caption == Properties.Resources.OptionPaneCaption)
				{
					pane.Show();
					break;
				}
			}
		}

		// Configure
		private void _configure_UpdateState(ref bool pEnabled, ref bool pChecked)
		{
			// enable ribbon button
			pEnabled = false;
		}

		// Add Connection
		private void _add_UpdateState(ref bool pEnabled, ref bool pChecked)
		{
			pEnabled = Utility.GetKey(DatabaseLinker.RegistryAllowEditConnections);
		}
		private void _add_Click()
		{
			DialogConnections form = new DialogConnections();
			form.ShowDialog();
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
