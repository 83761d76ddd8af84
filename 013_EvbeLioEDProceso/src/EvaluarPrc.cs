/*
 * Computes and stores evaluation scores, and copies an employee's evaluation into a new sequence.
 * Each method opens its own data objects inside using blocks, so the class keeps no state and
 * Dispose adds nothing to the base. Both CalcularResultadosEvaluacion methods end in
 * ActualizaCalificacionEmpleado with two rounded values. All three Convertir methods fetch the
 * next sequence and then copy the given sequence into it.
 */
using System;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.ED.BD;

namespace EvbeLio.ED.Proceso
{    
    public class EvaluarPrc : BasePrc
    {
        public EvaluarPrc(Motor MotorPrc)
            : base(MotorPrc)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            base.Dispose(disposing);
        }

        public void CalcularResultadosEvaluacion(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, string Tipo, DateTime FechaCorte, decimal ControlInterno, decimal Dias)
        {
            decimal CalificacionTotal = 0;
            decimal CalificacionParcial = 0;
            decimal TipoEvaluacion = 0;
            decimal CalificacionPonderada = 0;
            decimal CalificacionAnual = 0;
            String sParcialPercial = "";
            
            using (EvaluacionBD EvaluacionBD = new EvaluacionBD(Motor))
            {
                TipoEvaluacion = EvaluacionBD.ObtieneTipoEvaluacion(CodEvaluacion);
            }

            using (EvaluacionEmpleado2BD EvaluacionEmpleadoBD2 = new EvaluacionEmpleado2BD(Motor))
            {
                CalificacionTotal = EvaluacionEmpleadoBD2.AcumulaCalificacionEvaluacion(CodEvaluacion, CodEmpleado, Secuencia);

                // Partial scores are added only for Tipo "N" (compared case-sensitively) with
                // evaluation type 1 or 2, passing "S" for type 1 and "A" for type 2; otherwise
                // CalificacionParcial stays 0.
                if (Tipo == "N" && (TipoEvaluacion == 1 || TipoEvaluacion == 2))
                {
                    if (TipoEvaluacion == 1)
                        sParcialPercial = "S";
                    else
                        sParcialPercial = "A";

                    CalificacionParcial = EvaluacionEmpleadoBD2.EvaluacionesParciales(CodEvaluacion, CodEmpleado, FechaCorte, sParcialPercial);
                }

                // Scales the accumulated total by Dias over 180, then adds ControlInterno and the
                // partial score. Total 90, Dias 60, ControlInterno 2 and partial 10 give 90/180*60
                // = 30, plus 2, plus 10 = 42. With Dias 0, only the two additions remain.
                CalificacionAnual = (CalificacionTotal / 180) * Dias + ControlInterno;
                CalificacionAnual = CalificacionAnual + CalificacionParcial;
                CalificacionPonderada = CalificacionAnual;

                // Only type 2 adds the previous semester's value to the annual score; for other
                // types the annual score is also stored as the weighted one.
                if (TipoEvaluacion == 2)
                {
                    CalificacionPonderada = EvaluacionEmpleadoBD2.SemestralAnterior(CodEmpleado, FechaCorte);
                    CalificacionPonderada = CalificacionPonderada + CalificacionAnual;
                }

                // Math.Round defaults to banker's rounding, so 2.345 becomes 2.34 and 2.355
                // becomes 2.36. Rounding happens after the sums, not on each term.
                CalificacionAnual = Math.Round(CalificacionAnual, 2);
                CalificacionPonderada = Math.Round(CalificacionPonderada, 2);
                EvaluacionEmpleadoBD2.ActualizaCalificacionEmpleado(CodEvaluacion, CodEmpleado, Secuencia, CalificacionAnual, CalificacionPonderada);
            }
        }

        public void CalcularResultadosEvaluacion2(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            decimal CalificacionTotal = 0;            
            decimal CalificacionPonderada = 0;
            decimal CalificacionAnual = 0;           

            using (EvaluacionEmpleado2BD EvaluacionEmpleadoBD2 = new EvaluacionEmpleado2BD(Motor))
            {
                // Both values come already summed from the data layer; neither Dias nor the
                // evaluation type is applied here.
                CalificacionTotal = EvaluacionEmpleadoBD2.AcumulaCalificacionEvaluacion(CodEvaluacion, CodEmpleado, Secuencia);
                CalificacionAnual = EvaluacionEmpleadoBD2.AcumulaCalificacionPonderada(CodEvaluacion, CodEmpleado, Secuencia);

                // Rounds to one decimal with banker's rounding, so 4.25 becomes 4.2. The plain
                // total is passed where CalcularResultadosEvaluacion passes the annual score.
                CalificacionTotal = Math.Round(CalificacionTotal, 1);
                CalificacionPonderada = Math.Round(CalificacionAnual, 1);
                EvaluacionEmpleadoBD2.ActualizaCalificacionEmpleado(CodEvaluacion, CodEmpleado, Secuencia, CalificacionTotal, CalificacionPonderada);
            }
        }

        public void ConvertirEvaluacion(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, DateTime FechaCorte, decimal CodEvaluacionMotivo, DateTime FechaFin, decimal Dias)
        {
            decimal SecuenciaNew = 0;

            using (EvaluacionEmpleado2BD EvaluacionEmpleado2BD = new EvaluacionEmpleado2BD(Motor))
            {
                // The new sequence is fetched first so the copy writes to it, with the Secuencia
                // passed in serving as the source.
                SecuenciaNew = EvaluacionEmpleado2BD.SiguienteSecuencia(CodEvaluacion, CodEmpleado);
                EvaluacionEmpleado2BD.CopiarEvaluacionEmpleado(CodEvaluacion, CodEmpleado, Secuencia, SecuenciaNew, FechaCorte, CodEvaluacionMotivo, FechaFin, Dias);
            }
        }

        public void ConvertirEvaluacionConJefeInmediato(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, DateTime FechaCorte, decimal CodEvaluacionMotivo, DateTime FechaFin, decimal Dias, decimal dCodJefeInmediato, string sCargoJefeInmediato, string sAreaJefeInmediato, DateTime dtFechaIni)
        {
            decimal SecuenciaNew = 0;

            using (EvaluacionEmpleado2BD EvaluacionEmpleado2BD = new EvaluacionEmpleado2BD(Motor))
            {
                SecuenciaNew = EvaluacionEmpleado2BD.SiguienteSecuencia(CodEvaluacion, CodEmpleado);
                // Same steps as ConvertirEvaluacion, also passing the jefe inmediato code, cargo
                // and area, plus a start date, to the copy.
                EvaluacionEmpleado2BD.CopiarEvaluacionEmpleadoConJefeInmediato(CodEvaluacion, CodEmpleado, Secuencia, SecuenciaNew, FechaCorte, CodEvaluacionMotivo, FechaFin, Dias, dCodJefeInmediato, sCargoJefeInmediato, sAreaJefeInmediato, dtFechaIni);
            }
        }

        public void ConvertirEvaluacionSinJefeInmediato(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, DateTime FechaCorte, decimal CodEvaluacionMotivo, DateTime FechaFin, decimal Dias, DateTime dtFechaIni)
        {
            decimal SecuenciaNew = 0;

            using (EvaluacionEmpleado2BD EvaluacionEmpleado2BD = new EvaluacionEmpleado2BD(Motor))
            {
                SecuenciaNew = EvaluacionEmpleado2BD.SiguienteSecuencia(CodEvaluacion, CodEmpleado);
                // Same steps again, passing a start date but no jefe inmediato data.
                EvaluacionEmpleado2BD.CopiarEvaluacionEmpleadoSinJefeInmediato(CodEvaluacion, CodEmpleado, Secuencia, SecuenciaNew, FechaCorte, CodEvaluacionMotivo, FechaFin, Dias, dtFechaIni);
            }
        }
    }
}
