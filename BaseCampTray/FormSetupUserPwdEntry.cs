using System;
using System.Drawing;
using System.Windows.Forms;
using BaseCampCommon;

namespace BaseCampTray
{
    public partial class FormSetupUserPwdEntry : Form
    {
        private ClientConfigList m_oCCList = null;
        private string m_sPath = null;

        public FormSetupUserPwdEntry(Icon AppIcon, ClientConfigList oList, string Path, int Height, int Width)
        {
            //Create/initialize form elements
            InitializeComponent();
            //Passed from Tray App
            this.Icon = AppIcon;
            m_oCCList = oList;
            m_sPath = Path;
            this.Height = Height;
            this.Width = Width;

            LoadList();
        }

        private void LoadList()
        {
            // Only clients with an acceptable version get a user name and password; the finish
            // page lists the others as not optimized.
            foreach (ClientConfig config in m_oCCList)
            {
                if (!config.LowVersion)
                    lstClients.Items.Add(config);
            }
            if (lstClients.Items.Count > 0)
                lstClients.SelectedIndex = 0;
        }

        private void lstClients_SelectedIndexChanged(object sender, EventArgs e)
        {
            ClientConfig config = (ClientConfig)lstClients.SelectedItem;
            txtUserName.Text = config.UserName;
            txtPassword.Text = config.Password;
        }

        private void txtUserName_TextChanged(object sender, EventArgs e)
        {
            // Each box writes straight into the selected client, so switching clients keeps what
            // was typed.
            if (lstClients.SelectedItem != null)
                ((ClientConfig)lstClients.SelectedItem).UserName = txtUserName.Text;
        }

        private void txtPassword_TextChanged(object sender, EventArgs e)
        {
            if (lstClients.SelectedItem != null)
                ((ClientConfig)lstClients.SelectedItem).Password = txtPassword.Text;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Closing this dialog ends its ShowDialog and enables the search page again, which
            // takes its size and position.
            Close();
            Owner.Height = this.Height;
            Owner.Width = this.Width;
            Owner.Location = Location;
            Owner.Show();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(Strings.CancelSetupConfirmationMsg, Application.CompanyName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                // Closing the search page ends the setup, as its own Cancel does.
                Close();
                Owner.Close();
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // A client with a low version has no credentials, so it does not take part in the
            // autoloader runs and does not leave the configuration incomplete.
            foreach (ClientConfig config in m_oCCList)
                config.ProcessAutoloadersEnabled = !config.LowVersion;
            m_oCCList.WriteConfig(m_sPath + "\\" + ClientConfigList.CONFIG_FILE);

            this.Hide();
            Form pageFinish = new FormSetupFinish(Icon, m_oCCList, this.Height, this.Width, m_sPath);
            pageFinish.ShowDialog(this);
            Close();
        }
    }
}
