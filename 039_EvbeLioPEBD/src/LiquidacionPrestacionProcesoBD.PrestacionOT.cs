/*
 * Read-only queries against the shared _PEPrestacionContexto context. Most members fetch one
 * benefit, benefit type or linkage row by its key, or list whole tables. ListaFactores can narrow
 * factors to one collection, and TipoPresXCodTipoPrestacion chains two type lookups to reach the
 * parent type. The two date lookups search the process history of a benefit for a given state.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.PE.BD.Contexto;
using System.Collections.Generic;
using System.Linq;
using System;
using LinqKit;
using System.Data.Entity;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using TipoPrestacionOT_MPE = EvbeLio.PE.Modelo.TipoPrestacionOT_MPE;

namespace EvbeLio.PE.BD
{
    public partial class LiquidacionPrestacionProcesoBD : BaseBD
    {
        /// <summary>
        /// FirstOrDefault gives null when no row has the code, so callers of this and the next
        /// three lookups must handle a missing benefit.
        /// </summary>
        public PrestacionOTCes_MPE SeleccionarPrestacionOTCes(decimal codPrestacion)
        {
            return _PEPrestacionContexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public PrestacionOTPen_MPE SeleccionarPrestacionOTPen(decimal codPrestacion)
        {
            return _PEPrestacionContexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public PrestacionOTPensionado_MPE SeleccionarPrestacionOTPensionado(decimal codPrestacion)
        {
            return _PEPrestacionContexto.PrestacionOTPensionado_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public PrestacionOTAux_MPE SeleccionarPrestacionOTAux(decimal codPrestacion)
        {
            return _PEPrestacionContexto.PrestacionOTAux_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public string TipoPresXCodTipoPrestacion(decimal codTipoPrestacion)
        {
            // Both lookups are dereferenced, so the type code and its parent type must exist. The
            // value returned is the parent's TIPOPRE, not the TIPOPRE of the given type.
            decimal? codTipoPrestacionPadre = SeleccionarTipoPrestacionOT(codTipoPrestacion).CODTIPOPRESTACIONPADRE;
            return _PEPrestacionContexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacionPadre).TIPOPRE;

        }

        public TipoPrestacionOT_MPE SeleccionarTipoPrestacionOT(decimal codTipoPrestacion)
        {
            return _PEPrestacionContexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacion);
        }

        public Vinculacion_MPP SeleccionarVinculacion(decimal numVinculacion)
        {
            return _PEPrestacionContexto.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
        }

        public bool ExisteFactor(string codFactor)
        {
            return _PEPrestacionContexto.PrestacionFactor_MPE.Any(x => x.CODFACTOR == codFactor);
        }

        public List<PrestacionFactor_MPE> ListaFactores(string codColeccion)
        {
            // A null, empty or blank collection code skips the join and returns every factor.
            if (string.IsNullOrWhiteSpace(codColeccion))
                return _PEPrestacionContexto.PrestacionFactor_MPE.ToList();
            // Each factor pairs with the ColeccionFactor rows that have the given collection and
            // the same factor code. A factor listed twice for that collection therefore appears
            // twice in the result.
            var combined = _PEPrestacionContexto.PrestacionFactor_MPE
                .Join(_PEPrestacionContexto.ColeccionFactor_MPE,
                    pf => new { CODCOLECCIONFACTOR = codColeccion, pf.CODFACTOR },
                    cf => new { cf.CODCOLECCIONFACTOR, cf.CODFACTOR },
                    (pf, cf) => pf).ToList();
            return combined;
        }

        public List<Concepto_MCL> ListaConceptos()
        {
            return _PEPrestacionContexto.Concepto_MCL.ToList();
        }

        public List<Coleccion_MH> ListaColecciones()
        {
            return _PEPrestacionContexto.Coleccion_MH.ToList();
        }

        public DateTime? SeleccionarFechaProcesoCesantias(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            DateTime? fecha = null;
            // Max over the nullable FECHA gives the latest date among processes of this benefit in
            // the given state.
            fecha = _PEPrestacionContexto.ProcesoPrestacion_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacion && x.CODESTADOPRESTACION == codEstadoPrestacion).Max(x => x == null ? fecha : x.FECHA);
            return fecha;
        }

        public DateTime? SeleccionarFechaProcesoCesantias(decimal codPrestacion, decimal codEstadoRecurso, decimal codEstadoPrestacion)
        {
            DateTime? fecha = null;
            // Both states are loaded in a single query and then split in memory.
            var procesos = _PEPrestacionContexto.ProcesoPrestacion_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacion
            && (x.CODESTADOPRESTACION == codEstadoRecurso || x.CODESTADOPRESTACION == codEstadoPrestacion)).ToList();
            // Takes the recurso-state process with the highest CODPROCESOPRESTACION.
            var procesoRecurso = procesos.Where(x => x.CODESTADOPRESTACION == codEstadoRecurso).Select(a => a).OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
            // Find returns the first match in loaded order, not the lowest code. With recurso
            // processes 5 and 9 and prestación processes 3, 7 and 12, only 12 passes. With no
            // recurso process, any prestación-state process qualifies.
            var procesoPrestacion = procesos.Find(x => x.CODESTADOPRESTACION == codEstadoPrestacion
            && (procesoRecurso == null || x.CODPROCESOPRESTACION > procesoRecurso.CODPROCESOPRESTACION));
            // Stays null when no prestación-state process comes after the last recurso process.
            fecha = procesoPrestacion?.FECHA;
            return fecha;
        }
    }
}
