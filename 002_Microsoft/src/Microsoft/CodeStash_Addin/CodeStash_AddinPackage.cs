using System;
using Cinch;
using EnvDTE80;
using CodeStash.Addin.Core;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using System.ComponentModel.Design;
using CodeStash.Addin.Core.Model;
using CodeStash.Addin.Core.Interfaces;
using Microsoft.CodeStash_Addin.Core;
using System.Windows;
using ServiceContainer = CodeStash.Addin.Core.ServiceContainer;


namespace Microsoft.CodeStash_Addin
{
    // This attribute tells the registration utility (regpkg.exe) that this class needs
    // to be registered as package.
    [PackageRegistration(UseManagedResourcesOnly = true)]
    // This attribute is used to register the informations needed to show the this package
    // in the Help/About dialog of Visual Studio.
    [InstalledProductRegistration("#110", "#112", "1.0", IconResourceID = 400)]
    // This attribute is needed to let the shell know that this package exposes some menus.
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [ProvideAutoLoad("{8fe2df1d-e0da-4ebe-9d5c-415d40e487b5}")]
    [ProvideOptionPage(typeof(CodeStashSettingsPropertyPage), "Code Stash", "Settings", 101, 1000, true)]
    [Guid(GuidList.guidCodeStash_AddinPkgString)]
    public sealed class CodeStash_AddinPackage : Package
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CodeStash_AddinPackage"/> class.
        /// </summary>
        public CodeStash_AddinPackage()
        {
            // Services are registered here, before Initialize runs. One RestModel serves as both
            // IRestModelService and IDataCache, so the Stop in Dispose reaches the model started
            // below.
            RestModel model = new RestModel();
            DocumentService docService = new DocumentService();

            ServiceContainer.Instance.Add<IRestService>(new RestService());
            ServiceContainer.Instance.Add<IRestModelService>(model);
            ServiceContainer.Instance.Add<IDataCache>(model);
            ServiceContainer.Instance.Add<IDocumentService>(docService);

            // Started only after registration, so the model is already reachable through the
            // container.
            model.Start();
        }

        /////////////////////////////////////////////////////////////////////////////
        // Overriden Package Implementation

        #region Package Members

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by VisualStudio.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            //Get the Document text service.
            EnvDTE.DTE dte = (EnvDTE.DTE)this.GetService(typeof(EnvDTE.DTE));

            // The DTE is only available once the package is sited, so it is passed here rather
            // than in the constructor.
            ServiceContainer.Instance.Get<IDocumentService>().SetDTE<EnvDTE.DTE>(dte);
            
            // If the menu command service is unavailable, no commands are registered.
            OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (null != mcs)
            {
                // Create the command for the menu item.
                CommandID menuCommandID = new CommandID(GuidList.guidCodeStash_AddinCmdSet, (int)PkgCmdIDList.cmdidCodeStash);
                OleMenuCommand saveSnippetCmd = new OleMenuCommand(MenuItemCallback, menuCommandID);
                // Queried before the menu is shown, so the item is greyed out when nothing is
                // selected.
                saveSnippetCmd.BeforeQueryStatus += new System.EventHandler(OnQuerySaveSnippet);
                mcs.AddCommand(saveSnippetCmd);

                CommandID idCommandInsertSnippet = new CommandID(GuidList.guidCodeStash_AddinCmdSet, (int)PkgCmdIDList.cmdidCodeStashInsertSnippet);
                MenuCommand insertSnippetCmd = new MenuCommand((s, e) =>
                {

                },
                                                     idCommandInsertSnippet);
                mcs.AddCommand(insertSnippetCmd);
            }
        }


        void OnQuerySaveSnippet(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            // This handler is attached only to the save command, so sender is always an
            // OleMenuCommand.
            command.Enabled = ServiceContainer.Instance.Get<IDocumentService>().TextSelected;
        }

        protected override int QueryClose(out bool canClose)
        {
            return base.QueryClose(out canClose);
        }

        protected override void Dispose(bool disposing)
        {
            // The model is stopped before the base package releases its services.
            ServiceContainer.Instance.Get<IRestModelService>().Stop();
            base.Dispose(disposing);
        } 
        #endregion


        /// <summary>
        /// This function is the callback used to execute a command when the a menu item is clicked.
        /// See the Initialize method to see how the menu item is associated to this function using
        /// the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        void MenuItemCallback(object sender, EventArgs e)
        {
            // Checked again on execution, so the dialog opens only with a non-blank selection.
            if (!ServiceContainer.Instance.Get<IDocumentService>().TextSelected)
                return;

            AddSnippetView view = new AddSnippetView();
            // ShowModal blocks until the dialog closes.
            view.ShowModal();
        }
    }
}
