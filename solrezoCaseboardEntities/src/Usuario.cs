/*
 * Holds the user-account models and the password rules applied to them. Usuario stores role flags
 * alongside a TipoUsuario that CorririrTipoDeUsuario reconciles with them, while the ValidarSe
 * checks read only TipoUsuario. PoliticaDeSenha holds policy settings and raises change
 * notifications for binding. ParametrosSenha turns a policy and a set of user IDs into per-user
 * dictionaries of expiry dates, password-history slots and first-login flags. The remaining
 * classes carry directory users and groups, per-user tool settings, and a license-linked
 * collaboration user built from a license and a Usuario.
 */
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace _solrezo.Caseboard.Entities
{
    [System.Serializable]
    public class Usuario
    {
        public int UsuarioID { get; set; }

        public DateTime DataCriacao { get; set; }

        /// <summary>
        /// Rebuilt on every read with the current culture's short date and long time pattern.
        /// </summary>
        public string _dataCriacao { get => DataCriacao.ToString("G", System.Globalization.CultureInfo.CurrentCulture); }

        public int UsuarioIDCriacao { get; set; }

        public DateTime? DataAlteracao { get; set; }

        public int? UsuarioIDAlteracao { get; set; }

        public string Login { get; set; }

        public string NomeCompleto { get; set; }

        public string Descricao { get; set; }

        public string Email { get; set; }

        public string Telefone { get; set; }

        public string Senha { get; set; }

        public bool Inativo { get; set; }

        public bool SuperAdmin { get; set; }

        public bool Administrador { get; set; }

        public UsuarioCaseboard TipoUsuario { get; set; }

        public ActiveDirectory TipoUsuarioAD { get; set; }

        public int GrupoADVinculado { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<int> GruposUsuarioPertence { get; set; }

        /// <summary>
        /// Acts only while TipoUsuario is Comum, so any other type already set is kept.
        /// Administrador is checked before SuperAdmin, so a user with both flags becomes
        /// Administrador; SuperAdmin alone maps to UserAdmin, and with neither flag the type stays
        /// Comum.
        /// </summary>
        public void CorririrTipoDeUsuario()
        {
            if (TipoUsuario != UsuarioCaseboard.Comum)
                return;

            if (Administrador)
                TipoUsuario = UsuarioCaseboard.Administrador;
            else if (SuperAdmin)
                TipoUsuario = UsuarioCaseboard.UserAdmin;
            else
                TipoUsuario = UsuarioCaseboard.Comum;
        }

        /// <summary>
        /// Reads TipoUsuario only, never the Administrador flag, so flags loaded onto a Comum user
        /// affect this check only after CorririrTipoDeUsuario has run.
        /// </summary>
        public bool ValidarSeUsuarioEhAdministrador()
        {
            return TipoUsuario == UsuarioCaseboard.Administrador;
        }

        public bool ValidarSeUsuarioEhSuperAdministrador()
        {
            // Compares against UserAdmin, which CorririrTipoDeUsuario assigns from the SuperAdmin
            // flag.
            return TipoUsuario == UsuarioCaseboard.UserAdmin;
        }

        public bool ValidarSeUsuarioEhComum()
        {
            return TipoUsuario == UsuarioCaseboard.Comum;
        }

    }

    public class UsuarioDominio
    {
        public string NomeCompleto { get; set; }
        public string Usuario { get; set; }
        public string Email { get; set; }
        public string Telefone { get; set; }
        /// <summary>
        /// Starts empty, whereas UsuariosGrupo in GrupoDominio stays null until it is assigned.
        /// </summary>
        public List<string> Grupos { get; set; } = new List<string>();
    }

    public class GrupoDominio
    {
        public string Nome { get; set; }
        public string Descricao { get; set; }
        public string Email { get; set; }
        public string TipoGrupo { get; set; }
        public List<string> UsuariosGrupo { get; set; }
    }

    /// <summary>
    /// Each setter stores its value and then raises PropertyChanged with the property's name, even
    /// when the value is unchanged. The names passed must match the property names exactly, or
    /// bound views won't refresh.
    /// </summary>
    public class PoliticaDeSenha : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Reads the handler once and checks it for null, so raising with no subscribers does
        /// nothing.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
            }
        }

        private bool _aplicar;
        public bool Aplicar
        {
            get { return _aplicar; }
            set
            {
                _aplicar = value;
                NotifyPropertyChanged("Aplicar");
            }
        }

        private bool _tamanhoMinimo;
        public bool TamanhoMinimo
        {
            get { return _tamanhoMinimo; }
            set
            {
                _tamanhoMinimo = value;
                NotifyPropertyChanged("TamanhoMinimo");
            }
        }

        private int _tamanho;
        public int Tamanho
        {
            get { return _tamanho; }
            set
            {
                _tamanho = value;
                NotifyPropertyChanged("Tamanho");
            }
        }

        private bool _caractereMaiusculo;
        public bool CaractereMaiusculo
        {
            get { return _caractereMaiusculo; }
            set
            {
                _caractereMaiusculo = value;
                NotifyPropertyChanged("CaractereMaiusculo");
            }
        }

        private bool _caractereEspecial;
        public bool CaractereEspecial
        {
            get { return _caractereEspecial; }
            set
            {
                _caractereEspecial = value;
                NotifyPropertyChanged("CaractereEspecial");
            }
        }

        private bool _incluirNumeros;
        public bool IncluirNumeros
        {
            get { return _incluirNumeros; }
            set
            {
                _incluirNumeros = value;
                NotifyPropertyChanged("IncluirNumeros");
            }
        }

        private bool _naoConterNomeDoUsuario;
        public bool NaoConterNomeDeUsuario
        {
            get { return _naoConterNomeDoUsuario; }
            set
            {
                _naoConterNomeDoUsuario = value;
                // Notifies with the property's name, not the field's, because bindings listen for
                // the property.
                NotifyPropertyChanged("NaoConterNomeDeUsuario");
            }
        }

        private bool _aplicarValidade;
        public bool AplicarValidade
        {
            get { return _aplicarValidade; }
            set
            {
                _aplicarValidade = value;
                NotifyPropertyChanged("AplicarValidade");
            }
        }

        private int _prazo;
        public int Prazo
        {
            get { return _prazo; }
            set
            {
                _prazo = value;
                NotifyPropertyChanged("Prazo");
            }
        }

        private int _periodo;
        /// <summary>
        /// Holds the unit that the password-validity code applies to Prazo: 0 days, 1 weeks, 2
        /// months, 3 years.
        /// </summary>
        public int Periodo
        {
            get { return _periodo; }
            set
            {
                // A value above 3 throws before anything is stored, so the old value stays and no
                // notification is sent. Negative values are not rejected here.
                if (value > 3)
                {
                    throw new Exception(Lang.Message("Operacao_com_valor_invalido"));
                }

                _periodo = value;
                NotifyPropertyChanged("Periodo");
            }
        }

        private bool _gravarHistorico;
        public bool GravarHistorico
        {
            get { return _gravarHistorico; }
            set
            {
                _gravarHistorico = value;
                NotifyPropertyChanged("GravarHistorico");
            }
        }

        private int _quantidadeHistorico;
        public int QuantidadeHistorico
        {
            get { return _quantidadeHistorico; }
            set
            {
                _quantidadeHistorico = value;
                NotifyPropertyChanged("QuantidadeHistorico");
            }
        }

        private bool _mudarSenhaNoPrimeiroLogin;
        public bool MudarSenhaNoPrimeiroLogin
        {
            get { return _mudarSenhaNoPrimeiroLogin; }
            set
            {
                _mudarSenhaNoPrimeiroLogin = value;
                NotifyPropertyChanged("MudarSenhaNoPrimeiroLogin");
            }
        }

        private bool _bloquearUsuario;
        public bool BloquearUsuario
        {
            get { return _bloquearUsuario; }
            set
            {
                _bloquearUsuario = value;
                NotifyPropertyChanged("BloquearUsuario");
            }
        }

        private int _tentativas;
        public int Tentativas
        {
            get { return _tentativas; }
            set
            {
                _tentativas = value;
                NotifyPropertyChanged("Tentativas");
            }
        }

        private bool _exigirForcaDeSenha;
        public bool ExigirForcaDeSenha
        {
            get { return _exigirForcaDeSenha; }
            set
            {
                _exigirForcaDeSenha = value;
                NotifyPropertyChanged("ExigirForcaDeSenha");
            }
        }

        private bool _habilitarMultifator;

        public bool HabilitarMultifator
        {
            get { return _habilitarMultifator; }
            set
            {
                _habilitarMultifator = value;
                NotifyPropertyChanged("HabilitarMultifator");
            }
        }
    }

    public class ParametrosSenha
    {
        /// <summary>
        /// Maps a user ID to the password expiry date, stored as text written with the invariant
        /// culture.
        /// </summary>
        public Dictionary<int, string> ValidadeSenhas { get; set; } = new Dictionary<int, string>();

        /// <summary>
        /// Maps a user ID to an array whose length was QuantidadeHistorico at the time the entry
        /// was created; its slots start out null.
        /// </summary>
        public Dictionary<int, string[]> HistoricoSenhas { get; set; } = new Dictionary<int, string[]>();

        public Dictionary<int, string> UsuariosBloqueados { get; set; } = new Dictionary<int, string>();

        public Dictionary<int, bool> PrimeiroLogin { get; set; } = new Dictionary<int, bool>();

        public ParametrosSenha() { }

        /// <summary>
        /// Runs up to three steps, each only when its policy flag is on. The validity step uses
        /// Dictionary.Add, so an ID repeated in idsUsuarios throws ArgumentException.
        /// </summary>
        public ParametrosSenha(PoliticaDeSenha politicaDeSenha, IEnumerable<int> idsUsuarios)
        {
            if (politicaDeSenha.AplicarValidade)
            {
                SetNovaDataDeValidadeDaSenha(politicaDeSenha.Prazo, politicaDeSenha.Periodo, idsUsuarios);
            }
            if (politicaDeSenha.MudarSenhaNoPrimeiroLogin)
            {
                SetVerificacaoPrimeiroLogin(idsUsuarios);
            }
            if (politicaDeSenha.GravarHistorico)
            {
                SetHistoricoDeSenhaDosUsuarios(politicaDeSenha.QuantidadeHistorico, idsUsuarios);
            }
        }

        /// <summary>
        /// Adds true only for IDs with no entry, so an existing flag, including false, is kept and
        /// duplicate IDs are ignored.
        /// </summary>
        private void SetVerificacaoPrimeiroLogin(IEnumerable<int> idsUsuarios)
        {
            foreach (var i in idsUsuarios)
            {
                if (!PrimeiroLogin.ContainsKey(i))
                {
                    PrimeiroLogin.Add(i, true);
                }
            }
        }

        /// <summary>
        /// Existing arrays are kept at their old length even when tamanho has changed. A negative
        /// tamanho makes the array creation throw OverflowException.
        /// </summary>
        private void SetHistoricoDeSenhaDosUsuarios(int tamanho, IEnumerable<int> idsUsuarios)
        {
            foreach (var i in idsUsuarios)
            {
                if (!HistoricoSenhas.ContainsKey(i))
                {
                    HistoricoSenhas.Add(i, new string[tamanho]);
                }
            }
        }

        /// <summary>
        /// Counts from the local current time. Example: prazo 2 with periodo 1 gives now plus 14
        /// days. AddMonths clamps to the end of the month, so 31 January plus one month gives the
        /// last day of February. A periodo outside 0 to 3 matches no case and returns the default
        /// DateTime's text.
        /// </summary>
        private string SetNovaDataDeValidadeDaSenha(int prazo, int periodo)
        {
            var _dataAtual = DateTime.Now;
            var _dataRetorno = new DateTime();
            switch (periodo)
            {
                case 0: // Dias
                    _dataRetorno = _dataAtual.AddDays(prazo);
                    break;
                case 1:
                    _dataRetorno = _dataAtual.AddDays(prazo * 7);
                    break;
                case 2:
                    _dataRetorno = _dataAtual.AddMonths(prazo);
                    break;
                case 3:
                    _dataRetorno = _dataAtual.AddYears(prazo);
                    break;
            }
            return _dataRetorno.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Uses Add, so an ID already in ValidadeSenhas or repeated in the input throws
        /// ArgumentException.
        /// </summary>
        private void SetNovaDataDeValidadeDaSenha(int prazo, int periodo, IEnumerable<int> idsUsuarios)
        {
            foreach (var i in idsUsuarios)
            {
                ValidadeSenhas.Add(i, SetNovaDataDeValidadeDaSenha(prazo, periodo));
            }
        }
        /// <summary>
        /// Unlike the constructor, this leaves ValidadeSenhas untouched; each user's expiry is set
        /// through AtualizarValidadeDeSenhaDoUsuario.
        /// </summary>
        public void AlterarParametros(PoliticaDeSenha politicaDeSenha, IEnumerable<int> idsUsuarios)
        {
            if (politicaDeSenha.MudarSenhaNoPrimeiroLogin)
            {
                SetVerificacaoPrimeiroLogin(idsUsuarios);
            }
            if (politicaDeSenha.GravarHistorico)
            {
                SetHistoricoDeSenhaDosUsuarios(politicaDeSenha.QuantidadeHistorico, idsUsuarios);
            }
        }
        /// <summary>
        /// Adds the entry or overwrites it, so each call restarts that user's validity period from
        /// the current time.
        /// </summary>
        public void AtualizarValidadeDeSenhaDoUsuario(Usuario usuario, int prazo, int periodo)
        {
            if (!ValidadeSenhas.ContainsKey(usuario.UsuarioID))
            {
                ValidadeSenhas.Add(usuario.UsuarioID, SetNovaDataDeValidadeDaSenha(prazo, periodo));
            }
            else
            {
                ValidadeSenhas[usuario.UsuarioID] = SetNovaDataDeValidadeDaSenha(prazo, periodo);
            }
        }
    }
    public class ParametrosFerramentas
    {
        public List<SegmentacaoFerramentas> Parametros { get; set; } = new List<SegmentacaoFerramentas>();
    }

    public class SegmentacaoFerramentas
    {
        public int UsuarioID { get; set; }

        public string Ferramentas { get; set; }
    }
    public class UsuarioColab : INotifyPropertyChanged
    {
        public UsuarioColab()
        {
        }

        /// <summary>
        /// Checks the license before the user. A null usuario throws only after Sigla, LicencaID
        /// and Instituicao have been set, but the half-filled object is never returned. Instituicao
        /// is set only when a non-empty name is passed, and ID is left at 0.
        /// </summary>
        public UsuarioColab(LicencaBancoDeLicencas licencaBancoDeLicencas, Usuario usuario, string nomeInstituicao = "")
        {
            if (licencaBancoDeLicencas == null)
            {
                throw new Exception(Lang.Message("Licenca_invalida_ou_vazia"));
            }

            this.Sigla = licencaBancoDeLicencas.SiglaCliente;
            this.LicencaID = licencaBancoDeLicencas.ID;
            if (!string.IsNullOrEmpty(nomeInstituicao))
            {
                this.Instituicao = nomeInstituicao;
            }

            if (usuario == null)
            {
                throw new Exception(Lang.Message("Usuario_invalido_ou_vazio"));
            }

            this.Login = usuario.Login;
            this.Nome = usuario.NomeCompleto;
            this.Telefone = usuario.Telefone;
            this.Email = usuario.Email;
            // Goes through the setter, so PropertyChanged is raised, but no handler can be
            // attached yet during construction.
            this.Administrador = false;
        }

        public int ID { get; set; }

        public string Login { get; set; }

        public string Nome { get; set; }

        public string Sigla { get; set; }

        public string Instituicao { get; set; }

        public string Telefone { get; set; }

        public string Email { get; set; }

        public string LicencaID { get; set; }

        private bool _administrador;
        public bool Administrador
        {
            get { return _administrador; }
            set
            {
                _administrador = value;
                NotifyPropertyChanged("Administrador");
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
}
