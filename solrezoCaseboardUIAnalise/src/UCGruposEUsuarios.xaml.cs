/*
 * Lets the user pick the groups and users that a file is segmented to, and turns those picks back
 * into SegmentacaoArquivo entries. PreencherSegmentacoesDoArquivo loads groups and users from the
 * license server helper and binds them to two list boxes, each row wrapped in an ItemGrupoUsuario.
 * A row starts ticked when the current segmentation list already has an entry with the same ID and
 * type. GetSegmentacao later reconciles that same list with the ticks. The segmentation list must
 * be set, through the file argument or CarregarSegmentacao, before the lists are filled, because
 * every row lookup calls Any on it.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Wraps either a Usuario or a Grupo for binding in a list box. Item must hold one of these two
    /// types, because any other value is cast as Grupo and reading Nome then fails on null.
    /// </summary>
    public class ItemGrupoUsuario : INotifyPropertyChanged
    {
        bool _selecionado;

        public string Nome
        {
            get
            {
                if (Item is Usuario)
                    return (Item as Usuario).NomeCompleto;
                else
                    return (Item as Grupo).Nome;
            }
        }
        public object Item { get; set; }
        /// <summary>
        /// Picks the icon from application resources, choosing by the same Usuario-or-else-Grupo
        /// test as Nome.
        /// </summary>
        public ImageSource Icone
        {
            get
            {
                if (Item is Usuario)
                    return System.Windows.Application.Current.Resources["Usuarios_Azul"] as ImageSource;
                else
                    return System.Windows.Application.Current.Resources["Grupos_Usuarios_Amarelo"] as ImageSource;
            }
        }
        public bool Selecionado
        {
            get { return _selecionado; }
            // Raises PropertyChanged so a bound check box follows changes made from code, such as
            // the initial tick set from an existing segmentation.
            set
            {
                _selecionado = value;

                NotifyPropertyChanged("Selecionado");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }

    /// <summary>
    /// Lógica interna para UCGruposEUsuarios.xaml
    /// </summary>
    public partial class UCGruposEUsuarios : System.Windows.Controls.UserControl
    { 
        private ObservableCollection<ItemGrupoUsuario> _grupos { get; set; }
        private ObservableCollection<ItemGrupoUsuario> _usuarios { get; set; }
        private int _arquivoID { get; set; }
        private Ferramenta FerramentaChamadora { get; set; }

        private List<SegmentacaoArquivo> _segmentacoesArquivo { get; set; }

        private RegistroServidorLicencaHelper _licencaHelper { get; set; } = new RegistroServidorLicencaHelper();

        public UCGruposEUsuarios()
        {
            InitializeComponent();
        }

        public void PreencherSegmentacoesDoArquivo(Ferramenta ferramenta, ArquivoCaseboard arquivoCaseboard = null)
        {
            FerramentaChamadora = ferramenta;
            if (arquivoCaseboard != null)
                _segmentacoesArquivo = arquivoCaseboard.SegementacoesArquivo;

            _grupos = GetListaDeGrupos();
            _usuarios = GetListaDeUsuarios();

            lbGrupos.ItemsSource = _grupos;
            lbUsuarios.ItemsSource = _usuarios;
        }

        private ObservableCollection<ItemGrupoUsuario> GetListaDeGrupos()
        {
            var lista = new List<ItemGrupoUsuario>();

            // Busca a lista de grupos do servidor de licença

            var grupos = _licencaHelper.GetGruposDeUsuarios() ;
            foreach(Grupo grupo in grupos)
            {
                ItemGrupoUsuario itemGrupoUsuario = new ItemGrupoUsuario()
                {
                    Item = grupo,
                    Selecionado = GetSelecaoDeSegmentacao(grupo.GrupoID, TipoSegmentacao.Grupo)
                };
                lista.Add(itemGrupoUsuario);
            }
            return new ObservableCollection<ItemGrupoUsuario>(lista);
        }

        /// <summary>
        /// Matches on both ID and type, so a group and a user that share the same ID number are
        /// kept apart.
        /// </summary>
        private bool GetSelecaoDeSegmentacao(int itemID, TipoSegmentacao tipo)
        {
            if (_segmentacoesArquivo.Any(x => x.UsuarioGrupoID == itemID && x.Tipo == tipo))
                return true;
            else
                return false;
        }

        private ObservableCollection<ItemGrupoUsuario> GetListaDeUsuarios()
        {
            var lista = new List<ItemGrupoUsuario>();

            // Busca a lista de usuários do servidor de licença

            var usuarios = _licencaHelper.GetUsuarios();

            foreach (Usuario usuario in usuarios)
            {
                // The logged-in user is left out of the list. Because of that, GetSegmentacao
                // never removes or adds a segmentation entry for that user.
                if(usuario.UsuarioID != App.UsuarioLogado.UsuarioID)
                {
                    ItemGrupoUsuario itemGrupoUsuario = new ItemGrupoUsuario()
                    {
                        Item = usuario,
                        Selecionado = GetSelecaoDeSegmentacao(usuario.UsuarioID, TipoSegmentacao.Usuario)
                    };
                    lista.Add(itemGrupoUsuario);                
                }
           
            }
            return new ObservableCollection<ItemGrupoUsuario>(lista);
        }

        /// <summary>
        /// The loaded list is updated in place: entries for unticked rows are removed and ticked
        /// rows not yet in the list are added.
        /// ArquivoID always comes from _arquivoID, which nothing here assigns, so it stays 0.
        /// </summary>
        internal List<SegmentacaoArquivo> GetSegmentacao()
        {
            // Removal runs before the additions. The adding loops test against the pruned list, so
            // a row that was already ticked keeps its entry and is not added twice. Example: the
            // list holds group 3 and user 7; group 3 is unticked, group 5 is ticked and user 7
            // stays ticked. Group 3 is removed, group 5 is added and user 7 is kept. Entries whose
            // ID matches no row are left untouched.
            _segmentacoesArquivo.RemoveAll(x =>
                (x.Tipo == TipoSegmentacao.Grupo && _grupos.Any(g => !g.Selecionado && (g.Item as Grupo).GrupoID == x.UsuarioGrupoID))
                || (x.Tipo == TipoSegmentacao.Usuario && _usuarios.Any(u => !u.Selecionado && (u.Item as Usuario).UsuarioID == x.UsuarioGrupoID)));

            foreach (var grupo in _grupos.Where(x => x.Selecionado && !GetSelecaoDeSegmentacao((x.Item as Grupo).GrupoID, TipoSegmentacao.Grupo)))
            {
                SegmentacaoArquivo segmentacaoArquivoGrupo = new SegmentacaoArquivo() { ArquivoID = _arquivoID, Tipo = TipoSegmentacao.Grupo, Ferramenta = FerramentaChamadora, UsuarioGrupoID = (grupo.Item as Grupo).GrupoID };
                _segmentacoesArquivo.Add(segmentacaoArquivoGrupo);
            }

            foreach (var usuario in _usuarios.Where(x => x.Selecionado && !GetSelecaoDeSegmentacao((x.Item as Usuario).UsuarioID, TipoSegmentacao.Usuario)))
            {
                SegmentacaoArquivo segmentacaoArquivoUsuario = new SegmentacaoArquivo() { ArquivoID = _arquivoID, Tipo = TipoSegmentacao.Usuario, Ferramenta = FerramentaChamadora, UsuarioGrupoID = (usuario.Item as Usuario).UsuarioID };
                _segmentacoesArquivo.Add(segmentacaoArquivoUsuario);
            }

            // Returns the control's own list instance, not a copy, so the caller and the control
            // share later changes.
            return _segmentacoesArquivo;
        }

        internal void CarregarSegmentacao(List<SegmentacaoArquivo> segmentacoesArquivo)
        {
            _segmentacoesArquivo = segmentacoesArquivo;
        }
    }
}
