/*
 * Serializable binding of one board object to its attribute mappings, optional direction-from-file
 * settings, custom label and icon. The discriminator attributes are read lazily from the object's
 * model on first access.
 */
using System.Collections.Generic;
using System.Linq;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    [System.Serializable]
    public class BindObjetoImporter
    {
        public BindObjetoImporter() { }

        /// <summary>
        /// Filled on first read of AtributosDiscriminadores and not refreshed if ObjetoBoard
        /// changes later.
        /// </summary>
        private List<AtributoModelo> _atributosDiscriminadores;
        public object ObjetoBoard { get; set; }
        public List<BindAtributoImporter> BindAtributos { get; set; } = new List<BindAtributoImporter>();
        public BindDirecaoAPartirDeArquivo BindDirecaoAPartirDeArquivo { get; set; }
        public string EtiquetaPersonalizada { get; set; }
        public string Icone { get; set; }


        public List<AtributoModelo> AtributosDiscriminadores
        {
            get
            {
                // Stays null for any other ObjetoBoard, including null, so the getter returns null
                // and tries again on the next read.
                if (_atributosDiscriminadores is null)
                {
                    if (this.ObjetoBoard is EntidadeVisual)
                    {
                        // Keeps only attributes flagged Discriminador, so a model with none caches
                        // an empty list.
                        _atributosDiscriminadores = ((EntidadeVisual)this.ObjetoBoard).Entidade.EntidadeModelo.Atributos.Where(ent => ent.Discriminador).ToList();
                    }
                    else if (this.ObjetoBoard is LigacaoVisual)
                    {
                        _atributosDiscriminadores = ((LigacaoVisual)this.ObjetoBoard).Ligacao.LigacaoModelo.Atributos.Where(ent => ent.Discriminador).ToList();
                    }
                }

                return _atributosDiscriminadores;
            }
        }
    }
}
