/*
 * Reads detail rows of a vinculación and records a pensioner's retirement, handing the retiree's
 * participation percentages over to the other beneficiaries. The two read methods each open their
 * own short-lived context. RetirarPension opens one context and one transaction that every write
 * step shares. Inside it, AcrecentarPorcentajeOtrosBeneficiarios first updates each listed
 * beneficiary, calling InsertarAcrecimiento when the PEN_ACRFUT setting is "S" and logging a JSON
 * before/after snapshot under the retiree's vinculación. The retiree's pensioner and vinculación
 * rows are then updated, and everything is committed together.
 */
#region Referencias
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using EvbeLio.PE.Modelo;
using Newtonsoft.Json;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;
#endregion

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Acceso a datos de pensionados
    /// </summary>
    public partial class PensionadoBD : BaseBD
    {
        #region Lista

        /// <summary>
        /// Seleccionar los registros de la vinculacionDet de un pensionado
        /// </summary>
        public List<VinculacionDet_MPP> SeleccionarVinculacionDetLista(decimal numVinculacion, bool incluyeNoConfirmado = false, DateTime? fechaCorte = null)
        {
            // The context is disposed when the method returns, so the returned entities are
            // detached and lazy navigation on them will not reach the database.
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                // A row qualifies only with a start date and a TIPOREG of 1 or 2, or 4 when
                // incluyeNoConfirmado is true. The cut-off is inclusive, so a row starting exactly
                // on fechaCorte is returned. Results are ordered by start date. No match gives an
                // empty list.
                return contexto.VinculacionDet_MPP.Where(vd => vd.NUMVINCULACION == numVinculacion &&
                                                               vd.FECHAINI.HasValue &&(vd.TIPOREG.Equals(1) || vd.TIPOREG.Equals(2) || (incluyeNoConfirmado && vd.TIPOREG.Equals(4))) &&
                                                               (!fechaCorte.HasValue || vd.FECHAINI <= fechaCorte))
                    .OrderBy(vd => vd.FECHAINI).ToList();
            }
        }
        /// <summary>
        /// Buscar un vinculacionDet que no esté confirmada por numero de vinculación
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <returns></returns>
        public VinculacionDet_MPP SeleccionarVinculacionDetNoConfirmada(decimal numVinculacion)
        {
            // Uses its own context, like the list query, so the entity comes back detached.
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                // Returns null when no row has TIPOREG 4. No ordering is applied, so with several
                // such rows the one returned is the first the database yields.
                return contexto.VinculacionDet_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.TIPOREG==4);
            }
        }
       
        /// <summary>
        /// Método que copia el registro de VinculacionDet
        /// </summary>
        /// <param name="vinculacionDet"></param>
        /// <returns></returns>
        private VinculacionDet_MPP CopiarVinculacionDet(VinculacionDet_MPP vinculacionDet)
        {
            // Field-by-field copy that includes the key VINCULACIONDET and TIPOREG. Adding the
            // copy to a context unchanged would therefore reuse the source's key. The new object
            // is not attached to any context.
            return new VinculacionDet_MPP
            {
                CODEMPLEADO = vinculacionDet.CODEMPLEADO,
                VINCULACIONDET = vinculacionDet.VINCULACIONDET,
                NUMVINCULACION = vinculacionDet.NUMVINCULACION,
                FECHAINI = vinculacionDet.FECHAINI,
                FECHAFIN = vinculacionDet.FECHAFIN,
                CODESQUEMA = vinculacionDet.CODESQUEMA,
                CODCARGOEMPRESA = vinculacionDet.CODCARGOEMPRESA,
                CODNIVELCONTRATACION = vinculacionDet.CODNIVELCONTRATACION,
                CODFRECUENCIA = vinculacionDet.CODFRECUENCIA,
                CODDEDICACIONLABORAL = vinculacionDet.CODDEDICACIONLABORAL,
                CODCENTROCOSTO = vinculacionDet.CODCENTROCOSTO,
                BASICO = vinculacionDet.BASICO,
                CODTURNO = vinculacionDet.CODTURNO,
                CODSITUACIONLABORAL = vinculacionDet.CODSITUACIONLABORAL,
                CODENCARGO = vinculacionDet.CODENCARGO,
                BASICOENCARGO = vinculacionDet.BASICOENCARGO,
                CODGRUPORIESGO = vinculacionDet.CODGRUPORIESGO,
                CODSUCURSAL = vinculacionDet.CODSUCURSAL,
                CODDEPENDENCIA = vinculacionDet.CODDEPENDENCIA,
                MANEJAPUNTOS = vinculacionDet.MANEJAPUNTOS,
                CODVINCULACIONNOVEDAD = vinculacionDet.CODVINCULACIONNOVEDAD,
                CODAREA = vinculacionDet.CODAREA,
                CODCIUDADUBICACIONLABORAL = vinculacionDet.CODCIUDADUBICACIONLABORAL,
                TIPOREG = vinculacionDet.TIPOREG,
                REFNUMVINCULACION = vinculacionDet.REFNUMVINCULACION,
                REALVINCULACIONDET = vinculacionDet.REALVINCULACIONDET,
                REFVINCULACIONDET = vinculacionDet.REFVINCULACIONDET,
                CODAREAEDUCATIVA = vinculacionDet.CODAREAEDUCATIVA,
                CODNIVELEDUCACION = vinculacionDet.CODNIVELEDUCACION,
                CODNIVELDICTA = vinculacionDet.CODNIVELDICTA,
                CODVINCULACIONTIPO = vinculacionDet.CODVINCULACIONTIPO,
                OBS = vinculacionDet.OBS,
                CODACTOADMINISTRATIVO = vinculacionDet.CODACTOADMINISTRATIVO,
                FECHAACTOADMINISTRATIVO = vinculacionDet.FECHAACTOADMINISTRATIVO,
                NUMEROACTOADMINISTRATIVO = vinculacionDet.NUMEROACTOADMINISTRATIVO,
                FECHACREACION = vinculacionDet.FECHACREACION,
                USUARIO = vinculacionDet.USUARIO,
                HORASTRAB = vinculacionDet.HORASTRAB,
                CODAREAEDUCATIVATECNICA = vinculacionDet.CODAREAEDUCATIVATECNICA,
                ORIGEN = vinculacionDet.ORIGEN,
                DETORIGEN = vinculacionDet.DETORIGEN,
                DETORIGEN2 = vinculacionDet.DETORIGEN2,
                GRADO = vinculacionDet.GRADO,
                GRADOENCARGO = vinculacionDet.GRADOENCARGO,
                FECHAINILIQ = vinculacionDet.FECHAINILIQ,
                FECHAFINLIQ = vinculacionDet.FECHAFINLIQ,
                FECHALIQRETROACTIVO = vinculacionDet.FECHALIQRETROACTIVO,
                OTRAAREAEDUCATIVATECNICA = vinculacionDet.OTRAAREAEDUCATIVATECNICA,
                CODDEPENDENCIAENCARGO = vinculacionDet.CODDEPENDENCIAENCARGO,
                CODCENTROCOSTOENCARGO = vinculacionDet.CODCENTROCOSTOENCARGO,
                FECHAMODIFICACION = vinculacionDet.FECHAMODIFICACION,
                FECHAMONITOREO = vinculacionDet.FECHAMONITOREO,
                CODOCURRENCIA =vinculacionDet.CODOCURRENCIA,
                CODOCURRENCIAREF =vinculacionDet.CODOCURRENCIAREF,
                PORCENTAJE=vinculacionDet.PORCENTAJE

            };
        }

        /// <summary>
        /// Método que registra el retiro del pensionado, acrecienta el porcentaje de los otros beneficiarios
        /// y marca el retiro como confirmado si así se indica
        /// </summary>
        /// <param name="pensionadoRetiro"></param>
        /// <param name="fechaFinLiquidacion"></param>
        /// <param name="beneficiarioNuevoPorcentaje"></param>
        /// <param name="confirmarRegistro"></param>
        /// <param name="motivoAcrecimiento"></param>
        /// <param name="codPensionDocumento"></param>
        public void RetirarPension(PensionadoRetiro_M pensionadoRetiro, DateTime fechaFinLiquidacion, Dictionary<decimal, decimal> beneficiarioNuevoPorcentaje, bool confirmarRegistro, decimal? motivoAcrecimiento, decimal? codPensionDocumento = null)
        {
            // Every change below, including the beneficiaries' updates, their logs and any
            // acrecimientos, goes through this one context. They become permanent together at
            // Commit. An exception before Commit disposes the transaction uncommitted, and none of
            // these changes persist.
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                using (DbContextTransaction transaction = contexto.Database.BeginTransaction())
                {
                    // Runs before the retiree's own row is touched, so beneficiaries are updated
                    // even when no pensioner or vinculación row exists for the retiree.
                    AcrecentarPorcentajeOtrosBeneficiarios(contexto, Motor, pensionadoRetiro.NumVinculacion, beneficiarioNuevoPorcentaje, fechaFinLiquidacion, motivoAcrecimiento, codPensionDocumento);
                    // The pensioner and vinculación lookups are independent. If either is missing,
                    // its block is skipped and the transaction still commits the rest.
                    var objPensionado = contexto.Pensionado_MPP.FirstOrDefault(x => x.NUMVINCULACION == pensionadoRetiro.NumVinculacion);
                    if (objPensionado != null)
                    {
                        objPensionado.OBSRETIRO = pensionadoRetiro.Observaciones;
                        // The previous participation is kept as text in PORCENTAJE before it is
                        // zeroed. For example, 50 becomes "50" and PORCENTAJEPARTICIPACION becomes
                        // 0. A null participation leaves PORCENTAJE null.
                        objPensionado.PORCENTAJE = objPensionado.PORCENTAJEPARTICIPACION?.ToString();
                        objPensionado.PORCENTAJEPARTICIPACION = 0m;
                        contexto.SaveChanges();
                    }
                    
                    // Fills the retirement data on the vinculación. NumeroAA is stored as text, or
                    // null when absent.
                    var objVinculacion = contexto.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == pensionadoRetiro.NumVinculacion);
                    if (objVinculacion!= null)
                    {
                        objVinculacion.RETIROFECHA = pensionadoRetiro.FechaRetiro;
                        objVinculacion.RETIROFECHALIQ = fechaFinLiquidacion;
                        objVinculacion.CODCAUSARETIRO = pensionadoRetiro.CodCausalRetiro;
                        objVinculacion.RETIROCODACTOADMINISTRATIVO = pensionadoRetiro.CodTipoDocumento;
                        objVinculacion.RETIROFECHAACTOADMINISTRATIVO = pensionadoRetiro.FechaAA;
                        objVinculacion.RETIRONUMEROACTOADMINISTRATIVO = pensionadoRetiro.NumeroAA?.ToString();
                        // Every retirement starts unconfirmed. The flag flips to "S" below only
                        // when confirmarRegistro is true.
                        objVinculacion.RETIROCONFIRMADO = "N";
                        //Marcar el fallecimiento al eliminar pensionado que falleció
                        if (pensionadoRetiro.CodCausalRetiro == 5)
                            objVinculacion.FECHAFALLECIMIENTO = pensionadoRetiro.FechaRetiro;

                        if (confirmarRegistro) objVinculacion.RETIROCONFIRMADO = "S";
                        contexto.SaveChanges();
                    }

                    // Commit happens even if neither the pensioner nor the vinculación was found,
                    // so beneficiary updates can be committed without any retirement fields.
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Método para realizar el llamado del método InsertarAcrecimiento y actualizar el PorcentajeParticipacion de los beneficiarios
        /// </summary>
        /// <param name="contexto"></param>
        /// <param name="motor"></param>
        /// <param name="numVinculacionPrincipal"></param>
        /// <param name="beneficiarioNuevoPorcentaje"></param>
        /// <param name="fechaFinLiquidacion"></param>
        /// <param name="motivoAcrecimiento"></param>
        /// <param name="codPensionDocumento"></param>
        private void AcrecentarPorcentajeOtrosBeneficiarios(BDContextoPension contexto, Motor motor, decimal numVinculacionPrincipal, Dictionary<decimal, decimal> beneficiarioNuevoPorcentaje, DateTime fechaFinLiquidacion, decimal? motivoAcrecimiento, decimal? codPensionDocumento=null)
        {
            
            // Only the exact value "S" enables acrecimiento records. Any other value skips
            // InsertarAcrecimiento and updates every found beneficiary, suspended or not.
            var generaAcrecimiento = motor.LeerConfiguracion2("PEN_ACRFUT","N") == "S";
            
            // Each key is a beneficiary's NUMVINCULACION and each value is its new participation
            // percentage. An empty dictionary does nothing, and keys with no pensioner row are
            // skipped silently.
            foreach (KeyValuePair<decimal, decimal> item in beneficiarioNuevoPorcentaje)
            {
                var beneficiario = contexto.Pensionado_MPP.FirstOrDefault(x => x.NUMVINCULACION == item.Key);
                if (beneficiario == null) continue;
                // A beneficiary counts as suspended if either SUSPENDIDO or POSIBLESUSPENSION is
                // "S".
                var esSuspendido = beneficiario.SUSPENDIDO == "S" || beneficiario.POSIBLESUSPENSION == "S";
                if (generaAcrecimiento)
                {
                    InsertarAcrecimiento(contexto, beneficiario, item.Value, esSuspendido, fechaFinLiquidacion, motivoAcrecimiento, codPensionDocumento);
                    // With acrecimientos enabled, a suspended beneficiary gets only the "not
                    // applied" acrecimiento record. Its participation is left unchanged and no log
                    // entry is written.
                    if (esSuspendido) continue;
                }
                
                // Snapshots the entity as JSON before the change and again after saving, so the
                // log holds both states.
                var infoAntes = JsonConvert.SerializeObject(beneficiario);
                // Same pattern as for the retiree: the old participation is kept as text in
                // PORCENTAJE before being replaced by the new value.
                beneficiario.PORCENTAJE = beneficiario.PORCENTAJEPARTICIPACION?.ToString();
                beneficiario.PORCENTAJEPARTICIPACION = item.Value;
                contexto.SaveChanges();
                var infoDespues = JsonConvert.SerializeObject(beneficiario);
                // The log consecutive is per retiree (numVinculacionPrincipal), not per
                // beneficiary. It is the current maximum plus one, or 1 when no entries exist. For
                // example, existing entries 1, 2 and 3 make the next entry 4.
                decimal contConsecutivo=0;
                if (contexto.PensionadoLog_MPP.Any(x => x.NUMVINCULACION == numVinculacionPrincipal))
                    contConsecutivo = contexto.PensionadoLog_MPP.Where(x => x.NUMVINCULACION == numVinculacionPrincipal)
                        .Max(x => x.CONSECUTIVO);
                // The entry is filed under the retiree's vinculación, while its JSON values
                // describe the beneficiary. Motive code 1 is written for every entry.
                contexto.PensionadoLog_MPP.Add(new PensionadoLog_MPP
                {
                    NUMVINCULACION = numVinculacionPrincipal,
                    CONSECUTIVO =++contConsecutivo,
                    CODPENSIONADOLOGMOTIVO = 1,
                    VALORANTERIOR = infoAntes,
                    VALOR = infoDespues,
                    FECHA = DateTime.Now,
                    USUARIO = motor.Certificado.Usuario
                });
                // Saving on each pass lets the next beneficiary's Max query see this entry.
                // Without it, two beneficiaries could both compute the same consecutive.
                contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Método para insertar el registro de acrecimiento al hacer el retiro, con las observaciones de la configuración "PEN_ACROBS"
        /// </summary>
        /// <param name="contexto"></param>
        /// <param name="beneficiario"></param>
        /// <param name="nuevoPorcentaje"></param>
        /// <param name="esSuspendido"></param>
        /// <param name="fechaFinLiquidacion"></param>
        /// <param name="motivoAcrecimiento"></param>
        /// <param name="codPensionDocumento"></param>
        private void InsertarAcrecimiento(BDContextoPension contexto, Pensionado_MPP beneficiario, decimal nuevoPorcentaje, bool esSuspendido,
            DateTime fechaFinLiquidacion, decimal? motivoAcrecimiento, decimal? codPensionDocumento = null)
        {
            // The observation text comes from the PEN_ACROBS setting, with the given text passed
            // as the second argument.
            var observaciones = Motor.LeerConfiguracion2("PEN_ACROBS", "Acrecimiento de novedad aplicado");
            // The new key is taken from ObtenerConsecutivo over CODACRECIMIENTO, using the
            // caller's context.
            var codAcrecimiento = ObtenerConsecutivo<Acrecimientos_MPP>(contexto, x => x.CODACRECIMIENTO, true);
            // Called with the beneficiary's vinculación and the liquidation end date before the
            // new record is added, so it acts on the records that existed before this one.
            ActualizarAcrecimientoActual(beneficiario.NUMVINCULACION, fechaFinLiquidacion,contexto);
            // PORCENTAJEANTERIOR is read before the caller replaces the participation, so it holds
            // the old value, or 0 when null. FECHAINI is the day after the liquidation end, so a
            // liquidation ending on a month's last day starts the acrecimiento on the next month's
            // first day. CODNOVEDAD is 2 for suspended beneficiaries and 1 otherwise. The record
            // is created already confirmed, with no end date.
            var nuevoAcrecimiento = new Acrecimientos_MPP
            {
                CODACRECIMIENTO = codAcrecimiento,
                CODMOTIVOACRECIMIENTO = motivoAcrecimiento??1,//1:Novedad por Fallecimiento
                CODEMPLEADO = beneficiario.CODEMPLEADO,
                NUMVINCULACION = beneficiario.NUMVINCULACION,
                CODNOVEDAD = esSuspendido ? 2 : 1, //1 =Aplicado, 2= No aplicado
                PORCENTAJEANTERIOR = beneficiario.PORCENTAJEPARTICIPACION??0,
                PORCENTAJEAPLICADO = nuevoPorcentaje,
                FECHAINI = fechaFinLiquidacion.AddDays(1),
                FECHAFIN = null,
                OBSERVACIONES = observaciones,
                CONFIRMADO = "S",
                FECHACREACION = DateTime.Now,
                USUARIOCREACION = Motor.Certificado.Usuario,
                USUARIOCONFIRMADO = Motor.Certificado.Usuario,
                FECHACONFIRMADO = DateTime.Now,
                CODPENSIONDOCUMENTO=codPensionDocumento
            };
            // Saved immediately inside the caller's transaction, so it is rolled back together
            // with the rest if RetirarPension fails before Commit.
            contexto.Acrecimientos_MPP.Add(nuevoAcrecimiento);
            contexto.SaveChanges();
        }
        #endregion
    }
}
