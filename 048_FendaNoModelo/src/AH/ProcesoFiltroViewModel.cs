/*
 * Search filters for processes, with nullable code and date, plus the ProcesoItem rows found.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.AH
{
    public class ProcesoFiltroViewModel
    {
        public decimal? CodProceso { get; set; }
        public string Proceso { get; set; }
        public DateTime? Fecha { get; set; }

        public List<ProcesoItem> ResultadoLista { get; set; }
    }
}
