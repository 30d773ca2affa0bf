using System.Data;

namespace Quadanix.Library.Helpers
{
    /// <summary>
    /// The client import template: one column per field an agency fills for a new client, with one
    /// example row.
    /// </summary>
    public static class SampleDataHelper
    {
        public static readonly string[] ClientImportColumns =
        {
            "FirstName", "MiddleName", "LastName", "Email", "Phone", "AlternatePhone",
            "Gender", "Age", "Address", "City", "StateCode", "PostalCode", "PreferredLanguage"
        };

        public static DataTable GetClientSampleTable()
        {
            var table = new DataTable("Clients");
            foreach (var column in ClientImportColumns)
                table.Columns.Add(column, typeof(string));
            table.Rows.Add("Jane", "", "Doe", "jane.doe@example.com", "5551234567", "", "Female", "72",
                "1 Main Street", "Springfield", "IL", "62701", "English");
            return table;
        }
    }
}
