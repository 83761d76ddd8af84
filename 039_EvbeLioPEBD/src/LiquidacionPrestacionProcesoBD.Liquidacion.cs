/*
 * Reads and writes a benefit's stored settlement through the shared _PEPrestacionContexto, and
 * reads consolidated work history through _historiaLabConsolidadaContexto. LimpiarLiquidacion
 * removes the current header and its detail rows. InsertarLiquidacion and InsertarLiquidacionDet
 * add new ones. GuardarLiquidacionHistoria copies a header and its details, such as those returned
 * by SeleccionarLiquidacionActual and SeleccionarLiquidacionActualLista, into history tables under
 * a new consecutive number. Every write calls SaveChanges at once, so no two writes share a single
 * save. SeleccionarLiquidacionDetRef picks its source of reference details from the parent type of
 * the benefit.
 */
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD.Contexto;
using System;
using EvbeLio.PE.Modelo;
using System.Linq;
using System.Collections.Generic;
using LinqKit;
using System.Data.Entity;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;

namespace EvbeLio.PE.BD
{
    public partial class LiquidacionPrestacionProcesoBD : BaseBD
    {
        public Decimal ObtenerValorAuxilio(Decimal codPrestacion, String codConcepto, DateTime fecha)
        {
            // Sums VALOR over every auxiliary salary row for that benefit and concept whose
            // FECHAFIN equals fecha exactly, so the time part must match too; with no match the
            // list is empty and the sum is zero.
            var r = _PEPrestacionContexto.HistoriaSalarialAuxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODCONCEPTO == codConcepto && x.FECHAFIN == fecha).ToList();
            return r != null ? r.Sum(x => x.VALOR) : Decimal.Zero;
        }

        public void LimpiarLiquidacion(Decimal codPrestacion)
        {
            // Detail rows are deleted and saved first, so the header is removed only after its
            // details are gone; with no details, RemoveRange gets an empty list.
            var PrestacionLiqDet = _PEPrestacionContexto.PrestacionLiquidacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            if (PrestacionLiqDet != null)
            {
                _PEPrestacionContexto.PrestacionLiquidacionDet_MPE.RemoveRange(PrestacionLiqDet);
                _PEPrestacionContexto.SaveChanges();
            }

            // Only the first matching header is removed; when there is none, nothing more happens.
            var PrestacionLiq = _PEPrestacionContexto.PrestacionLiquidacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (PrestacionLiq != null)
            {
                _PEPrestacionContexto.PrestacionLiquidacion_MPE.Remove(PrestacionLiq);
                _PEPrestacionContexto.SaveChanges();
            }
        }

        public void InsertarLiquidacion(PrestacionLiquidacion_MPE prestacionLiquidacion)
        {
            // Saves immediately, so a header and its details are stored in separate saves, and
            // rows already saved stay if a later insert fails.
            _PEPrestacionContexto.PrestacionLiquidacion_MPE.Add(prestacionLiquidacion);
            _PEPrestacionContexto.SaveChanges();
        }

        public void InsertarLiquidacionDet(PrestacionLiquidacionDet_MPE prestacionLiquidacionDet)
        {
            // One save per detail row; a list of n rows means n separate saves.
            _PEPrestacionContexto.PrestacionLiquidacionDet_MPE.Add(prestacionLiquidacionDet);
            _PEPrestacionContexto.SaveChanges();
        }

        public LiquidacionFactor_MPE SeleccionarLiquidacionFactor(Decimal codPrestacion)
        {
            // Returns null when the benefit has no factor row.
            return _PEPrestacionContexto.LiquidacionFactor_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacion);
        }

        public List<PrestacionLiquidacionDet_M> SeleccionarLiquidacionDetRef(Decimal codPrestacion)
        {
            // Walks from the benefit to its type, then to the parent type, then to the parent's
            // TIPOPRE; the FirstOrDefault results are used directly, so a missing benefit or type
            // throws NullReferenceException.
            var prestacion = _PEPrestacionContexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            var codTipoPrestacionPadre = _PEPrestacionContexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == prestacion.CODTIPOPRESTACION).CODTIPOPRESTACIONPADRE;

            var tipoPrestacionPadre = _PEPrestacionContexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacionPadre).TIPOPRE;
            // Outside "CES", the saved details of the referenced benefit are returned, and a null
            // CODPRESTACIONREF becomes code 0 through GetValueOrDefault.
            if (tipoPrestacionPadre != "CES")
                return SeleccionarLiquidacionDet(prestacion.CODPRESTACIONREF.GetValueOrDefault());
            else
            {
                // For "CES", values come from the factor details of the referenced benefit joined
                // to Factor_MPE, and only CODFACTOR, FACTOR and VALOR are filled.
                List<PrestacionLiquidacionDet_M> result =
                    (from pl in _PEPrestacionContexto.LiquidacionFactorDetalle_MPE
                     join pf in _PEPrestacionContexto.Factor_MPE on pl.CODFACTOR equals pf.CODFACTOR
                     where pl.CODPRESTACIONECONOMICA == prestacion.CODPRESTACIONREF
                     select new PrestacionLiquidacionDet_M() { CODFACTOR = pl.CODFACTOR, FACTOR = pf.FACTOR, VALOR = pl.VALOR }).ToList();
                return result;
            }                     
        }

        /// <summary>
        /// Los detalles de liquidación guardados de la prestación, con el nombre de su factor y su tercero (como PrestacionPensionadoBD).
        /// </summary>
        public List<PrestacionLiquidacionDet_M> SeleccionarLiquidacionDet(decimal codPrestacion)
        {
            // The join and filter run in the database, and the projection runs in memory after the
            // first ToList, where CODTERCERO.ToString() can be evaluated; TERCERO therefore holds
            // the code as text.
            return (from pld in _PEPrestacionContexto.PrestacionLiquidacionDet_MPE
                    join pf in _PEPrestacionContexto.PrestacionFactor_MPE on pld.CODFACTOR equals pf.CODFACTOR
                    where pld.CODPRESTACION == codPrestacion
                    select new { pld, pf }).ToList()
                .Select(x => new PrestacionLiquidacionDet_M
                {
                    CODPRESTACION = x.pld.CODPRESTACION,
                    CODFACTOR = x.pf.CODFACTOR,
                    FACTOR = x.pf.FACTOR,
                    VALOR = x.pld.VALOR,
                    CODTERCERO = x.pld.CODTERCERO,
                    TERCERO = x.pld.CODTERCERO.ToString()
                }).ToList();
        }

        public List<HistoriaLabConsolidada_MPP> SeleccionarHistoriaLaboral(Decimal codEmpleado, DateTime? fechaDesde = null, Boolean soloVinculacionDetalle = false)
        {
            // A null FECHAFIN is treated as the current time, so open periods pass the date
            // filter; the comparison is strict, so a period ending exactly at fechaDesde is
            // dropped.
            List<HistoriaLabConsolidada_MPP> result =
                _historiaLabConsolidadaContexto.HistoriaLabConsolidada_MPP.Where(x =>
                    x.CODEMPLEADO == codEmpleado &&
                    (!fechaDesde.HasValue || (x.FECHAFIN ?? DateTime.Now) > fechaDesde.Value) &&
                    (!soloVinculacionDetalle || x.ESNOVEDADVINCULACION == "N")).ToList();
            return result;
        }

        /// <summary>
        /// Liquidación actual de la prestación; null cuando no tiene.
        /// </summary>
        public PrestacionLiquidacion_MPE SeleccionarLiquidacionActual(decimal codPrestacion)
        {
            return _PEPrestacionContexto.PrestacionLiquidacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public List<PrestacionLiquidacionDet_MPE> SeleccionarLiquidacionActualLista(decimal codPrestacion)
        {
            return _PEPrestacionContexto.PrestacionLiquidacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        /// <summary>
        /// Guarda la liquidación actual y su detalle en la historia con el siguiente consecutivo de la prestación.
        /// Sin liquidación actual no guarda nada. Devuelve el consecutivo de la historia (FM LiquidarFalloPrc la borra si el cálculo falla).
        /// </summary>
        public decimal GuardarLiquidacionHistoria(decimal codPrestacion, PrestacionLiquidacion_MPE liquidacion, List<PrestacionLiquidacionDet_MPE> liquidacionLista, decimal codMotivo)
        {
            // The next number is the highest CONSECUTIVO stored for codPrestacion plus one, or 1
            // when none exists; with stored values 1 and 3 the result is 4.
            decimal consecutivo = 1;
            if (_PEPrestacionContexto.PreLiquidacion_H_MPE.Any(x => x.CODPRESTACION == codPrestacion))
                consecutivo = _PEPrestacionContexto.PreLiquidacion_H_MPE.Where(x => x.CODPRESTACION == codPrestacion).Max(x => x.CONSECUTIVO) + 1;
            // With a null liquidacion, the number is still computed and returned, but nothing is
            // written.
            if (liquidacion != null)
            {
                // CODPRESTACION comes from liquidacion, not from codPrestacion, while the
                // consecutive was computed from codPrestacion.
                _PEPrestacionContexto.PreLiquidacion_H_MPE.Add(new PreLiquidacion_H_MPE()
                {
                    CODPRESTACION = liquidacion.CODPRESTACION, CONSECUTIVO = consecutivo, FECHALIQUIDACION = liquidacion.FECHALIQUIDACION,
                    FECHAMAXIMOPAGOSED = liquidacion.FECHAMAXIMOPAGOSED, FECHAMAXIMOPAGOFOMAG = liquidacion.FECHAMAXIMOPAGOFOMAG, CODPRELIQUIDACION_H_MOTIVO = codMotivo
                });
                _PEPrestacionContexto.SaveChanges();

                // Details are copied only after the header has been saved, each with the same
                // consecutive, and each is saved as soon as it is added.
                if (liquidacionLista != null && liquidacionLista.Any())
                {
                    foreach (PrestacionLiquidacionDet_MPE item in liquidacionLista)
                    {
                        _PEPrestacionContexto.PreLiquidacionDet_H_MPE.Add(new PreLiquidacionDet_H_MPE()
                        {
                            CODPRESTACION = item.CODPRESTACION, CONSECUTIVO = consecutivo, CODFACTOR = item.CODFACTOR, VALOR = item.VALOR, CODTERCERO = item.CODTERCERO
                        });
                        _PEPrestacionContexto.SaveChanges();
                    }
                }
            }
            return consecutivo;
        }

        /// <summary>
        /// Número de parámetros de la función de fórmula; -1 cuando la función no existe.
        /// </summary>
        public int INumeroParametros(string funcion)
        {
            // Matches NOMBREFUNCION exactly and uses the first row found.
            NumeroParametro_MPE nro = _PEPrestacionContexto.NumeroParametro_MPE.Where(n => n.NOMBREFUNCION == funcion).FirstOrDefault();
            if (nro != null) return nro.NUMPARAMETROS; else return -1;
        }
    }
}
