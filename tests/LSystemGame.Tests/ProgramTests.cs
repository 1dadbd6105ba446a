/*
 * Runs the real Program.Main in a fresh application domain per test, so its singletons stay apart
 * from the fixture's game, while a background watcher thread acts as the user. Run points
 * XDG_CONFIG_HOME and the working directory at test folders, then restores both and unloads the
 * domain. One test clicks Exit once the main menu shows and checks that the settings and levels
 * were saved with no error log. The other test starts in an empty directory where the program
 * cannot start, reads and closes the ErrorMessage dialog, and checks the error log.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace LSystemSpace.Tests
{
    /// <summary>
    /// Program.Main itself, run in an application domain of its own (the game's singletons are
    /// per domain), with a watcher thread doing what the user would.
    /// </summary>
    [Collection("Game")]
    public class ProgramTests
    {
        readonly GameFixture f;

        public ProgramTests(GameFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// Derives from MarshalByRefObject, so the instance lives and runs in the new domain, and
        /// DialogText is read back through the proxy.
        /// </summary>
        public class ProgramRun : MarshalByRefObject
        {
            public string DialogText;

            /// <summary>
            /// Finds the non-public static Program.Main by reflection and calls it with an empty
            /// argument array. The call blocks until the program returns.
            /// </summary>
            static void Main()
            {
                typeof(LSystemGame).Assembly.GetType("LSystemSpace.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic)
                    .Invoke(null, new object[] { new string[0] });
            }

            /// <summary>Once the main menu shows (after the title cinematic), clicks its Exit button.</summary>
            public void RunAndClickExit()
            {
                // Set once Main returns, which ends the watcher's polling loop.
                bool done = false;
                Thread watcher = new Thread(() =>
                {
                    while (!done)
                    {
                        Thread.Sleep(500);
                        // Polls every half second and does nothing until the main menu is the
                        // current screen.
                        if (LSystemGame.instance == null || ScreenManager.Instance == null || ScreenManager.Instance.currentScreen != ScreenManager.Instance.MainMenu)
                            continue;
                        // The watcher is not the window's thread, so the find-and-click is posted
                        // to the UI thread with BeginInvoke. It repeats on each poll until Main
                        // returns.
                        Control.FromHandle(LSystemGame.instance.Window.Handle).BeginInvoke(new Action(() =>
                        {
                            Button exit = GameFixture.Find(ScreenManager.Instance.currentScreen, UIID.ID.Exit);
                            if (exit != null)
                                GameFixture.ClickOn(exit);
                        }));
                    }
                });
                // A background thread cannot keep the process alive if Main returns first.
                watcher.IsBackground = true;
                watcher.Start();
                Main();
                done = true;
            }

            /// <summary>Runs the program where it cannot start, reads the crash dialog and closes it.</summary>
            public void RunAndCloseCrashDialog()
            {
                Thread watcher = new Thread(() =>
                {
                    ErrorMessage dialog = null;
                    // Polls Application.OpenForms every 50 ms for a visible ErrorMessage form.
                    while (dialog == null)
                    {
                        Thread.Sleep(50);
                        foreach (Form form in Application.OpenForms)
                            if (form is ErrorMessage && form.Visible) dialog = (ErrorMessage)form;
                    }
                    // Reads the TextBox and closes the dialog on the dialog's own thread; closing
                    // it lets Main go on.
                    dialog.BeginInvoke(new Action(() =>
                    {
                        foreach (Control c in dialog.Controls)
                            if (c is TextBox) DialogText = c.Text;
                        dialog.Close();
                    }));
                });
                watcher.IsBackground = true;
                watcher.Start();
                Main();
            }
        }

        /// <summary>
        /// The environment variable and current directory belong to the whole process, not to one
        /// domain, so both are saved beforehand and restored in finally.
        /// </summary>
        static string Run(Action<ProgramRun> what, string configHome, string workingDirectory)
        {
            string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            string oldDirectory = Environment.CurrentDirectory;
            // Reuses this domain's setup information, so the new domain resolves the same
            // assemblies.
            AppDomain domain = AppDomain.CreateDomain("program", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
                Environment.CurrentDirectory = workingDirectory;
                ProgramRun run = (ProgramRun)domain.CreateInstanceAndUnwrap(typeof(ProgramRun).Assembly.FullName, typeof(ProgramRun).FullName);
                what(run);
                // Null unless the crash dialog was read.
                return run.DialogText;
            }
            finally
            {
                Environment.CurrentDirectory = oldDirectory;
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Searches home recursively and returns the first match, or null, so the tests need not
        /// know the subfolder layout.
        /// </summary>
        static string Saved(string home, string name)
        {
            string[] found = Directory.GetFiles(home, name, SearchOption.AllDirectories);
            return found.Length == 0 ? null : File.ReadAllText(found[0]);
        }

        [Fact]
        public void ExitButtonEndsTheProgramAndSavesSettingsAndLevels()
        {
            // A new GUID per run gives each test an empty config home.
            string home = Path.Combine(Path.GetTempPath(), "lsystemgame-exit-" + Guid.NewGuid().ToString("N"));
            f.Do(() => Run(r => r.RunAndClickExit(), home, Environment.CurrentDirectory));

            Assert.Contains("<Settings", Saved(home, "Settings.xml"));
            Assert.Contains("<SavedLevels", Saved(home, "SavedLevels.xml"));
            Assert.Null(Saved(home, "ErrorLog.txt"));
        }

        [Fact]
        public void CrashShowsTheDialogThenWritesErrorLog()
        {
            string home = Path.Combine(Path.GetTempPath(), "lsystemgame-crash-" + Guid.NewGuid().ToString("N"));
            // An empty subdirectory of home serves as a working directory in which the program
            // cannot start.
            string empty = Directory.CreateDirectory(Path.Combine(home, "no-cursor")).FullName;
            string dialog = null;
            f.Do(() => dialog = Run(r => r.RunAndCloseCrashDialog(), home, empty));

            Assert.Contains("version 1.1.0", dialog);
            // The error log must hold the failing LSystemGame.Initialize call.
            Assert.Contains("LSystemGame.Initialize", Saved(home, "ErrorLog.txt"));
        }
    }
}
