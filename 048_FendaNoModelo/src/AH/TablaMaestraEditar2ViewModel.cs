/*
 * Edit form for a row of a named table: mode, column list, and the key values as one string.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.AH
{
    public class TablaMaestraEditar2ViewModel
    {
        public string NombreTabla { get; set; }
        public string Modo { get; set; }
        public List<TablaColumna_M> TablaColumnaLista { get; set; }
        public string ValoresLlave { get; set; }
    }
}
