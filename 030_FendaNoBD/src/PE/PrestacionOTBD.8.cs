/*
 * Reads and updates prestación records through the shared EF Core context _contexto. It holds a
 * company-decision update, two read-only lookups and a process transition that spans several
 * steps. The simple methods each run one query and, where they write, one SaveChangesAsync.
 * PresOtActualizarCodResultado runs inside a single database transaction and does five things: it
 * closes the current process row, opens auxilio (20), cesantías (19) or pensión (21) records on
 * first entry, chains follow-up process rows, and adds an observation. Any exception in that
 * method rolls the whole transition back.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
namespace FendaNo.BD.PE
{
    public partial class PrestacionOTBD : BaseBD
    {

        #region Accion

        /// <summary>
        /// Copies the supplied result code and observation onto the first PresOTRespuesta_MPE row
        /// of the prestación, then saves. Such a row must already exist, because the lookup result
        /// is dereferenced directly and a missing row throws a NullReferenceException. Passing null
        /// for resultado stores null in CODRESULTADOFOMAG.
        /// </summary>
        public async Task PresOTActualizarDecisionCia(decimal codprestacion, string observa, decimal? resultado)
        {

            var resultadocia = await _contexto.PresOTRespuesta_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codprestacion);

            resultadocia.CODRESULTADOFOMAG = resultado;
            resultadocia.OBSERVACIONFOMAG = observa;
            // Only the two changed properties of the tracked row are written by this save.
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Indica si existen grupos asignados a la prestacion.
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codAsignacion"></param>
        /// <returns></returns>
        public async Task<bool> PresOTEliminarGrupoPorPrestacion(decimal codPrestacion, int codAsignacion)
        {


            // Read-only. It returns true when at least one PresOTAsignacionDet_MPE row matches
            // both the prestación and the asignación code. No rows are modified or removed.
            var existegrupo = await _contexto.PresOTAsignacionDet_MPE.AnyAsync(x => x.CODPRESTACION == codPrestacion && x.CODASIGNACION == codAsignacion);
            return existegrupo;

        }

        /// <summary>
        /// Obtiene la fecha de afiliacion al fondo del empleado, o null si no esta afiliado
        /// </summary>
        /// <param name="codEntidad"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="numVinculacion"></param>
        /// <returns></returns>
        public async Task<DateTime?> PresOTobtenerfechaafiliacion(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            // All three keys must match. With no OrderBy, FirstOrDefaultAsync gives no defined
            // order if several affiliation rows share them.
            var addFondo = await _contexto.AfiliacionFondo_MFM.FirstOrDefaultAsync(x => x.CODENTIDAD == codEntidad && x.CODEMPLEADO == codEmpleado && x.NUMVINCULACION == numVinculacion);
            // The null-conditional access turns a missing affiliation row into a null result
            // instead of an exception.
            return addFondo?.FECHAAFILIACION;
        }

        


        #endregion
        /// <summary>
        /// Moves a prestación from one process step to another inside one transaction. The current
        /// process and its state identify the step being closed, codProcesoPasoNuevo and
        /// codPrestacionEstadoNuevo identify the target, and obs becomes a new observation. The
        /// current state row, the current process row and the target state row must exist, since
        /// their properties are read without null checks. Nothing is committed until the loop
        /// finishes, so a failure in any save leaves the database as it was.
        /// </summary>
        public async Task PresOtActualizarCodResultado(decimal codPrestacion, decimal codProcesoPrestacionActual, decimal codEstadoPasoActual, decimal codProcesoPasoNuevo, decimal codPrestacionEstadoNuevo, string obs)
        {
            // Every SaveChanges below runs inside this transaction. Intermediate saves make new
            // rows visible to later queries in this method but stay uncommitted until CommitAsync.
            using var transaction = await _contexto.Database.BeginTransactionAsync();
            try
            {

                // The state row of the step being closed supplies codEstadoProcesoActual. That
                // value later becomes the CODESTADOPROCESO of the rows chained to process 14 or
                // 21.
                PrestacionOT_VPE prestacionEstadoFinal = await _contexto.PrestacionOT_VPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion && x.CODPROCESOPRESTACION == codProcesoPrestacionActual && x.CODPRESTACIONESTADO == codEstadoPasoActual);
                string codEstadoProcesoActual = prestacionEstadoFinal.CODESTADOPROCESOPREST;

                // This tracked row of the current process is closed in pass 0. Its CODRESULTADO is
                // carried into every process row created here until the chaining step reloads it.
                ProcesoPrestacionOT_MPE pppFinalizarActual = await _contexto.ProcesoPrestacionOT_MPE
                    .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion && x.CODPROCESOPRESTACION == codProcesoPrestacionActual);

                
                
                decimal codResultado = pppFinalizarActual.CODRESULTADO;

                ProcesoPrestacionOT_MPE pppCrear = new ProcesoPrestacionOT_MPE();

                pppCrear.CODPROCESOPRESTACION = codProcesoPasoNuevo;
                pppCrear.CODPRESTACION = codPrestacion;
                pppCrear.CODESTADOPROCESO = codEstadoProcesoActual;
                pppCrear.CODUSUARIOASIGNA = GlobalModel.NombreUsuario;
                pppCrear.CODUSUARIOREGISTRO = GlobalModel.NombreUsuario;
                pppCrear.FECHAINICIO = DateTime.Now;
                pppCrear.CODRESULTADO = codResultado;
                pppCrear.Estado = true;
                pppCrear.REGUSUARIO = GlobalModel.NombreUsuario;
                pppCrear.REGFECHA = DateTime.Now;
                pppCrear.REGNOMTABLA = "ProcesoPrestacionOT_MPE";
                pppCrear.REGACCION = "I";

                // The target state row. Its TIPORESOLUCION decides whether a type-specific record
                // is opened, and its CODESTADOPROCESOPREST is written to the target process row in
                // pass 17.
                PrestacionOT_VPE prestacionEstadoNuevo = await _contexto.PrestacionOT_VPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion
                                                   && x.CODPROCESOPRESTACION == codProcesoPasoNuevo
                                                   && x.CODPRESTACIONESTADO == codPrestacionEstadoNuevo);
                string codEstadoProcesoNuevo = prestacionEstadoNuevo.CODESTADOPROCESOPREST;

                // Auxilios
                if (codProcesoPasoNuevo == 20)
                {
                    var existeRegistro = false;

                    // Entering process 20 with resolution type AUX opens the auxilio record. The
                    // 19/CES and 21/PEN blocks below follow the same pattern with their own fixed
                    // state codes and record tables.
                    if (prestacionEstadoNuevo.TIPORESOLUCION == "AUX")
                    {
                        // Looks up the fixed state 20402 of process 20. When that row is absent
                        // nothing is created, even on first entry.
                        PrestacionOT_VPE prestacionOTAux = await _contexto.PrestacionOT_VPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion && x.CODPROCESOPRESTACION == codProcesoPasoNuevo && x.CODPRESTACIONESTADO == 20402);

                        // An existing PrestacionOTAux_MPE row for the prestación means the step
                        // was entered before, so no second record or process row is added.
                        existeRegistro = await _contexto.PrestacionOTAux_MPE.AnyAsync(x => x.CODPRESTACION == codPrestacion);

                        //Si es la primera vez que se envia
                        if (!existeRegistro)
                        {
                            if (prestacionOTAux != null) {
                                PrestacionOTAux_MPE objPrestacionOTAux = new PrestacionOTAux_MPE();
                                objPrestacionOTAux.CODPRESTACION = codPrestacion;
                                objPrestacionOTAux.Estado = true;
                                // Audit fields take the user name from GlobalModel, the local
                                // time, the table name and the action code "I". Every insert in
                                // this method fills them the same way.
                                objPrestacionOTAux.REGUSUARIO = GlobalModel.NombreUsuario;
                                objPrestacionOTAux.REGFECHA = DateTime.Now;
                                objPrestacionOTAux.REGNOMTABLA = "PrestacionOTAux_MPE";
                                objPrestacionOTAux.REGACCION = "I";
                                // The rows are only added here, not saved. They reach the database
                                // with the pass-0 SaveChanges, together with the closure of the
                                // current process.
                                _contexto.PrestacionOTAux_MPE.Add(objPrestacionOTAux);

                                ProcesoPrestacionOT_MPE pppCrearAux = new ProcesoPrestacionOT_MPE();

                                pppCrearAux.CODPROCESOPRESTACION = codProcesoPasoNuevo;
                                pppCrearAux.CODPRESTACION = codPrestacion;
                                // The new process-20 row takes its status from the 20402 state
                                // row, not from the target state. Pass 17 leaves that status in
                                // place because the type is AUX.
                                pppCrearAux.CODESTADOPROCESO = prestacionOTAux.CODESTADOPROCESOPREST;
                                pppCrearAux.CODUSUARIOASIGNA = GlobalModel.NombreUsuario;
                                pppCrearAux.CODUSUARIOREGISTRO = GlobalModel.NombreUsuario;
                                pppCrearAux.FECHAINICIO = DateTime.Now;
                                pppCrearAux.CODRESULTADO = codResultado;
                                pppCrearAux.Estado = true;
                                pppCrearAux.REGUSUARIO = GlobalModel.NombreUsuario;
                                pppCrearAux.REGFECHA = DateTime.Now;
                                pppCrearAux.REGNOMTABLA = "ProcesoPrestacionOT_MPE";
                                pppCrearAux.REGACCION = "I";
                                _contexto.ProcesoPrestacionOT_MPE.Add(pppCrearAux);
                            }
                            
                        }
                    }
                }
                // Cesantias
                if (codProcesoPasoNuevo == 19)
                {
                    var existeRegistro = false;
                    if (prestacionEstadoNuevo.TIPORESOLUCION == "CES")
                    {
                        // Same first-entry logic for process 19 with type CES, keyed on state
                        // 19003 and on PrestacionOTCes_MPE.
                        PrestacionOT_VPE prestacionOTCes = await _contexto.PrestacionOT_VPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion && x.CODPROCESOPRESTACION == codProcesoPasoNuevo && x.CODPRESTACIONESTADO == 19003);

                        existeRegistro = await _contexto.PrestacionOTCes_MPE.AnyAsync(x => x.CODPRESTACION == codPrestacion);

                        //Si es la primera vez que se envia
                        if (!existeRegistro)
                        {
                            if (prestacionOTCes!= null)
                            {
                                PrestacionOTCes_MPE objPrestacionOTCes = new PrestacionOTCes_MPE();
                                objPrestacionOTCes.CODPRESTACION = codPrestacion;
                                objPrestacionOTCes.Estado = true;
                                objPrestacionOTCes.REGUSUARIO = GlobalModel.NombreUsuario;
                                objPrestacionOTCes.REGFECHA = DateTime.Now;
                                objPrestacionOTCes.REGNOMTABLA = "PrestacionOTCes_MPE";
                                objPrestacionOTCes.REGACCION = "I";
                                _contexto.PrestacionOTCes_MPE.Add(objPrestacionOTCes);

                                ProcesoPrestacionOT_MPE pppCrearCes = new ProcesoPrestacionOT_MPE();

                                pppCrearCes.CODPROCESOPRESTACION = codProcesoPasoNuevo;
                                pppCrearCes.CODPRESTACION = codPrestacion;
                                // The status comes from the 19003 row. Since the type is not AUX,
                                // pass 17 can overwrite it with the target state's
                                // CODESTADOPROCESOPREST.
                                pppCrearCes.CODESTADOPROCESO = prestacionOTCes.CODESTADOPROCESOPREST;
                                pppCrearCes.CODUSUARIOASIGNA = GlobalModel.NombreUsuario;
                                pppCrearCes.CODUSUARIOREGISTRO = GlobalModel.NombreUsuario;
                                pppCrearCes.FECHAINICIO = DateTime.Now;
                                pppCrearCes.CODRESULTADO = codResultado;
                                pppCrearCes.Estado = true;
                                pppCrearCes.REGUSUARIO = GlobalModel.NombreUsuario;
                                pppCrearCes.REGFECHA = DateTime.Now;
                                pppCrearCes.REGNOMTABLA = "ProcesoPrestacionOT_MPE";
                                pppCrearCes.REGACCION = "I";
                                _contexto.ProcesoPrestacionOT_MPE.Add(pppCrearCes);
                            }

                            
                        }
                    }
                }
                // Pensiones
                if (codProcesoPasoNuevo == 21)
                {
                    var existeRegistro = false;
                    if (prestacionEstadoNuevo.TIPORESOLUCION == "PEN")
                    {
                        // Pensión variant: process 21, type PEN, fixed state 21002, with
                        // PrestacionOTPen_MPE as the first-entry check.
                        PrestacionOT_VPE prestacionOTPen = await _contexto.PrestacionOT_VPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion && x.CODPROCESOPRESTACION == codProcesoPasoNuevo && x.CODPRESTACIONESTADO == 21002);
                        existeRegistro = await _contexto.PrestacionOTPen_MPE.AnyAsync(x => x.CODPRESTACION == codPrestacion);
                       
                        //Si es la primera vez que se envia
                        if (!existeRegistro)
                        {
                            if (prestacionOTPen != null)
                            {
                                PrestacionOTPen_MPE objPrestacionOTPen = new PrestacionOTPen_MPE();
                                objPrestacionOTPen.CODPRESTACION = codPrestacion;
                                objPrestacionOTPen.Estado = true;
                                objPrestacionOTPen.REGUSUARIO = GlobalModel.NombreUsuario;
                                objPrestacionOTPen.REGFECHA = DateTime.Now;
                                objPrestacionOTPen.REGNOMTABLA = "PrestacionOTPen_MPE";
                                objPrestacionOTPen.REGACCION = "I";
                                _contexto.PrestacionOTPen_MPE.Add(objPrestacionOTPen);

                                ProcesoPrestacionOT_MPE pppCrearPen = new ProcesoPrestacionOT_MPE();

                                pppCrearPen.CODPROCESOPRESTACION = codProcesoPasoNuevo;
                                pppCrearPen.CODPRESTACION = codPrestacion;
                                // As with cesantías, pass 17 can replace this status with the
                                // target state's, because the type is PEN.
                                pppCrearPen.CODESTADOPROCESO = prestacionOTPen.CODESTADOPROCESOPREST;
                                pppCrearPen.CODUSUARIOASIGNA = GlobalModel.NombreUsuario;
                                pppCrearPen.CODUSUARIOREGISTRO = GlobalModel.NombreUsuario;
                                pppCrearPen.FECHAINICIO = DateTime.Now;
                                pppCrearPen.CODRESULTADO = codResultado;
                                pppCrearPen.Estado = true;
                                pppCrearPen.REGUSUARIO = GlobalModel.NombreUsuario;
                                pppCrearPen.REGFECHA = DateTime.Now;
                                pppCrearPen.REGNOMTABLA = "ProcesoPrestacionOT_MPE";
                                pppCrearPen.REGACCION = "I";
                                _contexto.ProcesoPrestacionOT_MPE.Add(pppCrearPen);
                            }
                        }
                    }
                }


                //Hacer rollback cualquier error se revierte todo
                for (int i = 0; i < 20; i++)
                {

                    decimal nuevoResultado = 0;
                    if (i != 0)
                    {
                        nuevoResultado = codResultado;
                    }

                    PrestacionOT_VPE prestacionEstado = await _contexto.PrestacionOT_VPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion && x.CODPROCESOPRESTACION == codProcesoPasoNuevo && x.CODPRESTACIONESTADO == codPrestacionEstadoNuevo);

                    // The loop runs twenty passes, but only pass 0 and pass 17 change tracked
                    // entities. The other passes re-query this row and call SaveChanges with
                    // nothing pending. The query reads the database, so rows added in the branches
                    // above become visible only after the pass-0 save.
                    ProcesoPrestacionOT_MPE ppp = await _contexto.ProcesoPrestacionOT_MPE
                        .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion && x.CODPROCESOPRESTACION == codProcesoPasoNuevo);
                    
                    // In pass 17, before its save, the target process row takes the target state's
                    // process status unless the type is AUX, which keeps the row's existing
                    // status. ppp is dereferenced, so a row for the target process must exist by
                    // this pass.
                    if (i == 17)
                    {
                        if (prestacionEstadoNuevo.TIPORESOLUCION != "AUX")
                        {
                            ppp.CODESTADOPROCESO = prestacionEstadoNuevo.CODESTADOPROCESOPREST;
                        }
                    }


                    // Pass 0 discards the queried row and closes the current process row instead,
                    // with status "02" and an end timestamp.
                    if (i == 0)
                    {
                        ppp = null;
                        ppp = pppFinalizarActual;
                        ppp.CODESTADOPROCESO = "02";
                        ppp.FECHAFIN = DateTime.Now;
                    }

                    // The pass-0 save writes the closure and any auxilio, cesantías or pensión
                    // rows added above. This lets the pass-17 chaining checks find the "02" status
                    // in the database.
                    _contexto.SaveChanges();
                    
                    // In pass 17, after its save, the code chains a follow-up process when a
                    // predecessor is closed and then adds the observation.
                    if (i == 17)
                    {
                        decimal codProcesoPresActual; decimal codProcesoPresSiguiente;

                        // For target state 21004, a process-14 row is added if any process-21 row
                        // of the prestación has status "02". Example: when the step closed in pass
                        // 0 is process 21, it now reads "02". A row for process 14 is then created
                        // with codEstadoProcesoActual and the result read from the target process
                        // row.
                        if (codPrestacionEstadoNuevo == 21004) //Pen siguiente es calificacion
                        {
                            List<ProcesoPrestacionOT_MPE> lstProcesoPrestacionActual =
                                await _contexto.ProcesoPrestacionOT_MPE.Where(ppe => ppe.CODPRESTACION == codPrestacion).ToListAsync();

                            string strEstado = String.Empty;
                            // strEstado ends as "02" only when at least one matching row exists,
                            // so the loop acts as an existence test.
                            foreach (var registro in lstProcesoPrestacionActual)
                            {
                                if (registro.CODPROCESOPRESTACION == 21 && registro.CODESTADOPROCESO == "02")
                                {
                                    strEstado = registro.CODESTADOPROCESO;
                                }
                            }
                            if (strEstado == "02")
                            {
                                codProcesoPresSiguiente = 14;
                                codProcesoPresActual = 21;

                                // Reassigns pppFinalizarActual and codResultado. Pass 0 has
                                // already used the old values, and the remaining passes do not
                                // read them again.
                                pppFinalizarActual = await _contexto.ProcesoPrestacionOT_MPE
                                    .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion && x.CODPROCESOPRESTACION == codProcesoPasoNuevo);
                                codResultado = pppFinalizarActual.CODRESULTADO;

                                pppCrear = new ProcesoPrestacionOT_MPE();

                                pppCrear.CODPROCESOPRESTACION = codProcesoPresSiguiente;
                                pppCrear.CODPRESTACION = codPrestacion;
                                pppCrear.CODESTADOPROCESO = codEstadoProcesoActual;
                                pppCrear.CODUSUARIOASIGNA = GlobalModel.NombreUsuario;
                                pppCrear.CODUSUARIOREGISTRO = GlobalModel.NombreUsuario;
                                pppCrear.FECHAINICIO = DateTime.Now;
                                pppCrear.CODRESULTADO = codResultado;
                                pppCrear.Estado = true;
                                pppCrear.REGUSUARIO = GlobalModel.NombreUsuario;
                                pppCrear.REGFECHA = DateTime.Now;
                                pppCrear.REGNOMTABLA = "ProcesoPrestacionOT_MPE";
                                pppCrear.REGACCION = "I";
                                _contexto.ProcesoPrestacionOT_MPE.Add(pppCrear);
                            }
                        }
                        else
                        {
                            // For any other target state, process 21 is opened if a process-20 row
                            // has status "02". Example: with process 20 as the current step, pass
                            // 0 closes it with "02" and saves. This check then succeeds, and a
                            // process-21 row is added carrying codEstadoProcesoActual and the
                            // result copied from the closed process-20 row.
                            List<ProcesoPrestacionOT_MPE> lstProcesoPrestacionActual =
                                await _contexto.ProcesoPrestacionOT_MPE.Where(ppe => ppe.CODPRESTACION == codPrestacion).ToListAsync();

                            string strEstado = String.Empty;
                            foreach (var registro in lstProcesoPrestacionActual)
                            {
                                if (registro.CODPROCESOPRESTACION == 20 && registro.CODESTADOPROCESO == "02")
                                {
                                    strEstado = registro.CODESTADOPROCESO;
                                }
                            }
                            if (strEstado == "02")
                            {
                                codProcesoPresSiguiente = 21;
                                codProcesoPresActual = 20;

                                // Reads the process-20 row, so the new process-21 row inherits its
                                // CODRESULTADO rather than the target row's.
                                pppFinalizarActual = await _contexto.ProcesoPrestacionOT_MPE
                                    .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion && x.CODPROCESOPRESTACION == codProcesoPresActual);
                                codResultado = pppFinalizarActual.CODRESULTADO;

                                pppCrear = new ProcesoPrestacionOT_MPE();

                                pppCrear.CODPROCESOPRESTACION = codProcesoPresSiguiente;
                                pppCrear.CODPRESTACION = codPrestacion;
                                pppCrear.CODESTADOPROCESO = codEstadoProcesoActual;
                                pppCrear.CODUSUARIOASIGNA = GlobalModel.NombreUsuario;
                                pppCrear.CODUSUARIOREGISTRO = GlobalModel.NombreUsuario;
                                pppCrear.FECHAINICIO = DateTime.Now;
                                pppCrear.CODRESULTADO = codResultado;
                                pppCrear.Estado = true;
                                pppCrear.REGUSUARIO = GlobalModel.NombreUsuario;
                                pppCrear.REGFECHA = DateTime.Now;
                                pppCrear.REGNOMTABLA = "ProcesoPrestacionOT_MPE";
                                pppCrear.REGACCION = "I";
                                _contexto.ProcesoPrestacionOT_MPE.Add(pppCrear);

                                // Saved at once, before the pensión checks below run.
                                await _contexto.SaveChangesAsync();

                                //Pensiones
                                PrestacionOT_VPE prestacionEstadoNuevo21002 = await _contexto.PrestacionOT_VPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion
                                                  && x.CODPROCESOPRESTACION == 21
                                                  && x.CODPRESTACIONESTADO == 21002);
                                string codEstadoProcesoNuevo21002 = prestacionEstadoNuevo21002?.CODESTADOPROCESOPREST;
                                // The pensión record is opened only when the 21002 state row
                                // exists with type PEN and no PrestacionOTPen_MPE row exists yet.
                                // The null-conditional check skips the block when the state row is
                                // missing.
                                bool existeRegistroPen = await _contexto.PrestacionOTPen_MPE.AnyAsync(x => x.CODPRESTACION == codPrestacion);
                                if (prestacionEstadoNuevo21002?.TIPORESOLUCION == "PEN")
                                {
                                    if (!existeRegistroPen)
                                    {
                                        PrestacionOTPen_MPE objPrestacionOTPen = new PrestacionOTPen_MPE();
                                        objPrestacionOTPen.CODPRESTACION = codPrestacion;
                                        objPrestacionOTPen.Estado = true;
                                        objPrestacionOTPen.REGUSUARIO = GlobalModel.NombreUsuario;
                                        objPrestacionOTPen.REGFECHA = DateTime.Now;
                                        objPrestacionOTPen.REGNOMTABLA = "PrestacionOTPen_MPE";
                                        objPrestacionOTPen.REGACCION = "I";
                                        _contexto.PrestacionOTPen_MPE.Add(objPrestacionOTPen);

                                        ProcesoPrestacionOT_MPE pppCrearPen = new ProcesoPrestacionOT_MPE();

                                        // This adds another process-21 row beside the one created
                                        // above. It carries the process and status of the 21002
                                        // state row and the same codResultado.
                                        pppCrearPen.CODPROCESOPRESTACION = prestacionEstadoNuevo21002.CODPROCESOPRESTACION;
                                        pppCrearPen.CODPRESTACION = codPrestacion;
                                        pppCrearPen.CODESTADOPROCESO = prestacionEstadoNuevo21002.CODESTADOPROCESOPREST;
                                        pppCrearPen.CODUSUARIOASIGNA = GlobalModel.NombreUsuario;
                                        pppCrearPen.CODUSUARIOREGISTRO = GlobalModel.NombreUsuario;
                                        pppCrearPen.FECHAINICIO = DateTime.Now;
                                        pppCrearPen.CODRESULTADO = codResultado;
                                        pppCrearPen.Estado = true;
                                        pppCrearPen.REGUSUARIO = GlobalModel.NombreUsuario;
                                        pppCrearPen.REGFECHA = DateTime.Now;
                                        pppCrearPen.REGNOMTABLA = "ProcesoPrestacionOT_MPE";
                                        pppCrearPen.REGACCION = "I";
                                        _contexto.ProcesoPrestacionOT_MPE.Add(pppCrearPen);
                                    }
                                }

                            }
                        }


                        // Persists the chained rows before the observation is added.
                        await _contexto.SaveChangesAsync();


                        // One observation is added per call, only in pass 17. It is tied to the
                        // target process, has VISIBLECIA set to false, and takes OBSHUMANO from
                        // the session data in GlobalModel.
                        PrestacionObs_MPE objPrestacionObs = new PrestacionObs_MPE();
                        objPrestacionObs.CODPRESTACION = codPrestacion;
                        objPrestacionObs.CODUSUARIO = GlobalModel.NombreUsuario;
                        objPrestacionObs.DETALLEOBS = obs;
                        objPrestacionObs.CODPROCESOPRESTACION = codProcesoPasoNuevo;
                        objPrestacionObs.OBSHUMANO = GlobalModel.DatosSesion.codigoHumano;
                        objPrestacionObs.VISIBLECIA = false;
                        objPrestacionObs.REGUSUARIO = GlobalModel.NombreUsuario;
                        objPrestacionObs.REGFECHA = DateTime.Now;
                        objPrestacionObs.REGNOMTABLA = "PrestacionObs_MPE";
                        objPrestacionObs.REGACCION = "I";
                        _contexto.PrestacionObs_MPE.Add(objPrestacionObs);
                    }

                    // Saves each pass's changes. In pass 17 this writes the observation.
                    await _contexto.SaveChangesAsync();

                }
                // The commit happens only after all twenty passes succeed, making every earlier
                // save permanent together.
                await transaction.CommitAsync();
            }
            catch (Exception ex)
            {
                // Rollback undoes every save made during the call. throw; then rethrows the
                // original exception with its stack trace.
                await transaction.RollbackAsync();
                throw;
            }
            finally
            {
                // Disposal runs after commit or rollback on every exit path.
                await transaction.DisposeAsync();
            }

        }
    }

}
