using System;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Shell;

namespace C1.Scaffolder
{
    /// <summary>
    /// Command handler
    /// </summary>
    internal sealed class AsyncInsertCommand
    {
        /// <summary>
        /// Together with CommandSet this must match the command ID declared in the menu resource
        /// (Menus.ctmenu), or the button is never bound to this handler.
        /// </summary>
        public const int CommandId = 0x0100;

        /// <summary>
        /// Shared with AsyncUpdateCommand; the two commands are told apart only by their CommandId.
        /// </summary>
        public static readonly Guid CommandSet = new Guid("dd4299f1-33ca-4dc8-901c-070e41eeed56");

        private readonly AsyncPackage asyncPackage;


        private AsyncInsertCommand(AsyncPackage package)
        {
            if (package == null)
            {
                throw new ArgumentNullException(nameof(package));
            }

            asyncPackage = package;
        }

        /// <summary>
        /// Runs each time the menu is about to be shown, so the enabled state follows the current
        /// file: inserting is allowed only when no existing control is found.
        /// </summary>
        private void InsertCmdItem_BeforeQueryStatus(object sender, EventArgs e)
        {
            var myCommand = sender as OleMenuCommand;
            if (myCommand != null)
            {
                myCommand.Enabled = C1ControlUpdater.GetControl(AsyncPackage) == null;
            }
        }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="asyncPackage">Owner package, not null.</param>
        public async static Task InitinalizeAsync(AsyncPackage asyncPackage)
        {
            // Assigned before the service lookup, so the singleton exists even when no command
            // service is available and the menu item is never added.
            Instance = new AsyncInsertCommand(asyncPackage);

            // Without the menu service nothing is registered and the command stays hidden; no
            // error is raised.
            var commandService = await asyncPackage.GetServiceAsync(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (commandService != null)
            {
                var menuCommandID = new CommandID(CommandSet, CommandId);
                var menuItem = new OleMenuCommand(Instance.MenuItemCallback, menuCommandID);
                // The status handler is attached before AddCommand so the first status query
                // already sees it.
                menuItem.BeforeQueryStatus += Instance.InsertCmdItem_BeforeQueryStatus;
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
            // A new generator per click, so each run works on whatever file is open at that
            // moment.
            var insertGenerator = new C1InsertCodeGenerator(AsyncPackage);
            insertGenerator.Run();
        }

        /// <summary>
        /// Gets the instance of the command.
        /// </summary>
        public static AsyncInsertCommand Instance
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
                return asyncPackage;
            }
        }
    }
}
