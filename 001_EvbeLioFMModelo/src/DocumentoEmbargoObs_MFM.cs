/*
 * Holds three decimal codes, one OBSERVACION text, a required FECHA and a USUARIO string, with no
 * logic.
 */
using System;

namespace EvbeLio.FM.Modelo
{
	public class DocumentoEmbargoObs_MFM
	{
		public decimal CODEMBARGO{ get; set; }
		public decimal CONSECUTIVO{ get; set; }
		public decimal CODOBSERVACION{ get; set; }
		public string OBSERVACION{ get; set; }
		public DateTime FECHA{ get; set; }
		public string USUARIO{ get; set; }
	}
}
