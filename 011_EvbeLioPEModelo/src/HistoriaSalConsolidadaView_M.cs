using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Fila de la historia salarial consolidada tal como la muestran las pantallas de bonos, pensiones y otros tramites
    /// (PE/BonoPensional, PE/PrestacionPension, FM/PrestacionOT), con el valor, el mes y el dia ya en texto.
    /// </summary>
    public class HistoriaSalConsolidadaView_M
    {
        public decimal CodHistoriaSalarial { get; set; }
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public int Periodo { get; set; }
        public int Mes { get; set; }
        public string CodConcepto { get; set; }
        public string Concepto { get; set; }
        public decimal Valor { get; set; }
        public DateTime? FechaFin { get; set; }
        public DateTime? FechaIni { get; set; }
        public string TipoConcepto { get; set; }
        public string Tipo { get; set; }
        public string Estado { get; set; }
        public decimal CodEstadoHistoriaSal { get; set; }
        public string ValorTexto { get; set; }
        public string MesLetras { get; set; }
        public string FechaTexto { get; set; }
    }
}
