/*
 * Holds the application's stored settings and derives several values from them. The active
 * ConexaoCaseboard is not stored directly: Conexao picks the first entry in
 * MinhasConexoesCaseboard whose Default is true, and ConexaoServidorAnalise and
 * ConexaoServidorHistorico read through it, so both are null when no entry is marked.
 * VersaoCaseboard and ValidadeVersao come from ChaveAtivacaoMaquina and are null without it.
 * ProxyDeRede and TemaCaseboardSelecionado build a default on first read. GetCodigoAplicacao fills
 * CodigoAplicacao once and reports whether it did.
 */
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class Configuracao
    {
        private ProxyDeRede _proxyDeRede;
        private TemaCaseboard _temaCaseboardSelecionado;

        public VersaoCaseboard? VersaoCaseboard
        {
            get
            {
                //Apenas quando for chave ativacao que independe do banco de licenças, configura a versão caseboard via arquivo de configuração
                if (ChaveAtivacaoMaquina != null)
                {
                    return LicencaBancoDeLicencas.GetEnumVersaoCaseboard(ChaveAtivacaoMaquina.VersaoCaseboard);
                }
                return null;
            }
        }
        public ChaveAtivacaoMaquina ChaveAtivacaoMaquina { get; set; }
        public LicencaOffline LicencaOffline { get; set; }
        public String CodigoAplicacao { get; set; } //Identificador único da máquina
        public DateTime? ValidadeVersao
        {
            get
            {
                return ChaveAtivacaoMaquina?.DataValidade;
            }
        }
        public bool MostrarWhatsNew { get; set; }
        public int Idioma { get; set; }
        public bool LembrarUsuario { get; set; }
        public String UsuarioLembrado { get; set; }
        public List<CredencialED> CredenciaisED { get; set; } = new List<CredencialED>();
        public List<MarcadorEA> MarcadoresPadrao { get; set; } = new List<MarcadorEA>();
        /// <summary>
        /// If several entries have Default set, the earliest in collection order is returned. If
        /// none has it, the result is null.
        /// </summary>
        public ConexaoCaseboard Conexao => MinhasConexoesCaseboard.FirstOrDefault(con => con.Default);
        public Conexao ConexaoServidorAnalise => Conexao?.ConexaoServidorAnalise;
        public Conexao ConexaoServidorHistorico => Conexao?.ConexaoServidorHistorico;
        public ObservableCollection<ConexaoCaseboard> MinhasConexoesCaseboard = new ObservableCollection<ConexaoCaseboard>();
        public ObservableCollection<BancoTemporario> BancosTemporarios { get; set; } = new ObservableCollection<BancoTemporario>();
        public string FacesSdkKey { get; set; }
        public Conexao ConexaoSimba { get; set; } = new Conexao();
        public Conexao ConexaoSittel { get; set; } = new Conexao();
        public Conexao ConexaoServidorLicencas { get; set; } = new Conexao();
        public Conexao ConexaoColab { get; set; } = new Conexao();
        public List<CredencialRedeSocial> CredenciaisRedesSociais { get; set; } = new List<CredencialRedeSocial>();
        public ProxyDeRede ProxyDeRede
        {
            get
            {
                // A null backing field is replaced on read, so assigning null and then reading
                // yields a new ProxyDeRede rather than null.
                if (_proxyDeRede == null)
                {
                    _proxyDeRede = new ProxyDeRede();
                }
                return _proxyDeRede;
            }
            set
            {
                _proxyDeRede = value;
            }
        }
        public TemaCaseboard TemaCaseboardSelecionado
        {
            get
            {
                if (_temaCaseboardSelecionado == null)
                {
                    // Same lazy default as ProxyDeRede: a null value reads back as
                    // TemaCaseboard.ColorBlue and is kept from then on.
                    _temaCaseboardSelecionado = TemaCaseboard.ColorBlue;
                }
                return _temaCaseboardSelecionado;
            }
            set
            {
                _temaCaseboardSelecionado = value;
            }
        }
        public bool PrimeiraAbertura { get; set; } = true;
        public BancoTemporario BancoTemporarioRedesSociais { get; set; } = new BancoTemporario();
        public int VersaoModelo { get; set; } = 0;
        public List<ConfiguracaoDataHoraMapa> DataHoraMapa { get; set; } = new List<ConfiguracaoDataHoraMapa>();
        public List<GraficoPaletaPersonalizada> PaletasPersonalizadas { get; set; } = new List<GraficoPaletaPersonalizada>();

        /// <summary>
        /// Maps Idioma to a culture: 1 to pt-BR, 2 to en-US, 3 to es-ES, 4 to pt-PT. Zero and any
        /// other value fall back to the installed UI culture. A new CultureInfo is built on each
        /// call.
        /// </summary>
        public CultureInfo GetCultureInfo()
        {
            switch (Idioma)
            {
                case 0:
                    return CultureInfo.InstalledUICulture;
                case 1:
                    return new CultureInfo("pt-BR");
                case 2:
                    return new CultureInfo("en-US");
                case 3:
                    return new CultureInfo("es-ES");
                case 4:
                    return new CultureInfo("pt-PT");
            }
            return CultureInfo.InstalledUICulture;
        }

        /// <summary>
        /// The first call on an empty CodigoAplicacao stores a new GUID and returns it with
        /// geradoAgora true. Later calls return the same stored value with geradoAgora false.
        /// </summary>
        public (string codigoAplicativo, bool geradoAgora) GetCodigoAplicacao()
        {
            bool geradoAgora = false;
            if (string.IsNullOrEmpty(CodigoAplicacao))
            {
                CodigoAplicacao = Guid.NewGuid().ToString();
                geradoAgora = true;
            }
            return (CodigoAplicacao, geradoAgora);
        }

    }
}
