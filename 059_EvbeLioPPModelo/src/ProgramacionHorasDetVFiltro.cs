/*
 * Row shape for a schedule's detail view, plus a nested form of the same data. EmpleadoDetalle
 * holds one employee's identity and a list of ConceptoDetalle. Each ConceptoDetalle holds its
 * HorasDetalle entries, and each of those has one month and quantity. Together they split the flat
 * row's CODCONCEPTO, MES and CANTIDAD fields into levels.
 */
using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    public class ProgramacionHorasDetVFiltro
    {
        public decimal CODPROGRAMACION { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string NOMBRE { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public string CARGOEMPRESA { get; set; }
        public string CODCONCEPTO { get; set; }
        public decimal MES { get; set; }
        public decimal CANTIDAD { get; set; }
        public string OBSERVACION { get; set; }
        public decimal CODESTADOPROGRAMACIONHORAS { get; set; }
        public string ESTADOPROGRAMACIONHORAS { get; set; }
        public decimal HORASACEPTADAS { get; set; }
        public decimal CODESTADOEJECUCIONHORA { get; set; }
        public string ESTADOEJECUCIONHORA { get; set; }
    }

    public class EmpleadoDetalle
    {
        public decimal CodProgramacion { get; set; }
        public decimal NumVinculacion { get; set; }
        public decimal VinculacionDet { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Nombre { get; set; }
        public string Dependencia { get; set; }
        public string CargoEmpresa { get; set; }
        public string Observacion { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until assigned.
        /// </summary>
        public List<ConceptoDetalle> ListaConceptos { get; set; }

    }

    public class ConceptoDetalle
    {
        public string CodConcepto { get; set; }
        /// <summary>
        /// Not initialized either, so it is null until filled.
        /// </summary>
        public List<HorasDetalle> ListaHoras { get; set; }
    }

    public class HorasDetalle
    {
        public decimal Mes { get; set; }
        public decimal Cantidad { get; set; }
    }
}
