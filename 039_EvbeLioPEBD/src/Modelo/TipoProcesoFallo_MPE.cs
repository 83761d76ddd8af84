namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de TIPOPROCESOFALLO_TPE, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class TipoProcesoFallo_MPE
    {
        public decimal CODTIPOPROCESOFALLO { get; set; }
        public decimal CODTIPOPROCESOFALLOPADRE { get; set; }
        /// <summary>Nombre del tipo: las listas de tipo y subtipo de LiquidarFalloController lo muestran.</summary>
        public string TIPOPROCESOFALLO { get; set; }
    }
}
