/*
 * Computes hex digests of strings and files with MD5, SHA1 or SHA256, and holds a routine that
 * ends any process that has a given file loaded as a module. String hashes encode text as ASCII
 * and return uppercase hex, whereas file hashes return lowercase hex, so the two forms do not
 * compare equal as strings. File hashing reports every failure in a message box and returns an
 * empty string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows;

namespace _solrezo.UTILS
{
    public class HashHelper
    {
        public enum AlgoritmosHash
        {
            MD5,
            SHA1,
            SHA256
        }  
        /// <summary>
        /// Characters outside ASCII become '?' before hashing, so different non-ASCII strings can
        /// produce the same digest. The 16-byte hash yields 32 uppercase hex characters.
        /// </summary>
        public static string RetornaHashMD5(string conteudo)
        {
            //Instancia MD5    
            var md5 = MD5.Create();
            //Converte o conteúdo em array de bytes
            byte[] arrayBytesConteudo = Encoding.ASCII.GetBytes(conteudo);
            //Cria a hash MD5   
            byte[] hashMD5 = md5.ComputeHash(arrayBytesConteudo);

            StringBuilder sb = new StringBuilder();

            // Cria um loop, percorrendo os bytes da hash e transforma eles em hexadecimal, salvando no sb    
            for (int i = 0; i < hashMD5.Length; i++)
            {
                sb.Append(hashMD5[i].ToString("X2"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Gives the raw 16 bytes behind RetornaHashMD5, under the same ASCII encoding.
        /// </summary>
        public static byte[] RetornaHashMD5ByteArray(string conteudo)
        {
            //Instancia MD5    
            var md5 = MD5.Create();

            //Converte o conteúdo em array de bytes
            byte[] arrayBytesConteudo = Encoding.ASCII.GetBytes(conteudo);

            //Cria a hash MD5   
            return md5.ComputeHash(arrayBytesConteudo);
        }

        public static string GetHashArquivo(AlgoritmosHash algoritmo, string pathArquivo)
        {
            try
            {
                // The stream is opened before the algorithm is chosen, so a missing or locked file
                // goes to the catch block whichever algorithm is requested.
                using (var stream = File.OpenRead(pathArquivo))
                {
                    switch (algoritmo)
                    {
                        case AlgoritmosHash.MD5:
                            using (var md5 = MD5.Create())
                            {
                                var hash = md5.ComputeHash(stream);
                                var res = string.Empty;
                                foreach (var item in hash)
                                {
                                    res += item.ToString("x2");
                                }
                                return res;
                            }
                        case AlgoritmosHash.SHA1:
                            using (var sha1 = SHA1.Create())
                            {
                                var hash = sha1.ComputeHash(stream);
                                var res = string.Empty;
                                foreach (var item in hash)
                                {
                                    res += item.ToString("x2");
                                }
                                return res;
                            }
                        case AlgoritmosHash.SHA256:
                            using (var sha256 = SHA256.Create())
                            {
                                var hash = sha256.ComputeHash(stream);
                                var res = string.Empty;
                                foreach (var item in hash)
                                {
                                    res += item.ToString("x2");
                                }
                                return res;
                            }
                        // An enum value outside the three listed yields an empty string, the same
                        // result as a failure.
                        default:
                            return string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                // Shows the whole exception text, stack trace included, in a modal WPF dialog that
                // holds the calling thread until it is dismissed.
                MessageBox.Show($"{ex}");
                return string.Empty;
            }
        }
        private static void EncerrarProcessoAberto(string pathArquivo)
        {
            string filename = Path.GetFileName(pathArquivo);
            System.Diagnostics.Process[] allProcesses = System.Diagnostics.Process.GetProcesses();
            foreach (System.Diagnostics.Process process in allProcesses)
            {
                if (!process.HasExited)
                {
                    foreach (System.Diagnostics.ProcessModule module in process.Modules)
                    {
                        // Matches on the full module path, ignoring case, so a file of the same
                        // name in another folder does not match.
                        if (module.FileName.Equals(pathArquivo, StringComparison.OrdinalIgnoreCase))
                        {
                            process.Kill();  // found the process that uses the file so kill it
                            process.WaitForExit(); // needed to be sure
                            // Leaves only this process's module loop; the scan goes on through the
                            // remaining processes.
                            break;
                        }
                    }
                }
            }
        }
    }
}
