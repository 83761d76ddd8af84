/*
 * Carries one employee evaluation record as settable properties with no validation or logic;
 * nothing checks that FechaIni comes before FechaFin.
 */
using System;

namespace EvbeLio.ED.Proceso
{
  public class EvaluacionEmpleado_MED
  {

    public decimal CodEvaluacion { get; set; }

    public decimal CodEmpleado { get; set; }

    public decimal Secuencia { get; set; }

    public decimal NumVinculacion { get; set; }

    public decimal VinculacionDet { get; set; }

    public decimal? CodEvaluacionMotivo { get; set; }

    public decimal? CodEvaluador { get; set; }

    public DateTime FechaIni { get; set; }

    public DateTime FechaFin { get; set; }

    public decimal CodEvaluacionEstado { get; set; }

    public DateTime FechaCreacion { get; set; }

    /// <summary>
    /// Nullable, unlike FechaCreacion, so a record that has never been modified can leave it empty.
    /// </summary>
    public DateTime? FechaModificacion { get; set; }

  
    

        public EvaluacionEmpleado_MED()
    {
    }
  }
}
