/*
 * Holds CODEMBARGO, CONSECUTIVO and a document type code with NOMBREORIGINAL, NOMBRE, RUTA, a
 * required FECHA and a USUARIO string, with no logic.
 */
using System;

namespace EvbeLio.FM.Modelo
{
	public class DocumentoEmbargo_MFM
	{
		public decimal CODEMBARGO{ get; set; }
		public decimal CONSECUTIVO{ get; set; }
		public decimal CODTIPODOCUMENTOEMBARGO{ get; set; }
		public string NOMBREORIGINAL{ get; set; }
		public string NOMBRE{ get; set; }
		public string RUTA{ get; set; }
		public DateTime FECHA{ get; set; }
		public string USUARIO{ get; set; }
	}
}
