/*
 * Checks each correction batch by seeding a table through Query, running the batch with
 * SqlExecutor.Execute and the App.config connection string, then reading rows back. The tables are
 * shared state, so each test empties and reseeds its own table first, which keeps the result
 * independent of test order. Each test also seeds one row the batch does not name and expects that
 * row to stay as seeded.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Npgsql;
using Xunit;

namespace drugprice
{
/// <summary>
/// Runs each correction batch through SqlExecutor, as MainWindow does, against the stand-in
/// database of stubs/; one class, so that the tests don't race on the shared tables.
/// </summary>
public class BatchTests
{
    /// <summary>The connection string that MainWindow reads, from the same App.config.</summary>
    static readonly string ConnectionString = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "App.config"))
        .Descendants("add").Single(add => (string)add.Attribute("name") == "yakuzai").Attribute("connectionString").Value;

    /// <summary>
    /// This JAN is seeded next to the matched JANs in the YYAKUZUI1 and YYAKUZUI4 tests. Its row is
    /// expected to come out of every batch unchanged.
    /// </summary>
    const decimal Unlisted = 1111111111111m;

    /// <summary>Runs one statement with $1, $2... bound to the values; returns its first row, or null.</summary>
    static object[] Query(string sql, params object[] values)
    {
        using var connection = new NpgsqlConnection(ConnectionString);
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection);
        // The parameters have no names, so they bind by position: the first value goes to $1, the
        // second to $2, and so on.
        foreach (var value in values)
            command.Parameters.Add(new NpgsqlParameter { Value = value });
        using var reader = command.ExecuteReader();
        // A DELETE or INSERT returns no row, so Query gives null here and seeding callers ignore
        // the result.
        if (!reader.Read())
            return null;
        var row = new object[reader.FieldCount];
        reader.GetValues(row);
        return row;
    }

    /// <summary>
    /// Clears YYAKUZUI4 so rows from an earlier test cannot leak in. It then inserts one row per
    /// JAN with zero quantities, 'x' codes and BARAKBN 1.
    /// </summary>
    static void SeedYakuzui4(params decimal[] jans)
    {
        Query("DELETE FROM YYAKUZUI4");
        foreach (var jan in jans)
            Query("INSERT INTO YYAKUZUI4 VALUES ($1, 0, 0, 'x', 'x', 'x', 1)", jan);
    }

    static object[] Yakuzui4(decimal jan) => Query(
        "SELECT YZ4_HOSOYORYO, YZ4_YORYO, YZ4_HOSOTANICD, YZ4_SHTTANICD, YZ4_SHTSURYO, YZ4_BARAKBN FROM YYAKUZUI4 WHERE YZ4_JAN = $1", jan);

    /// <summary>
    /// Mirrors a row from SeedYakuzui4 in the column order Yakuzui4 selects. The element types
    /// matter: Assert.Equal compares boxed values, so 0m passes but 0 would not match a decimal
    /// column.
    /// </summary>
    static readonly object[] UnchangedYakuzui4 = { 0m, 0m, "x", "x", "x", 1 };

    [Fact]
    public void HosoYakka_sets_package_prices_by_JAN_and_counts_every_updated_row()
    {
        Query("DELETE FROM YYAKUZUI1");
        foreach (var jan in new[] { 4987123150767m, 4987123150774m, Unlisted })
            Query("INSERT INTO YYAKUZUI1 VALUES ($1, 1)", jan);

        // The first statement stands twice, so its row is counted twice.
        Assert.Equal(3, SqlExecutor.Execute(ConnectionString, HosoYakka.sql));
        // If the row is missing, Query returns null and the [0] index throws, which fails the
        // test.
        Assert.Equal(30240m, Query("SELECT YZ1_HOSOYAKA FROM YYAKUZUI1 WHERE YZ1_JAN = $1", 4987123150767m)[0]);
        Assert.Equal(151200m, Query("SELECT YZ1_HOSOYAKA FROM YYAKUZUI1 WHERE YZ1_JAN = $1", 4987123150774m)[0]);
        Assert.Equal(1m, Query("SELECT YZ1_HOSOYAKA FROM YYAKUZUI1 WHERE YZ1_JAN = $1", Unlisted)[0]);
    }

    [Fact]
    public void TaniYakka_sets_unit_prices_by_internal_number()
    {
        Query("DELETE FROM YYAKUZUI2");
        foreach (var inseq in new[] { 24485, 21388, 99999 })
            Query("INSERT INTO YYAKUZUI2 VALUES ($1, 1)", inseq);

        SqlExecutor.Execute(ConnectionString, TaniYakka.sql);

        Assert.Equal(120m, Query("SELECT YZ2_TANIYAKA FROM YYAKUZUI2 WHERE YZ2_INSEQ = $1", 24485)[0]);
        Assert.Equal(90m, Query("SELECT YZ2_TANIYAKA FROM YYAKUZUI2 WHERE YZ2_INSEQ = $1", 21388)[0]);
        // 99999 matches no statement in the batch, so its row keeps the seeded price of 1.
        Assert.Equal(1m, Query("SELECT YZ2_TANIYAKA FROM YYAKUZUI2 WHERE YZ2_INSEQ = $1", 99999)[0]);
    }

    [Fact]
    public void YoryoPill_sets_tablet_quantities_and_units()
    {
        SeedYakuzui4(4987123150767m, 2100087019938m, Unlisted);

        SqlExecutor.Execute(ConnectionString, YoryoPill.sql);

        Assert.Equal(new object[] { 12m, 21m, "7", "7", "0", 1 }, Yakuzui4(4987123150767m));
        Assert.Equal(new object[] { 12m, 28m, "7", "7", "0", 1 }, Yakuzui4(2100087019938m));
        Assert.Equal(UnchangedYakuzui4, Yakuzui4(Unlisted));
    }

    [Fact]
    public void YoryoHari_matches_a_JAN_without_its_leading_zero_and_stores_bare_and_empty_codes()
    {
        SeedYakuzui4(382903207381m, 4987555018154m, Unlisted);

        SqlExecutor.Execute(ConnectionString, YoryoHari.sql);

        Assert.Equal(new object[] { 70m, 1m, "8", "6", "14", 1 }, Yakuzui4(382903207381m));
        Assert.Equal(new object[] { 700m, 1m, "8", "", "", 1 }, Yakuzui4(4987555018154m));
        Assert.Equal(UnchangedYakuzui4, Yakuzui4(Unlisted));
    }

    [Fact]
    public void YoryoOther_keeps_fractional_quantities_and_resets_BARAKBN()
    {
        SeedYakuzui4(4582111153449m, Unlisted);

        SqlExecutor.Execute(ConnectionString, YoryoOther.sql);

        Assert.Equal(new object[] { 10m, 56.25m, "9", "0", "0", 0 }, Yakuzui4(4582111153449m));
        Assert.Equal(UnchangedYakuzui4, Yakuzui4(Unlisted));
    }

    [Fact]
    public void A_batch_sent_to_a_database_without_the_tables_throws()
    {
        // Keeps the host and credentials from App.config and changes only the database. The server
        // error is expected to reach the caller, because SqlExecutor does not catch it.
        var elsewhere = new NpgsqlConnectionStringBuilder(ConnectionString) { Database = "postgres" };

        Assert.Throws<PostgresException>(() => SqlExecutor.Execute(elsewhere.ConnectionString, YoryoOther.sql));
    }
}
}
