using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using System.Dynamic;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PE.BD.Contexto;
using System.Data.Entity.Core.Objects;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Data;
using HistoriaSalarialAuxilio_MPE = FendaNo.Modelo.PE.HistoriaSalarialAuxilio_MPE;

namespace EvbeLio.PE.BD
{
    public partial class LiquidacionPrestacionProcesoBD : BaseBD
    {
        /// <summary>
        /// Returns one claim's allowance history for one concept in the consolidated format, or an
        /// empty list when nothing matches. Each record is given codEmpleado, NUMVINCULACION 0, and
        /// BASICO 0 when none is stored.
        /// </summary>
        public List<HistoriaSalConsolidada_MPP> SeleccionarHistoriaSalarialAuxilio(decimal codPrestacion, decimal codEmpleado,
            string codConcepto, DateTime? fechaDesde = null, DateTime? fechaHasta = null)
        {
            // Both date bounds test FECHAFIN inclusively, and a null bound leaves that side open.
            // A record starting before fechaDesde still matches if it ends on or after it.
            return _PEPrestacionContexto.HistoriaSalarialAuxilio_MPE
                .Where(a => a.CODPRESTACION == codPrestacion &&
                    a.CODCONCEPTO == codConcepto &&
                    (!fechaDesde.HasValue || a.FECHAFIN >= fechaDesde) &&
                    (!fechaHasta.HasValue || a.FECHAFIN <= fechaHasta))
                .Select(a => new HistoriaSalConsolidada_MPP
                {
                    CODHISTORIASALCONSOLIDADA = a.CODHISTORIASALARIAL,
                    CODENTIDAD = a.CODENTIDAD,
                    CODEMPLEADO = codEmpleado,
                    FECHAINI = a.FECHAINI,
                    FECHAFIN = a.FECHAFIN,
                    NUMVINCULACION = 0,
                    GRADO = a.GRADO,
                    CODCONCEPTO = a.CODCONCEPTO,
                    CONCEPTO = a.CONCEPTO,
                    VALOR = a.VALOR,
                    BASICO = a.BASICO ?? 0,
                    TIPOCONCEPTO = a.TIPOCONCEPTO,
                    TIPO = a.TIPO
                }).ToList();
        }

        /// <summary>
        /// Historia salarial de pensión del empleado para un concepto; las dos fechas acotan FECHAFIN (inclusivas, null deja ese lado abierto).
        /// </summary>
        public List<HistoriaSalConsolidada_MPP> SeleccionarHistoriaSalarialPension(decimal codEmpleado, string codConcepto, DateTime? fechaDesde = null, DateTime? fechaHasta = null)
        {
            return _historiaLabConsolidadaContexto.HistoriaSalConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado && x.CODCONCEPTO == codConcepto &&
                (fechaDesde == null || x.FECHAFIN >= fechaDesde) &&
                (fechaHasta == null || x.FECHAFIN <= fechaHasta)).ToList();
        }

        /// <summary>
        /// Historia salarial de pensión del empleado (todos los conceptos) del periodo que contiene la fecha.
        /// </summary>
        public List<HistoriaSalConsolidada_MPP> SeleccionarHistoriaSalarialPension(decimal codEmpleado, DateTime fecha)
        {
            return _historiaLabConsolidadaContexto.HistoriaSalConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado && x.FECHAINI <= fecha && x.FECHAFIN >= fecha).ToList();
        }

        /// <summary>
        /// Historia salarial del auxilio (todos los conceptos) del periodo que contiene la fecha.
        /// </summary>
        public List<HistoriaSalarialAuxilio_MPE> SeleccionarHistoriaSalarialAuxilio(decimal codPrestacion, DateTime fecha)
        {
            return _PEPrestacionContexto.HistoriaSalarialAuxilio_MPE.Where(a => a.CODPRESTACION == codPrestacion && a.FECHAINI <= fecha && a.FECHAFIN >= fecha).ToList();
        }

        /// <summary>
        /// Último valor del concepto en la historia de pensión, sin límite de fecha; 0 si no hay.
        /// </summary>
        public decimal ObtenerUltimoValorPension(decimal codEmpleado, string codConcepto, bool retornarBasico)
        {
            var ultimoValor = _historiaLabConsolidadaContexto.HistoriaSalConsolidada_MPP
                .Where(x => x.CODEMPLEADO == codEmpleado && x.CODCONCEPTO == codConcepto)
                .OrderByDescending(x => x.FECHAFIN).FirstOrDefault();
            var result = retornarBasico ? ultimoValor?.BASICO : ultimoValor?.VALOR;
            return result ?? 0;
        }

        /// <summary>
        /// Último registro del concepto en la historia del auxilio con FECHAFIN hasta la fecha; null si no hay.
        /// </summary>
        public HistoriaSalarialAuxilio_MPE ObtenerUltimoValorAuxilioModelo(decimal codPrestacion, string codConcepto, DateTime fecha)
        {
            return _PEPrestacionContexto.HistoriaSalarialAuxilio_MPE
                .Where(a => a.CODPRESTACION == codPrestacion && a.CODCONCEPTO == codConcepto && a.FECHAFIN <= fecha)
                .OrderByDescending(a => a.FECHAFIN).FirstOrDefault();
        }

        /// <summary>
        /// Último valor (o básico) del concepto en la historia del auxilio con FECHAFIN hasta la fecha, dejando fuera
        /// los periodos que terminan entre las fechas de exclusión cuando se dan; 0 si no hay.
        /// </summary>
        public decimal ObtenerUltimoValorAuxilio(decimal codPrestacion, string codConcepto, DateTime fecha, bool esBasico = false,
            DateTime? fechaIniIncluirExcluir = null, DateTime? fechaFinIncluirExcluir = null)
        {
            var ultimoValor = _PEPrestacionContexto.HistoriaSalarialAuxilio_MPE
                .Where(a => a.CODPRESTACION == codPrestacion && a.CODCONCEPTO == codConcepto && a.FECHAFIN <= fecha &&
                    !(fechaIniIncluirExcluir.HasValue && fechaFinIncluirExcluir.HasValue && a.FECHAFIN >= fechaIniIncluirExcluir && a.FECHAFIN <= fechaFinIncluirExcluir))
                .OrderByDescending(a => a.FECHAFIN).FirstOrDefault();
            var result = esBasico ? ultimoValor?.BASICO : ultimoValor?.VALOR;
            return result ?? 0;
        }

        /// <summary>
        /// Último valor (o básico) del concepto en la historia del auxilio, sin límite de fecha; 0 si no hay.
        /// </summary>
        public decimal ObtenerUltimoValorAuxilio(decimal codPrestacion, string codConcepto, bool esBasico)
        {
            var ultimoValor = _PEPrestacionContexto.HistoriaSalarialAuxilio_MPE
                .Where(a => a.CODPRESTACION == codPrestacion && a.CODCONCEPTO == codConcepto)
                .OrderByDescending(a => a.FECHAFIN).FirstOrDefault();
            var result = esBasico ? ultimoValor?.BASICO : ultimoValor?.VALOR;
            return result ?? 0;
        }

        /// <summary>
        /// Suma del concepto en la historia salarial de pensión del empleado para el periodo que termina en la fecha (como ObtenerValorAuxilio).
        /// </summary>
        public decimal ObtenerValorPension(decimal codEmpleado, string codConcepto, DateTime fecha)
        {
            var r = _historiaLabConsolidadaContexto.HistoriaSalConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado && x.CODCONCEPTO == codConcepto && x.FECHAFIN == fecha).ToList();
            return r != null ? r.Sum(x => x.VALOR) : decimal.Zero;
        }

        /// <summary>
        /// Fecha de retiro confirmada del empleado de la prestación (la de SolicitudPrestacionPensionBD); null si no hay.
        /// </summary>
        public DateTime? ObtenerFechaRetiro(decimal codPrestacion)
        {
            using (SolicitudPrestacionPensionBD solicitudPrestacionPensionBD = new SolicitudPrestacionPensionBD(Motor))
            {
                return solicitudPrestacionPensionBD.ObtenerFechaRetiro(codPrestacion);
            }
        }
    

        /// <summary>
        /// Ingresos de la pensión en fondos privados (periodos de PENSIONFONDOPRIVADO con su salario) en el formato de la
        /// historia consolidada: VALOR y BASICO = SALARIO (0 si no hay). Las fechas dejan los periodos que se cruzan con el
        /// rango (null deja ese lado abierto).
        /// </summary>
        public List<HistoriaSalConsolidada_MPP> SeleccionarHistoriaSalarialPrivados(decimal codPrestacion, DateTime? fechaDesde = null, DateTime? fechaHasta = null)
        {
            return _PEPrestacionContexto.PensionFondoPrivado_MPE
                .Where(x => x.CODPRESTACION == codPrestacion &&
                    (!fechaDesde.HasValue || x.FECHAFIN >= fechaDesde) &&
                    (!fechaHasta.HasValue || x.FECHAINI <= fechaHasta))
                .OrderBy(x => x.FECHAINI).ToList()
                .Select(x => new HistoriaSalConsolidada_MPP
                {
                    FECHAINI = x.FECHAINI,
                    FECHAFIN = x.FECHAFIN,
                    VALOR = x.SALARIO ?? 0,
                    BASICO = x.SALARIO ?? 0
                }).ToList();
        }

        /// <summary>
        /// Como SeleccionarHistoriaSalarialPrivados, para otros pensionados (periodos de PRESOTFONDOPRIVADO).
        /// </summary>
        public List<HistoriaSalConsolidada_MPP> SeleccionarHistoriaSalarialPrivadosOT(decimal codPrestacion, DateTime? fechaDesde = null, DateTime? fechaHasta = null)
        {
            return _PEPrestacionContexto.PresOTFondoPrivado_MPE
                .Where(x => x.CODPRESTACION == codPrestacion &&
                    (!fechaDesde.HasValue || x.FECHAFIN >= fechaDesde) &&
                    (!fechaHasta.HasValue || x.FECHAINI <= fechaHasta))
                .OrderBy(x => x.FECHAINI).ToList()
                .Select(x => new HistoriaSalConsolidada_MPP
                {
                    FECHAINI = x.FECHAINI,
                    FECHAFIN = x.FECHAFIN,
                    VALOR = x.SALARIO ?? 0,
                    BASICO = x.SALARIO ?? 0
                }).ToList();
        }
    

        /// <summary>
        /// Meses de IBL de la indemnización para el porcentaje de incapacidad dado; null si el porcentaje no está en la tabla.
        /// </summary>
        public IndemnizacionMeses_MPE SeleccionarIndemnizacionMeses(decimal porcentaje)
        {
            return _PEPrestacionContexto.IndemnizacionMeses_MPE.FirstOrDefault(x => x.PORCENTAJE == porcentaje);
        }
    }
}
