using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Filtro de pagos de cesantías. Un código o valor en cero no filtra.
    /// </summary>
    public class PagoCesantiaFiltro
    {
        public decimal codPagoCesantia { get; set; }
        public decimal codEmpleado { get; set; }
        public decimal codTipoValorCesantia { get; set; }
        public string EMPLEADO { get; set; }
        public string CRONOGRAMA { get; set; }
        public decimal VALOR { get; set; }
        public List<PagoCesantiaFiltroItem> ResultadoFiltro { get; set; }
    }
}
