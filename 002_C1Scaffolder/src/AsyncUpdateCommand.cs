using System;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Shell;

namespace C1.Scaffolder
{
    /// <summary>
    /// Command handler
    /// </summary>
    internal sealed class AsyncUpdateCommand
    {
        /// <summary>
        /// Next ID after the insert command in the same command set; it must match the menu
        /// resource entry.
        /// </summary>
        public const int CommandId = 0x0101;

        public static readonly Guid CommandSet = new Guid("dd4299f1-33ca-4dc8-901c-070e41eeed56");

        private readonly AsyncPackage package;
        private C1ControlUpdater codeUpdater;

        private AsyncUpdateCommand(AsyncPackage package)
        {
            if (package == null)
            {
                throw new ArgumentNullException(nameof(package));
            }

            this.package = package;
        }

        /// <summary>
        /// Builds a fresh updater on every status query and keeps it, so the click handler works
        /// with the control found when the menu was opened rather than searching again.
        /// </summary>
        private void UpdateCmdItem_BeforeQueryStatus(object sender, EventArgs e)
        {
            var myCommand = sender as OleMenuCommand;

            codeUpdater = new C1ControlUpdater(AsyncPackage);
            if (myCommand != null)
            {
                // Enabled only when the open file already has a control, the reverse of the insert
                // command's rule.
                myCommand.Enabled = codeUpdater.Control != null;
            }
        }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="asyncPackage">Owner package, not null.</param>
        public async static Task InitinalizeAsync(AsyncPackage asyncPackage)
        {
            Instance = new AsyncUpdateCommand(asyncPackage);

            var commandService = await asyncPackage.GetServiceAsync(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (commandService != null)
            {
                var menuCommandID = new CommandID(CommandSet, CommandId);
                var menuItem = new OleMenuCommand(Instance.MenuItemCallback, menuCommandID);
                menuItem.BeforeQueryStatus += Instance.UpdateCmdItem_BeforeQueryStatus;
                commandService.AddCommand(menuItem);
            }
        }

        /// <summary>
        /// This function is the callback used to execute the command when the menu item is clicked.
        /// See InitinalizeAsync to see how the menu item is associated with this function using
        /// OleMenuCommandService service and MenuCommand class.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            // Covers a click that arrives before any status query has created an updater.
            if (codeUpdater == null)
            {
                codeUpdater = new C1ControlUpdater(AsyncPackage);
            }
            codeUpdater.ShowForm();
        }

        /// <summary>
        /// Gets the instance of the command.
        /// </summary>
        public static AsyncUpdateCommand Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the service provider from the owner package.
        /// </summary>
        private AsyncPackage AsyncPackage
        {
            get
            {
                return package;
            }
        }
    }
}
