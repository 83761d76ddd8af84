// Stand-in for System.Data.OracleClient on .NET 10 (see the csproj): the types and members the EvbeLio library
// calls, on the System.Data.Common bases. No server: Open fails the way a missing listener does.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;

namespace System.Data.OracleClient
{
    public enum OracleType
    {
        DateTime = 6,
        VarChar = 22
    }

    /// <summary>
    /// Carries only the message here; the real exception also has a Code property with the Oracle
    /// error number.
    /// </summary>
    public sealed class OracleException : DbException
    {
        internal OracleException(string mensaje) : base(mensaje) { }
    }

    public sealed class OracleConnection : DbConnection
    {
        private string _cadena = "";
        private ConnectionState _estado = ConnectionState.Closed;

        public OracleConnection() { }
        public OracleConnection(string connectionString) { _cadena = connectionString ?? ""; }

        public override string ConnectionString { get => _cadena; set => _cadena = value ?? ""; }
        public override string Database => "";
        public override string DataSource => "";
        public override string ServerVersion => throw new InvalidOperationException("Conexión cerrada.");
        public override ConnectionState State => _estado;

        /// <summary>No Oracle server can be had: every open fails as when nothing listens at the address.</summary>
        public override void Open()
        {
            throw new OracleException("ORA-12541: TNS:no listener (" + _cadena + ")");
        }

        public override void Close() { _estado = ConnectionState.Closed; }
        public override void ChangeDatabase(string databaseName) => throw new InvalidOperationException("Conexión cerrada.");
        public new OracleCommand CreateCommand() => new OracleCommand { Connection = this };
        protected override DbCommand CreateDbCommand() => CreateCommand();
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new InvalidOperationException("Conexión cerrada.");
    }

    public sealed class OracleCommand : DbCommand
    {
        private readonly OracleParameterCollection _parametros = new OracleParameterCollection();

        public OracleCommand() { }
        public OracleCommand(string commandText) { CommandText = commandText; }
        public OracleCommand(string commandText, OracleConnection connection) { CommandText = commandText; Connection = connection; }

        public override string CommandText { get; set; } = "";
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new OracleConnection Connection { get; set; }
        public new OracleTransaction Transaction { get; set; }
        public new OracleParameterCollection Parameters => _parametros;
        protected override DbConnection DbConnection { get => Connection; set => Connection = (OracleConnection)value; }
        protected override DbParameterCollection DbParameterCollection => _parametros;
        protected override DbTransaction DbTransaction { get => Transaction; set => Transaction = (OracleTransaction)value; }

        public override void Cancel() { }
        public override void Prepare() { }
        /// <summary>
        /// Each execution throws whatever the connection's state, which agrees with the real client
        /// here because Open never succeeds, so the connection is never open.
        /// </summary>
        public override int ExecuteNonQuery() => throw SinConexion();
        public override object ExecuteScalar() => throw SinConexion();
        public new OracleDataReader ExecuteReader() => throw SinConexion();
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => throw SinConexion();
        protected override DbParameter CreateDbParameter() => new OracleParameter();

        private static Exception SinConexion() => new InvalidOperationException("La conexión no está abierta.");
    }

    public sealed class OracleTransaction : DbTransaction
    {
        /// <summary>
        /// With this private constructor and BeginDbTransaction always throwing, no transaction is
        /// ever made, so these members never run.
        /// </summary>
        private OracleTransaction() { }
        public override IsolationLevel IsolationLevel => IsolationLevel.ReadCommitted;
        protected override DbConnection DbConnection => null;
        public override void Commit() { }
        public override void Rollback() { }
    }

    public sealed class OracleParameter : DbParameter
    {
        public OracleParameter() { }
        public OracleParameter(string name, object value) { ParameterName = name; Value = value; }
        public OracleParameter(string name, OracleType oracleType) { ParameterName = name; OracleType = oracleType; }
        public OracleParameter(string name, OracleType oracleType, int size) : this(name, oracleType) { Size = size; }
        public OracleParameter(string name, OracleType oracleType, int size, string srcColumn) : this(name, oracleType, size) { SourceColumn = srcColumn; }

        /// <summary>
        /// OracleType and DbType are kept apart here; in System.Data.OracleClient setting one also
        /// sets the other.
        /// </summary>
        public OracleType OracleType { get; set; } = OracleType.VarChar;
        public override DbType DbType { get; set; } = DbType.String;
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; } = "";
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() { DbType = DbType.String; }
    }

    public sealed class OracleParameterCollection : DbParameterCollection
    {
        private readonly List<OracleParameter> _lista = new List<OracleParameter>();

        public override int Count => _lista.Count;
        public override object SyncRoot => ((ICollection)_lista).SyncRoot;
        public new OracleParameter this[int index] { get => _lista[index]; set => _lista[index] = value; }

        public OracleParameter Add(OracleParameter value) { _lista.Add(value); return value; }
        public override int Add(object value) { _lista.Add((OracleParameter)value); return _lista.Count - 1; }
        public override void AddRange(Array values) { foreach (object v in values) Add(v); }
        public override void Clear() => _lista.Clear();
        public override bool Contains(object value) => _lista.Contains(value as OracleParameter);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)_lista).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => _lista.GetEnumerator();
        public override int IndexOf(object value) => _lista.IndexOf(value as OracleParameter);
        public override int IndexOf(string parameterName) => _lista.FindIndex(p => p.ParameterName == parameterName);
        public override void Insert(int index, object value) => _lista.Insert(index, (OracleParameter)value);
        public override void Remove(object value) => _lista.Remove(value as OracleParameter);
        public override void RemoveAt(int index) => _lista.RemoveAt(index);
        /// <summary>
        /// A name not in the collection makes IndexOf give -1, so this and the by-name GetParameter
        /// and SetParameter throw ArgumentOutOfRangeException from List, where the real collection
        /// throws IndexOutOfRangeException.
        /// </summary>
        public override void RemoveAt(string parameterName) => _lista.RemoveAt(IndexOf(parameterName));
        protected override DbParameter GetParameter(int index) => _lista[index];
        protected override DbParameter GetParameter(string parameterName) => _lista[IndexOf(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => _lista[index] = (OracleParameter)value;
        protected override void SetParameter(string parameterName, DbParameter value) => _lista[IndexOf(parameterName)] = (OracleParameter)value;
    }

    public sealed class OracleDataAdapter : DbDataAdapter
    {
        public OracleDataAdapter() { }
        /// <summary>
        /// DbDataAdapter.Fill opens a closed connection before running the select, so Fill fails
        /// here with the OracleException thrown by Open.
        /// </summary>
        public OracleDataAdapter(OracleCommand selectCommand) { SelectCommand = selectCommand; }

        public new OracleCommand SelectCommand { get => (OracleCommand)base.SelectCommand; set => base.SelectCommand = value; }
    }

    public sealed class OracleCommandBuilder : DbCommandBuilder
    {
        public OracleCommandBuilder() { }
        public OracleCommandBuilder(OracleDataAdapter adapter) { DataAdapter = adapter; }

        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause) { }
        protected override string GetParameterName(int parameterOrdinal) => ":p" + parameterOrdinal;
        protected override string GetParameterName(string parameterName) => ":" + parameterName;
        protected override string GetParameterPlaceholder(int parameterOrdinal) => ":p" + parameterOrdinal;
        /// <summary>
        /// Registers no RowUpdating handler, unlike the real builder, so an adapter's Update gets
        /// no commands built for it by this builder.
        /// </summary>
        protected override void SetRowUpdatingHandler(DbDataAdapter adapter) { }
    }

    /// <summary>Only handed out by a command that ran, which needs an open connection: never built here.</summary>
    public sealed class OracleDataReader : DbDataReader
    {
        private OracleDataReader() { }

        public OracleLob GetOracleLob(int i) => throw new InvalidOperationException();
        public override object this[int ordinal] => throw new InvalidOperationException();
        public override object this[string name] => throw new InvalidOperationException();
        public override int Depth => 0;
        public override int FieldCount => 0;
        public override bool HasRows => false;
        public override bool IsClosed => true;
        public override int RecordsAffected => 0;
        public override bool GetBoolean(int ordinal) => throw new InvalidOperationException();
        public override byte GetByte(int ordinal) => throw new InvalidOperationException();
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => throw new InvalidOperationException();
        public override char GetChar(int ordinal) => throw new InvalidOperationException();
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => throw new InvalidOperationException();
        public override string GetDataTypeName(int ordinal) => throw new InvalidOperationException();
        public override DateTime GetDateTime(int ordinal) => throw new InvalidOperationException();
        public override decimal GetDecimal(int ordinal) => throw new InvalidOperationException();
        public override double GetDouble(int ordinal) => throw new InvalidOperationException();
        public override IEnumerator GetEnumerator() => throw new InvalidOperationException();
        public override Type GetFieldType(int ordinal) => throw new InvalidOperationException();
        public override float GetFloat(int ordinal) => throw new InvalidOperationException();
        public override Guid GetGuid(int ordinal) => throw new InvalidOperationException();
        public override short GetInt16(int ordinal) => throw new InvalidOperationException();
        public override int GetInt32(int ordinal) => throw new InvalidOperationException();
        public override long GetInt64(int ordinal) => throw new InvalidOperationException();
        public override string GetName(int ordinal) => throw new InvalidOperationException();
        public override int GetOrdinal(string name) => throw new InvalidOperationException();
        public override string GetString(int ordinal) => throw new InvalidOperationException();
        public override object GetValue(int ordinal) => throw new InvalidOperationException();
        public override int GetValues(object[] values) => throw new InvalidOperationException();
        public override bool IsDBNull(int ordinal) => throw new InvalidOperationException();
        public override bool NextResult() => false;
        public override bool Read() => false;
    }

    /// <summary>Only read from an OracleDataReader, which is never built here.</summary>
    public sealed class OracleLob : Stream
    {
        private OracleLob() { }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => 0;
        public override long Position { get => 0; set { } }
        public override void Flush() { }
        public override int Read(byte[] buffer, int offset, int count) => throw new InvalidOperationException();
        public override long Seek(long offset, SeekOrigin origin) => throw new InvalidOperationException();
        public override void SetLength(long value) => throw new InvalidOperationException();
        public override void Write(byte[] buffer, int offset, int count) => throw new InvalidOperationException();
    }
}
