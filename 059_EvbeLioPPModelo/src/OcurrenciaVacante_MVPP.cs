/*
 * Describes a vacant ocurrencia for display: its state, locality, institution, site, area,
 * function, position and grade, plus history and state codes. Compared with OcurrenciasVacantes_E,
 * it adds CODFUNCION, CODCARGOEMPRESA and GRADO, and it keeps OPCIONES as a string rather than a
 * decimal.
 */
namespace EvbeLio.PP.Modelo
{
    public class OcurrenciaVacante_MVPP
    {
        public decimal CODOCURRENCIA { get; set; }
        public string ESTADOOCURRENCIA { get; set; }
        public string CODLOCALIDAD { get; set; }
        public string LOCALIDAD { get; set; }
        public string CODINSTITUCION { get; set; }
        public string INSTITUCION { get; set; }
        public string CODSEDE { get; set; }
        public string SEDE { get; set; }
        public string AREA { get; set; }
        public string FUNCION { get; set; }
        public decimal CODFUNCION { get; set; }
        public string OPCIONES { get; set; }
        public decimal CODESTADOOCURRENCIA { get; set; }
        public decimal CODOCURRENCIAHISTORIA { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public string GRADO { get; set; }
        public decimal? CODEMPLEADORESERVA{ get; set; } //empleado con el cual se reservo la vacante al elegir la opcion TRAS VINCULADO

    }
}
