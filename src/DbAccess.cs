using System;
using Mono.Data.Sqlite;
using UnityEngine;

/// <summary>
/// Read access to the game's SQLite data file.
/// </summary>
public class DbAccess
{
    private SqliteConnection dbConnection;

    /// <param name="connectionString">"URI=file:" and the path of the database file</param>
    public DbAccess(string connectionString)
    {
        try
        {
            dbConnection = new SqliteConnection(connectionString);
            dbConnection.Open();
        }
        catch (Exception e)
        {
            Debug.LogError("Can't open " + connectionString + ": " + e.Message);
        }
    }

    /// <summary>
    /// Every row of the table, in the order the table stores them.
    /// </summary>
    public SqliteDataReader ReadFullTable(string tableName)
    {
        SqliteCommand command = dbConnection.CreateCommand();
        command.CommandText = "SELECT * FROM \"" + tableName.Replace("\"", "\"\"") + "\" ORDER BY rowid";
        return command.ExecuteReader();
    }

    public void CloseSqlConnection()
    {
        if (dbConnection != null)
        {
            dbConnection.Close();
            dbConnection.Dispose();
        }
        dbConnection = null;
    }
}
