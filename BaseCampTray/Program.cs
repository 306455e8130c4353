/*
 * Runs the tray form with visual styles only when at most one BaseCampTray process is found;
 * otherwise Main returns without starting anything.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;


namespace BaseCampTray {
  static class Program {
    [STAThread]
    static void Main(string[] args) {
      // If more than one BaseCampTray process exists, exit new process.
      var myProcesses = new List<Process>(BaseCampCommon.SharedFunctions.GetProcessesByName("BaseCampTray"));

      if (myProcesses.Count <= 1) {
        string arg = string.Empty;

        var loadDisableMessages = true;

        if (args.Length > 0) {
          arg = args[0];

          // The second argument is read only when there are exactly two; "Fail" turns the flag
          // off, and any other value leaves it true.
          if (args.Length == 2) {
            if (args[1] == "Fail") loadDisableMessages = false;
          }
        }

        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new BaseCampTray(arg, loadDisableMessages));
      }
    }
  }
}
