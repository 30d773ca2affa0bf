/*
 * Reports an import as a message plus row-numbered errors. The message and the list start empty
 * rather than null.
 */
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Client
{
    public class ImportErrorDto
    {
        public int RowNumber { get; set; }
        public string ErrorMessage { get; set; } = string.Empty;
    }

    public class ClientImportResponseDto
    {
        public string Message { get; set; } = string.Empty;
        public List<ImportErrorDto> Errors { get; set; } = new();
    }
}
