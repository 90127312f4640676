/*
 * Prepares for and runs the removal of an application registered under the current user's
 * Uninstall registry key. ValidarProcessoDeDesinstalacao warns about and kills a running
 * Caseboard8 process. VerificaSeAplicacaoExiste reports whether a subkey's DisplayName matches.
 * EncontrarRegistroClickOnce reads the matching UninstallString, runs it through a temporary batch
 * file, and then removeClickOnceAuto waits for a dfsvc window and brings it to the front. The
 * static process and startInfo fields hold the last batch launch.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using _solrezo.Languages;
using Microsoft.Win32;

namespace _solrezo.Caseboard.UI.Analise
{
    internal static class UninstallerHelper
    {
        /// <summary>
        /// Overwritten on every batFileCreateStartProcess call.
        /// </summary>
        private static Process process;
        private static ProcessStartInfo startInfo;

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        /// <summary>
        /// Called by removeClickOnceAuto to ask Windows to move the dfsvc window to the foreground.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        public static bool ValidarProcessoDeDesinstalacao()
        {
            // Compared against ProcessName, which does not include the .exe extension.
            string processoCaseboard = "Caseboard8";

            foreach (var processo in Process.GetProcesses())
            {
                if (processo.ProcessName == processoCaseboard)
                {
                    // Only the first process with this name is handled, and true is returned
                    // whether or not one was found.
                    return EncerrarProcesso(processo);
                }
            }
            return true;
        }

        private static bool EncerrarProcesso(Process meuProcesso)
        {
            // The warning is shown first. Kill then ends the process without waiting for it to
            // exit, and true is returned in every case.
            CbMessageBox.Show(Lang.Message("O_Caseboard_8_sera_encerrado_para_prosseguir_a_desinstalacao"), MessageBoxImagem.Aviso);

            meuProcesso.Kill();
            return true;
        }

        public static void EncontrarRegistroClickOnce(string nomeDaAplicacao = "", bool aguardarProcesso = false)
        {
            var stringUninstall = string.Empty;
            string displayName = "DisplayName";
            string uninstallString = "UninstallString";
            string uninstallRegKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall";

           // Only HKEY_CURRENT_USER is searched, so entries registered under the local machine
           // hive are not found.
           using (RegistryKey keyMain = Registry.CurrentUser.OpenSubKey(uninstallRegKey))
            {
                foreach (string nomeDaChaveSecundaria in keyMain.GetSubKeyNames())
                {
                    try
                    {
                        string registrytoopen = keyMain.ToString() + "\\" + nomeDaChaveSecundaria.ToString();
                        using (RegistryKey regKeyUninstall = Registry.CurrentUser.OpenSubKey(uninstallRegKey + "\\" + nomeDaChaveSecundaria))
                        {
                            foreach (string nomeValorRegistro in regKeyUninstall.GetValueNames())
                            {
                                // DisplayName is read again for every value name. A subkey with no
                                // values never enters this loop, and a missing DisplayName gives
                                // null, which never equals the requested name.
                                var valor = regKeyUninstall.GetValue(displayName)?.ToString();
                                if (valor == nomeDaAplicacao)
                                {
                                    stringUninstall = regKeyUninstall.GetValue(uninstallString).ToString();
                                    // The break leaves only the value loop. The subkey scan goes
                                    // on, so a later matching subkey replaces stringUninstall.
                                    break;
                                }
                            }
                        }
                    }
                    catch (System.Security.SecurityException)
                    {
                        // A SecurityException from one subkey shows a message box, and the scan
                        // moves on to the next subkey.
                        System.Windows.MessageBox.Show("security exception?");
                    }
                }
            };

            // Nothing runs when no subkey matched or when its UninstallString was empty.
            if (!string.IsNullOrEmpty(stringUninstall))
            {
                batFileCreateStartProcess(stringUninstall, aguardarProcesso);
            }
        }

        public static bool VerificaSeAplicacaoExiste(string nomeDaAplicacao = "", bool aguardarProcesso = false)
        {
            string displayName = "DisplayName";
            string uninstallRegKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall";

            using (RegistryKey keyMain = Registry.CurrentUser.OpenSubKey(uninstallRegKey))
            {
                // Uses the same HKCU scan as EncontrarRegistroClickOnce but returns true at the
                // first DisplayName match, without reading UninstallString.
                foreach (string nomeDaChaveSecundaria in keyMain.GetSubKeyNames())
                {
                    try
                    {
                        string registrytoopen = keyMain.ToString() + "\\" + nomeDaChaveSecundaria.ToString();
                        using (RegistryKey regKeyUninstall = Registry.CurrentUser.OpenSubKey(uninstallRegKey + "\\" + nomeDaChaveSecundaria))
                        {
                            foreach (string nomeValorRegistro in regKeyUninstall.GetValueNames())
                            {
                                var valor = regKeyUninstall.GetValue(displayName)?.ToString();
                                if (valor == nomeDaAplicacao)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    catch (System.Security.SecurityException)
                    {
                        System.Windows.MessageBox.Show("security exception?");
                    }
                }
            };
            return false;
        }

        private static void batFileCreateStartProcess(string uninstallRegstring, bool aguardarProcesso = false)
        {
            // The file name is fixed inside the user's temp folder, so every call reuses and
            // overwrites the same file.
            string pathBat = Path.GetTempPath() + "caseuninstall.bat";

            if (!File.Exists(pathBat))
            {
                using (FileStream fs = File.Create(pathBat))
                {
                    fs.Close();
                }
            }

            using (StreamWriter tw = new StreamWriter(pathBat))
            {
                // The batch holds a single line. cmd's Start launches the uninstall command as a
                // separate process and returns, so WaitForExit below waits for the batch, not the
                // uninstaller.
                tw.WriteLine("Start " + uninstallRegstring);
            }

            process = new Process();
            startInfo = new ProcessStartInfo();
            startInfo.FileName = pathBat;
            process.StartInfo = startInfo;
            process.Start();
            process.WaitForExit();
            // After the batch ends its file is deleted, and the uninstall window is then looked
            // for through its dfsvc host process.
            File.Delete(pathBat);
            removeClickOnceAuto("dfsvc", aguardarProcesso);
        }

        private static void removeClickOnceAuto(string nomeProcesso, bool aguardarProcesso = false)
        {
            Process prFocar = null;

            IntPtr windowHandle = IntPtr.Zero;
            // Spins until a dfsvc process has a main window, or until 5000 ms have passed.
            var espera = Stopwatch.StartNew();
            while (windowHandle == IntPtr.Zero && espera.ElapsedMilliseconds < 5000)
            {
                // Every pass enumerates all processes again, with no pause between passes.
                foreach (var processo in Process.GetProcesses())
                {
                    if (processo.ProcessName == nomeProcesso && processo.MainWindowHandle != IntPtr.Zero)
                    {
                        // When several have a window, the last one scanned wins.
                        windowHandle = processo.MainWindowHandle;
                        prFocar = processo;
                    }
                }
            }

            // If no window appeared within the 5 seconds, nothing is brought to the front.
            if (windowHandle != IntPtr.Zero)
                SetForegroundWindow(windowHandle);

            // The wait happens only when requested and a window was found, and it lasts at most
            // 5000 ms. The result of WaitForExit is discarded.
            if (aguardarProcesso && prFocar != null)
                prFocar.WaitForExit(5000);
        }
    }
}
