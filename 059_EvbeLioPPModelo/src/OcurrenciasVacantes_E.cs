/*
 * Describes a vacant ocurrencia with the same location, area, function and state fields as
 * OcurrenciaVacante_MVPP. It holds OPCIONES as a decimal and has no function, position or grade
 * codes.
 */
namespace EvbeLio.PP.Modelo
{
    public class OcurrenciasVacantes_E
    {
        public decimal CODOCURRENCIA { get; set; }
        public  string ESTADOOCURRENCIA { get; set; }
        public string CODLOCALIDAD { get; set; }
        public string LOCALIDAD { get; set; }
        public string CODINSTITUCION { get; set; }
        public string INSTITUCION { get; set; }
        public string CODSEDE { get; set; }
        public string SEDE { get; set; }
        public string AREA { get; set; }
        public string FUNCION { get; set; }
        /// <summary>
        /// As a decimal, OPCIONES reads 0 when not set.
        /// </summary>
        public decimal OPCIONES { get; set; }
        public decimal CODESTADOOCURRENCIA { get; set; }
        public decimal CODOCURRENCIAHISTORIA { get; set; }
        public decimal? CODEMPLEADORESERVA { get; set; } // empleado con el cual se reservo la ocurrencia al elegir la opcion TRAS VINCULADO
    }
}
