using Npgsql;

namespace drugprice
{
/// <summary>
/// Sends one correction batch to the drug master database.
/// </summary>
internal class SqlExecutor
{
    /// <summary>
    /// Opens a connection from the given connection string and runs the batch as it is, all its
    /// statements in one command, returning the number of rows that the statements updated.
    /// </summary>
    public static int Execute(string connectionString, string sql)
    {
        using (var connection = new NpgsqlConnection(connectionString))
        using (var command = new NpgsqlCommand(sql, connection))
        {
            connection.Open();
            return command.ExecuteNonQuery();
        }
    }
}
}
