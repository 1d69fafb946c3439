using System;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using CodeStash.Addin.Constants;
using CodeStash.Addin.Views;
using CodeStash.Addin.Popups;
using CodeStash.Addin.Resources;
using System.Diagnostics;
using Microsoft.VisualStudio.Shell.Interop;
using CodeStash.Addin.Core;
using CodeStash.Addin.Core.Interfaces;
using CodeStash.Addin.MEF;
using EnvDTE;
using Cinch;
using System.Timers;

namespace CodeStash.Addin
{
    /// <summary>
    /// Registers this options page under CodeStash &gt; Settings, and loads the package once a
    /// solution exists.
    /// </summary>
    [ProvideOptionPage(typeof(CodeStashSettingsPropertyPage), "CodeStash", "Settings", 101, 1000, true)]
    [ProvideAutoLoad(UIContextGuids80.SolutionExists)]
    [PackageRegistration(UseManagedResourcesOnly = true)]
    // This attribute is used to register the informations needed to show the this package in the Help/About dialog of Visual Studio.
    [InstalledProductRegistration("#110", "#112", "1.0")]
    // This attribute is needed to let the shell know that this package exposes some menus.
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [Guid("857c13ce-c509-4244-9216-59b112462c5f")]
    public sealed class CodeStash_AddinPackage : Package
    {
        private OleMenuCommand saveSnippetMenu;
        private IDocumentService _documentService;
        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not require 
        /// any Visual Studio service because at this point the package object is created but 
        /// not sited yet inside Visual Studio environment. The place to do all the other 
        /// initialization is the Initialize method.
        /// </summary>
        public CodeStash_AddinPackage()
        {
          // The MEF container is built here, before Initialize, because GetDTE resolves its
          // services from it.
          MEFPartsResolver.Instance.Configure();
          var uiv = MEFPartsResolver.Instance.Resolve<IUIVisualizerService>();
          uiv.Register("SnippetPopup", typeof(SnippetPopup));
          // IDocumentService is a shared part, so this is the same instance that GetDTE later
          // hands the DTE to.
          DocumentService = MEFPartsResolver.Instance.Resolve<IDocumentService>();
        }

        public IDocumentService DocumentService
        {
          get { return _documentService; }
          set { _documentService = value; }
        }

      
        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by VisualStudio.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

          
            // The DTE and status bar go to the shared services before any command is added,
            // because the document service reads the selection through the DTE.
            GetDTE();
            OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (null != mcs)
            {
                // Create the command for the menu item.
                CommandID savesnippetCommandID = new CommandID(GuidList.CodeStashGrouping, 256);
                CommandID searchSnipeppetsCommandID = new CommandID(GuidList.CodeStashGrouping, 257);
                CommandID gotoWebsiteCommandID = new CommandID(GuidList.CodeStashGrouping, 258);
                saveSnippetMenu = new OleMenuCommand(AddSnippetMenuItemCallback, savesnippetCommandID);
                // Save is an OleMenuCommand so its enabled state can follow the editor selection
                // each time the menu is queried.
                saveSnippetMenu.BeforeQueryStatus += OnQuerySaveSnippet;
                mcs.AddCommand(saveSnippetMenu);
                MenuCommand searchSnippetsMenu = new MenuCommand(SearchSnippetsMenuItemCallback, searchSnipeppetsCommandID);
                mcs.AddCommand(searchSnippetsMenu);

                MenuCommand visitWebsiteMenu = new MenuCommand(GotoWebsiteCallback, gotoWebsiteCommandID);
                mcs.AddCommand(visitWebsiteMenu);
            }
        }

      private void GotoWebsiteCallback(object sender, EventArgs e)
      {
        System.Diagnostics.Process.Start(Common.Helpers.ConfigurationSettings.CodeStashWebAddress);
      }

        /// <summary>
        /// Enables Save only while some text other than whitespace is selected.
        /// </summary>
        void OnQuerySaveSnippet(object sender, EventArgs e)
        {
            var querySaveSnippetMenu = sender as OleMenuCommand;
            if ((DocumentService == null) || (!DocumentService.TextSelected)) querySaveSnippetMenu.Enabled = false;
            querySaveSnippetMenu.Enabled = DocumentService.TextSelected;
        }

        protected override int QueryClose(out bool canClose)
        {
            var result = base.QueryClose(out canClose);
            if (canClose) // good idea to unsubscribe here otherwise you may get null reference exceptions 
            {
                if (saveSnippetMenu != null) // if this can happen in your scenario
                {
                    saveSnippetMenu.BeforeQueryStatus -= OnQuerySaveSnippet;
                }
            }
            return result;
        }
        /// <summary>
        /// Credentials count as set only when the stored ones are valid.
        /// </summary>
        private bool RestSettingsSpecified()
        {
            var creds = CredentialManager.Load();
            return creds.IsValid;
        }

        private void ShowCodeStashSettings()
        {
            EnvDTE.DTE dte = (EnvDTE.DTE)Package.GetGlobalService(typeof(SDTE));
            // Opens the options page registered as CodeStashSettingsPropertyPage, whose GUID this
            // is.
            dte.ExecuteCommand("Tools.Options", "D6B8D576-8A4F-402A-8D20-B1FD98322EEC");
        }


        private void AddSnippetMenuItemCallback(object sender, EventArgs e)
        {
            // Without valid credentials only the settings page opens, and the user has to run the
            // command again after saving them.
            if (!RestSettingsSpecified())
            {
                ShowCodeStashSettings();
                return;
            }

            if ((DocumentService == null) || (!DocumentService.TextSelected)) return;
            if (DocumentService.TextSelected) new AddSnippetView().ShowModal();
        }

        private void SearchSnippetsMenuItemCallback(object sender, EventArgs e)
        {
            if (!RestSettingsSpecified())
            {
                ShowCodeStashSettings();
                return;
            }
            // Search needs the document service but no selection.
            if (DocumentService == null) return;
            new SearchView().ShowDialog();
        }

        private void GetDTE()
        {
          var dte = (EnvDTE.DTE)GetService(typeof(EnvDTE.DTE));
          MEFPartsResolver.Instance.Resolve<IDocumentService>().SetDTE<DTE>(dte);
          var statusBarService = (IVsStatusbar)GetService(typeof(SVsStatusbar));
          MEFPartsResolver.Instance.Resolve<IStatusBarService>().SetStatusBar<IVsStatusbar>(statusBarService);

        }
    }
}
