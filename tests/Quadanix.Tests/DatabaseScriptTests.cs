using System.Text.RegularExpressions;
using Microsoft.EntityFrameworkCore;
using Quadanix.DataLayer.QuadanixContext;

namespace Quadanix.Tests;

public class DatabaseScriptTests
{
    [Fact]
    public void Table_script_holds_every_table_and_column_the_model_maps()
    {
        var script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Database", "01_Tables.sql"));
        var tables = Regex.Matches(script, @"CREATE TABLE \[(\w+)\] \((.*?)\n\);", RegexOptions.Singleline)
            .ToDictionary(m => m.Groups[1].Value, m => Regex.Matches(m.Groups[2].Value, @"^\s+\[(\w+)\]", RegexOptions.Multiline).Select(c => c.Groups[1].Value).ToHashSet());

        using var context = new QuadanixContext(new DbContextOptionsBuilder<QuadanixContext>().UseSqlServer("Server=none").Options);
        var missing = new List<string>();
        foreach (var entity in context.Model.GetEntityTypes().Where(e => e.GetTableName() != null))
        {
            var table = entity.GetTableName()!;
            if (!tables.TryGetValue(table, out var columns))
            {
                missing.Add(table);
                continue;
            }
            missing.AddRange(entity.GetProperties().Select(p => p.GetColumnName()).Where(c => !columns.Contains(c)).Select(c => $"{table}.{c}"));
        }

        Assert.Empty(missing);
    }
}
