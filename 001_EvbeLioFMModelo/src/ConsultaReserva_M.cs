/*
 * Describes one CAMPO with an OPERACION and formatting settings, and a wrapper adds an Existe flag
 * and a Valor.
 */
namespace EvbeLio.FM.Modelo
{
    public class ConsultaReserva_MFM
    {
        public decimal CODCONSULTA { get; set; }
        public decimal CODRESERVA { get; set; }
        public string CAMPO { get; set; }
        public string OPERACION { get; set; }
        public string FORMATEAR { get; set; }
        public string FORMATEARLADO { get; set; }
        public string FORMATEARCARACTER { get; set; }
        /// <summary>
        /// FORMATEARCANTIDAD is nullable while the other formatting settings are strings, so a
        /// missing count reads as null instead of 0.
        /// </summary>
        public decimal? FORMATEARCANTIDAD { get; set; }
    }
    public class ConsultaReserva_M
	{
		public ConsultaReserva_MFM ConsultaReserva { get; set; }
		public bool Existe { get; set; }
		public decimal Valor { get; set; }
	}
}
