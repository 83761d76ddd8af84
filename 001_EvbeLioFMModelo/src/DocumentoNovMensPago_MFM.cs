/*
 * Defines two shapes with overlapping fields: an upper-case row type and a Pascal-case type that
 * adds TipoDocumento, EsObligatorio, Existe and Observaciones. Nothing converts between them, so
 * each matching property has to be copied by hand.
 */
namespace EvbeLio.FM.Modelo
{
	public class DocumentoNovMensPago_MFM
	{
		public decimal CODNOVEDAD{ get; set; }
		public decimal CODTIPODOCUMENTO{ get; set; }
		public string PERIODOPAGO{ get; set; }
		public string NOMBRE{ get; set; }
		public string NOMBREORIGINAL{ get; set; }
		public string RUTA{ get; set; }
		public string ESVALIDO{ get; set; }
	}

	public class DocumentoNovMensPago
	{
		public decimal CodNovedad { get; set; }
		public decimal CodTipoDocumento { get; set; }
		public string PeriodoPago { get; set; }
		public string TipoDocumento { get; set; }
		public string EsObligatorio { get; set; }
		public string NombreOriginal { get; set; }
		public string Ruta { get; set; }
		public string EsValido { get; set; }
        /// <summary>
        /// Existe is a decimal, unlike the string flags EsValido and EsObligatorio.
        /// </summary>
        public decimal Existe { get; set; }
		public string Observaciones { get; set; }
	}
}
