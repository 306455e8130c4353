/*
 * Drives the tray's forms in-process with the TrayFolder helpers. Each test seeds the tray folder
 * with client configs, history logs or flag files, opens the tray and clicks menu items or
 * buttons. Dialogs that appear are answered by handlers registered beforehand with OnShown. Once
 * the tray is disposed, the test reads back what was saved to the folder (client list, advanced
 * options, app info or error reports) and compares it with expected values.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using BaseCampCommon;
using BaseCampTray;
using Xunit;
using Tray = BaseCampTray.BaseCampTray;
using static BaseCamp.Tests.TrayFolder;

namespace BaseCamp.Tests
{
    public class TrayTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so Reset runs before each one.
        /// </summary>
        public TrayTests()
        {
            Reset();
        }

        [Fact]
        public void SetupWizardSavesCredentialsForEachClientThatIsNotLowVersion()
        {
            // The expected list below shows that only Acme gets credentials and autoloaders
            // enabled, while Old stays blank and disabled.
            AddClient("Acme", "3020.1.1.1");
            AddClient("Old", "2011.3020.1.1");
            using (Tray oTray = new Tray("", true))
            {
                oTray.Show();
                Assert.True(oTray.Visible);
                Find<Button>(oTray, "btnQuickSearch").PerformClick();
                FormSetupAutomatic oSearch = Application.OpenForms.OfType<FormSetupAutomatic>().Single();
                Pump(() => Find<Button>(oSearch, "btnNext").Enabled);
                // In the first pass the credential page is left with Back, and the search form
                // must then be visible and enabled again.
                OnShown<FormSetupUserPwdEntry>(f => Find<Button>(f, "btnBack").PerformClick());
                Find<Button>(oSearch, "btnNext").PerformClick();
                Assert.True(oSearch.Visible && oSearch.Enabled);
                // In the second pass the credentials are typed and a finish-page handler is queued
                // before Next, so the wizard runs to its end with no further input.
                OnShown<FormSetupUserPwdEntry>(delegate(FormSetupUserPwdEntry f)
                {
                    Find<TextBox>(f, "txtUserName").Text = "bob";
                    Find<TextBox>(f, "txtPassword").Text = "secret";
                    OnShown<FormSetupFinish>(f2 => Find<Button>(f2, "btnNext").PerformClick());
                    Find<Button>(f, "btnNext").PerformClick();
                });
                Find<Button>(oSearch, "btnNext").PerformClick();
            }
            // Read after the tray is disposed. Completing setup must also leave the RestartService
            // flag file behind.
            ClientConfigList oList = Clients();
            Assert.Equal(new[] { "Acme|bob|secret|True", "Old|||False" }, oList.Select(c => c.ClientName + "|" + c.UserName + "|" + c.Password + "|" + c.ProcessAutoloadersEnabled));
            Assert.True(oList.IsConfigComplete());
            Assert.True(File.Exists(TrayFolder.Path + "/RestartService"));
        }

        [Fact]
        public void SetupPageShowsOnlyWhileTheConfigurationIsIncomplete()
        {
            // A complete client keeps the tray hidden after Show. Blanking the password makes the
            // list incomplete, and the next tray then shows itself.
            ClientConfigList oList = new ClientConfigList();
            oList.Add(new ClientConfig { Location = "\\srv\\Acme\\ParadigmPlus.exe", ClientName = "Acme", UserName = "bob", Password = "secret" });
            oList.WriteConfig(TrayFolder.Path + "/" + ClientConfigList.CONFIG_FILE);
            using (Tray oTray = new Tray("", true))
            {
                oTray.Show();
                Assert.False(oTray.Visible);
            }
            oList[0].Password = "";
            oList.WriteConfig(TrayFolder.Path + "/" + ClientConfigList.CONFIG_FILE);
            using (Tray oTray = new Tray("", true))
            {
                oTray.Show();
                Assert.True(oTray.Visible);
            }
        }

        [Fact]
        public void ConfigurationMergesWhatTheSearchFindsIntoTheSavedList()
        {
            ClientConfigList oList = new ClientConfigList();
            // Acme is saved as LowVersion without a version while its folder holds 3020.1.1.1.
            // Gone points at a location that doesn't exist, and New exists only on disk.
            oList.Add(new ClientConfig { Location = AddClient("Acme", "3020.1.1.1"), ClientName = "Acme", UserName = "bob", Password = "secret", LowVersion = true });
            oList.Add(new ClientConfig { Location = "\\srv\\Gone\\ParadigmPlus.exe", ClientName = "Gone", UserName = "al", Password = "pw" });
            oList.WriteConfig(TrayFolder.Path + "/" + ClientConfigList.CONFIG_FILE);
            AddClient("New", "3020.2.1.1");
            using (Tray oTray = new Tray("", true))
            {
                Click(oTray, "Configuration");
                Assert.True(oTray.Visible);
                OnShown<FormSetupAutomatic>(delegate(FormSetupAutomatic f)
                {
                    Pump(() => Find<Button>(f, "btnOK").Enabled);
                    Find<Button>(f, "btnOK").PerformClick();
                });
                Find<Button>(oTray, "btnQuickSearch").PerformClick();
            }
            // The search keeps the saved order, refreshes Acme's version, and clears its
            // LowVersion. It keeps Gone's user with no version and appends New without
            // credentials.
            Assert.Equal(new[] { "Acme|bob|3020.1.1.1|False", "Gone|al||False", "New||3020.2.1.1|False" },
                Clients().Select(c => c.ClientName + "|" + c.UserName + "|" + c.Version + "|" + c.LowVersion));
        }

        [Fact]
        public void SettingsSavesTheStartupDelay()
        {
            string sShown = null;
            using (Tray oTray = new Tray("", true))
            {
                // Records the combo's initial text, expected to be the default 10, before choosing
                // 20 and saving.
                OnShown<FormAdvancedOptions>(delegate(FormAdvancedOptions f)
                {
                    ComboBox cmbMinsStartup = Find<ComboBox>(f, "cmbMinsStartup");
                    sShown = cmbMinsStartup.Text;
                    cmbMinsStartup.SelectedItem = "20";
                    Find<Button>(f, "btnOK").PerformClick();
                });
                Click(oTray, "Settings");
            }
            BaseCampAdvancedOptions oOptions = new BaseCampAdvancedOptions();
            Assert.True(oOptions.LoadFromConfig(TrayFolder.Path + "/BaseCampAdvancedOptions.xml", new LogFile(TrayFolder.Path + "/test.log")));
            Assert.Equal("10", sShown);
            Assert.Equal(20, oOptions.StartupDelayMinutes);
        }

        [Fact]
        public void HistoryFillsTheGridFromTheServiceHistoryLogs()
        {
            ClientConfig oClient = new ClientConfig { Location = "\\srv\\Acme\\ParadigmPlus.exe", ClientName = "Acme", UserName = "bob" };
            Directory.CreateDirectory(TrayFolder.Path + "/" + LogFile.LOG_DIRECTORY);
            LogFile oHistory = new LogFile(TrayFolder.Path + "/" + LogFile.LOG_DIRECTORY + "/" + LogFile.AUTOLOADER_HISTORY_FILE);
            oHistory.Write(AutoloaderExitCodes.Success, oClient);
            oHistory.Write(AutoloaderExitCodes.NoUpdatesNeeded, oClient);
            oHistory.Write(AutoloaderExitCodes.LoginFailed, oClient);
            new LogFile(TrayFolder.Path + "/" + LogFile.LOG_DIRECTORY + "/" + LogFile.INTEGRATION_HISTORY_FILE).Write("Acme", "bob", BaseCampIntegrationFramework.Results.Error, 3);
            string[] sClientRows = null, sIntegrationRows = null;
            using (Tray oTray = new Tray("", true))
            {
                // Each handler is registered before its click and closes the form once the rows
                // are captured.
                OnShown<FormViewHistory>(f => { sClientRows = Rows(f); f.Close(); });
                Click(oTray, "AutoloaderHistory");
                OnShown<FormViewHistory>(f => { sIntegrationRows = Rows(f); f.Close(); });
                Click(oTray, "IntegrationHistory");
            }
            // Newest first; a run without updates shows only with the inactive entries.
            Assert.Equal(new[] { "Acme|bob|Exit code 16 - Autoloader login failed.", "Acme|bob|Exit code 4 - Cache was updated and/or clients installed." }, sClientRows);
            Assert.Equal(new[] { "Acme|bob|Integration Framework Error.  There were problems with one or more scripts." }, sIntegrationRows);
        }

        [Fact]
        public void HistoryRepairActsOnTheClientOfTheRowEntered()
        {
            ClientConfigList oList = new ClientConfigList();
            oList.Add(new ClientConfig { Location = "\\srv\\Acme\\ParadigmPlus.exe", ClientName = "Acme", UserName = "alice", Password = "a" });
            oList.Add(new ClientConfig { Location = "\\srv\\Globex\\ParadigmPlus.exe", ClientName = "Globex", UserName = "bob", Password = "b" });
            oList.WriteConfig(TrayFolder.Path + "/" + ClientConfigList.CONFIG_FILE);
            Directory.CreateDirectory(TrayFolder.Path + "/" + LogFile.LOG_DIRECTORY);
            LogFile oHistory = new LogFile(TrayFolder.Path + "/" + LogFile.LOG_DIRECTORY + "/" + LogFile.AUTOLOADER_HISTORY_FILE);
            // Written Globex then Acme, so with newest first Acme (alice) is row 0 and Globex
            // (bob) is row 1.
            oHistory.Write(AutoloaderExitCodes.Success, oList[1]);
            oHistory.Write(AutoloaderExitCodes.Success, oList[0]);
            // The selected client is private, so it is read by reflection. Renaming m_oSelClient
            // makes GetField return null and fails the test.
            FieldInfo oSelClient = typeof(FormViewHistory).GetField("m_oSelClient", BindingFlags.NonPublic | BindingFlags.Instance);
            ClientConfig oOpened = null, oEntered = null;
            using (Tray oTray = new Tray("", true))
            {
                OnShown<FormViewHistory>(delegate(FormViewHistory f)
                {
                    DataGridView dgvGrid = Find<DataGridView>(f, "dgvGrid");
                    oOpened = (ClientConfig)oSelClient.GetValue(f);
                    CheckBox cbShowInactive = Find<CheckBox>(f, "cbShowInactive");
                    // The inactive filter is toggled on and back off before row 1 is entered, to
                    // check that the selection still follows the grid afterwards.
                    cbShowInactive.Checked = true;
                    cbShowInactive.Checked = false;
                    dgvGrid.CurrentCell = dgvGrid.Rows[1].Cells["dgvName"];
                    oEntered = (ClientConfig)oSelClient.GetValue(f);
                    f.Close();
                });
                Click(oTray, "AutoloaderHistory");
            }
            Assert.Equal(new[] { "alice", "bob" }, new[] { oOpened?.UserName, oEntered?.UserName });
            // Nothing may be logged while the selection changes, and a missing log counts as
            // empty.
            string sErrorLog = TrayFolder.Path + "/TrayLogs/error.log";
            Assert.Equal("", File.Exists(sErrorLog) ? File.ReadAllText(sErrorLog) : "");
        }

        [Fact]
        public void WriteRemoteErrorReportsToTheWebService()
        {
            Guid gInstall = Guid.NewGuid();
            string sMessage = Guid.NewGuid().ToString();
            // The default proxy is process-wide, so it is restored in finally even when the report
            // fails.
            IWebProxy oDefaultProxy = WebRequest.DefaultWebProxy;
            // The install GUID is stored encrypted, and the report must carry it as plain text.
            File.WriteAllBytes(TrayFolder.Path + "/InstallGUID", new Encryption().Encrypt(gInstall.ToString()));
            WebRequest.DefaultWebProxy = new WebProxy(WebServicesTests.ProxyUrl);
            try
            {
                using (new Tray("", true))
                    Tray.WriteRemoteError(new InvalidOperationException(sMessage));
            }
            finally
            {
                WebRequest.DefaultWebProxy = oDefaultProxy;
            }
            // The unique message picks this test's report out of any others. Single fails if none
            // or several match.
            string sReport = Directory.GetFiles(WebServicesTests.DataFolder + "/errors").Select(File.ReadAllText).Single(s => s.Contains(sMessage));
            Assert.Contains(gInstall.ToString(), sReport);
        }

        private static string[] Rows(Form Form)
        {
            // Builds one Name|UserName|Status string per grid row, in the form the history tests
            // compare.
            return Find<DataGridView>(Form, "dgvGrid").Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells["dgvName"].Value + "|" + r.Cells["dgvUserName"].Value + "|" + r.Cells["dgvStatus"].Value).ToArray();
        }

        [Fact]
        public void MessagesToggleIsStoredInBaseCampInfo()
        {
            using (Tray oTray = new Tray("", true))
                Click(oTray, "Enable Messages");
            BaseCampAppInfo oInfo = new BaseCampAppInfo();
            oInfo.LoadFromConfig(TrayFolder.Path + "/BaseCampInfo.enc");
            Assert.True(oInfo.EnableMessages);
        }

        [Fact]
        public void RestartServiceFlagStartsTheRestarter()
        {
            // A restarter that deletes the flag, as the real one does first.
            File.WriteAllText(TrayFolder.Path + "/BaseCampServiceRestarter.exe", "#!/bin/sh\nrm \"$(dirname \"$0\")/RestartService\"\n");
            // The script needs the execute bit to be started as a program.
            Process.Start("chmod", "+x " + TrayFolder.Path + "/BaseCampServiceRestarter.exe").WaitForExit();
            File.WriteAllText(TrayFolder.Path + "/RestartService", "");
            // The flag is removed only by the script, so its disappearance proves the tray started
            // the restarter.
            using (Tray oTray = new Tray("", true))
                Pump(() => !File.Exists(TrayFolder.Path + "/RestartService"));
        }
    }
}
