/*
 * Wires the Office add-in to whichever host loaded it (Word, Excel, PowerPoint or Outlook) and
 * routes ribbon and context-menu clicks to archiving and folder-watching services. Once the host
 * is ready, OnHostApplicationInitialized builds the Serilog logger, switches the thread culture to
 * the Office UI language, and rebuilds the ribbon controls. It then creates the host's watch
 * folder and starts the host-specific machinery: a document archiver for Word, Excel and
 * PowerPoint, or the mail manager, folder config and monitor singletons for Outlook. Click
 * handlers read the clicked folder or item from the ribbon context and call those services, while
 * PropertyChanging handlers supply per-item images, tips and pressed state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.MSO;
using Serilog;
using Outlook;
using Outlook.Dialogs;
using Outlook.Dialogs.Models;
using Outlook.Monitor;
using Outlook.Lantalix;
using Outlook.Lantalix.Extensions;
using ExcelApp = Microsoft.Office.Interop.Excel.Application;
using OutlookApp = Microsoft.Office.Interop.Outlook.Application;
using PowerPointApp = Microsoft.Office.Interop.PowerPoint.Application;
using WordApp = Microsoft.Office.Interop.Word.Application;
using OfficeConnectorSettings = Lantalix.OfficeConnector.Settings.Settings;

namespace AlroDor
{
    [Guid("E7758D49-E8E3-4173-B182-59E23D95D45E")]
    [ProgId("AlroDor.AddinModule")]
    public partial class AddinModule : ADXAddinModule
    {
        public AddinModule()
        {
            // Visual styles are enabled before InitializeComponent so that any Windows Forms UI
            // created afterwards, including dialogs opened from ribbon buttons, picks up themed
            // rendering.
            Application.EnableVisualStyles();
            InitializeComponent();
        }

        public override System.ComponentModel.IContainer GetContainer()
        {
            // The container is created on demand here, so callers always get a non-null container,
            // even before InitializeComponent has assigned one.
            if (components == null)
                components = new System.ComponentModel.Container();
            return components;
        }

        #region Add-in Express automatic code

        // Required by Add-in Express - do not modify
        // the methods within this region

        [System.Runtime.InteropServices.ComRegisterFunction()]
        public static void AddinRegister(Type t)
        {
            ADXRegister(t);
        }

        [System.Runtime.InteropServices.ComUnregisterFunction()]
        public static void AddinUnregister(Type t)
        {
            ADXUnregister(t);
        }

        public override void UninstallControls()
        {
            // The Outlook monitor is only started when the host is Outlook, so it is stopped only
            // in that case before the base class removes the ribbon controls.
            if (OutlookApp != null) OutlookMonitor.Instance.Stop();
            base.UninstallControls();
        }

        #endregion

        public static AddinModule CurrentInstance => ADXAddinModule.CurrentInstance as AddinModule;

        /// <summary>
        /// Each host property casts HostApplication with "as", so at most one of these four is
        /// non-null for a given add-in instance.
        /// </summary>
        public ExcelApp ExcelApp => HostApplication as ExcelApp;
        public WordApp WordApp => HostApplication as WordApp;
        public OutlookApp OutlookApp => HostApplication as OutlookApp;
        public PowerPointApp PowerPointApp => HostApplication as PowerPointApp;
        internal Lantalix.IDocumentArchiver DocumentArchiver { get; private set; }

        private string GetHostApplicationName()
        {
            if (ExcelApp != null)
                return "Excel";
            if (WordApp != null)
                return "Word";
            if (PowerPointApp != null)
                return "PowerPoint";
            // Any host that is not Excel, Word or PowerPoint is labelled "Outlook", including a
            // host that matches none of the four types.
            return "Outlook";
        }

        protected override void OnHostApplicationInitialized()
        {
            base.OnHostApplicationInitialized();

            // The logger is configured first so that every later Log call in this method goes to
            // the configured sinks, tagged with the host name.
            Log.Logger = new LoggerConfiguration()
                .ReadFrom.AppSettings()
                .Enrich.WithProperty("Application", GetHostApplicationName())
                .CreateLogger();

            Log.Information("Starting office connector v{version}", Assembly.GetExecutingAssembly()?.GetName()?.Version?.ToString());

            // SwitchLanguage re-runs InitializeComponent, so the ribbon captions are reloaded for
            // the Office UI language before any archiving services start.
            SwitchLanguage
                (GetLanguageID()
                );

            if (WordApp != null)
            {
                Log.Information("Loaded config from {configPath}", OfficeConnectorSettings.Word.ConfigPath);
                if (!Directory.Exists(OfficeConnectorSettings.Word.WatchFolder))
                {
                    Directory.CreateDirectory(OfficeConnectorSettings.Word.WatchFolder);
                    Log.Information("Created directory '{watchfolder}'", OfficeConnectorSettings.Word.WatchFolder);
                }
                Log.Debug("Setting watchfolder '{setting}'", OfficeConnectorSettings.Word.WatchFolder);
                // The Word, Excel and PowerPoint branches follow the same pattern: log the config
                // path, create the watch folder if it is missing, then create the matching
                // archiver.
                DocumentArchiver = new Lantalix.WordDocumentArchiver(WordApp);

            }
            else if (ExcelApp != null)
            {
                Log.Information("Loaded config from {configPath}", OfficeConnectorSettings.Excel.ConfigPath);
                if (!Directory.Exists(OfficeConnectorSettings.Excel.WatchFolder))
                {
                    Directory.CreateDirectory(OfficeConnectorSettings.Excel.WatchFolder);
                    Log.Information("Created directory '{watchfolder}'", OfficeConnectorSettings.Excel.WatchFolder);
                }
                Log.Debug("Setting watchfolder '{setting}'", OfficeConnectorSettings.Excel.WatchFolder);
                DocumentArchiver = new Lantalix.ExcelDocumentArchiver(ExcelApp);
            }
            else if (PowerPointApp != null)
            {
                Log.Information("Loaded config from {configPath}", OfficeConnectorSettings.Powerpoint.ConfigPath);
                if (!Directory.Exists(OfficeConnectorSettings.Powerpoint.WatchFolder))
                {
                    Directory.CreateDirectory(OfficeConnectorSettings.Powerpoint.WatchFolder);
                    Log.Information("Created directory '{watchfolder}'", OfficeConnectorSettings.Powerpoint.WatchFolder);
                }
                Log.Debug("Setting watchfolder '{setting}'", OfficeConnectorSettings.Powerpoint.WatchFolder);
                DocumentArchiver = new Lantalix.PowerPointDocumentArchiver(PowerPointApp);
            }
            else if (OutlookApp != null)
            {
                try
                {
                    Log.Information("Loaded config from {configPath}", OfficeConnectorSettings.Outlook.ConfigPath);
                    if (!Directory.Exists(OfficeConnectorSettings.Outlook.WatchFolder))
                    {
                        Directory.CreateDirectory(OfficeConnectorSettings.Outlook.WatchFolder);
                        Log.Information("Created directory '{watchfolder}'", OfficeConnectorSettings.Outlook.WatchFolder);
                    }
                    Log.Debug("Setting Archive on save Or send '{setting}'", OfficeConnectorSettings.Outlook.ArchiveOnSaveOrSend);
                    Log.Debug("Setting Show archive window '{setting}'", OfficeConnectorSettings.Outlook.ShowArchiveWindow);
                    Log.Debug("Setting watchfolder '{setting}'", OfficeConnectorSettings.Outlook.WatchFolder);
                    // These Outlook steps run in order: event registration, then loading folder
                    // config, then starting the monitor. If any step throws, the remaining steps
                    // are skipped and the user sees a retry dialog.
                    MailManager.Instance.RegisterEvents();
                    FolderConfig.Instance.LoadData();
                    OutlookMonitor.Instance.Start();
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "error loading outlook plugin");
                    DialogManager.ShowRetryAfterError(ex);
                }
            }

            // DocumentArchiver stays null under Outlook, so the key hook and the enable/disable
            // wiring apply only to Word, Excel and PowerPoint.
            if (DocumentArchiver != null)
            {
                CurrentInstance.OnKeyDown += new ADXKeyDown_EventHandler(delegate (object s, ADXKeyDownEventArgs e)
                {
                    // Any key press in the host marks the archive icon inactive.
                    DocumentArchiver.SetIconState(false);
                });
                DocumentArchiver.SetButtonVisibility += DocumentArchiver_SetButtonVisibility;
            }
        }

        private void DocumentArchiver_SetButtonVisibility(object sender, Lantalix.IconState iconState)
        {
            // The archiver raises this event to enable or disable the Save and Archive button.
            // IconState values other than Active and InActive leave the button unchanged.
            switch (iconState)
            {
                case Lantalix.IconState.Active:
                    saveAndArchiveDoc.Enabled = true;
                    break;

                case Lantalix.IconState.InActive:
                    saveAndArchiveDoc.Enabled = false;
                    break;
            }
        }

        private int GetLanguageID()
        {
            // The first non-null LanguageSettings among the hosts is used, and only one host can
            // be non-null. With no host, the result is 0, which SwitchLanguage treats as the
            // invariant culture.
            var languageSettings = WordApp?.LanguageSettings ?? OutlookApp?.LanguageSettings ?? ExcelApp?.LanguageSettings ?? PowerPointApp?.LanguageSettings;
            if (languageSettings == null)
                return 0;

            try
            {
                return languageSettings.get_LanguageID(Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDUI);
            }
            finally
            {
                // The COM wrapper is released in finally so the reference is dropped even when
                // get_LanguageID throws.
                Marshal.ReleaseComObject(languageSettings);
            }
        }

        private void SwitchLanguage(int officeLanguageID)
        {
            // A nonzero ID is passed to CultureInfo as an LCID, while 0 selects InvariantCulture.
            // Both the format culture and the UI culture are set, because ApplyResources reads
            // CurrentUICulture.
            var culture = officeLanguageID == 0 ? System.Globalization.CultureInfo.InvariantCulture : new System.Globalization.CultureInfo(officeLanguageID);
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            Log.Information("Setting Loading language '{language}'", officeLanguageID);
            // Rebuilding the components after changing CurrentUICulture makes ApplyResources load
            // the localized ribbon text and images.
            InitializeComponent();
        }

        private void PlugingSettings_OnClick(object sender, IRibbonControl control, bool pressed)
        {

            var optionsDialog = new OptionsDialog(GetSettingsForCurrentPlugin());
            optionsDialog.ShowDialog();
        }

        public OfficeConnectorSettings GetSettingsForCurrentPlugin()
        {
            // Outlook is checked first here, unlike in GetHostApplicationName, but the order has
            // no effect because only one host property can be non-null. If no host is recognized,
            // the method returns null.
            OfficeConnectorSettings settings = null;
            if (OutlookApp != null)
            {
                settings = OfficeConnectorSettings.Outlook;
            }
            else if (WordApp != null)
            {
                settings = OfficeConnectorSettings.Word;
            }
            else if (ExcelApp != null)
            {
                settings = OfficeConnectorSettings.Excel;
            }
            else if (PowerPointApp != null)
            {
                settings = OfficeConnectorSettings.Powerpoint;
            }

            return settings;
        }

        private void saveAndArchiveDoc_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            // DocumentArchiver is assigned only under Word, Excel or PowerPoint, which are the
            // ribbons this button is registered for.
            DocumentArchiver.Save();
        }

        private void ctxbtnStartStopWatcher_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            // The folder context menu passes the clicked folder as the context. Any other context
            // is ignored, and the folder is identified by its EntryID.
            if (!(control.Context is Microsoft.Office.Interop.Outlook.MAPIFolder folder))
                return;

            FolderConfig.Instance.ToggleEnable(folder.EntryID);
        }

        private void ctxbtnConfigureWatcher_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            if (!(control.Context is Microsoft.Office.Interop.Outlook.MAPIFolder folder))
                return;

            // The settings dialog is opened through Retry.Do, scoped to the clicked folder.
            Extensions.Retry.Do(() => DialogManager.ShowFolderSettings(folder.EntryID));
        }

        private void ctxcmdArchiveMail_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            var explorer = OutlookApp.Application.ActiveExplorer();
            // The selection in the active explorer window is archived, and then remote headers are
            // refreshed so the view reflects any changes.
            MailManager.Instance.DefaultMailArchiver.ArchiveSelection(explorer.Selection);
            OutlookApp.Session.RefreshRemoteHeaders();
        }

        private void ArchiveButton_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            // The Mail tab button shares the context-menu archive logic.
            ctxcmdArchiveMail_OnClick(sender, control, pressed);
        }

        private void ctxbtnStartStopWatcher_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            try
            {
                if (!(e.Context is Microsoft.Office.Interop.Outlook.MAPIFolder folder))
                    return;

                switch (e.PropertyType)
                {
                    case ADXRibbonControlPropertyType.rcpImage:
                        // The image and the super tip both switch on whether the clicked folder is
                        // watched, so the menu entry shows the action that a click on
                        // ctxbtnStartStopWatcher_OnClick would toggle.
                        e.Value = FolderConfig.Instance.IsWatched(folder.EntryID) ? Properties.Resources.ActiveFolder : Properties.Resources.InactiveFolder;
                        break;

                    case ADXRibbonControlPropertyType.rcpSuperTip:
                        e.Value = FolderConfig.Instance.IsWatched(folder.EntryID) ? Properties.Resources.StopWatcher : Properties.Resources.StartWatcher;
                        break;
                }
            }
            catch { }
        }

        private void FolderWatcherSettings_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Extensions.Retry.Do(() => DialogManager.ShowFolderSettings());
        }

        private void adxMarkAsUnArchived_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            var explorer = OutlookApp.Application.ActiveExplorer();

            // The archive flag is cleared on mail and meeting items. Other item types in the
            // selection are skipped.
            foreach (var item in explorer.Selection)
            {
                switch (item)
                {
                    case Microsoft.Office.Interop.Outlook.MailItem mailItem:
                        mailItem.SetArchiveFlag(false);
                        break;

                    case Microsoft.Office.Interop.Outlook.MeetingItem meetingItem:
                        meetingItem.SetArchiveFlag(false);
                        break;
                }
            }
        }

        private void adxMarkAsUnArchived_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            // The pressed state is supplied only for mail items and mirrors their archive flag.
            // For other contexts, e.Value is left as it is.
            if (e.Context is Microsoft.Office.Interop.Outlook.MailItem mailItem && e.PropertyType == ADXRibbonControlPropertyType.rcpPressed)
                e.Value = mailItem.HasArchiveFlag();
        }

        private void btnSendAndArchive_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            // A missing inspector, or a current item that is not a mail item, results in no
            // action. So does a mail item that CanBeSent rejects.
            if (!(OutlookApp.ActiveInspector()?.CurrentItem is Microsoft.Office.Interop.Outlook.MailItem mailItem))
                return;

            if (!mailItem.CanBeSent())
                return;

            // The archive-on-send flag is set before Send, so it is already on the item when
            // sending begins.
            mailItem.SetArchiveOnSendFlag(true);
            mailItem.Send();
        }
    }
}
