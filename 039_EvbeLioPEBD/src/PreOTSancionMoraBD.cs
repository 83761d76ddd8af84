/*
 * Data access over an Entity Framework context for a prestación's sanción mora: one response
 * record, its attached file rows, the response catalogue, and the current and historical
 * liquidation data with factor names filled in. File rows are keyed by CODPRESTACION plus
 * CODARCHIVO, and new CODARCHIVO values come from ObtenerConsecutivoArchivo as the current maximum
 * plus one. Every write loads or builds an entity, changes it and calls SaveChanges at once, so
 * each call is saved on its own. All methods share one context, which Dispose releases and sets to
 * null, so the instance must not be used afterwards.
 */
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.BD
{
    public class PreOTSancionMoraBD : EVROLIN.HG.BD.BaseBD
    {
        #region FUNCIONES Y PROCEDIMIENTOS CON Entity Framework

        /// <summary>
        /// Created once in the constructor from the engine. Entities loaded by one method stay
        /// tracked, and a later SaveChanges from any method sees them.
        /// </summary>
        private PEPrestacionContexto _contexto;
        public PreOTSancionMoraBD(EVROLIN.HG.BD.Motor motor) : base(motor)
        {
            _contexto = new PEPrestacionContexto(Motor);
        }

        /// <summary>
        /// The context is disposed only on an explicit dispose, but the reference is cleared on
        /// both paths before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
            }
            _contexto = null;
            base.Dispose(disposing);
        }

        #region 1. Consulta

        /// <summary>
        /// Obtenemos los datos de la  PreOTSancionMora
        /// </summary>
        public PreOTSancionMora_MPE SeleccionarPreOTSancionMora(decimal codPrestacion)
        {
            // Returns null when the prestación has no sanción mora record yet.
            // ActualizarPreOTSancionMora creates that record on first use.
            return _contexto.PreOTSancionMora_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Obtenemos la lista de  PreOTSancionMoraArchivoLista
        /// </summary>
        /// <returns>Lista</returns>
        public List<PreOTSancionMoraArchivo_MPE> SeleccionarPreOTSancionMoraArchivoLista(decimal codPrestacion)
        {
            // Returns an empty list, not null, when no files are attached.
            return _contexto.PreOTSancionMoraArchivo_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        /// <summary>
        /// Obtenemos los datos de  PreOTSancionMoraArchivo
        /// </summary>
        public PreOTSancionMoraArchivo_MPE SeleccionarPreOTSancionMoraArchivo(decimal codPrestacion, decimal codArchivo)
        {
            return _contexto.PreOTSancionMoraArchivo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODARCHIVO == codArchivo);
        }

        /// <summary>
        /// Obtenemos la lista de  SancionMoraRespuestaLista
        /// </summary>
        /// <returns>Lista</returns>
        public List<SancionMoraRespuesta_MPE> SeleccionarSancionMoraRespuestaLista()
        {
            // Loads the whole catalogue with no filter.
            return _contexto.SancionMoraRespuesta_MPE.ToList();
        }

        #endregion

        #region 2. Eliminación

        #endregion

        #region 3. Actualización
        /// <summary>
        /// Actualizamos el documento resuesta
        /// </summary>
        public void ActualizarRespuestaArchivo(decimal codPrestacion, decimal codArchivo, string nombreOriginal, string nombre, string ruta)
        {
            // When no row matches, nothing is inserted and nothing is saved. These three fields
            // are also the ones ActualizarSancionMoraPeticionRespuesta clears.
            PreOTSancionMoraArchivo_MPE preOTSancionMoraArchivo_MPE = _contexto.PreOTSancionMoraArchivo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODARCHIVO == codArchivo);

            if (preOTSancionMoraArchivo_MPE != null)
            {
                preOTSancionMoraArchivo_MPE.NOMBREORIGINAL = nombreOriginal;
                preOTSancionMoraArchivo_MPE.NOMBRE = nombre;
                preOTSancionMoraArchivo_MPE.RUTA = ruta;
                _contexto.SaveChanges();
            }
        }

        public decimal ObtenerConsecutivoArchivo(decimal codPrestacion)
        {
            decimal ultimoConsecutivo = 0;

            // The Any check is needed because Max over an empty set throws in Entity Framework.
            // For example, rows with CODARCHIVO 1, 2 and 5 give 6, and no rows give 0 + 1 = 1.
            if (_contexto.PreOTSancionMoraArchivo_MPE.Any(x => x.CODPRESTACION == codPrestacion))
                ultimoConsecutivo = _contexto.PreOTSancionMoraArchivo_MPE.Where(x => x.CODPRESTACION == codPrestacion).Max(x => x.CODARCHIVO);

            return ++ultimoConsecutivo;
        }

        public void ActualizarSancionMoraPeticionRespuesta(decimal codPrestacion, decimal codPeticion)
        {
            // Keeps a single file row of type 1 per prestación. It is created on first call and
            // reused afterwards.
            PreOTSancionMoraArchivo_MPE preOTSancionMoraArchivo_MPE = _contexto.PreOTSancionMoraArchivo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPOARCHIVO == 1);

            if (preOTSancionMoraArchivo_MPE == null)
            {
                // New rows take the next number after every file of any type for this prestación.
                decimal codArchivo = ObtenerConsecutivoArchivo(codPrestacion);

                preOTSancionMoraArchivo_MPE = new PreOTSancionMoraArchivo_MPE
                {
                    CODPRESTACION = codPrestacion,
                    CODARCHIVO = codArchivo,
                    CODTIPOARCHIVO = 1,
                    CODPETICION = codPeticion,
                    USUARIO = Motor.Certificado.Usuario,
                    FECHA = DateTime.Now

                };

                _contexto.PreOTSancionMoraArchivo_MPE.Add(preOTSancionMoraArchivo_MPE);
                _contexto.SaveChanges();
            }
            else
            {
                // Pointing the row at a new petition also clears the name and path, so a response
                // file uploaded for the earlier petition is no longer attached.
                preOTSancionMoraArchivo_MPE.CODPETICION = codPeticion;
                preOTSancionMoraArchivo_MPE.NOMBREORIGINAL = null;
                preOTSancionMoraArchivo_MPE.NOMBRE = null;
                preOTSancionMoraArchivo_MPE.RUTA = null;
                preOTSancionMoraArchivo_MPE.USUARIO = Motor.Certificado.Usuario;
                preOTSancionMoraArchivo_MPE.FECHA = DateTime.Now;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Actualizamos la PreOTSancionMora
        /// </summary>
        public void ActualizarPreOTSancionMora(decimal codPrestacion, PreOTSancionMora_MPE modeloIn)
        {
            // Insert-or-update keyed only by codPrestacion. Only CODSANCIONMORARESPUESTA is copied
            // from modeloIn, so its other properties are ignored, and modeloIn must not be null.
            PreOTSancionMora_MPE preOTSancionMoraTraer = _contexto.PreOTSancionMora_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            if (preOTSancionMoraTraer == null)
            {
                preOTSancionMoraTraer = new PreOTSancionMora_MPE()
                {
                    CODPRESTACION = codPrestacion,
                    CODSANCIONMORARESPUESTA = modeloIn.CODSANCIONMORARESPUESTA
                };

                _contexto.PreOTSancionMora_MPE.Add(preOTSancionMoraTraer);
                _contexto.SaveChanges();
            }
            else
            {
                preOTSancionMoraTraer.CODSANCIONMORARESPUESTA = modeloIn.CODSANCIONMORARESPUESTA;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Obtenemos la liquidación actual de una prestación
        /// </summary>
        public PrestacionLiquidacion_MPE SeleccionarLiquidacionItemActual(decimal codPrestacion)
        {
            // With no ordering, this returns whichever matching row the query yields first, or
            // null when there is none.
            IQueryable<PrestacionLiquidacion_MPE> consulta = from l in _contexto.PrestacionLiquidacion_MPE
                                                             where l.CODPRESTACION == codPrestacion
                                                             select l;
            return consulta.FirstOrDefault();

        }

        /// <summary>
        /// Obtenemos la lista de liquidaciones detallada actual
        /// </summary>
        /// <returns>Lista</returns>
        public List<PrestacionLiquidacionDet_MPE> SeleccionarLiquidacionDetActual(decimal codPrestacion, List<string> codFactorLista)
        {
            // Contains is sent to the database as a list filter. An empty codFactorLista therefore
            // returns no rows.
            List<PrestacionLiquidacionDet_MPE> modelo = _contexto.PrestacionLiquidacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion && codFactorLista.Contains(x.CODFACTOR)).ToList();

            // The factor table is loaded once and matched in memory, which avoids one query per
            // detail row. FACTOR stays null for a code that has no entry.
            List<PrestacionFactor_MPE> factorLista = _contexto.PrestacionFactor_MPE.ToList();

            foreach (PrestacionLiquidacionDet_MPE item in modelo)
            {
                item.FACTOR = factorLista?.FirstOrDefault(x => x.CODFACTOR == item.CODFACTOR)?.FACTOR;
            }


            return modelo;
        }

        /// <summary>
        /// Obtenemos la ultima liquidacion disponible en preliquidacion
        /// </summary>
        public decimal UltimoConsecutivoLiquidacion(decimal codPrestacion)
        {
            // Returns 0 when the prestación has no history. Unlike ObtenerConsecutivoArchivo it
            // does not add one; for example, CONSECUTIVO values 1, 2 and 3 give 3. The Anterior
            // methods treat 0 as no previous liquidation.
            decimal ultimoConsecutivo = 0;

            if (_contexto.PreLiquidacion_H_MPE.Any(x => x.CODPRESTACION == codPrestacion))
                ultimoConsecutivo = _contexto.PreLiquidacion_H_MPE.Where(x => x.CODPRESTACION == codPrestacion).Max(x => x.CONSECUTIVO);

            return ultimoConsecutivo;
        }

        /// <summary>
        /// Obtenemos la liquidación anterior de una prestación
        /// </summary>
        public PreLiquidacion_H_MPE SeleccionarLiquidacionItemAnterior(decimal codPrestacion)
        {
            // Two round trips are made: one to find the highest CONSECUTIVO and one to fetch that
            // row.
            decimal ultimoConsecutivo = UltimoConsecutivoLiquidacion(codPrestacion);

            if (ultimoConsecutivo > 0)
            {
                IQueryable<PreLiquidacion_H_MPE> consulta = from l in _contexto.PreLiquidacion_H_MPE
                                                            where l.CODPRESTACION == codPrestacion && l.CONSECUTIVO == ultimoConsecutivo
                                                            select l;

                return consulta.FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Obtenemos la lista de liquidaciones detallada anterior
        /// </summary>
        /// <returns>Lista</returns>
        public List<PreLiquidacionDet_H_MPE> SeleccionarLiquidacionDetAnterior(decimal codPrestacion, List<string> codFactorLista)
        {
            decimal ultimoConsecutivo = UltimoConsecutivoLiquidacion(codPrestacion);

            if (ultimoConsecutivo > 0)
            {
                // Only the detail rows of the latest historical CONSECUTIVO are kept, filtered by
                // the requested factor codes.
                List<PreLiquidacionDet_H_MPE> modeloLista = _contexto.PreLiquidacionDet_H_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CONSECUTIVO == ultimoConsecutivo && codFactorLista.Contains(x.CODFACTOR)).ToList();


                List<PrestacionFactor_MPE> factorLista = _contexto.PrestacionFactor_MPE.ToList();

                foreach (PreLiquidacionDet_H_MPE item in modeloLista)
                {
                    item.FACTOR = factorLista?.FirstOrDefault(x => x.CODFACTOR == item.CODFACTOR)?.FACTOR;
                }

                return modeloLista;
            }

            // Returns null rather than an empty list when there is no history. When history exists
            // but no factor matches, an empty list is returned instead.
            return null;
        }

        /// <summary>
        /// Does nothing when the row is absent. Only the database row is removed; the code does not
        /// touch the stored file at RUTA.
        /// </summary>
        public void EliminarDocumentoSancionMora(decimal codPrestacion, decimal codArchivo)
        {
            PreOTSancionMoraArchivo_MPE preOTSancionMoraArchivo_MPE = _contexto.PreOTSancionMoraArchivo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODARCHIVO == codArchivo);

            if (preOTSancionMoraArchivo_MPE != null)
            {
                _contexto.PreOTSancionMoraArchivo_MPE.Remove(preOTSancionMoraArchivo_MPE);
                _contexto.SaveChanges();
            }

        }

        /// <summary>
        /// Inserts a type 2 row using codArchivo as given, so the pair must not already exist.
        /// ObtenerConsecutivoArchivo supplies the next free number. Nothing here limits how many
        /// type 2 rows a prestación has.
        /// </summary>
        public void InsertarSoportePagoArchivo(decimal codPrestacion, decimal codArchivo, string nombreOriginal, string nombre, string ruta)
        {
            PreOTSancionMoraArchivo_MPE preOTSancionMoraArchivo_MPE = new PreOTSancionMoraArchivo_MPE
            {
                CODPRESTACION = codPrestacion,
                CODARCHIVO = codArchivo,
                CODTIPOARCHIVO = 2,
                NOMBREORIGINAL = nombreOriginal,
                NOMBRE = nombre,
                RUTA = ruta,
                USUARIO = Motor.Certificado.Usuario,
                FECHA = DateTime.Now
            };

            _contexto.PreOTSancionMoraArchivo_MPE.Add(preOTSancionMoraArchivo_MPE);
            _contexto.SaveChanges();
        }
        #endregion

        #endregion
    }
}
