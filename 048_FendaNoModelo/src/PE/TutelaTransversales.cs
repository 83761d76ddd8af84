/*
 * Maps a benefit state code to a tutela phase id, and holds a benefit's original state text, state
 * code and act code.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoTramiteTutela_M
    {
        /// <summary>
        /// Decimal equality ignores scale, so 7.00m matches 7m and returns
        /// FasesEnum.Sustanciacion.Id, as 4m does; 3m gives ValidacionDocumentos.Id and any other
        /// code gives 0.
        /// </summary>
        public static decimal ObtenerFase(decimal codEstadoPrestacion)
        {
            if (3m == codEstadoPrestacion)
                return FasesEnum.ValidacionDocumentos.Id;
            else if (4m == codEstadoPrestacion)
                return FasesEnum.Sustanciacion.Id;
            else if (7m == codEstadoPrestacion)
                return FasesEnum.Sustanciacion.Id;
            else return 0;
        }
    }

    public class PrestacionOriginal
    {
        public string EstadoPrestacion { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public decimal CodActo { get; set; }
    }
}
