/*
 * Reads and updates pension data and records a payroll reversal, with each method opening its own
 * database context and disposing it before returning. ActualizarMesada and
 * SeleccionarVinculacionLista use the instance's Motor, while the other methods use the Motor
 * passed in. InsertarTrazabilidadObservacion runs inside one transaction. It sets the prestación,
 * either the pension kind or the OT kind, to state 0, closes its latest step-99 process row and
 * appends a new step-0 row. It then marks earlier reversal rows for that prestación with review
 * state 0 and adds a new reversal record, committing all of it together or rolling it all back.
 */
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using EvbeLio.EO.Modelo;
using System.Data;
using System.Data.Entity;
using PensionAsignacionDet_MPE = FendaNo.Modelo.PE.PensionAsignacionDet_MPE;
using Prestacion_MPE = FendaNo.Modelo.PE.Prestacion_MPE;
using Vinculacion_MPP = FendaNo.Modelo.PE.PEParticular.Vinculacion_MPP;
using ProcesoPrestacionPension_MPE = FendaNo.Modelo.PE.ProcesoPrestacionPension_MPE;
using ProcesoPrestacionOT_MPE = FendaNo.Modelo.PE.ProcesoPrestacionOT_MPE;
using ReversarNomina_MPP = EvbeLio.PE.Modelo.ReversarNomina_MPP;


namespace EvbeLio.PP.BD
{
    /// <summary>
    /// PENSIONADOBD
    /// </summary>
    public partial class PensionadoBD : BaseBD
    {
        /// <summary>
        /// ActualizarMesada
        /// </summary>
        /// <param name="numVinculacion">numVinculacion</param>
        /// <param name="vinculacionDet">vinculacionDet</param>
        /// <param name="mesada">mesada</param>
        /// <param name="fechaIniLiq">fechaIniLiq</param>
        public void ActualizarMesada(decimal numVinculacion, decimal vinculacionDet, decimal mesada, DateTime fechaIniLiq)
        {
            using (BDContextoPension ctx = new BDContextoPension(Motor))
            {
                // Looks the detail up by NUMVINCULACION plus VINCULACIONDET; when no row matches,
                // the method returns without changing anything and without raising an error.
                var modeloVinculacion = ctx.VinculacionDet_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.VINCULACIONDET == vinculacionDet);
                if (modeloVinculacion != null)
                {
                    modeloVinculacion.BASICO = mesada;
                    modeloVinculacion.FECHAINILIQ = fechaIniLiq;
                    // Audit fields take local server time and the user from the instance Motor's
                    // certificate.
                    modeloVinculacion.FECHAMODIFICACION = DateTime.Now;
                    modeloVinculacion.USUARIO = Motor.Certificado.Usuario;
                    // Only BASICO, FECHAINILIQ and the two audit fields change, and one save
                    // persists them.
                    ctx.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Obtener información de la vinculación de un pensionado.
        /// </summary>
        /// <param name="codEmpleado">Codigo del pensionado</param>
        /// <returns>Información de la vinculación de un pensionado.</returns>
        public List<Vinculacion_MPP> SeleccionarVinculacionLista(decimal codEmpleado)
        {
           using (BDContextoPension ctx = new BDContextoPension(Motor))
            {
                // Oldest FECHAINGRESOEMPRESA comes first; the result is an empty list when the
                // employee has no linkages, and ToList runs the query before the context is
                // disposed.
                return ctx.Vinculacion_MPP.Where(v => v.CODEMPLEADO == codEmpleado).OrderBy(v => v.FECHAINGRESOEMPRESA).ToList();
            }
        }
        /// <summary>
        /// InsertarTrazabilidadObservacion
        /// </summary>
        /// <param name="codPrestacion">codPrestacion</param>
        /// <param name="CodPension">CodPension</param>
        /// <param name="NumVinculacion">NumVinculacion</param>
        /// <param name="observacion">observacion</param>
        /// <param name="Modulo">Modulo</param>
        /// <param name="motorEntidad">motorEntidad</param>
        public void InsertarTrazabilidadObservacion(decimal codPrestacion,
                                                    decimal CodPension,
                                                    decimal NumVinculacion,
                                                    string observacion,
                                                    string Modulo,
                                                    Motor motorEntidad)
        {
            // The context is built from motorEntidad, but every user written below comes from the
            // instance Motor instead.
            using (PEPrestacionContexto contextoEntidad = new PEPrestacionContexto(motorEntidad))
            {
                // Both SaveChanges calls run inside this transaction, so the state changes,
                // process rows and reversal records commit or roll back as a unit.
                using (DbContextTransaction transaccionSql = contextoEntidad.Database.BeginTransaction())
                {
                    try
                    {
                        //1.Modificar el estado de la prestación
                        bool Estado = false;
                        // Estado records whether either kind of prestación was found; the pension
                        // table is checked first.
                        var pension = contextoEntidad.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

                        if (pension != null)
                        {
                            pension.CODESTADOPRESTACIONPENSION = 0; //Liquidada
                            Estado = true;
                            // Takes the newest matching row, the one with the highest
                            // CODPROCESOPRESTACIONPENSION among step 99 rows in state 20, and
                            // closes it by setting CODESTADOPASO to 2.
                            var emergenteCausanteDatos = contextoEntidad.ProcesoPrestacionPension_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODPROCESOPASOPENSION == 99 && x.CODESTADOPRESTACIONPENSION == 20)
                                                                                    .OrderByDescending(x => x.CODPROCESOPRESTACIONPENSION).FirstOrDefault();
                            emergenteCausanteDatos.CODESTADOPASO = 2;
                            emergenteCausanteDatos.FECHAMODIFICACION = DateTime.Now;
                            emergenteCausanteDatos.USUARIOMODIFICACION = Motor.Certificado.Usuario;

                            // The new key is the table-wide maximum plus one, or 1 on an empty
                            // table; for example, a maximum of 57 gives 58.
                            decimal codigoCausanteDatos = contextoEntidad.ProcesoPrestacionPension_MPE.Any() ? contextoEntidad.ProcesoPrestacionPension_MPE.Max(x => x.CODPROCESOPRESTACIONPENSION) + 1 : 1;
                            // The appended row opens step 0 with step state 1 and prestación state
                            // 0, matching the state just set on the pension.
                            ProcesoPrestacionPension_MPE nuevoCausanteDatos = new ProcesoPrestacionPension_MPE()
                            {
                                CODPROCESOPRESTACIONPENSION = codigoCausanteDatos,
                                CODPRESTACION = codPrestacion,
                                CODPROCESOPASOPENSION = 0,
                                CODESTADOPASO = 1,
                                FECHA = DateTime.Now,
                                CODESTADOPRESTACIONPENSION = 0,
                                USUARIO = Motor.Certificado.Usuario
                            };
                            contextoEntidad.ProcesoPrestacionPension_MPE.Add(nuevoCausanteDatos);
                        }

                        // The OT table is queried only when no pension matched, so a code present
                        // in both tables is handled as a pension alone.
                        var OTPension = !Estado ? contextoEntidad.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion) : null;

                        if (OTPension != null)
                        {
                            OTPension.CODESTADOPRESTACION = 0; //Liquidada
                            Estado = true;
                            // Same closing rule as the pension branch, but it matches OT rows in
                            // state 19 and orders by CODPROCESOPRESTACION.
                            var emergenteCausanteDatos = contextoEntidad.ProcesoPrestacionOT_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODPROCESOPASO == 99 &&
                            x.CODESTADOPRESTACION == 19)
                            .OrderByDescending(x => x.CODPROCESOPRESTACION).FirstOrDefault();
                            emergenteCausanteDatos.CODESTADOPASO = 2;
                            emergenteCausanteDatos.FECHAMODIFICACION = DateTime.Now;
                            emergenteCausanteDatos.USUARIOMODIFICACION = Motor.Certificado.Usuario;

                            // Same max-plus-one key rule, applied to the OT process table.
                            decimal codigoCausanteDatos = contextoEntidad.ProcesoPrestacionOT_MPE.Any() ? contextoEntidad.ProcesoPrestacionOT_MPE.Max(x => x.CODPROCESOPRESTACION) + 1 : 1;
                            ProcesoPrestacionOT_MPE nuevoCausanteDatos = new ProcesoPrestacionOT_MPE()
                            {
                                CODPROCESOPRESTACION = codigoCausanteDatos,
                                CODPRESTACION = codPrestacion,
                                CODPROCESOPASO = 0,
                                CODESTADOPASO = 1,
                                FECHA = DateTime.Now,
                                CODESTADOPRESTACION = 0,
                                USUARIO = Motor.Certificado.Usuario
                            };
                            contextoEntidad.ProcesoPrestacionOT_MPE.Add(nuevoCausanteDatos);
                        }
                        // This exception is thrown inside the try, so the catch below rolls back
                        // and wraps it, leaving this message as the inner exception.
                        if (!Estado)
                        {
                            throw new ApplicationException("No existe una prestación pensión ó pensión OT con el código de prestación.");
                        }
                        // The query is deferred, so Any and the foreach each run it against the
                        // database.
                        var listaReversarNomina = contextoEntidad.ReversarNomina_MPP.Where(r => r.CODPRESTACION == codPrestacion);
                        if (listaReversarNomina.Any())
                        {
                            foreach (var proceso in listaReversarNomina)
                            {
                                // Every earlier reversal row for this prestación drops to review
                                // state 0, which leaves the row added below as the only one for it
                                // in state 1.
                                proceso.ESTADOREVISION = 0;
                            }
                            // This save flushes every tracked change so far, including the
                            // prestación state, the closed step row and the new process row, but
                            // it stays uncommitted until the transaction commits.
                            contextoEntidad.SaveChanges();
                            // The reversal key follows the same max-plus-one rule and is read
                            // after the resets are saved.
                            var codigoREVNOM = contextoEntidad.ReversarNomina_MPP.Any() ? contextoEntidad.ReversarNomina_MPP.Max(x => x.CODREVERSONOMINA) + 1 : 1;
                            // Both branches build the same record, and CodPension fills both
                            // CODIGOPENSIONADO and CODEMPLEADO.
                            var modeloReversarNomina = new ReversarNomina_MPP()
                            {
                                CODREVERSONOMINA = codigoREVNOM,
                                CODIGOPENSIONADO = CodPension,
                                NUMVINCULACION = NumVinculacion,
                                CODPRESTACION = codPrestacion,
                                OBSERVACION = observacion,
                                FECHAREVERSION = DateTime.Now,
                                ESTADOREVISION = 1,
                                IDMM = "PPNPCP",
                                CODEMPLEADO = CodPension,
                                MODULO = Modulo,
                                USUARIOREVERSO = Motor.Certificado.Usuario
                            };
                            contextoEntidad.ReversarNomina_MPP.Add(modeloReversarNomina);
                        }
                        else
                        {
                            // With no earlier reversal rows for this prestación, nothing is reset
                            // and only the new record is added.
                            var codigoREVNOM = contextoEntidad.ReversarNomina_MPP.Any() ? contextoEntidad.ReversarNomina_MPP.Max(x => x.CODREVERSONOMINA) + 1 : 1;
                            var modeloReversarNomina = new ReversarNomina_MPP()
                            {
                                CODREVERSONOMINA = codigoREVNOM,
                                CODIGOPENSIONADO = CodPension,
                                NUMVINCULACION = NumVinculacion,
                                CODPRESTACION = codPrestacion,
                                OBSERVACION = observacion,
                                FECHAREVERSION = DateTime.Now,
                                ESTADOREVISION = 1,
                                IDMM = "PPNPCP",
                                CODEMPLEADO = CodPension,
                                MODULO = Modulo,
                                USUARIOREVERSO = Motor.Certificado.Usuario
                            };
                            contextoEntidad.ReversarNomina_MPP.Add(modeloReversarNomina);
                        }
                        // This persists the new reversal record, and on the path without earlier
                        // reversal rows it also persists the state changes and process rows for
                        // the first time.
                        contextoEntidad.SaveChanges();
                        transaccionSql.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Rollback undoes the changes from both saves, and the original exception
                        // is kept as the inner exception of the wrapper.
                        transaccionSql.Rollback();
                        throw new ApplicationException("Error al procesar la reversión de nómina.", ex);
                    }
                }

            }
        }

        /// <summary>
        /// Obtiene la prestación por su código.
        /// </summary>
        /// <param name="codPrestacion">codPrestacion</param>
        /// <param name="motorEntidad">motorEntidad</param>
        /// <returns>Prestación.</returns>
        public Prestacion_MPE ObtenerPrestacionPension(decimal codPrestacion, Motor motorEntidad)
        {
            using (PEPrestacionContexto contextoEntidad = new PEPrestacionContexto(motorEntidad))
            {
                // Returns null when no prestación has that code; if several match, the first one
                // the database returns is used.
                var datos = contextoEntidad.Prestacion_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefault();
                return datos;
            }
        }

        /// <summary>
        /// Returns the assignment detail that matches both the prestación code and
        /// CODPENSIONASIGNACION, or null when none does.
        /// </summary>
        public PensionAsignacionDet_MPE SeleccionarAsignacionDetalle(decimal codPrestacion, decimal codPensionAsignacion, Motor motorEntidad)
        {
            using (PEPrestacionContexto contextoEntidad = new PEPrestacionContexto(motorEntidad))
            {
                return contextoEntidad.PensionAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                                                                                 && x.CODPENSIONASIGNACION == codPensionAsignacion);
            }
        }

    }
}
