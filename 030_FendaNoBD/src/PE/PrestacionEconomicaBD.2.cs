/*
 * Holds the data-access methods of PrestacionEconomicaBD for benefit requests. They read filter
 * lists, assignment histories and time histories, add observations, reassign users and load one
 * auxilio request from Oracle. Three access styles sit side by side. Stored-procedure reads open
 * their own SqlConnection from Motor.CadenaConexionAplicacion and map each reader row by column
 * name. Entity Framework reads and writes go through the shared _contexto, and one role check goes
 * through _AHContexto. The Oracle read uses a connection string passed in by the caller.
 * Observation inserts first compute the next key with a max-plus-one helper and then save at once.
 * Reassignments first check that the row exists, then load it, change it and save through the same
 * context.
 */
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using System.Data.SqlClient;
using Dapper;
using Oracle.ManagedDataAccess.Client;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// Clase PrestacionEconomicaBD
    /// </summary>
    public partial class PrestacionEconomicaBD : BaseBD
    {
        /// <summary>
        /// Métodos para la carga del filtro del radicado y la prestación
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns
        public async Task<List<AuxiliosPagoFiltroItem>> CargarFiltroAuxiliosPagoAsync(AuxiliosPagoFiltroViewModel filtro)
        {
            // Each call builds, opens and disposes its own connection, so nothing from the data
            // reader outlives the method; a search with no hits returns an empty list, not null.
            using (SqlConnection conexion = new SqlConnection(this.Motor.CadenaConexionAplicacion))
            {
                List<AuxiliosPagoFiltroItem> lista = new List<AuxiliosPagoFiltroItem>();

                await conexion.OpenAsync();

                using (SqlCommand comando = new SqlCommand("[SP_FILTRO_MPE_RADICADO_AUXILIOS]", conexion))
                {
                    // A CommandTimeout of 0 tells SqlCommand to wait for the procedure without
                    // limit, so a slow filter blocks the caller instead of throwing a timeout.
                    comando.CommandTimeout = 0;
                    comando.CommandType = CommandType.StoredProcedure;
                    // The filter values are sent as they come. In ADO.NET a parameter whose Value
                    // is a C# null, unlike DBNull.Value, is not sent at all, so a missing Radicado
                    // leaves the procedure to use its own default for @RADICADO.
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

                    // The session user comes from Motor.Usuario, not from the filter object, so
                    // the caller cannot pass a different user in @USUARIO_SESION.
                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.String,
                        ParameterName = "@USUARIO_SESION",
                        Value = this.Motor.Usuario
                    });

                    // The two boolean flags go to the procedure unchanged; how they combine with
                    // @USUARIO_SESION is decided inside the procedure, not here.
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

                    // Rows arrive in the order the procedure returns them, and that order is kept
                    // in the list.
                    SqlDataReader dr = comando.ExecuteReader();

                    while (await dr.ReadAsync())
                    {
                        // Columns are read by name, so a renamed column in the procedure result
                        // throws IndexOutOfRangeException. Convert.ToString turns a DB null into
                        // an empty string, while Convert.ToDecimal and Convert.ToDateTime throw
                        // InvalidCastException on DB null. The decimal and date columns must
                        // therefore never be null. CodAuxilioAsignacion is filled from the
                        // CODPRESASIGNACION column.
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

                    // The reader is closed before the command and connection are disposed; the
                    // IsClosed check keeps Close from running on a reader that is already shut.
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }

                return lista;
            }
        }

        /// <summary>
        /// Métodos para la carga del filtro del radicado y la prestación
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns
        public async Task<List<PEFiltroRepartoItem>> CargarFiltroRepartoAuxiliosAsync(PEFiltroReparto filtro)
        {
            // Same connection and mapping pattern as CargarFiltroAuxiliosPagoAsync, but with
            // assignment-date and assigned-user filters and extra columns in each row.
            using (SqlConnection conexion = new SqlConnection(this.Motor.CadenaConexionAplicacion))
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

                    // Null codes are coalesced to 0, so each decimal parameter is always sent. For
                    // example, a filter with CodPrestacion null sends @CODPRESTACION = 0. What 0
                    // selects is decided by the procedure.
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

                    // The two date bounds are not coalesced. When either is null, the parameter is
                    // left unsent and the procedure default applies. DbType.Date keeps only the
                    // date part.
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

                    // A null assigned user becomes an empty string, so @USUARIO_ASIGNADO is always
                    // sent.
                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.String,
                        ParameterName = "@USUARIO_ASIGNADO",
                        Value = filtro.UsuarioAsignado ?? ""
                    });


                    // The document-state filter is sent only by this auxilios procedure; the
                    // pension reparto call has no such parameter.
                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Decimal,
                        ParameterName = "@CODESTADOPRESTDOC",
                        Value = filtro.EstadoPrestadoDoc ?? 0
                    });

                    SqlDataReader dr = comando.ExecuteReader();

                    while (await dr.ReadAsync())
                    {
                        // FECHAVENCIMIENTO is the only column checked for DB null, and it maps to
                        // a null FechaLimite. FECHAASIGNACION and the numeric columns must hold
                        // values or the conversion throws. ESTADOPRESTACIONDOCUMENTO is read as an
                        // int.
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

                    // CloseAsync ends the reader before the using blocks dispose the command and
                    // the connection.
                    await dr.CloseAsync();
                }

                return lista;
            }
        }

        /// <summary>
        /// Métodos para la carga del filtro del radicado y la prestación
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns
        public async Task<List<PEFiltroRepartoItem>> CargarFiltroRepartoPensionAsync(PEFiltroReparto filtro)
        {
            // Matches CargarFiltroRepartoAuxiliosAsync except for three things. It calls the
            // pension procedure, it sends seven parameters with no document-state filter, and it
            // takes the assignment key from a different column.
            using (SqlConnection conexion = new SqlConnection(this.Motor.CadenaConexionAplicacion))
            {
                List<PEFiltroRepartoItem> lista = new List<PEFiltroRepartoItem>();

                await conexion.OpenAsync();

                using (SqlCommand comando = new SqlCommand("[SP_FILTRO_MPE_RADICADO_REPARTO_PENSION]", conexion))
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

                    SqlDataReader dr = comando.ExecuteReader();

                    while (await dr.ReadAsync())
                    {
                        // For pensions, CodAuxilioAsignacion is filled from CODPENSIONASIGNACION,
                        // so callers get the pension assignment key in the same property the
                        // auxilios list uses.
                        lista.Add(new PEFiltroRepartoItem()
                        {
                            NumeroRadicado = Convert.ToString(dr["NUMERORADICADO"]),
                            CodPrestacion = Convert.ToDecimal(dr["CODPRESTACION"]),
                            EstadoPrestacion = Convert.ToString(dr["ESTADOPRESTACION"]),
                            FechaRadicado = Convert.ToDateTime(dr["FECHARADICADO"]),
                            TipoDocumentoHumano = Convert.ToString(dr["TIPODOCUMENTOHUMANO"]),
                            NumeroDocumentoHumano = Convert.ToString(dr["NUMERODOCUMENTOHUMANO"]),
                            NombreHumano = Convert.ToString(dr["NOMBREHUMANO"]),
                            CodAuxilioAsignacion = Convert.ToDecimal(dr["CODPENSIONASIGNACION"]),
                            UsuarioAsignado = Convert.ToString(dr["USUARIO"]),
                            FechaAsignacion = Convert.ToDateTime(dr["FECHAASIGNACION"]),
                            FechaLimite = dr["FECHAVENCIMIENTO"] is DBNull ? null : Convert.ToDateTime(dr["FECHAVENCIMIENTO"]),
                            EstadoPrestacionDocumento = Convert.ToInt32(dr["ESTADOPRESTACIONDOCUMENTO"]),
                            DescripcionEstadoDocumento = Convert.ToString(dr["DESCRIPCIONESTADO"])
                        });
                    }

                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }

                return lista;
            }
        }

        /// <summary>
        /// Métodos para la carga del
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns
        public async Task<List<AuxilioAsignacionDet_MPE>> ObtenerasignacionAuxLista(decimal codPrestacion)
        {
            // Returns the assignment history of one prestación as rows of
            // AuxilioAsignacionDet_MPE, filled by a stored procedure with only @CODPRESTACION as
            // input.
            using (SqlConnection conexion = new SqlConnection(this.Motor.CadenaConexionAplicacion))
            {
                List<AuxilioAsignacionDet_MPE> lista = new List<AuxilioAsignacionDet_MPE>();

                await conexion.OpenAsync();

                using (SqlCommand comando = new SqlCommand("[SP_OBTENER_ASIGNACIONES_HUMANO_HIS_MPE]", conexion))
                {
                    comando.CommandTimeout = 0;
                    comando.CommandType = CommandType.StoredProcedure;
                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Decimal,
                        ParameterName = "@CODPRESTACION",
                        Value = codPrestacion
                    });

                    SqlDataReader dr = comando.ExecuteReader();

                    while (await dr.ReadAsync())
                    {
                        // FECHAVENCIMIENTO is converted straight into VIGENCIA with no DB null
                        // check. Every history row must carry a deadline, or Convert.ToDateTime
                        // throws and the whole call fails. The same holds for FASE, FECHA and
                        // CODESTADO.
                        lista.Add(new AuxilioAsignacionDet_MPE()
                        {
                            CODPRESASIGNACION = Convert.ToDecimal(dr["CODPRESASIGNACION"]),
                            CODESTADO = Convert.ToInt32(dr["CODESTADO"]),
                            ESTADO = Convert.ToString(dr["ESTADO"]),
                            FASE = Convert.ToDecimal(dr["FASE"]),
                            USUARIO = Convert.ToString(dr["USUARIO"]),
                            USUARIOASIGNA = Convert.ToString(dr["USUARIOASIGNA"]),
                            FECHA = Convert.ToDateTime(dr["FECHA"]),
                            VIGENCIA = Convert.ToDateTime(dr["FECHAVENCIMIENTO"]),
                            QUIEN = Convert.ToString(dr["QUIEN"]),
                            OBSERVACION = Convert.ToString(dr["OBSERVACION"])
                        });
                    }

                    await dr.CloseAsync();
                }

                return lista;
            }
        }

        /// <summary>
        /// Métodos para la carga del
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns
        public async Task<List<PresOTAsignacionDet_MPE>> ObtenerasignacionOTLista(decimal codPrestacion)
        {
            // Same flow as ObtenerasignacionAuxLista, but for the OT assignment history.
            using (SqlConnection conexion = new SqlConnection(this.Motor.CadenaConexionAplicacion))
            {
                List<PresOTAsignacionDet_MPE> lista = new List<PresOTAsignacionDet_MPE>();

                await conexion.OpenAsync();

                using (SqlCommand comando = new SqlCommand("[SP_OBTENER_ASIGNACIONES_HUMANOOT_HIS_MPE]", conexion))
                {
                    comando.CommandTimeout = 0;
                    comando.CommandType = CommandType.StoredProcedure;
                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Decimal,
                        ParameterName = "@CODPRESTACION",
                        Value = codPrestacion
                    });

                    SqlDataReader dr = comando.ExecuteReader();

                    while (await dr.ReadAsync())
                    {
                        // The procedure's CODPRESASIGNACION column fills CODPRESTAOTASIGNA. This
                        // model has no FASE, so no phase column is read.
                        lista.Add(new PresOTAsignacionDet_MPE()
                        {
                            CODPRESTAOTASIGNA = Convert.ToDecimal(dr["CODPRESASIGNACION"]),
                            CODESTADO = Convert.ToInt32(dr["CODESTADO"]),
                            ESTADO = Convert.ToString(dr["ESTADO"]),
                            USUARIO = Convert.ToString(dr["USUARIO"]),
                            USUARIOASIGNA = Convert.ToString(dr["USUARIOASIGNA"]),
                            FECHA = Convert.ToDateTime(dr["FECHA"]),
                            VIGENCIA = Convert.ToDateTime(dr["FECHAVENCIMIENTO"]),
                            QUIEN = Convert.ToString(dr["QUIEN"]),
                            OBSERVACION = Convert.ToString(dr["OBSERVACION"])
                            
                        });
                    }

                    await dr.CloseAsync();
                }

                return lista;
            }
        }

        /// <summary>
        /// Métodos para la carga del
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns
        public async Task<List<PensionAsignacionDet_MPE>> ObtenerasignacionPenLista(decimal codPrestacion)
        {
            // Same flow as ObtenerasignacionAuxLista, but for pension assignments.
            using (SqlConnection conexion = new SqlConnection(this.Motor.CadenaConexionAplicacion))
            {
                List<PensionAsignacionDet_MPE> lista = new List<PensionAsignacionDet_MPE>();

                await conexion.OpenAsync();

                using (SqlCommand comando = new SqlCommand("[SP_OBTENER_ASIGNACIONES_HUMANO_HIS_PENSIONES_MPE]", conexion))
                {
                    comando.CommandTimeout = 0;
                    comando.CommandType = CommandType.StoredProcedure;
                    comando.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Decimal,
                        ParameterName = "@CODPRESTACION",
                        Value = codPrestacion
                    });

                    SqlDataReader dr = comando.ExecuteReader();

                    while (await dr.ReadAsync())
                    {
                        // The pension history key comes from CODPENSIONASIGNACION, and FASE is
                        // read as in the auxilios history.
                        lista.Add(new PensionAsignacionDet_MPE()
                        {
                            CODPENSIONASIGNACION = Convert.ToDecimal(dr["CODPENSIONASIGNACION"]),
                            CODESTADO = Convert.ToInt32(dr["CODESTADO"]),
                            ESTADO = Convert.ToString(dr["ESTADO"]),
                            FASE = Convert.ToDecimal(dr["FASE"]),
                            USUARIO = Convert.ToString(dr["USUARIO"]),
                            USUARIOASIGNA = Convert.ToString(dr["USUARIOASIGNA"]),
                            FECHA = Convert.ToDateTime(dr["FECHA"]),
                            VIGENCIA = Convert.ToDateTime(dr["FECHAVENCIMIENTO"]),
                            QUIEN = Convert.ToString(dr["QUIEN"]),
                            OBSERVACION = Convert.ToString(dr["OBSERVACION"])
                        });
                    }

                    await dr.CloseAsync();
                }

                return lista;
            }
        }

        /// <summary>
        /// Método para la carga de la información de observaciones por tipo de documento
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public async Task<AuxilioDocumentoObservacion> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Echoes both keys back and attaches every document observation that matches both of
            // them. With no matches, Observaciones is an empty list, not null.
            AuxilioDocumentoObservacion modelo = new AuxilioDocumentoObservacion()
            {
                CodPrestacion = codPrestacion,
                CodTipoDocumento = codTipoDocumento,
                Observaciones = await _contexto.PrestacionDocObs_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento).ToListAsync()
            };

            return modelo;
        }

        /// <summary>
        /// Método para la carga de la información de observaciones por tipo de documento
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public async Task<List<ObservacionPE>> CargarObservacionesPE(decimal codPrestacion)
        {

            // The projection runs inside the query, so only the observation key and text are read.
            // CodPrestacion is filled from the argument, not from the row.
            return await _contexto.PrestacionObs_MPE.Where(x => x.CODPRESTACION == codPrestacion).Select(x => new ObservacionPE() {
                CodPrestacion = codPrestacion,
                CodPrestacionOb = x.CODPRESTACIONOBS,
                Observacion = x.OBSERVACION
            }).ToListAsync();
        }

        /// <summary>
        /// Método para insertar una observación
        /// </summary>
        /// <param name="modelo"></param>
        /// <returns></returns>
        public async Task InsertarObservaciones(ObservacionDocumento modelo)
        {
            // The key is computed before the entity is built. FECHA is the server's local time and
            // USUARIO the session user, so the caller supplies only the prestación, the document
            // type and the text.
            PrestacionDocObs_MPE observacion = new PrestacionDocObs_MPE()
            {
                CODPRESTACIONDOCOBS = await ObtenerConsecutivoObservacion(),
                CODPRESTACION = modelo.CodPrestacion,
                CODTIPODOCUMENTOPRE = modelo.CodTipoDocumento,
                OBSERVACIONES = modelo.Observacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };

            // The row is saved immediately. Any other pending changes on the shared _contexto are
            // written in the same SaveChangesAsync.
            await _contexto.PrestacionDocObs_MPE.AddAsync(observacion);
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Método para insertar una observación prestación
        /// </summary>
        /// <param name="modelo"></param>
        /// <returns></returns>
        public async Task InsertarObservacionPE(ObservacionPE modelo)
        {
            // Same pattern as InsertarObservaciones, for observations tied to the prestación as a
            // whole rather than to one document type.
            PrestacionObs_MPE observacion = new PrestacionObs_MPE()
            {
                CODPRESTACIONOBS = await ObtenerConsecutivoObservacionPE(),
                CODPRESTACION = modelo.CodPrestacion,
                OBSERVACION = modelo.Observacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };

            await _contexto.PrestacionObs_MPE.AddAsync(observacion);
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Método para obtener el consecutivo de una nueva observación
        /// </summary>
        /// <returns></returns>
        private async Task<decimal> ObtenerConsecutivoObservacion()
        {
            // The next key is the table-wide maximum plus one. AnyAsync runs first because
            // MaxAsync over an empty sequence of a non-nullable decimal throws
            // InvalidOperationException. Example: an empty table gives 0 + 1 = 1; a largest
            // CODPRESTACIONDOCOBS of 41 gives 42.
            decimal consecutivo = default(decimal);

            bool registroExistente = await _contexto.PrestacionDocObs_MPE.AnyAsync();

            if (registroExistente)
            {
                // The maximum is taken over all rows, not per prestación, so keys are unique
                // across the whole table.
                consecutivo = await _contexto.PrestacionDocObs_MPE.MaxAsync(x => x.CODPRESTACIONDOCOBS);
            }


            return consecutivo + 1;
        }

        /// <summary>
        /// Método para obtener el consecutivo de una nueva observación prestación
        /// </summary>
        /// <returns></returns>
        private async Task<decimal> ObtenerConsecutivoObservacionPE()
        {
            // Same max-plus-one rule as ObtenerConsecutivoObservacion, applied to
            // CODPRESTACIONOBS. An empty table yields 1.
            decimal consecutivo = default(decimal);

            bool registroExistente = await _contexto.PrestacionObs_MPE.AnyAsync();

            if (registroExistente)
            {
                consecutivo = await _contexto.PrestacionObs_MPE.MaxAsync(x => x.CODPRESTACIONOBS);
            }


            return consecutivo + 1;
        }

        /// <summary>
        /// Método para la carga del HISTÓRICO de tiempos por prestación
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public async Task<List<PrestacionTiempoAuxilio_MVPE>> ListaPrestacionTiempoAuxilio(decimal codPrestacion, decimal codSubtipoPrestacion, decimal codTipoTramite, decimal codEstadoPrestacion)
        {
            // Reads the historical attention and resolution times for one prestación. The
            // procedure receives the prestación, subtype, procedure-type and state codes.
            using (SqlConnection conexion = new SqlConnection(this.Motor.CadenaConexionAplicacion))
            {
                List<PrestacionTiempoAuxilio_MVPE> lista = new List<PrestacionTiempoAuxilio_MVPE>();

                await conexion.OpenAsync();

                using (SqlCommand cmd_XDAS = new SqlCommand("[Auxilio_Fecha_registro_HISTORICO_PRESTACION]", conexion))
                {
                    cmd_XDAS.CommandTimeout = 0;
                    cmd_XDAS.CommandType = CommandType.StoredProcedure;
                    // These parameter names use underscores (@COD_PRESTACION, @COD_TIPO_TRAMITE,
                    // and so on), unlike the other procedures. They must match this procedure's
                    // declared names exactly.
                    cmd_XDAS.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Decimal,
                        ParameterName = "@COD_PRESTACION",
                        Value = codPrestacion
                    });

                    cmd_XDAS.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Decimal,
                        ParameterName = "@CODSUBTIPO_PRESTACION",
                        Value = codSubtipoPrestacion
                    });

                    cmd_XDAS.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Decimal,
                        ParameterName = "@COD_TIPO_TRAMITE",
                        Value = codTipoTramite
                    });

                    cmd_XDAS.Parameters.Add(new SqlParameter()
                    {
                        DbType = DbType.Decimal,
                        ParameterName = "@COD_ESTADO_PRESTACION",
                        Value = codEstadoPrestacion
                    });

                    SqlDataReader dr = cmd_XDAS.ExecuteReader();

                    while (await dr.ReadAsync())
                    {
                        // No column here is checked for DB null. Both cutoff dates and the three
                        // numeric times must be present in every row, or the conversion throws.
                        // CODTIPOTRAMITE is read as an int.
                        lista.Add(new PrestacionTiempoAuxilio_MVPE()
                        {
                            CODTIPOTRAMITE = Convert.ToInt32(dr["CODTIPOTRAMITE"]),
                            FECHA = Convert.ToDateTime(dr["FECHA"]),
                            CORTEVENCIATENCION = Convert.ToDateTime(dr["CORTE_VENCIMIENTO_ATENCION"]),
                            CORTEVENCIRESOLUCION = Convert.ToDateTime(dr["CORTE_VENCIMIENTO_RESOLUCION"]),
                            TIEMPOATENCIO = Convert.ToDecimal(dr["TIEMPOATENCION"]),
                            TIEMPORESOLUCION = Convert.ToDecimal(dr["TIEMPORESOLUCION"]),
                            ESTADO = Convert.ToString(dr["ESTADO"]),
                            TOTAL_SIN_SUSPENSION = Convert.ToDecimal(dr["TOTAL_SIN_DIAS_DE_SUSPENSION"])
                        });
                    }

                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }

                return lista;
            }
        }

        /// <summary>
        /// Actualiza el usuario asignado del proceso de Prestaciones Económicas de Auxilios
        /// </summary>
        /// <param name="codPrestacion"  >Código de asociación de prestación con documento </param>
        /// <param name="usuarioAsignado">Código de usuario o cargo a asginar</param>
        /// <returns></returns>
        public async Task ActualizarUsuarioAsignado( decimal codPrestacion, int codAuxilioAsignacion, string usuarioAsignado)
        {
            // Checking first turns a missing prestación and assignment pair into an
            // ApplicationException with a readable message. Without it the next step would hand
            // back null.
            bool existeData = await ExisteAuxilioAsignacion(codPrestacion, codAuxilioAsignacion);

            if (!existeData)
                throw new ApplicationException(string.Format("No se encuentra asignación registrada"));

            // The changes below are written by SaveChangesAsync only because this entity was
            // loaded through _contexto and is tracked there.
            var asignacion = await ObtenerActualAsignacion(codPrestacion, codAuxilioAsignacion);

            // The new owner gets a fresh FECHA. The acting session user is recorded in QUIEN,
            // while the pension variant records it in USUARIOASIGNA.
            asignacion.USUARIO = usuarioAsignado;
            asignacion.FECHA = DateTime.Now;
            asignacion.QUIEN = Motor.Usuario;

            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Actualiza el usuario asignado del proceso de Prestaciones Económicas de Pensiones
        /// </summary>
        /// <param name="codPrestacion"  >Código de asociación de prestación con documento </param>
        /// <param name="usuarioAsignado">Código de usuario o cargo a asginar</param>
        /// <returns></returns>
        public async Task ActualizarUsuarioAsignadoPension( decimal codPrestacion, int codPensionAsignacion, string usuarioAsignado)
        {
            // Same check, load and save sequence as ActualizarUsuarioAsignado, against the pension
            // assignment table.
            bool existeData = await ExisteAuxilioAsignacionPension(codPrestacion, codPensionAsignacion);

            if (!existeData)
                throw new ApplicationException(string.Format("No se encuentra asignación registrada"));

            var asignacion = await ObtenerActualAsignacionPension(codPrestacion, codPensionAsignacion);

            asignacion.USUARIO = usuarioAsignado;
            asignacion.FECHA = DateTime.Now;
            // The pension flow stores the acting user in USUARIOASIGNA and leaves QUIEN untouched.
            asignacion.USUARIOASIGNA = Motor.Usuario;

            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Obtiene la prestación de auxilio de acuerdo con el código de asociación de prestación con documento
        /// </summary>
        /// <param name="codPrestacion"  >Código de asociación de prestación con documento </param>
        /// <returns></returns>
        private async Task<AuxilioAsignacionDet_MPE> ObtenerActualAsignacion(decimal codPrestacion, int codAuxilioAsignacion)
        {
            // The join returns the assignment only when a matching Auxilio_MPE row also exists.
            // Otherwise FirstOrDefaultAsync gives null. The existence check in
            // ActualizarUsuarioAsignado looks only at the detail table, so both rows must exist
            // for the update to reach a non-null entity.
            var consulta = from p in _contexto.Auxilio_MPE
                           join pp in _contexto.AuxilioAsignacionDet_MPE on p.CODPRESTACION equals pp.CODPRESTACION
                           where p.CODPRESTACION == codPrestacion && pp.CODPRESASIGNACION == codAuxilioAsignacion
                           select pp;


            return await consulta.FirstOrDefaultAsync();
        }

        /// <summary>
        /// Obtiene la prestación de auxilio de acuerdo con el código de asociación de prestación con documento
        /// </summary>
        /// <param name="codPrestacion"  >Código de asociación de prestación con documento </param>
        /// <returns></returns>
        private async Task<PensionAsignacionDet_MPE> ObtenerActualAsignacionPension(decimal codPrestacion, int codPensionAsignacion)
        {
            // For pensions the parent table joined is Prestacion_MPE instead of Auxilio_MPE;
            // otherwise the lookup matches ObtenerActualAsignacion.
            var consulta = from p in _contexto.Prestacion_MPE
                           join pp in _contexto.PensionAsignacionDet_MPE on p.CODPRESTACION equals pp.CODPRESTACION
                           where p.CODPRESTACION == codPrestacion && pp.CODPENSIONASIGNACION == codPensionAsignacion
                           select pp;


            return await consulta.FirstOrDefaultAsync();
        }

        /// <summary>
        /// Método para determinar si existen datos para el código de prestación de auxilios y el código de asignación
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codAuxilioAsignacion"></param>
        /// <returns></returns>
        private async Task<bool> ExisteAuxilioAsignacion(decimal codPrestacion, int codAuxilioAsignacion)
        {
            // True when at least one detail row matches both the prestación and the int assignment
            // code. The int is compared against the stored CODPRESASIGNACION.
            return await _contexto.AuxilioAsignacionDet_MPE.AnyAsync(x => x.CODPRESTACION == codPrestacion && x.CODPRESASIGNACION == codAuxilioAsignacion);
        }

        /// <summary>
        /// Método para determinar si existen datos para el código de prestación de pensiones y el código de asignación
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codPensionAsignacion"></param>
        /// <returns></returns>
        private async Task<bool> ExisteAuxilioAsignacionPension(decimal codPrestacion, int codPensionAsignacion)
        {
            // Pension counterpart of ExisteAuxilioAsignacion, matching on CODPENSIONASIGNACION.
            return await _contexto.PensionAsignacionDet_MPE.AnyAsync(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONASIGNACION == codPensionAsignacion);
        }

        /// <summary>
        /// Método para la carga de la información de la solicitud de auxilio
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public async Task<SolicitudAuxilio_M> CargarSolicitudAuxilio(decimal codPrestacion, string cadenaConexionParticular)
        {
            // Without a connection string the method returns an empty model and never opens an
            // Oracle connection.
            if (cadenaConexionParticular is null) return new SolicitudAuxilio_M();

            SolicitudAuxilio_M solicitudAuxilio = new SolicitudAuxilio_M();

            try
            {
                using OracleConnection oradb = new OracleConnection(cadenaConexionParticular);
                //se utilizan comandos Oracle para generar conexión con la BD

                oradb.Open();
                // An anonymous PL/SQL block calls a procedure with the prestación code and a fixed
                // second argument. It runs on the same open connection before the select below.
                await using var consulta = oradb.CreateCommand();
                string sql = "Begin " +
                            "Step2(:codPrestacion,'1'); " +
                            "END;";
                consulta.CommandText = sql;
                // The code is bound as a string. ODP.NET binds by position unless BindByName is
                // set, which is harmless with one parameter but matters if more are added out of
                // order.
                consulta.Parameters.Add(new OracleParameter("codPrestacion", codPrestacion.ToString()));

                await consulta.ExecuteNonQueryAsync();


                 // The select returns every column, and the loop below reads them by ordinal. Any
                 // change in the column order of SVRE_TEMPO shifts every mapped field. Ordinals 0,
                 // 4 and 20 are skipped.
                 string sqlC = "SELECT* FROM SVRE_TEMPO " +
                               "WHERE SOLICITUD = :solicitud " +
                               "AND ID = 1";
                await using var command = oradb.CreateCommand();
                command.CommandText = sqlC;
                command.Parameters.Add(new OracleParameter("solicitud", codPrestacion.ToString()));

                // Each row overwrites the same object, so with several matching rows the last one
                // read wins. With none, the empty model created above is returned.
                await using var reader = await command.ExecuteReaderAsync();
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
                    // Both dates are converted without a DB null check. A null value throws, and
                    // the catch below turns that into an error model.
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
                // Any failure, whether connecting, in the PL/SQL call or in a conversion, returns
                // a fresh model whose PRESTACION holds "error - " plus the exception message.
                // Callers must inspect PRESTACION to tell failure from data.
                return new SolicitudAuxilio_M { PRESTACION = $"error - {ex.Message}" };
            }

            return solicitudAuxilio;
        }

        /// <summary>
        /// Método para validar el rol y el usuario asignado al estado de la prestación seleccionada
        /// </summary>
        /// <param name="rolUsuario"></param>
        /// <param name="usuarioAsignado"></param>
        /// <returns></returns>
        public async Task<bool> ValidarUsuarioRolxPrestacionEstado(string rolUsuario, string usuarioAsignado)
        {
            // Uses the separate _AHContexto and returns true when at least one role row pairs the
            // given role with the given user.
            return  await _AHContexto.RolUsuario_MH.AnyAsync(x => x.ROL == rolUsuario &&
                                                                  x.USUARIO == usuarioAsignado);
        }

        /// <summary>
        /// Método para seleccionar el auxilio
        /// </summary>
        /// <param name="codPrestacion"></param>
        public async Task<Auxilio_MPE> SeleccionarAuxilio(decimal codPrestacion)
        {
            // Returns the first auxilio with that prestación code, or null when there is none.
            return await _contexto.Auxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Método para seleccionar un auxilio por beneficiario
        /// </summary>
        /// <param name="codAuxilioBeneficiario"></param>
        public async Task<AuxilioBeneficiario_MPE> SeleccionarAuxilioBeneficiario(decimal codAuxilioBeneficiario)
        {
            // Looks up by CODPRESTAAUXILIARBENEF and returns null when no row matches.
            return await _contexto.AuxilioBeneficiario_MPE.Where(x => x.CODPRESTAAUXILIARBENEF == codAuxilioBeneficiario).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Método para insertar en PresDocAuxCriterio_MPE
        /// </summary>
        /// <param name="modelo"></param>
        public void InsertarDocumentoCriterioAuxilio(PresDocAuxCriterio_MPE modelo)
        {
            // A synchronous add and save. The model is stored exactly as given, including its
            // keys, and other pending changes on _contexto are saved with it.
            _contexto.PresDocAuxCriterio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Método para insertar en PresDocPenCriterio_MPE
        /// </summary>
        /// <param name="modelo"></param>
        public void InsertarDocumentoCriterioPensiones(PresDocPenCriterio_MPE modelo)
        {
            // Pension counterpart of InsertarDocumentoCriterioAuxilio, with the same synchronous
            // save on _contexto.
            _contexto.PresDocPenCriterio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Método para determinar si existe  un documento PrestacionDocCriterio_MPE
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="codCriterio"></param>
        /// <param name="fase"></param>
        public bool ExisteDocumentoCriterioAuxilio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            // All four values, including the phase, must match for true.
            // InsertarDocumentoCriterioAuxilio does not call this check, so avoiding a duplicate
            // row is left to the caller.
            return _contexto.PresDocAuxCriterio_MPE.Any(x => x.CODPRESTACION == codPrestacion &&
                                                             x.CODTIPODOCUMENTOPRE == codTipoDocumento &&
                                                             x.CODCRITERIODOCUMENTO == codCriterio &&
                                                             x.FASE == fase);
        }
    }
}
