/*
 * Data access for requests (novedades) in the FM database: the search over the filter view, new
 * requests, errors, observations and service logs keyed one above the table's highest code, the
 * affiliate behind a request, and step-by-step state changes. Most writers load rows through
 * SeleccionarAsync, which keeps them tracked by _FMContexto, set fields and call SaveChangesAsync
 * at once, so any other pending change on that context is saved with them.
 * TransaccionSiguientePaso wraps the state change, the reasons and the affiliate save in one
 * database transaction. Callers needing a wider transaction open it with IniciarTransaccion and
 * close it with ConfirmarTransaccion or CancelarTransaccion.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Configuracion2_MH = FendaNo.Modelo.AH.Configuracion2_MH;

namespace FendaNo.BD.FM
{
    /// <summary>
    /// What the kept 002 callers (NovedadPrc, NovedadDocumentoPrc, PadreCotizantePrc) call on NovedadBD, written over the
    /// kept FendaNo.Modelo entities and the FM/PE contexts (NovedadBD.cs is of another version and stays out of the build).
    /// </summary>
    public partial class NovedadBD : BaseBD
    {
        /// <summary>
        /// Set by the constructors; request, affiliate, observation and log reads and writes go
        /// through this context unless a method is handed another.
        /// </summary>
        public readonly FMContexto _FMContexto;
        public readonly PEContexto _PEContexto;
        public readonly PEParticularContexto _PEParticularContexto;
        public IDbContextTransaction Transaction { get; set; }

        public NovedadBD(Motor motor) : base(motor)
        {
            _FMContexto = motor.FMContexto;
            _PEContexto = motor.PEContexto;
            // Both constructors open the particular PE context on the Motor's FM connection
            // string; only configuracionON_OFF reads from it.
            _PEParticularContexto = new PEParticularContexto(motor.CadenaConexionFM, motor.Settings);
        }

        public NovedadBD(Motor motor, string cadenaConexion) : base(motor)
        {
            // This constructor gives the FM context its own connection string, while the PE
            // context stays the Motor's.
            _FMContexto = new FMContexto(motor, cadenaConexion);
            _PEContexto = motor.PEContexto;
            _PEParticularContexto = new PEParticularContexto(motor.CadenaConexionFM, motor.Settings);
        }

        public async Task ActualizarProteccionLaboral(string numDoc, decimal codTipoDoc)
        {
            // The values are interpolated into the stored procedure call as parameters, not
            // spliced into the SQL text; the Motor's FM connection string goes in as the first
            // argument.
            var novedad = await _FMContexto.Database.ExecuteSqlInterpolatedAsync($"USP_M_FM_INSERTARPROTLABORAL {Motor.CadenaConexionFM},{codTipoDoc},{numDoc}");
        }

        public async Task ActualizarRespuestaHosvital(decimal codNovedad, string respuestaHosvital)
        {
            // The code must name an existing request: SeleccionarAsync gives null for an unknown
            // code, and the fields are set on the tracked row directly, so the save below writes
            // them.
            Novedad_MFM novedad = await SeleccionarAsync(codNovedad);
            novedad.RESPUESTAHOSVITAL = respuestaHosvital;
            novedad.FECHARESPUESTA = DateTime.Now;

            await _FMContexto.SaveChangesAsync();
        }

        /// <summary>
        /// Same tracked-row pattern as the method above; only the assigned user changes, with no
        /// date stamp.
        /// </summary>
        public async Task AsignarSustanciadorAsync(decimal codNovedad, string sustanciador)
        {
            Novedad_MFM novedad = await SeleccionarAsync(codNovedad);
            novedad.USUARIOASIGNADO = sustanciador;

            await _FMContexto.SaveChangesAsync();
        }

        public void IniciarTransaccion()
        {
            // The transaction lives in Transaction until ConfirmarTransaccion or
            // CancelarTransaccion; one of them must follow IniciarTransaccion, since both use
            // Transaction directly and then reset it to null so a new one can start.
            this.Transaction = _FMContexto.Database.BeginTransaction();
        }

        public void ConfirmarTransaccion()
        {
            // Saves made through _FMContexto since IniciarTransaccion become permanent here; the
            // transaction is then disposed and cleared.
            Transaction.Commit();
            Transaction.Dispose();
            Transaction = null;
        }

        public void CancelarTransaccion()
        {
            // Undoes every save made through _FMContexto since IniciarTransaccion, then disposes
            // and clears the transaction.
            Transaction.Rollback();
            Transaction.Dispose();
            Transaction = null;
        }

        /// <summary>
        /// Requests of the search, over the view NOVEDADFILTRO_VFM. A null or zero filter value leaves that field
        /// unfiltered; the dates bound FECHASOLICITUD (both ends inclusive).
        /// </summary>
        public async Task<List<NovedadBeneficiarioFiltroItem>> CargarFiltroAsync(NovedadBeneficiarioViewModel filtro,
            string usuarioAsignado)
        {
            // Unlike the parent-cotizante search in FMContexto, this one takes every novelty type
            // and applies no order, so rows come in whatever order the database returns.
            var resultado = _FMContexto.NovedadFiltro_MFM.AsQueryable();

            if (filtro.CODTIPONOVEDAD.HasValue && filtro.CODTIPONOVEDAD != 0)
                resultado = resultado.Where(x => x.CODTIPONOVEDAD == filtro.CODTIPONOVEDAD);
            if (filtro.CODESTADONOVEDAD.HasValue && filtro.CODESTADONOVEDAD != 0)
                resultado = resultado.Where(x => x.CODESTADONOVEDAD == filtro.CODESTADONOVEDAD);
            // TIPODOCUMENTO is tested against 0 only, so 0 means any document type.
            if (filtro.TIPODOCUMENTO != 0)
                resultado = resultado.Where(x => x.CODTIPODOCUMENTO == filtro.TIPODOCUMENTO);
            if (!string.IsNullOrWhiteSpace(filtro.NUMERODOCUMENTO))
                resultado = resultado.Where(x => x.NUMERODOCUMENTO == filtro.NUMERODOCUMENTO);
            if (filtro.FECHASOLICITUD.HasValue)
                resultado = resultado.Where(x => x.FECHASOLICITUD >= filtro.FECHASOLICITUD);
            if (filtro.FECHAFINSOLICITUD.HasValue)
                resultado = resultado.Where(x => x.FECHASOLICITUD <= filtro.FECHAFINSOLICITUD);
            if (!string.IsNullOrWhiteSpace(usuarioAsignado))
                resultado = resultado.Where(x => x.USUARIOASIGNADO == usuarioAsignado);

            // NumeroDocCotizante carries the view's NUMERODOCUMENTOREF.
            return await resultado.Select(x => new NovedadBeneficiarioFiltroItem
            {
                CodSolicitante = x.CODSOLICITANTE,
                Solicitante = x.SOLICITANTE,
                CodTipoNovedad = x.CODTIPONOVEDAD,
                CodNovedad = x.CODNOVEDAD,
                Nombre = x.NOMBREPERSONA,
                TipoSolicitante = x.TIPOSOLICITANTE,
                FechaSolicitud = x.FECHASOLICITUD,
                FechaRespuesta = x.FECHARESPUESTA,
                EstadoNovedad = x.ESTADONOVEDAD,
                TipoNovedad = x.TIPONOVEDAD,
                NumeroDocumento = x.NUMERODOCUMENTO,
                EstadoTramite = x.ESTADOTRAMITE,
                FalloJudicial = x.FALLOJUDICIAL,
                UsuarioAsignado = x.USUARIOASIGNADO,
                CodEstadoNovedad = x.CODESTADONOVEDAD,
                CodEntidad = x.CODENTIDAD,
                Entidad = x.ENTIDAD,
                NumeroDocCotizante = x.NUMERODOCUMENTOREF
            }).ToListAsync();
        }

        /// <summary>
        /// Saves the affiliate of the novelty in the FM affiliation table (AFILIADO_TFM): the row of the same code is
        /// updated, or the affiliate is added under the next code.
        /// </summary>
        public async Task EditarAfiliado(Afiliado_MFM afiliado, Novedad_MFM novedad, decimal codEntidad,
            bool esNovedadFutura = false)
        {
            // A code of 0 skips the lookup, so the affiliate is treated as new.
            Afiliado_MFM actual = afiliado.CODAFILIADO == 0 ? null
                : await _FMContexto.Afiliado_MFM.FirstOrDefaultAsync(x => x.CODAFILIADO == afiliado.CODAFILIADO);

            if (actual == null)
            {
                // The new key is the highest CODAFILIADO plus one, or 1 on an empty table: with
                // codes up to 41 the affiliate gets 42, replacing whatever code it came with,
                // including one that no row had.
                decimal codAfiliado = 1;
                if (await _FMContexto.Afiliado_MFM.AnyAsync())
                    codAfiliado = await _FMContexto.Afiliado_MFM.MaxAsync(x => x.CODAFILIADO) + 1;

                afiliado.CODAFILIADO = codAfiliado;
                // An affiliate with no entity takes the one passed in.
                if (afiliado.CODENTIDAD == 0)
                    afiliado.CODENTIDAD = codEntidad;
                _FMContexto.Afiliado_MFM.Add(afiliado);
            }
            else if (!ReferenceEquals(actual, afiliado))
            {
                // When the caller passed a different instance, its values are copied onto the
                // tracked row; when it passed the tracked row itself, its changes are already
                // tracked and only the save below is needed.
                _FMContexto.Entry(actual).CurrentValues.SetValues(afiliado);
            }

            // Called from TransaccionSiguientePaso, this save joins that method's open transaction
            // on the same context.
            await _FMContexto.SaveChangesAsync();
        }

        public LogServicioHosvital_MFM LogService(int codNovedad, string jsonReq, string jsonResp)
        {
            int consecutivo = 1; // inicializo en 1 en caso de que nose encuentre data en la tabla

            //Buscar el ultimo consecutivo
            var repo = _FMContexto.LogServiceHosvital;

            // IDLOG is the table's highest plus one, read when the log is built; nothing is saved
            // here, as GuardarLog adds and saves the log later.
            if (repo.Count() > 0)
            {
                consecutivo = repo.Max(x => x.IDLOG) + 1;
            }

            LogServicioHosvital_MFM log = new LogServicioHosvital_MFM()
            {
                IDLOG = consecutivo,
                FECHA = DateTime.Now,
                CODNOVEDAD = codNovedad,
                JSONREQHOSVITAL = jsonReq,
                JSONRESPHOSVITAL = jsonResp

            };

            return log;
        }

        public void GuardarLog(LogServicioHosvital_MFM log)
        {
            // Adds and saves synchronously on _FMContexto, so any other pending change of that
            // context is saved with the log.
            _FMContexto.LogServiceHosvital.Add(log);
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Records the contributor's labour-protection novelty (the fields the kept NOVEDAD_TFM holds).
        /// Returns null when the save reports no rows written.
        /// </summary>
        public async Task<Novedad_MFM> GuardarNovedadCotizanteProteccion(NovedadBeneficiarioViewModel novedadBeneficiario, string cadenaConexion = null)
        {
            // With a connection string, the request is written through a new context on it and its
            // code is taken from that same database; otherwise the class's context is used.
            FMContexto fmContexto = cadenaConexion != null ? new FMContexto(Motor, cadenaConexion) : _FMContexto;

            // Null codes from the view model become 0, a missing request date becomes now, and
            // FECHAESTADO is always now.
            Novedad_MFM novedad = new Novedad_MFM()
            {
                CODNOVEDAD = ObtenerConsecutivo(fmContexto),
                CODTIPONOVEDAD = novedadBeneficiario.CODTIPONOVEDAD ?? 0,
                CODTIPODOCUMENTO = novedadBeneficiario.TIPODOCUMENTO,
                NUMERODOCUMENTO = novedadBeneficiario.NUMERODOCUMENTO,
                CODTIPODOCUMENTOREF = novedadBeneficiario.CODTIPODOCUMENTOREF,
                NUMERODOCUMENTOREF = novedadBeneficiario.NUMERODOCUMENTOREF,
                CODENTIDAD = novedadBeneficiario.CODENTIDAD,
                CODEMPLEADO = novedadBeneficiario.CODEMPLEADO,
                NOMBRE1 = novedadBeneficiario.NOMBRE1,
                NOMBRE2 = novedadBeneficiario.NOMBRE2,
                APELLIDO1 = novedadBeneficiario.APELLIDO1,
                APELLIDO2 = novedadBeneficiario.APELLIDO2,
                FECHANACIMIENTO = novedadBeneficiario.FECHANACIMIENTO,
                CODSEXO = novedadBeneficiario.CODSEXO,
                TELEFONO = novedadBeneficiario.TELEFONO,
                CELULAR = novedadBeneficiario.CELULAR,
                DIRECCION = novedadBeneficiario.DIRECCIONCOMPLETA,
                EMAIL = novedadBeneficiario.EMAIL,
                CODESTADONOVEDAD = novedadBeneficiario.CODESTADONOVEDAD ?? 0,
                CODESTADOTRAMITE = novedadBeneficiario.CODESTADOTRAMITE ?? 0,
                CODTIPOSOLICITANTE = novedadBeneficiario.CODTIPOSOLICITANTE ?? 0,
                CODSOLICITANTE = novedadBeneficiario.CODSOLICITANTE ?? 0,
                SOLICITANTE = novedadBeneficiario.SOLICITANTE,
                USUARIOASIGNADO = novedadBeneficiario.USUARIOASIGNADO,
                FECHASOLICITUD = novedadBeneficiario.FECHASOLICITUD ?? DateTime.Now,
                FECHAINIPROTECCIONLAB = novedadBeneficiario.FECHAINICIAL,
                FECHAFINPROTECCIONLAB = novedadBeneficiario.FECHAFINAL,
                FECHAESTADO = DateTime.Now
            };

            fmContexto.Add(novedad);
            return await fmContexto.SaveChangesAsync() > 0 ? novedad : null;
        }

        /// <summary>
        /// Insertar una Novedad
        /// </summary>
        /// <param name="novedad"></param>
        public async Task<decimal> Insertar(Novedad_MFM novedad, FMContexto contexto = null)
        {
            // A null context falls back to the class's own; the key is read from the same context
            // the row is written to.
            if (contexto == null)
                contexto = _FMContexto;

            //obtner repositorio
            novedad.CODNOVEDAD = ObtenerConsecutivo(contexto);

            //guardar en la BD
            contexto.Add(novedad);
            await contexto.SaveChangesAsync();

            // Returns the code from ObtenerConsecutivo, which replaced any code the caller set:
            // with requests up to 500, the new one is 501.
            return novedad.CODNOVEDAD;
        }

        public async Task InsertarNovedadError(decimal codNovedad, string mensaje)
        {
            // The error key is the table's highest plus one, 1 on an empty table; the user is the
            // Motor's.
            decimal consecutivo = 0;
            if (_FMContexto.NovedadError_MFM.Any())
                consecutivo = _FMContexto.NovedadError_MFM.Max(x => x.CODNOVEDADERROR);
            NovedadError_MFM novedadError = new NovedadError_MFM
            {
                CODNOVEDADERROR = consecutivo + 1,
                CODNOVEDAD = codNovedad,
                MENSAJE = mensaje,
                USUARIO = Motor.Usuario,
                FECHA = DateTime.Now,
            };
            _FMContexto.NovedadError_MFM.Add(novedadError);
            await _FMContexto.SaveChangesAsync();
        }

        public async Task InsertarNovedadObservacionAsync(decimal codNovedad, string observacion, string usuario)
        {
            // The key is the highest CODOBSERVACION in the whole table plus one. An empty table starts at 1.
            decimal consecutivo = 0;

            if (await _FMContexto.NovedadObservacion_MFM.AnyAsync())
            {
                consecutivo = await _FMContexto.NovedadObservacion_MFM.MaxAsync(x => x.CODOBSERVACION);
            }

            // The user stored is the one passed in, not the Motor's.
            NovedadObservacion_MFM historico = new NovedadObservacion_MFM()
            {
                CODOBSERVACION = consecutivo + 1,
                CODNOVEDAD = codNovedad,
                OBSERVACION = observacion,
                USUARIO = usuario,
                FECHA = DateTime.Now
            };

            _FMContexto.Add(historico);
            await _FMContexto.SaveChangesAsync();
        }

        public async Task<List<NovedadObservacion_MFM>> SeleccionarNovedadObservacionAsync(decimal codNovedad)
        {
            // Observations of one request, in no set order; empty when it has none.
            return await _FMContexto.NovedadObservacion_MFM
                .Where(x => x.CODNOVEDAD == codNovedad)
                .ToListAsync();
        }

        public async Task<List<NovedadXEstado_M>> ObtenerNovedadXEstadoAsync()
        {
            //cargo toda la lista
            FMListaBD listaBD = new FMListaBD(this.Motor);
            // The state names come from the full state list; each group below looks its name up
            // there.
            var estadoNovedadLista = await listaBD.ObtenerListaAsync<EstadoNovedad_MFM>();

            // The total counts every request, whatever its state; when it is 0, an empty list
            // comes back, which also keeps the percentage below from dividing by zero.
            int total = await _FMContexto.Novedad_MFM.CountAsync();

            //Averigurar grafico por estado
            if (total > 0)
            {
                var lista = await _FMContexto.Novedad_MFM
                   .GroupBy(x => x.CODESTADONOVEDAD)
                   .Select(x => new NovedadXEstado_M()
                   {
                       CodEstadoNovedad = x.Key,
                       CantidadRegistros = x.Count()
                   }).ToListAsync();

                foreach (var item in lista)
                {
                    item.EstadoNovedad = estadoNovedadLista.FirstOrDefault(y => y.CODESTADONOVEDAD == item.CodEstadoNovedad).ESTADONOVEDAD;
                    // Cantidad is the state's share of all requests in percent: 2 of 8 requests
                    // gives 2 * 100 / 8 = 25.
                    item.Cantidad = item.CantidadRegistros * 100 / total;
                }

                return lista;
            }
            else
            {
                return new List<NovedadXEstado_M>();
            }
        }

        /// <summary>
        /// Tracked read; null when no request has the code.
        /// </summary>
        public async Task<Novedad_MFM> SeleccionarAsync(decimal codNovedad)
        {
            return await _FMContexto.Novedad_MFM
                .Where(x => x.CODNOVEDAD == codNovedad)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Reads the entity from the PE context, not the FM one.
        /// </summary>
        public async Task<Entidad_MH> SeleccionarEntidadAsync(decimal codEntidad)
        {
            return await _PEContexto.Entidad_MH.FirstOrDefaultAsync(x => x.CODENTIDAD == codEntidad);
        }

        /// <summary>
        /// Synchronous lookup. Returns null when not found.
        /// </summary>
        public Novedad_MFM SeleccionarNovedad(decimal codNovedad)
        {
            return _FMContexto.Novedad_MFM.Where(x => x.CODNOVEDAD == codNovedad).FirstOrDefault();
        }

        /// <summary>
        /// Latest type-2 novedad (change of the contributor a beneficiary refers to) for this beneficiary and
        /// referenced document. Returns null if none.
        /// </summary>
        public async Task<Novedad_MFM> SeleccionarNovedadCAmbioBeneficiario(string numeroDocNuevoCot, decimal codTipoDocNuevoCot,
            string numeroDocBene,decimal codtipodocBene)
        {
            return await _FMContexto.Novedad_MFM
                .Where(x => x.CODTIPONOVEDAD == 2 && x.NUMERODOCUMENTOREF == numeroDocNuevoCot &&
                x.CODTIPODOCUMENTOREF == codTipoDocNuevoCot && x.NUMERODOCUMENTO == numeroDocBene &&
                x.CODTIPODOCUMENTO == codtipodocBene)
                .OrderByDescending(o => o.FECHASOLICITUD)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Latest type-7 novedad (withdrawal) for this beneficiary and referenced document. Returns null if none.
        /// </summary>
        public async Task<Novedad_MFM> SeleccionarUltimaNovedadRertiro(string numeroDocBene, decimal codtipodocBene,
            string numDoccot, decimal codTipodocRef)
        {
            return await _FMContexto.Novedad_MFM
                .Where(x => x.CODTIPONOVEDAD == 7 && x.NUMERODOCUMENTOREF == numDoccot &&
                x.CODTIPODOCUMENTOREF == codTipodocRef && x.NUMERODOCUMENTO == numeroDocBene &&
                x.CODTIPODOCUMENTO == codtipodocBene)
                .OrderByDescending(o => o.FECHASOLICITUD)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Looks the affiliate up by document number and returns its code, or 0 when no affiliate
        /// has that number.
        /// </summary>
        public async Task<decimal> TraerCodAfiliado(string numeroDocumento, decimal? codTipoDocumento)
        {
            return await _FMContexto.Afiliado_M
                .Where(x => x.NUMERODOCUMENTO == numeroDocumento).Select(x => x.CODAFILIADO)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Only an active contributor (type 1) matches. Returns null when nothing matches.
        /// </summary>
        public async Task<NovedadBeneficiarioViewModel> TraerCotizanteProtXDocumento(string numDoc)
        {
            var resultado = from afiliado in _FMContexto.Afiliado_M
                            where afiliado.NUMERODOCUMENTO == numDoc
                            && afiliado.CODTIPOAFILIADO == 1  //COTIZANTE
                            && afiliado.ACTIVO == "1" //ACTIVO
                            select new NovedadBeneficiarioViewModel()
                            {
                                CODAFILIADO = afiliado.CODAFILIADO,
                                TIPODOCUMENTO = afiliado.CODTIPODOCUMENTO,
                                NUMERODOCUMENTO = afiliado.NUMERODOCUMENTO,
                                NOMBRE1 = afiliado.NOMBRE1,
                                NOMBRE2 = afiliado.NOMBRE2,
                                APELLIDO1 = afiliado.APELLIDO1,
                                APELLIDO2 = afiliado.APELLIDO2,
                                TELEFONO = afiliado.TELEFONO,
                                CELULAR = afiliado.CELULAR,
                                EMAIL = afiliado.EMAIL,
                                DIRECCIONCOMPLETA = afiliado.DIRECCION,
                                CODENTIDAD = afiliado.CODENTIDAD
                            };

            // Takes the first match; with several active contributor rows for one number, which
            // one comes back is not set by any order.
            return await resultado.FirstOrDefaultAsync();
        }

        public async Task<IEnumerable<NovedadFiltro_MFM>> TraerListadoNovedades(string codEmpleado)
        {
            // The text is converted before the query: null gives 0, and text that is not a number
            // throws FormatException.
            decimal codigo = Convert.ToDecimal(codEmpleado);
            return await _FMContexto.NovedadFiltro_MFM.Where(x => x.CODEMPLEADO == codigo).ToListAsync();
        }

        public async Task<Afiliado_M> TraerfiliadoXDocumento(string numDoc, decimal codTipoDoc)
        {
            // Null when no affiliate has both the number and the type.
            return await _FMContexto.Afiliado_M.Where(x => x.NUMERODOCUMENTO == numDoc
                 && x.CODTIPODOCUMENTO == codTipoDoc).FirstOrDefaultAsync();
        }

        /// <summary>
        /// * CONTROL DE TRANSACCIONES
        /// Esta funcion es unicamente para controlar la entrada y salida de estados por parte de novedad
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <param name="codEstadoNovedad"></param>
        /// <param name="afiliado"></param>
        /// <param name="codEstadoPaso"></param>
        /// <param name="codEntidad"></param>
        /// <param name="codMotivo"></param>
        /// <param name="motivoDescripcion"></param>
        /// <param name="esNovedadFutura"></param>
        /// <returns></returns>
        public async Task TransaccionSiguientePaso(decimal codNovedad, decimal? codEstadoNovedad,
            Afiliado_MFM afiliado,
            decimal codEstadoPaso, decimal codEntidad,
            decimal? codMotivo, string motivoDescripcion = null,
            bool esNovedadFutura = false)
        {
            // The transaction covers every save below on _FMContexto; leaving the block without
            // reaching Commit, for example on an exception, disposes it uncommitted and rolls
            // those saves back.
            using (var transaction = _FMContexto.Database.BeginTransaction())
            {
                // The request is read tracked inside the transaction; a state change or a reason
                // code needs it to exist, since its fields are set directly.
                Novedad_MFM novedad = await SeleccionarAsync(codNovedad);

                if (codEstadoNovedad.HasValue)
                    //editar estado de la novedad
                    await ActualizarEstadoNovedad(novedad, codEstadoNovedad.Value);

                // Step 4 stores a rejection reason and step 3 a return reason, and only when a
                // reason code is given. A step with no code records the state change alone.
                // (the kept NOVEDAD_TFM holds both reasons on the novelty row)
                if (codMotivo.HasValue && codEstadoPaso == 4)
                {
                    novedad.CODMOTIVO = codMotivo;
                    novedad.MOTIVODESCRIPCION = motivoDescripcion;
                    await _FMContexto.SaveChangesAsync();
                }

                if (codMotivo.HasValue && codEstadoPaso == 3)
                {
                    novedad.CODMOTIVODEVOLUCION = codMotivo;
                    novedad.MOTIVODEVOLUCIONDESCRIPCION = motivoDescripcion;
                    await _FMContexto.SaveChangesAsync();
                }

                // Step 2 saves the affiliate: a type-1 affiliate gets CODAFILIADOREF 0, and the
                // save is skipped when the setting APAGARVERSHOSVI is exactly "S". afiliado must
                // not be null at this step.
                if (codEstadoPaso == 2)
                {
                    if (afiliado.CODTIPOAFILIADO == 1)
                        afiliado.CODAFILIADOREF = 0;

                    UtilBD util = new UtilBD(Motor);
                    var apagar = await util.CargarConfiguracion("APAGARVERSHOSVI");

                    if (apagar != "S")
                        await EditarAfiliado(afiliado, novedad, codEntidad, esNovedadFutura);
                }

                // The commit comes only after every step, so the state, the reasons and the
                // affiliate are written together.
                transaction.Commit();
            }
        }

        public async Task ActualizarEstadoNovedad(Novedad_MFM novedad, decimal codEstadoNovedad)
        {
            // Both FECHAESTADO and FECHARESPUESTA get the same current time, and the save follows
            // at once; the row must be tracked by _FMContexto for the save to reach it.
            novedad.CODESTADONOVEDAD = codEstadoNovedad;
            novedad.FECHAESTADO = DateTime.Now;
            novedad.FECHARESPUESTA = DateTime.Now;

            await _FMContexto.SaveChangesAsync();
        }

        /// <summary>
        /// Reads setting CONFIG6424 from the particular PE context; First throws when that row is
        /// missing, and only exactly "S" gives true.
        /// </summary>
        public bool configuracionON_OFF()
        {
            //obtener la configuracion
            var configuracion = _PEParticularContexto.Configuracion2_MH
            .Where(x => x.CODCONFIGURACION.Equals("CONFIG6424")).First();
            return configuracion.CONFIGURACION.Equals("S");
        }

        /// <summary>
        /// The next request code is the highest CODNOVEDAD plus one, or 1 on an empty table, read
        /// from the given context or the class's own; it is only read, so the insert that uses it
        /// must follow on that context.
        /// </summary>
        public decimal ObtenerConsecutivo(FMContexto contexto = null)
        {
            if (contexto == null)
                contexto = _FMContexto;

            //obtner repositorio
            decimal consecutivo = 0;

            //buscar el consecutivo
            if (contexto.Novedad_MFM.Any())
            {
                consecutivo = contexto.Novedad_MFM.Max(x => x.CODNOVEDAD);
            }

            return consecutivo + 1;
        }
        /// <summary>
        /// Same as the other overload, but saves through the given context, which must be the one
        /// tracking the row.
        /// </summary>
        public async Task ActualizarEstadoNovedad(FMContexto contexto, Novedad_MFM novedad, decimal codEstadoNovedad)
        {
            novedad.CODESTADONOVEDAD = codEstadoNovedad;
            novedad.FECHAESTADO = DateTime.Now;
            novedad.FECHARESPUESTA = DateTime.Now;

            await contexto.SaveChangesAsync();
        }

        public async Task<Entidad_MH> SeleccionarEntidadQueUsaAPI()
        {
            // The first entity marked USARAPI "S"; with several so marked, which one comes back is
            // not set by any order.
            return await _FMContexto.Entidad_MH
                .Where(x => x.USARAPI == "S").FirstOrDefaultAsync();
        }
    }
}
