/*
 * Four nullable strings named after the columns of the standard INFORMATION_SCHEMA.COLUMNS view.
 */
namespace FendaNo.Modelo.FM
{
    public class TablaMaestra
    {
        public string? TABLE_NAME { get; set; }
        public string? COLUMN_NAME { get; set; }
        public string? DATA_TYPE { get; set; }
        public string? IS_NULLABLE { get; set; }
    }
}
