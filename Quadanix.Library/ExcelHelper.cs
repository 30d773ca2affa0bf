/*
 * Builds an .xlsx workbook in memory from a DataTable and returns its bytes. Column names fill row
 * 1, and each data row follows as text from row 2, with DBNull left as an empty cell. Columns are
 * then autofitted, the header is made bold, and numeric-looking cells are right-aligned before
 * saving.
 */
using ClosedXML.Excel;
using System.Data;

public static class ExcelHelper
{
    public static byte[] GenerateExcelFile(DataTable dataTable, string sheetName)
    {
        using (var wb = new XLWorkbook())
        {
            var ws = wb.Worksheets.Add(sheetName);

            // Add headers
            for (int col = 0; col < dataTable.Columns.Count; col++)
            {
                // ClosedXML cells are 1-based, so column index 0 becomes cell (1,1), and data rows
                // start at row 2 under the header.
                ws.Cell(1, col + 1).Value = dataTable.Columns[col].ColumnName;
            }

            // Add rows
            for (int row = 0; row < dataTable.Rows.Count; row++)
            {
                for (int col = 0; col < dataTable.Columns.Count; col++)
                {
                    var cellValue = dataTable.Rows[row][col];
                    if (cellValue == DBNull.Value)
                    {
                        ws.Cell(row + 2, col + 1).Value = "";
                    }
                    else
                    {
                        // Every value is written as its ToString text, so numbers and dates become
                        // text cells. The pass below right-aligns the ones that read as numbers.
                        ws.Cell(row + 2, col + 1).Value = cellValue.ToString();
                    }
                }
            }

            // Optional formatting
            ws.Columns().AdjustToContents();
            ws.Row(1).Style.Font.Bold = true;
            foreach (var col in ws.Columns())
                foreach (var cell in col.CellsUsed())
                {
                    // Right-aligns any used cell whose text parses as a double, such as "12.5" but
                    // not "12 kg". A header whose name is numeric is aligned too.
                    if (double.TryParse(cell.Value.ToString(), out double _))
                        cell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
                }

            using (var stream = new MemoryStream())
            {
                wb.SaveAs(stream);
                // ToArray copies the saved bytes, so the result stays valid after the stream and
                // workbook are disposed.
                return stream.ToArray();
            }
        }
    }

}
