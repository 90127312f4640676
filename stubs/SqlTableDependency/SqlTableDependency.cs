// Stand-in for SqlTableDependency (not served): SQL Server table-change notifications through Service Broker.
// The notification service is not rebuilt: Start and Stop run, and no change is raised.
using System;

namespace TableDependency.SqlClient.Base.Enums
{
    public enum ChangeType { None, Delete, Insert, Update }

    public enum DmlTriggerType { All, Delete, Insert, Update }
}

namespace TableDependency.SqlClient.Base.EventArgs
{
    using TableDependency.SqlClient.Base.Enums;

    public class RecordChangedEventArgs<T> : System.EventArgs where T : class, new()
    {
        public RecordChangedEventArgs(T entity, ChangeType changeType)
        {
            Entity = entity;
            ChangeType = changeType;
        }

        public T Entity { get; }
        public ChangeType ChangeType { get; }
    }
}

namespace TableDependency.SqlClient
{
    using TableDependency.SqlClient.Base.Enums;
    using TableDependency.SqlClient.Base.EventArgs;

    public delegate void ChangedEventHandler<T>(object sender, RecordChangedEventArgs<T> e) where T : class, new();

    public class SqlTableDependency<T> : IDisposable where T : class, new()
    {
        public SqlTableDependency(string connectionString, string tableName = null, string schemaName = null,
            object mapper = null, object updateOf = null, object filter = null,
            DmlTriggerType notifyOn = DmlTriggerType.All, bool executeUserPermissionCheck = true)
        {
            ConnectionString = connectionString;
            TableName = tableName ?? typeof(T).Name;
            SchemaName = schemaName;
        }

        public string ConnectionString { get; }
        public string TableName { get; }
        public string SchemaName { get; }

        public event ChangedEventHandler<T> OnChanged;

        public void Start(int timeOut = 120, int watchDogTimeOut = 180) { }

        public void Stop() { }

        public void Dispose() => Stop();
    }
}
