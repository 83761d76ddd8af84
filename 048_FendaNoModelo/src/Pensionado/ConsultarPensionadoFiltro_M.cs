/*
 * Carries a numeric document type code and a string number together with a FiltroLista of
 * ConsultarPensionadoItem_M rows; the list is null until a caller assigns it.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.Pensionado
{
    public class ConsultarPensionadoFiltro_M
    {
        public decimal CodTipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public List<ConsultarPensionadoItem_M> FiltroLista { get; set; }

    }
}
