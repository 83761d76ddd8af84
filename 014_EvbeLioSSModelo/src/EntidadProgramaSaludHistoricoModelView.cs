/*
 * Data class repeating the columns of EntidadProgramaSaludHistorico_MSS in mixed case, and adding
 * a text Mes beside CodMes, the same code and text pair that Mes_MSS holds.
 */
using System;

namespace EvbeLio.SS.Modelo
{
    public class EntidadProgramaSaludHistoricoModelView
    {
        public decimal SecuenciaHistorico { get; set; }
        public decimal CodEntidadProgramaSalud { get; set; }
        public string Mes { get; set; }
        public decimal CodMes { get; set; }
        public decimal Anio { get; set; }
        public DateTime FechaInsercion { get; set; }
        public string Usuario { get; set; }
        public decimal SaldoRecobroIncapacidad { get; set; }
        public decimal SaldoRecobroLicencia { get; set; }
        public decimal SaldoAcumulado { get; set; }
    }
}
