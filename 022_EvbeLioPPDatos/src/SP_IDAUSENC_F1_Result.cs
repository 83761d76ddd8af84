/*
 * Holds one SP_IDAUSENC_F1 result row and has no logic. Every non-text property, namely the type
 * codes, the dates and DIASCALENDARIO, is nullable, so a missing value reads as null rather than 0
 * or DateTime.MinValue.
 */
using System;

namespace EvbeLio.PP.Datos
{
    /// <summary>
    /// Fila de SP_IDAUSENC_F1: una ausencia en un rango de fechas.
    /// </summary>
    public class SP_IDAUSENC_F1_Result
    {
        public string NUMDOCUMENTO { get; set; }

        public string Apellido { get; set; }

        public string Nombre { get; set; }

        public decimal? CODAUSENCIATIPO { get; set; }

        public string AUSENCIATIPO { get; set; }

        public decimal? CODAUSENCIASUBTIPO { get; set; }

        public string AUSENCIASUBTIPO { get; set; }

        public DateTime? FECHAINICIO { get; set; }

        public DateTime? FECHAFIN { get; set; }

        public DateTime? FECHAOCURRENCIA { get; set; }

        public decimal? DIASCALENDARIO { get; set; }

        public DateTime? FECHACREACION { get; set; }
    }
}
