using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace _solrezo.Caseboard.SEC
{
    /// <summary>
    /// Machine activation, licence-server activation and offline licences. A key or licence is the
    /// Crypto4sec text of its '|' fields (the entities' ToString layout); its ID field carries the
    /// issuer's ECDSA P-256 signature over the other fields, checked against the issuer's public
    /// key. It is accepted only for the machine (or licence server) whose code it names.
    /// </summary>
    public static class Licenca
    {
        /// <summary>
        /// Issuer's public key (SubjectPublicKeyInfo, Base64). Placeholder: no issuer key ships
        /// with the code, so no signature verifies and every key and licence is refused.
        /// </summary>
        private const string ChavePublicaEmissor = "CHAVE_PUBLICA_EMISSOR_PLACEHOLDER";
        private const string ChaveCifraMaquina = "CHAVE_CIFRA_PLACEHOLDER";
        private const string ChaveCifraLicencaOffline = "CHAVE_CRIPTOGRAFIA_PLACEHOLDER";
        private const string ChaveCifraLicenca = "CHAVE_LICENCA_PLACEHOLDER";

        /// <summary>
        /// The machine key that ValidarChaveMaquina last accepted in this run.
        /// </summary>
        private static ChaveAtivacaoMaquina _chaveValidada;

        /// <summary>
        /// This machine's activation code, from its stable identifier and name: the same on every
        /// call and run on one machine.
        /// </summary>
        public static string GeraCodigoAtivacao()
        {
            return Codigo(IdentificadorMaquina(), Environment.MachineName);
        }

        /// <summary>
        /// The licence server's activation code, from its engine, host, port and database: the
        /// fields a LicencaBancoDeLicencas names (Provider, Host, Porta, Database).
        /// </summary>
        public static string GeraCodigoAtivacaoBancoDeLicencas(Conexao conexao)
        {
            return Codigo(conexao.Tipo.ToString(), conexao.Servidor, conexao.Porta, conexao.BancoDeDados);
        }

        /// <summary>
        /// Reads a machine activation key (ChaveAtivacaoMaquina.ToString layout). Null when the
        /// text does not decrypt or parse.
        /// </summary>
        public static ChaveAtivacaoMaquina TranscreveChaveParaLicenca(string chave)
        {
            return Transcrever(chave, ChaveCifraMaquina, 5, c => new ChaveAtivacaoMaquina
            {
                ChaveID = c[0],
                CodigoAtivacao = c[1],
                DataCriacao = DateTime.Parse(c[2], CultureInfo.CurrentCulture),
                VersaoCaseboard = c[3],
                DataValidade = c[4] == "" ? null : DateTime.Parse(c[4], CultureInfo.InvariantCulture)
            });
        }

        /// <summary>
        /// True only for a key signed by the issuer for this machine's code. The key's DataValidade
        /// is left to the version checks of the application.
        /// </summary>
        public static bool ValidarChaveMaquina(ChaveAtivacaoMaquina chave)
        {
            if (chave == null || chave.CodigoAtivacao != GeraCodigoAtivacao()
                || !Assinado(chave.ChaveID, chave.CodigoAtivacao, chave.DataCriacao, chave.VersaoCaseboard, chave.DataValidade))
            {
                return false;
            }
            _chaveValidada = chave;
            return true;
        }

        /// <summary>
        /// True while the machine key accepted in this run still validates.
        /// </summary>
        public static bool ValidarLicencasDeUso()
        {
            return ValidarChaveMaquina(_chaveValidada);
        }

        /// <summary>
        /// Reads an offline licence (LicencaOffline.ToString layout). Null when the text does not
        /// decrypt or parse.
        /// </summary>
        public static LicencaOffline TranscreveChaveParaLicencaOffline(string licenca)
        {
            return Transcrever(licenca, ChaveCifraLicencaOffline, 11, c => new LicencaOffline
            {
                LicencaID = c[0],
                CodigoAtivacao = c[1],
                VersaoCaseboard = LicencaBancoDeLicencas.GetEnumVersaoCaseboard(c[2]),
                DataCriacao = DateTime.Parse(c[3], CultureInfo.CurrentCulture),
                DataExpiracao = DateTime.Parse(c[4], CultureInfo.CurrentCulture),
                FerramentasDisponiveis = c[5],
                Gerada4Sec = c[6] == "T",
                UsuarioID = int.Parse(c[7]),
                Usuario = c[8],
                GrupoDeLicencaID = int.Parse(c[9]),
                ServidorID = c[10]
            });
        }

        /// <summary>
        /// True only for an issuer-signed licence for this machine whose expiry day has not passed.
        /// </summary>
        public static bool ValidarNovaLicencaOffline(LicencaOffline licenca)
        {
            return licenca != null
                && licenca.CodigoAtivacao == GeraCodigoAtivacao()
                && licenca.DataExpiracao.Date >= DateTime.Today
                && Assinado(licenca.LicencaID, licenca.CodigoAtivacao, licenca.VersaoCaseboard, licenca.DataCriacao,
                    licenca.DataExpiracao, licenca.FerramentasDisponiveis, licenca.Gerada4Sec, licenca.UsuarioID,
                    licenca.Usuario, licenca.GrupoDeLicencaID, licenca.ServidorID);
        }

        /// <summary>
        /// Reads a licence-server key (LicencaBancoDeLicencas.ToString layout, 15 fields and a
        /// closing '|'). Null when the text does not decrypt or parse.
        /// </summary>
        public static LicencaBancoDeLicencas TranscreverChaveBancoDeLicencas(string chave)
        {
            return Transcrever(chave, ChaveCifraLicenca, 16, c => new LicencaBancoDeLicencas
            {
                ID = c[0],
                DataHoraCriacao = DateTime.Parse(c[2], CultureInfo.CurrentCulture).Add(TimeSpan.Parse(c[1], CultureInfo.InvariantCulture)),
                DataValidade = DateTime.Parse(c[3], CultureInfo.CurrentCulture),
                DataFimContrato = DateTime.Parse(c[4], CultureInfo.CurrentCulture),
                SiglaCliente = c[5],
                QuantidadeLicencas = int.Parse(c[6]),
                Host = c[7],
                Database = c[8],
                Provider = c[9],
                Porta = c[10],
                Ferramentas = c[11],
                VersaoCaseboard = LicencaBancoDeLicencas.GetEnumVersaoCaseboard(c[12]),
                TipoContrato = c[13] == "P" ? TipoContrato.Perpetuo : (c[13] == "S" ? TipoContrato.SaaS : TipoContrato.Temporario),
                Gerada4Sec = c[14] == "T"
            });
        }

        /// <summary>
        /// Checks a licence-server key against the server's activation code. Returns "0" and true
        /// when accepted; otherwise the reason's code: "1" unreadable key, "2" another server,
        /// "3" expired, "4" not signed by the issuer.
        /// </summary>
        public static (string, bool) ValidarChaveBancoDeLicencas(string codigoAtivacao, LicencaBancoDeLicencas licenca)
        {
            if (licenca == null)
                return ("1", false);
            if (codigoAtivacao != Codigo(licenca.Provider, licenca.Host, licenca.Porta, licenca.Database))
                return ("2", false);
            if (licenca.DataValidade < DateTime.Now)
                return ("3", false);
            if (!Assinado(licenca.ID, licenca.DataHoraCriacao, licenca.DataValidade, licenca.DataFimContrato, licenca.SiglaCliente,
                    licenca.QuantidadeLicencas, licenca.Host, licenca.Database, licenca.Provider, licenca.Porta, licenca.Ferramentas,
                    licenca.VersaoCaseboard, licenca.TipoContrato, licenca.Gerada4Sec))
                return ("4", false);
            return ("0", true);
        }

        /// <summary>
        /// One cell of the licence tables: the encrypted JSON {"value…": type code, "content…":
        /// value}, with random suffixes on the names, as LicencasBO.GetRegistrosBanco reads it.
        /// The type code is the member's value (io "0" user … om "4" decoy … pf "9").
        /// </summary>
        public static string GetJsonLicencaCifrada(string valorCriptografado, TipoRegistroBDLic tipo, Random rnd)
        {
            string codigo = ((int)tipo).ToString(CultureInfo.InvariantCulture);
            var json = new JObject
            {
                ["value" + StringHelper.retornaStringAleatoria(4, rnd)] = codigo,
                ["content" + StringHelper.retornaStringAleatoria(4, rnd)] = valorCriptografado
            };
            return Crypto4sec.Cifrar(json.ToString(Newtonsoft.Json.Formatting.None), ChaveCifraLicenca);
        }

        private static T Transcrever<T>(string texto, string chave, int quantidadeCampos, Func<string[], T> montar) where T : class
        {
            try
            {
                string[] campos = Crypto4sec.Decifrar(texto.Trim(), chave).Split('|');
                return campos.Length == quantidadeCampos ? montar(campos) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static bool Assinado(string assinatura, params object[] campos)
        {
            try
            {
                using (var ecdsa = ECDsa.Create())
                {
                    ecdsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(ChavePublicaEmissor), out _);
                    byte[] dados = Encoding.UTF8.GetBytes(string.Join("|", campos.Select(c => Convert.ToString(c, CultureInfo.InvariantCulture))));
                    return ecdsa.VerifyData(dados, Convert.FromBase64String(assinatura), HashAlgorithmName.SHA256);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string Codigo(params string[] fatos)
        {
            string hex = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(string.Join("|", fatos))), 0, 15);
            return string.Join("-", Enumerable.Range(0, 6).Select(i => hex.Substring(i * 5, 5)));
        }

        private static string IdentificadorMaquina()
        {
            if (OperatingSystem.IsWindows())
            {
                return Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography", "MachineGuid", null) as string;
            }
            return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : null;
        }
    }
}
