/*
 * Reads and writes pension data for the partial PensionadoBD class. Each lookup opens its own
 * BDContextoPension, takes the first matching row and returns false or null when a step finds
 * nothing. DuplicarConcepto opens one context and one transaction and runs InsertarConcepto,
 * DuplicarConceptoGrupo and DuplicarFormulaConcepto in that order, passing the shared context to
 * each. Each helper saves its own changes and wraps errors in an ApplicationException. Any failure
 * rolls the transaction back and rethrows.
 */
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.EO.Modelo;
using EvbeLio.EO.Modelo.Enumerables;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection.Emit;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using Vinculacion_MPP = FendaNo.Modelo.PE.PEParticular.Vinculacion_MPP;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Definicion de la clase PensionadoBD
    /// </summary>
    public partial class PensionadoBD : BaseBD
    {     /// <summary>
          /// Verifica si el documento de identidad del empleado esta en esquema pensionados
          /// </summary>
          /// <param name="motorPensionado">Motor de base de datos de pensionados</param>
          /// <param name="codTipoDocumento"> Codigo tipo de documento</param>
          /// <param name="numDocumento">Numero documento</param> 
          /// <returns></returns>
        public bool EstaEnEsquemaPensionadosConPension(Motor motorPensionado, decimal codTipoDocumento, string numDocumento)
        {
            // These two contracting levels are the ones that count as pensioned. The detail query
            // below tests each row's level against this local array.
            decimal[] ArrayNivelContratacion =
                new decimal[]
                {
                    (decimal)EnumTipoNivelContratacion.PENSIONADO_A,
                    (decimal)EnumTipoNivelContratacion.PENSIONADO_E
                };


            // Disposing the context on leaving the block covers every return path inside it.
            using(BDContextoPension obj = new BDContextoPension(motorPensionado))
            {
                // Takes the first employee with this document type and number. When there is none,
                // the method returns false without querying further.
                Empleado_MPP empleadoPpal =
                  obj.Empleado_MPP.Where(x => x.NUMDOCUMENTO == numDocumento && x.CODTIPODOCUMENTO == codTipoDocumento).FirstOrDefault();
                if (empleadoPpal!= null)
                {
                    decimal codEmpleadoPensionado = empleadoPpal.CODEMPLEADO;
                    // Only an ACTIVE vinculación qualifies, and the first one the query returns is
                    // used because the query has no ordering.
                    Vinculacion_MPP vinculPensio =
                        obj.Vinculacion_MPP.Where(x => x.CODEMPLEADO == codEmpleadoPensionado &&
                        x.CODVINCULACIONESTADO == (decimal)EnumTipoVinculacionEstado.ACTIVO
                        ).FirstOrDefault();

                    if (vinculPensio!=null)
                    {
                        decimal numVinculacion = vinculPensio.NUMVINCULACION;
                        // The detail must be the current record (TIPOREG ACTUAL) and have level
                        // PENSIONADO_A or PENSIONADO_E. For example, an active vinculación whose
                        // current detail has any other level yields false.
                        VinculacionDet_MPP vinculPensiodet =
                            obj.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == numVinculacion &&
                            ArrayNivelContratacion.Contains(x.CODNIVELCONTRATACION) &&
                            x.TIPOREG == (decimal)EnumTipoReg.ACTUAL).FirstOrDefault();

                        // The result is true only when all three lookups, employee, active
                        // vinculación and qualifying detail, found a row.
                        return (vinculPensiodet != null) ? true : false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }

        }



        /// <summary>
        /// Obtiene la fecha del dictamen por documento
        /// </summary>
        /// <param name="numVinculacion">Numero de la vinculacion</param>
        /// <param name="tipoDocumento"> tipo documento</param>
        /// <returns></returns>
        public DateTime? ObtenerFechaDictamenPorDocumento(decimal numVinculacion, decimal tipoDocumento)
        {

            // Uses the instance Motor, whereas EstaEnEsquemaPensionadosConPension receives its
            // engine as a parameter.
            using (BDContextoPension obj = new BDContextoPension(Motor))
            {
                // Takes the first document for this vinculación and document type, with no
                // ordering applied.
                PensionDocumento_MPP contexto = obj.PensionDocumento_MPP.Where(x =>x.NUMVINCULACION == numVinculacion
                 && x.CODPENSIONTIPODOCUMENTO== tipoDocumento
                ).FirstOrDefault();

                // The cast to DateTime? gives both branches the same type, so a missing document
                // returns null.
                return contexto != null ? (DateTime?)contexto.FECHAVALORACION : null;
                  
            }

        }
        /// <summary>
        /// Obtiene la ultima version del codigo documento de una referencia
        /// </summary>
        /// <param name="numVinculacion">Numero de la vinculacion</param>
        /// <param name="codCausalRetiro">Causal de retiro</param>
        /// <returns></returns>
        public decimal? ObtenerPensionDocumentoXCausaRetiro(decimal numVinculacion, decimal codCausalRetiro)
        {

            using (BDContextoPension obj = new BDContextoPension(Motor))
            {
                // The "#0" format writes the number as text with no decimal places, for example
                // 1234 becomes "1234", so it can be compared with the text column REFERENCIA1.
                string numVin = numVinculacion.ToString("#0");

                // Finds an action with this retirement cause whose REFERENCIA1 equals that text.
                PensionadoAccion_MPP contexto = obj.PensionadoAccion_MPP.Where(x=>x.CODCAUSARETIRO == codCausalRetiro&& 
                x.REFERENCIA1==numVin
                ).FirstOrDefault();

                // Returns null when no action matches or its reference is null.
                if (contexto == null || contexto.REFERENCIA1 == null)
                    return null;


                // REFERENCIA1 equals numVin by the query, so for numVinculacion 1234 this parses
                // "1234" back to 1234. That value is then used as the document type code in the
                // next query.
                decimal referenciaDoc = decimal.Parse(contexto.REFERENCIA1);


                // Ordering by FECHAULTIMACARGA descending makes FirstOrDefault return the most
                // recently loaded document.
                PensionDocumento_MPP objPensionDoc = obj.PensionDocumento_MPP.Where(x => x.NUMVINCULACION == numVinculacion
                 && x.CODPENSIONTIPODOCUMENTO == referenciaDoc
                ).OrderByDescending(x => x.FECHAULTIMACARGA).FirstOrDefault();

                // Returns that document's code, or null when no document exists.
                return objPensionDoc != null ? (decimal?)objPensionDoc.CODPENSIONDOCUMENTO : null;

            }

        }

        /// <summary>
        /// Agrega registro de concepto y toda sus dependencias
        /// </summary>
        /// <param name="concepto">Objeto de concepto</param>
        /// <param name="codConceptoOriginal">Codigo contexto original cual se esta duplicando</param>
        public void DuplicarConcepto(Concepto_MCL concepto, string codConceptoOriginal)
        {
            // The three steps share one context and one transaction, so their inserts are
            // committed together or not at all.
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                using (var transaccion = contexto.Database.BeginTransaction())
                {
                    try
                    {
                        // The concept row is saved before its group and formula copies are added.
                        InsertarConcepto(concepto, contexto);

                        DuplicarConceptoGrupo(codConceptoOriginal, concepto.CODCONCEPTO, contexto);

                        DuplicarFormulaConcepto(codConceptoOriginal, concepto.CODCONCEPTO, contexto);

                        // The commit is reached only when all three steps have returned normally.
                        transaccion.Commit();
                    }
                    catch (Exception )
                    {
                        // After rollback, throw rethrows the original exception, which is usually
                        // the ApplicationException raised by a helper.
                        transaccion.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Agrega registro de concepto
        /// </summary>
        /// <param name="concepto">Objeto de concepto</param>
        /// <param name="contexto">Contexto de base de datos</param>
        private void InsertarConcepto(Concepto_MCL concepto, BDContextoPension contexto)
        {
            try
            {
                // When contexto is null, the method opens its own context, which then works
                // outside any caller's transaction.
                if (contexto == null)
                    contexto = new BDContextoPension(Motor);

                contexto.Concepto_MCL.Add(concepto);
                // Saves immediately, so the steps that follow run after this insert within the
                // same transaction.
                contexto.SaveChanges();
            }
            catch (Exception ex)
            {
                // Only the original message text is carried into the new exception.
                throw new ApplicationException("Error al insertar concepto. Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Agrega registro de clase de concepto
        /// </summary>
        /// <param name="codConcepto">Codigo de concepto</param>
        /// <param name="codConceptoNuevo">Codigo de concepto nuevo</param>
        /// <param name="contexto">Contexto de base de datos</param>
        private void DuplicarConceptoGrupo(string codConcepto, string codConceptoNuevo, BDContextoPension contexto)
        {
            try
            {
                if (contexto == null)
                    contexto = new BDContextoPension(Motor);

                // Loads every group-detail row of the original concept.
                List<ConceptoGrupoDet_MCL> lConceptoGrupoDet =
                    contexto.ConceptoGrupoDet_MCL
                    .Where(x => x.CODCONCEPTO == codConcepto)
                    .ToList();

                // The JSON serialize-and-deserialize round trip produces new objects that the
                // context does not track. Adding these copies inserts new rows instead of altering
                // the loaded originals.
                foreach (ConceptoGrupoDet_MCL item in lConceptoGrupoDet
                    .Select(Newtonsoft.Json.JsonConvert.SerializeObject)
                    .Select(Newtonsoft.Json.JsonConvert.DeserializeObject<ConceptoGrupoDet_MCL>))
                {
                    // Only the concept code changes; every other field is copied unchanged from
                    // the original.
                    item.CODCONCEPTO = codConceptoNuevo;
                    contexto.ConceptoGrupoDet_MCL.Add(item);
                }

                // A single save inserts all the copies. When the original has no group rows,
                // nothing is inserted.
                contexto.SaveChanges();
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error al duplicar los grupos de conceptos. Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Agrega registro de formula de concepto
        /// </summary>
        /// <param name="codConcepto">Codigo de concepto</param>
        /// <param name="codConceptoNuevo">Codigo de concepto nuevo</param>
        /// <param name="contexto">Contexto de base de datos</param>
        private void DuplicarFormulaConcepto(string codConcepto, string codConceptoNuevo, BDContextoPension contexto)
        {
            try
            {
                if (contexto == null)
                    contexto = new BDContextoPension(Motor);

                DataTable dt;
                DataRow drDatosConcepto;

                dt = new DataTable();

                // The formula is read with a raw command built by Motor on cnBD, not through the
                // Entity context.
                using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                {
                    // TO_CHAR returns the group code as text, and NVL turns a null CLASECONCEPTO
                    // into 'VN' already in the query. The concept code is bound as a parameter
                    // created by CrearParam.
                    cmd.CommandText =
                    @"SELECT 
                        TO_CHAR(CODFORMULAGRUPO) AS CODFORMULAGRUPO,
                        CODCONCEPTO,
                        PRIORIDAD,
                        FORMULAFUENTE,
                        FORMULA,
                        TIPOPROCESO,
                        TIPORETACT,
                        OBS,
                        NVL(CLASECONCEPTO, 'VN') AS CLASECONCEPTO
                        FROM FORMULA_TCL 
                        WHERE CODCONCEPTO = " + Motor.CrearParam(cmd, "CODCONCEPTO");
                    Motor.ValorParam(cmd, "CODCONCEPTO", codConcepto);

                    Motor.CargarDatos(dt, cmd);
                }
                // A concept without a formula is not an error; the method simply returns and
                // nothing is copied.
                if (dt.Rows.Count == 0)
                    return;

                // Only the first returned formula row is copied, even when the query returns
                // several.
                drDatosConcepto = dt.Rows[0];

                // DBNull values are mapped to defaults: text fields become empty, PRIORIDAD
                // becomes 0, OBS becomes null and CLASECONCEPTO becomes "VN". Only CODCONCEPTO
                // takes the new code.
                Formula_MCL formula = new Formula_MCL()
                {
                    CODFORMULAGRUPO = drDatosConcepto["CODFORMULAGRUPO"] != DBNull.Value ? drDatosConcepto["CODFORMULAGRUPO"].ToString() : string.Empty,
                    CODCONCEPTO = codConceptoNuevo,
                    PRIORIDAD = drDatosConcepto["PRIORIDAD"] != DBNull.Value ? Convert.ToDecimal(drDatosConcepto["PRIORIDAD"]) : 0,
                    FORMULAFUENTE = drDatosConcepto["FORMULAFUENTE"] != DBNull.Value ? drDatosConcepto["FORMULAFUENTE"].ToString() : string.Empty,
                    FORMULA = drDatosConcepto["FORMULA"] != DBNull.Value ? drDatosConcepto["FORMULA"].ToString() : string.Empty,
                    TIPOPROCESO = drDatosConcepto["TIPOPROCESO"] != DBNull.Value ? drDatosConcepto["TIPOPROCESO"].ToString() : string.Empty,
                    TIPORETACT = drDatosConcepto["TIPORETACT"] != DBNull.Value ? drDatosConcepto["TIPORETACT"].ToString() : string.Empty,
                    OBS = drDatosConcepto["OBS"] != DBNull.Value ? drDatosConcepto["OBS"].ToString() : null,
                    CLASECONCEPTO = drDatosConcepto["CLASECONCEPTO"] != DBNull.Value ? drDatosConcepto["CLASECONCEPTO"].ToString() : "VN",
                };

                contexto.Formula_MCL.Add(formula);
                // Saved on the shared context, so under DuplicarConcepto this insert is part of
                // the same transaction.
                contexto.SaveChanges();
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error al duplicar las formulas de conceptos. Error: " + ex.Message);
            }
        }




        /// <summary>
        /// Returns the concept with this code, or null if none exists. The context is disposed
        /// before the caller receives the result.
        /// </summary>
        public Concepto_MCL SeleccionarConcepto(string sCodConceptoOriginal)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                return contexto.Concepto_MCL.Where(x => x.CODCONCEPTO == sCodConceptoOriginal).FirstOrDefault();
            }
        }
        /// <summary>
        /// Obtiene lista de vinculaciones
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public List<decimal> ObtenerNumVinculacionLista(decimal codEmpleado)
        {
            using (BDContextoPension obj = new BDContextoPension(Motor))
            {
                // Returns the numbers of every vinculación of the employee, whatever its state,
                // and an empty list when there are none.
                return obj.Vinculacion_MPP.
                Where(x => x.CODEMPLEADO == codEmpleado).Select(x => x.NUMVINCULACION).ToList();
            }

        }

    }

}
