/*
 * Carries one line of a uniform delivery together with the employee and item data the assignment
 * screen shows. The type nests itself through EmpleadosAsignados, so a parent row can hold its
 * assigned employees as child rows.
 */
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
        /// <summary>
        /// Not initialized here, so both lists stay null until a caller assigns them.
        /// </summary>
        public List<ElementoDotacionE> Elementos { get; set; }
        public List<DotacionEntregaDetE> EmpleadosAsignados { get; set; }

        // the assignment screen's filter and rows (055 AsignacionController)
        public string CODDEPENDENCIA { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public decimal? CODEMPLEADORESPONSABLE { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public string CARGOEMPRESA { get; set; }
        public string ELEMENTODOTACION { get; set; }
    }
}
