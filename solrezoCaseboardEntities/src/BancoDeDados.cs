using _solrezo.Languages;
using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Implicit values follow order, so new databases should go at the end; LocalDB = 15 comes
    /// after Spark.
    /// </summary>
    [Serializable]
    public enum BancoDeDados
    {
        Oracle,
        SqlServer,
        Postgre,
        MySQL,
        MariaDB,
        SQLite,
        DB2,
        Firebird,
        Sybase,
        Teradata,
        Access,
        H2,
        Hive,
        OleDb,
        Spark,
        LocalDB,        // Quando a instalação não é a em containeres docker, isto é, SqlServer na máquina local e não em containeres docker
        Impala,
        SybaseIQ,
        Athena,
        SqlServerProvider,
        SqlServer_Client,
        Oracle_Client,
        SQLServer2012,
        MySQL8,
        MySQLODBC,
        AzureSQL,
        OpenEdge,
        NETEZZA,
        BigQuery,
        MSSQLServerAW,
        AccessLocal,
        MySQLDevart,
        OracleODP,
        Dameng,
        Interbase,
        INFORMIX,
        MongoDb,
        BIGDATA,
        ODBC,
        Generico,
        Desconhecido,
        CSV,
        Web,
        CaseReader,
        MetaDados
    }
}
