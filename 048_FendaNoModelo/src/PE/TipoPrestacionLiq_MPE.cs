/*
 * Maps a liquidation type code to its name.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    public class TipoPrestacionLiq_MPE
    {
        public decimal CODTIPOPRESTACIONLIQ { get; set; }
        public string TIPOPRESTACIONLIQ { get; set; }
    }
}
