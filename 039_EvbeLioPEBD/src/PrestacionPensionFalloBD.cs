/*
 * Reads and writes the pension rulings ("fallo") data on one EF context that this object creates
 * and disposes. CrearPrestacionFallo inserts a prestación, its info, its fallo and its first
 * process row in one transaction, and the child rows share the parent's generated key.
 * GuardarSolicitud saves or updates the fallo and closes the latest process step, and the select
 * methods read the related rows back. Keys are made in code by taking the table maximum plus one
 * before each insert. Every method shares the same context, so entities loaded by one call are
 * still tracked when another call runs SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD.Contexto;
using System.Data.Entity;
using System.Linq.Expressions;
using FendaNo.Modelo.PE;
using EstadoPrestacionOT_MPE = EvbeLio.PE.Modelo.EstadoPrestacionOT_MPE;
using PresOTFondoPrivado_MPE = EvbeLio.PE.Modelo.PresOTFondoPrivado_MPE;
using PrestacionOTRepresenta_MPE = EvbeLio.PE.Modelo.PrestacionOTRepresenta_MPE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using TipoPrestacionOT_MPE = EvbeLio.PE.Modelo.TipoPrestacionOT_MPE;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Gets Motor from BaseBD, and uses it to build the context, read configuration and find the
    /// current user.
    /// </summary>
    public class PrestacionPensionFalloBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Shared by all methods and released in Dispose; entities returned from here stay tracked,
        /// so any later SaveChanges on it also writes changes made to them.
        /// </summary>
        private PEPrestacionContexto _contexto;

        public PrestacionPensionFalloBD(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            // The context is built from the same Motor passed to the base class.
            _contexto = new PEPrestacionContexto(Motor);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The context is disposed only on an explicit dispose, not when called from a
            // finalizer.
            if (disposing)
                _contexto.Dispose();

            // The field is cleared on both paths, so any data method called after Dispose fails
            // with a NullReferenceException.
            _contexto = null;
            // The base class runs its own cleanup after the context is released.
            base.Dispose(disposing);
        }
        #region Insert

        /// <summary>
        /// Inserta los datos de la prestacion
        /// </summary>
        /// <param name="prestacion"></param>
        /// <param name="prestacionInfo"></param>
        /// <param name="prestacionFallo"></param>
        /// <param name="procesoPrestacion"></param>
        /// <returns>codigo de prestacion</returns>
        public decimal CrearPrestacionFallo(Prestacion_MPE prestacion, PrestacionInfo_MPE prestacionInfo,PrestacionOTFallo_MPE prestacionFallo, ProcesoPrestacionOT_MPE procesoPrestacion)
        {
            // Each insert below calls SaveChanges on its own; the transaction groups them, and if
            // any step throws, disposing it without a commit rolls back the rows already written.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                // Must run first, because it assigns the CODPRESTACION that the next three rows
                // copy as their foreign key.
                InsertarPrestacion(prestacion);
                prestacionInfo.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarPrestacionInfo(prestacionInfo);
                prestacionFallo.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarPrestacionFallo(prestacionFallo);
                procesoPrestacion.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarProcesoPrestacion(procesoPrestacion);
                // Nothing is permanent until this commit; the key returned below is only valid
                // once it succeeds.
                transaccion.Commit();
                return prestacion.CODPRESTACION;
            }
        }


        /// <summary>
        /// Inserta los datos de la Prestacion
        /// </summary>
        /// <param name="modelo"></param>
        private void InsertarPrestacion(Prestacion_MPE modelo)
        {
            // The key is assigned before Add because it is computed here rather than by the
            // database.
            modelo.CODPRESTACION = ObtenerConsecutivoPrestacion();
            // Takes the first company row, whatever its order; if the table is empty,
            // RADICADOPOROFICIONIT keeps the value the caller set.
            var empresaInfo = _contexto.Empresa_MPP.FirstOrDefault();
            if (empresaInfo != null) modelo.RADICADOPOROFICIONIT = empresaInfo.NITEMPRESA;
            _contexto.Prestacion_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Obtiene el consecutivo de la Prestacion
        /// </summary>
        /// <returns></returns>
        private decimal ObtenerConsecutivoPrestacion()
        {
            decimal secuencia = 0;
            // Configuration entry 6305 sets the floor of the sequence and defaults to "1000"; a
            // value that is not numeric makes Convert.ToDecimal throw.
            decimal consecutivoInicio = Convert.ToDecimal(Motor.LeerConfiguracion(6305, "1000"));
            // Max over an empty set throws for a non-nullable decimal in EF, so the table is
            // checked with Any first.
            if (_contexto.Prestacion_MPE.Any())
                secuencia = _contexto.Prestacion_MPE.Max(x => x.CODPRESTACION);
            // The floor takes over while the table is below it: with a maximum of 250 and a floor
            // of 1000 the next key is 1001, with a maximum of 1500 it is 1501, and with an empty
            // table it is 1001.
            secuencia = secuencia >= consecutivoInicio ? secuencia : consecutivoInicio;
            return secuencia + 1;
        }

        /// <summary>
        /// Inserta los datos de la prestacionInfo
        /// </summary>
        /// <param name="modelo"></param>
        private void InsertarPrestacionInfo(PrestacionInfo_MPE modelo)
        {
            // The caller must already have set CODPRESTACION on this row from the parent.
            _contexto.PrestacionInfo_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Inserta los datos de la prestacionFallo
        /// </summary>
        /// <param name="modelo"></param>
        private void InsertarPrestacionFallo(PrestacionOTFallo_MPE modelo)
        {
            // Same as the info row: the key is copied from the parent prestación before this runs.
            _contexto.PrestacionOTFallo_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Inserta el proceso de la prestacion
        /// </summary>
        /// <param name="procesoPrestacion"></param>
        private void InsertarProcesoPrestacion(ProcesoPrestacionOT_MPE procesoPrestacion)
        {
            // The key is the table maximum plus one, so the first process row is 1; unlike the
            // prestación sequence, no configured floor applies.
            procesoPrestacion.CODPROCESOPRESTACION = ObtenerConsecutivoProcesoPrestacion();
            // The timestamp uses local server time, and USUARIO comes from the certificate of the
            // current Motor.
            procesoPrestacion.FECHA = DateTime.Now;
            procesoPrestacion.USUARIO = Motor.Certificado.Usuario;
            _contexto.ProcesoPrestacionOT_MPE.Add(procesoPrestacion);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Obtiene el consecutivo del proceso de la prestacion
        /// </summary>
        /// <returns></returns>
        private decimal ObtenerConsecutivoProcesoPrestacion()
        {
            decimal secuencia = 0;
            // Any guards Max against an empty table, which would throw in EF.
            if (_contexto.ProcesoPrestacionOT_MPE.Any())
                secuencia = _contexto.ProcesoPrestacionOT_MPE.Max(x => x.CODPROCESOPRESTACION);
            return secuencia + 1;
        }


        #endregion Insert
        #region Select
        /// <summary>
        /// Busca todos los pasos de los procesos
        /// </summary>
        /// <returns>lista de pasos</returns>
        public List<ProcesoPasoOT_MPE> SeleccionarProcesoPasos()
        {
            // An inner join, so a paso with no ProcesoPasoXTipo row is left out, and a paso linked
            // to several types comes back once per link.
            var lstAP = (from PP in _contexto.ProcesoPasoOT_MPE
                         join PT in _contexto.ProcesoPasoXTipo_MPE on PP.CODPROCESOPASO equals PT.CODPROCESOPASO
                         select new
                         {
                             PP,
                             OrdenPT = PT.ORDEN
                         }).ToList();
            // ORDEN is taken from the join table. A tracked context returns one object per key, so
            // a paso listed under several types keeps the last ORDEN assigned here.
            foreach (var item in lstAP)
                item.PP.ORDEN = item.OrdenPT;

            var lst =  lstAP.Select(x => x.PP).ToList();

            return lst;
        }

        /// <summary>
        /// Busca el proceso de la prestacion
        /// </summary>
        /// <param name="codPrestacion">codigo de la Prestacion</param>
        /// <returns>lista del proceso</returns>
        public List<ProcesoPrestacionOT_MPE> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {
            // Returns every process row of the prestación in no fixed order; callers sort it when
            // they need the latest one.
            return (from x in _contexto.ProcesoPrestacionOT_MPE
                    where x.CODPRESTACION == codPrestacion
                    select x).ToList();
        }

        /// <summary>
        /// Busca el procesoPrestacion
        /// </summary>
        /// <param name="codProceso"></param>
        /// <returns></returns>
        public ProcesoPrestacionOT_MPE SeleccionarProcesoPrestacionOT(decimal codProceso)
        {
            // This and the single-row lookups below return null when no row matches the key.
            return _contexto.ProcesoPrestacionOT_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProceso);
        }

        /// <summary>
        /// Selecciona estados prestacion
        /// </summary>
        /// <param name="codEstadoPrestacion"></param>
        /// <returns></returns>
        public EstadoPrestacionOT_MPE SeleccionarEstadoOT(decimal codEstadoPrestacion)
        {
            return _contexto.EstadoPrestacionOT_MPE.FirstOrDefault(x => x.CODESTADOPRESTACION == codEstadoPrestacion);
        }

        /// <summary>
        /// Selecciona la vista de prestacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public PrestacionOT_VPE SeleccionarPrestacionOT(decimal codPrestacion)
        {
            // Reads from the PrestacionOT_VPE view rather than a table.
            return _contexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Selecciona la prestacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public PrestacionOTPen_MPE SeleccionarPrestacionPen(decimal codPrestacion)
        {
            return _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Busca el TipoPrestacion
        /// </summary>
        /// <param name="codTipoPrestacion"></param>
        /// <returns></returns>
        public TipoPrestacionOT_MPE SeleccionarTipoPrestacionOT(decimal codTipoPrestacion)
        {
            return _contexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacion);
        }

        /// <summary>
        /// Busca la informacion de la prestacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Busca TipoOTXTispTramite
        /// </summary>
        /// <param name="codTipoPrestacion"></param>
        /// <param name="codTipoTramite"></param>
        /// <returns></returns>
        public TipoOTXTipoTramite_MPE SeleccionarTipoOTXTipoTramite(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            return _contexto.TipoOTXTipoTramite_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite);
        }

        public string TipoPresXCodTipoPrestacion(decimal codTipoPrestacion)
        {
            // Two lookups: first the parent of the given type, then that parent's TIPOPRE. If
            // either row is missing, the property access on the null result throws
            // NullReferenceException.
            var prestacionPadre = _contexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacion).CODTIPOPRESTACIONPADRE;

            var prestacion = _contexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == prestacionPadre).TIPOPRE;

            return prestacion;           
        }

        /// <summary>
        /// Busca el representante
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public PrestacionOTRepresenta_MPE SeleccionarRepresentante(decimal codPrestacion)
        {
            return _contexto.PrestacionOTRepresenta_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Busca el fallo
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public PrestacionOTFallo_MPE SeleccionarFalloOT(decimal codPrestacion)
        {
            return _contexto.PrestacionOTFallo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }
        #endregion Select
        #region Update

        /// <summary>
        /// Guarda los cambios del fallo
        /// </summary>
        /// <param name="solicitud"></param>
        /// <param name="fallo"></param>
        public void GuardarSolicitud(SolicitudFalloViewModel solicitud, PrestacionOTFallo_MPE fallo)
        {
            // The transaction covers both the fallo save and the closing of the process step, so
            // the two are committed together.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                var solicitudOT = SeleccionarPrestacionOT(solicitud.CodPrestacion);
                #region Fallo
                //Guarda o actualiza el fallo
                if (fallo != null)
                {
                    // When a fallo already exists, its tracked row is updated field by field and
                    // the passed object is not attached. Otherwise the passed object is inserted
                    // with the request's prestación key. A null fallo skips this whole block.
                    var falloOT = _contexto.PrestacionOTFallo_MPE.FirstOrDefault(x => x.CODPRESTACION == solicitud.CodPrestacion);
                    if (falloOT != null)
                    {
                        falloOT.CODTIPOFALLO = fallo.CODTIPOFALLO;
                        falloOT.JUZGADO = fallo.JUZGADO;
                        falloOT.NUMPROCESO = fallo.NUMPROCESO;
                        falloOT.FECHAEJECUTORIA = fallo.FECHAEJECUTORIA;
                        falloOT.CODTIPODOCUMENTODEMTE = fallo.CODTIPODOCUMENTODEMTE;
                        falloOT.NOMBRE1DEMTE = fallo.NOMBRE1DEMTE;
                        falloOT.NOMBRE2DEMTE = fallo.NOMBRE2DEMTE;
                        falloOT.APELLIDO1DEMTE = fallo.APELLIDO1DEMTE;
                        falloOT.APELLIDO2DEMTE = fallo.APELLIDO2DEMTE;
                        falloOT.NUMDOCUMENTODEMTE = fallo.NUMDOCUMENTODEMTE;
                        falloOT.FECHACUMPLIMIENTO = fallo.FECHACUMPLIMIENTO;
                        falloOT.FECHAMANDAMIENTO = fallo.FECHAMANDAMIENTO;
                        falloOT.CODINSTANCIA = fallo.CODINSTANCIA;
                        falloOT.FECHAINSTANCIA = fallo.FECHAINSTANCIA;
                    }
                    else
                    {
                        fallo.CODPRESTACION = solicitud.CodPrestacion;
                        _contexto.PrestacionOTFallo_MPE.Add(fallo);
                    }
                    _contexto.SaveChanges();
                }
                #endregion Fallo
                #region Proceso Presatacion

                // The latest step is the one with the highest CODPROCESOPRESTACION, which follows
                // from keys being given out as maximum plus one. The sort runs in memory after all
                // rows are loaded.
                var procesoSolicitud = SeleccionarProcesoPrestacion(solicitud.CodPrestacion).OrderByDescending(x => x.CODPROCESOPRESTACION).FirstOrDefault();
                if (procesoSolicitud != null)
                {
                    // Only the latest step is marked with state 2. If the prestación has no
                    // process rows, nothing is closed and the commit still runs.
                    procesoSolicitud.CODESTADOPASO = 2; //Se termina el paso actual
                    procesoSolicitud.FECHAMODIFICACION = DateTime.Now;
                    procesoSolicitud.USUARIOMODIFICACION = Motor.Certificado.Usuario;                    
                    _contexto.SaveChanges();
                }
                #endregion Proceso Presatacion

                transaccion.Commit();
            }
        }

        /// <summary>
        /// Actualiza los datos de la solicitud
        /// </summary>
        /// <param name="solicitud"></param>
        public void ActualizarSolicitud(SolicitudFalloViewModel solicitud)
        {
            //Actualiza la pension
            var prestacionPension = SeleccionarPrestacionPen(solicitud.CodPrestacion);
            // Runs without a transaction and needs both the stored pension row and the request's
            // Pension object. Each date is copied only when the request supplies it, so a null
            // date never clears a stored value.
            if (prestacionPension != null && solicitud.Pension != null)
            {
                if (solicitud.Pension.FECHASTATUS != null)
                    prestacionPension.FECHASTATUS = solicitud.Pension.FECHASTATUS;

                if (solicitud.Pension.FECHAEFECTIVIDAD != null)
                    prestacionPension.FECHAEFECTIVIDAD = solicitud.Pension.FECHAEFECTIVIDAD;
                // Runs even when neither date changed, and it also flushes any other pending
                // change on the shared context.
                _contexto.SaveChanges();
            }
        }
        #endregion Update


        #region Fondos Pensiones

        /// <summary>
        /// Guarda el tiempo cotizado en fondos privados
        /// </summary>
        /// <param name="tiempoCotizado"></param>
        public void GuardarTiempoCotizado(PresOTFondoPrivado_MPE tiempoCotizado)
        {
            // Weeks are computed only when both dates are set and the caller gave no SEMANAS.
            // Partial days are dropped by Days and the result is rounded up: 14 days gives 2 weeks
            // and 15 days gives 3. If FECHAFIN is before FECHAINI, the result is negative; for -10
            // days the ceiling of -1.43 is -1.
            if (tiempoCotizado.FECHAINI != default(DateTime) && tiempoCotizado.FECHAFIN != default(DateTime) && tiempoCotizado.SEMANAS == null)
            {
                int dias = (tiempoCotizado.FECHAFIN - tiempoCotizado.FECHAINI).Days;
                tiempoCotizado.SEMANAS = Math.Ceiling((decimal)dias / 7.0m);
            }
            // Same maximum-plus-one key scheme as the other inserts, starting at 1 on an empty
            // table.
            decimal secuencia = 0;
            if (_contexto.PresOTFondoPrivado_MPE.Any())
                secuencia = _contexto.PresOTFondoPrivado_MPE.Max(x => x.CODPENSIONFONDOPRIVADO);
            tiempoCotizado.CODPENSIONFONDOPRIVADO = secuencia + 1;
            _contexto.PresOTFondoPrivado_MPE.Add(tiempoCotizado);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Elimina el tiempo cotizado
        /// </summary>
        /// <param name="codTiempoCotizado"></param>
        public void EliminarTiempoCotizado(decimal codTiempoCotizado)
        {
            // An unknown key is ignored without error.
            var tiempoCot = _contexto.PresOTFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO == codTiempoCotizado);
            if (tiempoCot != null)
            {
                _contexto.PresOTFondoPrivado_MPE.Remove(tiempoCot);
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Retorna la lista de tiempos cotizados
        /// </summary>
        /// <param name="codPrestacion"></param>
        public List<PresOTFondoPrivado_MPE> ObtenerTiemposCotizados(decimal codPrestacion)
        {
            // One extra query runs per period to find its fund. ORDENADOPORFALLO is overwritten
            // with the fund's FONDOPRIVADO when the fund exists, and left as loaded otherwise.
            var lista = _contexto.PresOTFondoPrivado_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            foreach (var tiempo in lista)
            {
                var ordenFondo = _contexto.FondoPrivado_MPE.FirstOrDefault(f => f.CODFONDOPRIVADO == tiempo.CODFONDOPRIVADO);
                if (ordenFondo != null)
                    tiempo.ORDENADOPORFALLO = ordenFondo.FONDOPRIVADO;
            }
            return lista;
        }

        /// <summary>
        /// Obtiene el total de semanas
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public decimal ObtenerTotalSemanas(decimal codPrestacion)
        {
            // SEMANAS is nullable, so Sum gives null for a prestación with no periods, and that
            // becomes 0. Rows with null weeks add nothing.
            return _contexto.PresOTFondoPrivado_MPE.Where(x => x.CODPRESTACION == codPrestacion).Sum(x => x.SEMANAS) ?? 0;
        }

        #endregion Fondos Pensiones

        /// <summary>
        /// Encabezado del proceso de fallo: tipo de fallo (como tipo de prestación), fecha de creación, estado de su último paso y radicado por oficio;
        /// null si la prestación no tiene fallo. El fallo no tiene radicado propio: FechaRadicado y NumeroRadicado quedan vacíos.
        /// </summary>
        public InformacionGeneralFallo CargarInformacionGeneral(decimal codPrestacion)
        {
            // An inner join on the fallo, so a prestación without one gives no row. A left join on
            // the fallo type, so TIPOFALLO is null when the type code has no match.
            var datos = (from p in _contexto.Prestacion_MPE
                         join f in _contexto.PrestacionOTFallo_MPE on p.CODPRESTACION equals f.CODPRESTACION
                         join tf in _contexto.TipoOTFallo_MPE on f.CODTIPOFALLO equals tf.CODTIPOFALLO into tfs
                         from tf in tfs.DefaultIfEmpty()
                         where p.CODPRESTACION == codPrestacion
                         select new { p.FECHACREACION, p.RADICADOPOROFICIO, tf.TIPOFALLO }).FirstOrDefault();
            // A missing prestación and a prestación with no fallo both end here with null.
            if (datos == null) return null;

            // The state comes from the step with the highest key, which is the same rule
            // GuardarSolicitud uses to pick the step it closes.
            var ultimoPaso = _contexto.ProcesoPrestacionOT_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderByDescending(x => x.CODPROCESOPRESTACION).FirstOrDefault();
            // When there are no steps, or the state code has no row, Estado ends up null through
            // the null-conditional below.
            var estado = ultimoPaso == null ? null : SeleccionarEstadoOT(ultimoPaso.CODESTADOPRESTACION);
            // Only the fields shown are set, so FechaRadicado and NumeroRadicado keep their
            // defaults.
            return new InformacionGeneralFallo
            {
                TipoPrestacion = datos.TIPOFALLO,
                Fecha = datos.FECHACREACION,
                Estado = estado?.ESTADOPRESTACION,
                CodEstado = ultimoPaso?.CODESTADOPRESTACION,
                RadicadoPorOficio = datos.RADICADOPOROFICIO
            };
        }
    }
}
