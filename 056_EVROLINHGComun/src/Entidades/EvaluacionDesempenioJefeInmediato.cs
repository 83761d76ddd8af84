/*
 * Links a CodDependencia and a FechaIni to CodJefe, CargoJefe and DependenciaJefe. FechaIni is a
 * DateTime value, so when unset it holds DateTime.MinValue rather than null.
 */
using System;

namespace EVROLIN.HG.Comun.Entidades
{
    public class EvaluacionDesempenioJefeInmediato
    {
        public string CodDependencia { get; set; }
        public DateTime FechaIni { get; set; }
        public string CodJefe { get; set; }
        public string CargoJefe { get; set; }
        public string DependenciaJefe { get; set; }
    }
}
