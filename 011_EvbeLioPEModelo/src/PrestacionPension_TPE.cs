/*
 * Holds prestacion, pension state and solicitante codes as int values, not decimals.
 */
namespace EvbeLio.PE.Modelo
{
    public class PrestacionPension_TPE
    {
        public int CODPRESTACION { get; set; }
        public int CODESTADOPRESTACIONPENSION { get; set; }
        public int CODSOLICITANTE { get; set; }
    }
}
