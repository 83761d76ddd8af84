/*
 * Records an assignment for an escalation code: the assigned user, the assigning user, and a
 * non-nullable FECHA.
 */
using System;

namespace EvbeLio.HG.Modelo
{
	public class EscalamientoAsignacion_MH
	{
		#region Propiedades 
		public decimal CODESCALAMIENTO { get; set; }
		public string USUARIO { get; set; }
		public string USUARIOASIGNA { get; set; }
		public DateTime FECHA { get; set; }
		#endregion
	}
}
