/*
 * Carries a Modo string with the keys of an evaluation and an optional evaluator code; nothing
 * here checks Modo's value.
 */
using System;

namespace EvbeLio.ED.Proceso
{
  public class RegistroEvaluador
  {
      public String Modo { get; set; }

      public decimal CodEvaluacion { get; set; }

      public decimal CodEmpleado { get; set; }

      public decimal Secuencia { get; set; }

      public decimal? CodEvaluador { get; set; }


      public RegistroEvaluador()
    {
    }
  }
}
