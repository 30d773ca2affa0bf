/*
 * Compares the checked-in 01_Tables.sql with the create script EF Core generates from
 * QuadanixContext, so the two must change together.
 */
using Microsoft.EntityFrameworkCore;
using Quadanix.DataLayer.QuadanixContext;

namespace Quadanix.Tests;

public class DatabaseScriptTests
{
    [Fact]
    public void Table_script_is_the_models_own_create_script()
    {
        var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Database", "01_Tables.sql"));
        // Leading comment and blank lines are dropped, and line endings on both sides are
        // normalized before comparing.
        var script = string.Join(Environment.NewLine, lines.SkipWhile(line => line.StartsWith("--") || line.Trim().Length == 0)).Trim();

        using var context = new QuadanixContext(new DbContextOptionsBuilder<QuadanixContext>().UseSqlServer("Server=none").Options);
        var expected = context.Database.GenerateCreateScript().ReplaceLineEndings().Trim();

        Assert.Equal(expected, script);
    }
}
