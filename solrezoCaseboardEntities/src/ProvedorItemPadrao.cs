using _solrezo.Languages;

namespace _solrezo.Caseboard.Entities
{
    /*
     A numeração dos provedores deve permanece igual. 
     Em tabelas do banco e arquivos *.data como Metrics.data, TiposItensGrupos.data, simba.xml usa-se o valor numérico do enum e não o texto
     Por exemplo, provedor Arquivo = 0, Face = 1, ...., isto é, quando desejo ler um arquivo *.pdf devo usar provedor = 0 ou Provedor.Arquivo
     e não "Arquivo"
     */
    public enum ProvedorItemPadrao : int
    {
        /// <summary>
        /// Numbers come from order, as in Arquivo = 0 and Face = 1; they are stored numerically, so
        /// never reorder members and only append new ones.
        /// </summary>
        Arquivo,
        Face,
        Pesquisa_Web,
        Linkedin,
        Mapa,
        Credilink,
        Diretrix,
        Natt,
        OAB,
        Unitfour,
        Simba,
        Facebook,
        Instagram,
        Twitter
    }
}
