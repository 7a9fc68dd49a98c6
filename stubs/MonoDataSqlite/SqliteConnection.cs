// Mono.Data.Sqlite mapped onto Microsoft.Data.Sqlite (the real package): the connection takes
// Mono's "URI=file:<path>" connection string; SqliteCommand and SqliteDataReader are
// Microsoft.Data.Sqlite's own (src/Game.csproj names them with global using aliases).
namespace Mono.Data.Sqlite
{
    public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
    {
        public SqliteConnection(string connectionString) : base(Convert(connectionString)) { }

        static string Convert(string connectionString)
        {
            const string uri = "URI=file:";
            return connectionString != null && connectionString.StartsWith(uri)
                ? "Data Source=" + connectionString.Substring(uri.Length)
                : connectionString;
        }
    }
}
