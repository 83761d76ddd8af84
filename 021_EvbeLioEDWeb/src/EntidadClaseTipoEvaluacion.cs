/*
 * Holds a class and a type as two plain settable strings.
 */
namespace EvbeLio.ED.Web {
  public  class EntidadClaseTipoEvaluacion
    {
        public EntidadClaseTipoEvaluacion() { }

        public string Clase { get; set; }
        public string Tipo { get; set; }
    }
}
