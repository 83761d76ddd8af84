using System;

namespace EvbeLio.HG.Modelo
{
    /// <summary>
    /// Accion registrada para un empleado (tabla EMPLEADOACCION_TH, llave CODEMPLEADO + CODACCION),
    /// que HGContexto mapea y EmpleadoAccionPrc inserta y consulta.
    /// </summary>
    public class EmpleadoAccion_MTH
    {
        public decimal CODEMPLEADO { get; set; }
        public string CODACCION { get; set; }
        public string ACCION { get; set; }
        public string DESCRIPCION { get; set; }
        public DateTime? FECHA { get; set; }
    }
}
