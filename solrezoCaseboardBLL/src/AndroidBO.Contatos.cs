/*
 * Builds the device's contact list, dispositivo.Contatos, from the SQLite files registered under
 * ListaArquivosDados["Contatos"]. It also offers two count helpers that ask AndroidDAL how many
 * rows an extraction will produce. Each entry point opens a DBHelper connection for its file and
 * hands it to AndroidDAL, which returns a DataTable. Every row then becomes a ContatoExplorador
 * with its ContatoTelefones, appended to the shared list. Ids continue from the list's current
 * Count plus one, so readers run one after another form one running sequence: with 3 contacts
 * already present, the next one gets Id 4.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace _solrezo.Caseboard.BLL
{
    public partial class AndroidBO
    {
        /// <summary>
        /// Pega a contagem total de contatos google que serão extraídos
        /// </summary>
        /// <param name="arquivoBD"></param>
        /// <returns>
        /// Quantidade integer de arquivos que serão extraídos
        /// </returns>
        public static int GetContatosGoogleContador(string arquivoBD)
        {
            // A null or empty path throws a bare Exception, and the catch only rethrows, so that
            // exception and any raised inside AndroidDAL reach the caller unchanged.
            try
            {
                if (string.IsNullOrEmpty(arquivoBD))
                {
                    throw new Exception();
                }

                int qntContatos = new AndroidDAL(arquivoBD).GetContatosGoogleContador();
                return qntContatos;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads every file under the "Nativo" key and dispatches by file name. contacts2.db and
        /// bugle_db each have their own reader; a file with any other name is opened and closed
        /// without being read. The list is created when null because both readers take their
        /// starting Id from dispositivo.Contatos.Count.
        /// </summary>
        private static void GetContatosNativo(Dispositivo dispositivo)
        {
            if (dispositivo.Contatos == null){
                dispositivo.Contatos = new List<ContatoExplorador>();
            }
            if (!dispositivo.ListaArquivosDados["Contatos"].ContainsKey("Nativo")){
                return;
            }
            if (!dispositivo.ListaArquivosDados["Contatos"]["Nativo"].Any())
            {
                return;
            }
            foreach (FileInfo arquivo in dispositivo.ListaArquivosDados["Contatos"]["Nativo"])
            {
                ///-- Conecta ao BD sqlite
                DBHelper banco = new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(arquivo));
                // A failure in one file only skips that file through continue; finally still
                // closes the connection, and contacts already added from earlier files are kept.
                try
                {
                    AndroidDAL dal = new AndroidDAL(banco);
                    if (arquivo.Name == "contacts2.db")
                    {
                        GetContatosNativoContacts(dispositivo, dal, arquivo);
                    }
                    else if (arquivo.Name == "bugle_db")
                    {
                        GetContatosNativoBugle(dispositivo, dal, arquivo);
                    }
                }
                catch (Exception)
                {
                    continue;
                }
                finally
                {
                    if (banco.ConexaoStatus == ConnectionState.Open)
                    {
                        banco.ConexaoFechar();
                    }
                }
            }           
        }

        /// <summary>
        /// Each row of the contacts query becomes one contact whose phones arrive together in the
        /// telefones column as a comma-separated string; Ids start at the current Count plus one.
        /// </summary>
        private static void GetContatosNativoContacts(Dispositivo dispositivo, AndroidDAL dal, FileInfo arquivo)
        {
            int contador = dispositivo.Contatos.Count + 1;
            DataTable table = dal.GetContatosNativoContacts();
            foreach (DataRow item in table.Rows)
            {
                int contato_id = Convert.ToInt32(item["contact_id"]);
                ContatoExplorador contato = new ContatoExplorador();
                contato.Id = contador;
                contato.Identificador = item["lookup"].ToString();
                contato.Nome = item["display_name"].ToString();

                int contador_fone = 1;
                // Splitting "111,222" gives two phone entries. An empty column still yields one
                // entry with an empty Numero, because Split on an empty string returns a single
                // empty element.
                string[] telefones = item["telefones"].ToString().Split(",");
                foreach (var tel in telefones)
                {
                    contato.Numeros.Add(new ContatoTelefones
                    {
                        Id = contador_fone,
                        Tipo = Lang.Label("Telefone"),
                        Numero = tel,
                        ArquivoOrigem = arquivo.Name,
                        Origem = "Google"

                    });
                }
                contato.Numero = GetTelefonesContatosGoogleString(contato.Numeros);

                contato.UltimoContato = (item["last_time_contacted"] == DBNull.Value) ?
                    null :
                    IphoneBO.DataFromUnixEpoch(Convert.ToDouble(item["last_time_contacted"]), 1970, 1000);

                contato.UltimaAlteracao = (item["contact_last_updated_timestamp"] == DBNull.Value) ?
                    null :
                    IphoneBO.DataFromUnixEpoch(Convert.ToDouble(item["contact_last_updated_timestamp"]), 1970, 1000);

                contato.Tipo = Lang.Label("Telefone");
                contato.Origem = "Google";
                contato.ArquivoOrigem= arquivo.Name;
                contador++;
                dispositivo.Contatos.Add(contato);
            }
        }


        /// <summary>
        /// Each row of the bugle_db query yields one contact with exactly one phone. That phone is
        /// the normalized_destination column reduced to digits by SomenteNumeros, and it fills both
        /// Numero and the single ContatoTelefones entry. No Identificador is set by this reader.
        /// </summary>
        private static void GetContatosNativoBugle(Dispositivo dispositivo, AndroidDAL dal, FileInfo arquivo)
        {
            int contador = dispositivo.Contatos.Count + 1;
            DataTable table = dal.GetContatosNativoBugle();
            foreach (DataRow item in table.Rows)
            {
                int contato_id = Convert.ToInt32(item["contact_id"]);
                ContatoExplorador contato = new ContatoExplorador();
                contato.Id = contador;
                // DataRow's indexer returns DBNull rather than null, so the ?. does not
                // short-circuit here, and a DBNull name becomes an empty string through
                // DBNull.ToString().
                contato.Nome = item["full_name"]?.ToString();                

                contato.Numero = StringHelper.SomenteNumeros(item["normalized_destination"]?.ToString());
                contato.Numeros.Add(new ContatoTelefones
                {
                    Id =1,
                    Tipo = Lang.Label("Telefone"),
                    Numero = contato.Numero,
                    ArquivoOrigem = arquivo.Name,
                    Origem = "Google"

                });

                contato.Tipo = Lang.Label("Telefone");
                contato.Origem = Lang.Label("Google");
                contato.ArquivoOrigem = arquivo.Name;
                contador++;
                dispositivo.Contatos.Add(contato);
            }
        }

        /// <summary>
        /// Pega os contatos no celular do dono dos dados e inclui na lista de contatos para o relatório
        /// </summary>
        /// <param name="dispositivo"></param>
        public static void GetContatosDispositivo(Dispositivo dispositivo)
        {
            //--> Verifica se existem arquivos com os contatos do dispositivo
            if (!dispositivo.ListaArquivosDados["Contatos"].ContainsKey("Dispositivo")){
                return;
            }
            if (!dispositivo.ListaArquivosDados["Contatos"]["Dispositivo"].Any()){
                return;
            }
            // Only the first file under "Dispositivo" is read; any further files are ignored.
            FileInfo arquivo = dispositivo.ListaArquivosDados["Contatos"]["Dispositivo"].FirstOrDefault();
            if (arquivo != null)
            {
                ///-- Conecta ao BD sqlite
                DBHelper banco = new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(arquivo.FullName));
                // Unlike GetContatosNativo, this method does not create dispositivo.Contatos, so a
                // null list fails at Count and the catch returns with nothing added. Any other
                // error likewise ends the whole read while keeping the contacts already appended.
                try
                {
                    AndroidDAL dal = new AndroidDAL(banco);
                    int contador = dispositivo.Contatos.Count + 1;
                    DataTable table = dal.GetContatosDispositivo();
                    foreach (DataRow item in table.Rows)
                    {
                        int contato_id = Convert.ToInt32(item["contact_id"]);
                        // ArquivoOrigem stores the full path here, whereas the other contact
                        // readers store only the file name. Both dates are left null.
                        ContatoExplorador contato = new()
                        {
                            Id = contador,
                            Identificador = item["lookup_key"].ToString(),
                            Nome = item["display_name"].ToString(),

                            UltimoContato = null,
                            UltimaAlteracao = null,
                            ArquivoOrigem = arquivo.FullName,
                            Origem = Lang.Label("Dispositivo")
                        };

                        // Phones come from a second query keyed by contact_id and fill
                        // contato.Numeros. Numero then joins them with newlines, and Tipo copies
                        // the first phone's label, or is null when the contact has no phones.
                        GetListaTelefonesTelefone(dal, contato, contato_id);
                        contato.Numero = GetTelefonesString(contato.Numeros);
                        contato.Tipo = contato.Numeros.FirstOrDefault()?.Tipo;
                            
                        dispositivo.Contatos.Add(contato);
                        contador++;
                    }
                    dal = null;
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    // finally runs both on success and after the return in catch, so the
                    // connection is closed either way.
                    if (banco.ConexaoStatus == ConnectionState.Open)
                    {
                        banco.ConexaoFechar();
                    }
                    banco = null;
                }
            }

        }

        /// <summary>
        /// Método para buscar a lista de contatos no celular do dono dos dados
        /// </summary>
        /// <param name="dal"></param>
        /// <param name="contato"></param>
        /// <param name="idContato"></param>
        /// <returns></returns>
        private static void GetListaTelefonesTelefone(AndroidDAL dal, ContatoExplorador contato, int idContato)
        {
            // Any failure in the query or in a row is swallowed, leaving the contact with the
            // phones added before it. Each phone keeps the raw value in NumeroOriginal and a
            // digits-only copy in Numero, which the call readers later compare against. Ids
            // restart at 1 for every contact.
            try
            {
                int contador = 1;
                DataTable tabelaTelefones = dal.GetListaTelefonesTelefone(idContato);
                foreach (DataRow item in tabelaTelefones.Rows)
                {
                    ContatoTelefones objContatoTelefones = new ContatoTelefones();
                    objContatoTelefones.Id = contador;
                    objContatoTelefones.NumeroOriginal = Convert.ToString(item["phone"]);
                    objContatoTelefones.Numero = StringHelper.SomenteNumeros(objContatoTelefones.NumeroOriginal);
                    objContatoTelefones.Tipo = Convert.ToString(item["label"]);
                    // The origin is the full path built from dal.Conexao.Servidor, the value the
                    // DAL connection was opened with.
                    objContatoTelefones.ArquivoOrigem = new FileInfo(dal.Conexao.Servidor).FullName;
                    contato.Numeros.Add(objContatoTelefones);
                    contador++;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Método para buscar os telefones de um contato e concatená-los em uma string
        /// </summary>
        /// <param name="listaTelefones"></param>
        /// <returns></returns>
        private static string GetTelefonesString(List<ContatoTelefones> listaTelefones)
        {
            // Joins the numbers with newlines. While the result is still empty, the next number
            // replaces it instead of being appended, so ["", "123", "456"] gives "123\n456" with
            // no leading newline. An empty list returns an empty string.
            string retorno = string.Empty;
            foreach (var telefone in listaTelefones)
            {
                if (string.IsNullOrEmpty(retorno)){
                    retorno = telefone.Numero;
                }
                else{
                    retorno = retorno + "\n" + telefone.Numero;
                }
            }
            return retorno;
        }

        /// <summary>
        /// Pega a contagem total de contatos no dispositivo (telefone do dono dos dados) que serão extraídos
        /// </summary>
        /// <param name="arquivoBD"></param>
        /// <returns>
        /// Quantidade integer de arquivos que serão extraídos
        /// </returns>
        public static int GetcontatosTelefoneContador(string arquivoBD)
        {
            // Same contract as GetContatosGoogleContador: a bare Exception on a null or empty
            // path, and every error rethrown unchanged.
            try
            {
                if (string.IsNullOrEmpty(arquivoBD))
                {
                    throw new Exception();
                }

                int qntContatos = new AndroidDAL(arquivoBD).GetcontatosTelefoneContador();
                return qntContatos;
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Reads only the first file under "Telegram". The list is created when null because
        /// contact Ids are based on its Count.
        /// </summary>
        private static void GetContatosTelegram(Dispositivo dispositivo)
        {

            if (dispositivo.Contatos == null)
            {
                dispositivo.Contatos = new List<ContatoExplorador>();
            }
            if (!dispositivo.ListaArquivosDados["Contatos"].ContainsKey("Telegram"))
            {
                return;
            }
            if (!dispositivo.ListaArquivosDados["Contatos"]["Telegram"].Any())
            {
                return;
            }
            if (dispositivo.ListaArquivosDados["Contatos"]["Telegram"].FirstOrDefault() == null)
            {
                return;
            }


            FileInfo arquivo = dispositivo.ListaArquivosDados["Contatos"]["Telegram"].FirstOrDefault();

            ///-- Conecta ao BD sqlite
            DBHelper banco = new(BancoDeDadosHelper.CriarConexaoSQLite(arquivo.FullName));
            try
            {
                AndroidDAL dal = new AndroidDAL(banco);

                int contador = dispositivo.Contatos.Count + 1;
                DataTable table = dal.GetContatosTelegram();
                foreach (DataRow item in table.Rows)
                {
                    // Identificador holds the row's key column, and the next call uses it as the
                    // lookup key for this contact's phones, so it must be set first.
                    ContatoExplorador contato = new()
                    {
                        Id = contador,
                        Nome = item["nome"]?.ToString(),
                        Identificador = item["key"]?.ToString(),
                    };

                    contato.Numeros =
                        GetContatosTelegramNumeros(dal, arquivo.Name, contato.Identificador);

                    // Numero shows only the first phone, or null when the contact has none; Tipo
                    // is not set by this reader.
                    contato.Numero = contato.Numeros.FirstOrDefault()?.Numero;
                    contato.Origem = Lang.Label("Telegram");
                    contato.ArquivoOrigem = arquivo.Name;
                    dispositivo.Contatos.Add(contato);
                    contador++;
                }
            }
            catch (Exception)
            {
                // An error ends the read but keeps the contacts already added; finally closes the
                // connection in both cases.
                return;
            }
            finally
            {
                if (banco.ConexaoStatus == ConnectionState.Open)
                {
                    banco.ConexaoFechar();
                }
            }
        }


        /// <summary>
        /// Pega os telefones do contato informado
        /// </summary>
        /// <param name="dal">Objeto de acesso a dados</param>
        /// <param name="nomeArquivo">Nome do arquivo de origem para preenchimento no contato</param>
        /// <param name="key">Será usado compor a consulta</param>
        /// <returns></returns>
        private static List<ContatoTelefones> GetContatosTelegramNumeros(AndroidDAL dal, string nomeArquivo, string key)
        {
            // The list is created before the try so both paths can return it; on failure the
            // caller gets the phones collected so far, possibly none. Ids follow the list size (1,
            // 2, 3). Numero takes the sphone column as stored, without SomenteNumeros, while
            // NumeroOriginal keeps the phone column.
            var lista = new List<ContatoTelefones>();
            try
            {
                DataTable table = dal.GetContatosTelegramumeros(key);                
                foreach (DataRow item in table.Rows)
                {
                    ContatoTelefones telefone = new()
                    {
                        Id = lista.Count + 1,
                        NumeroOriginal = item["phone"].ToString(),
                        Numero = item["sphone"].ToString(),
                        Tipo = Lang.Label("Telefone"),
                        Origem = Lang.Label("Telegram"),
                        ArquivoOrigem = nomeArquivo
                    };
                    lista.Add(telefone);
                }
                return lista;
            }
            catch (Exception)
            {
                return lista;
            }
        }


    } // Fim da classe
} // Fim do namespace
