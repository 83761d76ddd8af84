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
            // All three saves share this transaction; if any save throws, disposing it without
            // reaching Commit rolls back the earlier ones, so the request never ends up half
            // closed.
            using (var dbContextTransaction = _contexto.Database.BeginTransaction())
            {              
                // One timestamp and user are shared by the finished step and the new step, so both
                // rows carry the same time.
                var fechaActual = DateTime.Now;
                var usuarioLog = Motor.Certificado.Usuario;

                // The step with the highest code is taken as the current one. It must be read and
                // finished before the new step is added, or the new step would be the highest.
                var ultimoProcesoPrestacion = _contexto.ProcesoPrestacion_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).OrderByDescending(x => x.CODPROCESOPRESTACION).FirstOrDefault();
                ultimoProcesoPrestacion.CODESTADOPASO = (decimal)EnumProcesoPrestacionPasos.Finalizado; //Cerrar el proceso en el paso "Finalizado"
                ultimoProcesoPrestacion.FECHAMODIFICACION = fechaActual;
                ultimoProcesoPrestacion.USUARIOMODIFICACION = usuarioLog;
                _contexto.SaveChanges();

                // The request must already have at least one process step, since the step read
                // above is used without a null check.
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
                prestacionEconomica.CODESTADOPRESTACION = (decimal)EnumTipoEstadoPrestacion.CerradoPorInactividad;
                prestacionEconomica.FECHAESTADO = DateTime.Now;
                _contexto.SaveChanges();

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
            // Returns null when no process step has the given code.
            ProcesoPrestacion_MPE ProcesoPrestacion = _contexto.ProcesoPrestacion_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
            return ProcesoPrestacion;
        }

        #endregion
    }

}
