/*
 * Plain holder for a table name, row ID, display name, numeric CPF_CNPJ, Etiqueta text and child
 * count, with no behavior.
 */
using Syncfusion.Data;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public class TagTreeViewItemSimba
    {
        public string Tabela { get; set; }
        public long IdItemTabela { get; set; }
        public string NomeItem { get; set; }
        public double CPF_CNPJ { get; set; }
        public string Etiqueta { get; set; }
        public int ContagemFilhos { get; set; }
    }
}
