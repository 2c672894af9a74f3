/*
 * Builds and maintains a group of ribbon buttons in the host application for browsing databases,
 * managing connections, adding a connection and configuring one. The constructor finds the tab
 * that holds the tools group, then creates five commands with their state and click handlers. It
 * appends a new group with buttons in slots 0 to 4. UpdateConnections rebuilds slot 4: it becomes
 * a popup with one configuration command per connection when there are connections and editing is
 * allowed, and is otherwise the plain configure button. Dispose deletes the group and commands and
 * releases the interop references.
 */
using Elnerex;
using Elnerex.MindManager.Interop;
using System;
using System.Collections.Generic;

namespace DatabaseLinker
{
	internal partial class Ribbons : IDisposable
	{
		#region Variables

		/// <summary>
		/// URI of the host ribbon group that Initialize looks for in every tab; the new group is
		/// appended inside it.
		/// </summary>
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

		/// <summary>
		/// Per-connection commands shown in the slot 4 popup. Each one is disposed before the list
		/// is cleared, both in UpdateConnections and in Dispose.
		/// </summary>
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
		/// Rebuilds only slot 4 of the group, so it needs _databases, which Initialize creates.
		/// </summary>
		public void UpdateConnections()
		{
			foreach (CommandConfiguration command in _commands)
			{
				command.Dispose();
			}
			if (_commands != null)
				_commands.Clear();

			// delete the old controls
			_databases.Controls[4].RemoveAllItems();
			// Deleting the control at index 4 frees that slot, so the replacement added at index 4
			// below takes the same place and slots 0 to 3 stay unchanged.
			_databases.Controls[4].Delete();
			Utility.Release(_connections);

			// create the new controls
			_connections = null;
			// If there are no connections, or the registry key disallows editing, the configure
			// button goes back into slot 4; its state handler always reports it disabled.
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

		/// <summary>
		/// Puts the databases group into the host's tab that holds __mapGroupUri: browse (large
		/// and small), manage, add and, in slot 4, configure.
		/// </summary>
		private void Initialize()
		{
			// Stops at the first tab whose groups contain the tools group URI; that tab and group
			// are kept for release in Dispose.
			foreach (ribbonTab tab in _application.Ribbon.Tabs)
			{
				_ribbonGroupMap = tab.Groups[__mapGroupUri];
				if (_ribbonGroupMap != null)
				{
					_ribbonInsert = tab;
					break;
				}
			}

			// Image paths are appended to the application directory; commands given a null image
			// path get no image.
			string path = _application.GetPath(MmDirectory.mmDirectoryApplication);
			_browseLarge = AddCommand(DatabaseLinker.UriCommandBrowseDatabasesLarge, Properties.Resources.CommandBrowseDatabases, Properties.Resources.CommandBrowseDatabasesToolTip,
				path + DatabaseLinker.ImagePathCommandBrowseDatabasesLarge, _browse_UpdateState, _browse_Click);
			_browse = AddCommand(DatabaseLinker.UriCommandBrowseDatabases, Properties.Resources.CommandBrowseDatabases, Properties.Resources.CommandBrowseDatabasesToolTip,
				path + DatabaseLinker.ImagePathCommandBrowseDatabases, _browse_UpdateState, _browse_Click);
			_manage = AddCommand(DatabaseLinker.UriCommandManageConnections, Properties.Resources.CommandManageConnections, Properties.Resources.CommandManageConnectionsToolTip,
				null, _manage_UpdateState, _manage_Click);
			_add = AddCommand(DatabaseLinker.UriCommandAddConnection, Properties.Resources.CommandAddConnection, Properties.Resources.CommandAddConnectionToolTip,
				null, _add_UpdateState, _add_Click);
			_configure = AddCommand(DatabaseLinker.UriCommandConfigureConnection, Properties.Resources.CommandConfigureConnection, Properties.Resources.CommandConfigureConnectionToolTip,
				null, _configure_UpdateState, null);

			// Using the current control count as the position appends the new group after the
			// existing controls of the tools group.
			_databases = _ribbonGroupMap.Controls.AddGroup(Properties.Resources.RibbonGroupCaption, _ribbonGroupMap.Controls.Count);
			_databases.Controls.AddButton(_browseLarge, 0);
			_databases.Controls.AddButton(_browse, 1);
			_databases.Controls.AddButton(_manage, 2);
			_databases.Controls.AddButton(_add, 3);
			_databases.Controls.AddButton(_configure, 4);
		}

		/// <summary>
		/// Registers a command under the add-in name and the given URI, then wires both handlers;
		/// the caller owns the result and must delete and release it, as Dispose does.
		/// </summary>
		private Command AddCommand(string uri, string caption, string toolTip, string imagePath, UpdateStateEventHandler updateState, ClickEventHandler click)
		{
			Command command = _application.Commands.Add(DatabaseLinker.AddInName, uri);
			command.Caption = caption;
			command.ToolTip = toolTip;
			command.ImagePath = imagePath;
			command.UpdateState += updateState;
			command.Click += click;
			return command;
		}

		/// <summary>
		/// Runs the cleanup at most once. Per-connection commands are disposed before the group is
		/// deleted, and the group is deleted before the five commands are.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!disposed && disposing)
			{
				foreach (CommandConfiguration command in _commands)
				{
					command.Dispose();
				}
				_commands.Clear();
				_databases.RemoveAllItems();
				_databases.Delete();
				foreach (Command command in new Command[] { _browseLarge, _browse, _manage, _add, _configure })
				{
					command.Delete();
					Utility.Release(command);
				}
				Utility.Release(_connections);
				Utility.Release(_databases);
				Utility.Release(_ribbonGroupMap);
				Utility.Release(_ribbonInsert);
			}
			disposed = true;
		}

		#endregion

		#region Command Events

		// Browse 
		private void _browse_UpdateState(ref bool pEnabled, ref bool pChecked)
		{
			// enable ribbon button
			pEnabled = !_application.GetTrialExpired();

			TaskPanes panes = _application.TaskPanes;
			// The pane collection is indexed from 1 to Count. Each pane is released whether or not
			// it matches, and the collection is released afterwards.
			for (int i = 1; i <= panes.Count; i++)
			{
				Elnerex.MindManager.Interop.TaskPane pane = panes[i];
				if (pane.Caption == Properties.Resources.TaskPaneCaption)
				{
					// The checked state follows pane visibility but is forced off once the trial
					// has expired, so it matches the enabled state.
					pChecked = pane.Visible & !_application.GetTrialExpired();
					Utility.Release(pane);
					break;
				}
				Utility.Release(pane);
			}

			Utility.Release(panes);
		}
		private void _browse_Click()
		{
			// open the task pane
			TaskPanes panes = _application.TaskPanes;
			foreach (Elnerex.MindManager.Interop.TaskPane pane in panes)
			{
				if (pane.Caption == Properties.Resources.TaskPaneCaption)
				{
					// Toggling the visibility lets a second click hide the pane; tab visibility is
					// reapplied from the settings on every click.
					pane.Visible = !pane.Visible;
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
			foreach (Elnerex.MindManager.Interop.OptionPane pane in panes)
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
			// The same registry key also decides in UpdateConnections whether the per-connection
			// popup is built.
			pEnabled = Utility.GetKey(DatabaseLinker.RegistryAllowEditConnections);
		}
		private void _add_Click()
		{
			DialogConnections form = new DialogConnections();
			// Shown modally, so the click handler returns only after the dialog closes.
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
