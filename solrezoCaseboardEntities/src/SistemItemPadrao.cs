using _solrezo.Languages;

namespace _solrezo.Caseboard.Entities
{
    /*
     A numeração dos provedores deve permanece igual. 
     Em tabelas do banco e arquivos *.data como Metrics.data, TiposItensGrupos.data, simba.xml usa-se o valor numérico do enum e não o texto
     Por exemplo, provedor Arquivo = 0, Face = 1, ...., isto é, quando desejo ler um arquivo *.pdf devo usar provedor = 0 ou Provedor.Arquivo
     e não "Arquivo"
     */
    public enum SistemItemPadrao : int
    {
        /// <summary>
        /// Stored by number under the rule above, as in Caseboard = 0; only append new members.
        /// </summary>
        Caseboard,
        EnriquecimentoDeDados,
        RedeLab,
        RedesSociais
    }
}
