/*
 * Pairs the CODTIPOFALLO key with its TIPOFALLO text.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TipoOTFallo_MPE_TO
    {
        public decimal CODTIPOFALLO { get; set; }
        public string TIPOFALLO { get; set; }
    }
}
