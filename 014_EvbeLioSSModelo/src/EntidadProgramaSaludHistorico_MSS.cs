/*
 * Data class for one history row keyed by SECUENCIAHISTORICO, tied to a CODENTIDADPROGRAMASALUD
 * for a CODMES and ANIO, with two balances and SALDOACUMULADO.
 */
using System;

namespace EvbeLio.SS.Modelo
{
    public class EntidadProgramaSaludHistorico_MSS
    {
        public decimal SECUENCIAHISTORICO { get; set; }
        public decimal CODENTIDADPROGRAMASALUD { get; set; }
        public decimal CODMES { get; set; }
        public decimal ANIO { get; set; }
        public DateTime FECHAINSERCION { get; set; }
        public string USUARIO { get; set; }
        public decimal SALDORECOBROINCAPACIDAD { get; set; }
        public decimal SALDORECOBROLICENCIA { get; set; }
        public decimal SALDOACUMULADO { get; set; }
    }
}
