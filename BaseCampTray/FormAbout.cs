/*
 * Shows an About dialog with the install GUID and the service and tray versions. The versions are
 * read from the Service.ver and Tray.ver files in the application folder. Its buttons and logo
 * open web pages through the shell, and the three feedback pages get the install id. Each failure
 * is logged locally and also passed to BaseCampTray.WriteRemoteError.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

using BaseCampCommon;

namespace BaseCampTray
{
    public partial class FormAbout : Form
    {
        private Guid m_gInstallGuid;
        private LogFile m_oErrorLog;
        private string m_sAppPath;

        private bool m_bDevOptions;

        /// <summary>
        /// InitializeComponent must run first because Initialize writes to the controls it creates.
        /// The fields must be set before Initialize because it reads them.
        /// </summary>
        public FormAbout(Guid InstallGuid, LogFile ErrorLog, string AppPath, bool DevOptions)
        {
            InitializeComponent();

            this.Icon = Properties.Resources.AppIcon;

            m_gInstallGuid = InstallGuid;
            m_oErrorLog = ErrorLog;
            m_sAppPath = AppPath;
            m_bDevOptions = DevOptions;

            Initialize();
        }

        private void Initialize()
        {
            // Default Guid format, e.g. 0f8fad5b-d9cb-469f-a165-70867728950e, with no braces.
            txtID.Text = m_gInstallGuid.ToString();

            try
            {
                // A missing file shows Strings.Unknown. If reading throws, the catch skips
                // everything after it, so the tray version and the developer buttons stay unset.
                if (File.Exists(m_sAppPath + "\\Service.ver"))
                    txtServiceVersion.Text = File.ReadAllText(m_sAppPath + "\\Service.ver").Trim();
                else
                    txtServiceVersion.Text = Strings.Unknown;

                if (File.Exists(m_sAppPath + "\\Tray.ver"))
                    txtTrayVersion.Text = File.ReadAllText(m_sAppPath + "\\Tray.ver").Trim();
                else
                    txtTrayVersion.Text = Strings.Unknown;

                // These buttons are only ever shown here, never hidden.
                if (m_bDevOptions)
                {
                    btnReportIssue.Visible = true;
                    btnUninstall.Visible = true;
                }
            }
            catch (Exception Ex)
            {
                m_oErrorLog.Write(Ex.Message, Ex.Source, Ex.StackTrace);
                // Reported remotely as well as in the local log.
                BaseCampTray.WriteRemoteError(Ex);
            }
        }

        #region event handling
        private void btnFeedback_Click(object sender, EventArgs e)
        {
            try
            {
                // The GUID is wrapped in braces, giving id={0f8fad5b-...}. Process.Start with a
                // URL opens the default handler for it.
                string sURL = "http://basecamp.example/BaseCampFeedback.aspx?id={" + m_gInstallGuid + "}";

                System.Diagnostics.Process.Start(sURL);
            }
            catch (Exception Ex)
            {
                m_oErrorLog.Write(Ex.Message, Ex.Source, Ex.StackTrace);
                BaseCampTray.WriteRemoteError(Ex);
            }
        }

        private void btnReportIssue_Click(object sender, EventArgs e)
        {
            try
            {
                // Same pattern as the feedback button; only the page differs.
                string sURL = "http://basecamp.example/BaseCampIssueReport.aspx?id={" + m_gInstallGuid + "}";

                System.Diagnostics.Process.Start(sURL);
            }
            catch (Exception Ex)
            {
                m_oErrorLog.Write(Ex.Message, Ex.Source, Ex.StackTrace);
                BaseCampTray.WriteRemoteError(Ex);
            }
        }

        private void btnUninstall_Click(object sender, EventArgs e)
        {
            try
            {
                string sURL = "http://basecamp.example/BaseCampUninstall.aspx?id={" + m_gInstallGuid + "}";

                System.Diagnostics.Process.Start(sURL);
            }
            catch (Exception Ex)
            {
                m_oErrorLog.Write(Ex.Message, Ex.Source, Ex.StackTrace);
                BaseCampTray.WriteRemoteError(Ex);
            }
        }

        private void pictureBoxFENMERO3D_Click(object sender, EventArgs e)
        {
            try
            {
                // This link carries no install id.
                string sURL = "http://www.vendor.example?source=BaseCamp";

                System.Diagnostics.Process.Start(sURL);
            }
            catch (Exception Ex)
            {
                m_oErrorLog.Write(Ex.Message, Ex.Source, Ex.StackTrace);
                BaseCampTray.WriteRemoteError(Ex);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Disposes right after closing so the form's controls are released at once.
            this.Close();
            this.Dispose();
        }
        #endregion
    }
}
