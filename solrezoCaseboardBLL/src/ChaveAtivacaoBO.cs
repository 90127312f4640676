/*
 * Produces an encrypted machine activation key. A ChaveAtivacaoMaquina is filled with a random
 * five-character id, the given code, the current local time and the licence's version string. Its
 * ToString text is then passed to Crypto4sec.Cifrar.
 */
using System;
using System.Linq;
using _solrezo.UTILS;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.BLL
{
    public class ChaveAtivacaoBO
    {
        #region GerarChavesAtivacaoMaquina

        public static string GerarChaveAtivacaoMaquinaFromJson(string codigoAtivacao, LicencaBancoDeLicencas licenca)
        {
            var chaveAtivacao = new ChaveAtivacaoMaquina();
            // The five characters come from StringHelper.retornaStringAleatoria, using a Random
            // instance created for this call.
            chaveAtivacao.ChaveID = StringHelper.retornaStringAleatoria(5, new Random());
            chaveAtivacao.CodigoAtivacao = codigoAtivacao;
            // DateTime.Now gives local time, not UTC.
            chaveAtivacao.DataCriacao = DateTime.Now;
            chaveAtivacao.VersaoCaseboard = LicencaBancoDeLicencas.GetStringVersaoCaseboard(licenca.VersaoCaseboard);

            // The cipher encrypts the ToString output, so the key's content depends on how
            // ChaveAtivacaoMaquina formats itself.
            return Crypto4sec.Cifrar(chaveAtivacao.ToString(),"CHAVE_CIFRA_PLACEHOLDER");
        }
        public static string GerarGetChaveAtivacaoServidorFromJson(LicencaBancoDeLicencas licenca)
        {
            return "";
        }
        #endregion

        /// <summary>
        /// The date is split on '|' and read as day, month and year at indices 0, 1 and 2. The time
        /// is split on ':' and indices 2, 1 and 0 become hour, minute and second. Non-numeric parts
        /// make int.Parse throw. Fewer than three parts throws IndexOutOfRangeException.
        /// </summary>
        private static DateTime ConverteDataHoraToDateTime(string data, string hora)
        {
            int[] dataArray = data.Split('|').Select(n => int.Parse(n)).ToArray();
            int[] horaArray = hora.Split(':').Select(n => int.Parse(n)).ToArray();

            var retorno = new DateTime(dataArray[2], dataArray[1], dataArray[0], horaArray[2], horaArray[1], horaArray[0]);

            return retorno;
        }
    }
}
