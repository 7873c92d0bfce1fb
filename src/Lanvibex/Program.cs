using System;
using System.Windows.Forms;
using Lanvibex.MideNia.Login;
using Lanvibex.MideNia.Main.Window;

namespace Lanvibex
{
    /// <summary>
    /// The program's start: the login window, then the main window until the user logs out (back
    /// to the login window) or closes it.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main window of the logged-in user; null before the login and after the logout.
        /// </summary>
        public static FXMainForm MainForm { get; private set; }

        [STAThread]
        static void Main(string[] args)
        {
            Logger.Initialize();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Platform.instance = new Platform();

            bool isLoggedOut = true;
            while (isLoggedOut)
            {
                using (FXLoginForm login = new FXLoginForm())
                {
                    if (login.ShowDialog() != DialogResult.OK)
                    {
                        break;
                    }
                }
                MainForm = new FXMainForm();
                Application.Run(MainForm);
                isLoggedOut = MainForm.IsLoggedOut;
                MainForm = null;
            }
        }
    }
}
