using _solrezo.Caseboard.Entities;
using System;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Carries the clicked link to handlers; the constructor taking only a Ligacao leaves
    /// LigacaoVisual null and PontoClicado at (0,0).
    /// </summary>
    public class LigacaoVisualEventArgs : EventArgs
    {
        public readonly Ligacao Ligacao;
        public readonly LigacaoVisual LigacaoVisual;
        public readonly Point PontoClicado;
        public bool Prosseguir;
        public bool InserirTooltip; //o valor de InserirTooltip deve ser sempre setado com True quando o double click for indevido, dessa forma resolvemos o problema dos tooltips aparecerem indevidamente por causa dos estouros de click

        public LigacaoVisualEventArgs(Ligacao ligacao)
        {
            Ligacao = ligacao;
        }

        public LigacaoVisualEventArgs(LigacaoVisual ligacaoVisual, Point pontoClicado)
        {
            LigacaoVisual = ligacaoVisual;
            // Ligacao is read from ligacaoVisual, so a null ligacaoVisual throws here.
            Ligacao = ligacaoVisual.Ligacao;
            PontoClicado = pontoClicado;
        }
    }
}
