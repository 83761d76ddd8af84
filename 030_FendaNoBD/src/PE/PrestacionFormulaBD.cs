/*
 * Lists, reads, inserts, updates and deletes formula rows identified by four values: liquidation
 * type, benefit type, procedure type and factor code. Formula rows come from the FM context, while
 * factors and type catalogs come from the PE context, both taken from the motor. CargarFiltro
 * loads every formula row into memory, joins it with the catalogs to build descriptive items, and
 * applies optional filters. The remaining methods find one row by the four-part key and save any
 * change at once.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public class PrestacionFormulaBD : BaseBD
    {
        private readonly PEContexto _contexto;
        private readonly FMContexto _fMContexto;
        public PrestacionFormulaBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
            _fMContexto = motor.FMContexto;
        }

        /// <summary>
        /// A filter value that is null, or an empty or null CodFactor, disables that condition, so
        /// an empty filter returns every joined row.
        /// </summary>
        public async Task<List<PrestacionFormulaItem_M>> CargarFiltro(PrestacionFormulaFiltro_M modelo)
        {
            // Enumerating here makes the joins below run as in-memory LINQ, which lets FM rows be
            // combined with PE sets from a different context.
            var queryFM = _fMContexto.PrestacionFormula_MFM.ToList();
            // The first two joins are inner, so formula rows without a matching factor or
            // liquidation type are dropped. Each GroupJoin/SelectMany pair is a left join that
            // yields null when nothing matches, and each step wraps the previous object, which is
            // why the path back to pf grows. In the projection, liquidation type 1 takes code and
            // name from the pension catalog. Otherwise the code comes from the auxilio row, then
            // the general type row, then 0. The name comes from auxilio for type 2, else from the
            // OT row. Procedure 99 is labelled "Tramite Normal" without a catalog lookup.
            var query = queryFM
                .Join(_contexto.PrestacionFactor_MPE, pf => pf.CODFACTOR, f => f.CODFACTOR, (pf, f) => new { pf, f })
                .Join(_contexto.TipoPrestacionLiq_MPE, a => a.pf.CODTIPOPRESTACIONLIQ, tpl => tpl.CODTIPOPRESTACIONLIQ, (a, tpl) => new { a, tpl })
                .GroupJoin(_contexto.TipoPension_MPE, a => a.a.pf.CODTIPOPRESTACION, tp => tp.CODTIPOPENSION, (a, tp2) => new { a, tp2 }).SelectMany(a => a.tp2.DefaultIfEmpty(), (a, tp) => new { a, tp })
                .GroupJoin(_contexto.TipoPrestacionAuxilio_MPE, a => a.a.a.a.pf.CODTIPOPRESTACION, ta => ta.CODTIPOPRESTACION, (a, ta2) => new { a, ta2 }).SelectMany(a => a.ta2.DefaultIfEmpty(), (a, ta) => new { a, ta })
                .GroupJoin(_contexto.TipoPrestacion_MPE, a => a.a.a.a.a.a.pf.CODTIPOPRESTACION, tc => tc.CODTIPOPRESTACION, (a, tc2) => new { a, tc2 }).SelectMany(a => a.tc2.DefaultIfEmpty(), (a, tc) => new { a, tc })
                .GroupJoin(_contexto.TipoPrestacionOT_MPE, a => a.a.a.a.a.a.a.a.pf.CODTIPOPRESTACION, tpo => tpo.CODTIPOPRESTACION, (a, tpo2) => new { a, tpo2 }).SelectMany(a => a.tpo2.DefaultIfEmpty(), (a, tpo) => new { a, tpo })
                .GroupJoin(_contexto.TipoTramiteOT_MPE, a => a.a.a.a.a.a.a.a.a.a.pf.CODTIPOTRAMITE, tt => tt.CODTIPOTRAMITE, (a, tt2) => new { a, tt2 }).SelectMany(a => a.tt2.DefaultIfEmpty(), (a, tt) => new { a, tt })
                .Where(a => (!modelo.CodTipoPrestacionLiq.HasValue || modelo.CodTipoPrestacionLiq.Value == a.a.a.a.a.a.a.a.a.a.a.a.pf.CODTIPOPRESTACIONLIQ)
                         && (!modelo.CodTipoPrestacion.HasValue || modelo.CodTipoPrestacion.Value == a.a.a.a.a.a.a.a.a.a.a.a.pf.CODTIPOPRESTACION)
                         && (!modelo.CodTipoTramite.HasValue || modelo.CodTipoTramite.Value == a.a.a.a.a.a.a.a.a.a.a.a.pf.CODTIPOTRAMITE)
                         && (modelo.CodFactor == "" || modelo.CodFactor == null || modelo.CodFactor == a.a.a.a.a.a.a.a.a.a.a.a.pf.CODFACTOR))
                .Select(a => new PrestacionFormulaItem_M
                {
                    CodTipoPrestacionLiq = a.a.a.a.a.a.a.a.a.a.a.tpl.CODTIPOPRESTACIONLIQ,
                    TipoPrestacionLiq = a.a.a.a.a.a.a.a.a.a.a.tpl.TIPOPRESTACIONLIQ,
                    CodTipoPrestacion = a.a.a.a.a.a.a.a.a.a.a.tpl.CODTIPOPRESTACIONLIQ == 1 ? a.a.a.a.a.a.a.a.a.tp.CODTIPOPENSION : a.a.a.a.a.a.a.ta != null ? a.a.a.a.a.a.a.ta.CODTIPOPRESTACION : a.a.a.a.a.tc != null ? a.a.a.a.a.tc.CODTIPOPRESTACION : 0,
                    TipoPrestacion = a.a.a.a.a.a.a.a.a.a.a.tpl.CODTIPOPRESTACIONLIQ == 1 ? a.a.a.a.a.a.a.a.a.tp.TIPOPENSION : a.a.a.a.a.a.a.a.a.a.a.tpl.CODTIPOPRESTACIONLIQ == 2 ? a.a.a.a.a.a.a.ta.TIPOPRESTACION : a.a.a.tpo?.TIPOPRESTACION,
                    CodTipoTramite = a.a.a.a.a.a.a.a.a.a.a.a.pf.CODTIPOTRAMITE == 99 ? 99 : a.tt.CODTIPOTRAMITE,
                    TipoTramite = a.a.a.a.a.a.a.a.a.a.a.a.pf.CODTIPOTRAMITE == 99 ? "Tramite Normal" : a.tt.TIPOTRAMITE,
                    CodFactor = a.a.a.a.a.a.a.a.a.a.a.a.pf.CODFACTOR,
                    Factor = a.a.a.a.a.a.a.a.a.a.a.a.f.FACTOR,
                }).ToList();

            // No awaits occur, so the finished list is produced synchronously inside the returned
            // task.
            return query;
        }


        public PrestacionFormula_MFM Seleccionar(Decimal codTipoPrestacionLiq, Decimal codTipoPrestacion, decimal codTipoTramite, string codFactor)
        {
            // Returns null when no row matches all four key parts.
            return _fMContexto.PrestacionFormula_MFM.FirstOrDefault(x => x.CODTIPOPRESTACIONLIQ == codTipoPrestacionLiq && x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite && x.CODFACTOR == codFactor);
        }

        public void Insertar(PrestacionFormula_MFM modelo)
        {
            _fMContexto.PrestacionFormula_MFM.Add(modelo);
            // The new row is committed immediately.
            _fMContexto.SaveChanges();
        }

        public void Actualizar(PrestacionFormula_MFM modelo)
        {
            // The four key fields only locate the row and are never changed, so moving a formula
            // to another key needs a delete and an insert.
            var registro = _fMContexto.PrestacionFormula_MFM.FirstOrDefault(x => x.CODTIPOPRESTACIONLIQ == modelo.CODTIPOPRESTACIONLIQ && x.CODTIPOPRESTACION == modelo.CODTIPOPRESTACION && x.CODTIPOTRAMITE == modelo.CODTIPOTRAMITE && x.CODFACTOR == modelo.CODFACTOR);
            // A missing row is ignored without error.
            if (registro != null)
            {
                registro.FORMULAFUENTE = modelo.FORMULAFUENTE;
                registro.FORMULA = modelo.FORMULA;
                registro.PRIORIDAD = modelo.PRIORIDAD;
                registro.OBSERVACIONES = modelo.OBSERVACIONES;
                _fMContexto.SaveChanges();
            }
        }

        public void Eliminar(Decimal codTipoPrestacionLiq, Decimal codTipoPrestacion, decimal codTipoTramite, string codFactor)
        {
            // Same key match as Seleccionar; a missing row makes this a no-op.
            var registro = _fMContexto.PrestacionFormula_MFM.FirstOrDefault(x => x.CODTIPOPRESTACIONLIQ == codTipoPrestacionLiq && x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite && x.CODFACTOR == codFactor);
            if (registro != null)
            {
                _fMContexto.PrestacionFormula_MFM.Remove(registro);
                _fMContexto.SaveChanges();
            }
        }

    }
}
