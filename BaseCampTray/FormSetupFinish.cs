/*
 * Final wizard page: it lists the found clients in an optimized section and a not-optimized
 * section. The constructor stores the list and path, disables Back and Cancel, and fills
 * listBoxClients once through LoadList. Next signals a service restart by creating a
 * RestartService marker file under m_sPath, then closes the page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using BaseCampCommon;

namespace BaseCampTray
{
    public partial class FormSetupFinish : Form
    {
        private ClientConfigList m_oCCList = null;
        private string m_sPath = null;

        public FormSetupFinish(Icon AppIcon, ClientConfigList oList, int Height, int Width, string Path)
        {
            //Create/initialize form elements
            InitializeComponent();
            //Passed from Tray App
            this.Icon = AppIcon;
            m_oCCList = oList;
            m_sPath = Path;
            this.Height = Height;
            this.Width = Width;

            Initialize();
            LoadList();
        }

        private void Initialize()
        {
            // Only Next stays usable on this page.
            btnBack.Enabled = false;
            btnCancel.Enabled = false;
        }

        private void LoadList()
        {
            // Builds two headed sections, each showing None when empty. For example, client A with
            // credentials and client B flagged LowVersion give: header, "A/user", second header,
            // "B".
            listBoxClients.Items.Add("  " + Strings.ListItemOptimizedApplicationsMsg);
            bool bOneAdded = false;

            foreach (ClientConfig config in m_oCCList)
            {
                // A client needs a good version and both a UserName and a Password to count as
                // optimized. A good-version client without credentials appears in neither section.
                if (!config.LowVersion && !string.IsNullOrEmpty(config.UserName) && !string.IsNullOrEmpty(config.Password))
                {
                    string toDisplay = "      " + string.Format(Strings.ListItemAppUser, config.ClientName, config.UserName);
                    listBoxClients.Items.Add(toDisplay);
                    bOneAdded = true;
                }
            }
            if (!bOneAdded)
            {
                listBoxClients.Items.Add("     " + Strings.None);
            }

            // Reset so the second section gets its own None line.
            bOneAdded = false;
            listBoxClients.Items.Add("  " + Strings.ListItemNotOptimizedApplicationsMsg);

            foreach (ClientConfig config in m_oCCList)
            {
                if (config.LowVersion)
                {
                    string toDisplay = "      " + string.Format(Strings.ListItemApp, config.ClientName);
                    listBoxClients.Items.Add(toDisplay);
                    bOneAdded = true;
                }
            }
            if (!bOneAdded)
            {
                listBoxClients.Items.Add("     " + Strings.None);
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                //Tell the tray app to to restart the content delivery service
                if (!File.Exists(m_sPath + "\\RestartService"))
                {
                    // The marker is created only if absent. Any exception is swallowed, so the
                    // page still closes.
                    FileStream stream = File.Create(m_sPath + "\\RestartService");
                    stream.Close();
                    stream.Dispose();
                }
            }
            catch{}
            Close();
            Dispose();
        }
    }
}
