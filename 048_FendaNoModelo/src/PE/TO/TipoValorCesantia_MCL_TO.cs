/*
 * Pairs the CODTIPOVALORCESANTIA key with its TIPOVALORCESANTIA text.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TipoValorCesantia_MCL_TO
    {
        public decimal CODTIPOVALORCESANTIA { get; set; }
        public string TIPOVALORCESANTIA { get; set; }
    }
}
