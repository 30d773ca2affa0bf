/*
 * Carries an exported file's bytes and name; both default to empty values.
 */
namespace Quadanix.Library.ViewModels.Common
{
    public class ExportExcelData
    {
        public byte[] fileByte { get; set; } = Array.Empty<byte>();
        public string? fileName { get; set; } = string.Empty;
    }
}
