/*
 * Carries the filters and shown columns for looking up hours schedules by execution. It holds
 * programación and detail codes, dates as text, the responsible employee and dependency, position
 * and area codes, states, rejection data, hour totals, the employee's name and position, and
 * functionality and reference values.
 */
using System.Collections.Generic;


namespace EvbeLio.PP.Modelo
{
    public class ProgramacionHorasFiltroEjecucion
    {
		public decimal CODPROGRAMACION { get; set; }
		public decimal CODPROGRAMACIONDET { get; set; }
		public string PROGRAMACION { get; set; }
		/// <summary>
		/// Most dates here are strings; FECHANOTIFICACION is the only nullable DateTime.
		/// </summary>
		public string FECHAINI { get; set; }
		public string FECHAFIN { get; set; }
		public decimal? CODEMPLEADORESPONSABLE { get; set; }
		public string EMPLEADORESPONSABLE { get; set; }
		public string CODDEPENDENCIATIPO { get; set; }
		public string CODCARGOTIPO { get; set; }
		public string CODDEPENDENCIA { get; set; }
		public string DEPENDENCIARESPONSABLE { get; set; }
		public string CODDEPENDENCIARESPONSABLE { get; set; }
		public decimal? CODEMPLEADO { get; set; }
		public decimal? CODCARGO { get; set; }
		public decimal? CODAREAEDUCATIVA { get; set; }
		public decimal? CODAREAEDUCATIVATECNICA { get; set; }
		public decimal? CODESTADOPROGRAMACIONHORAS { get; set; }
		public string ESTADOPROGRAMACIONHORAS { get; set; }
		public string FECHAREPORTE { get; set; }
		public string FECHAULTIMAACTUALIZACION { get; set; }
		public string MOTIVORECHAZO { get; set; }
		public string OBSERVACION { get; set; }
		public string FECHARECHAZO { get; set; }
		public System.DateTime? FECHANOTIFICACION { get; set; }
		/// <summary>
		/// The programmed, executed, pending and rejected hour totals are plain decimals, so they
		/// read 0 when not set.
		/// </summary>
		public decimal HORASPROGRAMADAS { get; set; }
		public decimal HORASEJECUTADAS { get; set; }
		public decimal HORASPENDIENTES { get; set; }
		public decimal HORASRECHAZADAS { get; set; }
		public decimal NUMVINCULACION { get; set; }
		public string NOMBRE { get; set; }
		public string CARGOEMPRESA { get; set; }
		public string ESTADOEJECUCIONHORA { get; set; }
		public decimal CodFuncionalidad { get; set; }
		public string Referencia { get; set; }
		public decimal CODESTAOEJECUCIONHORA { get; set; }
		/// <summary>
		/// These lists let one filter carry several vinculaciones, programaciones and details. They
		/// are not initialised, so they are null until assigned.
		/// </summary>
		public List<decimal> NUMVINCULACIONES { get; set; }
		public List<decimal> CODPROGRAMACIONES { get; set; }
		public List<decimal> CODPROGRAMACIONESDET { get; set; }
    }
}
