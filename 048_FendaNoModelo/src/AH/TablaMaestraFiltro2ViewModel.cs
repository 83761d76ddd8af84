/*
 * Search form for a named table with text filter fields; results come as one string-to-object
 * dictionary per row, so rows of any shape fit.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.AH
{
    public class TablaMaestraFiltro2ViewModel
    {
        public string TextoABuscar { get; set; }
        public string NombreTabla { get; set; }
        public string Filtro { get; set; }
        public string Buscar { get; set; }
        public string Crear { get; set; }
        public List<IDictionary<string, Object>> ResultadoLista { get; set; }
    }
}
