namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Fila de REGLASVALIDACIONOV_TPP (PPContexto): la llave que PPContexto configura.
    /// </summary>
    public class ReglasValidacionOV_MPP
    {
        public decimal CODREGLASVALIDACIONOV { get; set; }
    }
}
