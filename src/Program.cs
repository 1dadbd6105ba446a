/*
 * Entry point that runs the game; if Run throws, it shows the exception in an error dialog and
 * writes it to a log file under the user's application data folder.
 */
using System;
using System.Windows.Forms;
using System.IO;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    static class Program
    {
        /// <summary>
        /// Windows Forms dialogs such as the error dialog need a single-threaded apartment on the
        /// main thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            using (LSystemGame game = new LSystemGame())
            {
                try
                {
                    game.Run();
                }
                catch (Exception e)
                {
                    ErrorMessage em = new ErrorMessage();

                    em.SetErrorMessage("Star-Twine version 1.1.0\n" + e);

                    em.ShowDialog();
                    // The folder is created first because StreamWriter does not create missing
                    // directories.
                    string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Star-Twine\\");
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    // This constructor overwrites any earlier log, so only the latest crash is
                    // kept.
                    StreamWriter sw = new StreamWriter(Path.Combine(dir, "ErrorLog.txt"));

                    sw.WriteLine("Star-Twine version 1.1.0\n");

                    sw.WriteLine(e);
                    sw.Close();
                }
            }
        }

    }

}
