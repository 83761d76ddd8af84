/*
 * Holds one considerative text for a benefit and result, numbered by CONSECUTIVO, with the user
 * and date that recorded it.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Prestacion Consiserativa de OT
    /// </summary>
    public class PrestacionConsiderativa_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODRESULTADO { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public string CONSIDERATIVA { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }

    }
}
