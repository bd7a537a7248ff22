// Stand-in for Mono.Data.Sqlite (not served here): connection, command, parameters and reader as the
// program calls them, handing the SQL on unchanged to Microsoft.Data.Sqlite.
using System.Data;
using System.Data.Common;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    public class SqliteConnection
    {
        private readonly Ms.SqliteConnection conn;

        public SqliteConnection(string connectionString)
        {
            // The string is passed on as is. Microsoft.Data.Sqlite throws on keywords it does not
            // know, such as Version=3, which Mono.Data.Sqlite accepts.
            conn = new Ms.SqliteConnection(connectionString);
        }

        public ConnectionState State
        {
            get { return conn.State; }
        }

        public void Open()
        {
            conn.Open();
        }

        public void Close()
        {
            conn.Close();
        }

        public SqliteCommand CreateCommand()
        {
            return new SqliteCommand(conn.CreateCommand());
        }
    }

    public class SqliteCommand
    {
        private readonly Ms.SqliteCommand cmd;

        internal SqliteCommand(Ms.SqliteCommand cmd)
        {
            this.cmd = cmd;
            Parameters = new SqliteParameterCollection(cmd.Parameters);
        }

        public string CommandText
        {
            get { return cmd.CommandText; }
            set { cmd.CommandText = value; }
        }

        public SqliteParameterCollection Parameters { get; }

        public SqliteDataReader ExecuteReader()
        {
            return new SqliteDataReader(cmd.ExecuteReader());
        }

        public int ExecuteNonQuery()
        {
            return cmd.ExecuteNonQuery();
        }

        public void Dispose()
        {
            cmd.Dispose();
        }
    }

    public class SqliteParameterCollection
    {
        private readonly Ms.SqliteParameterCollection parameters;

        internal SqliteParameterCollection(Ms.SqliteParameterCollection parameters)
        {
            this.parameters = parameters;
        }

        public DbParameter Add(string parameterName, DbType dbType)
        {
            var p = new Ms.SqliteParameter { ParameterName = parameterName, DbType = dbType };
            parameters.Add(p);
            return p;
        }
    }

    /// <summary>
    /// This stub has no Close or Dispose, so the wrapped reader stays open until it is collected.
    /// Mono's reader has both.
    /// </summary>
    public class SqliteDataReader
    {
        private readonly Ms.SqliteDataReader reader;

        internal SqliteDataReader(Ms.SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public bool HasRows
        {
            get { return reader.HasRows; }
        }

        public bool Read()
        {
            return reader.Read();
        }

        public int GetInt32(int i)
        {
            return reader.GetInt32(i);
        }
    }
}
