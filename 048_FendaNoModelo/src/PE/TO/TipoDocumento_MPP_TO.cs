/*
 * Pairs the CODTIPODOCUMENTO key with its TIPODOCUMENTO text.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TipoDocumento_MPP_TO
    {
        public decimal CODTIPODOCUMENTO { get; set; }
        public string TIPODOCUMENTO { get; set; }
    }
}
