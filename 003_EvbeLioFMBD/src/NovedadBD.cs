/*
 * Reads and writes change requests (Novedad_MFM rows) with their workflow steps, observations,
 * error entries and pending-report rows, and applies them to affiliation records, all through
 * Entity Framework 6 contexts. Most members work on the long-lived _contexto. CrearNovedad,
 * ActualizarNovedad, Cancelar and TransaccionSiguientePaso each open their own FMContexto and
 * transaction and pass that context to the helpers they call, so those multi-step writes commit or
 * roll back together. Keys come from reading a table maximum and adding one. Scheduled-work lists
 * compare deadlines built from day counts stored in AliasNumeroDet_MFM.
 */
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.BD.Contexto;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using EvbeLio.PE.Modelo;
using NovedadError_MFM = FendaNo.Modelo.FM.NovedadError_MFM;
using NovedadObservacion_MFM = FendaNo.Modelo.FM.NovedadObservacion_MFM;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using ProcesoNovedad_MFM = FendaNo.Modelo.Particular.FM.ProcesoNovedad_MFM;
using UsuarioAsignado = FendaNo.Modelo.FM.UsuarioAsignado;


namespace EvbeLio.FM.BD
{
    /// <summary>
    /// Each instance keeps its contexts for its whole lifetime. Entities loaded through _contexto
    /// therefore stay tracked, and any later SaveChanges on it writes every pending change made to
    /// them, not only the changes of the current method.
    /// </summary>
    public class NovedadBD : BaseBD
    {
        /// <summary>
        /// Default context for methods called without a context and for every method that takes
        /// none. Edits queued on it by one method are written by the next SaveChanges that any
        /// method makes on it.
        /// </summary>
        private FMContexto _contexto;
        /// <summary>
        /// Provides SumaDiasHabiles, which gives the deadline dates used by the list filters and
        /// the end date of labor protection.
        /// </summary>
        private UtilHGBD _utilidad;

        /// <summary>
        /// Separate context, read only by SeleccionarEntidadAsync to look up Entidad_MH.
        /// </summary>
        private PadreCotizanteContexto _padreCotizanteContexto;

        /// <summary>
        /// Transaccion para guardar la afiliacion con la novedad
        /// </summary>
        public DbContextTransaction Transaction { get; set; }

        /// <summary>
        /// Constructor Base
        /// </summary>
        /// <param name="MotorBD">Recibe el motor de base de datos</param>
        public NovedadBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new FMContexto(Motor);
            _utilidad = new UtilHGBD(MotorBD);
            _padreCotizanteContexto = new PadreCotizanteContexto(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            // When disposing is false the managed context is not touched and only the reference is
            // dropped. In both cases the base class then releases its own state.
            if (disposing)
            {
                _contexto.Dispose();
            }

            _contexto = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Crea la novedad + Proceso Novedad.
        /// </summary>
        /// <param name="novedad"></param>
        /// <param name="procesoNovedad"></param>
        /// <returns>El numero de la novedad creada</returns>
        public decimal CrearNovedad(Novedad_MFM novedad, ProcesoNovedad_MFM procesoNovedad)
        {
            // A fresh context and transaction keep the request and its first step atomic. If
            // either insert throws, the transaction is disposed without Commit and both rows are
            // rolled back. It commits on its own, whatever transaction may be open on _contexto
            // through IniciarTransaccion.
            using (var contexto = new FMContexto(Motor))
            using (var contextoTransaction = contexto.Database.BeginTransaction())
            {
                this.Insertar(novedad, contexto);

                // Insertar has just assigned the key, so the step can only be linked after it
                // runs, and any key the caller put on either object is replaced. Example: with 41
                // as the highest stored code, the request becomes 42 and the step gets CODNOVEDAD
                // 42.
                procesoNovedad.CODNOVEDAD = novedad.CODNOVEDAD;
                this.InsertarProcesoNovedad(procesoNovedad, contexto);

                contextoTransaction.Commit();
                // Returns the key Insertar assigned inside the committed transaction.
                return novedad.CODNOVEDAD;
            }
        }

        /// <summary>
        /// Actualiza una novedad
        /// </summary>
        /// <param name="novedad"></param>
        public void ActualizarNovedad(Novedad_MFM novedad)
        {
            using (var contexto = new FMContexto(Motor))
            using (var contextoTransaction = contexto.Database.BeginTransaction())
            {
                // Actualizar also reassigns the user and resets FECHASOLICITUD, so every call
                // through here does both as part of the same transaction.
                this.Actualizar(novedad, contexto);

                contextoTransaction.Commit();
            }
        }

        /// <summary>
        /// Consulta la novedad de un empleado por el codigo de la novedad
        /// </summary>
        /// <param name="codNovedad">Codigo de la novedad</param>
        /// <returns></returns>
        public Novedad_MFM Seleccionar(decimal codNovedad, FMContexto contexto = null)
        {
            // A null context falls back to _contexto. Callers inside a transaction pass their own
            // context, so the row is read and tracked there and their later SaveChanges writes the
            // edits.
            if (contexto == null) contexto = _contexto;
            // Returns null when no request has that code.
            return contexto.Novedad_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad);
        }

        /// <summary>
        /// Consulta la novedad de un empleado
        /// </summary>
        /// <param name="codEmpleado">Cedula del Empleado</param>
        /// <returns></returns>
        public List<Novedad_MFM> SeleccionarXEmpleado(decimal codEmpleado)
        {
            // Covers requests in any state, in no particular order. An employee without requests
            // gives an empty list.
            return _contexto.Novedad_MFM.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }

        /// <summary>
        /// Consulta la novedad de un empleado
        /// </summary>
        /// <param name="codEmpleado">Codigo del empleado</param>
        /// <param name="codParentesco">Codigo del parentesco</param>
        /// <returns></returns>
        public List<Novedad_MFM> SeleccionarXParentesco(decimal codEmpleado, decimal codParentesco)
        {
            // Only rows whose CODESTADONOVEDAD is 1 are returned. Requests of the same
            // relationship in other states are left out.
            return _contexto.Novedad_MFM.Where(x => x.CODEMPLEADO == codEmpleado && x.CODPARENTESCO == codParentesco && x.CODESTADONOVEDAD == 1).ToList();
        }

        /// <summary>
        /// Consulta la información de la novedad
        /// </summary>
        /// <param name="codNovedad">Codigo de la novedad</param>
        /// <returns></returns>
        public InformacionNovedadGeneral CargarInformacionGeneral(decimal codNovedad)
        {
            // The code is written straight into the SQL text. Because the joins are inner joins, a
            // request lacking a type, state or step row yields null. A request with several steps
            // yields one row per step, and FirstOrDefault takes whichever comes first, since the
            // query has no ORDER BY.
            string sql = string.Format(@"
            SELECT
            TIPONOVEDAD,
            PN.FECHA,
            EN.ESTADONOVEDAD,
            NV.FECHARESPUESTA,
            NV.CODESTADONOVEDAD
            FROM NOVEDAD_TFM NV
            INNER JOIN TIPONOVEDAD_TFM TP ON TP.CODTIPONOVEDAD = NV.CODTIPONOVEDAD
            INNER JOIN PROCESONOVEDAD_TFM PN ON PN.CODNOVEDAD = NV.CODNOVEDAD
            INNER JOIN ESTADONOVEDAD_TFM EN ON EN.CODESTADONOVEDAD = NV.CODESTADONOVEDAD
            WHERE NV.CODNOVEDAD = {0}", codNovedad);

            // SqlQuery maps result columns by name onto InformacionNovedadGeneral properties, and
            // the results are not tracked by the context.
            var modelo = _contexto.Database.SqlQuery<InformacionNovedadGeneral>(sql).FirstOrDefault();
            return modelo;
        }

        /// <summary>
        /// Obtener consecutivo de la novedad
        /// </summary>
        /// <param name="contexto"></param>
        /// <returns>Consecutivo CODNOVEDAD</returns>
        public decimal ObtenerConsecutivo(FMContexto contexto = null)
        {
            if (contexto == null) contexto = _contexto;

            decimal consecutivo = 0;

            // The Any check is needed because, in EF6, Max over an empty set of non-nullable
            // decimals fails. Worked numbers: an empty table gives 0 + 1 = 1, and a maximum of 41
            // gives 42.
            if (contexto.Novedad_MFM.Any())
                consecutivo = contexto.Novedad_MFM.Max(x => x.CODNOVEDAD);

            return consecutivo + 1;
        }

        /// <summary>
        /// Inserta la novedad
        /// </summary>
        /// <param name="novedad"></param>
        /// <param name="contexto"></param>
        public void Insertar(Novedad_MFM novedad, FMContexto contexto = null)
        {
            if (contexto == null) contexto = _contexto;

            // The maximum is read on the same context. Inside CrearNovedad's transaction it
            // therefore includes rows already saved in that transaction.
            novedad.CODNOVEDAD = this.ObtenerConsecutivo(contexto);
            contexto.Novedad_MFM.Add(novedad);
            // Saved right away, so the request row exists before the step that references it is
            // inserted and the caller can read the key.
            contexto.SaveChanges();
        }

        /// <summary>
        /// Actualiza la novedad
        /// </summary>
        /// <param name="modelo"></param>
        /// <param name="contexto"></param>
        public void Actualizar(Novedad_MFM modelo, FMContexto contexto)
        {
            // Looks up the least-loaded active user with role GestorAfiliaciones on _contexto
            // before the row is loaded. That user is assigned on every call, replacing whoever
            // held the request, and an empty string is stored when no user qualifies.
            var UsuarioAsignado = BuscarUsuarioAsignar(1, "GestorAfiliaciones");

            // The request must exist in the given context. Editable fields are copied from the
            // incoming model onto the stored row. Fields not listed, such as state, request type,
            // employee and key, keep their stored values.
            var novedad = Seleccionar(modelo.CODNOVEDAD, contexto);
            novedad.CAMBIODOCUMENTO = modelo.CAMBIODOCUMENTO;
            novedad.CODTIPOAFILIADO = modelo.CODTIPOAFILIADO;
            novedad.NUEVOCODTIPODOCUMENTO = modelo.NUEVOCODTIPODOCUMENTO;
            novedad.NUEVONUMERODOCUMENTO = modelo.NUEVONUMERODOCUMENTO;
            novedad.CODTIPODOCUMENTO = modelo.CODTIPODOCUMENTO;
            novedad.NUMERODOCUMENTO = modelo.NUMERODOCUMENTO;
            novedad.FECHANACIMIENTO = modelo.FECHANACIMIENTO;
            novedad.CODCIUDADNACIMIENTO = modelo.CODCIUDADNACIMIENTO;
            novedad.CODPARENTESCO = modelo.CODPARENTESCO;
            novedad.TELEFONO = modelo.TELEFONO;
            novedad.CELULAR = modelo.CELULAR;
            novedad.DIRECCION = modelo.DIRECCION;
            novedad.GRUPOSANGUINEO = modelo.GRUPOSANGUINEO;
            novedad.CODCIUDADRESIDENCIA = modelo.CODCIUDADRESIDENCIA;
            novedad.EMAIL = modelo.EMAIL;
            novedad.NOMBRE1 = modelo.NOMBRE1;
            novedad.NOMBRE2 = modelo.NOMBRE2;
            novedad.APELLIDO1 = modelo.APELLIDO1;
            novedad.APELLIDO2 = modelo.APELLIDO2;
            novedad.CODESTADOCIVIL = modelo.CODESTADOCIVIL;
            novedad.CODSEXO = modelo.CODSEXO;
            novedad.CODTIPODISCAPACIDAD = modelo.CODTIPODISCAPACIDAD;
            novedad.CODGRADODISCAPACIDAD = modelo.CODGRADODISCAPACIDAD;
            novedad.FALLOJUDICIAL = modelo.FALLOJUDICIAL;
            novedad.FECHAAFILIACION = modelo.FECHAAFILIACION;
            novedad.USUARIOASIGNADO = UsuarioAsignado;
            novedad.NUMEROFALLO = modelo.NUMEROFALLO;
            novedad.FECHAFALLO = modelo.FECHAFALLO;
            novedad.CODTERCERO = modelo.CODTERCERO;
            // FECHASOLICITUD is reset on every update. This restarts the deadlines that
            // ListaNovedadesDevolucion, ListaNovedadesIniciadasPC and
            // ListaNovedadesPendientePagarePC compute from it.
            novedad.FECHASOLICITUD = System.DateTime.Now;
            novedad.FECHAINICIAL = modelo.FECHAINICIAL;
            novedad.FECHAFINAL = modelo.FECHAFINAL;
            novedad.CODTIPOFALLO = modelo.CODTIPOFALLO;
            novedad.ESCERTIFICADODISCAPACIDAD = modelo.ESCERTIFICADODISCAPACIDAD;
            novedad.FECHAEFECTIVARETIRO = modelo.FECHAEFECTIVARETIRO;
            novedad.CODMOTIVORETIROBENEFICIARIO = modelo.CODMOTIVORETIROBENEFICIARIO;
            novedad.NUEVOCODTIPOAFILIADO = modelo.NUEVOCODTIPOAFILIADO;

            // Saved before the branches below, because they go on to change this same tracked
            // entity.
            contexto.SaveChanges();

            // A code-change request that is not deleted is turned into a second, derived request
            // that points at the new document, created through CrearNovedadCambioBeneficiario.
            if (novedad.CODTIPONOVEDAD == (decimal)TipoNovedad.CambioDeCodigo && novedad.CODESTADONOVEDAD != (decimal)EstadoNovedad.Eliminada)
            {
                decimal tipoDocRef;
                // A missing new document type is stored as reference type 0.
                if (novedad.NUEVOCODTIPODOCUMENTO.HasValue)
                    tipoDocRef = novedad.NUEVOCODTIPODOCUMENTO.Value;
                else
                    tipoDocRef = 0;

                novedad.NUMERODOCUMENTOREF = novedad.NUEVONUMERODOCUMENTO;
                novedad.CODTIPODOCUMENTOREF = tipoDocRef;
                // decimal.Parse throws FormatException when the new document number is not
                // numeric, and ArgumentNullException when it is null. The SaveChanges above has
                // already run by then.
                novedad.CODEMPLEADO = decimal.Parse(novedad.NUEVONUMERODOCUMENTO);
                // This key does not last: Insertar, reached through CrearNovedad, assigns its own
                // consecutive in a separate context.
                novedad.CODNOVEDAD = ObtenerConsecutivo(contexto);
                novedad.CODTIPONOVEDAD = (decimal)TipoNovedad.CambioDeCodigoReferenciaBen;
                novedad.CODESTADONOVEDAD = (decimal)EstadoNovedad.Aceptada;

                // CrearNovedad opens its own context and transaction, so the derived request
                // commits by itself, before and regardless of the caller's Commit.
                CrearNovedadCambioBeneficiario(novedad, _contexto);
            }

            else if (novedad.CODTIPONOVEDAD == (decimal)TipoNovedad.CambioDeCodigo && novedad.CODESTADONOVEDAD == (decimal)EstadoNovedad.Eliminada)
            {
                // A deleted code-change request also marks its derived request as deleted. The
                // derived request is found from the new and old documents, and both the lookup and
                // the save run on _contexto rather than on the passed context.
                Novedad_MFM novedadABorrar = null;
                novedadABorrar = SeleccionarNovedadCAmbioBeneficiario(novedad.NUEVONUMERODOCUMENTO, novedad.NUEVOCODTIPODOCUMENTO ?? 1, novedad.NUMERODOCUMENTO, novedad.CODTIPODOCUMENTO);
                novedadABorrar.CODESTADONOVEDAD = (decimal)EstadoNovedad.Eliminada;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Actualiza el estado de la novedad
        /// </summary>
        /// <param name="contexto"></param>
        /// <param name="codNovedad"></param>
        /// <param name="codEstadoNovedad"></param>
        public void ActualizarEstado(FMContexto contexto, decimal codNovedad, decimal codEstadoNovedad)
        {
            // The request must exist. FECHAESTADO records when the state changed, and the save
            // runs inside whatever transaction the context carries.
            var novedad = Seleccionar(codNovedad, contexto);
            novedad.CODESTADONOVEDAD = codEstadoNovedad;
            novedad.FECHAESTADO = DateTime.Now;
            contexto.SaveChanges();
        }

        /// <summary>
        /// Cancela una novedad pendiente
        /// </summary>
        /// <param name="codNovedad"></param>
        public void Cancelar(decimal codNovedad)
        {
            using (var contexto = new FMContexto(Motor))
            using (var contextoTransaction = contexto.Database.BeginTransaction())
            {
                // The request's state and its latest step are cancelled together inside one
                // transaction.
                this.ActualizarEstado(contexto, codNovedad, (decimal)Modelo.EstadoNovedad.Cancelada);

                // The latest step is the one with the highest CODPROCESONOVEDAD for this request.
                // At least one step must exist for the cancellation to complete.
                var procesoNovedad = contexto.ProcesoNovedad_MFM.Where(x => x.CODNOVEDAD == codNovedad).OrderByDescending(x => x.CODPROCESONOVEDAD).FirstOrDefault();

                this.ActualizarEstadoProcesoNovedad(procesoNovedad.CODPROCESONOVEDAD, (decimal)EstadoPasoNovedad.Cancelada, contexto);

                contextoTransaction.Commit();
            }
        }

        /// <summary>
        /// Seleccionar el proceso de la novedad
        /// </summary>
        /// <param name="codProcesoNovedad">Codigo del proceso</param>
        /// <returns>ProcesoNovedad</returns>
        public ProcesoNovedad_MFM SeleccionarProcesoNovedad(decimal codProcesoNovedad, FMContexto contexto = null)
        {
            // Falls back to _contexto in the same way as Seleccionar. Returns null when the step
            // code is unknown.
            if (contexto == null) contexto = _contexto;
            return contexto.ProcesoNovedad_MFM.FirstOrDefault(x => x.CODPROCESONOVEDAD == codProcesoNovedad);
        }

        /// <summary>
        /// Obtiene el nuevo consecutivo para el proceso de la novedad
        /// </summary>
        /// <param name="contexto"></param>
        /// <returns></returns>
        public decimal ObtenerConsecutivoProcesoNovedad(FMContexto contexto = null)
        {
            if (contexto == null) contexto = _contexto;

            decimal consecutivo = 0;

            // Step codes are numbered across all requests, not per request. With steps 1 to 57
            // stored, the next is 58 whichever request it belongs to, and an empty table gives 1.
            if (contexto.ProcesoNovedad_MFM.Any())
                consecutivo = contexto.ProcesoNovedad_MFM.Max(x => x.CODPROCESONOVEDAD);

            return consecutivo + 1;
        }

        /// <summary>
        /// Insertar el Proceso de una novedad
        /// </summary>
        /// <param name="procesoNovedad"></param>
        public void InsertarProcesoNovedad(ProcesoNovedad_MFM procesoNovedad, FMContexto contexto)
        {
            // This parameter has no default value, yet a null still falls back to _contexto.
            if (contexto == null) contexto = _contexto;

            // Key, timestamp and user are always set here, so caller values for them are
            // discarded. The caller supplies the rest, such as CODNOVEDAD, CODPROCESOPASO and
            // CODESTADOPASO.
            procesoNovedad.CODPROCESONOVEDAD = ObtenerConsecutivoProcesoNovedad(contexto);
            procesoNovedad.FECHA = DateTime.Now;
            // The user comes from Motor.Certificado, not from any value on the model.
            procesoNovedad.USUARIO = Motor.Certificado.Usuario;
            
            contexto.ProcesoNovedad_MFM.Add(procesoNovedad);
            contexto.SaveChanges();
        }

        /// <summary>
        /// Actualiza el estado de la novedad
        /// </summary>
        /// <param name="contexto"></param>
        /// <param name="codProcesoNovedad"></param>
        /// <param name="codEstadoPaso"></param>
        public void ActualizarEstadoProcesoNovedad(decimal codProcesoNovedad, decimal codEstadoPaso, FMContexto contexto)
        {
            // The step must exist in the given context. FECHA is overwritten along with
            // FECHAMODIFICACION, so after this call the step's original creation time is no longer
            // stored.
            var procesoNovedad = SeleccionarProcesoNovedad(codProcesoNovedad, contexto);
            procesoNovedad.FECHA= DateTime.Now;
            procesoNovedad.CODESTADOPASO = (decimal)codEstadoPaso;
            procesoNovedad.FECHAMODIFICACION = DateTime.Now;
            procesoNovedad.USUARIOMODIFICACION = Motor.Certificado.Usuario;

            contexto.SaveChanges();
        }

        /// <summary>
        /// Crea el proceso en una transacción
        /// </summary>
        /// <param name="codProcesoNovedad"></param>
        /// <param name="codEstadoPaso"></param>
        /// <param name="procesoNovedadNuevo"></param>
        /// <param name="novedad"></param>
        public void TransaccionSiguientePaso(decimal codProcesoNovedad, decimal codEstadoPaso, ProcesoNovedad_MFM procesoNovedadNuevo,Novedad_MFM novedad, decimal? codEstadoNovedad)
        {
            // Steps run in order inside one transaction: full update of the request (which also
            // reassigns the user and resets FECHASOLICITUD), an optional state change, closing of
            // the current step, then an optional new step. An exception before Commit rolls back
            // all of these, but not a derived request that Actualizar created through its own
            // context.
            using (var contexto = new FMContexto(Motor))
            using (var contextoTransaction = contexto.Database.BeginTransaction())
            {
                this.Actualizar(novedad, contexto);
                // A null codEstadoNovedad leaves the state as Actualizar saved it.
                if(codEstadoNovedad.HasValue)
                    this.ActualizarEstado(contexto, novedad.CODNOVEDAD, codEstadoNovedad.Value);
                this.ActualizarEstadoProcesoNovedad(codProcesoNovedad, codEstadoPaso, contexto);

                // A null procesoNovedadNuevo closes the current step without opening another.
                if (procesoNovedadNuevo != null)
                    this.InsertarProcesoNovedad(procesoNovedadNuevo, contexto);

                contextoTransaction.Commit();
            }
        }

        /// <summary>
        /// traer el codigo de familiar de la base de datos familiar
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <returns></returns>
        public decimal TraerCodFamiliar(decimal codNovedad)
        {
            // Returns 0 in three cases: no request with that code, a request with no
            // NUMERODOCUMENTOREF, or no Familiar_VFP row for the same employee and document.
            // Otherwise it returns that row's CONSECUTIVO.
            var novedadInformacion = _contexto.Novedad_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad);

            if (novedadInformacion == null)
                return 0;
            if (string.IsNullOrEmpty(novedadInformacion.NUMERODOCUMENTOREF))
                return 0;

            var modelo = _contexto.Familiar_VFP.FirstOrDefault(c => c.CODEMPLEADO == novedadInformacion.CODEMPLEADO && c.NUMDOC == novedadInformacion.NUMERODOCUMENTOREF);

            if (modelo != null)
                return modelo.CONSECUTIVO;
            else
                return 0;
        }

        #region Observación
        /// <summary>
        /// consultar las observaciones de una novedad
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <returns></returns>
        public List<NovedadObservacion_MFM> SeleccionarNovedadObservacion(decimal codNovedad)
        {
            // Returns the observations of one request in no set order, or an empty list when there
            // are none.
            return _contexto.NovedadObservacion_MFM.Where(x => x.CODNOVEDAD == codNovedad).ToList();
        }

        /// <summary>
        /// Insertar las observaciones de una novedad
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <param name="observacion"></param>
        public void InsertarNovedadObservacion(decimal codNovedad,string observacion)
        {
            // Observation codes restart at 1 for each request. If request 10 already has
            // observations 1 and 2, the new one gets 3, while a request with none gets 1. The Any
            // check keeps Max off an empty set.
            decimal codNovedadObservacion = 1;
            if (_contexto.NovedadObservacion_MFM.Any(x=>x.CODNOVEDAD == codNovedad))
                codNovedadObservacion = _contexto.NovedadObservacion_MFM.Where(x => x.CODNOVEDAD == codNovedad).Max(x => x.CODOBSERVACION) + 1;

            var model = new NovedadObservacion_MFM()
            {
                CODNOVEDAD = codNovedad,
                CODOBSERVACION = codNovedadObservacion,
                OBSERVACION = observacion,
                USUARIO = Motor.Certificado.Usuario,
                FECHA = DateTime.Now
            };

            // Saved on _contexto, so the insert joins a transaction opened by IniciarTransaccion
            // if one is active.
            _contexto.NovedadObservacion_MFM.Add(model);
            _contexto.SaveChanges();
        }
        #endregion

        /// <summary>
        /// Obtiene los beneficiarios del cotizante por el codigo de entidad
        /// </summary>
        /// <param name="codAliasNumero">codigo entidad</param>
        /// <returns></returns>
        public List<AliasNumeroDet_M> ObtenerAfiliadosValidar(string codAliasNumero)
        {
            // Reads AliasNumeroDet_M, a different set from the AliasNumeroDet_MFM used by
            // SeleccionarAlias and the day-count readers. Returns every detail row of the alias,
            // or an empty list.
            return _contexto.AliasNumeroDet_M.Where(x => x.CODALIASNUMERO == codAliasNumero).ToList();
        }

        /// <summary>
        /// Actualiza la respuesta de Hosvital de la novedad
        /// </summary>
        /// <param name="codNovedad">codigo de la novedad</param>
        public void ActualizarRespuestaHosvital(decimal codNovedad, string respuestaHosvital)
        {
            // Does nothing when the request does not exist. Otherwise the given text replaces any
            // earlier response text.
            var modelo = _contexto.Novedad_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad);
            if (modelo != null)
            {
                modelo.RESPUESTAHOSVITAL = respuestaHosvital;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Actualiza la novedad para la afiliacion futura
        /// </summary>
        /// <param name="actualizarNovedad">actualizarNovedad</param>
        public void ActualizarNovedadBeneficiarioFutura(ActualizarNovedadBeneficiarioFutura_M actualizarNovedad)
        {
            // Opens a transaction on the shared _contexto for this call only, so the state change
            // and any deactivation commit together. An unknown code commits an empty transaction.
            using (var contextoTransaction = _contexto.Database.BeginTransaction())
            {
                var modelo = _contexto.Novedad_MFM.FirstOrDefault(x => x.CODNOVEDAD == actualizarNovedad.CODNOVEDAD);
                if (modelo != null)
                {
                    modelo.CODESTADONOVEDAD = actualizarNovedad.CODESTADONOVEDAD;
                    modelo.FECHADESAFILIACION = actualizarNovedad.FECHADESAFILIACION;
                    _contexto.SaveChanges();
                    // Only a RetiroDocente request also ends the matching active affiliation,
                    // using the same FECHADESAFILIACION. For other types only the request changes.
                    if (modelo.CODTIPONOVEDAD == (decimal)Modelo.TipoNovedad.RetiroDocente)
                    {
                        // Matches active rows by document type and number. If several are active,
                        // only the first one returned is changed.
                        var afiliado = _contexto.Afiliado_MFM.FirstOrDefault(x => x.CODTIPODOCUMENTO == modelo.CODTIPODOCUMENTO && x.NUMERODOCUMENTO == modelo.NUMERODOCUMENTO && x.ACTIVO == "1");
                        if (afiliado != null)
                        {
                            afiliado.ACTIVO = "0";
                            afiliado.FECHADESAFILIACION = actualizarNovedad.FECHADESAFILIACION;
                            _contexto.SaveChanges();
                        }
                    }
                }
                contextoTransaction.Commit();
            }
        }

        /// <summary>
        /// Editar los datos del afiliado en la base de datos de afiliacion del FM
        /// </summary>
        /// <param name="afiliado"></param>
        public void EditarAfiliado(Afiliado_MFM afiliado, decimal codTipoNovedad, bool esCausalProt = false, RespuestaConsultaAfiliado respuestaConsultaAfiliado = null)
        {
            // afiliadoCot is any stored row for the document, active or not. The branches use it
            // to tell whether the person is known at all, apart from the narrower active or
            // inactive lookups they make themselves.
            var afiliadoCot = _contexto.Afiliado_MFM.FirstOrDefault(x => x.CODTIPODOCUMENTO == afiliado.CODTIPODOCUMENTO && x.NUMERODOCUMENTO == afiliado.NUMERODOCUMENTO);
            // Prefix for every error message below, so the request type appears in the exception
            // text.
            var msgexcp = string.Format("Tipo Novedad: {0}", codTipoNovedad);

            // Dispatches on codTipoNovedad. AfiliacionAFutura and Eliminacion insert or
            // reactivate. The four age, date, retirement and judge withdrawals deactivate. Retiro,
            // RetiroVinculacionOtraEntidad and RetiroPorTraslado reactivate. The two preserving
            // withdrawals change the affiliate type. Any other type refreshes the personal data of
            // the active row.
            if (codTipoNovedad == (decimal)Modelo.TipoNovedad.AfiliacionAFutura || codTipoNovedad == (decimal)TipoNovedad.Eliminacion)
            {
                Afiliado_MFM afiliadoInactivo = null;
                // A non-zero CODAFILIADO means the caller passed an existing affiliation. A fresh
                // active copy with today's affiliation date is then inserted under the new Max+1
                // code instead of the passed entity. CrearAfiliado leaves the code at 0, so the
                // passed entity itself is inserted under that code.
                if (afiliado.CODAFILIADO != 0)
                {
                    afiliadoInactivo = ObtenerNuevoAfiliado(afiliado);
                }

                // An existing row together with a respuestaConsultaAfiliado only reactivates that
                // row and changes nothing else. Without a response, a new row is inserted even
                // when the document already has one, so one document can end up with several rows.
                if (afiliadoCot != null && respuestaConsultaAfiliado != null)
                    afiliadoCot.ACTIVO = "1";
                else
                {
                    // The new code is the global maximum plus one: 300 stored gives 301, and an
                    // empty table gives 1.
                    decimal codAfiliado = 1;
                    if (_contexto.Afiliado_MFM.Any())
                        codAfiliado = _contexto.Afiliado_MFM.Max(x => x.CODAFILIADO) + 1;

                    if (afiliadoInactivo != null)
                    {
                        afiliadoInactivo.CODAFILIADO = codAfiliado;
                        _contexto.Afiliado_MFM.Add(afiliadoInactivo);
                    }
                    else
                    {
                        afiliado.CODAFILIADO = codAfiliado;
                        _contexto.Afiliado_MFM.Add(afiliado);
                    }
                }

                // A single save covers either the reactivation or the insert.
                _contexto.SaveChanges();
            }
            else if (codTipoNovedad == (decimal)TipoNovedad.RetiroPor65Años || codTipoNovedad == (decimal)TipoNovedad.RetiroPorFechaMaximaAfiliacion
                || codTipoNovedad == (decimal)TipoNovedad.RetiroPorJubilacion || codTipoNovedad == (decimal)TipoNovedad.RetiroPorJuezNiñezAdolesencia)
            {
                // Looks only for the active row of the document.
                var docente = _contexto.Afiliado_MFM.FirstOrDefault(x => x.CODTIPODOCUMENTO == afiliado.CODTIPODOCUMENTO && x.NUMERODOCUMENTO == afiliado.NUMERODOCUMENTO && x.ACTIVO == "1");

                // Throws unless an active row exists or the response carries AffiliationTypeCode
                // "1". A missing active row is tolerated only with such a response.
                if (docente == null && (respuestaConsultaAfiliado == null || respuestaConsultaAfiliado.AffiliationTypeCode != "1"))
                    throw new ApplicationException($"{msgexcp}. El docente con tipo de documento {afiliado.CODTIPODOCUMENTO} y numero de documento {afiliado.NUMERODOCUMENTO} no tiene una afiliación activa");

                // When a response is present and the document has no row of any kind, the person
                // is recorded as already inactive under a new code. Beneficiaries are left alone
                // on that path, because docente is null.
                if (respuestaConsultaAfiliado != null && afiliadoCot == null)
                {
                    decimal codAfiliado = 1;
                    if (_contexto.Afiliado_MFM.Any())
                        codAfiliado = _contexto.Afiliado_MFM.Max(x => x.CODAFILIADO) + 1;

                    afiliado.CODAFILIADO = codAfiliado;
                    afiliado.ACTIVO = "0";

                    _contexto.Afiliado_MFM.Add(afiliado);
                    _contexto.SaveChanges();  
                }
                else if (docente != null)
                {
                    // With esCausalProt, the three protection fields are copied from the incoming
                    // model before deactivation. Otherwise the stored protection values stay.
                    if (esCausalProt)
                    {
                        docente.ESPROTECCIONLABORAL = afiliado.ESPROTECCIONLABORAL;
                        docente.FECHAINIPROTECCIONLAB = afiliado.FECHAINIPROTECCIONLAB;
                        docente.FECHAFINPROTECCIONLAB = afiliado.FECHAFINPROTECCIONLAB;
                    }

                    docente.ACTIVO = "0";
                    _contexto.SaveChanges();                    
                }
                
                // Deactivates every row whose CODAFILIADOREF is the deactivated row's code,
                // stamping the current time as their FECHADESAFILIACION.
                if (docente != null)
                    DesactivarBeneficiariosCotizante(docente.CODAFILIADO);
            }
            else if (codTipoNovedad == (decimal)TipoNovedad.Retiro || codTipoNovedad == (decimal)TipoNovedad.RetiroVinculacionOtraEntidad
                || codTipoNovedad == (decimal)TipoNovedad.RetiroPorTraslado)
            {

                // An active row combined with a response of AffiliationTypeCode "1" is rejected.
                // In every other case the active row found here is discarded and replaced by the
                // inactive lookup below.
                var cotizante = _contexto.Afiliado_MFM.FirstOrDefault(x => x.CODTIPODOCUMENTO == afiliado.CODTIPODOCUMENTO && x.NUMERODOCUMENTO == afiliado.NUMERODOCUMENTO && x.ACTIVO == "1");

                if (cotizante != null && respuestaConsultaAfiliado != null && respuestaConsultaAfiliado.AffiliationTypeCode == "1")
                    throw new ApplicationException($"{msgexcp}. El docente con tipo de documento {afiliado.CODTIPODOCUMENTO} y numero de documento {afiliado.NUMERODOCUMENTO} tiene una afiliación activa");

                // Picks the most recent inactive row by FECHAAFILIACION. A null date is ordered as
                // the current time, so such rows come first in the descending order.
                cotizante = _contexto.Afiliado_MFM.Where(x => x.CODTIPODOCUMENTO == afiliado.CODTIPODOCUMENTO && x.NUMERODOCUMENTO == afiliado.NUMERODOCUMENTO && x.ACTIVO == "0")
                                                    .OrderByDescending(x => x.FECHAAFILIACION ?? DateTime.Now).FirstOrDefault();

                // With neither an inactive row nor a response there is nothing to reactivate or
                // create, so it throws. Example: a document with only an active row and no
                // response arrives here with cotizante null and throws.
                if (cotizante == null && respuestaConsultaAfiliado == null)
                    throw new ApplicationException($"{msgexcp}. El docente con tipo de documento {afiliado.CODTIPODOCUMENTO} y numero de documento {afiliado.NUMERODOCUMENTO} no existe en la tabla de afiliaciones y tampoco en Hosvital.");


                // Inserts only when a response is present and the document has no row of any kind.
                // The new row is active and gets the next global code.
                if (respuestaConsultaAfiliado != null && afiliadoCot == null && cotizante == null)
                {
                    decimal codAfiliado1 = 1;
                    if (_contexto.Afiliado_MFM.Any())
                        codAfiliado1 = _contexto.Afiliado_MFM.Max(x => x.CODAFILIADO) + 1;

                    afiliado.CODAFILIADO = codAfiliado1;
                    afiliado.ACTIVO = "1";
                    _contexto.Afiliado_MFM.Add(afiliado);

                    _contexto.SaveChanges();
                }
                else if (cotizante != null)
                {
                    // Reactivates the chosen inactive row, refreshes its personal data and entity
                    // from the incoming model, and clears labor protection to "N" with null dates.
                    cotizante.ACTIVO = "1";
                    cotizante.FECHANACIMIENTO = afiliado.FECHANACIMIENTO;
                    cotizante.CODCIUDADNACIMIENTO = afiliado.CODCIUDADNACIMIENTO;
                    cotizante.CODPARENTESCO = afiliado.CODPARENTESCO;
                    cotizante.TELEFONO = afiliado.TELEFONO;
                    cotizante.CELULAR = afiliado.CELULAR;
                    cotizante.DIRECCION = afiliado.DIRECCION;
                    cotizante.GRUPOSANGUINEO = afiliado.GRUPOSANGUINEO;
                    cotizante.CODCIUDADRESIDENCIA = afiliado.CODCIUDADRESIDENCIA;
                    cotizante.EMAIL = afiliado.EMAIL;
                    cotizante.NOMBRE1 = afiliado.NOMBRE1;
                    cotizante.NOMBRE2 = afiliado.NOMBRE2;
                    cotizante.APELLIDO1 = afiliado.APELLIDO1;
                    cotizante.APELLIDO2 = afiliado.APELLIDO2;
                    cotizante.CODESTADOCIVIL = afiliado.CODESTADOCIVIL;
                    cotizante.CODSEXO = afiliado.CODSEXO;
                    cotizante.CODTIPODISCAPACIDAD = afiliado.CODTIPODISCAPACIDAD;
                    cotizante.CODGRADODISCAPACIDAD = afiliado.CODGRADODISCAPACIDAD;
                    cotizante.CODENTIDAD = afiliado.CODENTIDAD;
                    cotizante.ESPROTECCIONLABORAL = "N";
                    cotizante.FECHAINIPROTECCIONLAB = null;
                    cotizante.FECHAFINPROTECCIONLAB = null;

                    _contexto.SaveChanges();
                }
            }
            else if (codTipoNovedad == (decimal)TipoNovedad.RetiroPreservandoAntiguedadPorVinculacion || codTipoNovedad == (decimal)TipoNovedad.RetiroPreservandoAntigüedadPorDesvinculacion)
            {
                // Here cotizante is any row for the document regardless of ACTIVO, which is the
                // same lookup as afiliadoCot.
                var cotizante = _contexto.Afiliado_MFM.FirstOrDefault(x => x.CODTIPODOCUMENTO == afiliado.CODTIPODOCUMENTO && x.NUMERODOCUMENTO == afiliado.NUMERODOCUMENTO);

                if (respuestaConsultaAfiliado != null && afiliadoCot == null && cotizante == null)
                {
                    decimal codAfiliado1 = 1;
                    if (_contexto.Afiliado_MFM.Any())
                        codAfiliado1 = _contexto.Afiliado_MFM.Max(x => x.CODAFILIADO) + 1;

                    afiliado.CODAFILIADO = codAfiliado1;
                    afiliado.ACTIVO = "1";
                    _contexto.Afiliado_MFM.Add(afiliado);

                    _contexto.SaveChanges();
                }
                else if (cotizante != null)
                {
                    // An open protection ends the day before the new affiliation date, so
                    // FECHAFINPROTECCIONLAB becomes the previous day. In this case FECHAAFILIACION
                    // must have a value, because .Value throws InvalidOperationException
                    // otherwise.
                    if (cotizante.ESPROTECCIONLABORAL == "S")
                    {
                        cotizante.FECHAFINPROTECCIONLAB = afiliado.FECHAAFILIACION.Value.AddDays(-1);
                        cotizante.ESPROTECCIONLABORAL = "N";
                    }

                    // The row becomes an active record of the new type with no CODAFILIADOREF. The
                    // previous type and the change date come from the incoming model.
                    cotizante.CODTIPOAFILIADO = afiliado.CODTIPOAFILIADO;
                    cotizante.CODAFILIADOREF = null;
                    cotizante.ACTIVO = "1";
                    cotizante.CODTIPOAFILIADOANT = afiliado.CODTIPOAFILIADOANT;
                    cotizante.FECHACAMBIOTIPOAFI = afiliado.FECHACAMBIOTIPOAFI;

                    _contexto.SaveChanges();
                }
            }
            else
            {
                // Branch for every remaining type. As in the age-withdrawal branch, it requires an
                // active row unless the response has AffiliationTypeCode "1".
                var pensionado = _contexto.Afiliado_MFM.FirstOrDefault(x => x.CODTIPODOCUMENTO == afiliado.CODTIPODOCUMENTO && x.NUMERODOCUMENTO == afiliado.NUMERODOCUMENTO && x.ACTIVO == "1");

                if (pensionado == null && (respuestaConsultaAfiliado == null || respuestaConsultaAfiliado.AffiliationTypeCode != "1"))
                    throw new ApplicationException($"{msgexcp}. El cotizante con tipo de documento {afiliado.CODTIPODOCUMENTO} y numero de documento {afiliado.NUMERODOCUMENTO} no tiene una afiliación activa");

                // Inserts an active row only when the document has no row at all. If there is a
                // response, an inactive row and no active one, neither branch runs and the table
                // stays unchanged.
                if (respuestaConsultaAfiliado != null && afiliadoCot == null)
                {
                    decimal codAfiliado1 = 1;
                    if (_contexto.Afiliado_MFM.Any())
                        codAfiliado1 = _contexto.Afiliado_MFM.Max(x => x.CODAFILIADO) + 1;

                    afiliado.CODAFILIADO = codAfiliado1;
                    afiliado.ACTIVO = "1";
                    _contexto.Afiliado_MFM.Add(afiliado);

                    _contexto.SaveChanges();
                }
                else if (pensionado != null)
                {
                    // Refreshes personal data and entity only. ACTIVO, type and protection fields
                    // keep their stored values.
                    pensionado.FECHANACIMIENTO = afiliado.FECHANACIMIENTO;
                    pensionado.CODCIUDADNACIMIENTO = afiliado.CODCIUDADNACIMIENTO;
                    pensionado.CODPARENTESCO = afiliado.CODPARENTESCO;
                    pensionado.TELEFONO = afiliado.TELEFONO;
                    pensionado.CELULAR = afiliado.CELULAR;
                    pensionado.DIRECCION = afiliado.DIRECCION;
                    pensionado.GRUPOSANGUINEO = afiliado.GRUPOSANGUINEO;
                    pensionado.CODCIUDADRESIDENCIA = afiliado.CODCIUDADRESIDENCIA;
                    pensionado.EMAIL = afiliado.EMAIL;
                    pensionado.NOMBRE1 = afiliado.NOMBRE1;
                    pensionado.NOMBRE2 = afiliado.NOMBRE2;
                    pensionado.APELLIDO1 = afiliado.APELLIDO1;
                    pensionado.APELLIDO2 = afiliado.APELLIDO2;
                    pensionado.CODESTADOCIVIL = afiliado.CODESTADOCIVIL;
                    pensionado.CODSEXO = afiliado.CODSEXO;
                    pensionado.CODTIPODISCAPACIDAD = afiliado.CODTIPODISCAPACIDAD;
                    pensionado.CODGRADODISCAPACIDAD = afiliado.CODGRADODISCAPACIDAD;
                    pensionado.CODENTIDAD = afiliado.CODENTIDAD;

                    _contexto.SaveChanges();
                }
            }
        }
        /// <summary>
        /// Obtiene la configuracion para galbedex si se trata de retiro o novedad
        /// </summary>
        /// <param name="codVinculacionNovedad">CODVINCULACIONNOVEDAD</param>
        /// <param name="codSituacionLaboral">CODSITUACIONLABORAL</param>
        /// <param name="codContinuidadMotivo">CODCONTINUIDADMOTIVO</param>
        /// <returns></returns>
        public ConfiguracionGalbedex_MPP ObtenerConfiguracionGalbedex(decimal codVinculacionNovedad, decimal codSituacionLaboral, decimal codContinuidadMotivo)
        {
            // Loads the whole configuration table and filters it in memory. Each of the three
            // columns holds a comma-separated list of codes, and an empty column matches any code.
            // Wrapping both the list and the code in commas compares whole entries: list "3,12"
            // becomes ",3,12,", which contains ",12," but not ",1,".
            var lista = _contexto.ConfiguracionGalbedex_MPP.ToList();

            // The decimal is turned into text using its own scale and the current culture. A code
            // carrying decimals, such as 12.0, gives ",12.0," and does not match an entry "12".
            lista = lista.Where(x => string.IsNullOrEmpty(x.CODVINCULACIONNOVEDAD) || $",{x.CODVINCULACIONNOVEDAD},".Contains($",{codVinculacionNovedad},")).ToList();
            lista = lista.Where(x => string.IsNullOrEmpty(x.CODSITUACIONLABORAL) || $",{x.CODSITUACIONLABORAL},".Contains($",{codSituacionLaboral},")).ToList();
            lista = lista.Where(x => string.IsNullOrEmpty(x.CODCONTINUIDADMOTIVO) || $",{x.CODCONTINUIDADMOTIVO},".Contains($",{codContinuidadMotivo},")).ToList();

            // Exactly one row must match. Both no match and more than one match throw, so
            // overlapping lists or two catch-all rows for the same case show up at query time.
            if (lista == null || lista.Count == 0)
                throw new ApplicationException($"No se encontro ninguna configuración que cumpla las condiciones del caso. CodVinculacionNovedad: {codVinculacionNovedad}, CodSituacionLaboral: {codSituacionLaboral} y CodContinuidadMotivo: {codContinuidadMotivo}");
            if (lista.Count > 1)
                throw new ApplicationException($"La configuración para el escenario. CodVinculacionNovedad: {codVinculacionNovedad}, CodSituacionLaboral: {codSituacionLaboral} y CodContinuidadMotivo: {codContinuidadMotivo} está duplicada.");

            return lista.FirstOrDefault();
        }
        /// <summary>
        /// Obtiene la configuracion para galbedex si se trata de retiro del docente
        /// </summary>
        /// <param name="codCausaRetiro">CODCAUSARETIRO</param>
        /// <returns></returns>
        public ConfiguracionGalbedex_MPP ObtenerConfiguracionGalbedex(decimal codCausaRetiro, string opcional = null)
        {
            var lista = _contexto.ConfiguracionGalbedex_MPP.ToList();

            // In this overload a row qualifies when ESNOVEDADRETIRO contains 'S' and CAUSALRETIRO
            // lists the cause, using the same comma wrapping. An empty or null CAUSALRETIRO
            // becomes ",," and matches no cause.
            lista = lista.Where(x => x.ESNOVEDADRETIRO.Contains('S') && $",{x.CAUSALRETIRO},".Contains($",{codCausaRetiro},")).ToList();

            if (lista == null || lista.Count == 0)
                throw new ApplicationException($"No se encontro ninguna configuración que cumpla las condiciones del caso. Causal Retiro: {codCausaRetiro}");

            // As in the other overload, more than one match throws instead of picking one.
            if (lista.Count > 1)
                throw new ApplicationException($"La configuración para el escenario. Causal Retiro: {codCausaRetiro} está duplicada.");

            return lista.FirstOrDefault();
        }

        /// <summary>
        /// Inicia la transaccion
        /// </summary>
        public void IniciarTransaccion()
        {
            // Starts a caller-controlled transaction on _contexto. Until ConfirmarTransaccion or
            // CancelarTransaccion, every SaveChanges on _contexto runs inside it. Methods that
            // open their own FMContexto stay outside it.
            this.Transaction = _contexto.Database.BeginTransaction();
        }

        /// <summary>
        /// Confirma la transaccion
        /// </summary>
        public void ConfirmarTransaccion()
        {
            // Requires an earlier IniciarTransaccion, since Transaction is null before one starts
            // and after each commit or rollback. Disposing and clearing the property lets
            // IniciarTransaccion start a new transaction later.
            this.Transaction.Commit();
            this.Transaction.Dispose();
            this.Transaction = null;
        }

        /// <summary>
        /// Deshace la transaccion
        /// </summary>
        public void CancelarTransaccion()
        {
            // Undoes every save made on _contexto since IniciarTransaccion. Entities already
            // tracked by _contexto keep their in-memory values.
            this.Transaction.Rollback();
            this.Transaction.Dispose();
            this.Transaction = null;
        }

        /// <summary>
        /// Seleccionar la configuracion del parentesco
        /// </summary>
        /// <param name="codParentesco">Codigo del parentesco</param>
        /// <returns></returns>
        public ParentescoConfiguracion_MFM SeleccionarParentescoConfiguracion(decimal codParentesco)
        {
            // Returns null when the relationship has no configuration row.
            return _contexto.ParentescoConfiguracion_MFM.FirstOrDefault(x => x.CODPARENTESCO == codParentesco);
        }

        #region GesAfiliaciones
        /// <summary>
        /// Busca el usuario para asignar
        /// </summary>
        /// <param name="codEstadoNovedad">Estado de la novedad</param>
        /// <param name="rolUsuario">rol del usuario</param>
        /// <returns></returns>
        public string BuscarUsuarioAsignar(decimal codEstadoNovedad, string rolUsuario)
        {
            // Single quotes in the role are doubled so the role stays inside the SQL string
            // literal. A null role stays null and is interpolated as an empty literal.
            var rolSeguro = rolUsuario?.Replace("'", "''");

            // For each user with the role and INACTIVO 'N', counts the requests assigned to them
            // in the given state. The LEFT JOIN keeps users with none at 0. Ascending order puts
            // the least-loaded user first: with counts A=3, B=1, C=0, C is chosen. Ties come back
            // in whatever order the database returns them.
            var sql = $@"
            SELECT T.USUARIO FROM (
                 SELECT RU.USUARIO, SUM(CASE WHEN NV.CODNOVEDAD IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                 FROM (
                  SELECT DISTINCT RU.USUARIO 
                  FROM ROLUSUARIO_TFM RU  
                  WHERE RU.ROL ='{rolSeguro}'
                    AND RU.USUARIO IN (SELECT USUARIO FROM USUARIO_TFM WHERE INACTIVO = 'N')
                 ) RU
                 LEFT JOIN NOVEDAD_TFM NV
                  ON NV.USUARIOASIGNADO = RU.USUARIO
                  AND NV.CODESTADONOVEDAD = {codEstadoNovedad}
                 GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";

            var modelo = _contexto.Database.SqlQuery<UsuarioAsignado>(sql).FirstOrDefault();

            // Returns the first user, or an empty string when no user has the role.
            return modelo != null ? modelo.USUARIO.ToString() : "";
        }
        /// <summary>
        /// Desactivar Beneficiarios del cotizante 
        /// </summary>
        /// <param name="codAfiliadoRef"></param>
        public void DesactivarBeneficiariosCotizante(decimal codAfiliadoRef)
        {
            // Saves after each beneficiary, so without an outer transaction a failure part-way
            // leaves the earlier ones deactivated. A cotizante with no beneficiaries gives an
            // empty list and no save.
            var lista = _contexto.Afiliado_MFM.Where(x => x.CODAFILIADOREF == codAfiliadoRef).ToList();
            if (lista == null)
                return;

            foreach (var afiliado in lista)
            {
                afiliado.ACTIVO = "0";
                afiliado.FECHADESAFILIACION = DateTime.Now;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Crear la novedad de cambio de beneficiario por que la pk cambia
        /// </summary>
        /// <param name="novedad"></param>
        /// <param name="fMContexto"></param>
        /// <returns></returns>
        public bool CrearNovedadCambioBeneficiario(Novedad_MFM novedad, FMContexto fMContexto)
        {
            // The first step starts with CODPROCESOPASO 1 and CODESTADOPASO 2. Its CODNOVEDAD is
            // replaced when CrearNovedad links it to the key it assigns.
            var ProcesoNovedad_MFM = new ProcesoNovedad_MFM
            {
                CODESTADOPASO = 2,
                CODNOVEDAD = novedad.CODNOVEDAD,
                CODPROCESOPASO = 1
            };

            // CrearNovedad returns the new key, so this returns false only when that key is 0.
            if (CrearNovedad(novedad, ProcesoNovedad_MFM) == 0)
                return false;

            return true;
        }
        public string TraerPaisXCiudad(decimal codCiudad)
        {
            // The city must exist, and the method returns its CIUDADEXT column.
            return _contexto.Ciudad_MPP.FirstOrDefault(x => x.CODCIUDAD == codCiudad).CIUDADEXT;
        }
        #endregion

        /// <summary>
        /// Selecciona el valor de la tabla aliadonumerodet
        /// </summary>
        /// <param name="codAliasNumero">Indica codAliasNumero</param>
        /// <param name="codEntrada">Indica codEntrada</param>
        public string SeleccionarAlias(string codAliasNumero, string codEntrada)
        {
            // Looks up one row by alias and input code and returns its CODSALIDA, or an empty
            // string when there is no such row.
            var modelo = _contexto.AliasNumeroDet_MFM.FirstOrDefault(x=>x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);
            if (modelo != null)
                return modelo.CODSALIDA;

            return string.Empty;
        }

        #region Task TFM
        /// <summary>
        /// Traer las novedades de tipo retiro de docente que se cumplen la fecha efectiva
        /// </summary>
        /// <returns></returns>
        public List<Novedad_MFM> NovedadesConRetiroFechaCumplida()
        {
           // Returns RetiroDocente requests still in the pending state whose effective withdrawal
           // time is now or earlier. Rows without FECHAEFECTIVARETIRO are excluded. The check uses
           // the full timestamp, unlike NovedadesParaReportarHosvital, which compares whole days.
           return _contexto.Novedad_MFM.Where(x => x.CODTIPONOVEDAD == (decimal)TipoNovedad.RetiroDocente
            && x.CODESTADONOVEDAD == (decimal)EstadoNovedad.PendienteEnHosvital
            && x.FECHAEFECTIVARETIRO.HasValue && x.FECHAEFECTIVARETIRO.Value <= System.DateTime.Now).ToList();
        }
        #endregion

        public void GuardadNovedadPendienteHosvital(NovPendienteHosvital_MFM novedad)
        {
            // Finds the latest earlier entry (highest SECUENCIA) with the same NUMVINCULACION,
            // employee, labor situation and link type, and marks its ERROR as "E". The new entry
            // is added whether or not one was found, and both changes go in one SaveChanges. The
            // new row's SECUENCIA is not assigned here.
            var modelo = _contexto.NovPendienteHosvital_MFM
                .Where(x => x.NUMVINCULACION == novedad.NUMVINCULACION && x.CODEMPLEADO == novedad.CODEMPLEADO
                && x.CODSITUACIONLABORAL == novedad.CODSITUACIONLABORAL && x.CODVINCULACIONNOVEDAD == novedad.CODVINCULACIONNOVEDAD)
                .OrderByDescending(x => x.SECUENCIA).FirstOrDefault();

            if (modelo != null)
            {
                modelo.ERROR = "E";
                _contexto.NovPendienteHosvital_MFM.Add(novedad);
            }
            else
                _contexto.NovPendienteHosvital_MFM.Add(novedad);

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Lista de novedades pendientes por estado
        /// </summary>
        /// <param name="estado">Estado de novedad</param>
        /// <returns></returns>
        public List<NovPendienteHosvital_MFM> SeleccionarNovedadesPendientes(string estado, string tipoPendiente)
        {
            // Contains becomes a substring test, so estado "I" matches any ESTADO containing that
            // letter, and an empty filter matches every non-null value.
            var listado = _contexto.NovPendienteHosvital_MFM.Where(x => x.ESTADO.Contains(estado) && x.TIPOPENDIENTE.Contains(tipoPendiente)).ToList();
            return listado;
        }

        /// <summary>
        /// Actualiza la novedad pendiente
        /// </summary>
        /// <param name="secuencia"></param>
        public void ActualizarNovedadPendiente(decimal secuencia, string estado, string error = "")
        {
            // ESTADO changes only when the current value contains "I". Rows in other states keep
            // their ESTADO but can still receive an error text, while a blank error leaves ERROR
            // unchanged. An unknown sequence does nothing.
            var modelo = _contexto.NovPendienteHosvital_MFM.FirstOrDefault(x => x.SECUENCIA == secuencia);
            if (modelo != null)
            {
                if (modelo.ESTADO.Contains("I"))
                    modelo.ESTADO = estado;
                if (!string.IsNullOrWhiteSpace(error))
                    modelo.ERROR = error;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Obtener consecutivo de la novedad pendiente
        /// </summary>
        /// <param name="contexto"></param>
        /// <returns>Consecutivo SECUENCIA</returns>
        public decimal ObtenerConsecutivoNovPendiente(FMContexto contexto = null)
        {
            if (contexto == null) contexto = _contexto;

            decimal consecutivo = 0;

            // Uses the same maximum-plus-one scheme over SECUENCIA, giving 1 on an empty table.
            if (contexto.NovPendienteHosvital_MFM.Any())
                consecutivo = contexto.NovPendienteHosvital_MFM.Max(x => x.SECUENCIA);

            return consecutivo + 1;
        }
        /// <summary>
        /// Inserta el proceso cuando termina el TFMContinuo exitosamente
        /// </summary>
        /// <param name="codProc"></param>
        /// <param name="codNov"></param>
        /// <returns></returns>
        public bool InsertarProcesoTFMContinuo(string codProc, string codNov) 
        {
            ProcesoNovedad_MFM model = new ProcesoNovedad_MFM();

            // Both codes arrive as text and are parsed with decimal.Parse under the current
            // culture. Non-numeric input throws FormatException before anything is added. The step
            // code comes from the caller, not from ObtenerConsecutivoProcesoNovedad, so it must
            // not already be in use.
            model.CODNOVEDAD = decimal.Parse(codNov);
            model.CODPROCESONOVEDAD = decimal.Parse(codProc);
            model.CODPROCESOPASO = (decimal)PasoProceso.ResponderNovedad;
            model.CODESTADOPASO = (decimal)EstadoPasoNovedad.Pendiente;
            model.FECHA = DateTime.Now;
            // These steps always record the same fixed literal as their user.
            model.USUARIO = "humano";

            _contexto.ProcesoNovedad_MFM.Add(model);
           // Returns true when at least one row was written.
           return _contexto.SaveChanges() > 0;
        }

        /// <summary>
        /// Lista de novedades para el proceso de la devolucion
        /// </summary>
        /// <param name="dia"></param>
        /// <returns></returns>
        public List<Novedad_MFM> ListaNovedadesDevolucion(double dia)
        {
           // Loads every returned request, then keeps those whose deadline has passed. The
           // deadline is the date _utilidad.SumaDiasHabiles returns for FECHASOLICITUD and the day
           // count. The int cast truncates dia, so 2.9 counts as 2. The filter runs in memory
           // after ToList.
           var lista =  _contexto.Novedad_MFM.Where(x => x.CODESTADONOVEDAD == (decimal)EstadoNovedad.Devuelta).ToList();
           return lista.Where(x => _utilidad.SumaDiasHabiles(1, x.FECHASOLICITUD, (int)dia) <= DateTime.Now).ToList();
        }
        #region PortalClientes
        /// <summary>
        /// Metodo que realiza la consulta de las novedades iniciadas
        /// </summary>
        /// <returns></returns>
        public List<Novedad_MFM> ListaNovedadesIniciadasPC()
        {
            List<decimal> codigos = new List<decimal> {  (decimal)EstadoNovedad.Pendiente, (decimal)EstadoNovedad.Iniciada};

            // Takes the day count from the CANTDIASCANSINI / DIASSOLINI alias row, or 0 when that
            // row or its value is missing.
            double dia = ObtenerCantDias();
            // Pending and started requests both qualify, and the deadline filter is the same as in
            // ListaNovedadesDevolucion.
            var lista = _contexto.Novedad_MFM.Where(x => x.CODESTADONOVEDAD == (decimal)EstadoNovedad.Pendiente || 
                                                         x.CODESTADONOVEDAD == (decimal)EstadoNovedad.Iniciada).ToList();
            return lista.Where(x => _utilidad.SumaDiasHabiles(1, x.FECHASOLICITUD, (int)dia) <= DateTime.Now).ToList();
        }

        /// <summary>
        /// Lista de novedades pendientes de pagaré
        /// </summary>
        /// <returns></returns>
        public List<Novedad_MFM> ListaNovedadesPendientePagarePC()
        {
            // Applies the same pattern to the PendientePagare state, with the day count from
            // TIEMPOPENDPAG.
            double dia = ObtenerCantDiasPendientePAgare();
            var lista = _contexto.Novedad_MFM.Where(x => x.CODESTADONOVEDAD == (decimal)EstadoNovedad.PendientePagare).ToList();
            return lista.Where(x => _utilidad.SumaDiasHabiles(1, x.FECHASOLICITUD, (int)dia) <= DateTime.Now).ToList();
        }


        /// <summary>
        /// Traer el listado de los padres Cotizantes para cambio de tarifa por UPC
        /// </summary>
        public List<RespuestaMensualidadPago> ListaPadresCotizantesCambioTarifaUPC()
        {
            // Copies every row of MensualidadDePagoEdad_M, unfiltered, into the response type
            // field by field. An empty set gives an empty list.
            var lista = _contexto.MensualidadDePagoEdad_M.ToList();
            List<RespuestaMensualidadPago> listaRetorno = new List<RespuestaMensualidadPago>();

            foreach(var item in lista)
            {
                listaRetorno.Add(new RespuestaMensualidadPago()
                {
                    Ciudad = item.CIUDAD,
                    CodCiduad = item.CODCIUDAD,
                    codEmpleado = item.CODEMPLEADO,
                    CodEntidad = item.CODENTIDAD,
                    CodNovedad = item.CODNOVEDAD,
                    CodZonaCiudad = item.CODZONACIUDAD,
                    EdadDesde = item.EDADDESDE,
                    EdadHasta = item.EDADHASTA,
                    FechaNacimiento = item.FECHANACIMIENTO,
                    NumDocumento = item.CEDULA,
                    TipoNovedad = item.TIPONOVEDAD,
                    ValorActual = item.VALORACTUAL,
                    ValorNuevo = item.VALORNUEVO
                });
            }
            return listaRetorno;
        }

        /// <summary>
        /// Traer el listado de los padres Cotizantes para cambio de vigencia por UPC
        /// </summary>
        public List<RespuestaMensualidadPago> ListaPadresCotizantesCambioVigenciaUPC()
        {
            // Same mapping over MensualidadDePagoVigencia_M. The two methods differ only in the
            // source set.
            var lista = _contexto.MensualidadDePagoVigencia_M.ToList();
            List<RespuestaMensualidadPago> listaRetorno = new List<RespuestaMensualidadPago>();

            foreach (var item in lista)
            {
                listaRetorno.Add(new RespuestaMensualidadPago()
                {
                    Ciudad = item.CIUDAD,
                    CodCiduad = item.CODCIUDAD,
                    codEmpleado = item.CODEMPLEADO,
                    CodEntidad = item.CODENTIDAD,
                    CodNovedad = item.CODNOVEDAD,
                    CodZonaCiudad = item.CODZONACIUDAD,
                    EdadDesde = item.EDADDESDE,
                    EdadHasta = item.EDADHASTA,
                    FechaNacimiento = item.FECHANACIMIENTO,
                    NumDocumento = item.CEDULA,
                    TipoNovedad = item.TIPONOVEDAD,
                    ValorActual = item.VALORACTUAL,
                    ValorNuevo = item.VALORNUEVO
                });
            }
            return listaRetorno;
        }

        private static int CalcularEdad(DateTime fechaNacimiento)
        {
            DateTime hoy = DateTime.Now;

            // Age in whole years as of now. The year difference drops by one when this year's
            // birthday has not come yet: for a birthday later in the year than today, a difference
            // of 24 becomes 23. On the birthday itself the full difference stands.
            int edad = hoy.Year - fechaNacimiento.Year;

            if (fechaNacimiento.Date > hoy.Date.AddYears(-edad))
            {
                edad--;
            }

            return edad;
        }
        #endregion
        #region proceso programado
        /// <summary>
        /// Metodo que obtiene el consecutivo del proceso novedad  para guardar masivamente
        /// </summary>
        /// <param name="i">i index del recorrido</param>
        /// <returns>int</returns>
        public int ConsecutivoDevolucion(int i)
        {
            // Gives the current highest step code plus the loop index, so a batch can number its
            // steps without saving in between: with 500 stored, i = 1, 2, 3 gives 501, 502, 503.
            // The maximum is read again on every call, so rows saved mid-batch shift the base.
            var consecutivo = (int)_contexto.ProcesoNovedad_MFM.Max(x=>x.CODPROCESONOVEDAD) + i;
            return consecutivo;
        }

        /// <summary>
        /// Obtiene el valor de la tabla acivonumerodet
        /// </summary>
        /// <returns>Retorna un entero</returns>
        public int ObtenerDia()
        {
            // Parses the CANTDIACANCELDEV alias value as an integer. The row must exist and hold
            // an integer text, because this reader has no fallback value.
            var modelo = _contexto.AliasNumeroDet_MFM.Where(x => x.CODALIASNUMERO == "CANTDIACANCELDEV").FirstOrDefault();

            return int.Parse(modelo.CODSALIDA);
        }

        /// <summary>
        /// Obtiene el valor de la tabla acivonumerodet
        /// </summary>
        /// <returns></returns>
        public double ObtenerCantDias()
        {
            var modelo = _contexto.AliasNumeroDet_MFM.Where(x => x.CODALIASNUMERO == "CANTDIASCANSINI" && x.CODENTRADA == "DIASSOLINI").FirstOrDefault();
            // Returns 0 when the alias row is missing or blank. Otherwise double.Parse runs under
            // the current culture, so any decimal separator in the stored text must match that
            // culture.
            if (modelo == null || string.IsNullOrWhiteSpace(modelo.CODSALIDA))
                return 0.0;

            return double.Parse(modelo.CODSALIDA);
        }
        public double ObtenerCantDiasPendientePAgare()
        {
            // Same reader for the TIEMPOPENDPAG alias with input code S.
            var modelo = _contexto.AliasNumeroDet_MFM.Where(x => x.CODALIASNUMERO == "TIEMPOPENDPAG" && x.CODENTRADA == "S").FirstOrDefault();
            if (modelo == null || string.IsNullOrWhiteSpace(modelo.CODSALIDA))
                return 0.0;

            return double.Parse(modelo.CODSALIDA);
        }
        public double ObtenerCantDiasNovDevueltas()
        {
            // Same reader for the TIEMPOPENDIDEV alias with input code S.
            var modelo = _contexto.AliasNumeroDet_MFM.Where(x => x.CODALIASNUMERO == "TIEMPOPENDIDEV" && x.CODENTRADA == "S").FirstOrDefault();
            if (modelo == null || string.IsNullOrWhiteSpace(modelo.CODSALIDA))
                return 0.0;

            return double.Parse(modelo.CODSALIDA);
        }
        /// <summary>
        /// Actualiza el estado de la novedad despues de crear el consecutivo y el proceso 
        /// en modelo afiliaciones FOM
        /// </summary>
        /// <param name="novedad">Modelo Novedad</param>
        /// <returns>bool</returns>
        public bool ActualizarNovedadTFMContinuo(Novedad_MFM novedad)
        {
            // Marks the request Gestionada with a fresh FECHAESTADO. Returns false when the
            // request does not exist or nothing was written.
            var modelo = _contexto.Novedad_MFM.Where(x => x.CODNOVEDAD == novedad.CODNOVEDAD).FirstOrDefault();
            if (modelo != null)
            {
                modelo.CODESTADONOVEDAD = (decimal)EstadoNovedad.Gestionada;
                modelo.FECHAESTADO = DateTime.Now;
                return _contexto.SaveChanges() > 0;
            }
            return false;
        }
        /// <summary>
        /// Actualiza proceso de la novedad despues de crear el consecutivo y el proceso en modelo afiliaciones FOM
        /// </summary>
        /// <param name="codNovedad">Codigo de la novedad</param>
        /// <returns>bool</returns>
        public bool ActualizarProcesoNovedadTFM(decimal codNovedad)
        {
            // Moves the first matching step (GestionarNovedad in state Gestionada) to Aceptada.
            // Only FECHAMODIFICACION is stamped, and FECHA is left untouched. Returns false when
            // no such step exists.
            var modelo = _contexto.ProcesoNovedad_MFM.Where(x => x.CODNOVEDAD == codNovedad &&
                                                                 x.CODPROCESOPASO == (decimal)PasoProceso.GestionarNovedad &&
                                                                 x.CODESTADOPASO == (decimal)EstadoPasoNovedad.Gestionada).FirstOrDefault();
            if (modelo != null)
            {
                modelo.FECHAMODIFICACION = DateTime.Now;
                modelo.CODESTADOPASO = (decimal)EstadoPasoNovedad.Aceptada;
                return _contexto.SaveChanges() > 0;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Novedades a reportar a Hosvital
        /// </summary>
        /// <returns></returns>
        public List<Novedad_MFM> NovedadesParaReportarHosvital()
        {
           var fecha = DateTime.Now;
           // Reads the current time once. TruncateTime compares date parts in the database, so a
           // pending request whose effective date falls on today qualifies at any hour, while one
           // from an earlier day does not. Rows with no effective date fail the comparison and are
           // excluded.
           return _contexto.Novedad_MFM.Where(x => x.CODESTADONOVEDAD == (decimal)EstadoNovedad.PendienteEnHosvital && 
                (System.Data.Entity.Core.Objects.EntityFunctions.TruncateTime(x.FECHAEFECTIVARETIRO.Value) == System.Data.Entity.Core.Objects.EntityFunctions.TruncateTime(fecha))).ToList();
        }

        /// <summary>
        /// Actualiza la novedad a enviado en hosvital
        /// </summary>
        /// <param name="nov"></param>
        public void ActualizarNovedadReportada(Novedad_MFM nov)
        {
            // The entity must be tracked by _contexto, as the rows returned by this class's list
            // methods are. Changes to an entity from another context are not written by this
            // SaveChanges.
            nov.CODESTADONOVEDAD = (decimal)EstadoNovedad.Enviada;
            nov.FECHAESTADO = DateTime.Now;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Aplica la proteccion laboral a los beneficiarios de pensionados
        /// </summary>
        /// <param name="afiliadoCotizante"></param>
        public void ProteccionLaboralBeneficiarios(Afiliado_MFM afiliadoCotizante, DateTime fechaIniProt, decimal? cantDiasProtLAbPensiponados = 30)
        {
            // Changes only the cotizante's active beneficiaries. Each is deactivated and put under
            // labor protection from fechaIniProt to the date SumaDiasHabiles returns for the day
            // count. Convert.ToInt32 turns a null count into 0 and rounds fractions to the nearest
            // integer, halves to even. All rows are saved in one SaveChanges.
            var lista = _contexto.Afiliado_MFM.Where(x => x.CODAFILIADOREF == afiliadoCotizante.CODAFILIADO && x.ACTIVO == "1").ToList();
            foreach (var item in lista)
            {
                item.ACTIVO = "0";
                item.ESPROTECCIONLABORAL = "S";
                item.FECHAINIPROTECCIONLAB = fechaIniProt;
                item.FECHAFINPROTECCIONLAB = _utilidad.SumaDiasHabiles(1, fechaIniProt, Convert.ToInt32(cantDiasProtLAbPensiponados));
            }
            _contexto.SaveChanges();
        }


        #region Insert
        /// <summary>
        /// Inserta el error cuando no ha Hosvital
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <param name="mensaje"></param>
        public void InsertarNovedadError(decimal codNovedad, string mensaje)
        {
            // Error codes are numbered across all requests: the highest CODNOVEDADERROR plus one,
            // or 1 on an empty table.
            decimal consecutivo = 0;
            if (_contexto.NovedadError_MFM.Any())
                consecutivo = _contexto.NovedadError_MFM.Max(x => x.CODNOVEDADERROR);
            var erro = new NovedadError_MFM
            {
                CODNOVEDADERROR = consecutivo + 1,
                CODNOVEDAD = codNovedad,
                MENSAJE = mensaje,
                USUARIO = Motor.Certificado.Usuario,
                FECHA = DateTime.Now,
            };

            _contexto.NovedadError_MFM.Add(erro);

            _contexto.SaveChanges();
        }
        #endregion

        /// <summary>
        /// Metodo para crear el afiliado
        /// </summary>
        /// <param name="novedad">Modelo de la Novedad</param>
        /// <returns>El afiliado creado a partir de la novedad</returns>
        public Afiliado_MFM CrearAfiliado(Novedad_MFM novedad)
        {
            // Builds an unsaved affiliate from the request, with ACTIVO "1", no affiliation date
            // and CODAFILIADO left at its default. EditarAfiliado's first branch treats that
            // default as a new record. CODTIPOAFILIADO must have a value, because .Value throws
            // InvalidOperationException otherwise.
            var afiliado = new Afiliado_MFM()
            {
                CODTIPOAFILIADO = novedad.CODTIPOAFILIADO.Value,
                CODTIPODOCUMENTO = novedad.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = novedad.NUMERODOCUMENTO,
                ACTIVO = "1",
                FECHANACIMIENTO = novedad.FECHANACIMIENTO,
                CODCIUDADNACIMIENTO = novedad.CODCIUDADNACIMIENTO,
                CODPARENTESCO = novedad.CODPARENTESCO,
                TELEFONO = novedad.TELEFONO,
                CELULAR = novedad.CELULAR,
                DIRECCION = novedad.DIRECCION,
                GRUPOSANGUINEO = novedad.GRUPOSANGUINEO,
                CODCIUDADRESIDENCIA = novedad.CODCIUDADRESIDENCIA,
                EMAIL = novedad.EMAIL,
                NOMBRE1 = novedad.NOMBRE1,
                NOMBRE2 = novedad.NOMBRE2,
                APELLIDO1 = novedad.APELLIDO1,
                APELLIDO2 = novedad.APELLIDO2,
                CODESTADOCIVIL = novedad.CODESTADOCIVIL,
                CODSEXO = novedad.CODSEXO,
                CODTIPODISCAPACIDAD = novedad.CODTIPODISCAPACIDAD,
                CODGRADODISCAPACIDAD = novedad.CODGRADODISCAPACIDAD,
                FECHAAFILIACION = null,
                FECHADESAFILIACION = novedad.FECHADESAFILIACION,
                CODENTIDAD = novedad.CODENTIDAD
            };

            return afiliado;
        }
        /// <summary>
        /// Obtiene un modelo de afiliacion de la persona
        /// </summary>
        /// <param name="afiliadoBen"></param>
        /// <returns></returns>
        public Afiliado_MFM ObtenerNuevoAfiliado(Afiliado_MFM afiliadoBen)
        {
            // Copies the person's data into a new active row dated now, which EditarAfiliado
            // inserts under a fresh code. CODAFILIADO and FECHADESAFILIACION are not copied.
            // CODAFILIADOREF is kept only for non-cotizante types, so a beneficiary copy stays
            // attached to the same cotizante.
            var afiliadoCot = new Afiliado_MFM();

            afiliadoCot.CODTIPOAFILIADO = afiliadoBen.CODTIPOAFILIADO;
            afiliadoCot.CODTIPODOCUMENTO = afiliadoBen.CODTIPODOCUMENTO;
            afiliadoCot.NUMERODOCUMENTO = afiliadoBen.NUMERODOCUMENTO;
            afiliadoCot.ACTIVO = "1";
            afiliadoCot.FECHANACIMIENTO = afiliadoBen.FECHANACIMIENTO;
            afiliadoCot.CODCIUDADNACIMIENTO = afiliadoBen.CODCIUDADNACIMIENTO;
            afiliadoCot.CODPARENTESCO = afiliadoBen.CODPARENTESCO;
            afiliadoCot.TELEFONO = afiliadoBen.TELEFONO;
            afiliadoCot.CELULAR = afiliadoBen.CELULAR;
            afiliadoCot.DIRECCION = afiliadoBen.DIRECCION;
            afiliadoCot.GRUPOSANGUINEO = afiliadoBen.GRUPOSANGUINEO;
            afiliadoCot.CODCIUDADRESIDENCIA = afiliadoBen.CODCIUDADRESIDENCIA;
            afiliadoCot.EMAIL = afiliadoBen.EMAIL;
            afiliadoCot.NOMBRE1 = afiliadoBen.NOMBRE1;
            afiliadoCot.NOMBRE2 = afiliadoBen.NOMBRE2;
            afiliadoCot.APELLIDO1 = afiliadoBen.APELLIDO1;
            afiliadoCot.APELLIDO2 = afiliadoBen.APELLIDO2;
            afiliadoCot.CODESTADOCIVIL = afiliadoBen.CODESTADOCIVIL;
            afiliadoCot.CODSEXO = afiliadoBen.CODSEXO;
            afiliadoCot.CODTIPODISCAPACIDAD = afiliadoBen.CODTIPODISCAPACIDAD;
            afiliadoCot.CODGRADODISCAPACIDAD = afiliadoBen.CODGRADODISCAPACIDAD;
            if (afiliadoBen.CODTIPOAFILIADO != (decimal)Modelo.EnumFMTipoAfiliado.Cotizante)
                afiliadoCot.CODAFILIADOREF = afiliadoBen.CODAFILIADOREF;
            afiliadoCot.FECHAAFILIACION = DateTime.Now;
            afiliadoCot.CODENTIDAD = afiliadoBen.CODENTIDAD;
            afiliadoCot.ESPROTECCIONLABORAL = afiliadoBen.ESPROTECCIONLABORAL;

            return afiliadoCot;
        }

        /// <summary>
        /// Busca la lista de reglas para realizar el envio a Hosvital
        /// </summary>
        /// <returns></returns>
        public List<Modelo.ReglasHosvital_MPP> ListadoReglasHosvital()
        {
            // Returns the whole rules table, unfiltered.
            return _contexto.ReglasHosvital_MPP.ToList();
        }

        public Entidad_MH SeleccionarEntidadAsync(decimal codEntidad)
        {
            // Reads from the second context and returns null when no entity has that code.
            return _padreCotizanteContexto.Entidad_MH.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
        }

        /// <summary>
        /// Seleccionar la novedad con el cambio de codigo para cambiar de nuevo
        /// </summary>
        /// <param name="numeroDocNuevoCot"></param>
        /// <param name="codTipoDocNuevoCot"></param>
        /// <param name="numeroDocBene"></param>
        /// <param name="codtipodocBene"></param>
        public Novedad_MFM SeleccionarNovedadCAmbioBeneficiario(string numeroDocNuevoCot, decimal codTipoDocNuevoCot, string numeroDocBene, decimal codtipodocBene)
        {
            // Finds the derived request that Actualizar creates for a code change. Its new
            // document and its reference document both equal the new cotizante document, its type
            // is CambioDeCodigoReferenciaBen, and its own document matches the one given. The
            // highest CODNOVEDAD wins, and null is returned when there is none.
            return _contexto.Novedad_MFM.Where(x =>
            x.NUEVONUMERODOCUMENTO == numeroDocNuevoCot &&
            x.NUEVOCODTIPODOCUMENTO == codTipoDocNuevoCot &&
            x.NUMERODOCUMENTOREF == numeroDocNuevoCot &&
            x.CODTIPODOCUMENTOREF == codTipoDocNuevoCot &&
            x.CODTIPONOVEDAD == (decimal)(TipoNovedad.CambioDeCodigoReferenciaBen) &&
            x.NUMERODOCUMENTO == numeroDocBene &&
            x.CODTIPODOCUMENTO == codtipodocBene).OrderByDescending(x => x.CODNOVEDAD).FirstOrDefault();
        }
    }
}
