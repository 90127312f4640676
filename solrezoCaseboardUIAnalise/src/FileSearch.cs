using System;
using System.IO;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// One file search of PesquisaEmArquivos, run on its own thread (SearchDir): the files under a folder whose
    /// name matches a wildcard pattern and, when a text is given, whose content holds that text. Each file found
    /// and the thread's state go back to the window on its dispatcher.
    /// </summary>
    public class FileSearch
    {
        private readonly string pasta, padrao, texto, nomeThread;
        private readonly bool diferenciarMaiusculas, subPastas, filtrarData;
        private readonly int nivelMaximo;
        private readonly FileTimeType tipoData;
        private readonly DateTime dataInicio, dataFim;
        private readonly PesquisaEmArquivos janela;

        /// <param name="nivelMaximo">How many subfolder levels to search; 0 is no limit.</param>
        public FileSearch(string pasta, string padrao, string texto, bool diferenciarMaiusculas, bool subPastas, int nivelMaximo,
            bool filtrarData, FileTimeType tipoData, DateTime dataInicio, DateTime dataFim, PesquisaEmArquivos janela, string nomeThread)
        {
            this.pasta = pasta;
            this.padrao = padrao;
            this.texto = texto;
            this.diferenciarMaiusculas = diferenciarMaiusculas;
            this.subPastas = subPastas;
            this.nivelMaximo = nivelMaximo;
            this.filtrarData = filtrarData;
            this.tipoData = tipoData;
            this.dataInicio = dataInicio;
            this.dataFim = dataFim;
            this.janela = janela;
            this.nomeThread = nomeThread;
        }

        public void SearchDir()
        {
            Estado(SearchThreadState.running);
            try
            {
                Procurar(pasta, 0);
            }
            finally
            {
                Estado(SearchThreadState.stopped);
            }
        }

        private bool Cancelado => PesquisaEmArquivos.botaoCancelarAcionado;

        private void Procurar(string dir, int nivel)
        {
            if (Cancelado)
                return;
            try
            {
                foreach (string arquivo in Directory.GetFiles(dir, padrao))
                {
                    if (Cancelado)
                        return;
                    if (DataConfere(arquivo) && ConteudoConfere(arquivo))
                        janela.Dispatcher.Invoke(new PesquisaEmArquivos.AddListBoxItemDelegate(janela.AdicionarItemNaLista), arquivo);
                }
                if (subPastas && (nivelMaximo == 0 || nivel < nivelMaximo))
                {
                    foreach (string sub in Directory.GetDirectories(dir))
                        Procurar(sub, nivel + 1);
                }
            }
            // A folder that can't be read (no permission, removed meanwhile) is skipped.
            catch (UnauthorizedAccessException) { }
            catch (IOException) { }
        }

        private bool DataConfere(string arquivo)
        {
            if (!filtrarData)
                return true;
            DateTime data = tipoData == FileTimeType.LastAccessTime ? File.GetLastAccessTime(arquivo)
                : tipoData == FileTimeType.LastWriteTime ? File.GetLastWriteTime(arquivo)
                : File.GetCreationTime(arquivo);
            return data >= dataInicio && data <= dataFim;
        }

        private bool ConteudoConfere(string arquivo)
        {
            if (string.IsNullOrEmpty(texto))
                return true;
            try
            {
                return File.ReadAllText(arquivo).IndexOf(texto, diferenciarMaiusculas ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void Estado(SearchThreadState estado) =>
            janela.Dispatcher.Invoke(new PesquisaEmArquivos.UpdateThreadStatusDelegate(janela.AtualizaStatusThread), nomeThread, estado);
    }
}
