namespace EvbeLio.SS.Modelo
{
    /// <summary>
    /// Clase que Contiene la información de Campos a utilizar en la consulta de Nomina
    /// </summary>
    public class RecobroDatos
    {
        public string CodNomina { get; set; }
        /// <summary>
        /// These are decimal here but int? on RecobroEditarModelView, so copying across needs a
        /// conversion.
        /// </summary>
        public decimal DiasIncapacidadNomina { get; set; }
        public decimal DiasPendientesNomina { get; set; }
        public decimal ValorLiquidadoNomina { get; set; }
    }
}
