/*
 * Searches for client installs on a background thread and turns the hits into a ClientConfigList.
 * When the form is first shown, SearchForClients starts a DirSearch on a worker thread.
 * tmrSearching, started by Initialize, polls that thread every 140 ms and animates a status label.
 * When the thread has ended, DoneSearching filters the candidates, records them and enables Next
 * and OK. Next hands the list to FormSetupUserPwdEntry, while configuration mode, set by
 * SetConfigurationMode, ends the page through DialogResult and exposes the result through List.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using BaseCampCommon;
using System.IO;

namespace BaseCampTray
{
    public partial class FormSetupAutomatic : Form
    {
        /// <summary>
        /// Picks how Cancel behaves: closing and disposing the page, or setting DialogResult to
        /// Cancel, each with its own confirmation prompt.
        /// </summary>
        private bool m_bConfigMode = false;
        /// <summary>
        /// Passed on to DirSearch, and picks whether the search message names Strings.ProgramFiles
        /// or Strings.Machine.
        /// </summary>
        private bool m_bQuickSearch = false;
        /// <summary>
        /// Created empty in the constructor, so List is never null, and filled only by
        /// DoneSearching.
        /// </summary>
        private ClientConfigList m_oCCList = null;
        private string m_sPath = null;
        private LogFile m_oErrorLog = null;
        /// <summary>
        /// Number of dots in the animated status, cycling 0 through 4.
        /// </summary>
        private int m_iTickCount = 0;
        private BaseCampAppInfo m_oBCInfo = null;
        private string m_sAppPath = null;

        /// <summary>
        /// The worker thread and its search object; ClientFiles is read from the search object only
        /// after IsAlive reports false.
        /// </summary>
        private Thread m_oThread = null;
        private DirSearch m_oThreadedSearchClass = null;

        public FormSetupAutomatic(System.Drawing.Icon AppIcon, string Path, LogFile ErrorLog, int Height, int Width, bool QuickSearch, BaseCampAppInfo BCInfo, string appPath)
        {
            //Create/initialize form elements
            InitializeComponent();
            //Passed from Tray App
            Icon = AppIcon;
            m_oCCList = new ClientConfigList();
            m_sPath = Path;
            m_oErrorLog = ErrorLog;
            m_iTickCount = 0;
            m_oBCInfo = BCInfo;
            m_sAppPath = appPath;
            // Width and height come from the caller so the wizard pages keep one size.
            this.Height = Height;
            this.Width = Width;
            m_bQuickSearch = QuickSearch;

            if (QuickSearch)
                lblSelect.Text = string.Format(Strings.SearchingMsg, Application.ProductName, Strings.ProgramFiles, Application.CompanyName);
            else
                lblSelect.Text = string.Format(Strings.SearchingMsg, Application.ProductName, Strings.Machine, Application.CompanyName);

            // Next and OK stay disabled until DoneSearching runs; the search itself starts later,
            // on Shown.
            Initialize();
        }

        private void Initialize()
        {
            btnCancel.Enabled = true;
            btnBack.Enabled = true;
            btnNext.Enabled = false;
            btnOK.Enabled = false;
            tmrSearching.Enabled = true;
        }

        private void SearchForClients()
        {
            // The quick-search flag, log, app info and app path go to DirSearch, which runs on the
            // new thread.
            m_oThreadedSearchClass = new DirSearch(m_bQuickSearch, m_oErrorLog, m_oBCInfo, m_sAppPath);
            m_oThread = new Thread(m_oThreadedSearchClass.Run);
            // A search left running when the page is closed does not keep the program alive.
            m_oThread.IsBackground = true;
            m_oThread.Start();
        }

        /// <summary>
        /// Runs on the UI thread from tmrSearching_Tick once the worker has ended, so the controls
        /// can be touched directly.
        /// </summary>
        private void DoneSearching()
        {
            lblSearchStatus.Text = string.Format(Strings.StatusPrefixMsg, Strings.Complete);
            lblSearchStatus.ForeColor = System.Drawing.Color.Green;

            //Let's parse the list of possible files and validate each client
            List<string> ClientFiles = m_oThreadedSearchClass.ClientFiles;

            // A candidate is kept only if its folder has FENMERO_App.ver and lacks ServerManifest.xml.
            // Clients that fail the version check are still added, flagged LowVersion, so the
            // finish page can list them as not optimized.
            foreach (string Client in ClientFiles)
            {
                //Check to see if it really is a client or if it is actually the branch cache background client
                if (File.Exists(Client.Substring(0, Client.LastIndexOf("\\")) + "\\FENMERO_App.ver") && !File.Exists(Client.Substring(0, Client.LastIndexOf("\\")) + "\\ServerManifest.xml"))
                {
                    ClientConfig config = new ClientConfig();
                    config.Location = Client;
                    string[] ClientLocationArray = Client.Split('\\');
                    // ClientName is the parent folder's name, e.g. C:\Apps\Foo\client.exe splits
                    // to [..., "Foo", "client.exe"] and Length - 2 picks "Foo".
                    config.ClientName = ClientLocationArray[ClientLocationArray.Length - 2];

                    string sVersion = string.Empty;
                    // CheckVersion fills sVersion through ref, and Version is stored only when the
                    // check passes.
                    if (SharedFunctions.CheckVersion(Client.Substring(0, Client.LastIndexOf("\\")) + "\\FENMERO_App.ver", ref sVersion))
                    {
                        config.LowVersion = false;
                        config.Version = sVersion;
                        m_oCCList.Add(config);
                    }
                    else
                    {
                        config.LowVersion = true;
                        m_oCCList.Add(config);
                    }
                }
            }

            // Called once after every candidate has been added.
            m_oCCList.ArrangeList();

            btnNext.Enabled = true;
            btnOK.Enabled = true;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // The search thread is aborted before this page hides. Owner takes this page's size
            // and position, so the previous page reappears in the same place.
            m_oThread.Abort();
            this.Hide();
            Owner.Height = this.Height;
            Owner.Width = this.Width;
            Owner.Location = Location;
            Owner.Show();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Outside configuration mode a confirmed cancel closes and disposes the page itself.
            if (!m_bConfigMode)
            {
                if (MessageBox.Show(Strings.CancelSetupConfirmationMsg, Application.CompanyName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    m_oThread.Abort();
                    Close();
                    Dispose();
                }
            }
            else
            {
                if (MessageBox.Show(Strings.SearchingIncompleteCancelMsg, Application.CompanyName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    m_oThread.Abort();
                    // Setting DialogResult closes a page shown with ShowDialog and returns Cancel
                    // to the caller.
                    DialogResult = DialogResult.Cancel;
                }
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Get UserNamePwdEntry page object, and display it.
            this.Hide();
            // The next page gets the same list, path and size and is shown modally with this page
            // as owner. It is disposed when it returns, while this page stays hidden.
            using (Form pageUserPwdEntry = new FormSetupUserPwdEntry(Icon, m_oCCList, m_sPath, this.Height, this.Width))
                pageUserPwdEntry.ShowDialog(this);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Ends a ShowDialog call with OK, after which the caller can read List.
            DialogResult = DialogResult.OK;
        }

        private void FormSetupAutomaticPage_Shown(object sender, EventArgs e)
        {
            // The search starts only once the page is on screen, not in the constructor.
            SearchForClients();
        }

        private void tmrSearching_Tick(object sender, EventArgs e)
        {
            // Each tick either finishes or adds a dot: counts 0,1,2,3,4 show zero to four dots,
            // then the count wraps to 0, a 700 ms cycle.
            if (!m_oThread.IsAlive)
            {
                // The timer is stopped first so DoneSearching runs only once.
                tmrSearching.Enabled = false;
                DoneSearching();
            }
            else
            {
                lblSearchStatus.Text = string.Format(Strings.StatusPrefixMsg, Strings.Searching + new string('.', m_iTickCount));
                m_iTickCount++;
                if (m_iTickCount == 5)
                    m_iTickCount = 0;
            }
        }

        /// <summary>
        /// Hides the progress, Back and Next panels and shows OK, turning the wizard page into a
        /// stand-alone search dialog.
        /// </summary>
        public void SetConfigurationMode()
        {
            m_bConfigMode = true;
            Text = BaseCampTray.FullProductName;
            lblTitle.Text = Strings.ConfigurationModeSearchTitle;
            pnlProgress.Visible = false;
            pnlAlignBack.Visible = false;
            pnlAlignNext.Visible = false;
            pnlAlignOK.Visible = true;
            btnCancel.Text = Strings.Cancel;
        }

        /// <summary>
        /// Returns the same list instance the search filled, not a copy.
        /// </summary>
        public ClientConfigList List
        {
            get { return m_oCCList; }
        }
    }
}
