/*
 * Pairs the CODTIPOSOLICITANTE key with its TIPOSOLICITANTE text.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TipoSolicitante_MPE_TO
    {
        public decimal CODTIPOSOLICITANTE { get; set; }
        public string TIPOSOLICITANTE { get; set; }
    }
}
