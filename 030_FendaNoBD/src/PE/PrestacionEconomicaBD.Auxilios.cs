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

namespace FendaNo.BD.PE
{
    /// <summary>
    /// What PrestacionAuxilioPrc (002) calls on PrestacionEconomicaBD and only the other-version pieces held
    /// (PrestacionEconomicaBD.cs, .2, .4, .7 stay out of the build): each method is taken from the piece named above
    /// it, over the kept model and the PE/FM contexts.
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

            // Returns an empty list when the prestación has no observations. CodPrestacion is
            // filled from the argument, not read from the row.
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
            // A criterion record is identified by all four values together. A match on fewer
            // fields does not count as existing.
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
            // Inserts and saves at once, with no duplicate check here. SaveChanges also flushes
            // any other pending changes in the shared context, and a key conflict surfaces as an
            // exception from SaveChanges.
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
            // Returns null when no auxilio has this code.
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
            // Uses the separate _AHContexto. The result is true only when a row matches both the
            // exact role and the exact user, with string comparison done by the database.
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
            // Only the properties flagged as modified here are written by SaveChangesAsync. Null
            // dates and amounts and an empty OBSERVACION are skipped, so they never overwrite a
            // stored value with null.
            if(respuesta.FECHAENVIOFONDOS.HasValue) _contexto.Entry(respuesta).Property(x => x.FECHAENVIOFONDOS).IsModified = true;
            if (respuesta.VALORTOTAL.HasValue) _contexto.Entry(respuesta).Property(x => x.VALORTOTAL).IsModified = true;
            if (respuesta.NUMRESOLUCION.HasValue) _contexto.Entry(respuesta).Property(x => x.NUMRESOLUCION).IsModified = true;
            if (respuesta.FECHARESOLUCION.HasValue) _contexto.Entry(respuesta).Property(x => x.FECHARESOLUCION).IsModified = true;
            if (!string.IsNullOrEmpty(respuesta.OBSERVACION)) _contexto.Entry(respuesta).Property(x => x.OBSERVACION).IsModified = true;
            // FECHARESPUESTA and USUARIORESPUESTA are always written, even when they are null, so
            // the caller must fill both before calling this method.
            _contexto.Entry(respuesta).Property(x => x.FECHARESPUESTA).IsModified = true;
            _contexto.Entry(respuesta).Property(x => x.USUARIORESPUESTA).IsModified = true;

            // Every change the context is tracking is saved here, not only this response.
            await _contexto.SaveChangesAsync();
        }

        // from PrestacionEconomicaBD.4.cs
        /// <summary>
        /// Returns null when the request has no notification for this act.
        /// </summary>
        public ActoNotifAuxilio_MPE? ObtenerNotificacionActoAuxilio(decimal codPrestacion, decimal codActo)
        {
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
            using var transaccion = await _contexto.Database.BeginTransactionAsync();
            try
            {
                await _contexto.SaveChangesAsync();
                await transaccion.CommitAsync();
            }
            catch (Exception ex)
            {
                await transaccion.RollbackAsync();
                throw;
            }
        }

        // from PrestacionEconomicaBD.5.cs
        public ActoNotifEstado_MPE EstadoNotificacion(decimal codNotificacionEstado)
        {
            return _contexto.ActoNotifEstado_MPE
                .FirstOrDefault(x => x.CODACTONOTIFESTADO == codNotificacionEstado);
        }

        // from PrestacionEconomicaBD.5.cs
        /// <summary>
        /// Reads from _FMContexto, not from the fund context.
        /// </summary>
        public async Task<Usuario_MH> ObtenerUsuarioGalbedex(string usuario)
        {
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
            return await _contexto.EstadoPrestacionAuxilio_MPE.ToListAsync();
        }

        // from PrestacionEconomicaBD.cs
        public async Task<List<AuxiliosFiltroItem>> CargarFiltroAuxiliosAsync(AuxiliosFiltroViewModel filtro)
        {
            // Each filter value that is null is skipped inside the query. The result has one row
            // per entity, and Max picks a single name when rows disagree.
            return await (from x in _contexto.PrestacionEconomica_MFM
                          where (!filtro.CodEntidad.HasValue || (decimal?)x.CODENTIDAD == filtro.CodEntidad) && (!filtro.FechaIniProcesoSolicitud.HasValue || x.FECHASOLICITUD >= filtro.FechaIniProcesoSolicitud) && (!filtro.FechaFinProcesoSolicitud.HasValue || x.FECHASOLICITUD <= filtro.FechaFinProcesoSolicitud) && (!filtro.CodTipoPrestacion.HasValue || x.CODTIPOPRESTACION == filtro.CodTipoPrestacion) && (!filtro.CodTipoTramite.HasValue || x.CODTIPOTRAMITE == filtro.CodTipoTramite)
                          group x by x.CODENTIDAD into x
                          select new AuxiliosFiltroItem
                          {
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
            using (SqlConnection conexion = new SqlConnection(this.Motor.CadenaConexionGeneral))
            {
                List<AuxiliosPagoFiltroItem> lista = new List<AuxiliosPagoFiltroItem>();

                await conexion.OpenAsync();

                using (SqlCommand comando = new SqlCommand("[SP_FILTRO_MPE_RADICADO_AUXILIOS]", conexion))
                {
                    // A timeout of 0 makes the command wait without limit for the procedure to
                    // finish.
                    comando.CommandTimeout = 0;
                    comando.CommandType = CommandType.StoredProcedure;
                    // Unlike the distribution filters, nothing here is coalesced. A null filter
                    // value is treated by SqlClient as not supplied, and the procedure's default
                    // applies.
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

                    // The session user is always sent. The two flags below decide whether rows of
                    // other users or only unassigned rows come back.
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

                    SqlDataReader dr = comando.ExecuteReader();

                    while (await dr.ReadAsync())
                    {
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

                    // Closing the reader releases the connection for reuse. If reading throws,
                    // disposing the connection at the end of the using block closes it as well.
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }

                return lista;
            }
        }
    }
}
