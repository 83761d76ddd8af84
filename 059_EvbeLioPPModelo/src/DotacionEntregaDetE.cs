using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    public class DotacionEntregaDetE
    {
        public string CODDOTACIONENTREGA { get; set; }
        public decimal CODELEMENTODOTACION { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public string TALLA { get; set; }
        public decimal? CANTIDAD { get; set; }
        public string ESTADO { get; set; }
        public bool EsSeleccionado { get; set; }
        public List<ElementoDotacionE> Elementos { get; set; }
        public List<DotacionEntregaDetE> EmpleadosAsignados { get; set; }
    }
}
