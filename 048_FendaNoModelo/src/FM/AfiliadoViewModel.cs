/*
 * Search form for affiliates: optional filters, all nullable so each can be left empty, plus the
 * matching rows.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
	public class AfiliadoViewModel
	{
		public string? NumeroDocumento { get; set; }
		public string? NombreCompleto { get; set; }
		public decimal? CodTipoAfiliado { get; set; }
		public DateTime? FechaInicial { get; set; }
		public DateTime? FechaFinal { get; set; }

		/// <summary>
		/// Initialised empty, so a view can loop over it before any rows are added.
		/// </summary>
		public List<AfiliadofiltroItem> FiltroLista { get; set; } = new List<AfiliadofiltroItem>();
	}
}
