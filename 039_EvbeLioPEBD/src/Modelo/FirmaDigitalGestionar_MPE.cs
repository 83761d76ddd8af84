namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de FIRMADIGITALGESTIONAR_TFD, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class FirmaDigitalGestionar_MPE
    {
        public decimal CODPETICION { get; set; }
        public string PASO { get; set; }
        public string ESTADO { get; set; }
        /// <summary>Fecha de la firma: la lee PrestacionActoPrc como fecha del acto administrativo.</summary>
        public System.DateTime? FECHAMODIFICACION { get; set; }
    }
}
