/*
 * Pairs the CODTIPOUSUARIOEXTERNO key with its TIPOUSUARIOEXTERNO text.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TipoUsusarioExterno_MH_TO
    {
        public decimal CODTIPOUSUARIOEXTERNO { get; set; }
        public string TIPOUSUARIOEXTERNO { get; set; }
    }
}
