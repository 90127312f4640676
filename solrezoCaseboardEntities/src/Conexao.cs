/*
 * Builds a provider-specific connection string from one set of connection fields and derives
 * schema prefixes for qualifying object names. ConnectionString calls GetConnectionString on every
 * read. That method branches first on UsarSegurancaIntegrada and then on Tipo, so the same fields
 * can produce very different strings. GetSchema returns a dot-terminated prefix to put before a
 * table name, while GetSchemaPadraoDoBanco returns a bare default schema name when Schema is
 * empty. Nothing is cached, so a property change shows up in the next string or prefix.
 */
using _solrezo.Languages;
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class Conexao
    {
        /// <summary>
        /// Selects the branch in GetConnectionString, GetSchema and GetSchemaPadraoDoBanco. The
        /// enum type shares its name with the string property BancoDeDados, which is why every case
        /// label spells out _solrezo.Caseboard.Entities.BancoDeDados in full.
        /// </summary>
        public BancoDeDados Tipo { get; set; }
        /// <summary>
        /// Its meaning depends on Tipo: a host for most providers, a DSN for the Spark, Impala,
        /// SybaseIQ and Athena integrated strings, the Data Source for SQLite, the Dbq value for
        /// Access, and S3OutputLocation for Athena without integrated security.
        /// </summary>
        public string Servidor { get; set; }
        /// <summary>
        /// Kept as text and inserted as written; a null or empty value drops the port segment
        /// wherever it is guarded. For Athena without integrated security it fills Catalog instead.
        /// </summary>
        public string Porta { get; set; }
        /// <summary>
        /// Usually the database name. For LocalDB it becomes AttachDbFileName, for Hive and Athena
        /// the Schema key, and for Spark without integrated security the HTTPPath key.
        /// </summary>
        public string BancoDeDados { get; set; }
        public string Usuario { get; set; }
        public string Senha { get; set; }
        /// <summary>
        /// Read only by the DB2 string, where it becomes CurrentSchema, and by the two schema
        /// methods below.
        /// </summary>
        public string Schema { get; set; }
        public bool UsarSegurancaIntegrada { get; set; }
        /// <summary>
        /// Recomputed on each access, so two reads around a property change return different
        /// strings.
        /// </summary>
        public string ConnectionString => GetConnectionString();




        private string GetConnectionString()
        {
            // Stays empty if Tipo has no case in the chosen branch. For example, SQLite or MySQL
            // with UsarSegurancaIntegrada true, or LocalDB or SybaseIQ with it false, reach the
            // final return and yield an empty string.
            var outputConnectionString = string.Empty;



            // The integrated branch mostly omits Usuario and Senha, and the other branch embeds
            // them. A Tipo must have a case in the branch that matches this flag to get any
            // string.
            if (UsarSegurancaIntegrada)
            {
                switch (Tipo)
                {
                    case _solrezo.Caseboard.Entities.BancoDeDados.Oracle:
                        if (!string.IsNullOrEmpty(Porta))
                        {
                            // Example: Servidor "h", Porta "p", BancoDeDados "d" gives "DATA
                            // SOURCE=h:p/d;Integrated Security=SSPI;". An empty Porta gives the
                            // form below without ":p".
                            return $"DATA SOURCE={Servidor}:{Porta}/{BancoDeDados};Integrated Security=SSPI;";
                        }
                        else
                        {
                            return $"DATA SOURCE={Servidor}/{BancoDeDados};Integrated Security=SSPI;";
                        }
                    case _solrezo.Caseboard.Entities.BancoDeDados.SqlServer:
                        // The port is joined with a comma. Example: Servidor "s", Porta "p",
                        // BancoDeDados "d" gives "Data Source=s,p;Initial Catalog=d;Integrated
                        // Security=True;". With both empty it gives "Data Source=s;Integrated
                        // Security=True;".
                        outputConnectionString = "Data Source=" + Servidor;

                        if (!string.IsNullOrEmpty(Porta))
                        {
                            outputConnectionString = outputConnectionString + "," + Porta;
                        }

                        if (!string.IsNullOrEmpty(BancoDeDados))
                        {
                            outputConnectionString = outputConnectionString + ";Initial Catalog=" + BancoDeDados;
                        }

                        return outputConnectionString = outputConnectionString + ";Integrated Security=True;";
                    case _solrezo.Caseboard.Entities.BancoDeDados.Postgre:
                        // Each Postgre segment ends with its own ";", so later segments can be
                        // appended without a separator. The fixed timeout and pool settings always
                        // come last.
                        outputConnectionString = "Server=" + Servidor + ";";

                        if (!string.IsNullOrEmpty(Porta))
                        {
                            outputConnectionString = outputConnectionString + "Port=" + Porta + ";";
                        }

                        if (!string.IsNullOrEmpty(BancoDeDados))
                        {
                            outputConnectionString = outputConnectionString + "Database=" + BancoDeDados + ";";
                        }

                        return outputConnectionString = outputConnectionString + "Integrated Security=true;CommandTimeout=120;Pooling=true;MinPoolSize=1;MaxPoolSize=200;ConnectionLifeTime=15;";
                    case _solrezo.Caseboard.Entities.BancoDeDados.Spark:
                        // Under this branch Spark still carries Usuario and Senha inside the DSN
                        // string, unlike the other integrated cases.
                        outputConnectionString = "DSN=" + Servidor + $";UID={Usuario};PWD={Senha}";
                        return outputConnectionString;
                    case _solrezo.Caseboard.Entities.BancoDeDados.Impala:
                        outputConnectionString = $"DSN=" + Servidor + "";
                        return outputConnectionString;
                    case _solrezo.Caseboard.Entities.BancoDeDados.LocalDB:
                        // No emptiness checks here, so every field is inserted as is. BancoDeDados
                        // is passed as AttachDbFileName.
                        return outputConnectionString = "Server=" + Servidor + "; Integrated Security=true; AttachDbFileName=" + BancoDeDados;
                    case _solrezo.Caseboard.Entities.BancoDeDados.SybaseIQ:
                    case _solrezo.Caseboard.Entities.BancoDeDados.Athena:
                        // SybaseIQ and Athena share this DSN-only form. SybaseIQ has no case in
                        // the other branch, so it gets an empty string when UsarSegurancaIntegrada
                        // is false.
                        outputConnectionString = $"DSN={Servidor}";
                        return outputConnectionString;
                }
            }
            else
            {
                switch (Tipo)
                {
                    case _solrezo.Caseboard.Entities.BancoDeDados.Oracle:
                        if (!string.IsNullOrEmpty(Porta))
                        {
                            // Positional placeholders: {0} Servidor, {1} Porta, {2} BancoDeDados,
                            // {3} Usuario, {4} Senha. The variant below drops Porta and shifts the
                            // indices down by one.
                            return string.Format("DATA SOURCE={0}:{1}/{2};USER ID={3};PASSWORD={4};", Servidor, Porta, BancoDeDados, Usuario, Senha);
                        }
                        else
                        {
                            return string.Format("DATA SOURCE={0}/{1};USER ID={2};PASSWORD={3};", Servidor, BancoDeDados, Usuario, Senha);
                        }
                    case _solrezo.Caseboard.Entities.BancoDeDados.SqlServer:
                        // Same comma-port and optional Initial Catalog rules as the integrated
                        // SqlServer case; only the credential tail differs.
                        outputConnectionString = "Data Source=" + Servidor;

                        if (!string.IsNullOrEmpty(Porta))
                        {
                            outputConnectionString = outputConnectionString + "," + Porta;
                        }

                        if (!string.IsNullOrEmpty(BancoDeDados))
                        {
                            outputConnectionString = outputConnectionString + ";Initial Catalog=" + BancoDeDados;
                        }

                        // Usuario and Senha are appended even when empty, producing "User
                        // ID=;Password=;".
                        return outputConnectionString = outputConnectionString + ";User ID=" + Usuario + ";Password=" + Senha + ";";
                    case _solrezo.Caseboard.Entities.BancoDeDados.Postgre:
                        // Same optional Port and Database rules as the integrated Postgre case,
                        // with credentials placed before the shared pool settings.
                        outputConnectionString = "Server=" + Servidor + ";";

                        if (!string.IsNullOrEmpty(Porta))
                        {
                            outputConnectionString = outputConnectionString + "Port=" + Porta + ";";
                        }

                        if (!string.IsNullOrEmpty(BancoDeDados))
                        {
                            outputConnectionString = outputConnectionString + "Database=" + BancoDeDados + ";";
                        }

                        return outputConnectionString = outputConnectionString + "User Id=" + Usuario + ";Password=" + Senha + ";CommandTimeout=120;Pooling=true;MinPoolSize=1;MaxPoolSize=200;ConnectionLifeTime=15;";
                    case _solrezo.Caseboard.Entities.BancoDeDados.SQLite:
                        // Only Servidor is used, with spaces around "=". Every other field is
                        // ignored for SQLite.
                        outputConnectionString = "Data Source = " + Servidor + ";";
                        return outputConnectionString;
                    case _solrezo.Caseboard.Entities.BancoDeDados.MySQL:
                    case _solrezo.Caseboard.Entities.BancoDeDados.MariaDB:
                        // MySQL and MariaDB share one builder. Example: Servidor "s", Porta "p",
                        // BancoDeDados "d", Usuario "u", Senha "w" gives
                        // "Server=s;Port=p;Database=d;Uid=u;Pwd=w;IgnoreCommandTransaction=true;".
                        outputConnectionString = "Server=" + Servidor + ";";

                        if (!string.IsNullOrEmpty(Porta))
                        {
                            outputConnectionString = outputConnectionString + "Port=" + Porta + ";";
                        }

                        if (!string.IsNullOrEmpty(BancoDeDados))
                        {
                            outputConnectionString = outputConnectionString + "Database=" + BancoDeDados + ";";
                        }

                        return outputConnectionString + "Uid=" + Usuario + ";Pwd=" + Senha + ";IgnoreCommandTransaction=true;";
                    case _solrezo.Caseboard.Entities.BancoDeDados.DB2:
                        // Porta is joined to Servidor with a colon without the emptiness check the
                        // other cases use. The optional Database and CurrentSchema segments below
                        // each begin with a space.
                        outputConnectionString = "Server=" + Servidor + ":" + Porta + ";";

                        if (!string.IsNullOrEmpty(BancoDeDados))
                        {
                            outputConnectionString = outputConnectionString + " Database=" + BancoDeDados + ";";
                        }

                        if (!string.IsNullOrEmpty(Schema))
                        {
                            outputConnectionString = outputConnectionString + " CurrentSchema=" + Schema + ";";
                        }

                        return outputConnectionString = outputConnectionString + "UID=" + Usuario + "; PWD=" + Senha + ";";
                    case _solrezo.Caseboard.Entities.BancoDeDados.Sybase:
                        // Same optional-segment pattern as MySQL, but with its own fixed pool
                        // settings: MinPoolSize=50 and ConnectionLifeTime=20 instead of Postgre's
                        // 1 and 15.
                        outputConnectionString = "Data Source=" + Servidor + ";";

                        if (!string.IsNullOrEmpty(Porta))
                        {
                            outputConnectionString = outputConnectionString + "Port=" + Porta + ";";
                        }

                        if (!string.IsNullOrEmpty(BancoDeDados))
                        {
                            outputConnectionString = outputConnectionString + "Database=" + BancoDeDados + ";";
                        }

                        return outputConnectionString = outputConnectionString + "Uid=" + Usuario + ";Pwd=" + Senha + ";CommandTimeout=120;Pooling=true;MinPoolSize=50;MaxPoolSize=200;ConnectionLifeTime=20;";
                    case _solrezo.Caseboard.Entities.BancoDeDados.Access:
                        // Only Servidor and an optional Senha are used; Usuario, Porta and
                        // BancoDeDados play no part for Access.
                        outputConnectionString = "Driver={Microsoft Access Driver (*.mdb, *.accdb)};Dbq=" + Servidor + ";";

                        if (!string.IsNullOrEmpty(Senha))
                        {
                            outputConnectionString = outputConnectionString + "Pwd= " + Senha + ";";
                        }

                        return outputConnectionString;
                    case _solrezo.Caseboard.Entities.BancoDeDados.Hive:
                        // Fixed driver options come first. Each field is appended only when
                        // non-empty, so a Hive entry with nothing filled in returns just this
                        // prefix.
                        outputConnectionString = @"Driver={Cloudera ODBC Driver for Apache Hive}; HiveServerType = 2; ApplySSPWithQueries = 1; AsyncExecPollInterval = 100; HS2AuthMech = 2;";

                        if (!string.IsNullOrEmpty(Servidor))
                        {
                            outputConnectionString = outputConnectionString + "Host = " + Servidor + ";";
                        }

                        if (!string.IsNullOrEmpty(Porta))
                        {
                            outputConnectionString = outputConnectionString + "Port = " + Porta + ";";
                        }

                        if (!string.IsNullOrEmpty(BancoDeDados))
                        {
                            outputConnectionString = outputConnectionString + "Schema = " + BancoDeDados + ";";
                        }

                        if (!string.IsNullOrEmpty(Usuario))
                        {
                            outputConnectionString = outputConnectionString + "UserName = " + Usuario + ";";
                        }

                        if (!string.IsNullOrEmpty(Senha))
                        {
                            outputConnectionString = outputConnectionString + "PWD = " + Senha + ";";
                        }

                        return outputConnectionString;
                    case _solrezo.Caseboard.Entities.BancoDeDados.Teradata:
                        // Only Servidor is required; the User ID and Password segments are each
                        // skipped when empty.
                        outputConnectionString = "Data Source = " + Servidor + ";";

                        if (!string.IsNullOrEmpty(Usuario))
                        {
                            outputConnectionString = outputConnectionString + "User ID=" + Usuario + ";";
                        }

                        if (!string.IsNullOrEmpty(Senha))
                        {
                            outputConnectionString = outputConnectionString + "Password=" + Senha + ";";
                        }

                        return outputConnectionString;
                    case _solrezo.Caseboard.Entities.BancoDeDados.Spark:
                        // Like Hive, every field is optional. Here BancoDeDados feeds HTTPPath
                        // rather than a database name.
                        outputConnectionString = @"Driver={Simba Spark ODBC Driver}; AuthMech=3; ThriftTransport=2; SSL=1;";

                        if (!string.IsNullOrEmpty(Servidor))
                        {
                            outputConnectionString = outputConnectionString + "Host = " + Servidor + ";";
                        }

                        if (!string.IsNullOrEmpty(Porta))
                        {
                            outputConnectionString = outputConnectionString + "Port = " + Porta + ";";
                        }

                        if (!string.IsNullOrEmpty(BancoDeDados))
                        {
                            outputConnectionString = outputConnectionString + "HTTPPath = " + BancoDeDados + ";";
                        }

                        if (!string.IsNullOrEmpty(Usuario))
                        {
                            outputConnectionString = outputConnectionString + "UID = " + Usuario + ";";
                        }

                        if (!string.IsNullOrEmpty(Senha))
                        {
                            outputConnectionString = outputConnectionString + "PWD = " + Senha + ";";
                        }

                        return outputConnectionString;
                    case _solrezo.Caseboard.Entities.BancoDeDados.Impala:
                        // BancoDeDados is not used for Impala; only host, port and credentials are
                        // appended.
                        outputConnectionString = @"Driver={Cloudera ODBC Driver for Impala}; AuthMech=3; UseSASL=0;";

                        if (!string.IsNullOrEmpty(Servidor))
                        {
                            outputConnectionString = outputConnectionString + "Host=" + Servidor + ";";
                        }

                        if (!string.IsNullOrEmpty(Porta))
                        {
                            outputConnectionString = outputConnectionString + "Port=" + Porta + ";";
                        }

                        if (!string.IsNullOrEmpty(Usuario))
                        {
                            outputConnectionString = outputConnectionString + "UID=" + Usuario + ";";
                        }

                        if (!string.IsNullOrEmpty(Senha))
                        {
                            outputConnectionString = outputConnectionString + "PWD=" + Senha + ";";
                        }

                        return outputConnectionString;
                    case _solrezo.Caseboard.Entities.BancoDeDados.Athena:
                        // No credentials are added. The three fields fill S3OutputLocation,
                        // Catalog and Schema, in that order.
                        outputConnectionString = @"Driver={Amazon Athena ODBC (x64)};";

                        if (!string.IsNullOrEmpty(Servidor))
                        {
                            outputConnectionString = outputConnectionString + "S3OutputLocation=" + Servidor + ";";
                        }

                        if (!string.IsNullOrEmpty(Porta))
                        {
                            outputConnectionString = outputConnectionString + "Catalog=" + Porta + ";";
                        }

                        if (!string.IsNullOrEmpty(BancoDeDados))
                        {
                            outputConnectionString = outputConnectionString + "Schema=" + BancoDeDados + ";";
                        }

                        return outputConnectionString;
                }
            }

            // Reached only when the selected switch has no case for Tipo; it returns the empty
            // string set at the start.
            return outputConnectionString;
        }

        /// <summary>
        /// Returns a prefix meant to be concatenated directly with an object name. Example: Tipo
        /// SqlServer with Schema "dbo" gives "dbo."; with Schema empty it gives "".
        /// </summary>
        public string GetSchema()
        {
            switch (Tipo)
            {
                // These five Tipo values ignore Schema and use BancoDeDados instead. For example,
                // MySQL with BancoDeDados "v" gives "v.", and an empty BancoDeDados gives just
                // ".".
                case _solrezo.Caseboard.Entities.BancoDeDados.MySQL:
                case _solrezo.Caseboard.Entities.BancoDeDados.MariaDB:
                case _solrezo.Caseboard.Entities.BancoDeDados.DB2:
                case _solrezo.Caseboard.Entities.BancoDeDados.Spark:
                case _solrezo.Caseboard.Entities.BancoDeDados.Impala:
                    //Os bancos da categoria colunar exigem um prefixo de Banco pq na ODBC o banco não é previamente especificado como outros bancos
                    return BancoDeDados + ".";
            }
            if (string.IsNullOrEmpty(Schema))
                return "";
            return Schema + ".";
        }

        /// <summary>
        /// Consegue o schema padrão do banco caso o mesmo não seja especificado
        /// </summary>
        /// <returns></returns>
        public string GetSchemaPadraoDoBanco()
        {
            // A non-empty Schema always wins over the per-provider defaults below.
            if (!string.IsNullOrEmpty(Schema))
                return Schema;
            switch (Tipo)
            {
                case _solrezo.Caseboard.Entities.BancoDeDados.MySQL:
                    return this.BancoDeDados;
                case _solrezo.Caseboard.Entities.BancoDeDados.Oracle:
                    // Reached only when Schema is null or empty, so this returns that same empty
                    // value.
                    return Schema;
                case _solrezo.Caseboard.Entities.BancoDeDados.SqlServer:
                case _solrezo.Caseboard.Entities.BancoDeDados.LocalDB:
                    return "dbo";
                case _solrezo.Caseboard.Entities.BancoDeDados.Postgre:
                    return "public";
                // Every Tipo not listed, including MariaDB, gets an empty string.
                default:
                    return "";
            }
        }
    }
}
