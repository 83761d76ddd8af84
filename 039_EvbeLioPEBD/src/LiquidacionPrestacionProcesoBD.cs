/*
 * Data access for benefit liquidation, with four database contexts all opened on the same Motor.
 * Lookup methods fetch one benefit record, or its info, pension, aid or external-applicant row, by
 * benefit code, and return null when no row matches. Another method lists formulas for a
 * liquidation type, benefit type and procedure type. Two methods read consolidated salary history:
 * one sums a concept collection over a trailing window of months, the other takes an employee's
 * latest value for a concept up to a date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;

using EvbeLio.PE.BD.Contexto;

using EvbeLio.PE.Modelo;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using FendaNo.Modelo.PE;
using AuxilioSolicitanteExterno_MPE = EvbeLio.PE.Modelo.AuxilioSolicitanteExterno_MPE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;

namespace EvbeLio.PE.BD
{
    public partial class LiquidacionPrestacionProcesoBD : BaseBD
    {
        private HistoriaLabConsolidadaContexto _historiaLabConsolidadaContexto;
        private PEPrestacionContexto _PEPrestacionContexto;
        private PESancionMoraContexto _contexto;
        private BDContextoPrestacionesEconomicas _contextoCesantia;

        /// <summary>
        /// Every context is built from the same motor passed to the base class, so all queries in
        /// this class run through that motor.
        /// </summary>
        public LiquidacionPrestacionProcesoBD(Motor motor)
            : base(motor)
        {
            _historiaLabConsolidadaContexto = new HistoriaLabConsolidadaContexto(motor);
            _PEPrestacionContexto = new PEPrestacionContexto(motor);
            _contexto = new PESancionMoraContexto(motor);
            _contextoCesantia = new BDContextoPrestacionesEconomicas(motor);
        }

        protected override void Dispose(bool disposing)
        {
            // Contexts are disposed only on an explicit dispose, but the fields are set to null on
            // either path. Any method called afterwards fails on a null field.
            if (disposing)
            {
                _historiaLabConsolidadaContexto.Dispose();
                _PEPrestacionContexto.Dispose();
                _contexto.Dispose();
            }

            _historiaLabConsolidadaContexto = null;
            _PEPrestacionContexto = null;
            _contexto = null;

            base.Dispose(disposing);
        }

        public Prestacion_MPE SeleccionarPrestacion(decimal codPrestacion)
        {
            return _PEPrestacionContexto.Prestacion_MPE
             .FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _PEPrestacionContexto.PrestacionInfo_MPE
             .FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public PrestacionPension_MPE SeleccionarPrestacionPension(decimal codPrestacion)
        {
            return _PEPrestacionContexto.PrestacionPension_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public Auxilio_MPE SeleccionarPrestacionAuxilio(decimal codPrestacion)
        {
            return _PEPrestacionContexto.Auxilio_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public AuxilioSolicitanteExterno_MPE SeleccionarAuxilioExterno(decimal codPrestacion)
        {
            return _PEPrestacionContexto.AuxilioSolicitanteExterno_MPE
             .FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Returns an empty list, not null, when no formula matches all three codes.
        /// </summary>
        public List<PrestacionFormula_MPE> SeleccionarPrestacionFormulaLista(decimal codTipoPrestacionLiq,decimal codTipoPrestacion, decimal codTipoTramite)
        {
            return _PEPrestacionContexto.PrestacionFormula_MPE
                .Where(x => x.CODTIPOPRESTACIONLIQ == codTipoPrestacionLiq &&  x.CODTIPOPRESTACION == codTipoPrestacion &&  x.CODTIPOTRAMITE == codTipoTramite)
             .ToList();
        }

        public decimal SumaFactorSalarial(decimal codEmpleado, string codColeccion, decimal mesesAtras)
        {
            // Salary rows are matched to the collection's concept details by concept code and
            // loaded into memory. Only end date and value are kept, so the window below is worked
            // out client-side.
            var lista = _historiaLabConsolidadaContexto.HistoriaSalConsolidada_MPP
                .Join(_historiaLabConsolidadaContexto.ColeccionConceptoDet_MPE,
                hs => hs.CODCONCEPTO,
                ccd => ccd.CODCONCEPTO,
                (hs, ccd) => new { hs, ccd })
                .Where(x => x.hs.CODEMPLEADO == codEmpleado && x.ccd.CODCOLECCION == codColeccion)
                .Select(x => new { x.hs.FECHAFIN, x.hs.VALOR }).ToList();

            if (lista is null || !lista.Any())
                return 0;

            var fechaFin = lista.Max(x => x.FECHAFIN);
            // The window ends at the employee's latest end date and starts one day after that date
            // moved back mesesAtras months. With 12 months and a latest end on a month's last day,
            // this covers exactly twelve monthly periods. Convert.ToInt32 rounds fractional months
            // to the nearest whole number.
            var fechaIni = fechaFin.AddMonths(Convert.ToInt32(mesesAtras * -1)).AddDays(1);

            // Both bounds are inclusive. Rows outside the window add nothing.
            decimal suma = lista.Where(x => x.FECHAFIN >= fechaIni && x.FECHAFIN <= fechaFin).Sum(x => x.VALOR);

            return suma;
        }

        public decimal ObtenerUltimoValorPension(decimal codEmpleado, string codConcepto, DateTime fechaHasta, bool retornarBasico = false)
        {
            var lista = _historiaLabConsolidadaContexto.HistoriaSalConsolidada_MPP
                .Where(x => x.CODEMPLEADO == codEmpleado && x.CODCONCEPTO == codConcepto && x.FECHAFIN <= fechaHasta)
                .OrderBy(x => x.FECHAFIN) // Asegura orden cronológico
                .ToList();

            // Rows are sorted by end date ascending, so the last one is the most recent at or
            // before fechaHasta.
            var ultimoValor = lista?.LastOrDefault(); // ya en memoria, no hay problema
            var result = retornarBasico ? ultimoValor?.BASICO : ultimoValor?.VALOR;
            // Returns 0 when no row exists or when the chosen field is null.
            return result ?? 0;
        }
    }
}
