/*
 * Describes one database column: table, name, data type, length, nullability, any constraint with
 * its position and type, and a VALOR text.
 */
namespace FendaNo.Modelo.AH
{
    public class TablaColumna_M
    {
        public string TABLE_NAME { set; get; }
        public string COLUMN_NAME { set; get; }
        public string DATA_TYPE { set; get; }
        public decimal DATA_LENGTH { set; get; }
        public string NULLABLE { set; get; }
        public string CONSTRAINT_NAME { set; get; }
        public decimal? POSITION { set; get; }
        public string CONSTRAINT_TYPE { set; get; }
        public string VALOR { set; get; }
    }
}
