/*
 * Wraps an Objeto as a read-only display row, deriving icon, type label, display name, label text,
 * link endpoints and source names from it each time a property is read. Entidade and Ligacao get
 * specific values, and any other Objeto gets empty strings or the default icon. The source text
 * combines the model, the colab model, temporary bases and integrated bases.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ObjetoSaidaDeDados
    {
        /// <summary>
        /// Must be set before other properties are read, since Fonte, Tag and the source list
        /// dereference it.
        /// </summary>
        public Objeto Objeto { get; set; }
        public string Fonte { get { return Objeto.Fonte; } }
        public string FonteBaseDeDados { get { return GetFonteBaseDeDados(); } }
        /// <summary>
        /// Entities use their own icon through IconeHelper; any other object gets the LigacaoAzul
        /// application resource.
        /// </summary>
        public System.Windows.Media.ImageSource Icone { get
            {
                if(Objeto is Entidade)
                {
                    return IconeHelper.GetIcone((Objeto as Entidade).Icone);
                }
                else
                {
                    return System.Windows.Application.Current.Resources["LigacaoAzul"] as System.Windows.Media.ImageSource;
                }                
            } }
        public string Tipo
        {
            get
            {
                if (Objeto is Entidade)
                {
                    return Lang.Label("Entidade");
                }
                else if (Objeto is Ligacao)
                {
                    return Lang.Label("Ligacao");
                }
                else
                {
                    return "";
                }
            }
        }
        public string NomeExibicao
        {
            get
            {
                if (Objeto is Entidade)
                {
                    return ((Entidade)Objeto).EntidadeModelo.NomeExibicao;
                }
                else if (Objeto is Ligacao)
                {
                    return ((Ligacao)Objeto).LigacaoModelo.NomeExibicao;
                }
                else
                {
                    return "";
                }
            }
        }
        public string Etiqueta { 
            get
            { 
                if (Objeto is Entidade)
                {
                    return ((Entidade)Objeto).GetEtiqueta(true);
                }
                else if (Objeto is Ligacao)
                {
                    return ((Ligacao)Objeto).GetEtiqueta(true);
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Only links have endpoints; entities and other objects give an empty string here and in
        /// EtiquetaEntidadeB.
        /// </summary>
        public string EtiquetaEntidadeA
        {
            get
            {
                if (Objeto is Ligacao)
                {
                    return ((Ligacao)Objeto).EntidadeA.Etiqueta;
                }
                else return "";
            }
        }

        public string EtiquetaEntidadeB
        {
            get
            {
                if (Objeto is Ligacao)
                {
                    return ((Ligacao)Objeto).EntidadeB.Etiqueta;
                }
                else return "";
            }
        }
        /// <summary>
        /// A null Tag yields null, not an empty string.
        /// </summary>
        public string Tag { get { return Objeto.Tag?.ToString(); } }

        /// <summary>
        /// Joins source names in order: model, colab model, temporary bases, integrated bases. For
        /// example, with IdBanco 5, IdColab 2 and IdsBancosTemporarios "g1:7|g2:9" where only g1
        /// matches a base named T, and no integrated bases, the result is "M; C,T" (M and C being
        /// the model names).
        /// </summary>
        private string GetFonteBaseDeDados()
        {
            string stFonte = string.Empty;

            if (Objeto.IdBanco > 0)
                stFonte = App.Modelo.Nome;

            // The colab model is separated by "; " while later sources use a bare comma.
            if (Objeto.IdColab > 0)
            {
                Entities.Modelo modeloColab = ColabHelper.GetModeloColab();

                if (string.IsNullOrEmpty(stFonte))
                    stFonte = modeloColab.Nome;
                else
                    stFonte += "; " + modeloColab.Nome;
            }

            if (!string.IsNullOrEmpty(Objeto.IdsBancosTemporarios))
            {
                // Entries are separated by "|" and each one should split on ":" into exactly two
                // parts. Only the first part is matched against GuidBanco; malformed or unmatched
                // entries are skipped silently.
                foreach (string idBancoTemporario in Objeto.IdsBancosTemporarios.Split("|"))
                {
                    string[] idsDaEntidade = idBancoTemporario.Split(":");
                    if (idsDaEntidade.Length == 2)
                    {
                        var banco = App.ConfiguracaoCaseboard.BancosTemporarios.FirstOrDefault(ban => ban.GuidBanco == idsDaEntidade[0].ToString());

                        if(banco != null)
                        {
                            if (!string.IsNullOrEmpty(stFonte))
                                stFonte += ",";

                            stFonte += banco.Nome;
                        }
                    }
                }
            }                

            // With no integrated bases the join gives an empty string, and nothing is appended.
            string bancosIntegrados = string.Join(',', Objeto.GetIdsBasesIntegradas().Select(ids => ids.NomeConfiguracaoProxy));

            if (!string.IsNullOrEmpty(bancosIntegrados))
            {
                if (!string.IsNullOrEmpty(stFonte))
                    stFonte += ",";

                stFonte += bancosIntegrados;
            }                

            return stFonte;
        }


    }
}
