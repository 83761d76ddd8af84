namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de TIEMPOSERVICIOVINCULACION_TPE, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class TiempoServicioVinculacion_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal CODENTIDAD { get; set; }
    }
}
