/*
 * Closes an economic benefit for inactivity and maintains its numbered considerativa, resolutiva
 * and error records through the shared _contexto. CerrarPorInactividad runs inside one database
 * transaction: it completes the newest process step, appends a closing step, then sets the
 * benefit's own state. Each insert method numbers its new row as the highest consecutivo for its
 * key plus one and saves at once. Each delete method removes a row by its full key and does
 * nothing when no row matches. Considerativas and resolutivas are keyed by benefit and result
 * code; errors only by benefit.
 */
using System;
using System.Data.Entity;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using LinqKit;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Clase PrestacionBD.Métodos
    /// Para la administración de las prestaciones
    /// </summary>
    public partial class PrestacionEconomicaBD : BaseBD
    {

        #region Pasos to Estado

        /// <summary>
        /// Cerrar por inactividad
        /// </summary>
        /// <param name="codPrestacionEconomica">codigo prestacion economica</param>
        public void CerrarPorInactividad(decimal codPrestacionEconomica)
        {
            // The three SaveChanges calls below share this transaction, so the step history and
            // the benefit state are kept together at Commit; if anything throws first, disposing
            // the uncommitted transaction rolls all of them back.
            using (var dbContextTransaction = _contexto.Database.BeginTransaction())
            {              
                // One timestamp and one user are captured here so the closed step and the new step
                // carry matching audit values.
                var fechaActual = DateTime.Now;
                var usuarioLog = Motor.Certificado.Usuario;

                // The newest step is the one with the highest CODPROCESOPRESTACION for this
                // benefit; of steps 10, 11 and 14, step 14 is the one closed.
                var ultimoProcesoPrestacion = _contexto.ProcesoPrestacion_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).OrderByDescending(x => x.CODPROCESOPRESTACION).FirstOrDefault();
                ultimoProcesoPrestacion.CODESTADOPASO = (decimal)EnumTipoEstadoPaso.Completado; //Cerrar el proceso en el estado "Completado"
                ultimoProcesoPrestacion.FECHAMODIFICACION = fechaActual;
                ultimoProcesoPrestacion.USUARIOMODIFICACION = usuarioLog;
                _contexto.SaveChanges();

                // The closing step is added already completed and stamped with the
                // CerradoPorInactividad state, so the history ends with the closure record; its id
                // comes from ObtenerConsecutivoProcesoPrestacion.
                ProcesoPrestacion_MPE nuevoProcesoPrestacion = new ProcesoPrestacion_MPE
                {
                    CODPRESTACIONECONOMICA = codPrestacionEconomica,
                    CODPROCESOPRESTACION = ObtenerConsecutivoProcesoPrestacion(),
                    CODPROCESOPASO = (decimal)EnumProcesoPrestacionPasos.MenuGenerarPrestacion,
                    CODESTADOPASO = (decimal)EnumTipoEstadoPaso.Completado,
                    FECHA = fechaActual,
                    USUARIO = usuarioLog,
                    CODESTADOPRESTACION = (decimal)EnumTipoEstadoPrestacion.CerradoPorInactividad
                };

                _contexto.ProcesoPrestacion_MPE.Add(nuevoProcesoPrestacion);
                _contexto.SaveChanges();

                //Actualizar estado prestacion
                var prestacionEconomica = _contexto.PrestacionEconomica_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
                // The benefit row takes the same state that was written on the last step.
                prestacionEconomica.CODESTADOPRESTACION = (decimal)EnumTipoEstadoPrestacion.CerradoPorInactividad;
                prestacionEconomica.FECHAESTADO = DateTime.Now;
                _contexto.SaveChanges();

                // Without this Commit, the using block disposes the transaction and every change
                // made above is rolled back.
                dbContextTransaction.Commit();

            }
        }

        /// <summary>
        /// Seleccionar proceso prestacion
        /// </summary>
        /// <param name="codProcesoPrestacion">codigo procesoPrestacion</param>
        /// <returns>proceso prestacion</returns>
        public ProcesoPrestacion_MPE SeleccionarProcesoPrestacionXCod(decimal codProcesoPrestacion)
        {
            // Returns null when no process step has this code.
            return _contexto.ProcesoPrestacion_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
        }

        #endregion

        #region Considerativas, resolutivas y errores de la prestación
        /// <summary>
        /// Returns every considerativa for the benefit and result as a list, empty when none exist;
        /// no ordering is applied, so callers that need consecutivo order must sort.
        /// </summary>
        public System.Collections.Generic.List<PresEconomicaConside_MPE> SeleccionarConsiderativaLista(decimal codPrestacion, decimal codResultado)
        {
            return _contexto.PresEconomicaConside_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado).ToList();
        }

        /// <summary>
        /// Consecutivo por prestación y resultado, el mayor más uno.
        /// </summary>
        public void InsertarConsiderativa(decimal codPrestacion, decimal codResultado, string considerativa)
        {
            // Casting to decimal? makes Max return null instead of failing on an empty set, so the
            // first row gets 1; with existing 1, 2 and 5 the next is 6. Numbers of deleted rows
            // are not refilled unless the highest is removed, after which its number is reused.
            var consecutivo = _contexto.PresEconomicaConside_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado)
                .Select(x => (decimal?)x.CONSECUTIVO).Max() ?? 0;
            _contexto.PresEconomicaConside_MPE.Add(new PresEconomicaConside_MPE
            {
                CODPRESTACION = codPrestacion,
                CODRESULTADO = codResultado,
                CONSECUTIVO = consecutivo + 1,
                CONSIDERATIVA = considerativa,
                USUARIO = Motor.Certificado.Usuario,
                FECHA = DateTime.Now
            });
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Finds one considerativa by the full key of benefit, result and consecutivo; the
        /// remaining rows keep their numbers.
        /// </summary>
        public void EliminarConsiderativa(decimal codPrestacion, decimal codResultado, decimal consecutivo)
        {
            var eliminar = _contexto.PresEconomicaConside_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado && x.CONSECUTIVO == consecutivo);
            // A missing row is a silent no-op and nothing is saved.
            if (eliminar != null)
            {
                _contexto.PresEconomicaConside_MPE.Remove(eliminar);
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Uses the same filter as the considerativa list: unordered, and empty when nothing
        /// matches.
        /// </summary>
        public System.Collections.Generic.List<PresEconomicaResolutiva_MPE> SeleccionarResolutiva(decimal codPrestacion, decimal codResultado)
        {
            return _contexto.PresEconomicaResolutiva_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado).ToList();
        }

        /// <summary>
        /// Consecutivo por prestación y resultado, el mayor más uno.
        /// </summary>
        public void InsertarResolutiva(decimal codPrestacion, decimal codResultado, string resolutiva)
        {
            // Numbered the same way as considerativas: the highest consecutivo for the benefit and
            // result plus one, starting at 1.
            var consecutivo = _contexto.PresEconomicaResolutiva_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado)
                .Select(x => (decimal?)x.CONSECUTIVO).Max() ?? 0;
            _contexto.PresEconomicaResolutiva_MPE.Add(new PresEconomicaResolutiva_MPE
            {
                CODPRESTACION = codPrestacion,
                CODRESULTADO = codResultado,
                CONSECUTIVO = consecutivo + 1,
                RESOLUTIVA = resolutiva,
                USUARIO = Motor.Certificado.Usuario,
                FECHA = DateTime.Now
            });
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Removes only an exact key match; when none exists, no save is made.
        /// </summary>
        public void EliminarResolutiva(decimal codPrestacion, decimal codResultado, decimal consecutivo)
        {
            var eliminar = _contexto.PresEconomicaResolutiva_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado && x.CONSECUTIVO == consecutivo);
            if (eliminar != null)
            {
                _contexto.PresEconomicaResolutiva_MPE.Remove(eliminar);
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Guarda el error de un proceso automático de la prestación, con consecutivo por prestación.
        /// </summary>
        public void InsertarPrestacionEconomicaError(decimal codPrestacionEconomica, string error)
        {
            // Errors are numbered per benefit alone, with no result code, starting at 1 when the
            // benefit has none.
            var consecutivo = _contexto.PrestacionEconomicaError_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica)
                .Select(x => (decimal?)x.CONSECUTIVO).Max() ?? 0;
            _contexto.PrestacionEconomicaError_MPE.Add(new PrestacionEconomicaError_MPE
            {
                CODPRESTACIONECONOMICA = codPrestacionEconomica,
                CONSECUTIVO = consecutivo + 1,
                ERROR = error,
                FECHA = DateTime.Now,
                USUARIO = Motor.Certificado.Usuario
            });
            _contexto.SaveChanges();
        }
        #endregion
    }

}
