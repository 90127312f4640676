using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using Newtonsoft.Json;

namespace _solrezo.Caseboard.DAL
{
    /// <summary>
    /// Store of the social-network captures in the temporary base (SQLite): each target as an encrypted
    /// JSON file (arquivo), its Facebook/Instagram profile, posts with their comments, media, likes and
    /// tags, the profiles of its friends and followers, and the folder tree of the explorer.
    /// </summary>
    public class RedesSociaisDAL : IDisposable
    {
        /// <summary>
        /// The key RedesSociaisBO decrypts the arquivo column with.
        /// </summary>
        private const string KEY_CRIPTO = "CHAVE_CRIPTO_PLACEHOLDER";

        private static readonly string[] Tabelas =
        {
            "redessociais_alvos (id TEXT, ferramenta TEXT, arquivo TEXT, id_usuario INTEGER, PRIMARY KEY (id, ferramenta))",
            "redessociais_pastas (id_item TEXT, pasta BOOLEAN, pasta_pai TEXT, ferramenta TEXT, id_usuario INTEGER)",
            "facebook_perfis (id_facebook TEXT PRIMARY KEY, usuario TEXT, nome TEXT, biografia TEXT, alvo BOOLEAN, email TEXT, telefone TEXT, genero TEXT, data_nascimento TEXT, idioma TEXT, endereco TEXT, bairro TEXT, relacionamento TEXT, url_fotocapa TEXT, url_fotoperfil TEXT, foto_capa BLOB, foto_perfil BLOB, interesses TEXT, religiao TEXT, preferencia_politica TEXT, numero_seguidores TEXT, apelidos TEXT, sites TEXT)",
            "facebook_publicacoes (id_publicacao TEXT, id_facebook TEXT, descricao TEXT, repost BOOLEAN, id_repost TEXT, numero_curtidas TEXT, data_publicacao TEXT)",
            "facebook_comentarios (id_publicacao TEXT, id_facebook TEXT, nome TEXT, descricao TEXT, url_imagem TEXT, url_video TEXT, imagem BLOB, data_comentario TEXT)",
            "facebook_midias (id_publicacao TEXT, descricao_midia TEXT, url_midia TEXT, midia BLOB, path TEXT)",
            "facebook_curtidas (id_publicacao TEXT, id_facebook TEXT, nome TEXT, url_foto TEXT, foto BLOB)",
            "facebook_marcados (id_publicacao TEXT, usuario TEXT)",
            "instagram_perfis (instagram_ID TEXT PRIMARY KEY, nome TEXT, usuario TEXT, privado BOOLEAN, alvo BOOLEAN, biografia TEXT, email TEXT, telefone TEXT, link_externo TEXT, link_tema TEXT, numero_seguidores INTEGER, numero_seguindo INTEGER, url_fotoperfil TEXT, foto_perfil BLOB, localizacao TEXT, numero_publicacoes TEXT)",
            "instagram_publicacoes (id_publicacao TEXT, id_instagram TEXT, usuario TEXT, titulo TEXT, descricao TEXT, localizacao TEXT, tipo_publicacao TEXT, tipo_midia TEXT, numero_likes INTEGER, hashtags TEXT, data_publicacao DATETIME)",
            "instagram_comentarios (id_publicacao TEXT, id_comentario TEXT, id_instagram TEXT, usuario TEXT, descricao TEXT, data DATETIME)",
            "instagram_midias (id_midia TEXT, id_publicacao TEXT, id_instagram TEXT, usuario TEXT, tipo TEXT, url_midia TEXT, path TEXT)",
            "instagram_curtidas (id_publicacao TEXT, id_instagram TEXT, usuario TEXT)",
            "instagram_marcados (id_publicacao TEXT, id_instagram TEXT, usuario TEXT)"
        };

        public Conexao ConexaoDB { get; set; }

        public DBHelper Helper { get; set; }

        public RedesSociaisDAL(BancoTemporario bancoTemporario)
        {
            this.ConexaoDB = new Conexao() { Tipo = BancoDeDados.SQLite, Servidor = bancoTemporario.Path };
            Helper = new DBHelper(ConexaoDB);
        }

        public void CriarTabelas()
        {
            foreach (string tabela in Tabelas)
                Helper.ExecuteNonQuery("CREATE TABLE " + tabela);
        }

        #region gravação
        /// <summary>
        /// A profile captured again replaces what was stored for it.
        /// </summary>
        public void InserirPerfilFacebook(List<PerfilFacebook> perfis, int idUsuarioLogado) => EmTransacao(() => perfis.ForEach(p => GravarFacebook(p, idUsuarioLogado)));

        public void InserirPerfilInstagram(List<PerfilInstagram> perfis, int idUsuarioLogado) => EmTransacao(() => perfis.ForEach(p => GravarInstagram(p, idUsuarioLogado)));

        public void InserirPerfilTwitter(List<PerfilTwitter> perfis, int idUsuarioLogado) => EmTransacao(() => perfis.ForEach(p => GravarAlvo(p.IDTwitter, TipoRedesSociais.Twitter, p, idUsuarioLogado)));

        public void AtualizarDadosFacebook(PerfilFacebook perfil, int idUsuarioLogado) => InserirPerfilFacebook(new List<PerfilFacebook> { perfil }, idUsuarioLogado);

        public void AtualizarDadosInstagram(PerfilInstagram perfil, int idUsuarioLogado) => InserirPerfilInstagram(new List<PerfilInstagram> { perfil }, idUsuarioLogado);

        public void AtualizarDadosTwitter(PerfilTwitter perfil, int idUsuarioLogado) => InserirPerfilTwitter(new List<PerfilTwitter> { perfil }, idUsuarioLogado);

        public void InserirDadosPasta(string id_item, bool isPasta, string pastaPai, string ferramenta, int idUsuarioLogado)
        {
            Inserir("INSERT", "redessociais_pastas", ("id_item", id_item), ("pasta", isPasta), ("pasta_pai", pastaPai), ("ferramenta", ferramenta), ("id_usuario", idUsuarioLogado));
        }

        /// <summary>
        /// Friends and followers stay stored: other targets may share them.
        /// </summary>
        public void RemoverPerfilFacebook(string idPerfil) => EmTransacao(() => ApagarFacebook(idPerfil));

        public void RemoverPerfilInstagram(string idPerfil) => EmTransacao(() => ApagarInstagram(idPerfil));

        public void RemoverPerfilTwitter(string idPerfil) => Executar("DELETE FROM redessociais_alvos WHERE id = :pId AND ferramenta = :pFerramenta", idPerfil, nameof(TipoRedesSociais.Twitter));

        public void RemoverDadosPastaPerfil(string idPerfil, string pasta)
        {
            Helper.ExecuteNonQuery("DELETE FROM redessociais_pastas WHERE id_item = :pId AND pasta_pai = :pPasta",
                new List<DBHelper.Parametro> { new DBHelper.Parametro("pId", idPerfil), new DBHelper.Parametro("pPasta", pasta) });
        }

        private void GravarFacebook(PerfilFacebook p, int idUsuarioLogado)
        {
            ApagarFacebook(p.IDFacebook);
            GravarAlvo(p.IDFacebook, TipoRedesSociais.Facebook, p, idUsuarioLogado);
            GravarPerfilFacebook("INSERT OR REPLACE", p);
            foreach (PerfilFacebook conhecido in p.Amigos.Concat(p.Seguidores))
                GravarPerfilFacebook("INSERT OR IGNORE", conhecido);

            foreach (PublicacaoFacebook pub in p.Publicacoes)
            {
                Inserir("INSERT", "facebook_publicacoes", ("id_publicacao", pub.IDPublicacao), ("id_facebook", pub.IDFacebook), ("descricao", pub.Descricao), ("repost", pub.Repost), ("id_repost", pub.IDRepost), ("numero_curtidas", pub.NumeroCurtidas), ("data_publicacao", pub.DataPublicacao));
                foreach (ComentarioFacebook c in pub.Comentarios)
                    Inserir("INSERT", "facebook_comentarios", ("id_publicacao", pub.IDPublicacao), ("id_facebook", c.IDFacebook), ("nome", c.Nome), ("descricao", c.Descricao), ("url_imagem", c.UrlImagem), ("url_video", c.UrlVideo), ("imagem", c.Imagem), ("data_comentario", c.DataComentario));
                foreach (MidiaFacebook m in pub.Midias)
                    Inserir("INSERT", "facebook_midias", ("id_publicacao", pub.IDPublicacao), ("descricao_midia", m.DescricaoMidia), ("url_midia", m.UrlMidia), ("midia", m.Midia), ("path", m.Path));
                foreach (CurtidaFacebook c in pub.Curtidas)
                    Inserir("INSERT", "facebook_curtidas", ("id_publicacao", pub.IDPublicacao), ("id_facebook", c.IDFacebook), ("nome", c.Nome), ("url_foto", c.UrlFoto), ("foto", c.Foto));
                foreach (MarcadoFacebook m in pub.Marcados)
                    Inserir("INSERT", "facebook_marcados", ("id_publicacao", pub.IDPublicacao), ("usuario", m.Usuario));
            }
        }

        private void GravarPerfilFacebook(string verbo, PerfilFacebook p)
        {
            Inserir(verbo, "facebook_perfis", ("id_facebook", p.IDFacebook), ("usuario", p.Usuario), ("nome", p.Nome), ("biografia", p.Biografia), ("alvo", p.Alvo), ("email", p.Email), ("telefone", p.Telefone), ("genero", p.Genero),
                ("data_nascimento", p.DataNascimento), ("idioma", p.Idiomas), ("endereco", p.Endereco), ("bairro", p.Bairro), ("relacionamento", p.Relacionamento), ("url_fotocapa", p.UrlFotoCapa), ("url_fotoperfil", p.UrlFotoPerfil),
                ("foto_capa", p.FotoCapa), ("foto_perfil", p.FotoPerfil), ("interesses", p.Interesses), ("religiao", p.Religiao), ("preferencia_politica", p.PreferenciaPolitica), ("numero_seguidores", p.NumeroSeguidores), ("apelidos", p.Apelidos), ("sites", p.Sites));
        }

        private void GravarInstagram(PerfilInstagram p, int idUsuarioLogado)
        {
            ApagarInstagram(p.InstagramID);
            GravarAlvo(p.InstagramID, TipoRedesSociais.Instagram, p, idUsuarioLogado);
            GravarPerfilInstagram("INSERT OR REPLACE", p);
            foreach (PerfilInstagram conhecido in p.PerfilSeguidores.Concat(p.PerfilSeguindo))
                GravarPerfilInstagram("INSERT OR IGNORE", conhecido);

            foreach (PublicacaoInstagram pub in p.Publicacoes)
            {
                Inserir("INSERT", "instagram_publicacoes", ("id_publicacao", pub.IDPublicacao), ("id_instagram", pub.IDInstagram), ("usuario", pub.Usuario), ("titulo", pub.Titulo), ("descricao", pub.Descricao), ("localizacao", pub.Localizacao),
                    ("tipo_publicacao", pub.TipoDePublicacao), ("tipo_midia", pub.TipoDeMidia), ("numero_likes", pub.NumeroLikes), ("hashtags", pub.HashTags), ("data_publicacao", pub.DataPublicacao));
                foreach (ComentarioInstagram c in pub.Comentarios)
                    Inserir("INSERT", "instagram_comentarios", ("id_publicacao", pub.IDPublicacao), ("id_comentario", c.IDComentario), ("id_instagram", c.IDInstagram), ("usuario", c.Usuario), ("descricao", c.Descricao), ("data", c.Data));
                foreach (MidiaInstagram m in pub.Midias)
                    Inserir("INSERT", "instagram_midias", ("id_midia", m.IDMidia), ("id_publicacao", pub.IDPublicacao), ("id_instagram", m.IDInstagram), ("usuario", m.Usuario), ("tipo", m.Tipo), ("url_midia", m.UrlMidia), ("path", m.Path));
                foreach (CurtidaInstagram c in pub.Curtidas)
                    Inserir("INSERT", "instagram_curtidas", ("id_publicacao", pub.IDPublicacao), ("id_instagram", c.IDInstagram), ("usuario", c.Usuario));
                foreach (MarcadoInstagram m in pub.Marcados)
                    Inserir("INSERT", "instagram_marcados", ("id_publicacao", pub.IDPublicacao), ("id_instagram", m.IDInstagram), ("usuario", m.Usuario));
            }
        }

        private void GravarPerfilInstagram(string verbo, PerfilInstagram p)
        {
            Inserir(verbo, "instagram_perfis", ("instagram_ID", p.InstagramID), ("nome", p.Nome), ("usuario", p.Usuario), ("privado", p.Privado), ("alvo", p.Alvo), ("biografia", p.Biografia), ("email", p.Email), ("telefone", p.Telefone),
                ("link_externo", p.LinkExterno), ("link_tema", p.LinkComTema), ("numero_seguidores", p.NumeroSeguidores), ("numero_seguindo", p.NumeroSeguindo), ("url_fotoperfil", p.UrlFotoPerfil), ("foto_perfil", p.FotoPerfil),
                ("localizacao", p.Localizacao), ("numero_publicacoes", p.NumeroPublicacoes));
        }

        /// <summary>
        /// The whole captured profile, as JSON encrypted by Crypto4sec: what the explorer reloads.
        /// </summary>
        private void GravarAlvo(string id, TipoRedesSociais ferramenta, object perfil, int idUsuarioLogado)
        {
            Inserir("INSERT OR REPLACE", "redessociais_alvos", ("id", id), ("ferramenta", ferramenta.ToString()), ("arquivo", Crypto4sec.Cifrar(JsonConvert.SerializeObject(perfil), KEY_CRIPTO)), ("id_usuario", idUsuarioLogado));
        }

        private void ApagarFacebook(string id)
        {
            foreach (string tabela in new[] { "facebook_comentarios", "facebook_midias", "facebook_curtidas", "facebook_marcados" })
                Executar($"DELETE FROM {tabela} WHERE id_publicacao IN (SELECT id_publicacao FROM facebook_publicacoes WHERE id_facebook = :pId)", id);
            Executar("DELETE FROM facebook_publicacoes WHERE id_facebook = :pId", id);
            Executar("DELETE FROM facebook_perfis WHERE id_facebook = :pId", id);
            Executar("DELETE FROM redessociais_alvos WHERE id = :pId AND ferramenta = :pFerramenta", id, nameof(TipoRedesSociais.Facebook));
        }

        private void ApagarInstagram(string id)
        {
            foreach (string tabela in new[] { "instagram_comentarios", "instagram_midias", "instagram_curtidas", "instagram_marcados" })
                Executar($"DELETE FROM {tabela} WHERE id_publicacao IN (SELECT id_publicacao FROM instagram_publicacoes WHERE id_instagram = :pId)", id);
            Executar("DELETE FROM instagram_publicacoes WHERE id_instagram = :pId", id);
            Executar("DELETE FROM instagram_perfis WHERE instagram_ID = :pId", id);
            Executar("DELETE FROM redessociais_alvos WHERE id = :pId AND ferramenta = :pFerramenta", id, nameof(TipoRedesSociais.Instagram));
        }
        #endregion

        #region consulta
        public DataTable GetAlvosFacebook() => Consultar("SELECT * FROM redessociais_alvos WHERE ferramenta = :pFerramenta", null, nameof(TipoRedesSociais.Facebook));

        public DataTable GetAlvosInstagram() => Consultar("SELECT * FROM redessociais_alvos WHERE ferramenta = :pFerramenta", null, nameof(TipoRedesSociais.Instagram));

        public DataTable GetAlvosTwitter() => Consultar("SELECT * FROM redessociais_alvos WHERE ferramenta = :pFerramenta", null, nameof(TipoRedesSociais.Twitter));

        public DataTable GetAlvoFacebookById(string id) => Consultar("SELECT * FROM redessociais_alvos WHERE id = :pId AND ferramenta = :pFerramenta", id, nameof(TipoRedesSociais.Facebook));

        public DataTable GetAlvoInstagramById(string id) => Consultar("SELECT * FROM redessociais_alvos WHERE id = :pId AND ferramenta = :pFerramenta", id, nameof(TipoRedesSociais.Instagram));

        public DataTable GetAlvoTwitterById(string id) => Consultar("SELECT * FROM redessociais_alvos WHERE id = :pId AND ferramenta = :pFerramenta", id, nameof(TipoRedesSociais.Twitter));

        public DataTable GetPerfilFacebookById(string id) => Consultar("SELECT * FROM facebook_perfis WHERE id_facebook = :pId", id);

        public DataTable GetPerfilInstagramById(string id) => Consultar("SELECT * FROM instagram_perfis WHERE instagram_ID = :pId", id);

        public DataTable GetComentarioFacebook(string idPublicacao) => Consultar("SELECT * FROM facebook_comentarios WHERE id_publicacao = :pId", idPublicacao);

        public DataTable GetMidiaFacebook(string idPublicacao) => Consultar("SELECT * FROM facebook_midias WHERE id_publicacao = :pId", idPublicacao);

        public DataTable GetCurtidaFacebook(string idPublicacao) => Consultar("SELECT * FROM facebook_curtidas WHERE id_publicacao = :pId", idPublicacao);

        public DataTable GetMarcadoFacebook(string idPublicacao) => Consultar("SELECT * FROM facebook_marcados WHERE id_publicacao = :pId", idPublicacao);

        public DataTable GetComentarioInstagram(string idPublicacao) => Consultar("SELECT * FROM instagram_comentarios WHERE id_publicacao = :pId", idPublicacao);

        public DataTable GetMidiaInstagram(string idPublicacao) => Consultar("SELECT * FROM instagram_midias WHERE id_publicacao = :pId", idPublicacao);

        public DataTable GetCurtidaInstagram(string idPublicacao) => Consultar("SELECT * FROM instagram_curtidas WHERE id_publicacao = :pId", idPublicacao);

        public DataTable GetMarcadoInstagram(string idPublicacao) => Consultar("SELECT * FROM instagram_marcados WHERE id_publicacao = :pId", idPublicacao);

        /// <summary>
        /// The folders the user made, each under its parent (pasta_pai).
        /// </summary>
        public DataTable GetPastas() => Consultar("SELECT * FROM redessociais_pastas WHERE pasta = 1", null);

        /// <summary>
        /// The profiles filed in folders: id_item, pasta_pai and the network (ferramenta).
        /// </summary>
        public DataTable GetPerfisPasta() => Consultar("SELECT * FROM redessociais_pastas WHERE pasta = 0", null);

        public DataTable GetPerfisPastaById(string id) => Consultar("SELECT * FROM redessociais_pastas WHERE pasta = 0 AND id_item = :pId", id);
        #endregion

        private void Inserir(string verbo, string tabela, params (string coluna, object valor)[] colunas)
        {
            string sql = $"{verbo} INTO {tabela} ({string.Join(", ", colunas.Select(c => c.coluna))}) VALUES ({string.Join(", ", colunas.Select(c => ":p" + c.coluna))})";
            Helper.ExecuteNonQuery(sql, colunas.Select(c => new DBHelper.Parametro("p" + c.coluna, c.valor)).ToList());
        }

        private void Executar(string sql, string id, string ferramenta = null) => Helper.ExecuteNonQuery(sql, Parametros(id, ferramenta));

        private DataTable Consultar(string sql, string id, string ferramenta = null) => Helper.DataAdapter(sql, Parametros(id, ferramenta)).Tables[0];

        private static List<DBHelper.Parametro> Parametros(string id, string ferramenta)
        {
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            if (id != null)
                parametros.Add(new DBHelper.Parametro("pId", id));
            if (ferramenta != null)
                parametros.Add(new DBHelper.Parametro("pFerramenta", ferramenta));
            return parametros;
        }

        private void EmTransacao(Action acao)
        {
            Helper.TransacaoIniciar();
            try
            {
                acao();
                Helper.TransacaoCommit();
            }
            catch
            {
                Helper.TransacaoRollback();
                throw;
            }
        }

        public void Dispose()
        {
            if (Helper.ConexaoStatus == ConnectionState.Open)
                Helper.ConexaoFechar();
        }
    }
}
