/*
 * Data-access class for "novedades" (change requests on affiliates): it reads, creates and updates
 * them and their observations, rejection and return reasons, error rows and service logs. It also
 * pushes approved changes onto affiliate records. It works through three EF Core contexts: FM
 * holds the novedades, PE holds the affiliates, and a separate context reads configuration flags.
 * Some queries go to stored procedures through RepositorioBase instead of the contexts. Most
 * inserts take their new key by reading the table's current maximum and adding one.
 * TransaccionSiguientePaso is the main workflow entry: inside an FM transaction it changes the
 * state, stores a reason and, for step 2, edits the affiliate. IniciarTransaccion,
 * ConfirmarTransaccion and CancelarTransaccion let callers wrap several calls in one FM
 * transaction of their own.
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
    public partial class NovedadBD : BaseBD
    {
        /// <summary>
        /// Context for novedades, observations, reasons, roles and logs; every SaveChangesAsync on
        /// it below persists whatever that context is tracking at that moment.
        /// </summary>
        public readonly FMContexto _FMContexto;
        /// <summary>
        /// Affiliate context taken from the Motor, so its pending changes are shared with other
        /// code using the same Motor.
        /// </summary>
        public readonly PEContexto _PEContexto;
        /// <summary>
        /// Always a fresh instance on the FM connection string; it is read only by
        /// configuracionON_OFF.
        /// </summary>
        public readonly PEParticularContexto _PEParticularContexto;
        /// <summary>
        /// Caller-managed transaction; it is null until IniciarTransaccion runs and is reset to
        /// null after it is confirmed or cancelled.
        /// </summary>
        public IDbContextTransaction Transaction { get; set; }

        /// <summary>
        /// Uses the Motor's own FM and PE contexts, so this class shares change tracking with the
        /// rest of the code that holds that Motor.
        /// </summary>
        public NovedadBD(Motor motor) : base(motor)
        {
            _FMContexto = motor.FMContexto;
            _PEContexto = motor.PEContexto;
            _PEParticularContexto = new PEParticularContexto(motor.CadenaConexionFM, motor.Settings);
        }

        /// <summary>
        /// Builds a private FM context on the given connection string, so novedad work can target
        /// another FM database; the PE context is still the Motor's shared one.
        /// </summary>
        public NovedadBD(Motor motor, string cadenaConexion) : base(motor)
        {
            _FMContexto = new FMContexto(motor, cadenaConexion);
            _PEContexto = motor.PEContexto;
            _PEParticularContexto = new PEParticularContexto(motor.CadenaConexionFM, motor.Settings);
        }

        /// <summary>
        /// Eager-loads the detail collection, so callers can read the details without a second
        /// query; returns null when the code does not exist.
        /// </summary>
        public async Task<Novedad_MFM> SeleccionarAsync(decimal codNovedad)
        {
            return await _FMContexto.Novedad_MFM
                .Include(x => x.DETALLENOVEDAD_MFM)
                .Where(x => x.CODNOVEDAD == codNovedad)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns one row per novedad state with its count and its share of all novedades; an
        /// empty table yields an empty list, which also keeps the division below from running with
        /// a zero total.
        /// </summary>
        public async Task<List<NovedadXEstado_M>> ObtenerNovedadXEstadoAsync()
        {
            //cargo toda la lista
            FMListaBD listaBD = new FMListaBD(this.Motor);
            // State names come from the catalogue list and are matched to the grouped codes in
            // memory after the grouping query.
            var estadoNovedadLista = await listaBD.ObtenerListaAsync<EstadoNovedad_MFM>();

            int total = await _FMContexto.Novedad_MFM.CountAsync();

            //Averigurar grafico por estado
            if (total > 0)
            {
                // Grouping and counting run in the database, so only one row per distinct state
                // code comes back.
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
                    // The count is multiplied by 100 before dividing by the total, so small groups
                    // do not shrink to zero; for example, 3 of 7 novedades gives 300 / 7.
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
        /// Runs the filter stored procedure; each optional filter left null is sent as DBNull so
        /// the procedure receives SQL NULL for it, while the session user is always sent.
        /// </summary>
        public async Task<List<NovedadBeneficiarioFiltroItem>> CargarFiltroAsync(NovedadBeneficiarioViewModel filtro,
            string usuarioAsignado)
        {
            List<SqlParameter> parameters = new List<SqlParameter>()
            {
               new SqlParameter("@TIPONOVEDAD", filtro.CodTipoNovedad == null ? DBNull.Value : filtro.CodTipoNovedad),
               new SqlParameter("@CODESTADONOVEDAD", filtro.CodEstadoNovedad == null ? DBNull.Value : filtro.CodEstadoNovedad),
               new SqlParameter("@TIPODOC", filtro.TipoDoc == null ? DBNull.Value : filtro.TipoDoc),
               new SqlParameter("@NUMEROID", filtro.NumeDoc == null ? DBNull.Value : filtro.NumeDoc),
               new SqlParameter("@FECHAINICIO", filtro.FechaInicio == null ? DBNull.Value : filtro.FechaInicio),
               new SqlParameter("@FECHAFIN", filtro.FechaFin == null ? DBNull.Value : filtro.FechaFin),
               new SqlParameter("@USUARIOASIGNADO", usuarioAsignado == null ? DBNull.Value : usuarioAsignado),
               new SqlParameter("@USUARIOSESION", Motor.Usuario),
            };

            return await RepositorioBase.ObtenerRepositorioConsultaAsync<NovedadBeneficiarioFiltroItem>(
                   Motor.CadenaConexionFM, "[dbo].[USP_M_Novedad_FILTRO]", parameters);;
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
            // The FM transaction covers every FM save made by the steps below; if any awaited step
            // throws, Commit is never reached and disposing the transaction rolls it back.
            using (var transaction = _FMContexto.Database.BeginTransaction())
            {
                Novedad_MFM novedad = await SeleccionarAsync(codNovedad);

                // The state changes only when a new state is supplied; with null the novedad keeps
                // its current state and the other steps still run.
                if (codEstadoNovedad.HasValue)
                    //editar estado de la novedad
                    await ActualizarEstadoNovedad(novedad, codEstadoNovedad.Value);

                // Step 4 with a reason code records a rejection reason, and step 3 with a reason
                // code records a return reason; without a reason code neither is written.
                if (codMotivo.HasValue && codEstadoPaso == 4)
                    await GuardarMotivoRechazo(codMotivo, motivoDescripcion, codNovedad);

                if (codMotivo.HasValue && codEstadoPaso == 3)
                    await GuardarMotivoDevolucion(codMotivo, motivoDescripcion, codNovedad);

                // Only step 2 touches the affiliate, so afiliado must be non-null for that step;
                // the other steps never read it.
                if (codEstadoPaso == 2)
                {
                    // For affiliate type 1 the reference affiliate code is cleared to 0 before the
                    // affiliate is edited.
                    if (afiliado.CODTIPOAFILIADO == 1)
                        afiliado.CODAFILIADOREF = 0;

                    UtilBD util = new UtilBD(Motor);
                    // When the configuration value APAGARVERSHOSVI equals "S", the affiliate edit
                    // is skipped, but the state change and reasons are still committed.
                    var apagar = await util.CargarConfiguracion("APAGARVERSHOSVI");

                    if (apagar != "S")
                        await EditarAfiliado(afiliado, novedad, codEntidad, esNovedadFutura);
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Sets the new state and stamps both the state date and the response date with the same
        /// local time, then saves everything the shared FM context is tracking.
        /// </summary>
        public async Task ActualizarEstadoNovedad(Novedad_MFM novedad, decimal codEstadoNovedad)
        {
            novedad.CODESTADONOVEDAD = codEstadoNovedad;
            novedad.FECHAESTADO = DateTime.Now;
            novedad.FECHARESPUESTA = DateTime.Now;

            await _FMContexto.SaveChangesAsync();
        }

        /// <summary>
        /// Same update as the overload above, but it saves through the given context; use it when
        /// the novedad was loaded by a context other than _FMContexto.
        /// </summary>
        public async Task ActualizarEstadoNovedad(FMContexto contexto, Novedad_MFM novedad, decimal codEstadoNovedad)
        {
            novedad.CODESTADONOVEDAD = codEstadoNovedad;
            novedad.FECHAESTADO = DateTime.Now;
            novedad.FECHARESPUESTA = DateTime.Now;

            await contexto.SaveChangesAsync();
        }


        /// <summary>
        /// Applies an approved novedad to the affiliate records, choosing the action by novedad
        /// type; a type that matches no case below leaves the affiliate unchanged.
        /// </summary>
        public async Task EditarAfiliado(Afiliado_MFM afiliado, Novedad_MFM novedad, decimal codEntidad,
            bool esNovedadFutura = false)
        {
            //Informar a LQS
            AfiliadoBD afiliadoBD = new AfiliadoBD(Motor);

            // A future novedad of type 6 is not applied through the switch; it goes to
            // EfectuarToAfiliadoNovedad with subtype 63 and code 6, using 0 when the beneficiary
            // code is null.
            if (esNovedadFutura && novedad.CODTIPONOVEDAD == 6)
            {
                //Se Agrega la funciona para transformar la novedad de Futura a Fallecido
                int codigoFallecido = 6;
                int codigoSubTipoNovedad = 63;

                var resultado = await afiliadoBD.EfectuarToAfiliadoNovedad(novedad.CODAFILIADO_BENEFICIARIO ?? 0,
                                codigoSubTipoNovedad, codigoFallecido);
            }
            else
            {
                //cambiar el estado en LQS
                switch (novedad.CODTIPONOVEDAD)
                {
                    // Type 8 calls EfectuarToAfiliado with 0, the same call used for types 1, 3, 9
                    // and 10 below.
                    case 8:
                        await afiliadoBD.EfectuarToAfiliado(afiliado, 0);
                        break;
                    // Types 2 and 7 set the affiliate's state to 1.
                    case 2:
                    case 7:
                        await afiliadoBD.CambiasEstadoByAfiliado(afiliado, 1);
                        break;
                    // For type 6 the death date is taken from the novedad's retirement date and
                    // saved in PE before the state change is requested, so the state change runs
                    // after the date is already stored.
                    case 6:
                        afiliado.FECHAMUERTE = novedad.FECHARETIRO;
                        await _PEContexto.SaveChangesAsync();
                        await afiliadoBD.CambiasEstadoByAfiliado(afiliado, novedad.ESTADO);
                        break;
                    // For type 5 the state comes from the novedad, then every active disability
                    // detail (CODESTADO 1) of the affiliate is set to 2 with a fixed note, and
                    // each row is saved as it changes.
                    case 5:
                        await afiliadoBD.CambiasEstadoByAfiliado(afiliado, novedad.ESTADO);
                        var auxBeneficio = _PEContexto.DetalleDiscapacidad_MP.
                                Where(x => x.CODAFILIADO == afiliado.CODAFILIADO && x.CODESTADO == 1).ToList();
                        foreach (var discapacidad in auxBeneficio)
                        {
                            discapacidad.CODESTADO = 2;
                            discapacidad.OBSERVACIONES = "ACTUALIZADO ANTES POR SINCRONIZADOR o NOVEDAD DE RETIRO DE BENEFICIARIO";
                            await _PEContexto.SaveChangesAsync();
                        }
                        break;
                    // Type 4 first retires every affiliate whose cotizante is this affiliate and
                    // then calls EfectuarToAfiliado on the cotizante, so dependants are handled
                    // before their cotizante.
                    case 4:
                        //capturar afiliados a ese afiliado 
                        IEnumerable<Afiliado_MP> hijosByCotizante = await _PEContexto.Afiliado_MP.Where(x => x.CODAFILIADOCOTIZANTE == afiliado.CODAFILIADO).ToListAsync();

                        foreach (var hijo in hijosByCotizante)
                        {
                            // The dependant's retirement date is the novedad's entry date when it
                            // has one, otherwise its retirement date; the reason, note, user, time
                            // and employer entity are copied onto each dependant.
                            hijo.FECHARETIRO = novedad.FECHAINGRESO ?? novedad.FECHARETIRO;
                            hijo.CODMOTIVORETIRO = novedad.CODMOTRETIROESTADO;
                            hijo.OBSERVACIONES = novedad.DESMOTRETIROESTADO;
                            hijo.FECHAACTIVACIONPENDIENTE = null;
                            hijo.FECHAREGISTROOPERACION = DateTime.Now;
                            hijo.USUARIOREGISTROOPERACION = Motor.Usuario;
                            hijo.CODINSTITUCIONDESEMPLEADOR = codEntidad;

                            //CAMBIAR AFILIADO POR AFILIACION
                            await afiliadoBD.CambiasEstadoByAfiliado(hijo, 0);
                        }
                        await afiliadoBD.EfectuarToAfiliado(afiliado, 0);
                        break;
                    // Types 3, 1, 9 and 10 share the same EfectuarToAfiliado call with 0.
                    case 3:
                    case 1:
                    case 9:
                    case 10:
                        await afiliadoBD.EfectuarToAfiliado(afiliado, 0);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns every observation of the novedad, in no specified order; it returns an empty
        /// list when there are none.
        /// </summary>
        public async Task<List<NovedadObservacion_MFM>> SeleccionarNovedadObservacionAsync(decimal codNovedad)
        {
            return await _FMContexto.NovedadObservacion_MFM
                .Where(x => x.CODNOVEDAD == codNovedad)
                .ToListAsync();
        }

        /// <summary>
        /// The new key is the table-wide maximum plus one, or 1 when the table is empty; for
        /// example, with a current maximum of 41 the new observation gets 42.
        /// </summary>
        public async Task InsertarNovedadObservacionAsync(decimal codNovedad, string observacion, string usuario)
        {
            decimal consecutivo = 0;

            if (await _FMContexto.NovedadObservacion_MFM.AnyAsync())
            {
                consecutivo = await _FMContexto.NovedadObservacion_MFM.MaxAsync(x => x.CODNOVEDADOBSERVACION);
            }

            NovedadObservacion_MFM historico = new NovedadObservacion_MFM()
            {
                CODNOVEDADOBSERVACION = consecutivo + 1,
                CODNOVEDAD = codNovedad,
                OBSERVACION = observacion,
                USUARIO = usuario
            };

            _FMContexto.Add(historico);
            await _FMContexto.SaveChangesAsync();
        }

        /// <summary>
        /// Stores the response text and stamps the response time; it relies on the novedad
        /// existing, since SeleccionarAsync returns null otherwise.
        /// </summary>
        public async Task ActualizarRespuestaHosvital(decimal codNovedad, string respuestaHosvital)
        {
            Novedad_MFM novedad = await SeleccionarAsync(codNovedad);
            novedad.RESPUESTAHOSVITAL = respuestaHosvital;
            novedad.FECHARESPUESTA = DateTime.Now;

            await _FMContexto.SaveChangesAsync();
        }


        /// <summary>
        /// Looks up by document number only and returns the affiliate code; when nothing matches,
        /// FirstOrDefaultAsync on a decimal projection returns 0.
        /// </summary>
        public async Task<decimal> TraerCodAfiliado(string numeroDocumento, decimal? codTipoDocumento)
        {
            return await _PEContexto.Afiliado_MP
                .Where(x => x.NUMEROIDENTIFICACION == numeroDocumento).Select(x => x.CODAFILIADO)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Comprueba si el usuario es coordinador de afiliaciones
        /// </summary>
        /// <param name="usuario"></param>
        /// <param name="rol"></param>
        public void TieneRolCoordinador(string usuario, string rol)
        {
            // Throws ApplicationException when the user lacks this exact role; when the role is
            // found it returns without a value.
            RolUsuario_MH rolUsuario = _FMContexto.RolUsuario_MH
                .Where(x => x.USUARIO == usuario && x.ROL == rol)
                .FirstOrDefault();

            if (rolUsuario == null)
                throw new ApplicationException("No es coordinador de afiliaciones");
        }

        /// <summary>
        /// Comprueba si el usuario tiene los roles que se envían en la lista
        /// </summary>
        /// <param name="usuario"></param>
        /// <param name="rolesABuscar"></param>
        public bool TieneRol(string usuario, List<string> rolesABuscar)
        {
            // Returns true when the user has at least one of the listed roles; with an empty list
            // nothing can match, so the result is false.
            RolUsuario_MH rolUsuario = _FMContexto.RolUsuario_MH
                .Where(x => x.USUARIO == usuario && rolesABuscar.Contains(x.ROL)).FirstOrDefault();

            if (rolUsuario == null)
                return false;

            return true;
        }

        /// <summary>
        /// Saves the assigned employee code onto the novedad through the shared FM context.
        /// </summary>
        public async Task AsignarSustanciadorAsync(decimal codNovedad, string sustanciador)
        {
            Novedad_MFM novedad = await SeleccionarAsync(codNovedad);
            novedad.CODEMPLEADOSUSTANCIADOR = sustanciador;

            await _FMContexto.SaveChangesAsync();
        }

        /// <summary>
        /// Passes the employee code to a stored procedure and maps each returned row to
        /// NovedadFiltro_MFM.
        /// </summary>
        public async Task<IEnumerable<NovedadFiltro_MFM>> TraerListadoNovedades(string codEmpleado)
        {
            List<SqlParameter> parameters = new List<SqlParameter>()
            {
               new SqlParameter("P_CODEMPLEADO",codEmpleado),
               new SqlParameter("P_NOMBRE", "")
            };

            return await RepositorioBase.ObtenerRepositorioConsultaAsync<NovedadFiltro_MFM>(Motor.CadenaConexionFM,
                "USP_M_FM_CONSULTARUSUARIOS", parameters);
        }

        /// <summary>
        /// Both the document number and the document type must match; returns null when no
        /// affiliate does.
        /// </summary>
        public async Task<Afiliado_M> TraerfiliadoXDocumento(string numDoc, decimal codTipoDoc)
        {
            return await _PEContexto.Afiliado_M.Where(x => x.NUMEROIDENTIFICACION.Equals(numDoc)
                 && x.CODTIPODOCUMENTO == codTipoDoc).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Adds a rejection reason linked to the novedad, with a key equal to the current maximum
        /// CODMOTIVORECHAZO plus one, or 1 when the repository is empty.
        /// </summary>
        public async Task GuardarMotivoRechazo(decimal? codMotivo, string motivoDescripcion, decimal codNovedad)
        {
            //obtner repositorio
            var repMotivoRechazo = _FMContexto.RepositorioComando<MotivoRechazo_MFM>();

            //buscar el consecutivo
            decimal consecutivo = 0;
            if (repMotivoRechazo.Any())
            {
                consecutivo = repMotivoRechazo.Max<decimal>("CODMOTIVORECHAZO");
            }

            //objecto a insertar en la bd
            MotivoRechazo_MFM motivo = new MotivoRechazo_MFM()
            {
                CODMOTIVORECHAZO = consecutivo + 1,
                CODTIPODEVRECHMOTIVO = codMotivo,
                CODNOVEDAD = Convert.ToDecimal(codNovedad),
                DESMOTIVO = motivoDescripcion
            };

            //guardar en la BD
            await repMotivoRechazo.InsertarAsync(motivo);
            // Saving through the shared FM context means that, when called from
            // TransaccionSiguientePaso, this insert is part of that transaction.
            await _FMContexto.GuardarCambiosAsync();
        }

        /// <summary>
        /// Same pattern as GuardarMotivoRechazo, applied to the return-reason table and its
        /// CODMOTIVODEVOLUCION key.
        /// </summary>
        public async Task GuardarMotivoDevolucion(decimal? codMotivo, string motivoDescripcion, decimal codNovedad)
        {
            //obtner repositorio
            var repMotivoRechazo = _FMContexto.RepositorioComando<MotivoDevolucion_MFM>();

            //buscar el consecutivo
            decimal consecutivo = 0;
            if (repMotivoRechazo.Any())
            {
                consecutivo = repMotivoRechazo.Max<decimal>("CODMOTIVODEVOLUCION");
            }

            //objecto a insertar en la bd
            MotivoDevolucion_MFM motivo = new MotivoDevolucion_MFM()
            {
                CODMOTIVODEVOLUCION = consecutivo + 1,
                CODTIPODEVRECHMOTIVO = codMotivo,
                CODNOVEDAD = Convert.ToDecimal(codNovedad),
                DESMOTIVO = motivoDescripcion
            };

            //guardar en la BD
            await repMotivoRechazo.InsertarAsync(motivo);
            // Persists the return reason through the shared FM context, so inside
            // TransaccionSiguientePaso it commits or rolls back together with the state change.
            await _FMContexto.GuardarCambiosAsync();
        }

        /// <summary>
        /// Finds an active cotizante (type 1, state 1) by document number, joins its document type
        /// and its employer by entity code plus identification type, and maps the first match to a
        /// view model; returns null when none matches.
        /// </summary>
        public async Task<NovedadBeneficiarioViewModel> TraerCotizanteProtXDocumento(string numDoc)
        {
            var resultado = from tipoDoca in _FMContexto.TipoDocumento_MN
                            join afiliado in _PEContexto.Afiliado_M on tipoDoca.CODTIPODOCUMENTO equals afiliado.CODTIPODOCUMENTO
                            join afiliadoPlanta in _PEContexto.AfiliadoPlanta_MP on new { PK_COD_EMPRESA_PER = afiliado.CODENTIDADPLANTA, PK_NUM_NIT_EMP = afiliado.TIPOIDENTENTIDADPLANTA } equals new { PK_COD_EMPRESA_PER = (decimal)afiliadoPlanta.COD_EMPRESA, PK_NUM_NIT_EMP = afiliadoPlanta.NUM_NIT_EMPRESA }
                            where afiliado.NUMEROIDENTIFICACION == numDoc
                            && afiliado.CODTIPOAFILIADO == 1  //COTIZANTE
                            && afiliado.CODESTADO == 1 //ACTIVO
                            select new NovedadBeneficiarioViewModel()
                            {
                                // The location codes at the end of this projection are fixed
                                // constants, not values read from the affiliate.
                                CodTipoDoc = tipoDoca.CODTIPODOCUMENTO,
                                TipoDoc = tipoDoca.SIGLA,
                                NumeDoc = afiliado.NUMEROIDENTIFICACION,
                                Sexo = afiliado.SEXO.Value,
                                PrimerNombreBene = afiliado.NOMBRE1,
                                SegundoNombreBene = afiliado.NOMBRE2,
                                PrimerApellidoBene = afiliado.APELLIDO1,
                                SegundoApellidoBene = afiliado.APELLIDO2,
                                Telefono1 = afiliado.TELEFONO1,
                                Telefono2 = afiliado.TELEFONO2,
                                Email = afiliado.EMAIL,
                                EntidadInformante =
                                (decimal)afiliadoPlanta.COD_EMPRESA,
                                DescripcionEntidadInformante =
                                afiliadoPlanta.RAZON_SOCIAL_EMPRESA,
                                CodPais = 170,
                                CodDepa = 11,
                                CodCity = 1,
                                CodZona = 0,
                                CodBarrio = 0,
                            };

            return await resultado.FirstOrDefaultAsync();
        }

        /// <summary>
        /// Creates a novedad from the view model and returns it when the save reports at least one
        /// affected row, otherwise null.
        /// </summary>
        public async Task<Novedad_MFM> GuardarNovedadCotizanteProteccion(NovedadBeneficiarioViewModel novedadBeneficiario, string cadenaConexion = null)
        {
            // With a connection string a new FM context is built for that database; otherwise the
            // shared one is used, and the key is taken from the same context the row is saved
            // into.
            FMContexto fmContexto;
            if (cadenaConexion != null)
            {
                fmContexto = new FMContexto(Motor, cadenaConexion);
            }
            else
            {
                fmContexto = _FMContexto;
            }

            // The web-service flag is stored as "S" or "N"; the confirmation state is Pendiente
            // when the novedad will be sent and Exitoso when it will not.
            Novedad_MFM novedad = new Novedad_MFM()
            {
                CODNOVEDAD = ObtenerConsecutivo(fmContexto),
                CODTIPODOCUMENTO = novedadBeneficiario.CodTipoDoc,
                TIPODOC = novedadBeneficiario.TipoDoc,
                NUMEROID = novedadBeneficiario.NumeDoc,
                PRIMERNOMBRE = novedadBeneficiario.PrimerNombreBene,
                SEGUNDONOMBRE = novedadBeneficiario.SegundoNombreBene,
                PRIMERAPELLIDO = novedadBeneficiario.PrimerApellidoBene,
                SEGUNDOAPELLIDO = novedadBeneficiario.SegundoApellidoBene,
                FECHANACIMIENTO = novedadBeneficiario.FechaNaci,
                SEXO = novedadBeneficiario.Sexo,
                ESTADO = novedadBeneficiario.Estado,
                CODPLANTAPJ = novedadBeneficiario.CodPlantaP,
                CODENTIDADPLANTA = novedadBeneficiario.CodEntidadPlanta,
                TIPO_COTIZANTE = novedadBeneficiario.TipoCotizante,
                CLASEAPORTANTE = novedadBeneficiario.ClaseAportante,
                DIRECCION = novedadBeneficiario.Direccion,
                COD_PAIS = novedadBeneficiario.CodPais,
                COD_DEPA = novedadBeneficiario.CodDepa,
                COD_CIUDAD = novedadBeneficiario.CodCity,
                COD_ZONA = novedadBeneficiario.CodZona,
                COD_BARRIO = novedadBeneficiario.CodBarrio,
                CADENAUBICACIONES = novedadBeneficiario.CadenaUbicaciones,
                ZONA = novedadBeneficiario.ZonaUbicacion,
                BARRIO = novedadBeneficiario.Barrio,
                TELEFONO1 = novedadBeneficiario.Telefono1,
                TELEFONO2 = novedadBeneficiario.Telefono2,
                EMAIL = novedadBeneficiario.Email,
                CODETNIA = novedadBeneficiario.CodEtnia,
                CODTIPONOVEDAD = novedadBeneficiario.CodTipoNovedad,
                CODSUBTIPONOVEDAD = novedadBeneficiario.CodSubTipoNovedad,
                DESTIPONOVEDAD = novedadBeneficiario.DesTipoNovedad,
                CODESTADONOVEDAD = novedadBeneficiario.CodEstadoNovedad,
                DESESTADONOVEDAD = novedadBeneficiario.DesEstadoNovedad,
                FECHANOVEDAD = novedadBeneficiario.FechaNovedad,
                USUARIO = novedadBeneficiario.Usuario,
                WEBSERVICE = novedadBeneficiario.EnviarWebService ? "S" : "N",
                WSCONFIRMACION = (int)(novedadBeneficiario.EnviarWebService ? EstadoWs_ENUM.Pendiente : EstadoWs_ENUM.Exitoso),
                CODREGIONAL = novedadBeneficiario.CodRegional,
                EXPEDIENTE = novedadBeneficiario.Expediente,
                OBSERVACIONES = novedadBeneficiario.Observaciones,
                VIGENCIA = novedadBeneficiario.Vigencia,
                OBSERVACION_FECHA_OBLIGATORIA = novedadBeneficiario.ObservacionFechaObligatoria ? "S" : "N",
                FECHAESTADO = DateTime.Now,
                /*NUEVOS CAMPOS*/
                RESPUESTAPROCESO = novedadBeneficiario.RespuestaProceso,
                ORIGENMARCAOAFILIACION = novedadBeneficiario.OrigenMarcOAfiliacion,
                VEROPROVENIENTE = novedadBeneficiario.VerOProveniente,
                VERROESPEJO = novedadBeneficiario.VerROEspejo,
                TIPOMODALIDAD = novedadBeneficiario.TipoModalidad,
                CODINSTITUCION = novedadBeneficiario.CodInstitucion,
                CODNIT = novedadBeneficiario.Nit,
                CODOCUPACION = novedadBeneficiario.Ocupacion,
                CODPAISNACIMIENTO = novedadBeneficiario.PaisNacimiento,
                CODPAISUBICACION = novedadBeneficiario.PaisUbicacion,
                CODDEPARTAMENTOUBICACION = novedadBeneficiario.DepartamentoUbicacion,
                CODMUNICIPIOUBICACION = novedadBeneficiario.MunicipioUbicacion,
                CODMUNICIPIONACIMIENTO = novedadBeneficiario.MunicipioNacimiento,
                CODPAISCORRESPONDENCIA = novedadBeneficiario.PaisCorrespondencia,
                CODDEPCORRESPONDENCIA = novedadBeneficiario.DepartamentoCorrespondencia,
                CODMUNICIPIOCORRESPONDENCIA = novedadBeneficiario.MunicipioCorrespondencia,
                CODNIVELEDUCATIVO = novedadBeneficiario.NivelEducativo,
                ESVIVIENTE = novedadBeneficiario.Vivienta,
                FECHABASEARCHIVO = novedadBeneficiario.FechaBaseParaArchivo,
                CODLOGRO = novedadBeneficiario.Logro,
                CODTIPOIRREGULARIDAD = novedadBeneficiario.TipoIrregularidad,
                CODEPS = novedadBeneficiario.Eps,
                CODACTIVIDADECONOMICA = novedadBeneficiario.ActividadEconomica,
                CODESTADOCIVIL = novedadBeneficiario.EstadoCivil,
                CONSECUTIVOCARGUE = novedadBeneficiario.ConsecutivoCargue,
                ORIGEN = novedadBeneficiario.Origen,
                IDENTIFICACIONCOTIZANTE = novedadBeneficiario.IdentificacionCotizante,
                CODENTIDADPLANTAOLD = novedadBeneficiario.CodEntidadPlantaOld,
                CODTIPODOCREFERENCIA = novedadBeneficiario.CodTipoDocReferencia,
                NUMERODOCREFERENCIA = novedadBeneficiario.NumeroDocReferencia,
                CODPERFILCAJA = novedadBeneficiario.CodPerfilCaja,
                PERFILCAJA = novedadBeneficiario.PerfilCaja,
                CODNIVELEDUCCAJA = novedadBeneficiario.CodNivelEducCaja,
                NIVELEDUCCAJA = novedadBeneficiario.NivelEducCaja,
                CODTIPOCREDIVIVIENDA = novedadBeneficiario.CodTipoCrediVivienda,
                TIPOCREDIVIVIENDA = novedadBeneficiario.TipoCrediVivienda,
                CODESTRATO = novedadBeneficiario.CodEstrato,
                ROLVIVIENDA = novedadBeneficiario.RolVivienda,
                CODTIPOVIVIENDA = novedadBeneficiario.CodTipoVivienda,
                TIPOVIVIENDA = novedadBeneficiario.TipoVivienda,
                MOSTRARNOTIFICACION = 0,
                CODNIVELDOCUMENTO = novedadBeneficiario.CodNivelDoc
            };

            fmContexto.Add(novedad);
            return await fmContexto.SaveChangesAsync() > 0 ? novedad : null;
        }

        /// <summary>
        /// Returns the current maximum novedad code plus one, or 1 for an empty table; it queries
        /// synchronously, on the shared context when none is given.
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
        /// Insertar una Novedad
        /// </summary>
        /// <param name="novedad"></param>
        public async Task<decimal> Insertar(Novedad_MFM novedad, FMContexto contexto = null)
        {
            if (contexto == null)
                contexto = _FMContexto;

            //obtner repositorio
            novedad.CODNOVEDAD = ObtenerConsecutivo(contexto);

            //guardar en la BD
            contexto.Add(novedad);
            await contexto.SaveChangesAsync();

            return novedad.CODNOVEDAD;
        }

        public async Task ActualizarProteccionLaboral(string numDoc, decimal codTipoDoc)
        {
            // The interpolated values are sent as SQL parameters, with the FM connection string as
            // the procedure's first argument; the returned row count is not used.
            var novedad = await _FMContexto.Database.ExecuteSqlInterpolatedAsync($"USP_M_FM_INSERTARPROTLABORAL {Motor.CadenaConexionFM},{codTipoDoc},{numDoc}");
        }

        #region FMContexto

        /// <summary>
        /// Returns the newest novedad of type 2 for this beneficiary and new cotizante, ordered by
        /// novedad date with details loaded, or null when there is none.
        /// </summary>
        public async Task<Novedad_MFM> SeleccionarNovedadCAmbioBeneficiario(string numeroDocNuevoCot, decimal codTipoDocNuevoCot,
            string numeroDocBene,decimal codtipodocBene)
        {
            //obtner repositorio
            return await _FMContexto.Novedad_MFM
                .Include(x => x.DETALLENOVEDAD_MFM)
                .Where(x => x.CODTIPONOVEDAD == 2 && x.NUMERODOCREFERENCIA == numeroDocNuevoCot &&
                x.CODTIPODOCREFERENCIA == codTipoDocNuevoCot && x.NUMEROID == numeroDocBene && 
                x.CODTIPODOCUMENTO == codtipodocBene 
                )
                .OrderByDescending(o=>o.FECHANOVEDAD)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Same lookup as above but for type 7, returning the most recent one for the beneficiary
        /// and reference document.
        /// </summary>
        public async Task<Novedad_MFM> SeleccionarUltimaNovedadRertiro(string numeroDocBene, decimal codtipodocBene,
            string numDoccot, decimal codTipodocRef)
        {
            //obtner repositorio
            return await _FMContexto.Novedad_MFM
                .Include(x => x.DETALLENOVEDAD_MFM)
                .Where(x => x.CODTIPONOVEDAD == 7 && x.NUMERODOCREFERENCIA == numDoccot &&
                x.CODTIPODOCREFERENCIA == codTipodocRef && x.NUMEROID == numeroDocBene &&
                x.CODTIPODOCUMENTO == codtipodocBene
                ) 
                .OrderByDescending(o => o.FECHANOVEDAD)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Records an error for a novedad with the next error key (maximum plus one, 1 when empty),
        /// the session user and the current time.
        /// </summary>
        public async Task InsertarNovedadError(decimal codNovedad, string mensaje)
        {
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
        #endregion

        #region Repositorio TitanComando

        /// <summary>
        /// Synchronous lookup through the command repository; returns null when the code is not
        /// found.
        /// </summary>
        public Novedad_MFM SeleccionarNovedad(decimal codNovedad)
        {
            //obtner repositorio
            var repNovedad = _FMContexto.RepositorioComando<Novedad_MFM>();

            //consultar
            var novedad = repNovedad.Where(x => x.CODNOVEDAD == Convert.ToDecimal(codNovedad)).FirstOrDefault();

            return novedad;
        }

        #endregion

        #region PEContexto

        /// <summary>
        /// Delegates to the repository's lookup by code on the PE context.
        /// </summary>
        public async Task<Entidad_MH> SeleccionarEntidadAsync(decimal codEntidad)
        {
            //obtner repositorio
            var repEntidad = _PEContexto.RepositorioComando<Entidad_MH>();

            return await repEntidad.SeleccionarPorCodigoAsync(codEntidad);
        }

        /// <summary>
        /// Returns the first entity flagged USARAPI = "S", or null when none is flagged.
        /// </summary>
        public async Task<Entidad_MH> SeleccionarEntidadQueUsaAPI()
        {
            return await _FMContexto.Entidad_MH
                .Where(x => x.USARAPI == "S").FirstOrDefaultAsync();
        }

        #endregion


        /// <summary>
        /// Must be called before ConfirmarTransaccion or CancelarTransaccion; FM saves made while
        /// it is open belong to this transaction.
        /// </summary>
        public void IniciarTransaccion()
        {
            this.Transaction = _FMContexto.Database.BeginTransaction();
        }

        public void ConfirmarTransaccion()
        {
            // Commit, dispose and reset in this order, so a later IniciarTransaccion can start a
            // new one; calling this without an open transaction throws, because Transaction is
            // null.
            Transaction.Commit();
            Transaction.Dispose();
            Transaction = null;
        }

        public void CancelarTransaccion()
        {
            // Rolls back every FM change saved since IniciarTransaccion, then disposes and resets
            // like ConfirmarTransaccion.
            Transaction.Rollback();
            Transaction.Dispose();
            Transaction = null;
        }

        /// <summary>
        /// Reads configuration key CONFIG6424 and returns true only for the exact value "S"; First
        /// throws when the key is missing.
        /// </summary>
        public bool configuracionON_OFF()
        {
            //obtener la configuracion
            Configuracion2_MH Configuracion2_MH = _PEParticularContexto.Configuracion2_MH
            .Where(x => x.CODCONFIGURACION.Equals("CONFIG6424")).First();
            return Configuracion2_MH.CONFIGURACION.Equals("S");
        }

        /// <summary>
        /// Only builds the log entry with the next IDLOG (maximum plus one, or 1 for an empty
        /// table) and does not save it; pass it to GuardarLog to persist it.
        /// </summary>
        public LogServicioHosvital_MFM LogService(int codNovedad, string jsonReq, string jsonResp)
        {
            int consecutivo = 1; // inicializo en 1 en caso de que nose encuentre data en la tabla

            //Buscar el ultimo consecutivo
            var repo = _FMContexto.LogServiceHosvital;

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

        /// <summary>
        /// Adds the entry built by LogService and saves synchronously, which also persists any
        /// other pending changes on the shared FM context.
        /// </summary>
        public void GuardarLog(LogServicioHosvital_MFM log)
        {
            _FMContexto.LogServiceHosvital.Add(log);
            _FMContexto.SaveChanges();
        }
    }
}
