/*
 * Edits or creates a workflow document from a dialog that collects a name, description, quantity,
 * document type and folder path. The type combo box is filled first from the supplied list; in
 * edit mode the fields are then loaded from the existing document. Confirming validates the input
 * and writes the values into Documento, either a new instance or the caller's existing one, then
 * sets Continuar and closes the window. The folder button opens a folder dialog and builds a
 * backslash-separated path by walking parent IDs through PastasEstrutura.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Collections.Generic;
using _solrezo.Languages;
using _solrezo.Caseboard.Entities;
using System.Linq;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.BLL;
using System.Security.Principal;
using _solrezo.Caseboard.UI.Analise;


namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para DocumentoEditar.xaml
    /// </summary>
    public partial class DocumentoEditar : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Null in create mode until a confirm builds a new instance; in edit mode it is the
        /// caller's object, changed in place on confirm.
        /// </summary>
        public DocumentoWorkFlow Documento { get; set; }
        /// <summary>
        /// Used to resolve parent folders when building the path; replaced by the folder dialog's
        /// list each time that dialog is confirmed.
        /// </summary>
        public List<PastaEstrutura> PastasEstrutura;

        private int _quantidade = 1;

        /// <summary>
        /// Becomes true only after a successful confirm, so the caller can tell confirming from
        /// cancelling or closing once the dialog returns.
        /// </summary>
        public bool Continuar = false;

        public DocumentoEditar(List<TipoDeDocumento> listaTipos, List<PastaEstrutura> pastasEstrutura)
        {
            InitializeComponent();
            CarregarTiposDeDocumento(listaTipos);
            PastasEstrutura = pastasEstrutura; 
        }

        /// <summary>
        /// The combo box must be filled before PreencherCampos runs, because that method selects
        /// the item whose type matches the document.
        /// </summary>
        public DocumentoEditar(DocumentoWorkFlow documento, List<TipoDeDocumento> listaTipos, List<PastaEstrutura> pastasEstrutura)
        {
            InitializeComponent();
            CarregarTiposDeDocumento(listaTipos);
            Documento = documento;

            PreencherCampos();

            PastasEstrutura = pastasEstrutura; 
        }

        private void PreencherCampos()
        {
            txtTitulo.Text = Lang.Label("Editar") + " " + Documento.Nome;
            txtNome.Text = Documento.Nome;
            txtDescricao.Text = (Documento.Descricao);

            txtQuantidade.Text = Documento.Quantidade.ToString();
            txtDiretorio.Text = Documento.Diretorio;

            // First throws if no listed type has the document's IdTipoDocumento, and nothing here
            // catches it, so the constructor fails.
            cbTipoDocumento.SelectedItem = cbTipoDocumento.Items.OfType<ComboBoxItem>().First(x => (x.Tag as TipoDeDocumento).IdBanco == Documento.IdTipoDocumento);
        }

        private void CarregarTiposDeDocumento(List<TipoDeDocumento> listaTipos)
        {
            //Carrega o combobox de Tipo
            foreach (TipoDeDocumento tipo in listaTipos.OrderBy(x => x.Tipo))
            {
                ComboBoxItem cbItem = new ComboBoxItem
                {
                    Content = new UCDocumentoComboBox(tipo.Tipo, tipo.Extensao, tipo.Icone),
                    Tag = tipo,
                };

                cbTipoDocumento.Items.Add(cbItem);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only an empty name is rejected; a name made only of spaces passes this check.
                if (string.IsNullOrEmpty(txtNome.Text))
                {
                    CbMessageBox.Show(Lang.Message("Digite_o_nome_da_documentacao_para_continuar"));
                    txtNome.Focus();
                    return;
                }

                if (cbTipoDocumento.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_tipo_de_documento_para_continuar"));
                    cbTipoDocumento.Focus();
                    return;
                }

                TipoDeDocumento select = (cbTipoDocumento.SelectedItem as ComboBoxItem).Tag as TipoDeDocumento;

                // Non-numeric text makes Convert throw; the catch shows the message and the window
                // stays open with Continuar still false.
                _quantidade = Convert.ToInt32(txtQuantidade.Text);

                // No document means create mode; otherwise the existing object is overwritten
                // field by field.
                if (Documento == null)
                {
                    Documento = new DocumentoWorkFlow
                    {
                        Nome = txtNome.Text,
                        Descricao = txtDescricao.Text,
                        IdTipoDocumento = select.IdBanco,
                        Diretorio = txtDiretorio.Text,
                        Quantidade = _quantidade
                    };
                }
                else
                {
                    Documento.Nome = txtNome.Text;
                    Documento.Descricao = txtDescricao.Text;
                    Documento.IdTipoDocumento = select.IdBanco;
                    Documento.Diretorio = txtDiretorio.Text;
                    Documento.Quantidade = _quantidade;
                }

                Continuar = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void cbTipoDocumento_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void btIncrementar_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btDecrementar_Click(object sender, RoutedEventArgs e)
        {
          
        }

        private void btnDefinirPasta_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EstruturaDePastas frm = new EstruturaDePastas(PastasEstrutura);

                frm.ShowDialog();

                // The list and the path change only when the folder dialog was confirmed.
                if (frm.Continuar)
                {
                    // Replaced before the path walk so parent lookups search the list the folder
                    // dialog returned.
                    PastasEstrutura = frm.PastasEstrutura;

                    string caminhoPasta = frm.PastaSelecionada.Nome;

                    EscreverCaminhoDaPasta(frm.PastaSelecionada, caminhoPasta);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds the path recursively from the selected folder up to a root, a folder whose
        /// PastaPaiID is 0, prepending each parent's name. For example, with A (ID 2, parent 0) and
        /// B (ID 5, parent 2), selecting B starts with "B", finds A, recurses with "A\B", and A's
        /// zero parent writes "A\B".
        /// </summary>
        private void EscreverCaminhoDaPasta(PastaEstrutura pastaAtual, string caminhoPasta)
        {
            if (pastaAtual.PastaPaiID == 0)
            {
                txtDiretorio.Text = caminhoPasta;
                return;
            }

            // First throws if a parent ID is missing from the list; the click handler's catch then
            // shows the message.
            PastaEstrutura pastaPai = PastasEstrutura.First(x => x.ID == pastaAtual.PastaPaiID);

            string caminhoDaPastaSelecionada = pastaPai.Nome + "\\" + caminhoPasta;

            EscreverCaminhoDaPasta(pastaPai, caminhoDaPastaSelecionada);
        }
    }
}
