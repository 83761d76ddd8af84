/*
 * Manages the manual factors recorded for a benefit and the liquidation data that depends on them,
 * all through the shared _PEPrestacionContexto context. Adding or removing a factor runs in one
 * transaction that first deletes the benefit's stored liquidation detail rows and its liquidation
 * header, then changes the factor row, saving after each step and committing at the end. The other
 * methods only read: raw factor rows, a joined view with type descriptions, one factor by benefit
 * and code, a concept existence check, and a configuration lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using LinqKit;
using System.Linq.Dynamic.Core;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.BD
{
    public partial class LiquidacionPrestacionProcesoBD : BaseBD
    {
        /// <summary>
        /// The three codes overwrite those already on prestacionFactor and are upper-cased with the
        /// invariant culture, so "abc" is stored as "ABC" and a null code stays null; every other
        /// field, including CODPRESTACION and both type codes, is saved exactly as the caller set
        /// it.
        /// </summary>
        public void InsertarFactorManual(PrestacionFactorManual_MPE prestacionFactor, string codFactor, string codConcepto, string codColeccion)
        {
            // Each SaveChanges below runs inside this transaction; if any step throws before
            // Commit, the transaction is disposed without committing, so the deletion of
            // calculated data is rolled back together with the failed factor change.
            using (var transaction = _PEPrestacionContexto.Database.BeginTransaction())
            {
                //Eliminar datos calculados
                var consultaNominaDet = _PEPrestacionContexto.PrestacionLiquidacionDet_MPE
                                                              .Where(x => x.CODPRESTACION == prestacionFactor.CODPRESTACION)
                                                              .ToList();

                if (consultaNominaDet != null)
                {
                    _PEPrestacionContexto.PrestacionLiquidacionDet_MPE
                                               .RemoveRange(consultaNominaDet);
                    _PEPrestacionContexto.SaveChanges();
                }

                // Only the first header row found for the benefit is removed; when there is none,
                // this step is skipped and no save is made.
                var nominaPersonal = _PEPrestacionContexto.PrestacionLiquidacion_MPE
                                                          .FirstOrDefault(x => x.CODPRESTACION == prestacionFactor.CODPRESTACION);
                if (nominaPersonal != null)
                {
                    _PEPrestacionContexto.PrestacionLiquidacion_MPE
                                               .Remove(nominaPersonal);
                    _PEPrestacionContexto.SaveChanges();
                }

                //Guardar Factor Manual
                prestacionFactor.CODFACTOR = codFactor?.ToUpperInvariant();
                prestacionFactor.CODCONCEPTO = codConcepto?.ToUpperInvariant();
                prestacionFactor.CODCOLECCION = codColeccion?.ToUpperInvariant();

                _PEPrestacionContexto.PrestacionFactorManual_MPE.Add(prestacionFactor);
                _PEPrestacionContexto.SaveChanges();

                transaction.Commit();
            }
        }

        /// <summary>
        /// Looks up the factor by benefit and by codFactor exactly as passed, while
        /// InsertarFactorManual stores codes upper-cased, so a lower-case argument finds the row
        /// only if the database compares case-insensitively. Even when no factor matches, the
        /// benefit's calculated data is still deleted and the transaction is committed.
        /// </summary>
        public void EliminarFactorManual(decimal codPrestacion, string codFactor)
        {
            using (var transaction = _PEPrestacionContexto.Database.BeginTransaction())
            {
                //Eliminar datos calculados
                var consultaNominaDet = _PEPrestacionContexto.PrestacionLiquidacionDet_MPE
                                                              .Where(x => x.CODPRESTACION == codPrestacion)
                                                              .ToList();

                if (consultaNominaDet != null)
                {
                    _PEPrestacionContexto.PrestacionLiquidacionDet_MPE.RemoveRange(consultaNominaDet);
                    _PEPrestacionContexto.SaveChanges();
                }

                var nominaPersonal = _PEPrestacionContexto.PrestacionLiquidacion_MPE
                                                           .FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                if (nominaPersonal != null)
                {
                    _PEPrestacionContexto.PrestacionLiquidacion_MPE.Remove(nominaPersonal);
                    _PEPrestacionContexto.SaveChanges();
                }

                //Eliminar Factor Manual
                var prestacionFactor = _PEPrestacionContexto.PrestacionFactorManual_MPE
                                                            .FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODFACTOR == codFactor);
                if (prestacionFactor != null)
                {
                    _PEPrestacionContexto.PrestacionFactorManual_MPE.Remove(prestacionFactor);
                    _PEPrestacionContexto.SaveChanges();
                }

                transaction.Commit();
            }
        }

        public List<PrestacionFactorManual_MPE> CargarFactorManual(decimal codPrestacion)
        {
            var consulta = _PEPrestacionContexto.PrestacionFactorManual_MPE
                                                .Where(x => x.CODPRESTACION == codPrestacion)
                                                .ToList();
            return consulta;
        }
        
        /// <summary>
        /// Both joins are inner joins, so a factor whose operation type or value type code has no
        /// matching row is left out. CargarFactorManual would still return such a factor. The
        /// benefit filter and the projection are translated into one query that runs when ToList is
        /// called.
        /// </summary>
        public List<PrestacionFactorManualItem_M> CargarFactorManualViewModel(decimal codPrestacion)
        {
            var consulta = _PEPrestacionContexto.PrestacionFactorManual_MPE
                                                .Join(_PEPrestacionContexto.FactorManualTipoOperacion_MPE,
                                                       pf => pf.CODFACTORMANUALTIPOOPERACION,
                                                       to => to.CODFACTORMANUALTIPOOPERACION,
                                                       (pf, to) => new { pf, to })
                                                .Join(_PEPrestacionContexto.FactorManualTipoValor_MPE,
                                                       pf => pf.pf.CODFACTORMANUALTIPOVALOR,
                                                       tv => tv.CODFACTORMANUALTIPOVALOR,
                                                       (pf, tv) => new { pf, tv })
                                                .Where(x => x.pf.pf.CODPRESTACION == codPrestacion)
                                                .Select(x => new PrestacionFactorManualItem_M
                                                              {
                                                                  CodPrestacion = x.pf.pf.CODPRESTACION,
                                                                  CodFactor = x.pf.pf.CODFACTOR,
                                                                  Valor = x.pf.pf.VALOR,
                                                                  TipoOperacion = x.pf.to.FACTORMANUALTIPOOPERACION,
                                                                  TipoValor = x.tv.FACTORMANUALTIPOVALOR,
                                                                  Motivo = x.pf.pf.MOTIVO
                })
                                                .ToList();
            return consulta;
        }
        
        /// <summary>
        /// Returns null when no factor has this benefit and code; the code is compared as given,
        /// with no upper-casing.
        /// </summary>
        public PrestacionFactorManual_MPE SeleccionarFactorManual(decimal codPrestacion, string codFactor)
        {
            var consulta = _PEPrestacionContexto.PrestacionFactorManual_MPE
                                                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODFACTOR == codFactor);
            return consulta;
        }
        
        /// <summary>
        /// True when at least one concept row has exactly this code; no case conversion is applied
        /// here, unlike the concept code saved by InsertarFactorManual.
        /// </summary>
        public bool ExisteConcepto(string codConcepto)
        {
            return _PEPrestacionContexto.Concepto_MCL.Any(x => x.CODCONCEPTO == codConcepto);
        }

        /// <summary>
        /// Configuración de factores manuales del tipo (pensión, auxilios, OT) para el tipo de prestación y trámite; null si no hay.
        /// </summary>
        public FactorManualConfiguracion_MPE FactorManualConfiguracion(FactorManualTipo tipo, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            // The enum is compared by its underlying numeric value; a member whose value is 2
            // matches rows with CODFACTORMANUALTIPO equal to 2. The first row matching all three
            // codes is returned, or null if there is none.
            decimal codFactorManualTipo = (decimal)tipo;
            return _PEPrestacionContexto.FactorManualConfiguracion_MPE.FirstOrDefault(x => x.CODFACTORMANUALTIPO == codFactorManualTipo &&
                x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite);
        }
    }
}
