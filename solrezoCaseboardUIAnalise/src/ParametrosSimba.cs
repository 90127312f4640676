/*
 * Loads and saves the label settings for the "Simba" provider as an XML file under the user's
 * Documents folder. The file name includes App.Modelo.GuID, so each model gets its own file. The
 * constructor finds the default item whose Provedor is "Simba" and then loads the file. If the
 * file does not exist yet, the label list is rebuilt from that item's entities and links and
 * written to disk at once. Etiquetas is the shared state: loading replaces it from the file,
 * saving serialises it, and resetting clears and refills it.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ParametrosSimba
    {
        /// <summary>
        /// Created on first read by the Etiquetas getter, so callers never get null back.
        /// </summary>
        private List<EtiquetaSimba> _etiquetas;

        private ItemPadrao itemPadrao { get; set; }

        public List<EtiquetaSimba> Etiquetas
        {
            get
            {
                if (_etiquetas == null)
                {
                    _etiquetas = new List<EtiquetaSimba>();
                }
                return _etiquetas;
            }
            // Assigning null is allowed; the next read replaces it with a new empty list.
            set { _etiquetas = value; }
        }



        public ParametrosSimba()
        {
            // This must run before loading, because a missing file leads to
            // RedefinirValoresPadrao, which reads itemPadrao. FirstOrDefault leaves it null when
            // no item has Provedor "Simba".
            this.itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(item => item.Provedor == "Simba");

            CarregarArquivoDeConfiguracoes();
        }
        public void CarregarArquivoDeConfiguracoes()
        {
            // This folder and the file name below must match the ones built in
            // GravarArquivoDeConfiguracoes, or saved settings would not be found on the next load.
            string caminhoConfiguracoes = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                                                @"solreZo\Caseboard\Parâmetros");

            // Verifica se o diretório existe, se não, cria-o
            if (!Directory.Exists(caminhoConfiguracoes))
            {
                Directory.CreateDirectory(caminhoConfiguracoes);
            }

            string caminhoArquivo = Path.Combine(caminhoConfiguracoes, "CbSimbaParams_" + App.Modelo.GuID.ToString() + ".xml");

            if (!File.Exists(caminhoArquivo))
            {
                // The defaults are written to disk straight away, so the next load reads the file
                // instead of rebuilding them.
                RedefinirValoresPadrao();
                this.PrepararParametrosXMLParaGravacao().Save(caminhoArquivo);
            }
            else
            {
                using (StreamReader reader = new StreamReader(caminhoArquivo))
                {
                    // The root element must be named "Root", which is the name
                    // PrepararParametrosXMLParaGravacao writes.
                    XElement rootDoc = XDocument.Load(caminhoArquivo).Element("Root");

                    this.CarregarConfiguracoesXML(rootDoc);
                }
            }
        }

        private void CarregarConfiguracoesXML(XElement root)
        {
            CarregarEtiquetasXML(root);
        }

        private void CarregarEtiquetasXML(XElement root)
        {
            // The list is cleared first, so it holds only what the file contains. A file with no
            // EtiquetasSimba element leaves it empty.
            this.Etiquetas.Clear();

            XElement EtiquetasSimba = root.Element("EtiquetasSimba");

            if (EtiquetasSimba != null)
            {
                foreach (XElement etiqueta in EtiquetasSimba.Elements("EtiquetaSimba"))
                {


                    EtiquetaSimba etiquetaEntidade = new EtiquetaSimba();
                    // Every attribute must be present. Attribute returns null when one is missing,
                    // and reading .Value on it then throws.
                    etiquetaEntidade.NomeItem = etiqueta.Attribute("NomeItem").Value.ToString();
                    etiquetaEntidade.ConfiguracaoEtiqueta = etiqueta.Attribute("ConfiguracaoEtiqueta").Value.ToString();
                    // The GuidModelo attribute is stored in GuidBanco.
                    etiquetaEntidade.GuidBanco = etiqueta.Attribute("GuidModelo").Value.ToString();

                    Etiquetas.Add(etiquetaEntidade);

                    
                }
            }

            


        }
        /// <summary>
        /// Overwrites the model's file with the current contents of Etiquetas.
        /// </summary>
        public void GravarArquivoDeConfiguracoes()
        {
            XDocument configuraçõesParaGravar = PrepararParametrosXMLParaGravacao();

            string caminhoConfiguracoes = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                                                @"solreZo\Caseboard\Parâmetros");
            // Verifica se o diretório existe, se não, cria-o
            if (!Directory.Exists(caminhoConfiguracoes))
            {
                Directory.CreateDirectory(caminhoConfiguracoes);
            }


            string caminhoArquivo = Path.Combine(caminhoConfiguracoes, "CbSimbaParams_" + App.Modelo.GuID.ToString() + ".xml");
            configuraçõesParaGravar.Save(caminhoArquivo);
        }
        private XDocument PrepararParametrosXMLParaGravacao()
        {
            XElement xRoot = new XElement("Root");
            XElement xEtiquetas = PrepararDefinicoesDeEtiquetaXMLParaGravacao();
            xRoot.Add(xEtiquetas);
            // The XElement constructor copies xRoot into the document. The declaration sets the
            // encoding to iso-8859-1.
            return new XDocument(new XDeclaration("1.0", "iso-8859-1", "yes"), new XElement(xRoot));

        }
        private XElement PrepararDefinicoesDeEtiquetaXMLParaGravacao()
        {
            XElement xConfigEtiqueta = new XElement("EtiquetasSimba");

            foreach (EtiquetaSimba etiqueta in Etiquetas)
            {

                // GuidModelo is always written from App.Modelo.GuID, not from etiqueta.GuidBanco.
                // XAttribute throws if NomeItem or ConfiguracaoEtiqueta is null.
                XElement xEtiqueta = new XElement("EtiquetaSimba",
                                        new XAttribute("NomeItem", etiqueta.NomeItem),
                                        new XAttribute("ConfiguracaoEtiqueta", etiqueta.ConfiguracaoEtiqueta),
                                        new XAttribute("GuidModelo", App.Modelo.GuID)
                                        );
                xConfigEtiqueta.Add(xEtiqueta);
            }

            return xConfigEtiqueta;
        }

        /// <summary>
        /// The defaults are rebuilt only when perguntar is true and the user answers Yes; passing
        /// false does nothing. Nothing is saved here, so the result lasts only if
        /// GravarArquivoDeConfiguracoes is called afterwards.
        /// </summary>
        public void RedefinirValoresPadrao(bool perguntar)
        {
            if (perguntar == true)
            {
                if (CbMessageBox.Show(Lang.Message("Tem_certeza_que_deseja_redefinir_os_valores_das_configuracoes"), Lang.Label("Simba"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    RedefinirValoresPadrao();
                }
            }
            else { return; }
        }
        /// <summary>
        /// Nine labels are added: five entities, then four links. The saved file keeps this order.
        /// </summary>
        private void RedefinirValoresPadrao()
        {
            Etiquetas.Clear();

            #region Etiquetas

            EtiquetaSimba etiquetaPessoaFisica = CriarParametroEtiquetaPadraoEntidade("Pessoa Física");
            Etiquetas.Add(etiquetaPessoaFisica);

            EtiquetaSimba etiquetaPessoaJuridica = CriarParametroEtiquetaPadraoEntidade("Pessoa Jurídica");
            Etiquetas.Add(etiquetaPessoaJuridica);

            EtiquetaSimba etiquetaContaBancaria = CriarParametroEtiquetaPadraoEntidade("Conta Bancária");
            Etiquetas.Add(etiquetaContaBancaria);


            EtiquetaSimba etiquetaEndereco = CriarParametroEtiquetaPadraoEntidade("Endereço");
            Etiquetas.Add(etiquetaEndereco);

            EtiquetaSimba etiquetaTelefone = CriarParametroEtiquetaPadraoEntidade("Telefone");
            Etiquetas.Add(etiquetaTelefone);

            EtiquetaSimba etiquetaTitularDeConta = CriarParametroEtiquetaPadraoLigacao("Titular de Conta");
            Etiquetas.Add(etiquetaTitularDeConta);

            EtiquetaSimba etiquetaTranasacao = CriarParametroEtiquetaPadraoLigacao("Transação Financeira");
            Etiquetas.Add(etiquetaTranasacao);

            EtiquetaSimba etiquetaProprietario = CriarParametroEtiquetaPadraoLigacao("Usuário/Proprietário");
            Etiquetas.Add(etiquetaProprietario);

            EtiquetaSimba etiquetaEndLigacao = CriarParametroEtiquetaPadraoLigacao("Endereço Ligação");
            Etiquetas.Add(etiquetaEndLigacao);



            #endregion            
        }

        private EtiquetaSimba CriarParametroEtiquetaPadraoEntidade(string nomeInterface)
        {
            // If nomeInterface is not among the Simba item's entities, entidadePadrao is null and
            // the next line throws.
            EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == nomeInterface);
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            // GuidBanco stays null here; when the list is saved, the current model's GuID is
            // written for it instead.
            EtiquetaSimba etiqueta = new EtiquetaSimba()
            {
                NomeItem = entidadeModelo.Nome,
                ConfiguracaoEtiqueta = entidadeModelo.EtiquetaPadrao
            };
    
            return etiqueta;
        }

        private EtiquetaSimba CriarParametroEtiquetaPadraoLigacao(string nomeInterface)
        {
            // If nomeInterface is not among the Simba item's links, ligacaoPadrao is null and the
            // next line throws.
            LigacaoPadrao ligacaoPadrao = this.itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == nomeInterface);
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            EtiquetaSimba etiqueta = new EtiquetaSimba()
            {
                NomeItem = ligacaoModelo.Nome,
                ConfiguracaoEtiqueta = ligacaoModelo.EtiquetaPadrao
            };

            return etiqueta;
        }


    }
    
}
