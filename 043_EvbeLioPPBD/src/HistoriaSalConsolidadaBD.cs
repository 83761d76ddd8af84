using Oracle.ManagedDataAccess.Client;
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using Certificacion_MPP = FendaNo.Modelo.PE.Certificacion_MPP;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Data access for consolidated salary history, its management notes (gestiones) and its audit
    /// trail. The instance owns _contexto. ActualizarGestion, EscalarHistorialSalarial and the
    /// employee-wide Eliminar open their own short-lived contexts, so their writes are not part of
    /// _contexto's unit of work.
    /// </summary>
    public class HistoriaSalConsolidadaBD : BaseBD
    {
        private BDContextoHistoriaSalarialConsolidada _contexto;
        private ValidacionInformacionBD _validacionInformacionBD;

        /// <summary>
        /// Constructor
        /// </summary>
        public HistoriaSalConsolidadaBD(Motor MotorBD)
            : base(MotorBD)
        {
            this._contexto = new BDContextoHistoriaSalarialConsolidada(Motor);
            this._validacionInformacionBD = new ValidacionInformacionBD(MotorBD);
        }

        /// <summary>
        /// _contexto is released only on an explicit dispose, but the field is cleared in both
        /// paths, so the instance cannot be used after either.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._contexto != null)
                {
                    this._contexto.Dispose();
                }
            }
            this._contexto = null;
            base.Dispose(disposing);
        }

        public List<HistoriaSalConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado)
        {
            return _contexto.HistoriaSalConsolidada_MPP.Where(x=>x.CODEMPLEADO == codEmpleado).ToList();
        }

        /// <summary>
        /// Deletes an employee's history rows and their gestiones, skipping rows whose state is in
        /// estadosExcluir. A null or empty list deletes every row of the employee. No audit entries
        /// are written.
        /// </summary>
        public void Eliminar(decimal codEmpleado, List<decimal> estadosExcluir = null)
        {
            using (BDContextoHistoriaConsolidada bd = new BDContextoHistoriaConsolidada(Motor))
            {
                // Both deletes run in one transaction, so a failure while removing history rows
                // also rolls back the gestiones already removed.
                using (var transaction = bd.Database.BeginTransaction())
                {
                    // Primero, obtener las gestiones relacionadas con las historias a eliminar
                    List<GestionHistoriaSalarial_MPP> gestiones = null;

                    // This filter must stay the same as the one applied to historiasQuery below.
                    // Otherwise gestiones of rows that are kept get deleted, or rows get deleted
                    // while their gestiones stay.
                    if (estadosExcluir != null && estadosExcluir.Any())
                    {
                        // Solo eliminar registros con estados permitidos
                        gestiones = (from hl in bd.HistoriaSalConsolidada_MPP
                                     join g in bd.GestionHistoriaSalarial_MPP
                                     on hl.CODHISTORIASALCONSOLIDADA equals g.CODHISTORIASALCONSOLIDADA
                                     where hl.CODEMPLEADO == codEmpleado
                                     && !estadosExcluir.Contains(hl.CODESTADOHISTORIASAL)
                                     select g).ToList();
                    }
                    else
                    {
                        // Sin filtro, eliminar todos
                        gestiones = (from hl in bd.HistoriaSalConsolidada_MPP
                                     join g in bd.GestionHistoriaSalarial_MPP
                                     on hl.CODHISTORIASALCONSOLIDADA equals g.CODHISTORIASALCONSOLIDADA
                                     where hl.CODEMPLEADO == codEmpleado
                                     select g).ToList();
                    }

                    // Eliminar primero las gestiones (tabla dependiente)
                    if (gestiones != null && gestiones.Any())
                    {
                        bd.GestionHistoriaSalarial_MPP.RemoveRange(gestiones);
                        // Saving here sends the child deletes before the parent deletes are built,
                        // which keeps the dependent table first in the order of statements.
                        bd.SaveChangesNoAudit();
                    }

                    // Construir query base
                    IQueryable<HistoriaSalConsolidada_MPP> historiasQuery =
                        bd.HistoriaSalConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado);

                    // Aplicar filtro de estados si se especifica
                    if (estadosExcluir != null && estadosExcluir.Any())
                    {
                        historiasQuery = historiasQuery.Where(x => !estadosExcluir.Contains(x.CODESTADOHISTORIASAL));
                    }

                    // Obtener y eliminar las historias
                    List<HistoriaSalConsolidada_MPP> historias = historiasQuery.ToList();

                    if (historias != null && historias.Any())
                    {
                        bd.HistoriaSalConsolidada_MPP.RemoveRange(historias);
                        bd.SaveChangesNoAudit();
                    }

                    // Commits only after both tables are cleared. Returning early before this
                    // point would roll everything back.
                    transaction.Commit();
                }
            }
        }


        /// <summary>
        /// Insertar nuevo registro en la tabla HistoriaSalConsolidada_MPP
        /// </summary>
        /// <param name="modelo">Objeto tipo HistoriaSalConsolidada_MPP que contiene los datos a almacenar</param>
        /// <param name="usuario">Usuario</param>
        /// <param name="entidad">Entidad</param>
        /// <returns>Resultado</returns>
        public decimal Insertar(HistoriaSalConsolidada_MPP modelo, decimal? codCertificacion = null, string usuario = null, string entidad = null)
        {
            // The new code is the current maximum plus one, and 1 on an empty table. For example,
            // a maximum of 57 gives 58.
            decimal agregado = 0;
            if (_contexto.HistoriaSalConsolidada_MPP.Any())
                agregado = _contexto.HistoriaSalConsolidada_MPP.Max(x => x.CODHISTORIASALCONSOLIDADA);

            modelo.CODHISTORIASALCONSOLIDADA = agregado + 1;
            modelo.FECHACREACION = DateTime.Now;
            // A null usuario or entidad falls back to the caller's certificate. Agregar passes the
            // values carried by the concept instead.
            modelo.USUARIOCREACION = usuario == null ? Motor.Certificado.Usuario : usuario;
            modelo.CODCONEXIONCREACION = entidad == null ? Motor.Certificado.Entidad : entidad;
            modelo.FECHAMODIFICACION = DateTime.Now;
            modelo.USUARIOMODIFICACION = usuario == null ? Motor.Certificado.Usuario : usuario;
            modelo.CODCONEXIONMODIFICACION = entidad == null ? Motor.Certificado.Entidad : entidad;

            _contexto.HistoriaSalConsolidada_MPP.Add(modelo);
            _contexto.SaveChanges();

            // The code assigned above, which InsertarAuditoriaHisSal later serializes, so the
            // audit must be written after this insert.
            return modelo.CODHISTORIASALCONSOLIDADA;
        }


        /// <summary>
        /// Writes an "Agregado" audit entry through this instance's context. Agregar calls it on an
        /// instance built from the origin engine, so the entry lands in that database. It uses
        /// SaveChangesNoAudit, unlike Insertar.
        /// </summary>
        public void InsertarAuditoriaHisSal(HistoriaSalConsolidada_MPP modelo, decimal codCertificacion)
        {
            decimal codigo = 0;
            if (_contexto.AuditoriaHistorialSalarial_MH.Any())
                codigo = _contexto.AuditoriaHistorialSalarial_MH.Max(x => x.CODAUDITORIA);

            AuditoriaHistorialSalarial_MH modeloAuditoriaHis = new AuditoriaHistorialSalarial_MH()
            {
                CODAUDITORIA = codigo + 1,
                CODHISTORIASALCONSOLIDADA = modelo.CODHISTORIASALCONSOLIDADA,
                CODESTADOHISTORIASAL = modelo.CODESTADOHISTORIASAL,
                FECHAHORA = DateTime.Now,
                USUARIO = Motor.Certificado.Usuario,
                HISTORIASALARIAL = Newtonsoft.Json.JsonConvert.SerializeObject(modelo),
                FECHAAPROBACION = DateTime.Now,
                ACCION = "Agregado",
                CODCERTIFICACION = codCertificacion
            };

            _contexto.AuditoriaHistorialSalarial_MH.Add(modeloAuditoriaHis);
            _contexto.SaveChangesNoAudit();
        }



        /// <summary>
        /// Actualizar registro en la tabla HistoriaSalConsolidada_MPP
        /// se debe actualizar el registro completo para que se genere la auditoria... por tal motivo se recibe un objeto para actualizar
        /// </summary>
        /// <param name="modelo">Objeto a actualizar</param>
        /// <param name="codHistoriaSalConsolidada">Código de la tabla</param>
        public void Actualizar(HistoriaSalarial_MPP modelo, decimal codHistoriaSalConsolidada)
        {
            // The code must exist, because the record is modified in place and saved with the
            // audit entry below.
            var agregar = Seleccionar(codHistoriaSalConsolidada);
            
            agregar.CODENTIDAD = modelo.CODENTIDAD;
            agregar.CODEMPLEADO = modelo.CODEMPLEADO;
            // HistoriaSalarial_MPP dates are nullable but the consolidated row's dates are not, so
            // a missing date is stored as 1900-01-01. PrepararAgregar uses the same default.
            agregar.FECHAINI = modelo.FECHAINI ?? new DateTime(1900, 1, 1);
            agregar.FECHAFIN = modelo.FECHAFIN ?? new DateTime(1900, 1, 1);
            agregar.NUMVINCULACION = modelo.NUMVINCULACION;
            agregar.GRADO = modelo.GRADO;
            agregar.CODCONCEPTO = modelo.CODCONCEPTO;
            agregar.CONCEPTO = modelo.CONCEPTO;
            agregar.VALOR = modelo.VALOR;
            // A missing BASICO is stored as 0.
            agregar.BASICO = modelo.BASICO.GetValueOrDefault();
            agregar.TIPOCONCEPTO = modelo.TIPOCONCEPTO;
            agregar.TIPO = modelo.TIPO;
            agregar.FECHAMODIFICACION = DateTime.Now;
            agregar.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            agregar.CODCONEXIONMODIFICACION = Motor.Certificado.Entidad;
            
            // The audit row is added to the same context as the modified record, so the single
            // SaveChanges below persists both or neither. Its state is always 6, whatever the
            // record's own state.
            decimal agregadoAuditoria = 0;
            if (_contexto.AuditoriaHistorialSalarial_MH.Any())
                agregadoAuditoria = _contexto.AuditoriaHistorialSalarial_MH.Max(x => x.CODAUDITORIA);


             AuditoriaHistorialSalarial_MH modeloAuditoriaHis = new AuditoriaHistorialSalarial_MH()
             {
                CODAUDITORIA = agregadoAuditoria + 1,
                CODHISTORIASALCONSOLIDADA = codHistoriaSalConsolidada,
                CODESTADOHISTORIASAL = 6,
                FECHAHORA = DateTime.Now,
                USUARIO = Motor.Certificado.Usuario,
                HISTORIASALARIAL = Newtonsoft.Json.JsonConvert.SerializeObject(agregar),
                FECHAAPROBACION = DateTime.Now,
                ACCION = "Modificado",
            };

            _contexto.AuditoriaHistorialSalarial_MH.Add(modeloAuditoriaHis);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Eliminar registro en la tabla HistoriaSalConsolidadaModel
        /// </summary>
        /// <param name="codHistoriaSalConsolidada">Código de la tabla</param>
        public void Eliminar(decimal codHistoriaSalConsolidada, decimal codCertificacion)
        {
            HistoriaSalConsolidada_MPP modelo = Seleccionar(codHistoriaSalConsolidada);
            if (modelo != null)
            {
                //Registro en la auditoria del concepto a eliminar
                decimal agregadoAuditoria = 0;
                if (_contexto.AuditoriaHistorialSalarial_MH.Any())
                    agregadoAuditoria = _contexto.AuditoriaHistorialSalarial_MH.Max(x => x.CODAUDITORIA);

                AuditoriaHistorialSalarial_MH modeloAuditoriaHis = new AuditoriaHistorialSalarial_MH()
                {
                    CODAUDITORIA = agregadoAuditoria + 1,
                    CODHISTORIASALCONSOLIDADA = codHistoriaSalConsolidada,
                    CODESTADOHISTORIASAL = 6,
                    FECHAHORA = DateTime.Now,
                    USUARIO = Motor.Certificado.Usuario,
                    HISTORIASALARIAL = Newtonsoft.Json.JsonConvert.SerializeObject(modelo),
                    FECHAAPROBACION = DateTime.Now,
                    ACCION = "Eliminar",
                    CODCERTIFICACION = codCertificacion
                };

                _contexto.AuditoriaHistorialSalarial_MH.Add(modeloAuditoriaHis);

                //Eliminar concepto
                var gestion = _contexto.GestionHistoriaSalarial_MPP.Where(g => g.CODHISTORIASALCONSOLIDADA == codHistoriaSalConsolidada).ToList();
                // Gestiones of this row are removed together with it, so no management note
                // outlives its history row.
                _contexto.GestionHistoriaSalarial_MPP.RemoveRange(gestion);

                _contexto.HistoriaSalConsolidada_MPP.Remove(modelo);
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Selección registro por código
        /// </summary>
        /// <param name="codHistoriaSalarialConsolidada">Código a seleccionar</param>
        /// <returns>Registro seleccionado</returns>
        public HistoriaSalConsolidada_MPP Seleccionar(decimal codHistoriaSalarialConsolidada)
        {
            return _contexto.HistoriaSalConsolidada_MPP.FirstOrDefault(h => h.CODHISTORIASALCONSOLIDADA == codHistoriaSalarialConsolidada);
        }

        /// <summary>
        /// Selección registro por código del empleado
        /// </summary>
        /// <param name="codHistoriaSalarialConsolidada">Código a seleccionar</param>
        /// <param name="codEmpleado">Código del empleado</param>
        /// <returns>Registro seleccionado</returns>
        public HistoriaSalConsolidada_MPP Seleccionar(decimal codHistoriaSalarialConsolidada, decimal codEmpleado)
        {
            return _contexto.HistoriaSalConsolidada_MPP.FirstOrDefault(
                h => h.CODHISTORIASALCONSOLIDADA == codHistoriaSalarialConsolidada && h.CODEMPLEADO == codEmpleado
            );
        }

        /// <summary>
        /// Actualizar estado de la historia salarial
        /// </summary>
        /// <param name="codHistoriaSalarialConsolidada">Código a seleccionar</param>
        /// <param name="codEstadoHistoriaSal">Código del estado de la historia salarial</param>
        public void ActualizarEstado(decimal codHistoriaSalarialConsolidada, decimal codEstadoHistoriaSal)
        {
            // Changes only this single row. ActualizarGestion and EscalarHistorialSalarial change
            // every row of the same month instead. A missing code does nothing.
            var agregar = _contexto.HistoriaSalConsolidada_MPP.FirstOrDefault(x => x.CODHISTORIASALCONSOLIDADA == codHistoriaSalarialConsolidada);
            if (agregar != null)
            {
                agregar.CODESTADOHISTORIASAL = codEstadoHistoriaSal;
                agregar.FECHAMODIFICACION = DateTime.Now;
                agregar.USUARIOMODIFICACION = Motor.Certificado.Usuario;
                agregar.CODCONEXIONMODIFICACION = Motor.Certificado.Entidad;
                _contexto.SaveChanges();
            }
        }



        /// <summary>
        /// Seleccionar la lista de motivo historia sal por estado
        /// </summary>
        /// <param name="codEstadoHistoriaSal">Código del estado de la historia</param>
        /// <returns>Lista de motivo del estado historia sal obtenida</returns>
        public List<MotivoHistoriaSal_MPP> SeleccionarMotivoLista(decimal codEstadoHistoriaSal)
        {
            // Returns only the motives linked to the given state through
            // MotivoEstadoHistoriaSal_MPP.
            return (from me in _contexto.MotivoEstadoHistoriaSal_MPP
                    join m in _contexto.MotivoHistoriaSal_MPP on me.CODMOTIVOHISTORIASAL equals m.CODMOTIVOHISTORIASAL
                    where me.CODESTADOHISTORIASAL == codEstadoHistoriaSal
                    select m).ToList();
        }

        /// <summary>
        /// Actualizar estado de la historia salarial y crear gestión
        /// </summary>
        /// <param name="codHistoriaSalConsolidada">Código a seleccionar</param>
        /// <param name="codEstadoHistoriaSal">Código del estado de la historia salarial</param>
        /// <param name="codMotivoHistoriaSal">Código del motivo</param>
        /// <param name="observacion">Observación del motivo</param>
        /// <param name="codEntidad">Código de la entidad actual</param>
        /// <returns>Gestión de historia generada</returns>
        public GestionHistoriaSalarial_MPP ActualizarGestion(decimal codHistoriaSalConsolidada, decimal codEstadoHistoriaSal, decimal codMotivoHistoriaSal, string observacion, decimal codEntidad)
        {
            // Works in its own context and transaction. The state change and the optional gestion
            // commit together.
            using (var _baseContexto = new BDContextoHistoriaSalarialConsolidada(Motor))
            using (var transaction = _baseContexto.Database.BeginTransaction())
            {
                var agregar = _baseContexto.HistoriaSalConsolidada_MPP.FirstOrDefault(x => x.CODHISTORIASALCONSOLIDADA == codHistoriaSalConsolidada);
                if (agregar == null) throw new ApplicationException($"No se encontro el registro de historia salarial con código {codHistoriaSalConsolidada}");

                // ----------- Actualizar la historia salarial ------------
                List<object> parametros = new List<object>();
                // This UPDATE is not limited to the given code. It changes every row with the same
                // employee, entity and concept whose FECHAFIN falls in the same year and month.
                // For example, two rows of one concept both ending in 2024-03 both receive the new
                // state. Because it is raw SQL, the already loaded agregar keeps its pre-update
                // values.
                int campo = _baseContexto.Database.ExecuteSqlCommand(
                    "UPDATE HISTORIASALCONSOLIDADA_TPP " +
                    $"SET CODESTADOHISTORIASAL = {Motor.CrearParamEF(parametros, codEstadoHistoriaSal)}," +
                    $" FECHAMODIFICACION = {Motor.CrearParamEF(parametros, DateTime.Now)}," +
                    $" USUARIOMODIFICACION = {Motor.CrearParamEF(parametros, Motor.Certificado.Usuario)}," +
                    $" CODCONEXIONMODIFICACION = {Motor.CrearParamEF(parametros, Motor.Certificado.Entidad)} " +
                    $"WHERE CODEMPLEADO = {Motor.CrearParamEF(parametros, agregar.CODEMPLEADO)} " +
                    $"AND CODENTIDAD = {Motor.CrearParamEF(parametros, agregar.CODENTIDAD)} " +
                    $"AND CODCONCEPTO = {Motor.CrearParamEF(parametros, agregar.CODCONCEPTO)} " +
                    $"AND {Motor.Sql.ConvCharConFormato("FECHAFIN", "YYYYMM")} = {Motor.CrearParamEF(parametros,agregar.FECHAFIN.ToString("yyyyMM"))}",   // Convertir FECHAFIN en AAAA-MM string
                    parametros.ToArray());
                // ---------------------------------------------------------------


                GestionHistoriaSalarial_MPP modelo = null;
                // The observation "GESAUTNA" skips creating a gestion, and the method then returns
                // null. Callers must handle that.
                if (observacion != "GESAUTNA")
                {
                    modelo = new GestionHistoriaSalarial_MPP()
                    {
                        CODHISTORIASALCONSOLIDADA = codHistoriaSalConsolidada,
                        CODMOTIVOHISTORIASAL = codMotivoHistoriaSal,
                        CODENTIDAD = agregar.CODENTIDAD,
                        USUARIO = Motor.Certificado.Usuario,
                        OBSERVACIONES = observacion,
                        FECHA = DateTime.Now
                    };

                    // The next gestion code is the maximum plus one, read inside the same
                    // transaction as the insert.
                    decimal agregadoGestion = 0;
                    if (_baseContexto.GestionHistoriaSalarial_MPP.Any())
                        agregadoGestion = _baseContexto.GestionHistoriaSalarial_MPP.Max(x => x.CODGESTIONHISTORIASALARIAL);

                    modelo.CODGESTIONHISTORIASALARIAL = agregadoGestion + 1;
                    _baseContexto.GestionHistoriaSalarial_MPP.Add(modelo);
                    _baseContexto.SaveChanges();
                }
                // The audit below is written after the commit through _contexto, a different
                // context. A failure there leaves the state change committed without its audit
                // entry.
                transaction.Commit();

                // The snapshot is agregar as read before the UPDATE, so it shows the previous
                // state. An approval date is recorded only when the new state is 2.
                InsertarAuditoriaHistorialSalarial(codHistoriaSalConsolidada, codEstadoHistoriaSal, Motor.Certificado.Usuario, Newtonsoft.Json.JsonConvert.SerializeObject(agregar), codEstadoHistoriaSal == 2 ? DateTime.Now : new DateTime?());
                return modelo;
            }
        }


        /// <summary>
        /// Builds a readable form of a query with its parameter values appended. For example, query
        /// "Q" with two parameters gives "Q [name1 = 4, name2 = X]". Parameters that are neither
        /// Oracle nor SqlClient objects are left out of the list.
        /// </summary>
        private string ObtenerQueryCompleto(string query, List<object> parametros)
        {
            List<string> valoresParametros = new List<string>();

            foreach (var param in parametros)
            {
                string paramName;
                string paramValue;

                if (param is OracleParameter oracleParam)
                {
                    paramName = oracleParam.ParameterName;
                    paramValue = oracleParam.Value.ToString();
                }
                else if (param is SqlParameter sqlParam)
                {
                    paramName = sqlParam.ParameterName;
                    paramValue = sqlParam.Value.ToString();
                }
                else
                {
                    continue;
                }

                valoresParametros.Add($"{paramName} = {paramValue}");
            }

            return query + " [" + string.Join(", ", valoresParametros) + "]";
        }

        /// <summary>
        /// Actualizar estado de la historia salarial y crear gestión
        /// </summary>
        /// <param name="codHistoriaSalConsolidada">Código a seleccionar</param>
        /// <param name="codEstadoHistoriaSal">Código del estado de la historia salarial</param>
        /// <param name="codMotivoHistoriaSal">Código del motivo</param>
        /// <param name="observacion">Observación del motivo</param>
        /// <param name="codEntidad">Código de la entidad actual</param>
        /// <returns>Gestión de historia generada</returns>
        public GestionHistoriaSalarial_MPP ActualizarGestion(decimal codHistoriaSalConsolidada, decimal codEstadoHistoriaSal, decimal codMotivoHistoriaSal, string observacion, decimal codEntidad,string usuario, string entidad)
        {
            // Same as the overload above, but the modifying user and connection come from the
            // arguments instead of the certificate. This overload writes no audit entry.
            using (var _baseContexto = new BDContextoHistoriaSalarialConsolidada(Motor))
            using (var transaction = _baseContexto.Database.BeginTransaction())
            {
                var agregar = _baseContexto.HistoriaSalConsolidada_MPP.FirstOrDefault(x => x.CODHISTORIASALCONSOLIDADA == codHistoriaSalConsolidada);
                if (agregar == null) throw new ApplicationException($"No se encontro el registro de historia salarial con código {codHistoriaSalConsolidada}");

                // ----------- Actualizar la historia salarial ------------
                List<object> parametros = new List<object>();
                int campo = _baseContexto.Database.ExecuteSqlCommand(
                    "UPDATE HISTORIASALCONSOLIDADA_TPP " +
                    $"SET CODESTADOHISTORIASAL = {Motor.CrearParamEF(parametros, codEstadoHistoriaSal)}," +
                    $" FECHAMODIFICACION = {Motor.CrearParamEF(parametros, DateTime.Now)}," +
                    $" USUARIOMODIFICACION = {Motor.CrearParamEF(parametros,usuario)}," +
                    $" CODCONEXIONMODIFICACION = {Motor.CrearParamEF(parametros, entidad)} " +
                    $"WHERE CODEMPLEADO = {Motor.CrearParamEF(parametros, agregar.CODEMPLEADO)} " +
                    $"AND CODENTIDAD = {Motor.CrearParamEF(parametros, agregar.CODENTIDAD)} " +
                    $"AND CODCONCEPTO = {Motor.CrearParamEF(parametros, agregar.CODCONCEPTO)} " +
                    $"AND {Motor.Sql.ConvCharConFormato("FECHAFIN", "YYYYMM")} = {Motor.CrearParamEF(parametros, agregar.FECHAFIN.ToString("yyyyMM"))}",   // Convertir FECHAFIN en AAAA-MM string
                    parametros.ToArray());
                // ---------------------------------------------------------------


                GestionHistoriaSalarial_MPP modelo = null;
                if (observacion != "GESAUTNA")
                {
                    modelo = new GestionHistoriaSalarial_MPP()
                    {
                        CODHISTORIASALCONSOLIDADA = codHistoriaSalConsolidada,
                        CODMOTIVOHISTORIASAL = codMotivoHistoriaSal,
                        CODENTIDAD = agregar.CODENTIDAD,
                        USUARIO = usuario,
                        OBSERVACIONES = observacion,
                        FECHA = DateTime.Now
                    };

                    decimal agregadoGestion = 0;
                    if (_baseContexto.GestionHistoriaSalarial_MPP.Any())
                        agregadoGestion = _baseContexto.GestionHistoriaSalarial_MPP.Max(x => x.CODGESTIONHISTORIASALARIAL);

                    modelo.CODGESTIONHISTORIASALARIAL = agregadoGestion + 1;
                    _baseContexto.GestionHistoriaSalarial_MPP.Add(modelo);
                    _baseContexto.SaveChanges();
                }
                transaction.Commit();

                return modelo;
            }
        }

        /// <summary>
        /// Actualizar estado de la historia salarial cuando son novedades.. aplica una a una en las tablas del empleado del historial de cargue
        /// </summary>
        /// <param name="codHistoriaSalConsolidada">Código a seleccionar</param>
        /// <param name="codEstadoHistoriaSal">Código del estado de la historia salarial</param>
        /// <param name="entidad">Conexión de la entidad que modifica</param>
        public void EscalarHistorialSalarial(decimal codHistoriaSalConsolidada, decimal codEstadoHistoriaSal, string entidad)
        {
            // Applies the same month-wide state change as ActualizarGestion without creating a
            // gestion. entidad is recorded as the modifying connection, and the user is taken from
            // the certificate.
            using (BDContextoHistoriaSalarialConsolidada bd = new BDContextoHistoriaSalarialConsolidada(Motor))
            {
                using (var transaction = bd.Database.BeginTransaction())
                {
                    var agregar = bd.HistoriaSalConsolidada_MPP.FirstOrDefault(x => x.CODHISTORIASALCONSOLIDADA == codHistoriaSalConsolidada);

                    if (agregar == null) throw new ApplicationException($"No se encontro el registro de historia salarial con código {codHistoriaSalConsolidada}");

                    List<object> parametros = new List<object>();

                    // ----------- Actualizar la historia salarial ------------
                    int campo = bd.Database.ExecuteSqlCommand(
                        "UPDATE HISTORIASALCONSOLIDADA_TPP " +
                        $"SET CODESTADOHISTORIASAL = {Motor.CrearParamEF(parametros, codEstadoHistoriaSal)}," +
                        $" FECHAMODIFICACION = {Motor.CrearParamEF(parametros, DateTime.Now)}," +
                        $" USUARIOMODIFICACION = {Motor.CrearParamEF(parametros,Motor.Certificado.Usuario)}," +
                        $" CODCONEXIONMODIFICACION = {Motor.CrearParamEF(parametros, entidad)} " +
                        $"WHERE CODEMPLEADO = {Motor.CrearParamEF(parametros, agregar.CODEMPLEADO)} " +
                        $"AND CODENTIDAD = {Motor.CrearParamEF(parametros, agregar.CODENTIDAD)} " +
                        $"AND CODCONCEPTO = {Motor.CrearParamEF(parametros, agregar.CODCONCEPTO)} " +
                        $"AND {Motor.Sql.ConvCharConFormato("FECHAFIN", "YYYYMM")} = {Motor.CrearParamEF(parametros,agregar.FECHAFIN.ToString("yyyyMM"))}",   // Convertir FECHAFIN en AAAA-MM string
                        parametros.ToArray());
                    // ---------------------------------------------------------------

                    transaction.Commit();
                    // Runs after the commit through _contexto. The snapshot holds the values read
                    // before the UPDATE, and no approval date is set.
                    InsertarAuditoriaHistorialSalarial(codHistoriaSalConsolidada, codEstadoHistoriaSal,Motor.Certificado.Usuario, Newtonsoft.Json.JsonConvert.SerializeObject(agregar), null);
                }
            }
        }


        /// <summary>
        /// Actualizar archivo asociado a la gestión del concepto
        /// </summary>
        /// <param name="codGestionHistoriaSalConsolidada">Código de la gestión</param>
        /// <param name="ruta">Ruta del archivo</param>
        /// <param name="nombreActual">Nombre actual del archivo</param>
        /// <param name="nuevoNombre">Nuevo nombre para el archivo</param>
        public void ActualizarGestionArchivo(decimal codGestionHistoriaSalConsolidada, string ruta, string nombreActual, string nuevoNombre)
        {
            // The gestion code must exist. nombreActual is kept as the original file name and
            // nuevoNombre becomes the current one.
            var agregar = SeleccionGestionHistoriaSalConsolidada(codGestionHistoriaSalConsolidada);
            agregar.NOMBREARCHIVO = nuevoNombre;
            agregar.NOMBREARCHIVOORIGINAL = nombreActual;
            agregar.RUTA = ruta;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Las gestiones de un consolidado de la historia salarial, la más reciente primero, con la entidad y el motivo en
        /// texto (017 HistoriaSalConsolidadaPrc.GestionarHistoriaSalSolicitud).
        /// </summary>
        public List<GestionarHistoriaSalItem> SeleccionarGestionHistoriaSalConsolidada(decimal codHistoriaSalConsolidada)
        {
            var lista = (from g in _contexto.GestionHistoriaSalarial_MPP
                         join e in _contexto.Entidad_MH on g.CODENTIDAD equals e.CODENTIDAD into entidades
                         from e in entidades.DefaultIfEmpty()
                         where g.CODHISTORIASALCONSOLIDADA == codHistoriaSalConsolidada
                         orderby g.FECHA descending
                         select new { g, e.ENTIDAD }).ToList();
            var motivos = new Dictionary<decimal, string>();
            foreach (var codMotivo in lista.Select(x => x.g.CODMOTIVOHISTORIASAL).Distinct())
            {
                List<object> parametros = new List<object>();
                string sql = "SELECT MOTIVOHISTORIASAL FROM MOTIVOHISTORIASAL_TPP WHERE CODMOTIVOHISTORIASAL = " + Motor.CrearParamEF(parametros, codMotivo);
                motivos[codMotivo] = _contexto.Database.SqlQuery<string>(sql, parametros.ToArray()).FirstOrDefault();
            }
            return lista.Select(x => new GestionarHistoriaSalItem
            {
                CodGestionHistoriaSal = x.g.CODGESTIONHISTORIASALARIAL,
                CodHistoriaSalConsolidada = x.g.CODHISTORIASALCONSOLIDADA,
                Entidad = x.ENTIDAD,
                MotivoHistoriaSal = motivos[x.g.CODMOTIVOHISTORIASAL],
                Observaciones = x.g.OBSERVACIONES,
                Fecha = x.g.FECHA,
                NombreArchivo = x.g.NOMBREARCHIVO,
                NombreArhivoOriginal = x.g.NOMBREARCHIVOORIGINAL,
                Ruta = x.g.RUTA
            }).ToList();
        }

        /// <summary>
        /// Selección registro gestión del consolidado de la historia Salarial por código
        /// </summary>
        /// <param name="codGestionHistoriaSalConsolidada">Código a seleccionar</param>
        /// <returns>Registro seleccionado</returns>
        public GestionHistoriaSalarial_MPP SeleccionGestionHistoriaSalConsolidada(decimal codGestionHistoriaSalConsolidada)
        {
            return _contexto.GestionHistoriaSalarial_MPP.FirstOrDefault(g => g.CODGESTIONHISTORIASALARIAL == codGestionHistoriaSalConsolidada);
        }

        /// <summary>
        /// Returns the history row, not the gestion, and only when the gestion belongs to a history
        /// row of the given employee. Otherwise it returns null.
        /// </summary>
        public HistoriaSalConsolidada_MPP SeleccionGestionHistoriaSalConsolidada(decimal codGestionHistoriaSalConsolidada, decimal codEmpleado)
        {
            return (from g in _contexto.GestionHistoriaSalarial_MPP
                    join h in _contexto.HistoriaSalConsolidada_MPP on g.CODHISTORIASALCONSOLIDADA equals h.CODHISTORIASALCONSOLIDADA
                    where g.CODGESTIONHISTORIASALARIAL == codGestionHistoriaSalConsolidada && h.CODEMPLEADO == codEmpleado
                    select h).FirstOrDefault();
        }


        /// <summary>
        /// Selección lista estado historia salarial
        /// </summary>
        /// <returns>Lista</returns>
        public List<EstadoHistoriaSal_MPP> SeleccionarEstadoLista()
        {
            return _contexto.EstadoHistoriaSal_MPP.ToList();
        }


        /// <summary>
        /// Selección lista motivo historia salarial
        /// </summary>
        /// <returns>Lista</returns>
        public List<MotivoHistoriaSal_MPP> SeleccionarMotivoLista()
        {
            return _contexto.MotivoHistoriaSal_MPP.ToList();
        }

        /// <summary>
        /// Eliminar registros en la tabla HistoriaSalConsolidada_MPP
        /// </summary>
        /// <param name="codHistoriaSalConsolidadaLista">Lista con los códigos del historial de salarios</param>
        public void Eliminar(List<decimal> codHistoriaSalConsolidadaLista)
        {
            // An empty list deletes nothing. Unlike the single-code Eliminar, no gestiones are
            // removed and no audit entry is written.
            var modelo = _contexto.HistoriaSalConsolidada_MPP.Where(x => codHistoriaSalConsolidadaLista.Contains(x.CODHISTORIASALCONSOLIDADA));
            if (modelo != null && modelo.Any())
            {
                _contexto.HistoriaSalConsolidada_MPP.RemoveRange(modelo);
                _contexto.SaveChanges();
            }

        }

        /// <summary>
        /// Insertar nuevo registro en la tabla AuditoriaHistorialSalarial_MH
        /// </summary>
        /// <param name="codHistorialSalarialConsolidada">codigo de la historia salarial</param>
        /// <param name="codEstadoHistoriaSal">codigo de estado asociado a la historia salarial</param>
        /// <param name="usuario">Usuario</param>
        /// <param name="historialSalarial">Historia salarial serializada</param>
        /// <param name="fechaAprobacion">Fecha de aprobación</param>
        public void InsertarAuditoriaHistorialSalarial(decimal codHistorialSalarialConsolidada, decimal codEstadoHistoriaSal, string usuario, string historialSalarial, DateTime? fechaAprobacion)
        {
            // ACCION and CODCERTIFICACION stay unset in this entry, so these rows are not returned
            // by seleccionarListaLog for any certification.
            decimal agregado = 0;
            if (_contexto.AuditoriaHistorialSalarial_MH.Any())
                agregado = _contexto.AuditoriaHistorialSalarial_MH.Max(x => x.CODAUDITORIA);

            AuditoriaHistorialSalarial_MH modelo = new AuditoriaHistorialSalarial_MH();

            modelo.CODAUDITORIA = agregado + 1;
            modelo.CODHISTORIASALCONSOLIDADA = codHistorialSalarialConsolidada;
            modelo.CODESTADOHISTORIASAL = codEstadoHistoriaSal;
            modelo.FECHAHORA = DateTime.Now;
            modelo.USUARIO = usuario;
            modelo.HISTORIASALARIAL = historialSalarial;
            modelo.FECHAAPROBACION = fechaAprobacion;
            _contexto.AuditoriaHistorialSalarial_MH.Add(modelo);
            _contexto.SaveChanges();
        }



        /// <summary>
        /// Seleccionar lista auditoria historial salarial un certificado
        /// </summary>
        /// <returns>Lista de auditoría</returns>
        public List<AuditoriaHistorialSalarial> seleccionarListaLog(decimal codCertificacion) {
            // CODCERTIFICACION is used only as the filter and is not copied to the result.
            return (from ah in _contexto.AuditoriaHistorialSalarial_MH
                    where ah.CODCERTIFICACION == codCertificacion
                    select new AuditoriaHistorialSalarial
                    {
                        CODAUDITORIA = ah.CODAUDITORIA,
                        CODHISTORIASALCONSOLIDADA = ah.CODHISTORIASALCONSOLIDADA,
                        CODESTADOHISTORIASAL = ah.CODESTADOHISTORIASAL,
                        FECHAHORA = ah.FECHAHORA,
                        USUARIO = ah.USUARIO,
                        HISTORIASALARIAL = ah.HISTORIASALARIAL,
                        FECHAAPROBACION = ah.FECHAAPROBACION,
                        ACCION = ah.ACCION
                    }).ToList();
        }


        /// <summary>
        /// Preparar lista de registros para agregar
        /// </summary>
        /// <param name="concepto">concepto a agregar</param>
        /// <param name="codCertificacion">codigo de certificacion</param>
        /// <param name="codEstadoHistoria">codigo del estado de la historia salarial a la que le colocamos este estado</param>
        /// <returns>Lista modelo historia salarial</returns>
        public List<HistoriaSalConsolidada_MPP> PrepararAgregar(ConceptosAgregados concepto, decimal codCertificacion, decimal codEstadoHistoria)
        {
            //Creamos la lista para validar si es un concepto dia laborable
            List<string> codConceptoDiasLaborables = Motor.LeerConfiguracion2EF("ADD_CTO_DIASL", "DIASL,DIASNL").Split(',').Select(x => x.Trim().ToUpper()).ToList();

            //leemos los conceptos un ya configurados 
            var conceptosTPE = Motor.LeerConceptos();

            // Matching ignores case, and an unknown concept code stops the whole preparation.
            ConceptoTpeModel conceptoDecripcion = conceptosTPE.FirstOrDefault(c => c.CodConcepto.ToUpper().Equals(concepto.CodConcepto.ToUpper()));
            if (conceptoDecripcion == null) throw new ApplicationException($"No se encontro el concepto {concepto.CodConcepto.ToUpper()}");


            ConceptoFull image = new ConceptoFull()
            {
                FechaDesde = concepto.FechaDesde,
                FechaHasta = concepto.FechaHasta,
                Valor = concepto.Valor,
                CodConcepto = conceptoDecripcion?.CodConcepto,
                Concepto = conceptoDecripcion?.Concepto,
                TipoConcepto = conceptoDecripcion?.TipoConcepto ,
            };

            DateTime fechaDesde = image.FechaDesde;
            DateTime fechaHasta = image.FechaHasta;

            List<HistoriaSalConsolidada_MPP> agregarLista = new List<HistoriaSalConsolidada_MPP>();

            // The entity is resolved by the connection code carried in the concept, not by the
            // certificate.
            var entidad = _contexto.Entidad_MH.FirstOrDefault(x => x.CODCONEXION == concepto.Entidad);
            if (entidad == null) throw new ApplicationException($"No se encontro la entidad " + Motor.Certificado.Entidad);

            // Only the first linkage returned for the employee is used, for every month.
            decimal codVinculacion = _validacionInformacionBD.SeleccionarVinculacionEmpleado(concepto.CodEmpleado).FirstOrDefault().NUMVINCULACION;
            var informacionEscalafon = _validacionInformacionBD.CargarInformacionEscalafon(concepto.CodEmpleado);

            // Iterar sobre cada mes incluido en el rango
            while (fechaDesde <= fechaHasta)
            {
                // Tomar el primer y último día del mes actual del rango
                DateTime primerDia = new DateTime(fechaDesde.Year, fechaDesde.Month, 1);
                // Middle months run from the first day to the last day of the month. The first
                // month starts at FechaDesde because agregar.FECHAINI takes fechaDesde, not
                // primerDia.
                DateTime ultimoDia = new DateTime(fechaDesde.Year, fechaDesde.Month, DateTime.DaysInMonth(fechaDesde.Year, fechaDesde.Month));

                // Si es el último mes en el rango, verificar si fechaFin está en el mismo mes
                if (fechaDesde.Year == fechaHasta.Year && fechaDesde.Month == fechaHasta.Month)
                {
                    // In the last month the row ends at FechaHasta instead of the month's end.
                    ultimoDia = fechaHasta; // Solo el último día del mes según fechaFin
                }

                HistoriaSalarial_MPP agregar = new HistoriaSalarial_MPP();
                agregar.CODENTIDAD = entidad.CODENTIDAD;
                agregar.CODEMPLEADO = concepto.CodEmpleado;
                agregar.FECHAINI = fechaDesde;
                agregar.FECHAFIN = ultimoDia;
                agregar.NUMVINCULACION = codVinculacion;  // Asumiendo que es un campo específico del empleado
                agregar.GRADO = informacionEscalafon.Grado;                  // Ajustar según el campo apropiado del empleado
                agregar.CODCONCEPTO = image.CodConcepto;
                agregar.CONCEPTO = image.Concepto;

                // VALIDAR EN LA HISTORIA SALARIAL.... QUe la sumatoria de los codigos de dias laborales no debe superar 30 días
                // Si no se cumple devuelve una excepción con los datos que no cumplen la regla....  
                string codConcepto = concepto.CodConcepto.Trim().ToUpper();
                // The check uses the whole requested range and value, not the current month. It
                // therefore repeats with the same inputs for every month and fails on the first
                // pass if the total is out of bounds.
                if (codConceptoDiasLaborables.Contains(codConcepto))
                {
                    ValidarConceptoDiasL(
                        entidad.CODENTIDAD,           // El codigo de la entidad seleccionada o la entidad actual no importa..  xq los registros a validar son los que están marcados como aprobados
                        concepto.FechaDesde,           // Fecha inicio
                        concepto.FechaHasta,           // Fecha finaliazcion
                        concepto.Concepto.ToUpper(),   // concepto en mayúscula
                        codConcepto,                    // codigo del concepto en mayúsc
                        Convert.ToDecimal(image.Valor),  // valor que se está ingresando...
                        concepto.CodEmpleado                                 //codigo del empleado a evaluar
                    );
                }

                agregar.VALOR = Convert.ToDecimal(image.Valor);
                agregar.BASICO = informacionEscalafon.Basico;   // Asumiendo que es un campo del empleado
                agregar.TIPOCONCEPTO = image.TipoConcepto;
                // TIPO is "V" only when the concept type is V in any case. Every other type
                // becomes "L".
                agregar.TIPO = (image.TipoConcepto.ToUpper().Equals("V")) ? "V" : "L";

                // Modelo historia salarial en donde se agrega el concepto
                HistoriaSalConsolidada_MPP historiaSalConsolidada_MPP = new HistoriaSalConsolidada_MPP()
                {
                    CODENTIDAD = agregar.CODENTIDAD,
                    CODEMPLEADO = agregar.CODEMPLEADO,
                    FECHAINI = agregar.FECHAINI ?? new DateTime(1900, 1, 1),
                    FECHAFIN = agregar.FECHAFIN ?? new DateTime(1900, 1, 1),
                    NUMVINCULACION = agregar.NUMVINCULACION,
                    GRADO = agregar.GRADO,
                    CODCONCEPTO = agregar.CODCONCEPTO,
                    CONCEPTO = agregar.CONCEPTO,
                    VALOR = agregar.VALOR,
                    BASICO = agregar.BASICO.GetValueOrDefault(),
                    TIPOCONCEPTO = agregar.TIPOCONCEPTO,
                    TIPO = agregar.TIPO,
                    CODESTADOHISTORIASAL = codEstadoHistoria
                };

                // Añadir a la lista
                agregarLista.Add(historiaSalConsolidada_MPP);

                // Continuar con el próximo mes
                fechaDesde = primerDia.AddMonths(1); 
            }

            return agregarLista;
        }

        /// <summary>
        /// Insertar la lista de registros preparados y su auditoría
        /// </summary>
        public void Agregar(decimal codCertificacion, ConceptosAgregados concepto, List<HistoriaSalConsolidada_MPP> historiaLista, Motor motorEntidadOrigen)
        {
            // Each row is inserted and committed separately into this instance's database, and its
            // audit goes to the origin engine's database. A failure partway through leaves the
            // earlier rows and audits saved.
            foreach (var image in historiaLista)
            {
                decimal agregarAgregado = Insertar(image, codCertificacion, concepto.Usuario, concepto.Entidad);
                using (HistoriaSalConsolidadaBD hisCosBD = new HistoriaSalConsolidadaBD(motorEntidadOrigen))
                {
                    hisCosBD.InsertarAuditoriaHisSal(image, codCertificacion);
                }
            }
        }

        /// <summary>
        /// Validar la sumatoria de los conceptos dias laborables no supere 30 días
        /// </summary>
        private void ValidarConceptoDiasL(decimal codEntidad, DateTime fechaInicio, DateTime fechaFin, string concepto, string codConcepto, decimal valor, decimal codEmpleado)
        {
            // Verificar que la sumatoria no supere los 30 dias
            List<HistoriaSalConsolidada_MPP> consultaActual = _contexto.HistoriaSalConsolidada_MPP

            .Where(x => x.CODCONCEPTO.ToUpper().Equals(codConcepto.ToUpper()) &&
                        x.CODENTIDAD == codEntidad &&
                        x.CODEMPLEADO == codEmpleado &&
                       (x.FECHAINI >= fechaInicio && x.FECHAFIN <= fechaFin) // Ajuste de rangos de fecha
                       ).ToList();


            decimal totalSuma = 0;
            if (consultaActual.Count > 0) totalSuma = consultaActual.Sum(x => x.VALOR);

            totalSuma = totalSuma + valor;
            if (totalSuma <= 0 || totalSuma > 30)                 // Validar si el concepto sumado está dentro del rango de 30 días.... En caso de que no, lanza error.
                throw new ApplicationException($"La suma del concepto {concepto} entre las fechas {fechaInicio:yyyy-MM-dd} y {fechaFin:yyyy-MM-dd} excede el límite, debe estar entre 1 y 30 días.");

        }

        /// <summary>
        /// Actualizar estado de la historia salarial que se obtiene de la entidad de origen de forma masiva.  
        /// </summary>
        /// <param name="codEmpleado">Código del empleado a actualizar</param>
        /// <param name="codEntidad">Código de la entidad seleccionad</param>
        public void EscalarHistorialSalarialMasivo(decimal codEmpleado, decimal codEntidad, string observaciones, decimal codEntidadActual)
        {
            // Rows already in state 4, 2 or 3 are left out. The remaining rows are moved to state
            // 4, each with a gestion of motive 3.
            List<HistoriaSalConsolidada_MPP> agregar = (from g in _contexto.HistoriaSalConsolidada_MPP
                                                       where g.CODEMPLEADO == codEmpleado && g.CODENTIDAD == codEntidad &&
                                                       !new decimal[] { 4, 2, 3 }.Contains(g.CODESTADOHISTORIASAL)
                                                       select g
                                                       ).ToList();


            // Throws instead of returning quietly, so callers learn that nothing was escalated.
            if (agregar.Count == 0) throw new ApplicationException($"No se encontraron registros para escalar en la entidad seleccionada");

            // The consecutive is read once and pre-incremented for each row, so the new gestiones
            // get consecutive codes that are saved together.
            decimal agregadoGestion = base.ObtenerConsecutivo<GestionHistoriaSalarial_MPP>(_contexto, x => x.CODGESTIONHISTORIASALARIAL, true);

            foreach (var item in agregar)
            {
                item.CODESTADOHISTORIASAL = 4;

                item.FECHAMODIFICACION = DateTime.Now;
                item.USUARIOMODIFICACION = Motor.Certificado.Usuario;

                GestionHistoriaSalarial_MPP modelo = new GestionHistoriaSalarial_MPP()
                {
                    CODGESTIONHISTORIASALARIAL = ++agregadoGestion,
                    CODENTIDAD = codEntidadActual,
                    USUARIO = Motor.Certificado.Usuario,
                    CODMOTIVOHISTORIASAL = 3,
                    CODHISTORIASALCONSOLIDADA = item.CODHISTORIASALCONSOLIDADA,
                    FECHA = DateTime.Now,
                    OBSERVACIONES = observaciones
                };

                _contexto.GestionHistoriaSalarial_MPP.Add(modelo);
            }

            // All state changes and gestiones are saved in one SaveChanges, so they succeed or
            // fail together.
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Seleccionar fecha de la gestion de la Historia Salarial Por Estado
        /// </summary>
        /// <param name="codHistoriaSalarialConsolidada">Código a seleccionar</param>
        /// <param name="codMotivoGestionHistoria">Código del motivo de la gestión de la historia salarial</param>
        /// <returns>Registro seleccionado</returns>
        public DateTime? ObtenerFechaGestionHistoriaSalarialPorEstado(decimal codHistoriaSalarialConsolidada, decimal codMotivoGestionHistoria)
        {
            // Returns the date of the most recent gestion with the given motive, or null when
            // there is none.
            return _contexto.GestionHistoriaSalarial_MPP.Where(x => x.CODHISTORIASALCONSOLIDADA == codHistoriaSalarialConsolidada && x.CODMOTIVOHISTORIASAL == codMotivoGestionHistoria).OrderByDescending(x => x.FECHA).FirstOrDefault()?.FECHA;
        }


        /// <summary>
        /// Selección registro de la Certificacion
        /// </summary>
        /// <param name="codCertificacion">Código a seleccionar</param>
        /// <returns>Registro seleccionado</returns>
        public Certificacion_MPP SeleccionarCertificacion(decimal codCertificacion)
        {
            return _contexto.Certificacion_MPP.FirstOrDefault(c => c.CODCERTIFICACION == codCertificacion);
        }
    }
}
