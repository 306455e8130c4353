/*
 * Presents a dialog that edits the caller's advanced-options object in place as the user changes
 * controls, while keeping a snapshot of the values it started with. The constructor copies the
 * incoming values into that snapshot and then loads the controls. Every control change goes
 * through one shared handler, which writes all control values back to the shared object. OK and
 * Cancel compare the object with the snapshot: OK writes the options file when they differ, and
 * Cancel asks whether to save or else copies the snapshot back into the caller's object.
 */
using System;
using System.Windows.Forms;
using BaseCampCommon;
using BaseCampTray.Properties;

namespace BaseCampTray {
    public partial class FormAdvancedOptions : Form {

        /// <summary>
        /// Folder that SaveFile joins with a backslash and the options file name to build the write
        /// path.
        /// </summary>
        private string m_sAppPath;
        /// <summary>
        /// True while Initialize is filling controls, so the ValueChanged, CheckedChanged and
        /// SelectedValueChanged events it triggers do not copy half-loaded control values into the
        /// options.
        /// </summary>
        private bool m_bLoading;

        private LogFile m_oErrorLog;

        /// <summary>
        /// The caller's own object, held by reference; ControlUpdate changes it directly, so edits
        /// reach the caller even before anything is saved.
        /// </summary>
        private BaseCampAdvancedOptions m_oAdvancedOptions;

        /// <summary>
        /// Independent copy used by ChangesExist for comparison and by Cancel to undo edits.
        /// </summary>
        private BaseCampAdvancedOptions m_oOriginalValues;

        public FormAdvancedOptions(string AppPath, LogFile ErrorLog, BaseCampAdvancedOptions CurrentValues)
        {
            this.InitializeComponent();
            this.Icon = Resources.AppIcon;

            this.m_sAppPath = AppPath;

            this.m_oAdvancedOptions = CurrentValues;

            m_oErrorLog = ErrorLog;

            m_bLoading = false;

            // retain original values until Cancel or OK is clicked
            m_oOriginalValues = new BaseCampAdvancedOptions();
            // Fields are copied one by one so the snapshot does not change when the shared object
            // does. AutoSearchFrequencyDays is set to 5 here, as in Initialize and ControlUpdate,
            // so that field always compares equal.
            m_oOriginalValues.AutoloaderStartTime = m_oAdvancedOptions.AutoloaderStartTime;
            m_oOriginalValues.AutoloaderEndTime = m_oAdvancedOptions.AutoloaderEndTime;
            m_oOriginalValues.AutoloaderFrequencyHours = m_oAdvancedOptions.AutoloaderFrequencyHours;
            m_oOriginalValues.EnableAutoSearchFileSystem = m_oAdvancedOptions.EnableAutoSearchFileSystem;
            m_oOriginalValues.EnableAutoSearchRunningProcesses = m_oAdvancedOptions.EnableAutoSearchRunningProcesses;
            m_oOriginalValues.AutoSearchStartTime = m_oAdvancedOptions.AutoSearchStartTime;
            m_oOriginalValues.AutoSearchFrequencyDays = 5;
            m_oOriginalValues.StartupDelayMinutes = m_oAdvancedOptions.StartupDelayMinutes;

            // Runs after the snapshot exists, because m_bLoading only guards the events while
            // Initialize is running.
            Initialize();
        }

        /// <summary>
        /// Any exception is logged and the remaining controls keep their designer defaults; the
        /// finally block clears m_bLoading so later edits still reach the options.
        /// </summary>
        private void Initialize()
        {
            this.DialogResult = DialogResult.OK;   // default to OK

            m_bLoading = true;        // prevent control update actions from executing

            try
            {
                dtPickerStartTimeAL.Value = m_oAdvancedOptions.AutoloaderStartTime;
                dtPickerEndTimeAL.Value = m_oAdvancedOptions.AutoloaderEndTime;

                // load frequency hour values from the available choices
                this.cmbFreqHoursAL.Items.Clear();
                // Items are boxed floats, so the Contains checks below compare by float value,
                // e.g. a stored 2.5F matches a 2.5F choice.
                foreach (float f in m_oAdvancedOptions.AutoloaderFrequencyChoices)
                {
                    this.cmbFreqHoursAL.Items.Add(f);
                }

                if (this.cmbFreqHoursAL.Items.Contains(this.m_oAdvancedOptions.AutoloaderFrequencyHours))
                {
                    this.cmbFreqHoursAL.SelectedItem = this.m_oAdvancedOptions.AutoloaderFrequencyHours;
                }
                else if (this.cmbFreqHoursAL.Items.Contains(5F))
                {
                    this.cmbFreqHoursAL.SelectedItem = 5F;
                }
                else
                {
                    // Used when the stored value and 5F are both absent, e.g. choices {1, 2, 3}
                    // select 3; an empty list throws here and is logged by the catch.
                    this.cmbFreqHoursAL.SelectedItem = this.cmbFreqHoursAL.Items[this.cmbFreqHoursAL.Items.Count - 1];
                }

                this.dtPickerStartTimeAS.Value = m_oAdvancedOptions.AutoSearchStartTime;
                // Written into the caller's object, matching the snapshot's fixed 5.
                m_oAdvancedOptions.AutoSearchFrequencyDays = 5;

                bool searchFileSystem = m_oAdvancedOptions.EnableAutoSearchFileSystem;
                this.chkEnableAS.Checked = searchFileSystem;
                // The auto-search start time can be edited only while file-system search is on;
                // ControlUpdate keeps this in step with the checkbox.
                this.dtPickerStartTimeAS.Enabled = searchFileSystem;

                this.chkSearchRunningProcesses.Checked = m_oAdvancedOptions.EnableAutoSearchRunningProcesses;

                // With the DropDownList style, this selects the entry whose text matches the
                // stored number.
                cmbMinsStartup.Text = m_oAdvancedOptions.StartupDelayMinutes.ToString();
            }
            catch (Exception e)
            {
                m_oErrorLog.Write(string.Format(Strings.AdvOptionsInitErrorMsg, e.Message));
            }
            finally
            {
                m_bLoading = false;
            }
        }

        /// <summary>
        /// True if any compared field differs from the snapshot; the frequency in hours is compared
        /// with exact float equality.
        /// </summary>
        private bool ChangesExist() {
            return !(
                    (m_oOriginalValues.AutoloaderStartTime == m_oAdvancedOptions.AutoloaderStartTime) &&
                    (m_oOriginalValues.AutoloaderEndTime == m_oAdvancedOptions.AutoloaderEndTime) &&
                    (m_oOriginalValues.EnableAutoSearchFileSystem == m_oAdvancedOptions.EnableAutoSearchFileSystem) &&
                    (m_oOriginalValues.EnableAutoSearchRunningProcesses == m_oAdvancedOptions.EnableAutoSearchRunningProcesses) &&
                    (m_oOriginalValues.AutoloaderFrequencyHours == m_oAdvancedOptions.AutoloaderFrequencyHours) &&
                    (m_oOriginalValues.AutoSearchStartTime == m_oAdvancedOptions.AutoSearchStartTime) &&
                    (m_oOriginalValues.AutoSearchFrequencyDays == m_oAdvancedOptions.AutoSearchFrequencyDays)
                   ) ||
                    !(
                    (m_oOriginalValues.StartupDelayMinutes == m_oAdvancedOptions.StartupDelayMinutes)
                   );
        }

        /// <summary>
        /// Returns false after showing and logging the error, and both buttons then return without
        /// closing, so the dialog stays open.
        /// </summary>
        private bool SaveFile()
        {
            bool bResults;

            try
            {
                m_oAdvancedOptions.WriteConfig(m_sAppPath + "\\BaseCampAdvancedOptions.xml", m_oErrorLog);

                bResults = true;
            }
            catch (Exception ex)
            {
                bResults = false;

                MessageBox.Show(this, "An unexpected error occurred saving Base Camp advanced options: " + ex.ToString(), "Base Camp Advanced Options", MessageBoxButtons.OK);
                m_oErrorLog.Write(string.Format(Strings.AdvOptionsSaveErrorMsg, ex.Message));
            }

            return bResults;
        }

        #region Control Event Functions

        /// <summary>
        /// With changes, Yes saves and closes without changing DialogResult; No restores the
        /// snapshot and closes with Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e) {
            if (ChangesExist()) {
                if (MessageBox.Show(Strings.SaveQuestionMsg, Strings.AdvConfigTitle, MessageBoxButtons.YesNo) == DialogResult.Yes) {
                    if (!SaveFile()) {
                        return;
                    }
                } else {
                    // AutoSearchFrequencyDays is not restored below because every path sets it to
                    // 5.
                    this.DialogResult = DialogResult.Cancel;  // changes exist but the user decided not to save

                    // put the original values back into the caller's options
                    m_oAdvancedOptions.AutoloaderStartTime = m_oOriginalValues.AutoloaderStartTime;
                    m_oAdvancedOptions.AutoloaderEndTime = m_oOriginalValues.AutoloaderEndTime;
                    m_oAdvancedOptions.AutoloaderFrequencyHours = m_oOriginalValues.AutoloaderFrequencyHours;
                    m_oAdvancedOptions.EnableAutoSearchFileSystem = m_oOriginalValues.EnableAutoSearchFileSystem;
                    m_oAdvancedOptions.EnableAutoSearchRunningProcesses = m_oOriginalValues.EnableAutoSearchRunningProcesses;
                    m_oAdvancedOptions.AutoSearchStartTime = m_oOriginalValues.AutoSearchStartTime;
                    m_oAdvancedOptions.StartupDelayMinutes = m_oOriginalValues.StartupDelayMinutes;
                }
            } else {
                this.DialogResult = DialogResult.Cancel;  // no changes exist so just close the form
            }

            this.Close();
        }

        /// <summary>
        /// Unchanged options close with Cancel, so the caller can tell that nothing was written.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (ChangesExist())
            {
                if (!SaveFile()) { return; }
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;  // no changes exist so just close the form
            }

            this.Close();
        }

        // this is the common event handler for all of the 
        // advanced options settings controls
        private void ControlUpdate(object sender, EventArgs e)
        {
            // Each event rewrites every field from every control, not only from the sender, which
            // keeps the object in line with the whole form.
            if (!m_bLoading)
            {
                // AUTOLOADER
                m_oAdvancedOptions.AutoloaderStartTime = dtPickerStartTimeAL.Value;
                m_oAdvancedOptions.AutoloaderEndTime = dtPickerEndTimeAL.Value;

                // Parses the text of the selected float choice back into a number.
                m_oAdvancedOptions.AutoloaderFrequencyHours = Convert.ToSingle(cmbFreqHoursAL.Text);

                // AUTOSEARCH
                m_oAdvancedOptions.AutoSearchStartTime = dtPickerStartTimeAS.Value;
                m_oAdvancedOptions.AutoSearchFrequencyDays = 5;

                bool searchFileSystem = chkEnableAS.Checked;
                m_oAdvancedOptions.EnableAutoSearchFileSystem = searchFileSystem;
                this.dtPickerStartTimeAS.Enabled = searchFileSystem;

                m_oAdvancedOptions.EnableAutoSearchRunningProcesses = this.chkSearchRunningProcesses.Checked;

                // STARTUP
                m_oAdvancedOptions.StartupDelayMinutes = Convert.ToInt32(cmbMinsStartup.Text);
            }

        }
        #endregion
    }
}
