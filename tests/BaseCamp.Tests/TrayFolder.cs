using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BaseCampCommon;
using Xunit;

namespace BaseCamp.Tests
{
    /// <summary>
    /// The tray trims its Location at the last backslash, as when started with
    /// mono '.\BaseCampTray.exe'; the tests load it the same way, from a folder of their own, and
    /// work its forms as a user would.
    /// </summary>
    public static class TrayFolder
    {
        public static readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BaseCampTray." + Guid.NewGuid());

        static TrayFolder()
        {
            // An error in a form's handler fails the test instead of waiting in an error dialog.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
            Directory.CreateDirectory(Path);
            File.Copy(AppDomain.CurrentDomain.BaseDirectory + "/../BaseCamp/BaseCampTray.exe", Path + "/BaseCampTray.exe");
            AppDomain.CurrentDomain.DomainUnload += delegate { Directory.Delete(Path, true); };
            AppDomain.CurrentDomain.AssemblyResolve += delegate(object sender, ResolveEventArgs e)
            {
                return e.Name.StartsWith("BaseCampTray,") ? Assembly.LoadFrom(Path + "/.\\BaseCampTray.exe") : null;
            };
        }

        /// <summary>
        /// Empties the folder but for the tray, and points the quick search at its clients folder.
        /// </summary>
        public static void Reset()
        {
            foreach (string sDir in Directory.GetDirectories(Path))
                Directory.Delete(sDir, true);
            foreach (string sFile in Directory.GetFiles(Path).Where(f => !f.EndsWith("BaseCampTray.exe")))
                File.Delete(sFile);
            Directory.CreateDirectory(Path + "/clients");
            Environment.SetEnvironmentVariable("ProgramFiles(x86)", Path + "/clients");
        }

        /// <summary>
        /// A client folder as the search finds it; returns its location in backslash form.
        /// </summary>
        public static string AddClient(string Name, string Version)
        {
            Directory.CreateDirectory(Path + "/clients/" + Name);
            File.WriteAllText(Path + "/clients/" + Name + "/ParadigmPlus.exe", "");
            File.WriteAllText(Path + "/clients/" + Name + "/FENMERO_App.ver", Version);
            return (Path + "/clients/" + Name + "/ParadigmPlus.exe").Replace('/', '\\');
        }

        public static ClientConfigList Clients()
        {
            ClientConfigList oList = new ClientConfigList();
            oList.LoadFromConfig(Path + "/" + ClientConfigList.CONFIG_FILE);
            return oList;
        }

        public static T Find<T>(Control Parent, string Name) where T : Control
        {
            return (T)Parent.Controls.Find(Name, true)[0];
        }

        /// <summary>
        /// Clicks the tray menu item with this text, in the menu or the History submenu.
        /// </summary>
        public static void Click(Form Tray, string Text)
        {
            NotifyIcon oIcon = (NotifyIcon)Tray.GetType().GetField("m_oNotifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Tray);
            ToolStripItemCollection oItems = oIcon.ContextMenuStrip.Items;
            oItems.Cast<ToolStripItem>().Concat(oItems.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()))
                .First(i => i.Text == Text).PerformClick();
        }

        /// <summary>
        /// Runs Act on the form of type T once it shows, also inside a modal dialog's loop.
        /// </summary>
        public static void OnShown<T>(Action<T> Act) where T : Form
        {
            System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer();
            oTimer.Interval = 50;
            oTimer.Tick += delegate
            {
                T oForm = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (oForm != null)
                {
                    oTimer.Dispose();
                    Act(oForm);
                }
            };
            oTimer.Start();
        }

        public static void Pump(Func<bool> Done)
        {
            for (int i = 0; i < 400 && !Done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(25);
            }
            Assert.True(Done());
        }
    }
}
