/*
 * Shows pipe-delimited history log lines in a read-only grid, one row per line, with the array's
 * last line in the top row. Two modes share the grid. The constructor taking a ClientConfigList
 * loads four-field client update lines through LoadGrid, where rows can be filtered and a client
 * repaired. The constructor taking an integration name loads five- or six-field lines through
 * LoadIntegrationGrid and hides the filter and Repair controls. Each loader maps a numeric result
 * code to status text, resolution text, an icon and a row color, then calls dgvGrid_RowEnter to
 * match the current row against the client list and set m_oSelClient for the Repair button.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using BaseCampCommon;
using System.Threading;
using BaseCampTray.Properties;

namespace BaseCampTray
{
    public partial class FormViewHistory : Form
    {
        /// <summary>
        /// Raw log lines as passed in; their field layout depends on which constructor was used:
        /// exactly four fields per client line, at least five per integration line.
        /// </summary>
        private string[] m_sLines;
        private LogFile m_oErrorLog;
        private bool m_bShowInactiveMessages;
        /// <summary>
        /// Known clients; stays null in integration mode, which makes dgvGrid_RowEnter return
        /// before touching m_oSelClient or the Repair button.
        /// </summary>
        private ClientConfigList m_oCCList;
        /// <summary>
        /// Client from the last row whose Name matched the list; a later row with no match disables
        /// Repair but leaves this value in place.
        /// </summary>
        private ClientConfig m_oSelClient;

        /// <summary>
        /// Shared setup chained by the two constructors below; it stores the inputs but loads
        /// nothing, so called alone it leaves the grid empty.
        /// </summary>
        public FormViewHistory(string[] Lines, LogFile ErrorLog, bool ShowInactiveMessages)
        {
            InitializeComponent();
            Icon = Resources.AppIcon;
            m_sLines = Lines;
            m_oErrorLog = ErrorLog;
            m_bShowInactiveMessages = ShowInactiveMessages;
            // Set without raising CheckedChanged: the calling constructor loads the grid with the
            // loader of its mode.
            cbShowInactive.CheckedChanged -= cbShowInactive_CheckedChanged;
            cbShowInactive.Checked = m_bShowInactiveMessages;
            cbShowInactive.CheckedChanged += cbShowInactive_CheckedChanged;
        }

        /// <summary>
        /// Client-history mode. m_oCCList is assigned before Initialize because LoadGrid ends by
        /// calling dgvGrid_RowEnter, which needs the list to pick m_oSelClient and enable or
        /// disable Repair.
        /// </summary>
        public FormViewHistory(string[] Lines, LogFile ErrorLog, bool ShowInactiveMessages, ClientConfigList CCList)
            : this(Lines, ErrorLog, ShowInactiveMessages)
        {
            m_oCCList = CCList;
            Initialize();
        }

        /// <summary>
        /// Integration-history mode: the title gets the integration name, Repair and the checkbox
        /// are hidden, m_oCCList stays null, and the integration loader fills the grid.
        /// </summary>
        public FormViewHistory(string[] Lines, LogFile ErrorLog, bool ShowInactiveMessages, string IntegrationName)
            : this(Lines, ErrorLog, ShowInactiveMessages)
        {
            lblTitle.Text = String.Format(Strings.IntegrationHistoryTitle, IntegrationName);
            toolStripButtonRepair.Visible = false;
            cbShowInactive.Visible = false;
            LoadIntegrationGrid();
        }

        /// <summary>
        /// Current filter setting: starts as the constructor argument and follows the checkbox
        /// after each change.
        /// </summary>
        public bool ShowInactiveMessages
        {
            get { return m_bShowInactiveMessages; }
        }

        /// <summary>
        /// Client-mode entry point; it only delegates to LoadGrid.
        /// </summary>
        private void Initialize()
        {
            LoadGrid();
        }

        private void LoadGrid()
        {
            // Clearing first lets the checkbox handler call this again without duplicating rows.
            dgvGrid.Rows.Clear();
            try
            {

                // Walking from the last index down puts the array's last line in the first grid
                // row; an empty array adds no rows and skips the selection call at the end.
                for (int i = (m_sLines.Length - 1); i > -1; i--)
                {
                    string[] sLine = m_sLines[i].Split(new char[] { '|' });
                    // Client lines must split on '|' into exactly four fields: date/time, numeric
                    // exit code, location and user name. A line with three or five fields, such as
                    // one with a stray '|' in its path, is logged as invalid and skipped.
                    if (sLine.Length != 4)
                    {
                        m_oErrorLog.Write(Strings.InvalidLogEntryMsg);
                        continue;
                    }

                    // Rows with the NoUpdatesNeeded code are hidden unless inactive messages are
                    // shown; ManualRunNoUpdatesNeeded is a separate code and always passes. A
                    // non-numeric code throws here, and the catch below stops the whole load,
                    // keeping the rows already added.
                    if (m_bShowInactiveMessages || Convert.ToInt32(sLine[1]) != (int)AutoloaderExitCodes.NoUpdatesNeeded)
                    {
                        // Rows.Add() appends an empty row and returns its index; the cells are
                        // then filled through that index.
                        int iRowIndex = dgvGrid.Rows.Add();
                        DataGridViewRow gvRow = dgvGrid.Rows[iRowIndex];
                        gvRow.Cells[dgvDateTime.Index].Value = sLine[0];
                        gvRow.Cells[dgvLocation.Index].Value = sLine[2];
                        gvRow.Cells[dgvUserName.Index].Value = sLine[3];
                        string sName = string.Empty;
                        // The name shown is the literal location "Base Camp", or otherwise the
                        // second-to-last backslash segment of the path.
                        if (sLine[2] == "Base Camp")
                        {
                            sName = sLine[2];
                        }
                        else
                        {
                            string[] sNameSplit = sLine[2].Split(new char[] { '\\' });
                            // For example "C:\Clients\ClientA\config.xml" splits into four parts
                            // and index 2 gives "ClientA". A location with no backslash yields one
                            // part, index -1 throws, and the catch ends the load. This Name is
                            // what dgvGrid_RowEnter compares with ClientConfig.ClientName.
                            sName = sNameSplit[sNameSplit.Length - 2];
                        }
                        gvRow.Cells[dgvName.Index].Value = sName;

                        // The loop runs the body only for a code equal to some defined
                        // AutoloaderExitCodes value; an undefined code leaves Status, Resolution
                        // and the icon empty while the date, location, user and name already set
                        // stay visible.
                        int iCode = Convert.ToInt32(sLine[1]);
                        int iCnt = Enum.GetValues(typeof(AutoloaderExitCodes)).Length;
                        for (int j = 1; j <= iCnt; j++)
                        {
                            // GetValue(j - 1) maps the 1-based counter to the array's 0-based
                            // index, and the value array is fetched again on every pass.
                            if (iCode == Convert.ToInt32(Enum.GetValues(typeof(AutoloaderExitCodes)).GetValue(j - 1)))
                            {
                                string sResolution = string.Empty;
                                string sStatus = string.Empty;
                                bool bError = false;
                                bool bWarning = false;
                                bool bClientUpdated = false;

                                // Each case sets at most one of the three flags; a defined code
                                // with no case here takes default and keeps empty texts and the
                                // info icon.
                                switch (iCode)
                                {
                                    case (int)AutoloaderExitCodes.NoUpdatesNeeded:
                                        //Green icon
                                        sStatus = Strings.AutoloaderExitCodesNoUpdatesNeededShortMsg;
                                        break;
                                    case (int)AutoloaderExitCodes.Success:
                                        bClientUpdated = true;
                                        //Green icon
                                        sStatus = Strings.AutoloaderExitCodesSuccessShortMsg;
                                        break;
                                    case (int)AutoloaderExitCodes.ErrorOccurred:
                                        //Red icon
                                        sStatus = Strings.AutoloaderExitCodesErrorOccurredShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesErrorOccurredResolutionShortMsg;
                                        bError = true;
                                        break;
                                    case (int)AutoloaderExitCodes.AutoloaderUpdateNeeded:
                                        //Red icon
                                        sStatus = Strings.AutoloaderExitCodesAutoloaderUpdateNeededShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesErrorOccurredResolutionShortMsg;
                                        bError = true;
                                        break;
                                    case (int)AutoloaderExitCodes.AutoloaderRunning:
                                        //Yellow icon
                                        sStatus = Strings.AutoloaderExitCodesAutoloaderRunningShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesErrorOccurredResolutionShortMsg;
                                        bWarning = true;
                                        break;
                                    case (int)AutoloaderExitCodes.LoginFailed:
                                        //Red icon
                                        sStatus = Strings.AutoloaderExitCodesLoginFailedShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesLoginFailedShortResolutionMsg;
                                        bError = true;
                                        break;
                                    case (int)AutoloaderExitCodes.InvalidCache:
                                        //Yellow icon
                                        sStatus = Strings.AutoloaderExitCodesInvalidCacheShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesInvalidCacheShortResolutionMsg;
                                        bWarning = true;
                                        break;
                                    case (int)AutoloaderExitCodes.CannotConnectToServer:
                                        //Red icon
                                        sStatus = Strings.AutoloaderExitCodesCannotConnectToServerShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesCannotConnectToServerShortResolutionMsg;
                                        bError = true;
                                        break;
                                    case (int)AutoloaderExitCodes.AutoloaderUnexpectedShutdown:
                                        //Red icon
                                        sStatus = Strings.AutoloaderExitCodesErrorOccurredShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesErrorOccurredResolutionShortMsg;
                                        bError = true;
                                        break;
                                    case (int)AutoloaderExitCodes.AutoloaderHeartbeatStale:
                                        //Red icon
                                        sStatus = Strings.AutoloaderExitCodesErrorOccurredShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesErrorOccurredResolutionShortMsg;
                                        bError = true;
                                        break;
                                    case (int)AutoloaderExitCodes.CacheUpdatedAndErrorOccurred:
                                        //Yellow icon
                                        sStatus = Strings.AutoloaderExitCodesCacheUpdatedAndErrorOccurredShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesCacheUpdatedAndErrorOccurredShortResolutionMsg;
                                        bWarning = true;
                                        break;
                                    case (int)AutoloaderExitCodes.CacheUpdatedAndAutoloaderRunning:
                                        //Yellow icon
                                        sStatus = Strings.AutoloaderExitCodesCacheUpdatedAndErrorOccurredShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesCacheUpdatedAndErrorOccurredShortResolutionMsg;
                                        bWarning = true;
                                        break;
                                    case (int)AutoloaderExitCodes.BaseCampVersionMismatch:
                                        //Yellow icon
                                        sStatus = Strings.AutoloaderExitCodesBaseCampVersionMismatchShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesBaseCampVersionMismatchShortResolutionMsg;
                                        bWarning = true;
                                        break;
                                    // Like NoUpdatesNeeded this sets no flag, so the row keeps the
                                    // default color and info icon; unlike it, the filter above
                                    // never hides it.
                                    case (int)AutoloaderExitCodes.ManualRunNoUpdatesNeeded:
                                        sStatus = Strings.AutoloaderExitCodesNoUpdatesNeededShortMsg;
                                        break;
                                    case (int)AutoloaderExitCodes.ManualRunCacheUpdatedAndSuccess:
                                        bClientUpdated = true;
                                        sStatus = Strings.AutoloaderExitCodesSuccessShortMsg;
                                        break;
                                    case (int)AutoloaderExitCodes.ManualRunErrorOccurred:
                                        sStatus = Strings.AutoloaderExitCodesErrorOccurredShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesErrorOccurredResolutionShortMsg;
                                        bError = true;
                                        break;
                                    case (int)AutoloaderExitCodes.ManualRunAutoloaderUpdateNeeded:
                                        sStatus = Strings.AutoloaderExitCodesAutoloaderUpdateNeededShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesErrorOccurredResolutionShortMsg;
                                        bError = true;
                                        break;
                                    case (int)AutoloaderExitCodes.ManualRunAutoloaderRunning:
                                        sStatus = Strings.AutoloaderExitCodesAutoloaderRunningShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesErrorOccurredResolutionShortMsg;
                                        bWarning = true;
                                        break;
                                    case (int)AutoloaderExitCodes.ManualRunLoginFailed:
                                        sStatus = Strings.AutoloaderExitCodesLoginFailedShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesLoginFailedShortResolutionMsg;
                                        bError = true;
                                        break;
                                    case (int)AutoloaderExitCodes.ManualRunInvalidCache:
                                        sStatus = Strings.AutoloaderExitCodesInvalidCacheShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesInvalidCacheShortResolutionMsg;
                                        bWarning = true;
                                        break;
                                    case (int)AutoloaderExitCodes.ManualRunCannotConnectToServer:
                                        sStatus = Strings.AutoloaderExitCodesCannotConnectToServerShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesCannotConnectToServerShortResolutionMsg;
                                        bError = true;
                                        break;
                                    case (int)AutoloaderExitCodes.ManualRunAutoloaderUnexpectedShutdown:
                                        sStatus = Strings.AutoloaderExitCodesErrorOccurredShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesErrorOccurredResolutionShortMsg;
                                        bError = true;
                                        break;
                                    case (int)AutoloaderExitCodes.ManualRunAutoloaderHeartbeatStale:
                                        sStatus = Strings.AutoloaderExitCodesErrorOccurredShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesErrorOccurredResolutionShortMsg;
                                        bError = true;
                                        break;
                                    case (int)AutoloaderExitCodes.ManualRunCacheUpdatedAndErrorOccurred:
                                        sStatus = Strings.AutoloaderExitCodesCacheUpdatedAndErrorOccurredShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesCacheUpdatedAndErrorOccurredShortResolutionMsg;
                                        bClientUpdated = true;
                                        break;
                                    // ManualRunCacheUpdatedAndAutoloaderRunning and ManualRunCacheUpdatedAndErrorOccurred
                                    // set only bClientUpdated, so these rows turn
                                    // green but keep the info icon even though they carry a
                                    // resolution.
                                    case (int)AutoloaderExitCodes.ManualRunCacheUpdatedAndAutoloaderRunning:
                                        sStatus = Strings.AutoloaderExitCodesCacheUpdatedAndErrorOccurredShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesCacheUpdatedAndErrorOccurredShortResolutionMsg;
                                        bClientUpdated = true;
                                        break;
                                    case (int)AutoloaderExitCodes.ManualRunBaseCampVersionMismatch:
                                        sStatus = Strings.AutoloaderExitCodesBaseCampVersionMismatchShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesBaseCampVersionMismatchShortResolutionMsg;
                                        bWarning = true;
                                        break;
                                    // ThrottlingDenial has no manual-run counterpart in this
                                    // switch and shows as a warning.
                                    case (int)AutoloaderExitCodes.ThrottlingDenial:
                                        sStatus = Strings.AutoloaderExitCodesBaseCampThrottlingDenialShortMsg;
                                        sResolution = Strings.AutoloaderExitCodesBaseCampThrottlingDenialShortResolutionMsg;
                                        bWarning = true;
                                        break;
                                    default:
                                        break;
                                }

                                // Empty strings are written even for codes that set no text, so
                                // every processed row has non-null Status and Resolution cells.
                                gvRow.Cells[dgvResolution.Index].Value = sResolution;
                                gvRow.Cells[dgvStatus.Index].Value = sStatus;

                                // Every row starts with the info icon scaled to 20 by 20 pixels, a
                                // new Bitmap per row. Each flagged branch overwrites the back
                                // color, so if a case ever set two flags the later check would
                                // decide: warning over error, updated over both.
                                Size s = new Size(20, 20);
                                gvRow.Cells[dgvType.Index].Value = new Bitmap(Resources.XPInfo.ToBitmap(), s);
                                if (bError)
                                {
                                    // Error rows get a red background and the error icon.
                                    gvRow.DefaultCellStyle.BackColor = Color.FromArgb(193, 0, 15);
                                    gvRow.Cells[dgvType.Index].Value = new Bitmap(Resources.Error.ToBitmap(), s);
                                }
                                if (bWarning)
                                {
                                    // Warning rows get a pale yellow background and the warning
                                    // icon.
                                    gvRow.DefaultCellStyle.BackColor = Color.FromArgb(255, 249, 189);
                                    gvRow.Cells[dgvType.Index].Value = new Bitmap(Resources.XPWarning.ToBitmap(), s);
                                }
                                // bClientUpdated changes only the color, never the icon, so
                                // updated rows show the info icon on green.
                                if (bClientUpdated)
                                {
                                    gvRow.DefaultCellStyle.BackColor = Color.LightGreen;
                                }
                            }
                        }
                    }
                }

                if (dgvGrid.RowCount > 0)
                {
                    // With e null the handler reads the selected row, so this sets m_oSelClient
                    // and the Repair button for whichever row is selected once loading ends.
                    dgvGrid_RowEnter(null, null);
                }
            }
            catch (Exception exc)
            {
                // Any exception from parsing or row building lands here, is logged with message,
                // source and stack trace, and is sent through WriteRemoteError; rows added before
                // it stay in the grid.
                m_oErrorLog.Write(exc.Message, exc.Source, exc.StackTrace);
                BaseCampTray.WriteRemoteError(exc);
            }
        }

        /// <summary>
        /// Integration-mode loader. It hides Location and lets Status and Resolution share the
        /// freed width, since these lines carry no path.
        /// </summary>
        private void LoadIntegrationGrid()
        {
            dgvGrid.Rows.Clear();
            dgvLocation.Visible = false;
            dgvResolution.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dgvStatus.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            try
            {
                for (int i = (m_sLines.Length - 1); i > -1; i--)
                {
                    string[] sLine = m_sLines[i].Split(new char[] { '|' });
                    // Integration lines need at least five fields: date/time, name, user, result
                    // code and record count; an optional sixth replaces the resolution text, and
                    // anything after it is ignored.
                    if (sLine.Length < 5)
                    {
                        m_oErrorLog.Write(Strings.InvalidLogEntryMsg);
                        continue;
                    }
                    int iRowIndex = dgvGrid.Rows.Add();
                    DataGridViewRow gvRow = dgvGrid.Rows[iRowIndex];
                    gvRow.Cells[dgvDateTime.Index].Value = sLine[0];
                    // Name comes straight from the line rather than from a path, so no client-name
                    // parsing happens in this mode.
                    gvRow.Cells[dgvName.Index].Value = sLine[1];
                    gvRow.Cells[dgvUserName.Index].Value = sLine[2];

                    // The cast does not check the value: a number with no matching Results member
                    // hits none of the cases and leaves an empty status, the info icon and the
                    // default color. A non-numeric code or count throws and the catch ends the
                    // load.
                    BaseCampIntegrationFramework.Results eResult = (BaseCampIntegrationFramework.Results)Convert.ToInt32(sLine[3]);
                    int records = Convert.ToInt32(sLine[4]);

                    string resolution = string.Empty; string message = string.Empty;
                    bool error = false; bool warning = false; bool success = false;
                    switch (eResult)
                    {
                        case BaseCampIntegrationFramework.Results.Nothing:
                            message = Strings.BaseCampIntegrationFrameworkResultsNothingMsg;
                            break;
                        case BaseCampIntegrationFramework.Results.Success:
                            // The record count fills the format string's placeholder, so a count
                            // field of 12 puts 12 into the success text.
                            message = string.Format(Strings.BaseCampIntegrationFrameworkResultsSuccessMsg, records);
                            success = true;
                            break;
                        case BaseCampIntegrationFramework.Results.Warning:
                            message = string.Format(Strings.BaseCampIntegrationFrameworkResultsWarningMsg, records);
                            resolution = Strings.BaseCampIntegrationFrameworkResultsWarningResolutionMsg;
                            warning = true;
                            break;
                        case BaseCampIntegrationFramework.Results.Error:
                            message = string.Format(Strings.BaseCampIntegrationFrameworkResultsErrorMsg, records);
                            resolution = Strings.BaseCampIntegrationFrameworkResultsErrorResolutionMsg;
                            error = true;
                            break;
                    }
                    // A sixth field wins over the standard resolution for any result, including
                    // Success and Nothing, which have none by default.
                    if (sLine.Length > 5)
                        resolution = sLine[5];
                    gvRow.Cells[dgvResolution.Index].Value = resolution;
                    gvRow.Cells[dgvStatus.Index].Value = message;

                    // Same icon and color rules as LoadGrid: error red, warning yellow, success
                    // green, info icon otherwise.
                    Size s = new Size(20, 20);
                    gvRow.Cells[dgvType.Index].Value = new Bitmap(Resources.XPInfo.ToBitmap(), s);
                    if (error)
                    {
                        gvRow.DefaultCellStyle.BackColor = Color.FromArgb(193, 0, 15);
                        gvRow.Cells[dgvType.Index].Value = new Bitmap(Resources.Error.ToBitmap(), s);
                    }
                    if (warning)
                    {
                        gvRow.DefaultCellStyle.BackColor = Color.FromArgb(255, 249, 189);
                        gvRow.Cells[dgvType.Index].Value = new Bitmap(Resources.XPWarning.ToBitmap(), s);
                    }
                    if (success)
                    {
                        gvRow.DefaultCellStyle.BackColor = Color.LightGreen;
                    }
                }

                if (dgvGrid.RowCount > 0)
                {
                    // Here m_oCCList is null, so the handler returns before any client lookup; the
                    // Repair button is hidden anyway.
                    dgvGrid_RowEnter(null, null);
                }
            }
            catch (Exception exc)
            {
                // Logged through the overload that takes the exception itself, unlike LoadGrid's
                // three-part call.
                m_oErrorLog.Write(exc);
                BaseCampTray.WriteRemoteError(exc);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Close then Dispose; after this the form instance cannot be shown again.
            Close();
            Dispose();
        }

        private void cbShowInactive_CheckedChanged(object sender, EventArgs e)
        {
            // Stores the new state, then rebuilds the client grid with it. The checkbox is hidden
            // in integration mode, so user clicks reach this only in client mode.
            if (cbShowInactive.Checked)
                m_bShowInactiveMessages = true;
            else
                m_bShowInactiveMessages = false;
            LoadGrid();
        }

        private void FormViewHistory_Resize(object sender, EventArgs e)
        {
            // Minimizing is treated as closing; the designer sets ShowInTaskbar to false for this
            // form.
            if (WindowState == FormWindowState.Minimized)
            {
                Close();
            }
        }

        private void toolStripButtonRepair_Click(object sender, EventArgs e)
        {
            try
            {
                // m_oSelClient is set only by dgvGrid_RowEnter; if no row has matched yet it is
                // null, the ClientName access throws, and the catch logs it without showing the
                // box. The box title is Application.CompanyName.
                if (MessageBox.Show(String.Format(Strings.ConfirmRepairClientMsg, m_oSelClient.ClientName), Application.CompanyName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // The repair runs on a new thread at lowest priority, off the UI thread; the
                    // thread is neither stored nor joined, and as a foreground thread by default
                    // it keeps the process alive until Run returns, even after this form closes.
                    RepairClient BackgroundMethod = new RepairClient(m_oErrorLog, m_oSelClient);
                    Thread newThread = new Thread(new ThreadStart(BackgroundMethod.Run));
                    newThread.Priority = ThreadPriority.Lowest;
                    newThread.Start();
                }
            }
            catch (Exception exc)
            {
                m_oErrorLog.Write(exc.Message, exc.Source, exc.StackTrace);
                BaseCampTray.WriteRemoteError(exc);
            }
        }

        private void dgvGrid_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Proceeds when raised by the grid (e set) or when called with null while a row is
                // selected; null with no selection does nothing.
                if (e != null || dgvGrid.SelectedRows.Count > 0)
                {
                    // The grid raises RowEnter before the entered row becomes selected, so its
                    // row is e's; the loaders pass null for the row selected once loading ends.
                    // A row a loader has just added is entered before its Name cell is set; that
                    // changes nothing, as the loaders' closing call follows.
                    DataGridViewRow oRow = (e != null) ? dgvGrid.Rows[e.RowIndex] : dgvGrid.SelectedRows[0];
                    // A row whose Name cell is still empty leaves m_oSelClient and the Repair
                    // button as they were.
                    if (oRow.Cells[dgvName.Index].Value == null) return;
                    string s = oRow.Cells[dgvName.Index].Value.ToString();
                    bool bClient = false;
                    if (m_oCCList == null) return;
                    // The first client whose ClientName equals the Name text exactly, case
                    // included, wins.
                    foreach (ClientConfig oCC in m_oCCList)
                    {
                        if (oCC.ClientName == s)
                        {
                            m_oSelClient = oCC;
                            toolStripButtonRepair.Enabled = true;
                            bClient = true;
                            break;
                        }
                    }
                    // No match disables Repair but leaves m_oSelClient from the previous match.
                    if (!bClient)
                    {
                        toolStripButtonRepair.Enabled = false;
                    }
                }
            }
            catch (Exception exc)
            {
                // Logged and reported like the loaders' errors; the grid stays usable and the
                // Repair state is whatever was set before the exception.
                m_oErrorLog.Write(exc.Message, exc.Source, exc.StackTrace);
                BaseCampTray.WriteRemoteError(exc);
            }
        }
    }
}
