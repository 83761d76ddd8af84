/*
 * A report's query kept in four parts: select, from, where and order by clauses.
 */
namespace FendaNo.Modelo.AH
{
    public class ReporteConsulta_MFM
    {
        public decimal CODREPORTE { get; set; }
        public string CAMPOSELECT { get; set; }
        public string CAMPOFROM { get; set; }
        public string CAMPOWHERE { get; set; }
        public string CAMPOORDERBY { get; set; }
    }
}
