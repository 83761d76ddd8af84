/*
 * Flat row that ties an employee and a parent employee code, plus municipality and institution
 * dependency codes, to one link identified by NUMVINCULACION and VINCULACIONDET.
 */
namespace EvbeLio.PP.Modelo
{
    public class EmpleadoVinDetReNo_VPP
    {
        public decimal CODEMPLEADOPADRE { get; set; }
        public string CODDEPENDENCIAMUNICIPIO { get; set; }
        public string CODDEPENDENCIAINSTITUCION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public string EMPLEADO { get; set; }

    }
}
