/*
 * Data access for auxilio requests over three routes: EF Core queries and saves through _contexto
 * (the fund), _FMContexto and _AHContexto; ADO.NET calls to SQL Server stored procedures for the
 * two radicado filter lists; and an Oracle connection, given per call, for the solicitud data.
 * Observation inserts get their key from the private max-plus-one helpers at the end, then save at
 * once. Several methods end in SaveChanges or SaveChangesAsync on the shared _contexto, so each
 * such call also writes any other change that context is tracking at that moment, not only the
 * entity passed in.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.BD.FM;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using System.Data;
using System.Data.SqlClient;
using Oracle.ManagedDataAccess.Client;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// What PrestacionAuxilioPrc (002) calls on PrestacionEconomicaBD and only the other-version pieces held
    /// (PrestacionEconomicaBD.cs, .2, .4, .5, .7 stay out of the build): each method is taken from the piece named above
    /// it, over the kept model and the PE/FM contexts. The other members it calls are in PrestacionEconomicaBD.Escalamiento.cs.
    /// </summary>
    public partial class PrestacionEconomicaBD : BaseBD
    {
        // from PrestacionEconomicaBD.2.cs
        /// <summary>
        /// Método para la carga de la información de observaciones por tipo de documento
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public async Task<List<ObservacionPE>> CargarObservacionesPE(decimal codPrestacion)
        {

            // The Select runs in the database, and CodPrestacion is filled from the argument
            // rather than read back from the row. A request with no observations gives an empty
            // list.
            return await _contexto.PrestacionObs_MPE.Where(x => x.CODPRESTACION == codPrestacion).Select(x => new ObservacionPE() {
                CodPrestacion = codPrestacion,
                CodPrestacionOb = x.CODPRESTACIONOBS,
                Observacion = x.OBSERVACION
            }).ToListAsync();
        }

        // from PrestacionEconomicaBD.2.cs
        /// <summary>
        /// Método para determinar si existe  un documento PrestacionDocCriterio_MPE
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="codCriterio"></param>
        /// <param name="fase"></param>
        public bool ExisteDocumentoCriterioAuxilio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            // All four values must match, so a row for the same document and criterion in another
            // phase does not count as existing.
            return _contexto.PresDocAuxCriterio_MPE.Any(x => x.CODPRESTACION == codPrestacion &&
                                                             x.CODTIPODOCUMENTOPRE == codTipoDocumento &&
                                                             x.CODCRITERIODOCUMENTO == codCriterio &&
                                                             x.FASE == fase);
        }

        // from PrestacionEconomicaBD.2.cs
        /// <summary>
        /// Método para insertar en PresDocAuxCriterio_MPE
        /// </summary>
        /// <param name="modelo"></param>
        public void InsertarDocumentoCriterioAuxilio(PresDocAuxCriterio_MPE modelo)
        {
            // SaveChanges runs right after Add, so the row is written before the method returns,
            // together with any other pending change in _contexto.
            _contexto.PresDocAuxCriterio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        // from PrestacionEconomicaBD.2.cs
        /// <summary>
        /// Método para seleccionar el auxilio
        /// </summary>
        /// <param name="codPrestacion"></param>
        public async Task<Auxilio_MPE> SeleccionarAuxilio(decimal codPrestacion)
        {
            // FirstOrDefaultAsync yields null when the request has no auxilio row. With no
            // ordering, the database decides which row comes back if several share the code.
            return await _contexto.Auxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();
        }

        // from PrestacionEconomicaBD.2.cs
        /// <summary>
        /// Método para validar el rol y el usuario asignado al estado de la prestación seleccionada
        /// </summary>
        /// <param name="rolUsuario"></param>
        /// <param name="usuarioAsignado"></param>
        /// <returns></returns>
        public async Task<bool> ValidarUsuarioRolxPrestacionEstado(string rolUsuario, string usuarioAsignado)
        {
            // Only the role and user pair in RolUsuario_MH is checked; the user's inactive flag in
            // Usuario_MH is not looked at.
            return  await _AHContexto.RolUsuario_MH.AnyAsync(x => x.ROL == rolUsuario &&
                                                                  x.USUARIO == usuarioAsignado);
        }

        // from PrestacionEconomicaBD.4.cs
        /// <summary>
        /// Actualiza de manera asincrona la repuesta del auxilio
        /// </summary>
        /// <param name="respuesta"></param>
        /// <fecha>09/05/2025</fecha>
        public async Task EditarRespuestaAsync(RespuestaAuxilio respuesta)
        {
            // Only the properties flagged here go into the UPDATE. A nullable field left null is
            // skipped, so the stored value stays. Example: VALORTOTAL null and NUMRESOLUCION 12
            // flags NUMRESOLUCION, FECHARESPUESTA and USUARIORESPUESTA, and VALORTOTAL keeps its
            // value.
            if(respuesta.FECHAENVIOFONDOS.HasValue) _contexto.Entry(respuesta).Property(x => x.FECHAENVIOFONDOS).IsModified = true;
            if (respuesta.VALORTOTAL.HasValue) _contexto.Entry(respuesta).Property(x => x.VALORTOTAL).IsModified = true;
            if (respuesta.NUMRESOLUCION.HasValue) _contexto.Entry(respuesta).Property(x => x.NUMRESOLUCION).IsModified = true;
            if (respuesta.FECHARESOLUCION.HasValue) _contexto.Entry(respuesta).Property(x => x.FECHARESOLUCION).IsModified = true;
            // An empty string counts as absent like null, so this method cannot set the
            // observation to empty text.
            if (!string.IsNullOrEmpty(respuesta.OBSERVACION)) _contexto.Entry(respuesta).Property(x => x.OBSERVACION).IsModified = true;
            // These two are flagged on every call, so they are written even when the caller leaves
            // them null.
            _contexto.Entry(respuesta).Property(x => x.FECHARESPUESTA).IsModified = true;
            _contexto.Entry(respuesta).Property(x => x.USUARIORESPUESTA).IsModified = true;

            await _contexto.SaveChangesAsync();
        }

        // from PrestacionEconomicaBD.4.cs
        /// <summary>
        /// Returns null when the request has no notification for this act.
        /// </summary>
        public ActoNotifAuxilio_MPE? ObtenerNotificacionActoAuxilio(decimal codPrestacion, decimal codActo)
        {
            // No ordering is applied, so if several notifications match the pair, which one comes
            // back is up to the database.
            return _contexto
                .ActoNotifAuxilio_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOACTO == codActo);
        }

        // from PrestacionEconomicaBD.4.cs
        /// <summary>
        /// Ordered by process code. Returns an empty list when the benefit has no logs.
        /// </summary>
        public List<LogProcesoAuxilio_MPE> SeleccionarLogProcesoAuxilio(decimal codPrestacion)
        {
            // Rows come back in ascending CODPROCESOPRESTACION order.
            return _contexto.LogProcesoAuxilio_MPE
                .Where(x => x.CODPRESTACION.Equals(codPrestacion))
                .OrderBy(x=>x.CODPROCESOPRESTACION)
                .ToList();
        }

        // from PrestacionEconomicaBD.5.cs
        /// <summary>
        /// Saves every change _contexto is tracking, inside a transaction. Callers must make their
        /// edits to tracked entities before calling.
        /// </summary>
        public async Task ActualizarAuxAsignacion(AuxilioAsignacionDet_MPE modelo)
        {
            // The transaction is opened on the context's own connection, so the SaveChangesAsync
            // below runs inside it and is committed only after it succeeds.
            using var transaccion = await _contexto.Database.BeginTransactionAsync();
            try
            {
                await _contexto.SaveChangesAsync();
                await transaccion.CommitAsync();
            }
            catch (Exception ex)
            {
                // Any failure in the save rolls the transaction back, and throw without an
                // argument passes the same exception up with its stack intact.
                await transaccion.RollbackAsync();
                throw;
            }
        }

        // from PrestacionEconomicaBD.5.cs
        public ActoNotifEstado_MPE EstadoNotificacion(decimal codNotificacionEstado)
        {
            // Gives null when no notification state has that code.
            return _contexto.ActoNotifEstado_MPE
                .FirstOrDefault(x => x.CODACTONOTIFESTADO == codNotificacionEstado);
        }

        // from PrestacionEconomicaBD.5.cs
        /// <summary>
        /// Reads from _FMContexto, not from the fund context.
        /// </summary>
        public async Task<Usuario_MH> ObtenerUsuarioGalbedex(string usuario)
        {
            // FirstOrDefaultAsync gives null for an unknown login, so callers must check before
            // reading its fields.
            return await _FMContexto.Usuario_MH.FirstOrDefaultAsync(x => x.USUARIO == usuario);
        }

        // from PrestacionEconomicaBD.5.cs
        /// <summary>
        /// Contains becomes an IN list: an empty input gives an empty result, names missing from
        /// Usuario_MH are simply absent, and duplicate names do not repeat rows.
        /// </summary>
        public async Task<List<Usuario_MH>> ObtenerUsuariosGalbedex(List<string> usuarios)
        {
            return await _FMContexto.Usuario_MH.Where(x => usuarios.Contains(x.USUARIO)).ToListAsync();
        }

        // from PrestacionEconomicaBD.7.cs
        public async System.Threading.Tasks.Task<List<EstadoPrestacionAuxilio_MPE>> ObtenerListaEstadoPrestacionAuxilio()
        {
            // The whole table is read with no filter and no ordering.
            return await _contexto.EstadoPrestacionAuxilio_MPE.ToListAsync();
        }

        // from PrestacionEconomicaBD.cs
        public async Task<List<AuxiliosFiltroItem>> CargarFiltroAuxiliosAsync(AuxiliosFiltroViewModel filtro)
        {
            // Each filter clause is true when its value is missing, so only the filters that are
            // set narrow the rows. Both request dates are inclusive bounds. The cast to decimal?
            // lets the entity code be compared with the nullable filter. Grouping by CODENTIDAD
            // gives one item per entity.
            return await (from x in _contexto.PrestacionEconomica_MFM
                          where (!filtro.CodEntidad.HasValue || (decimal?)x.CODENTIDAD == filtro.CodEntidad) && (!filtro.FechaIniProcesoSolicitud.HasValue || x.FECHASOLICITUD >= filtro.FechaIniProcesoSolicitud) && (!filtro.FechaFinProcesoSolicitud.HasValue || x.FECHASOLICITUD <= filtro.FechaFinProcesoSolicitud) && (!filtro.CodTipoPrestacion.HasValue || x.CODTIPOPRESTACION == filtro.CodTipoPrestacion) && (!filtro.CodTipoTramite.HasValue || x.CODTIPOTRAMITE == filtro.CodTipoTramite)
                          group x by x.CODENTIDAD into x
                          select new AuxiliosFiltroItem
                          {
                              // Max keeps one name per entity. If the rows of a group carry
                              // different ENTIDAD texts, the greatest string is the one kept.
                              CodEntidad = x.Key,
                              Entidad = x.Max((PrestacionEconomica_MFM y) => y.ENTIDAD)
                          }).ToListAsync();
        }
    

        // from PrestacionEconomicaBD.2.cs (Motor.CadenaConexionAplicacion, held by no file, read as CadenaConexionGeneral)
        /// <summary>
        /// Métodos para la carga del filtro del radicado y la prestación
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns
        public async Task<List<AuxiliosPagoFiltroItem>> CargarFiltroAuxiliosPagoAsync(AuxiliosPagoFiltroViewModel filtro)
        {
            // A separate SQL Server connection is opened from Motor.CadenaConexionGeneral. It is
            // outside the EF contexts and is disposed, and so closed, when the using block ends.
            using (SqlConnection conexion = new SqlConnection(this.Motor.CadenaConexionGeneral))
            {
                List<AuxiliosPagoFiltroItem> lista = new List<AuxiliosPagoFiltroItem>();

                await conexion.OpenAsync();

                using (SqlCommand comando = new SqlCommand("[SP_FILTRO_MPE_RADICADO_AUXILIOS]", conexion))
                {
                    // In ADO.NET a CommandTimeout of 0 means no limit, so the call waits for the
                    // procedure however long it runs.
                    comando.CommandTimeout = 0;
                    comando.CommandType = CommandType.StoredProcedure;
                    // Values are passed as they come. ADO.NET treats a parameter whose Value is
                    // null as not supplied, so a null filter property leaves the procedure's own
                    // default for that parameter in force.
                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.String,
                        ParameterName = "@RADICADO",
                        Value = filtro.Radicado
                    });

                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Decimal,
                        ParameterName = "@CODPRESTACION",
                        Value = filtro.CodPrestacion
                    });

                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Decimal,
                        ParameterName = "@CODTIPOTRAMITE",
                        Value = filtro.CodTipoTramite
                    });


                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Decimal,
                        ParameterName = "@CODESTADOPRESTACION",
                        Value = filtro.CodEstadoPrestacion
                    });

                    // The session user comes from Motor, not from filtro, so the caller cannot
                    // choose it.
                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.String,
                        ParameterName = "@USUARIO_SESION",
                        Value = this.Motor.Usuario
                    });

                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Boolean,
                        ParameterName = "@TODOS_USUARIOS",
                        Value = filtro.TodosUsuarios
                    });

                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Boolean,
                        ParameterName = "@SOLO_SIN_ASIGNAR",
                        Value = filtro.SinAsignar
                    });

                    // The reader is not in a using block; it is closed after the loop, before the
                    // connection is disposed.
                    SqlDataReader dr = comando.ExecuteReader();

                    while (await dr.ReadAsync())
                    {
                        // Columns are read by name. Convert.ToString turns a database null into an
                        // empty string, while Convert.ToDecimal and Convert.ToDateTime throw on
                        // it. A null CODPRESTACION, FECHARADICADO or CODPRESASIGNACION therefore
                        // ends the read with an exception.
                        lista.Add(new AuxiliosPagoFiltroItem()
                        {
                            NumeroRadicado = Convert.ToString(dr["NUMERORADICADO"]),
                            CodPrestacion = Convert.ToDecimal(dr["CODPRESTACION"]),
                            EstadoPrestacion = Convert.ToString(dr["ESTADOPRESTACION"]),
                            FechaRadicado = Convert.ToDateTime(dr["FECHARADICADO"]),
                            TipoDocumentoHumano = Convert.ToString(dr["TIPODOCUMENTOHUMANO"]),
                            NumeroDocumentoHumano = Convert.ToString(dr["NUMERODOCUMENTOHUMANO"]),
                            NombreHumano = Convert.ToString(dr["NOMBREHUMANO"]),
                            CodAuxilioAsignacion = Convert.ToDecimal(dr["CODPRESASIGNACION"])
                        });
                    }

                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }

                // When the procedure returns no rows, this is an empty list.
                return lista;
            }
        }

        // from PrestacionEconomicaBD.2.cs
        /// <summary>
        /// Método para insertar una observación prestación
        /// </summary>
        /// <param name="modelo"></param>
        /// <returns></returns>
        public async Task InsertarObservacionPE(ObservacionPE modelo)
        {
            // The key is the table-wide maximum plus one from ObtenerConsecutivoObservacionPE. The
            // date is the server's local time, and the user comes from Motor, not from modelo.
            PrestacionObs_MPE observacion = new PrestacionObs_MPE()
            {
                CODPRESTACIONOBS = await ObtenerConsecutivoObservacionPE(),
                CODPRESTACION = modelo.CodPrestacion,
                OBSERVACION = modelo.Observacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };

            // AddAsync only starts tracking; the row is written by the SaveChangesAsync that
            // follows.
            await _contexto.PrestacionObs_MPE.AddAsync(observacion);
            await _contexto.SaveChangesAsync();
        }

        // from PrestacionEconomicaBD.2.cs
        /// <summary>
        /// Método para insertar una observación
        /// </summary>
        /// <param name="modelo"></param>
        /// <returns></returns>
        public async Task InsertarObservaciones(ObservacionDocumento modelo)
        {
            // The key comes from ObtenerConsecutivoObservacion and counts over every document
            // observation, not only this request's. Example: a highest CODPRESTACIONDOCOBS of 41
            // gives 42.
            PrestacionDocObs_MPE observacion = new PrestacionDocObs_MPE()
            {
                CODPRESTACIONDOCOBS = await ObtenerConsecutivoObservacion(),
                CODPRESTACION = modelo.CodPrestacion,
                CODTIPODOCUMENTOPRE = modelo.CodTipoDocumento,
                OBSERVACIONES = modelo.Observacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };

            await _contexto.PrestacionDocObs_MPE.AddAsync(observacion);
            await _contexto.SaveChangesAsync();
        }

        // from PrestacionEconomicaBD.2.cs
        /// <summary>
        /// Método para la carga de la información de la solicitud de auxilio
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public async Task<SolicitudAuxilio_M> CargarSolicitudAuxilio(decimal codPrestacion, string cadenaConexionParticular)
        {
            // With no connection string, an empty model is returned and Oracle is never touched.
            if (cadenaConexionParticular is null) return new SolicitudAuxilio_M();

            SolicitudAuxilio_M solicitudAuxilio = new SolicitudAuxilio_M();

            // Any exception from opening, the block, the query or a conversion is caught. The
            // caller then gets a model whose PRESTACION holds "error - " plus the message, with
            // every other field at its default.
            try
            {
                using OracleConnection oradb = new OracleConnection(cadenaConexionParticular);
                //se utilizan comandos Oracle para generar conexión con la BD

                oradb.Open();
                // The anonymous PL/SQL block runs first on this connection. The SELECT below then
                // runs on the same open connection, after the block has finished.
                await using var consulta = oradb.CreateCommand();
                string sql = "Begin " +
                            "Step2(:codPrestacion,'1'); " +
                            "END;";
                consulta.CommandText = sql;
                // The code is sent as text, so 1520 goes as "1520". With a single parameter,
                // Oracle's default positional binding and the name refer to the same placeholder.
                consulta.Parameters.Add(new OracleParameter("codPrestacion", codPrestacion.ToString()));

                await consulta.ExecuteNonQueryAsync();


                 // SELECT * brings every column, and the fields below are taken by position. The
                 // column order of SVRE_TEMPO therefore decides the mapping, and positions 0, 4
                 // and 20 are never read.
                 string sqlC = "SELECT* FROM SVRE_TEMPO " +
                               "WHERE SOLICITUD = :solicitud " +
                               "AND ID = 1";
                await using var command = oradb.CreateCommand();
                command.CommandText = sqlC;
                command.Parameters.Add(new OracleParameter("solicitud", codPrestacion.ToString()));

                await using var reader = await command.ExecuteReaderAsync();
                // Each row overwrites the same object, so when several rows match, the last one
                // read wins. With no rows, the model keeps its defaults.
                while (await reader.ReadAsync())
                {
                    solicitudAuxilio.CODARCHIVO = Convert.ToDecimal(reader[1]);
                    solicitudAuxilio.FORMULARIO = Convert.ToString(reader[2]);
                    solicitudAuxilio.OPCIONTRAMite = Convert.ToString(reader[3]);
                    solicitudAuxilio.RAD2 = Convert.ToString(reader[5]);
                    solicitudAuxilio.SOLICITUD = Convert.ToDecimal(reader[6]);
                    solicitudAuxilio.TIPOTramitE = Convert.ToString(reader[7]);
                    solicitudAuxilio.RAD = Convert.ToString(reader[8]);
                    solicitudAuxilio.CLASETramitE = Convert.ToString(reader[9]);
                    solicitudAuxilio.GENEROTRAMITE = Convert.ToString(reader[10]);
                    solicitudAuxilio.ORIGENTRAMITE = Convert.ToString(reader[11]);
                    solicitudAuxilio.DESCRIPCIONTRAMITE = Convert.ToString(reader[12]);
                    solicitudAuxilio.OBSTramitE = Convert.ToString(reader[13]);
                    solicitudAuxilio.DIRECCIONNOTIficacion = Convert.ToString(reader[14]);
                    // The decimal and date conversions throw on a database null, which lands in
                    // the catch below. The string fields instead become empty for a null.
                    solicitudAuxilio.TIPODOCUMENTO = Convert.ToDecimal(reader[15]);
                    solicitudAuxilio.NroDOCUMENTO = Convert.ToString(reader[16]);

                    solicitudAuxilio.ENVIOALEJADO = Convert.ToString(reader[17]);
                    solicitudAuxilio.DETALLEENVIOALEJADO = Convert.ToString(reader[18]);
                    solicitudAuxilio.PRESTACION = Convert.ToString(reader[19]);
                    solicitudAuxilio.ESTADOCIVIL = Convert.ToString(reader[21]);
                    solicitudAuxilio.NACIONALIDAD = Convert.ToString(reader[22]);
                    solicitudAuxilio.DEPARTAMENTONOTIFICACION = Convert.ToString(reader[23]);
                    solicitudAuxilio.MUNICIPIONOTIFICACION = Convert.ToString(reader[24]);
                    solicitudAuxilio.DEPARTAMENTOEXPEDICIONHUMANO = Convert.ToString(reader[25]);
                    solicitudAuxilio.CIUDADDISTRITOEXPEDICIONHUMANO = Convert.ToString(reader[26]);
                    solicitudAuxilio.FECHANACIMIENTO = Convert.ToDateTime(reader[27]);
                    solicitudAuxilio.FECHAEXPEDICION = Convert.ToDateTime(reader[28]);
                    solicitudAuxilio.DEPARTAMENTOSIGLA = Convert.ToString(reader[29]);
                    solicitudAuxilio.MUNICIPIODISTRITONOTIFICA = Convert.ToString(reader[30]);
                    solicitudAuxilio.DOMICILIO = Convert.ToString(reader[31]);
                    solicitudAuxilio.FACTORRH = Convert.ToString(reader[32]);
                    solicitudAuxilio.DEPARTAMENTO = Convert.ToString(reader[33]);
                    solicitudAuxilio.MUNICIPIO = Convert.ToString(reader[34]);
                    solicitudAuxilio.NOMBRE_DEPARTAMENTO = Convert.ToString(reader[35]);
                    solicitudAuxilio.NOMBRE_MUNICIPIO = Convert.ToString(reader[36]);
                    solicitudAuxilio.SEGUNDO_NOMBREASE = Convert.ToString(reader[37]);
                    solicitudAuxilio.SEGUNDO_APELLIDOASE = Convert.ToString(reader[38]);
                }
            }
            catch (Exception ex)
            {
                // Returning a new object drops any fields already copied from a row read before
                // the failure.
                return new SolicitudAuxilio_M { PRESTACION = $"error - {ex.Message}" };
            }

            // This is the model filled from the last row read, or the empty defaults when no row
            // matched.
            return solicitudAuxilio;
        }

        // from PrestacionEconomicaBD.2.cs (Motor.CadenaConexionAplicacion, held by no file, read as CadenaConexionGeneral)
        /// <summary>
        /// Métodos para la carga del filtro del radicado y la prestación
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns
        public async Task<List<PEFiltroRepartoItem>> CargarFiltroRepartoAuxiliosAsync(PEFiltroReparto filtro)
        {
            // Same pattern as CargarFiltroAuxiliosPagoAsync, except that the missing codes and the
            // assigned user are replaced with 0 or an empty string, so those parameters are always
            // sent. Example: CodPrestacion null goes as @CODPRESTACION 0.
            using (SqlConnection conexion = new SqlConnection(this.Motor.CadenaConexionGeneral))
            {
                List<PEFiltroRepartoItem> lista = new List<PEFiltroRepartoItem>();

                await conexion.OpenAsync();

                using (SqlCommand comando = new SqlCommand("[SP_FILTRO_MPE_RADICADO_REPARTO_AUXILIOS]", conexion))
                {
                    comando.CommandTimeout = 0;
                    comando.CommandType = CommandType.StoredProcedure;
                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.String,
                        ParameterName = "@RADICADO",
                        Value = filtro.Radicado
                    });

                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Decimal,
                        ParameterName = "@CODPRESTACION",
                        Value = filtro.CodPrestacion ?? 0
                    });

                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Decimal,
                        ParameterName = "@CODTIPOTRAMITE",
                        Value = filtro.CodTipoTramite ?? 0
                    });

                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Decimal,
                        ParameterName = "@CODESTADOPRESTACION",
                        Value = filtro.CodEstadoPrestacion ?? 0
                    });

                    // The assignment dates are not replaced, so a null date counts as not supplied
                    // and the procedure default applies.
                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Date,
                        ParameterName = "@FECHAASIGNACIONDESDE",
                        Value = filtro.FechaAsignacionDesde
                    });

                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Date,
                        ParameterName = "@FECHAASIGNACIONHASTA",
                        Value = filtro.FechaAsignacionHasta
                    });

                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.String,
                        ParameterName = "@USUARIO_ASIGNADO",
                        Value = filtro.UsuarioAsignado ?? ""
                    });


                    // A missing document state is sent as 0, like the other codes.
                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Decimal,
                        ParameterName = "@CODESTADOPRESTDOC",
                        Value = filtro.EstadoPrestadoDoc ?? 0
                    });

                    // Same read as in the pago filter: columns by name, null CODPRESTACION,
                    // FECHARADICADO, CODPRESASIGNACION or FECHAASIGNACION throw.
                    SqlDataReader dr = comando.ExecuteReader();

                    while (await dr.ReadAsync())
                    {
                        // FECHAVENCIMIENTO is the only column checked for DBNull and mapped to a
                        // null date; ESTADOPRESTACIONDOCUMENTO goes through Convert.ToInt32.
                        lista.Add(new PEFiltroRepartoItem()
                        {
                            NumeroRadicado = Convert.ToString(dr["NUMERORADICADO"]),
                            CodPrestacion = Convert.ToDecimal(dr["CODPRESTACION"]),
                            EstadoPrestacion = Convert.ToString(dr["ESTADOPRESTACION"]),
                            FechaRadicado = Convert.ToDateTime(dr["FECHARADICADO"]),
                            TipoDocumentoHumano = Convert.ToString(dr["TIPODOCUMENTOHUMANO"]),
                            NumeroDocumentoHumano = Convert.ToString(dr["NUMERODOCUMENTOHUMANO"]),
                            NombreHumano = Convert.ToString(dr["NOMBREHUMANO"]),
                            CodAuxilioAsignacion = Convert.ToDecimal(dr["CODPRESASIGNACION"]),
                            UsuarioAsignado = Convert.ToString(dr["USUARIO"]),
                            FechaAsignacion = Convert.ToDateTime(dr["FECHAASIGNACION"]),
                            FechaLimite = dr["FECHAVENCIMIENTO"] is DBNull ? null : Convert.ToDateTime(dr["FECHAVENCIMIENTO"]),
                            EstadoPrestacionDocumento = Convert.ToInt32(dr["ESTADOPRESTACIONDOCUMENTO"]),
                            DescripcionEstadoDocumento = Convert.ToString(dr["DESCRIPCIONESTADO"])
                        });
                    }

                    // Closing the reader here frees it before the using block disposes the command
                    // and the connection.
                    await dr.CloseAsync();
                }

                // An empty list when no assignment matches the filter.
                return lista;
            }
        }

        // from PrestacionEconomicaBD.2.cs
        /// <summary>
        /// Método para obtener el consecutivo de una nueva observación
        /// </summary>
        /// <returns></returns>
        private async Task<decimal> ObtenerConsecutivoObservacion()
        {
            // Starting from 0, AnyAsync is checked first because MaxAsync over an empty
            // non-nullable column throws. An empty table yields 1, and a highest key of 41 yields
            // 42.
            decimal consecutivo = default(decimal);

            bool registroExistente = await _contexto.PrestacionDocObs_MPE.AnyAsync();

            if (registroExistente)
            {
                consecutivo = await _contexto.PrestacionDocObs_MPE.MaxAsync(x => x.CODPRESTACIONDOCOBS);
            }


            return consecutivo + 1;
        }

        // from PrestacionEconomicaBD.2.cs
        /// <summary>
        /// Método para obtener el consecutivo de una nueva observación prestación
        /// </summary>
        /// <returns></returns>
        private async Task<decimal> ObtenerConsecutivoObservacionPE()
        {
            // Same rule over PrestacionObs_MPE: an empty table gives 1, otherwise the highest
            // CODPRESTACIONOBS plus one.
            decimal consecutivo = default(decimal);

            bool registroExistente = await _contexto.PrestacionObs_MPE.AnyAsync();

            if (registroExistente)
            {
                consecutivo = await _contexto.PrestacionObs_MPE.MaxAsync(x => x.CODPRESTACIONOBS);
            }


            return consecutivo + 1;
        }
    }
}
