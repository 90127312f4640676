/*
 * An internal class with only an empty parameterless constructor and no state or behavior.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.UI.Analise
{
    internal class ResumoProcessamento_MasterViewItem
    {
        public ResumoProcessamento_MasterViewItem()
        {


        }
    }
}
