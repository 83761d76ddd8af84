namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de PASOACTO_TPE, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class PasoActo_MPE
    {
        public decimal CODPASOACTO { get; set; }
        public string ACTIVO { get; set; }
        public decimal ORDEN { get; set; }
        /// <summary>Rol que atiende el paso y si el paso pasa a firma digital ("S"/"N"): columnas que lee PrestacionActoPrc.</summary>
        public string ROL { get; set; }
        public string PASAAFIRMA { get; set; }
    }
}
