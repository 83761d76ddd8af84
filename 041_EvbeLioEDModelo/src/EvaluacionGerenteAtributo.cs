/*
 * Manager attribute models. EvaluacionGerenteAtributo is a flat row for one attribute within an
 * evaluation role, with weight, planned grades and grades. CompromisosGerencialesViewModel and
 * CompromisosComunesViewModel wrap that same row type with lists, totals and int flags; the
 * managerial one also derives date strings from it. AnularGerenteViewModel carries an annulment
 * request. CalificacionEvaluacion groups percentages with grades.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.ED.Modelo
{
    public class EvaluacionGerenteAtributo
    {
        public decimal CodEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Secuencia { get; set; }
        public decimal CodEvaluacionEstado { get; set; }
        public decimal CodEvaluacionEmpleadoRol { get; set; }
        public decimal CodEmpleadoRol { get; set; }
        public decimal CodEvaluacionRol { get; set; }
        public decimal Activo { get; set; }
        public decimal CodAtributo { get; set; }
        public decimal CodAtributoGrupo { get; set; }
        public decimal CodAtributoTipo { get; set; }
        public string Atributo { get; set; }
        /// <summary>
        /// Orden and Peso are nullable, so any ordering or weighting over these rows must handle
        /// null.
        /// </summary>
        public decimal? Orden { get; set; }
        public string Objetivos { get; set; }
        public string Compromisos { get; set; }
        public string Indicador { get; set; }
        public DateTime? FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        public decimal? Peso { get; set; }
        public decimal? Aplica { get; set; }
        /// <summary>
        /// There are three groups of grades: planned, attribute and Calificacion1 to Calificacion3.
        /// All of them are nullable, so an ungraded attribute reads as null rather than zero.
        /// </summary>
        public decimal? CalificacionProgramada1 { get; set; }
        public decimal? CalificacionProgramada2 { get; set; }
        public string Observaciones { get; set; }
        public decimal? CalificacionAtributo1 { get; set; }
        public decimal? CodEvaCalEmpleadoRol { get; set; }
        public decimal? Calificacion1 { get; set; }
        public decimal? Calificacion2 { get; set; }
        public decimal? Calificacion3 { get; set; }

    }

    public class CompromisosGerencialesViewModel
    {
        public EvaluacionGerenteAtributo EvaluacionGerenteAtributo { get; set; }

        //Solo para evaluador
        public List<string> EvaCalAtributoActividadLista { get; set; }
        public List<FiltroSeguimiento> FiltroSeguimientoLista { get; set; }

        //Solo para concertacion
        public decimal CodEvaluadorActual { get; set; }
        public string CompromisosPendientes1 { get; set; }
        public string CompromisosPendientes2 { get; set; }
        /// <summary>
        /// The compliance figures are nullable, so an unknown value stays null instead of showing
        /// as zero.
        /// </summary>
        public decimal? CumplimientoAnio { get; set; }
        public decimal? CumplimientoSinAdicional { get; set; }
        public decimal? CumplimientoConAdicional { get; set; }

        //Solo para mostrar
        public decimal? TotalComunes { get; set; }
        /// <summary>
        /// The total fields here are nullable. The same fields in CompromisosComunesViewModel are
        /// non-nullable decimals.
        /// </summary>
        public decimal? TotalGerenciales { get; set; }
        public decimal? Total { get; set; }

        public string Escala { get; set; }
        public decimal CodAtributoPorcentajeAdicional { get; set; }
        /// <summary>
        /// EsValido and EsFormalizada are int flags rather than bools.
        /// </summary>
        public int EsValido { get; set; }
        public int EsFormalizada { get; set; }

        /// <summary>
        /// Formats the nested row's FechaIni as a current-culture short date. It returns an empty
        /// string when the row is null or FechaIni has no value, so a missing date never shows as a
        /// default date.
        /// </summary>
        public string FechaIni
        {
            get
            {
                if (this.EvaluacionGerenteAtributo != null && this.EvaluacionGerenteAtributo.FechaIni.HasValue)
                    return this.EvaluacionGerenteAtributo.FechaIni.Value.ToShortDateString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same checks as FechaIni, applied to FechaFin.
        /// </summary>
        public string FechaFin
        {
            get
            {
                if (this.EvaluacionGerenteAtributo != null && this.EvaluacionGerenteAtributo.FechaFin.HasValue)
                    return this.EvaluacionGerenteAtributo.FechaFin.Value.ToShortDateString();
                else
                    return string.Empty;
            }
        }
    }

    public class CompromisosComunesViewModel
    {
        public EvaluacionGerenteAtributo EvaluacionGerenteAtributo { get; set; }
        /// <summary>
        /// Null until assigned, because the view model does not create the list.
        /// </summary>
        public List<EvaCalEmpRolConducta_MED> EvaCalEmpRolConductaLista { get; set; }

        //Solo para concertacion
        public string CompromisosPendientes { get; set; }

        /// <summary>
        /// These values are non-nullable, so unset totals and percentages read as zero, unlike the
        /// nullable totals of the managerial view model.
        /// </summary>
        public decimal ValoracionAnterior { get; set; }

        public decimal TotalEvaluador { get; set; }
        public decimal TotalPar { get; set; }
        public decimal TotalSubalternos { get; set; }
        public decimal Total { get; set; }
        public decimal TotalPonderado { get; set; }
        public decimal PorcentajeCalificacionRol { get; set; }
        public decimal PorcentajeCalificacionTotal { get; set; }
        public int EsFormalizada { get; set; }
        public int EsEvaluador { get; set; }
        public int EsValido { get; set; }
    }

    /// <summary>
    /// Evaluation, employee and sequence identify the evaluation to annul. CodMotivo and
    /// ObservacionesAnulacion match by name CODMOTIVOANULACION and OBSERVACIONESANULACION on
    /// EvaluacionEmpleado3_MED.
    /// </summary>
    public class AnularGerenteViewModel
    {
        public decimal CodEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Secuencia { get; set; }
        public string Empleado { get; set; }
        public decimal CodMotivo { get; set; }
        public string ObservacionesAnulacion { get; set; }
    }

    public class CalificacionEvaluacion
    {
        /// <summary>
        /// Porcentaje1 and Porcentaje2 are required values. PorcentajeAdicional and every grade are
        /// nullable, so a missing grade stays null.
        /// </summary>
        public decimal Porcentaje1 { get; set; }
        public decimal Porcentaje2 { get; set; }
        public decimal? PorcentajeAdicional { get; set; }

        public decimal? Calificacion1 { get; set; }
        public decimal? Calificacion2 { get; set; }
        public decimal? CalificacionAdicional { get; set; }
        public decimal? CalificacionConsolidada1 { get; set; }
        public decimal? CalificacionConsolidada2 { get; set; }
    }
}
