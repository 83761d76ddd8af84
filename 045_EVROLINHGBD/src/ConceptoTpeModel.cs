namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Concepto de CONCEPTO_TCL que leen Motor.LeerConceptos y Motor.FiltrarConceptos.
    /// </summary>
    public class ConceptoTpeModel
    {
        public string CodConcepto { get; set; }
        public string Concepto { get; set; }
        public string TipoConcepto { get; set; }
    }
}
