/*
 * Reads and writes pension document records, their observations and history rows, and the data
 * around them: employees, addresses, school periods and periodic payroll entries. Each public
 * method opens its own BDContextoPension from the Motor given to the constructor, does its work
 * and disposes the context, so no tracked entity survives between calls. Methods that write to
 * more than one table wrap the writes in one database transaction and commit only at the end. New
 * keys are mostly taken as the current maximum plus one, read inside the same context just before
 * the insert. ActualizarEstado hands its open context to RestablecerDatosDocumentos so the reset
 * joins the same transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using System.Data.Entity;
using EvbeLio.PE.Modelo;
using Newtonsoft.Json.Linq;
using System.Dynamic;
using EvbeLio.HG.Modelo;
using EvbeLio.FM.Modelo;
using System.Linq.Expressions;
using System.Data.OracleClient;
using System.Security.Cryptography.X509Certificates;
using System.Web.Configuration;
using System.Data.Common;
using System.Web.UI.WebControls;
using EvbeLio.CL.Modelo;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;
using TipoDocumento_MPP = FendaNo.Modelo.PE.TipoDocumento_MPP;

namespace EvbeLio.PP.BD
{
    public partial class PensionDocumentoBD : BaseBD
    {
        /// <summary>
        /// Passes the engine to BaseBD; every method below builds its contexts from that Motor,
        /// which also supplies the current user and configuration values.
        /// </summary>
        public PensionDocumentoBD(Motor MotorBD) : base(MotorBD)
        {

        }

        #region DISPOSBLE
        /// <summary>
        /// Holds no disposable fields of its own, so disposing only defers to BaseBD.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {

            }

            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Returns the document with this key, or null when none exists; the entity is read in a
        /// context that is disposed right away, so changes to it are not tracked.
        /// </summary>
        public PensionDocumento_MPP Seleccionar(decimal codPensionDocumento)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                return contexto.PensionDocumento_MPP.FirstOrDefault(x => x.CODPENSIONDOCUMENTO == codPensionDocumento);
            }
        }

        /// <summary>
        /// Goes from the link record to its employee by CODEMPLEADO and returns the Empleado_MVPP
        /// row, or null when the link code matches nothing.
        /// </summary>
        public Empleado_MVPP CargarEmpleado(decimal numVinculacion)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                return contexto.Vinculacion_MPP
                .Join(contexto.Empleado_MVPP, v => v.CODEMPLEADO, e => e.CODEMPLEADO, (v, e) => new { v, e })
                .Where(x => x.v.NUMVINCULACION == numVinculacion)
                .Select(y => y.e)
                .FirstOrDefault();
            }
        }

        /// <summary>
        /// Inserts a document and, when given, its first observation, both under one transaction so
        /// neither is kept without the other.
        /// </summary>
        public void Insertar(PensionDocumento_MPP modelo, string primerObservacion)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                using (var transaccion = contexto.Database.BeginTransaction())
                {
                    decimal numDoc = 0;
                    // Next key is the highest stored code plus one; on an empty table it starts at
                    // 1. For example, a highest code of 41 gives 42.
                    if (contexto.PensionDocumento_MPP.Any()) numDoc = contexto.PensionDocumento_MPP.Max(x => x.CODPENSIONDOCUMENTO);
                    modelo.CODPENSIONDOCUMENTO = ++numDoc;
                    contexto.PensionDocumento_MPP.Add(modelo);
                    // Saved before the observation is built so the document row exists when the
                    // observation that refers to its code is written.
                    contexto.SaveChanges();

                    if (!string.IsNullOrWhiteSpace(primerObservacion))
                    {
                        numDoc = 0;
                        // Reuses numDoc for the observation table's own sequence, again maximum
                        // plus one.
                        if (contexto.PensionDocumentoObs_MPP.Any()) numDoc = contexto.PensionDocumentoObs_MPP.Max(x => x.CODPENSIONDOCUMENTOOBS);
                        // The observation is stamped with the current time and the user from the
                        // engine's certificate, not with anything taken from the caller.
                        var observacion = new PensionDocumentoObs_MPP()
                        {
                            CODPENSIONDOCUMENTOOBS = ++numDoc,
                            CODPENSIONDOCUMENTO = modelo.CODPENSIONDOCUMENTO,
                            OBSERVACIONES = primerObservacion,
                            FECHA = DateTime.Now,
                            USUARIO = Motor.Certificado.Usuario
                        };
                        contexto.PensionDocumentoObs_MPP.Add(observacion);
                        contexto.SaveChanges();
                    }

                    // Commit happens only after every save succeeds; an exception leaves the
                    // transaction uncommitted, and disposing it undoes the inserts.
                    transaccion.Commit();
                }
            }
        }

        /// <summary>
        /// Gives the residence of the newest document of type 3 in state 2 for the link, ordered by
        /// FECHA. Only the stored value "E" maps to "EXTRANJERO"; any other non-blank value, a
        /// blank one, or having no such document yields "NACIONAL".
        /// </summary>
        public string CargarResidenciaUltimoDocumentoSupervivencia(decimal numVinculacion)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
			    var ultimoDocumentoSupervivencia = contexto.PensionDocumento_MPP.Where(x => x.CODPENSIONTIPODOCUMENTO == 3 
                    && x.NUMVINCULACION == numVinculacion 
                    && x.CODPENSIONDOCUMENTOESTADO == 2)
                .OrderByDescending(x => x.FECHA)
                .FirstOrDefault();

                if(!string.IsNullOrWhiteSpace(ultimoDocumentoSupervivencia?.RESIDENCIA))
                {
                    return ultimoDocumentoSupervivencia?.RESIDENCIA == "E" ? "EXTRANJERO" : "NACIONAL";
                }

                return "NACIONAL";
            }
        }

        /// <summary>
        /// Returns true only when no percentage range of the pension type holds both the current
        /// and the new percentage, that is when the change crosses a range boundary. With ranges
        /// 0–49 and 50–100, going from 40 to 45 stays inside one range and gives false, while 40 to
        /// 55 gives true.
        /// </summary>
        public bool ValidarCambioRangoPorcentaje(decimal codTipoPrestacion, decimal porcentajeNuevo, decimal porcentajeActual)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                // Both bounds are inclusive, so a value equal to PORCENTAJEINICIAL or
                // PORCENTAJEFINAL counts as inside that range.
                return !contexto.PensionRangoDocumentos_MPP.Any(x => x.CODPENSIONTIPO == codTipoPrestacion
                    && porcentajeActual >= x.PORCENTAJEINICIAL && porcentajeActual <= x.PORCENTAJEFINAL
                    && porcentajeNuevo >= x.PORCENTAJEINICIAL && porcentajeNuevo <= x.PORCENTAJEFINAL);
            }
        }

        /// <summary>
        /// Finds the first range of the pension type whose inclusive bounds contain the new
        /// percentage, or null if none does; if ranges overlap, which one comes back is not fixed
        /// by the query.
        /// </summary>
        public PensionRangoDocumentos_MPP ObtenerRangoPorcentajesPorTipoPension(decimal codTipoPrestacion, decimal porcentajeNuevo)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                return contexto.PensionRangoDocumentos_MPP.FirstOrDefault(x => x.CODPENSIONTIPO == codTipoPrestacion
                    && porcentajeNuevo >= x.PORCENTAJEINICIAL && porcentajeNuevo <= x.PORCENTAJEFINAL);
            }
        }

        /// <summary>
        /// Sets the assigned user on an existing document; the key is expected to exist.
        /// </summary>
        public void ActualizarUsuarioAsignado(decimal codPensionDocumento, string usuarioAsig)
        {
            using(var contexto = new BDContextoPension(Motor))
            {
                var documento = contexto.PensionDocumento_MPP.Where(x => x.CODPENSIONDOCUMENTO == codPensionDocumento).FirstOrDefault();
                documento.USUARIOASIGNADO = usuarioAsig;
                contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Picks the user to assign work to: among active users (INACTIVO = 'N') whose roles hold
        /// an action on the given object with the given permission, the one with the fewest
        /// documents already assigned in the listed states.
        /// </summary>
        public string BuscarUsuarioAsignar(string objeto, string permiso, List<decimal> estadoOcupadoLista)
        {
            using(var contexto = new BDContextoPension(Motor))
            {
                // The object name is compared in upper case on both sides, so the match ignores
                // case; the permission is compared as given. The LEFT JOIN keeps users with no
                // assigned documents, and the CASE turns their null matches into a count of 0, so
                // such users sort first.
                var query = $@"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN PE.CODPENSIONDOCUMENTO IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ACCIONOBJETO_TH AO
                        INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                        INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE {Motor.Sql.Upper("AO.OBJETO")} = {Motor.Sql.Upper(Motor.Sql.Cadena(objeto))}
                        AND AO.PERMISO = {Motor.Sql.Cadena(permiso)}
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN PENSIONDOCUMENTO_TPP PE
                    ON PE.USUARIOASIGNADO = RU.USUARIO
                    AND PE.CODPENSIONDOCUMENTOESTADO IN ({string.Join(",", estadoOcupadoLista)})
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";

                // Only the user column is read and the first row after ordering by count is
                // returned; with ties the query does not fix which user wins, and with no matching
                // user the result is null.
                return contexto.Database.SqlQuery<string>(query).FirstOrDefault();
            }
        }

        /// <summary>
        /// Reads the next key for the history table as its maximum plus one, or 1 when empty. It
        /// only reads: nothing is inserted or reserved here.
        /// </summary>
        public decimal ObtenerConsecutivoHistorico()
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                var numDoc = 0.0m;
                if (contexto.PensionDocumento_H_MPP.Any()) numDoc = contexto.PensionDocumento_H_MPP.Max(x => x.CODPENSIONDOCUMENTO_H);
                return ++numDoc;
            }
        }
        
        /// <summary>
        /// Writes a history row and overwrites the stored document with the new values, both in one
        /// transaction.
        /// </summary>
        public void Actualizar(PensionDocumento_MPP modelo, PensionDocumento_H_MPP modeloHistorico)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                using (var transaccion = contexto.Database.BeginTransaction())
                {
                    // The history row is added only when its own state is 2 or 5; for any other
                    // state only the document itself is updated.
                    if(modeloHistorico.CODPENSIONDOCUMENTOESTADO == 2 || modeloHistorico.CODPENSIONDOCUMENTOESTADO == 5)
                    {
                        contexto.PensionDocumento_H_MPP.Add(modeloHistorico);
                        contexto.SaveChanges();
                    }

                    // Loads the tracked row by key so only the fields copied below change; if the
                    // key is not found the call still commits whatever history row was added.
                    var pensionDocumento = contexto.PensionDocumento_MPP.FirstOrDefault(x => x.CODPENSIONDOCUMENTO == modelo.CODPENSIONDOCUMENTO);
                    if(pensionDocumento != null)
                    {
                        CopiarPensionDocumentoParaActualizar(modelo, pensionDocumento);
                        contexto.SaveChanges();
                    }

                    transaccion.Commit();
                }
            }
        }

        /// <summary>
        /// Copies the editable fields from the incoming model onto the tracked entity. Fields not
        /// listed, such as the key, NUMVINCULACION, CODPENSIONTIPODOCUMENTO and USUARIOASIGNADO,
        /// keep their stored values.
        /// </summary>
        private void CopiarPensionDocumentoParaActualizar(PensionDocumento_MPP pensionDocumentoEntrada, PensionDocumento_MPP pensionDocumentoSalida)
        {
            pensionDocumentoSalida.NOMBRE = pensionDocumentoEntrada.NOMBRE;
            pensionDocumentoSalida.NOMBREORIGINAL = pensionDocumentoEntrada.NOMBREORIGINAL;
            pensionDocumentoSalida.RUTA = pensionDocumentoEntrada.RUTA;
            pensionDocumentoSalida.CODPENSIONDOCUMENTOESTADO = pensionDocumentoEntrada.CODPENSIONDOCUMENTOESTADO;
            pensionDocumentoSalida.FECHAULTIMACARGA = pensionDocumentoEntrada.FECHAULTIMACARGA;
            pensionDocumentoSalida.FECHAPROXIMAACTUALIZACION = pensionDocumentoEntrada.FECHAPROXIMAACTUALIZACION;
            pensionDocumentoSalida.FECHAINI = pensionDocumentoEntrada.FECHAINI;
            pensionDocumentoSalida.FECHAFIN = pensionDocumentoEntrada.FECHAFIN;
            pensionDocumentoSalida.CODTIPODOCUMENTO = pensionDocumentoEntrada.CODTIPODOCUMENTO;
            pensionDocumentoSalida.NUMERODOCUMENTO = pensionDocumentoEntrada.NUMERODOCUMENTO;
            pensionDocumentoSalida.FECHA = pensionDocumentoEntrada.FECHA;
            pensionDocumentoSalida.ESTABLECIMIENTO = pensionDocumentoEntrada.ESTABLECIMIENTO;
            pensionDocumentoSalida.CARRERA = pensionDocumentoEntrada.CARRERA;
            pensionDocumentoSalida.NOSEMESTRE = pensionDocumentoEntrada.NOSEMESTRE;
            pensionDocumentoSalida.INTENSIDADHORARIA = pensionDocumentoEntrada.INTENSIDADHORARIA;
            pensionDocumentoSalida.CODENTIDADSALUDPENSIONADO = pensionDocumentoEntrada.CODENTIDADSALUDPENSIONADO;
            pensionDocumentoSalida.PORCENTAJEINVALIDEZ = pensionDocumentoEntrada.PORCENTAJEINVALIDEZ;
            pensionDocumentoSalida.CODDIAGNOSTICOPENSIONADO = pensionDocumentoEntrada.CODDIAGNOSTICOPENSIONADO;
            pensionDocumentoSalida.RESIDENCIA = pensionDocumentoEntrada.RESIDENCIA;
            pensionDocumentoSalida.FECHAVALORACION = pensionDocumentoEntrada.FECHAVALORACION;
            pensionDocumentoSalida.ORIGENCARGA = pensionDocumentoEntrada.ORIGENCARGA;
            pensionDocumentoSalida.USUARIOCARGA = pensionDocumentoEntrada.USUARIOCARGA;
        }

        /// <summary>
        /// Changes a document's state and, in the same transaction, may record a return
        /// observation, copy the invalidity percentage to the pensioner and reset document data.
        /// The steps run in this order, so the reset at the end sees the new state already set on
        /// the tracked entity.
        /// </summary>
        public void ActualizarEstado(decimal codPensionDocumento, decimal codEstado, string observacionDevolucion, decimal numVinculacion, bool actualizarPorcentajeInvalidez)
        {
            using(var contexto = new BDContextoPension(Motor))
            {
                using (var transaccion = contexto.Database.BeginTransaction())
                {
                    //Obtiene el pension documento
                    var pensionDocumento = contexto.PensionDocumento_MPP.FirstOrDefault(x => x.CODPENSIONDOCUMENTO == codPensionDocumento);

                    //Actualiza el estado
                    if (pensionDocumento != null)
                    {
                        // Saved at once so the later steps in this transaction work against the
                        // updated state.
                        pensionDocumento.CODPENSIONDOCUMENTOESTADO = codEstado;
                        contexto.SaveChanges();
                    }

                    //Si tenía observacion de devolución registra la observación
                    if (!string.IsNullOrWhiteSpace(observacionDevolucion))
                    {
                        //Obtiene el consecutivo
                        var numObservacion = 0.0m;
                        // Observation key follows the same maximum-plus-one rule used in Insertar
                        // and InsertarObs.
                        if (contexto.PensionDocumentoObs_MPP.Any()) numObservacion = contexto.PensionDocumentoObs_MPP.Max(x => x.CODPENSIONDOCUMENTOOBS);
                        //Crea la ovservacion
                        var observacion = new PensionDocumentoObs_MPP()
                        {
                            //Obtiene el consecutivo
                            CODPENSIONDOCUMENTOOBS = ++numObservacion,
                            //Obtiene el codPensionDocumento
                            CODPENSIONDOCUMENTO = pensionDocumento.CODPENSIONDOCUMENTO,
                            OBSERVACIONES = observacionDevolucion,
                            FECHA = DateTime.Now,
                            USUARIO = Motor.Certificado.Usuario
                        };
                        contexto.PensionDocumentoObs_MPP.Add(observacion);
                        contexto.SaveChanges();
                    }

                    //Valida si el documento aprobado (2) es la valoración pension de invalidez(4)
                    //y si se debe actualizar el porcentaje de invalidez del pensionado
                    if (pensionDocumento.CODPENSIONTIPODOCUMENTO == 4 && codEstado == 2 && actualizarPorcentajeInvalidez)
                    {
                        //Busca el pensionado
                        var pensionado = contexto.Pensionado_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
                        
                        //Actualiza el porcentaje
                        if (pensionado != null)
                        {
                            // The pensioner takes the percentage stored on the document, not a
                            // value passed in; if no pensioner row exists for the link nothing is
                            // copied.
                            pensionado.PORCENTAJEINVALIDEZ = pensionDocumento.PORCENTAJEINVALIDEZ;
                            contexto.SaveChanges();
                        }
                    }

                    //Si el estado es observado (5) se restablecen los datos del documento
                    if (codEstado == 5) RestablecerDatosDocumentos(codPensionDocumento, contexto);

                    // Only here do the state change, observation, percentage copy and reset become
                    // permanent together.
                    transaccion.Commit();
                }
            }
        }

        /// <summary>
        /// Puts the next update date back and clears one field that depends on the document type,
        /// saving through the context it receives so the change joins the caller's transaction.
        /// </summary>
        private void RestablecerDatosDocumentos(decimal codPensionDocumento, BDContextoPension contexto)
        {
            // When no context is supplied a new one is created on the same engine.
            if(contexto == null) contexto = new BDContextoPension(Motor);

            //Obtiene el historico
            var documentoHistorico = contexto.PensionDocumento_H_MPP.FirstOrDefault(x => x.CODPENSIONDOCUMENTO == codPensionDocumento);

            //Obtiene el documento
            var pensionDocumento = contexto.PensionDocumento_MPP.FirstOrDefault(x => x.CODPENSIONDOCUMENTO == codPensionDocumento);

            // Number of days is read from configuration key DIASAACT with "5" as the fallback, and
            // parsed as a double for AddDays.
            double cantDias = double.Parse(base.Motor.LeerConfiguracion2("DIASAACT", "5"));

            // Uses the next update date stored on the matching history row when that row exists
            // and has one; otherwise today plus the configured days, for example now plus 5 days
            // under the fallback value.
            var fechaProxActualizaDocumento = documentoHistorico?.FECHAPROXIMAACTUALIZACION ?? DateTime.Now.AddDays(cantDias);
            //Restablece según el código del tipo.
            //4:Valoración pensión de invalidez (PCL), 1:Certificado de escolaridad
            // 7:Certificado de escolaridad (Periodos), 3:Fe de vida
            // 8:Fe de vida (Periodos)
            //Valoración pensión de invalidez (PCL)
            if(pensionDocumento.CODPENSIONTIPODOCUMENTO == 4)
            {
                // Types 4, 3 and 8 clear FECHA, type 1 clears CODTIPODOCUMENTO and type 7 clears
                // FECHAFIN; every one of them also gets the date computed above. Any other type is
                // left unchanged.
                pensionDocumento.FECHAPROXIMAACTUALIZACION = fechaProxActualizaDocumento;
                pensionDocumento.FECHA = null;
            }
            //Certificado escolaridad
            if (pensionDocumento.CODPENSIONTIPODOCUMENTO == 1)
            {
                pensionDocumento.FECHAPROXIMAACTUALIZACION = fechaProxActualizaDocumento;
                pensionDocumento.CODTIPODOCUMENTO = null;
            }
            //Certificado escolaridad (Periodos)
            if (pensionDocumento.CODPENSIONTIPODOCUMENTO == 7)
            {
                pensionDocumento.FECHAPROXIMAACTUALIZACION = fechaProxActualizaDocumento;
                pensionDocumento.FECHAFIN = null;
            }
            //Fe de vida
            if (pensionDocumento.CODPENSIONTIPODOCUMENTO == 3)
            {
                pensionDocumento.FECHAPROXIMAACTUALIZACION = fechaProxActualizaDocumento;
                pensionDocumento.FECHA = null;
            }
            //Fe de vida (Periodos)
            if (pensionDocumento.CODPENSIONTIPODOCUMENTO == 8)
            {
                pensionDocumento.FECHAPROXIMAACTUALIZACION = fechaProxActualizaDocumento;
                pensionDocumento.FECHA = null;
            }

            // One save covers whichever branch ran.
            contexto.SaveChanges();
        }

        /// <summary>
        /// Deletes a document together with all its observations inside one transaction; a missing
        /// key simply removes nothing.
        /// </summary>
        public void Eliminar(decimal codPensionDocumento)
        {
            using(var contexto = new BDContextoPension(Motor))
            {
                using (var transaccion = contexto.Database.BeginTransaction())
                {
                    //Obtiene todas las observaciones
                    var pensionDocumentoObsLista = contexto.PensionDocumentoObs_MPP.Where(x => x.CODPENSIONDOCUMENTO == codPensionDocumento);

                    //Elimina las observaciones
                    if(pensionDocumentoObsLista != null && pensionDocumentoObsLista.Any())
                    {
                        //Elimina
                        contexto.PensionDocumentoObs_MPP.RemoveRange(pensionDocumentoObsLista);
                        //Guarda
                        contexto.SaveChanges();
                    }

                    //Obtiene pensionDocumento
                    var pensionDocumento = contexto.PensionDocumento_MPP.FirstOrDefault(x => x.CODPENSIONDOCUMENTO == codPensionDocumento);

                    //Elimina pensionDocumento
                    if(pensionDocumento != null)
                    {
                        // The document itself is removed only after its observations are gone.
                        contexto.PensionDocumento_MPP.Remove(pensionDocumento);
                        contexto.SaveChanges();
                    }

                    // If either delete fails, the uncommitted transaction is undone when disposed,
                    // so neither part is lost alone.
                    transaccion.Commit();
                }
            }
        }

        /// <summary>
        /// Lists the document's observations newest first by FECHA; an unknown code gives an empty
        /// list.
        /// </summary>
        public List<PensionDocumentoObs_MPP> SeleccionarObsLista(decimal codPensionDocumento)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                return contexto.PensionDocumentoObs_MPP.Where(x => x.CODPENSIONDOCUMENTO == codPensionDocumento).OrderByDescending(x => x.FECHA).ToList();
            }
        }

        /// <summary>
        /// Adds one observation with the next key, maximum plus one or 1 on an empty table; every
        /// other field, including date and user, must be set by the caller.
        /// </summary>
        public void InsertarObs(PensionDocumentoObs_MPP modelo)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                //Obtiene el consecutivo
                var numDoc = 0.0m;
                if (contexto.PensionDocumentoObs_MPP.Any()) numDoc = contexto.PensionDocumentoObs_MPP.Max(x => x.CODPENSIONDOCUMENTOOBS);
                modelo.CODPENSIONDOCUMENTOOBS = ++numDoc;
                contexto.PensionDocumentoObs_MPP.Add(modelo);
                contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Counts observations per document for one link, keyed by document code.
        /// </summary>
        public Dictionary<decimal, int> ObsXDocumento(decimal numVinculacion)
        {
            using(var contexto = new BDContextoPension(Motor))
            {
                // The inner join drops documents that have no observations, so those codes are
                // absent from the result rather than mapped to 0.
                var observacionesXDocumento = (from pdo in contexto.PensionDocumentoObs_MPP
                                                join pd in contexto.PensionDocumento_MPP on pdo.CODPENSIONDOCUMENTO equals pd.CODPENSIONDOCUMENTO
                                                where pd.NUMVINCULACION == numVinculacion
                                                select new { CodObservacion = pdo.CODPENSIONDOCUMENTOOBS, CodDocumento = pd.CODPENSIONDOCUMENTO }).ToList();

                // With no rows an empty dictionary is returned, never null.
                if (observacionesXDocumento != null && observacionesXDocumento.Count > 0)
                {
                    return observacionesXDocumento.GroupBy(x => x.CodDocumento)
                        .ToDictionary(x => x.Key, y => y.Count());
                }

                return new Dictionary<decimal, int>();
            }
        }

        /// <summary>
        /// Same join as CargarEmpleado but returns the Empleado_MPP entity; null when the link code
        /// matches nothing.
        /// </summary>
        public Empleado_MPP SeleccionarEmpleadoXVinculacion(decimal numVinculacion)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                return contexto.Vinculacion_MPP
                    .Join(contexto.Empleado_MPP, v=>v.CODEMPLEADO, e=>e.CODEMPLEADO, (v,e) => new {v, e})
                    .Where(x=>x.v.NUMVINCULACION == numVinculacion)
                    .Select(y=>y.e)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Builds the basic-data view of an employee together with the department of the employee's
        /// residence city. Because the city join is an inner join, an employee whose city code
        /// matches no city yields null. The address parts are not filled here; ObtenerDireccion
        /// loads them by the returned CodDireccion.
        /// </summary>
        public DatosBasicosActualizacion_M ObtenerInformacionDatosBasicos(decimal codEmpleado)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                return contexto.Empleado_MPP.Join(contexto.Ciudad_MTH, emp => emp.CODCIUDADRESIDENCIA,
                    ci => ci.CODCIUDAD, (emp, ci) => new { emp, ci }).Where(x => x.emp.CODEMPLEADO == codEmpleado).
                    Select(x => new DatosBasicosActualizacion_M { PrimerNombre = x.emp.NOMBRE1, SegundoNombre = x.emp.NOMBRE2, 
                                                                  PrimerApellido = x.emp.APELLIDO1, SegundoApellido = x.emp.APELLIDO2, 
                                                                  CorreoElectronico = x.emp.EMAIL, NumeroDocumento = x.emp.NUMDOCUMENTO,
                                                                  DireccionCompleta = x.emp.DIRECCION, CodCiudad = x.emp.CODCIUDADRESIDENCIA, 
                                                                  CodDireccion = x.emp.CODDIRECCION, ActualizarDatos = x.emp.ACTUALIZARDATOS,
                                                                  CodDepartamento = x.ci.CODDEPARTAMENTO,
                                                                  NumeroTelefono = x.emp.TELEFONO })
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Maps the stored address parts to the view model, or returns null when no address has
        /// this code.
        /// </summary>
        public Direccion_M ObtenerDireccion(decimal codDireccion)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                return contexto.Direccion_MTH.Where(x => x.CODDIRECCION == codDireccion)
                .Select(x => new Direccion_M
                {
                    CodDireccion = x.CODDIRECCION,
                    CodOrientacionViaPrincipal = x.CODORIENTACIONVIAPRINCIPAL,
                    NumViaPrincipal = x.NUMVIAPRINCIPAL,
                    CodLetraPrefijo = x.CODLETRAPREFIJO,
                    NumPlaca = x.NUMPLACA,
                    CodTipoViaPrincipal = x.CODTIPOVIAPRINCIPAL,
                    CodLetraViaPrincipal = x.CODLETRAVIAPRINCIPAL,
                    CodOrientacionViaSecundaria = x.CODORIENTACIONVIASECUNDARIA,
                    NumViaSecundaria = x.NUMVIASECUNDARIA,
                    CodSufijo = x.CODSUFIJO,
                    CodLetraSufijo = x.CODLETRASUFIJO,
                    CodLetraViaSecundaria = x.CODLETRAVIASECUNDARIA,
                    CodPrefijo = x.CODPREFIJO,
                    Complemento = x.COMPLEMENTO
                }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Saves the edited address and employee data in one transaction, creating the address when
        /// the given code does not exist.
        /// </summary>
        public void ActualizarDatosBasicos(DatosBasicosActualizacion_M modelo, decimal codEmpleado)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                using (var transaccion = contexto.Database.BeginTransaction())
                {
                    try
                    {
                        // Looks up the address by the code the caller sends; when none is found a
                        // new entity is built with a key from base.ObtenerConsecutivo.
                        var direccion = contexto.Direccion_MTH.FirstOrDefault(x => x.CODDIRECCION == modelo.Direccion.CodDireccion);
                        direccion = direccion ?? new Direccion_MTH { CODDIRECCION = base.ObtenerConsecutivo<Direccion_MTH>(contexto, x => x.CODDIRECCION, true) };

                        // Every address part is overwritten on both paths, whether the entity was
                        // found or just created.
                        direccion.CODTIPOVIAPRINCIPAL = modelo.Direccion.CodTipoViaPrincipal;
                        direccion.NUMVIAPRINCIPAL = modelo.Direccion.NumViaPrincipal;
                        direccion.CODLETRAVIAPRINCIPAL = modelo.Direccion.CodLetraViaPrincipal;
                        direccion.CODPREFIJO = modelo.Direccion.CodPrefijo;
                        direccion.CODLETRAPREFIJO = modelo.Direccion.CodLetraPrefijo;
                        direccion.CODORIENTACIONVIAPRINCIPAL = modelo.Direccion.CodOrientacionViaPrincipal;
                        direccion.NUMVIASECUNDARIA = modelo.Direccion.NumViaSecundaria;
                        direccion.CODLETRAVIASECUNDARIA = modelo.Direccion.CodLetraViaSecundaria;
                        direccion.CODSUFIJO = modelo.Direccion.CodSufijo;
                        direccion.CODLETRASUFIJO = modelo.Direccion.CodLetraSufijo;
                        direccion.NUMPLACA = modelo.Direccion.NumPlaca;
                        direccion.COMPLEMENTO = modelo.Direccion.Complemento;

                        // A found address keeps the caller's code, so this difference marks the
                        // newly built one, which is the only case that needs Add; a found entity
                        // is already tracked and is saved below.
                        if (direccion.CODDIRECCION != modelo.Direccion.CodDireccion)
                        {
                            contexto.Direccion_MTH.Add(direccion);
                            contexto.SaveChanges();
                        }

                        var empleado = contexto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);

                        if (empleado != null)
                        {
                            // PrimerNombre, PrimerApellido and Direccion.DireccionCompleta must be
                            // non-null since ToUpper is called on them directly; the second name
                            // and surname may be null.
                            empleado.NOMBRE1 = modelo.PrimerNombre.ToUpper();
                            empleado.NOMBRE2 = modelo.SegundoNombre?.ToUpper();
                            empleado.APELLIDO1 = modelo.PrimerApellido.ToUpper();
                            empleado.APELLIDO2 = modelo.SegundoApellido?.ToUpper();
                            empleado.NUMDOCUMENTO = modelo.NumeroDocumento;
                            empleado.EMAIL = modelo.CorreoElectronico;
                            empleado.TELEFONO = modelo.NumeroTelefono;
                            // Links the employee to whichever address was used above, existing or
                            // new.
                            empleado.CODDIRECCION = direccion.CODDIRECCION;
                            empleado.CODCIUDADRESIDENCIA = modelo.CodCiudad;
                            empleado.DIRECCION = modelo.Direccion.DireccionCompleta.ToUpper();
                            empleado.FECHACAMBIO = DateTime.Now;
                            // Clears the flag that ObtenerInformacionDatosBasicos returns as
                            // ActualizarDatos.
                            empleado.ACTUALIZARDATOS = "N";
                        }
                        
                        // One save writes the employee changes, plus address edits on the
                        // existing-address path.
                        contexto.SaveChanges();
                        transaccion.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Any failure undoes the address and employee writes before the exception
                        // is thrown again.
                        transaccion.Rollback();
                        throw ex;
                    }
                }
            }
        }

        #region Carga/Creación Masiva

        /// <summary>
        /// Same key rule and insert as Insertar, without the first observation.
        /// </summary>
        public void InsertarMasivo(PensionDocumento_MPP modelo)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                using (var transaccion = contexto.Database.BeginTransaction())
                {
                    decimal numDoc = 0;
                    if (contexto.PensionDocumento_MPP.Any()) numDoc = contexto.PensionDocumento_MPP.Max(x => x.CODPENSIONDOCUMENTO);
                    modelo.CODPENSIONDOCUMENTO = ++numDoc;
                    contexto.PensionDocumento_MPP.Add(modelo);
                    contexto.SaveChanges();
                    transaccion.Commit();
                }
            }
        }

        /// <summary>
        /// Returns the person document type with this code, or null.
        /// </summary>
        public TipoDocumento_MPP ValidarTipoDocumentoPersona(decimal codTipo)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                return contexto.TipoDocumento_MPP.FirstOrDefault(x => x.CODTIPODOCUMENTO == codTipo);
            }
        }

        /// <summary>
        /// Finds the first employee whose document number matches exactly, or null.
        /// </summary>
        public Empleado_MPP ValidarExisteEmpleado(string numDocumento)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                return contexto.Empleado_MPP.FirstOrDefault(x => x.NUMDOCUMENTO == numDocumento);
            }
        }

        /// <summary>
        /// Loads all of the employee's links into memory and reports whether any has state 1; an
        /// employee with no links gives false.
        /// </summary>
        public bool ValidarVinculacionActiva(decimal codEmpleado)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                var vinculaciones = contexto.Vinculacion_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
                return vinculaciones.Any(x => x.CODVINCULACIONESTADO == 1);
            }
        }

        /// <summary>
        /// Returns the PCL origin whose SIGLAPCL equals the given text exactly, or null.
        /// </summary>
        public OrigenPCL_MPP ValidarExisteOrigenPCL(string sigla)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                return contexto.OrigenPCL_MPP.FirstOrDefault(x => x.SIGLAPCL == sigla);
            }
        }

        #endregion

        /// <summary>
        /// Returns the employee's pensioner rows whose link has state 1; pensioner rows on links in
        /// any other state are left out.
        /// </summary>
        public List<Pensionado_MPP> ObtenerRegistrosPensionado(decimal codEmpleado)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                return contexto.Pensionado_MPP.Join(contexto.Vinculacion_MPP, p=>p.NUMVINCULACION, v=>v.NUMVINCULACION, (p,v) => new {p,v})
                    .Where(x=>x.v.CODVINCULACIONESTADO == 1 && x.p.CODEMPLEADO == codEmpleado)
                    .Select(y=>y.p)
                    .ToList();
            }
        }

        #region Documentos Valoracion Pension Invalidez(4)

        /// <summary>
        /// Looks for a type 4 document on the link with exactly the same assessment date,
        /// percentage and diagnosis. The date is compared by equality, so a different time part on
        /// the same day does not match. Returns null when no such document exists.
        /// </summary>
        public PensionDocumento_MPP ExisteDocumentoPensionDictamen(DateTime fecha, decimal porcentajePCL, decimal codDiagnostico, decimal numVinculacion)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                return contexto.PensionDocumento_MPP.Where(x => x.CODPENSIONTIPODOCUMENTO == 4
                    && x.FECHAVALORACION == fecha
                    && x.PORCENTAJEINVALIDEZ == porcentajePCL
                    && x.CODDIAGNOSTICOPENSIONADO == codDiagnostico
                    && x.NUMVINCULACION == numVinculacion).FirstOrDefault();
            }
        }

        #endregion

        #region Escolaridad Periodos
        /// <summary>
        /// All school periods recorded for the link, in no set order.
        /// </summary>
        public List<EscolaridadPeriodos_MPP> SeleccionarEscolaridadPeriodos(decimal numVinculacion)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                return contexto.EscolaridadPeriodos_MPP.Where(x => x.NUMVINCULACION == numVinculacion).ToList();
            }
        }

        /// <summary>
        /// Returns the timing row whose PERIODOS equals the given count, or null.
        /// </summary>
        public EscolaridadTiempos_MPP SeleccionarEscolaridadTiempos(decimal periodos)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                return contexto.EscolaridadTiempos_MPP.FirstOrDefault(x => x.PERIODOS == periodos);
            }
        }

        /// <summary>
        /// Adds a school period stamped with the current time and the engine's user.
        /// </summary>
        public void AgregarPeriodosEscolaridad(EscolaridadPeriodos_MPP modelo)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                using (var transaccion = contexto.Database.BeginTransaction())
                {
                    var numDoc = 0.0m;
                    // When periods already exist, the key comes from base.ObtenerConsecutivo for
                    // CODESCOLARIDADPERIODOS.
                    if (contexto.EscolaridadPeriodos_MPP.Any()) numDoc = base.ObtenerConsecutivo<EscolaridadPeriodos_MPP>(contexto, x => x.CODESCOLARIDADPERIODOS, true);
                    modelo.CODESCOLARIDADPERIODOS = numDoc;
                    modelo.FECHACREACION = DateTime.Now;
                    modelo.USUARIOCREACION = Motor.Certificado.Usuario;

                    contexto.EscolaridadPeriodos_MPP.Add(modelo);
                    contexto.SaveChanges();
                    transaccion.Commit();
                }
            }
        }

        /// <summary>
        /// Deletes one school period and then recomputes the next update date of the document that
        /// period belonged to.
        /// </summary>
        public void EliminarPeriodosEscolaridad(decimal codPeriodoEscolaridad)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                using (var transaccion = contexto.Database.BeginTransaction())
                {
                    //Obtiene el registro del periodo
                    var modelo = contexto.EscolaridadPeriodos_MPP.FirstOrDefault(x => x.CODESCOLARIDADPERIODOS == codPeriodoEscolaridad);

                    //Elimina el registro.
                    if (modelo != null)
                    {
                        contexto.EscolaridadPeriodos_MPP.Remove(modelo);
                        contexto.SaveChanges();
                    }

                    //Verifica la fecha de vencimiento actual del documento de escolaridad del registro
                    var maxFechaVencimiento = contexto.EscolaridadPeriodos_MPP.Where(x => x.NUMVINCULACION == modelo.NUMVINCULACION && x.ESTADO != "P").Max(x => x.FECHAVENCIMIENTO);

                    var documentoPension = contexto.PensionDocumento_MPP.FirstOrDefault(x => x.CODPENSIONDOCUMENTO == modelo.CODPENSIONDOCUMENTO);
                    
                    if (documentoPension != null)
                    {
                        // The document named by the removed period's CODPENSIONDOCUMENTO takes
                        // that latest expiry date.
                        documentoPension.FECHAPROXIMAACTUALIZACION = maxFechaVencimiento;
                        contexto.SaveChanges();
                    }

                    transaccion.Commit();
                }
            }
        }

        /// <summary>
        /// Sets a period's state from its EsConfirmado flag and then recomputes the document's next
        /// update date.
        /// </summary>
        public void ConfirmarPeriodoEscolaridad(decimal codPeriodoEscolaridad)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                using (var transaccion = contexto.Database.BeginTransaction())
                {
                    //Obtiene el registro del periodo
                    var modelo = contexto.EscolaridadPeriodos_MPP.FirstOrDefault(x => x.CODESCOLARIDADPERIODOS == codPeriodoEscolaridad);

                    //Actualiza el registro.
                    if (modelo != null)
                    {
                        // A set EsConfirmado gives state "P", otherwise "C". Since the recompute
                        // below skips "P" periods, a period moved to "P" stops counting toward the
                        // date.
                        if (modelo.EsConfirmado)
                            modelo.ESTADO = "P";
                        else
                            modelo.ESTADO = "C";
                        // Saved before the maximum is taken so the query sees the new state.
                        contexto.SaveChanges();
                    }

                    //Verifica la fecha de vencimiento actual del documento de escolaridad del registro
                    var maxFechaVencimiento = contexto.EscolaridadPeriodos_MPP.Where(x => x.NUMVINCULACION == modelo.NUMVINCULACION && x.ESTADO != "P").Max(x => x.FECHAVENCIMIENTO);

                    var documentoPension = contexto.PensionDocumento_MPP.FirstOrDefault(x => x.CODPENSIONDOCUMENTO == modelo.CODPENSIONDOCUMENTO);

                    if (documentoPension != null)
                    {
                        // The document named on the period gets the latest expiry among the link's
                        // periods not in "P".
                        documentoPension.FECHAPROXIMAACTUALIZACION = maxFechaVencimiento;
                        contexto.SaveChanges();
                    }

                    transaccion.Commit();
                }
            }
        }

        /// <summary>
        /// Moves every period of the link in state "C" to "T" and points the link's type 7 document
        /// at the latest expiry among all its "T" periods; when no period is in "C" nothing
        /// changes.
        /// </summary>
        public void MarcarPeriodosEscolaridadPagados(decimal numVinculacion)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                using (var transaccion = contexto.Database.BeginTransaction())
                {
                    //Obtiene todos los periodos activos del pensionado
                    var periodosEscolaridad = contexto.EscolaridadPeriodos_MPP.Where(x => x.NUMVINCULACION == numVinculacion && x.ESTADO == "C").ToList();

                    //Actualiza los periodos marcar vencido
                    if (periodosEscolaridad.Any())
                    {
                        foreach (var item in periodosEscolaridad)
                        {
                            // Each state change is saved on its own inside the loop, all under the
                            // one transaction.
                            item.ESTADO = "T";
                            contexto.SaveChanges();
                        }

                        //Busca la maxima fecha de vencimiento
                        var maxFechaVencimiento = contexto.EscolaridadPeriodos_MPP.Where(x => x.NUMVINCULACION == numVinculacion && x.ESTADO == "T")
                            .Max(x => x.FECHAVENCIMIENTO);

                        //Busca el documento pensionDocumento del pensionado
                        var documentoPension = contexto.PensionDocumento_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.CODPENSIONTIPODOCUMENTO == 7);

                        //Actualiza la fecha
                        if (documentoPension != null)
                        {
                            documentoPension.FECHAPROXIMAACTUALIZACION = maxFechaVencimiento;
                            contexto.SaveChanges();
                        }
                    }

                    transaccion.Commit();
                }
            }
        }

        #endregion

        /// <summary>
        /// Inserts the periodic entries with consecutive sequence numbers in list order, all under
        /// one transaction.
        /// </summary>
        public void GenerarNovedadesPeriodicas(List<NovPeriodica_MCL> novedadesPeriodicas)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                using (var transaccion = contexto.Database.BeginTransaction())
                {
                    //Obtiene el consecutivo
                    var numDoc = 0.0m;
                    // SECUENCIANOVPERIODICA is nullable, so the maximum is unwrapped with Value.
                    if (contexto.NovPeriodica_MCL.Any()) numDoc = contexto.NovPeriodica_MCL.Max(x => x.SECUENCIANOVPERIODICA).Value;

                    foreach (var item in novedadesPeriodicas)
                    {
                        // Numbers continue from the maximum: with a stored maximum of 100 and
                        // three entries they get 101, 102 and 103. Each entry is saved as it is
                        // added.
                        item.SECUENCIANOVPERIODICA = ++numDoc;
                        contexto.NovPeriodica_MCL.Add(item);
                        contexto.SaveChanges();
                    }

                    // A failure on any entry leaves the transaction uncommitted, so none of the
                    // entries are kept.
                    transaccion.Commit();
                }
            }
        }

        /// <summary>
        /// Points each listed period, found by its key, at the given document; items whose key is
        /// not found are skipped, and only the key of each input item is read.
        /// </summary>
        public void ActulizarCodigoPensionPeriodosEscolaridad(List<EscolaridadPeriodos_MPP> periodos, decimal codPensionDocumento)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                using (var transaccion = contexto.Database.BeginTransaction())
                {
                    foreach (var item in periodos)
                    {
                        var modelo = contexto.EscolaridadPeriodos_MPP.FirstOrDefault(x => x.CODESCOLARIDADPERIODOS == item.CODESCOLARIDADPERIODOS);
                        if (modelo != null) modelo.CODPENSIONDOCUMENTO = codPensionDocumento;
                        contexto.SaveChanges();
                    }
                    transaccion.Commit();
                }
            }
        }

        /// <summary>
        /// Tells whether the employee behind the link is under 18 today; an unknown link gives
        /// false.
        /// </summary>
        public bool ValidarEsBeneficiarioMenor(decimal numVinculacion)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                var empleado = contexto.Vinculacion_MPP
                .Join(contexto.Empleado_MPP, v => v.CODEMPLEADO, e => e.CODEMPLEADO, (v, e) => new { v, e })
                .Where(x => x.v.NUMVINCULACION == numVinculacion)
                .Select(y => y.e)
                .FirstOrDefault();

                if (empleado == null) return false;

                DateTime fechaNacimiento = empleado.FECHANACIMIENTO;
                // Starts from the difference in years, which is one too high when the birthday has
                // not come yet this year.
                int edad = DateTime.Today.Year - fechaNacimiento.Year;

                // If the birth date lies after today minus that many years, the birthday is still
                // ahead and one year is taken off. For someone whose 18th birthday is later this
                // year the difference is 18, the birth date is after today minus 18 years, so the
                // age becomes 17.
                if (fechaNacimiento > DateTime.Today.AddYears(-edad))
                {
                    edad--;
                }

                // Exactly 18 already counts as not under age, so the result is false.
                return edad < 18;
            }
        }
    }
}
