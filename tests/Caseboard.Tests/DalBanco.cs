using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.IO;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json.Linq;

namespace Caseboard.Tests
{
    /// <summary>
    /// A database made for one test: a fresh database on the PostgreSQL or MariaDB server that .ci/run starts on
    /// 127.0.0.1 (user and password "caseboard"; ports from CASEBOARD_PG_PORT / CASEBOARD_MARIADB_PORT, default
    /// 5432 / 3306), loaded with the schema the DAL ships for that base (caseboard, licencas or colab), and dropped at
    /// the end.
    /// </summary>
    sealed class DalBanco : IDisposable
    {
        static DalBanco()
        {
            // The factory names the program registers at startup (App).
            DbProviderFactories.RegisterFactory("SQLite_Factory", System.Data.SQLite.SQLiteFactory.Instance);
            DbProviderFactories.RegisterFactory("PostgreSQL_Factory", Npgsql.NpgsqlFactory.Instance);
            DbProviderFactories.RegisterFactory("MySQL_Factory", MySqlConnector.MySqlConnectorFactory.Instance);
        }

        public Conexao Conexao { get; }
        readonly Conexao _servidor;

        public DalBanco(BancoDeDados tipo, string schemaBase = "caseboard")
        {
            bool pg = tipo == BancoDeDados.Postgre;
            _servidor = new Conexao
            {
                Tipo = tipo,
                Servidor = "127.0.0.1",
                Porta = Environment.GetEnvironmentVariable(pg ? "CASEBOARD_PG_PORT" : "CASEBOARD_MARIADB_PORT") ?? (pg ? "5432" : "3306"),
                BancoDeDados = pg ? "postgres" : "",
                Usuario = "caseboard",
                Senha = "caseboard"
            };
            string nome = "cbteste_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            new DBHelper(_servidor).ExecuteNonQuery("CREATE DATABASE " + nome);

            Conexao = new Conexao
            {
                Tipo = tipo, Servidor = _servidor.Servidor, Porta = _servidor.Porta, BancoDeDados = nome,
                Usuario = _servidor.Usuario, Senha = _servidor.Senha, Schema = pg ? "" : nome
            };
            string schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema", schemaBase + (pg ? ".postgres.sql" : ".mariadb.sql")));
            new DBHelper(Conexao).ExecuteNonQuery(schema);
        }

        /// <summary>A helper on a SQLite file (the provider the program uses for its local files).</summary>
        public static DBHelper SQLite(string arquivo) => new DBHelper("Data Source=" + arquivo, BancoDeDados.SQLite);

        /// <summary>
        /// A model's own table, as the model defines it: id, its attributes typed by the program's own mapping, and
        /// text columns for the other names the DAL writes beside them. MariaDB's plain varchar gets the attribute's
        /// length, which the mapping leaves to its caller.
        /// </summary>
        public void CriarTabelaDoModelo(ObjetoModelo modelo, IEnumerable<AtributoModelo> padroes, params string[] outras)
        {
            var atributos = modelo.Atributos.Concat(padroes).ToList();
            var colunas = new List<string> { "id INTEGER PRIMARY KEY" };
            string Tipo(AtributoModelo a)
            {
                string tipo = BancoDeDadosHelper.RetornaTipoDeDadoBancoEmString(Conexao.Tipo, a.Tipo);
                return Conexao.Tipo == BancoDeDados.MySQL && tipo == "varchar" ? tipo + "(" + a.Tamanho + ")" : tipo;
            }
            colunas.AddRange(atributos.Select(a => a.Nome + " " + Tipo(a)));
            colunas.AddRange(outras.Where(o => !atributos.Any(a => a.Nome.Equals(o, StringComparison.OrdinalIgnoreCase))).Select(o => o + " VARCHAR(500)"));
            new DBHelper(Conexao).ExecuteNonQuery($"CREATE TABLE {modelo.NomeTabelaBanco} ({string.Join(", ", colunas)})");
        }

        /// <summary>
        /// A new link as Ligacao's constructor makes it. The constructor itself also sets WPF brushes, which do not
        /// load on Linux, so the object is made without it and given the same state.
        /// </summary>
        public static Ligacao NovaLigacao(LigacaoModelo modelo, Entidade a, Entidade b, int usuarioId)
        {
            var ligacao = (Ligacao)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(Ligacao));
            var padrao = new JObject { ["DataCriacao"] = DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture), ["UsuarioIdCriacao"] = usuarioId, ["IdsBancosTemporarios"] = "" };
            ligacao.SetJAtributos(new JObject { ["AtributosPadrao"] = padrao, ["AtributosEspecificos"] = new JObject(), ["ChavesBasesIntegradas"] = new JArray() }, true);
            ligacao.EntidadeA = a;
            ligacao.EntidadeB = b;
            ligacao.LigacaoModelo = modelo;
            ligacao.Direcao = "-";
            ligacao.Espessura = 1;
            return ligacao;
        }

        public ConexaoCaseboard Conexoes => new ConexaoCaseboard { ConexaoServidorAnalise = Conexao, ConexaoServidorHistorico = Conexao };

        public static Usuario Usuario(int id = 1) =>
            new Usuario { UsuarioID = id, Login = "analista", GruposUsuarioPertence = new System.Collections.ObjectModel.ObservableCollection<int> { 1 } };

        public void Dispose()
        {
            Npgsql.NpgsqlConnection.ClearAllPools();
            MySqlConnector.MySqlConnection.ClearAllPools();
            // A DAL may leave its own connection open; FORCE ends it.
            new DBHelper(_servidor).ExecuteNonQuery("DROP DATABASE " + Conexao.BancoDeDados + (_servidor.Tipo == BancoDeDados.Postgre ? " WITH (FORCE)" : ""));
        }
    }
}
