using _solrezo.Caseboard.Entities;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace _solrezo.Caseboard.SEC
{
    /// <summary>
    /// Symmetric encryption of the program's texts and files (conf.cb8, modelo.cb8, condExp.cb8,
    /// licence records, boards...). AES-256-GCM with a key derived from the caller's key string;
    /// the output is Base64 text: nonce, tag and cipher text.
    /// </summary>
    public static class Crypto4sec
    {
        private const int TamanhoNonce = 12;
        private const int TamanhoTag = 16;

        /// <summary>
        /// Chave usada nos arquivos de conexão (.cbc) que a tela de bancos de dados importa.
        /// </summary>
        private const string ChaveArquivoConexoes = "CHAVE_DE_CRIPTOGRAFIA_AQUI";

        /// <summary>
        /// Encrypts the text with the key. Each call uses a new random nonce, so the same text gives
        /// a different output every time.
        /// </summary>
        public static string Cifrar(string texto, string chave)
        {
            byte[] claro = Encoding.UTF8.GetBytes(texto);
            byte[] saida = new byte[TamanhoNonce + TamanhoTag + claro.Length];
            Span<byte> nonce = saida.AsSpan(0, TamanhoNonce);
            RandomNumberGenerator.Fill(nonce);
            using (var aes = new AesGcm(DerivarChave(chave), TamanhoTag))
            {
                aes.Encrypt(nonce, claro, saida.AsSpan(TamanhoNonce + TamanhoTag), saida.AsSpan(TamanhoNonce, TamanhoTag));
            }
            return Convert.ToBase64String(saida);
        }

        /// <summary>
        /// Reads back what Cifrar wrote; empty text reads as empty text. Text that is not Base64
        /// throws FormatException; a wrong key, or text that was cut or changed, throws
        /// CryptographicException.
        /// </summary>
        public static string Decifrar(string textoCifrado, string chave)
        {
            if (textoCifrado == "")
                return "";
            byte[] entrada = Convert.FromBase64String(textoCifrado);
            if (entrada.Length < TamanhoNonce + TamanhoTag)
            {
                throw new CryptographicException("Texto cifrado inválido");
            }
            byte[] claro = new byte[entrada.Length - TamanhoNonce - TamanhoTag];
            using (var aes = new AesGcm(DerivarChave(chave), TamanhoTag))
            {
                aes.Decrypt(entrada.AsSpan(0, TamanhoNonce), entrada.AsSpan(TamanhoNonce + TamanhoTag), entrada.AsSpan(TamanhoNonce, TamanhoTag), claro);
            }
            return Encoding.UTF8.GetString(claro);
        }

        /// <summary>
        /// Saves one connection profile as an encrypted .cbc file, in the form the connection import
        /// reads. Returns 1 on success; otherwise 0, with the error in retorno.
        /// </summary>
        public static int TrySaveEncryptedCaseboardFile(out string retorno, string fileName, ConexaoCaseboard conexao)
        {
            return TrySave(out retorno, fileName, () => SerializarConexaoCaseboard(conexao));
        }

        /// <summary>
        /// Saves a list of connection profiles, wrapped under "lista" as the import expects.
        /// </summary>
        public static int TrySaveEncryptedCaseboardFile(out string retorno, string fileName, ObservableCollection<ConexaoCaseboard> conexoes)
        {
            return TrySave(out retorno, fileName, () =>
            {
                var lista = new JArray();
                foreach (var conexao in conexoes)
                {
                    lista.Add(SerializarConexaoCaseboard(conexao));
                }
                return new JObject { ["lista"] = lista };
            });
        }

        private static int TrySave(out string retorno, string fileName, Func<JObject> conteudo)
        {
            try
            {
                File.WriteAllText(fileName, Cifrar(conteudo().ToString(), ChaveArquivoConexoes));
                retorno = fileName;
                return 1;
            }
            catch (Exception ex)
            {
                retorno = ex.Message;
                return 0;
            }
        }

        private static JObject SerializarConexaoCaseboard(ConexaoCaseboard conexao)
        {
            return new JObject
            {
                ["Default"] = conexao.Default.ToString(),
                ["NomeConexao"] = conexao.NomeConexao,
                ["ConexaoServidorAnalise"] = SerializarConexao(conexao.ConexaoServidorAnalise),
                ["ConexaoServidorHistorico"] = SerializarConexao(conexao.ConexaoServidorHistorico)
            };
        }

        private static JObject SerializarConexao(Conexao conexao)
        {
            return new JObject
            {
                ["Tipo"] = (int)conexao.Tipo,
                ["Servidor"] = conexao.Servidor,
                ["Usuario"] = conexao.Usuario,
                ["Senha"] = conexao.Senha,
                ["UsarSegurancaIntegrada"] = conexao.UsarSegurancaIntegrada,
                ["Schema"] = conexao.Schema,
                ["Porta"] = conexao.Porta,
                ["BancoDeDados"] = conexao.BancoDeDados
            };
        }

        private static byte[] DerivarChave(string chave)
        {
            return SHA256.HashData(Encoding.UTF8.GetBytes(chave));
        }
    }
}
