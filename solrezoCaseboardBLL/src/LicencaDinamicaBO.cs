using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;
using Newtonsoft.Json;

namespace _solrezo.Caseboard.BLL
{
    /// <summary>
    /// Dynamic licences in use, kept in the licence server's validation table (LicencaDinamicaDAL).
    /// Each row's val01 is either a licence, ciphered as the licence records of LicencasBO are, or
    /// random text of the same kind (a decoy); writes change a decoy too, so the changed row is not
    /// the only one that changes.
    /// </summary>
    public class LicencaDinamicaBO
    {
        private const string ChaveLicenca = "CHAVE_LICENCA_PLACEHOLDER";

        /// <summary>
        /// Every row: one that deciphers to a LicencaDinamica is that licence (tipo ld), any other a
        /// decoy (om). ChavePrimaria is the row's val01, the only column the table has.
        /// </summary>
        public static List<RegistroServidorLicenca> GetRegistrosBanco(Conexao conexao)
        {
            var registros = new List<RegistroServidorLicenca>();
            foreach (DataRow row in new LicencaDinamicaDAL(conexao).GetLicencasDinamicasBanco().Rows)
            {
                string valor = row[0].ToString();
                var registro = new RegistroServidorLicenca { Tipo = TipoRegistroBDLic.om, ChavePrimaria = valor, TamanhoRegistro = valor.Length };
                try
                {
                    registro.Objeto = JsonConvert.DeserializeObject<LicencaDinamica>(Crypto4sec.Decifrar(valor, ChaveLicenca));
                }
                catch { } // random text does not decipher
                if (registro.Objeto is LicencaDinamica)
                    registro.Tipo = TipoRegistroBDLic.ld;
                registros.Add(registro);
            }
            return registros;
        }

        public static void InserirLicencaDinamica(Conexao conexao, LicencaDinamica licenca)
        {
            Executar(conexao, "INSERT INTO {0}validation (val01) VALUES (:pnovo)", Cifrar(licenca), null);
        }

        /// <summary>Rewrites the licence's row (found by machine code and user, as LicencaDinamicaHelper finds a licence) and the given decoy row.</summary>
        public static void AtualizarLicencaDinamica(Conexao conexao, LicencaDinamica licenca, string registroAleatorio)
        {
            string atual = GetRegistrosBanco(conexao).FirstOrDefault(r => r.Objeto is LicencaDinamica lic && lic.CodigoMaquina == licenca.CodigoMaquina && lic.Usuario == licenca.Usuario)?.ChavePrimaria;
            if (atual != null)
                Executar(conexao, "UPDATE {0}validation SET val01 = :pnovo WHERE val01 = :patual", Cifrar(licenca), atual);
            TrocarAleatorio(conexao, registroAleatorio);
        }

        /// <summary>Gives the licence back: its row becomes random text of the same length, as a decoy.</summary>
        public static void FinalizarUsoLicenca(Conexao conexao, LicencaDinamica licenca, List<string> registrosAleatorios)
        {
            if (licenca == null)
                return;
            string atual = GetRegistrosBanco(conexao).FirstOrDefault(r => r.Objeto is LicencaDinamica lic && lic.CodigoMaquina == licenca.CodigoMaquina && lic.Usuario == licenca.Usuario)?.ChavePrimaria;
            TrocarAleatorio(conexao, atual);
            TrocarAleatorio(conexao, registrosAleatorios?.OrderBy(x => Guid.NewGuid()).FirstOrDefault());
        }

        private static string Cifrar(LicencaDinamica licenca) => Crypto4sec.Cifrar(JsonConvert.SerializeObject(licenca), ChaveLicenca);

        private static void TrocarAleatorio(Conexao conexao, string registro)
        {
            if (!string.IsNullOrEmpty(registro))
                Executar(conexao, "UPDATE {0}validation SET val01 = :pnovo WHERE val01 = :patual", StringHelper.retornaStringAleatoria(registro.Length, new Random()), registro);
        }

        private static void Executar(Conexao conexao, string sql, string novo, string atual)
        {
            string schema = string.IsNullOrEmpty(conexao.Schema) ? "" : conexao.Schema + ".";
            var parametros = new List<DBHelper.Parametro> { new DBHelper.Parametro("pnovo", novo) };
            if (atual != null)
                parametros.Add(new DBHelper.Parametro("patual", atual));
            new DBHelper(conexao).ExecuteNonQuery(string.Format(sql, schema), parametros);
        }
    }
}
