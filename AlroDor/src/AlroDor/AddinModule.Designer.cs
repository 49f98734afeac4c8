namespace AlroDor
{
    partial class AddinModule
    {
        private System.ComponentModel.IContainer components;
        private AddinExpress.MSO.ADXRibbonTab OutlookAddinRibbon;
        private AddinExpress.MSO.ADXRibbonGroup LantalixAddinSettings;
        private AddinExpress.MSO.ADXRibbonButton PlugingSettings;
        private AddinExpress.MSO.ADXRibbonButton FolderWatcherSettings;
        private AddinExpress.MSO.ADXRibbonTab OutlookMainRibbon;
        private AddinExpress.MSO.ADXRibbonContextMenu ctxOutlookFolderMenu;
        private AddinExpress.MSO.ADXRibbonButton ctxbtnStartStopWatcher;
        private AddinExpress.MSO.ADXRibbonButton ctxbtnConfigureWatcher;
        private AddinExpress.MSO.ADXRibbonContextMenu ctxOutlookMailItem;
        private AddinExpress.MSO.ADXRibbonButton ctxcmdArchiveMail;
        private AddinExpress.MSO.ADXRibbonMenuSeparator adxRibbonMenuSeparator1;
        private AddinExpress.MSO.ADXRibbonTab WordMainRibbon;
        private AddinExpress.MSO.ADXRibbonGroup GeneralOfficeTabGroup;
        private AddinExpress.MSO.ADXRibbonButton saveAndArchiveDoc;
        private AddinExpress.MSO.ADXRibbonGroup adxRibbonGroup1;
        private AddinExpress.MSO.ADXRibbonButton adxArchiveMailButton;
        private AddinExpress.MSO.ADXRibbonButton adxMarkAsUnArchived;
        private AddinExpress.MSO.ADXRibbonMenuSeparator adxRibbonMenuSeparator2;
        private AddinExpress.MSO.ADXExcelAppEvents adxExcelAppEvents1;
        private AddinExpress.MSO.ADXWordAppEvents adxWordAppEvents1;
        private AddinExpress.MSO.ADXRibbonTab ComposeEmailTab;
        private AddinExpress.MSO.ADXRibbonGroup grpcomposemailLantalix;
        private AddinExpress.MSO.ADXRibbonButton btnSendAndArchive;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
            this.OutlookAddinRibbon = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.LantalixAddinSettings = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.PlugingSettings = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.FolderWatcherSettings = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.OutlookMainRibbon = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.adxRibbonGroup1 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxArchiveMailButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ctxOutlookFolderMenu = new AddinExpress.MSO.ADXRibbonContextMenu(this.components);
            this.ctxbtnStartStopWatcher = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ctxbtnConfigureWatcher = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ctxOutlookMailItem = new AddinExpress.MSO.ADXRibbonContextMenu(this.components);
            this.ctxcmdArchiveMail = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonMenuSeparator2 = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.adxRibbonMenuSeparator1 = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.adxMarkAsUnArchived = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.WordMainRibbon = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.GeneralOfficeTabGroup = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.saveAndArchiveDoc = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExcelAppEvents1 = new AddinExpress.MSO.ADXExcelAppEvents(this.components);
            this.adxWordAppEvents1 = new AddinExpress.MSO.ADXWordAppEvents(this.components);
            this.ComposeEmailTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.grpcomposemailLantalix = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.btnSendAndArchive = new AddinExpress.MSO.ADXRibbonButton(this.components);

            resources.ApplyResources(this.OutlookAddinRibbon, "OutlookAddinRibbon");
            this.OutlookAddinRibbon.Controls.Add(this.LantalixAddinSettings);
            this.OutlookAddinRibbon.Id = "adxRibbonTab_e42c11f474974c579822aaad4ef1aa95";
            this.OutlookAddinRibbon.IdMso = "TabAddIns";
            this.OutlookAddinRibbon.Ribbons = (AddinExpress.MSO.ADXRibbons)425297791L;

            this.LantalixAddinSettings.AutoScale = true;
            resources.ApplyResources(this.LantalixAddinSettings, "LantalixAddinSettings");
            this.LantalixAddinSettings.Controls.Add(this.PlugingSettings);
            this.LantalixAddinSettings.Controls.Add(this.FolderWatcherSettings);
            this.LantalixAddinSettings.Id = "adxRibbonGroup_12974e968fbc4a94baa6d30378f1622f";
            this.LantalixAddinSettings.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.LantalixAddinSettings.Ribbons = (AddinExpress.MSO.ADXRibbons)425297791L;

            resources.ApplyResources(this.PlugingSettings, "PlugingSettings");
            this.PlugingSettings.Glyph = global::AlroDor.Properties.Resources.LantaLix;
            this.PlugingSettings.Id = "adxRibbonButton_e24e35a7d4bc4c8a9e7b6b773ede778e";
            this.PlugingSettings.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.PlugingSettings.Ribbons = (AddinExpress.MSO.ADXRibbons)425297791L;
            this.PlugingSettings.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.PlugingSettings.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.PlugingSettings_OnClick);

            resources.ApplyResources(this.FolderWatcherSettings, "FolderWatcherSettings");
            this.FolderWatcherSettings.Glyph = global::AlroDor.Properties.Resources.SDfolder;
            this.FolderWatcherSettings.Id = "adxRibbonButton_efca137cdf6c4a3c9abc266b10bdcaf0";
            this.FolderWatcherSettings.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.FolderWatcherSettings.Ribbons = (AddinExpress.MSO.ADXRibbons)419530623L;
            this.FolderWatcherSettings.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.FolderWatcherSettings.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.FolderWatcherSettings_OnClick);

            resources.ApplyResources(this.OutlookMainRibbon, "OutlookMainRibbon");
            this.OutlookMainRibbon.Controls.Add(this.adxRibbonGroup1);
            this.OutlookMainRibbon.Id = "adxRibbonTab_b43216ca4b044be898ebef601574076e";
            this.OutlookMainRibbon.IdMso = "TabMail";
            this.OutlookMainRibbon.Ribbons = (AddinExpress.MSO.ADXRibbons)520617983L;

            resources.ApplyResources(this.adxRibbonGroup1, "adxRibbonGroup1");
            this.adxRibbonGroup1.Controls.Add(this.adxArchiveMailButton);
            this.adxRibbonGroup1.Id = "adxRibbonGroup_78dfb83b0fde463c9e877ee332b0b825";
            this.adxRibbonGroup1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup1.InsertBeforeId = "GroupMailDelete";
            this.adxRibbonGroup1.Ribbons = (AddinExpress.MSO.ADXRibbons)520617983L;

            resources.ApplyResources(this.adxArchiveMailButton, "adxArchiveMailButton");
            this.adxArchiveMailButton.Glyph = global::AlroDor.Properties.Resources.LantaLix;
            this.adxArchiveMailButton.Id = "adxRibbonButton_4a2a3e09ca6741c28b41831ec3c6292e";
            this.adxArchiveMailButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxArchiveMailButton.Ribbons = (AddinExpress.MSO.ADXRibbons)520617983L;
            this.adxArchiveMailButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.adxArchiveMailButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ArchiveButton_OnClick);

            this.ctxOutlookFolderMenu.ContextMenuNames.AddRange(new string[] { "Outlook.Explorer.ContextMenuFolder" });
            this.ctxOutlookFolderMenu.Controls.Add(this.ctxbtnStartStopWatcher);
            this.ctxOutlookFolderMenu.Controls.Add(this.ctxbtnConfigureWatcher);
            this.ctxOutlookFolderMenu.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            resources.ApplyResources(this.ctxbtnStartStopWatcher, "ctxbtnStartStopWatcher");
            this.ctxbtnStartStopWatcher.Glyph = global::AlroDor.Properties.Resources.SDfolderDisabled;
            this.ctxbtnStartStopWatcher.Id = "adxRibbonButton_d5804bb430dd4d989d12275683aba689";
            this.ctxbtnStartStopWatcher.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ctxbtnStartStopWatcher.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ctxbtnStartStopWatcher.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ctxbtnStartStopWatcher_OnClick);
            this.ctxbtnStartStopWatcher.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.ctxbtnStartStopWatcher_PropertyChanging);

            resources.ApplyResources(this.ctxbtnConfigureWatcher, "ctxbtnConfigureWatcher");
            this.ctxbtnConfigureWatcher.Glyph = global::AlroDor.Properties.Resources.LantaLix;
            this.ctxbtnConfigureWatcher.Id = "adxRibbonButton_3f619d46cc544c598f6b96f9020a8a78";
            this.ctxbtnConfigureWatcher.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ctxbtnConfigureWatcher.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ctxbtnConfigureWatcher.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ctxbtnConfigureWatcher_OnClick);

            this.ctxOutlookMailItem.ContextMenuNames.AddRange(new string[] { "Outlook.Explorer.ContextMenuMailItem" });
            this.ctxOutlookMailItem.Controls.Add(this.ctxcmdArchiveMail);
            this.ctxOutlookMailItem.Controls.Add(this.adxRibbonMenuSeparator2);
            this.ctxOutlookMailItem.Controls.Add(this.adxRibbonMenuSeparator1);
            this.ctxOutlookMailItem.Controls.Add(this.adxMarkAsUnArchived);
            this.ctxOutlookMailItem.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            resources.ApplyResources(this.ctxcmdArchiveMail, "ctxcmdArchiveMail");
            this.ctxcmdArchiveMail.Glyph = global::AlroDor.Properties.Resources.LantaLix;
            this.ctxcmdArchiveMail.Id = "adxRibbonButton_6b9d1a97294e4210b9bd27dcbaf1e12f";
            this.ctxcmdArchiveMail.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ctxcmdArchiveMail.InsertBeforeIdMso = "MarkAsUnread";
            this.ctxcmdArchiveMail.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ctxcmdArchiveMail.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ctxcmdArchiveMail_OnClick);

            resources.ApplyResources(this.adxRibbonMenuSeparator2, "adxRibbonMenuSeparator2");
            this.adxRibbonMenuSeparator2.Id = "adxRibbonMenuSeparator_9a2bbc42a9364bdf87dbf621ba6af369";
            this.adxRibbonMenuSeparator2.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            this.adxRibbonMenuSeparator1.Id = "adxRibbonMenuSeparator_56ff7faa36924b87abb03d62d49d40c9";
            this.adxRibbonMenuSeparator1.InsertBeforeIdMso = "MarkAsUnread";
            this.adxRibbonMenuSeparator1.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            resources.ApplyResources(this.adxMarkAsUnArchived, "adxMarkAsUnArchived");
            this.adxMarkAsUnArchived.Glyph = global::AlroDor.Properties.Resources.LantaLixDisabled;
            this.adxMarkAsUnArchived.Id = "adxRibbonButton_ec283e2047914bd4a39c1167c3dadde8";
            this.adxMarkAsUnArchived.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxMarkAsUnArchived.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxMarkAsUnArchived.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxMarkAsUnArchived_OnClick);
            this.adxMarkAsUnArchived.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxMarkAsUnArchived_PropertyChanging);

            resources.ApplyResources(this.WordMainRibbon, "WordMainRibbon");
            this.WordMainRibbon.Controls.Add(this.GeneralOfficeTabGroup);
            this.WordMainRibbon.Id = "adxRibbonTab_c88b6d01c8384f13aa28e51102c33d18";
            this.WordMainRibbon.IdMso = "TabHome";
            this.WordMainRibbon.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook | AddinExpress.MSO.ADXRibbons.msrWordDocument | AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;

            resources.ApplyResources(this.GeneralOfficeTabGroup, "GeneralOfficeTabGroup");
            this.GeneralOfficeTabGroup.Controls.Add(this.saveAndArchiveDoc);
            this.GeneralOfficeTabGroup.Id = "adxRibbonGroup_e762a1fb57ac420188cae9b358918b43";
            this.GeneralOfficeTabGroup.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.GeneralOfficeTabGroup.InsertBeforeId = "GroupClipboard";
            this.GeneralOfficeTabGroup.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook | AddinExpress.MSO.ADXRibbons.msrWordDocument | AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;

            resources.ApplyResources(this.saveAndArchiveDoc, "saveAndArchiveDoc");
            this.saveAndArchiveDoc.Glyph = global::AlroDor.Properties.Resources.LantaLix;
            this.saveAndArchiveDoc.Id = "adxRibbonButton_093c35c9162443c79c6d91ff930b909c";
            this.saveAndArchiveDoc.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.saveAndArchiveDoc.InsertBeforeIdMso = "GroupClipboard";
            this.saveAndArchiveDoc.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook | AddinExpress.MSO.ADXRibbons.msrWordDocument | AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            this.saveAndArchiveDoc.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.saveAndArchiveDoc.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.saveAndArchiveDoc_OnClick);

            resources.ApplyResources(this.ComposeEmailTab, "ComposeEmailTab");
            this.ComposeEmailTab.Controls.Add(this.grpcomposemailLantalix);
            this.ComposeEmailTab.Id = "adxRibbonTab_8433d4990b4045b7b4a1d6eb35bcd52a";
            this.ComposeEmailTab.IdMso = "TabNewMailMessage";
            this.ComposeEmailTab.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose | AddinExpress.MSO.ADXRibbons.msrExcelWorkbook | AddinExpress.MSO.ADXRibbons.msrWordDocument | AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;

            resources.ApplyResources(this.grpcomposemailLantalix, "grpcomposemailLantalix");
            this.grpcomposemailLantalix.Controls.Add(this.btnSendAndArchive);
            this.grpcomposemailLantalix.Id = "adxRibbonGroup_d88e7dcc63474f7ebce663329dc1af48";
            this.grpcomposemailLantalix.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.grpcomposemailLantalix.InsertBeforeIdMso = "GroupClipboard";
            this.grpcomposemailLantalix.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose | AddinExpress.MSO.ADXRibbons.msrExcelWorkbook | AddinExpress.MSO.ADXRibbons.msrWordDocument | AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;

            resources.ApplyResources(this.btnSendAndArchive, "btnSendAndArchive");
            this.btnSendAndArchive.Glyph = global::AlroDor.Properties.Resources.LantaLix;
            this.btnSendAndArchive.Id = "adxRibbonButton_368ec36b027a44a6adaf7d69fe00c0f2";
            this.btnSendAndArchive.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.btnSendAndArchive.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose | AddinExpress.MSO.ADXRibbons.msrExcelWorkbook | AddinExpress.MSO.ADXRibbons.msrWordDocument | AddinExpress.MSO.ADXRibbons.msrPowerPointPresentation;
            this.btnSendAndArchive.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.btnSendAndArchive.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.btnSendAndArchive_OnClick);

            resources.ApplyResources(this, "$this");
            this.HandleShortcuts = true;
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel | AddinExpress.MSO.ADXOfficeHostApp.ohaWord | AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook | AddinExpress.MSO.ADXOfficeHostApp.ohaPowerPoint;
        }
    }
}
