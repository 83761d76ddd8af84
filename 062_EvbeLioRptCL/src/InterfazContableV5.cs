/*
 * Builds a payroll accounting interface for one payroll code taken from a request XML. It produces
 * either two comma-delimited flat files (a master line per employee and a detail line per concept
 * and account side) or the same selections written into the MNOMINAV5 and DNOMINAV5 tables.
 * Ejecutar drives the run: it first stamps budget types onto the payroll's liquidation rows, then
 * branches on the fourth request parameter. Every step reads its filters through
 * ResultadoParametro, so Inicializar must run first to store the XML and the request code.
 * Progress and failures are reported as state changes on that request through PeticionBD, and each
 * database step creates its own connection in the shared cnBD field.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Data.Common;
using System.Text;
using EVROLIN.HG.Comun;
using System.Xml;
using static EVROLIN.HG.Comun.UtilHG;
using static EVROLIN.HG.Proceso.HerramientasReportes;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD; the Motor from the base class creates every
    /// connection, command and parameter used here, and the SQL uses Oracle syntax ((+) outer
    /// joins, to_date/to_char and || concatenation).
    /// </summary>
    public class InterfazContableV5 : BaseBD, IArchivosPLanos
    {
        //Declaro un tipo herramientasreportes
        //Se debe tener uno x cada archivo q se desee generar
        private HerramientasReportes prcHerramientas1;
        private HerramientasReportes prcHerramientas2;
        /// <summary>
        /// Writes the request's status; created in the constructor and replaced by a fresh instance
        /// in Inicializar.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Connection of the step currently running; each step assigns a new one here and also
        /// keeps it in a local variable so its finally block can dispose it.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Request XML stored by Inicializar and parsed again by ResultadoParametro on every call.
        /// </summary>
        private string sParamXML = "";
        private decimal iFila = 0;
        /// <summary>
        /// Request code passed to every CambiarEstado call, including the Error update in Ejecutar.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each built file line passes through ReemplazarCaracteresEspeciales before it
        /// is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to inicializarGeneracionArchivo and InsertarArchivoPlanoTipoArchivo for
        /// both files.
        /// </summary>
        private bool bArchivoBase;

        //Constructor de la clase base debe de recibirle un motor de bd, el cual ya debe de seleccionar correctamente el xml q corresponda
        public InterfazContableV5(Motor MotorBD)
            : base(MotorBD)
        {
            //Le envio a la clase herramientasreportes tb el motor, xq ahi controlo los logs
            prcHerramientas1 = new HerramientasReportes(this.Motor);
            prcHerramientas2 = new HerramientasReportes(this.Motor);
            // Uses the same Motor as the base class; Inicializar later replaces this instance with
            // another built from the same Motor.
            bdPeticion = new PeticionBD(Motor);
        }
        #region Nomina
        /// <summary>
        /// Object-parameter overload; the argument is ignored and the run is identical to
        /// Ejecutar().
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Runs the whole request. Parameter 3 selects the mode: 1 writes the flat files, 2 reloads
        /// the tables, and any other integer still applies the budget update but does nothing more.
        /// </summary>
        public void Ejecutar()
        {
            try
            {
                //1)Aplico configuracion de presupuesto
                //2)Inserta/Borra datos en tabla de nomina
                int iTipoProceso = int.Parse(ResultadoParametro(3).ToString());
                AplicarCodPresupuestoTipo();
                if (iTipoProceso == 1)
                    GenerarArchivos();
                if (iTipoProceso == 2)
                {
                    // Deleting first makes a repeated mode-2 run for the same payroll code replace
                    // its rows instead of adding a second copy.
                    BorrarTablas();
                    LlenarTablas();
                }
            }
            catch (Exception ex)
            {
                // Any failure from the steps, including SQL and XML parsing errors, is logged and
                // stored as the request's Error state with the full exception text; it is not
                // rethrown to the caller.
                UtilHG.EventoCatch(ex);
                // Uses CodPeticion, so the Error state lands on the request stored by Inicializar.
                this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
        }
        //Metodo principal: Devuelve un archivo plano con la nomina a procesar
        public void GenerarArchivos()
        {
            // Both generators receive the same type and extension; the files are told apart only
            // by the DATO/BASE labels passed to InsertarArchivoPlanoTipoArchivo at the end.
            string sTipoArchivo = "InterfazContable";
            string sExtensionArchivo = "InterfazContable";
            // Every field, including the last one, is followed by this delimiter, so each line
            // ends with a comma.
            string sDelimitador = ",";

            // A single running line count shared by both files: the detail loop continues from the
            // master's final count rather than starting again at zero.
            Int64 iCantidadLineas = 0;
            StringBuilder sbLinea = new StringBuilder();
            StringBuilder sbLinea2 = new StringBuilder();

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Archivos...");

            // cn and cnBD refer to the same connection. Commands use the field, and the finally
            // block disposes the connection through the local.
            IDbConnection cn = cnBD = this.Motor.CrearConnection();
            try
            {
                // Opened explicitly because the commands below are attached to cnBD and run with
                // ExecuteReader.
                cnBD.Open();
                // Both files are initialised before any query runs. If either query throws, the
                // exception skips TerminarGeneracionArchivo and the registration for both files.
                prcHerramientas1.inicializarGeneracionArchivo(sTipoArchivo, sExtensionArchivo, bArchivoBase);
                prcHerramientas2.inicializarGeneracionArchivo(sTipoArchivo, sExtensionArchivo, bArchivoBase);

                //Tabla MNOMINA - Columnas desde la 0 hasta la 10 usando prcHerramientas1 - Leer datos de la bd para generar el objeto prcHerramientas
                using (IDbCommand cmd = this.Motor.CrearCommand())
                {
                    // The first half sums incomes and expenses per payroll, employee, date,
                    // account and bank for employees that have rows in SumaIngresosEgresos_VICL.
                    // The second half adds employees with no such rows, with both sums set to 0,
                    // so they still get a master line. The exists/not exists on that view keeps
                    // the halves disjoint. The outer join on Banco_TH keeps employees without a
                    // bank, leaving the bank code and NIT empty. Cambio is 'S' when FechaCambio
                    // falls on or after day 01 of FechaFin's month, which is FechaFin formatted as
                    // yyyymm plus '01'.
                    cmd.CommandText =
                    " Select LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin FechaNomina, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, sum(SIE.SumaIngresos), sum(SIE.SumaEgresos), '1', Ban.BancoNit, Case when Emp.FechaCambio >= to_date(to_Char(LBa.FechaFin,'yyyymm')||'01','yyyymmdd') then 'S' else 'N' end Cambio " +
                    " From LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, Empleado_TPP Emp, empleado_vipp ev, SumaIngresosEgresos_VICL SIE, Banco_TH Ban " +
                    " Where VDe.NumVinculacion=LBa.NumVinculacion And " +
                    "       VDe.VinculacionDet=LBa.VinculacionDet And " +
                    "       Emp.CodEmpleado=VDe.CodEmpleado And " +
                    "       SIE.CodNomina=LBa.CodNomina And " +
                    "       SIE.NumVinculacion=LBa.NumVinculacion And " +
                    "       Ban.CodBanco(+)=LBa.CodBanco and " +
                    "       ev.codempleado=emp.codempleado And " +
                    "       Exists ( " +
                    "         Select * " +
                    "         From Liquidacion_TCL Liq " +
                    "         Where Liq.CodNomina=LBa.CodNomina And " +
                    "               Liq.NumVinculacion=LBa.NumVinculacion And " +
                    "               Liq.TipoConcepto in ('I','D','A','P') And " +
                    "               Liq.CodProcedencia=SIE.CodProcedencia) And " +
                    "       Exists ( " +
                    "         Select * " +
                    "         From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                    "         Where e.CodEsquema=VDe.CodEsquema And " +
                    "               e.CodEsquemaGrupo=" + this.Motor.CrearParam(cmd, "Esquemas") + " And " +
                    "               p.CodProcedencia=SIE.CodProcedencia And " +
                    "               p.CodGrupoProcedencia=" + this.Motor.CrearParam(cmd, "Procedencias") + ") And " +
                    "       Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=LBa.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + this.Motor.CrearParam(cmd, "Liquidacion") + ")  " +
                    " group by LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, Ban.BancoNit, Case when Emp.FechaCambio >= to_date(to_Char(LBa.FechaFin,'yyyymm')||'01','yyyymmdd') then 'S' else 'N' end" +

                    " union " +
                    " select LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin FechaNomina, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, 0 SumaIngresos, 0 SumaEgresos, '1', Ban.BancoNit, Case when Emp.FechaCambio >= to_date(to_Char(LBa.FechaFin,'yyyymm')||'01','yyyymmdd') then 'S' else 'N' end Cambio " +
                    "				From LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, Empleado_TPP Emp, empleado_vipp ev, Banco_TH Ban" +
                    "				Where VDe.NumVinculacion=LBa.NumVinculacion And " +
                    "					  VDe.VinculacionDet=LBa.VinculacionDet And " +
                    "					  Emp.CodEmpleado=VDe.CodEmpleado And " +
                    "					  Ban.CodBanco(+)=LBa.CodBanco and " +
                    "       ev.codempleado=emp.codempleado And  " +
                    "					  not Exists (Select * From SumaIngresosEgresos_VICL SIE Where SIE.CodNomina=LBa.CodNomina And SIE.NumVinculacion=LBa.NumVinculacion)  And " +
                    "					  Exists ( " +
                    "								Select * " +
                    "								From Liquidacion_TCL Liq " +
                    "								Where Liq.CodNomina=LBa.CodNomina And " +
                    "									  Liq.NumVinculacion=LBa.NumVinculacion And " +
                    "									  Liq.TipoConcepto in ('I','D','A','P') And " +
                    "									  Exists  (	  " +
                    "												Select *  " +
                    "												From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p  " +
                    "												Where e.CodEsquema=Liq.CodEsquema And " +
                    "													  e.CodEsquemaGrupo=" + this.Motor.NombreParam("Esquemas") + " And " +
                    "													  p.CodProcedencia=Liq.CodProcedencia And " +
                    "													  p.CodGrupoProcedencia=" + this.Motor.NombreParam("Procedencias") + ")) And " +
                    "					 Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=LBa.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + this.Motor.NombreParam("Liquidacion") + ")  " +
                    "				group by LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, Ban.BancoNit, Case when Emp.FechaCambio >= to_date(to_Char(LBa.FechaFin,'yyyymm')||'01','yyyymmdd') then 'S' else 'N' end";

                    // Request parameters 0, 1 and 2 give the schema group, the procedencia group
                    // and the payroll code. CrearParam in the first half created these three
                    // parameters on cmd, and the second half only inserted their names with
                    // NombreParam, so each is bound once here but used twice in the SQL. The names
                    // must match exactly.
                    Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(0));
                    Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(1));
                    Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2));
                    // The command was created without a connection, so it is attached here before
                    // it executes.
                    cmd.Connection = cnBD;

                    // The last exists clause ties every row to the payroll code in parameter 2 and
                    // requires its ProcesoLiquidacion_TCL row to have Estado 'P'. Otherwise no
                    // rows come back and the master file gets no lines. The reader is disposed
                    // before the detail command runs on the same connection.
                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Generando Maestra...");
                        while (dr.Read())
                        {
                            // The builder is reused for every row and cleared first. After a
                            // replacement it may be the instance returned by
                            // ReemplazarCaracteresEspeciales rather than the original one.
                            sbLinea.Clear();
                            // A database NULL comes back as DBNull.Value, whose ToString is empty,
                            // so a null column becomes an empty field between commas. Dates and
                            // sums are written with ToString's current-culture formatting.
                            sbLinea.Append(dr.GetValue(0)?.ToString() + sDelimitador);   //NUM_NOMINA
                            sbLinea.Append(dr.GetValue(1)?.ToString() + sDelimitador);   //IDE_FUNCIONARIO
                            sbLinea.Append(dr.GetValue(2)?.ToString() + sDelimitador);   //FECHA_CREACION
                            sbLinea.Append(dr.GetValue(3)?.ToString() + sDelimitador);   //NOM_FUNCIONARIO
                            sbLinea.Append(dr.GetValue(4)?.ToString() + sDelimitador);   //CTA_CORRIENTE_F
                            sbLinea.Append(dr.GetValue(5)?.ToString() + sDelimitador);   //COD_BANCO_F
                            sbLinea.Append(dr.GetValue(6)?.ToString() + sDelimitador);   //TOT_DEVENGADO
                            sbLinea.Append(dr.GetValue(7)?.ToString() + sDelimitador);   //TOT_DESCUENTO
                            // Output order differs from query order: the constant N and the
                            // description are inserted between query columns 7 and 8, giving 13
                            // fields in all. For payroll code 45 the description field reads
                            // "Nomina 45".
                            sbLinea.Append("N" + sDelimitador);                    //PROCESADO
                            sbLinea.Append("Nomina " + dr.GetValue(0)?.ToString() + sDelimitador); //DESCRIPCION
                            // Query column 8 is the literal '1' selected in both halves of the
                            // master query.
                            sbLinea.Append(dr.GetValue(8)?.ToString() + sDelimitador); //NUMVINCULACION
                            sbLinea.Append(dr.GetValue(9)?.ToString() + sDelimitador); //Nit_Banco
                            sbLinea.Append(dr.GetValue(10)?.ToString() + sDelimitador); //Cambio
                            // The replacement is applied to the whole built line, including the
                            // constant fields.
                            if (bCterEspeciales)
                                sbLinea = prcHerramientas1.ReemplazarCaracteresEspeciales(sbLinea);
                            // GenerarNodoGuia receives the reader positioned on the current row,
                            // so it runs before the next Read moves it.
                            prcHerramientas1.GenerarNodoGuia(dr);
                            // EscribirLinea returns the updated count; storing it back is what
                            // carries the numbering into the next line and into the detail file.
                            iCantidadLineas = prcHerramientas1.EscribirLinea(sbLinea, true, false, iCantidadLineas);
                        }
                    }
                }

                //Tabla DNOMINA - Columnas desde la 0 hasta la 16 usando prcHerramientas2 - Leer datos de la bd para generar el objeto prcHerramientas
                using (IDbCommand cmd = this.Motor.CrearCommand())
                {
                    // Each half totals Liq.Valor per payroll, employee, concept type, date, third
                    // party, cost centre, account, concept and budget fields. The first half uses
                    // the debit account and tags rows 'D', and the second uses the credit account
                    // and tags rows 'C'. A concept with both accounts set therefore yields two
                    // lines, and one with a single account yields one line. The distinct 'D'/'C'
                    // literal keeps UNION from merging a debit row with an identical credit row.
                    // Terceros_TCL is outer-joined, so concepts without a third party keep an
                    // empty NIT and name.
                    cmd.CommandText =
                    " Select LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaDebito, Liq.CodConcepto, 'D' TipoCuenta, '1', liq.codPresupuestoTipo, liq.codrecurso, liq.codgasto, SalidaPresupuestoTipo_FRCL(liq.codnomina,liq.numvinculacion), Liq.ClaseConcepto " +
                    " From Liquidacion_TCL Liq, LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, Terceros_TCL Ter " +
                    " Where LBa.CodNomina=Liq.CodNomina And " +
                    "       LBa.NumVinculacion=Liq.NumVinculacion And " +
                    "       VDe.NumVinculacion=LBa.NumVinculacion And " +
                    "       VDe.VinculacionDet=LBa.VinculacionDet And " +
                    "       Liq.TipoConcepto in ('I','D','A','P') And " +
                    "       Liq.CtaDebito is not null And " +
                    "       Ter.CodTercero(+) = Liq.CodTercero And " +
                    "       Exists ( " +
                    "               Select * " +
                    "               From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                    "               Where e.CodEsquema=VDe.CodEsquema And " +
                    "                     e.CodEsquemaGrupo=" + this.Motor.CrearParam(cmd, "Esquemas") + " And " +
                    "                     p.CodProcedencia=Liq.CodProcedencia And " +
                    "                     p.CodGrupoProcedencia=" + this.Motor.CrearParam(cmd, "Procedencias") + ") And " +
                    "       Exists (Select * from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + this.Motor.CrearParam(cmd, "Liquidacion") + ")  " +
                    " group by LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaDebito, Liq.CodConcepto, liq.codPresupuestoTipo, liq.codrecurso, liq.codgasto, SalidaPresupuestoTipo_FRCL(liq.codnomina,liq.numvinculacion), Liq.ClaseConcepto" +
                    " Union " +
                    " Select LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaCredito, Liq.CodConcepto, 'C' TipoCuenta, '1', liq.codPresupuestoTipo, liq.codrecurso, liq.codgasto, SalidaPresupuestoTipo_FRCL(liq.codnomina,liq.numvinculacion), Liq.ClaseConcepto " +
                    " From Liquidacion_TCL Liq, LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, Terceros_TCL Ter " +
                    " Where LBa.CodNomina=Liq.CodNomina And " +
                    "       LBa.NumVinculacion=Liq.NumVinculacion And " +
                    "       VDe.NumVinculacion=LBa.NumVinculacion And " +
                    "       VDe.VinculacionDet=LBa.VinculacionDet And " +
                    "       Liq.TipoConcepto in ('I','D','A','P') And " +
                    "       Liq.CtaCredito is not null And " +
                    "       Ter.CodTercero(+) = Liq.CodTercero And " +
                    "       Exists ( " +
                    "               Select * " +
                    "               From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                    "               Where e.CodEsquema=VDe.CodEsquema And " +
                    "                     e.CodEsquemaGrupo=" + this.Motor.NombreParam("Esquemas") + " And " +
                    "                     p.CodProcedencia=Liq.CodProcedencia And " +
                    "                     p.CodGrupoProcedencia=" + this.Motor.NombreParam("Procedencias") + ") And " +
                    "       Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + this.Motor.NombreParam("Liquidacion") + ")  " +
                    " group by LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaCredito, Liq.CodConcepto, liq.codPresupuestoTipo, liq.codrecurso, liq.codgasto, SalidaPresupuestoTipo_FRCL(liq.codnomina,liq.numvinculacion), Liq.ClaseConcepto";

                    // These are the same three request parameters as in the master query, created
                    // in the debit half and reused by name in the credit half.
                    Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(0));
                    Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(1));
                    Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2));
                    cmd.Connection = cnBD;

                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        // Like the master reader, this returns nothing unless parameter 2's
                        // payroll has a ProcesoLiquidacion_TCL row with Estado 'P'.
                        this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Generando Detalle...");
                        while (dr.Read())
                        {
                            sbLinea2.Clear();
                            sbLinea2.Append(dr.GetValue(0)?.ToString() + sDelimitador); //NUM_NOMINA
                            sbLinea2.Append(dr.GetValue(1)?.ToString() + sDelimitador); //IDE_FUNCIONARIO
                            sbLinea2.Append(dr.GetValue(2)?.ToString() + sDelimitador); //TIPO
                            // Column 3 is the summed Liq.Valor of the group, written with
                            // current-culture formatting.
                            sbLinea2.Append(dr.GetValue(3)?.ToString() + sDelimitador); //VALOR
                            sbLinea2.Append(dr.GetValue(4)?.ToString() + sDelimitador); //FECHA_CREACION
                            sbLinea2.Append(dr.GetValue(5)?.ToString() + sDelimitador); //IDE_TERCERO
                            sbLinea2.Append(dr.GetValue(6)?.ToString() + sDelimitador); //NOMBRE_TERCERO
                            sbLinea2.Append(dr.GetValue(7)?.ToString() + sDelimitador); //CENTRO_COSTOS
                            sbLinea2.Append(dr.GetValue(8)?.ToString() + sDelimitador); //COD_CTA
                            sbLinea2.Append(dr.GetValue(9)?.ToString() + sDelimitador); //PAR_CTA
                            sbLinea2.Append(dr.GetValue(10)?.ToString() + sDelimitador); //DB_CR
                            //Retenido gravable en 0 seguido de campos vacios
                            sbLinea2.Append("0" + sDelimitador + sDelimitador + sDelimitador + sDelimitador + sDelimitador);
                            // The fixed segment above writes 0 and then four empty fields, so
                            // query columns 11 to 16 land in output fields 17 to 22 of a 22-field
                            // line. Column 11 itself is the literal '1'.
                            sbLinea2.Append(dr.GetValue(11)?.ToString() + sDelimitador); //NUMVINCULACION
                            sbLinea2.Append(dr.GetValue(12)?.ToString() + sDelimitador); //CodPRESUPUESTOTIPO
                            sbLinea2.Append(dr.GetValue(13)?.ToString() + sDelimitador); //Recuros
                            sbLinea2.Append(dr.GetValue(14)?.ToString() + sDelimitador); //Gastos
                            // Column 15 is the value of the database function
                            // SalidaPresupuestoTipo_FRCL for the row's payroll and vinculacion.
                            sbLinea2.Append(dr.GetValue(15)?.ToString() + sDelimitador); //Codpresupuesto
                            sbLinea2.Append(dr.GetValue(16)?.ToString() + sDelimitador); //ClaseConcepto

                            if (bCterEspeciales)
                                sbLinea2 = prcHerramientas2.ReemplazarCaracteresEspeciales(sbLinea2);
                            prcHerramientas2.GenerarNodoGuia(dr);
                            // Continues the count left by the master loop, as described for
                            // iCantidadLineas.
                            iCantidadLineas = prcHerramientas2.EscribirLinea(sbLinea2, true, false, iCantidadLineas);

                        }
                    }
                }

                // Both files are finished only after both queries have been read. Each is then
                // registered for the request, and only after that is the request marked Terminado.
                prcHerramientas1.TerminarGeneracionArchivo();
                prcHerramientas2.TerminarGeneracionArchivo();

                // Labels ending in 1 identify the master file and labels ending in 2 the detail
                // file.
                prcHerramientas1.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "TXT", "DATO1", "BASE1");
                prcHerramientas2.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "TXT", "DATO2", "BASE2");
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Generacion de Archivos Terminado");
            }
            finally
            {
                // Runs on success and on failure; the readers and commands were already disposed
                // by their using blocks.
                if (cn != null)
                    cn.Dispose();
            }
        }
        /// <summary>
        /// Removes the rows of both interface tables whose tipo_nomina equals the request's payroll
        /// code (parameter 2), master table first and then detail. Rows of other payroll codes are
        /// left untouched.
        /// </summary>
        public void BorrarTablas()
        {
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Examinando Datos...");
            IDbConnection cn = cnBD = this.Motor.CrearConnection();
            try
            {
                // The command is created bound to cnBD and executed through Motor.EjecutarNoQuery;
                // this method itself never calls Open.
                using (IDbCommand cmd = this.Motor.CrearCommand(cnBD))
                {
                    cmd.CommandText = " delete from MNOMINAV5 where tipo_nomina=" + Motor.CrearParam(cmd, "Liquidacion");
                    Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(cmd);
                }
                using (IDbCommand cmd = this.Motor.CrearCommand(cnBD))
                {
                    cmd.CommandText = " delete from DNOMINAV5 where tipo_nomina=" + Motor.CrearParam(cmd, "Liquidacion");
                    Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(cmd);
                }
                // Stays in Proceso state because Ejecutar runs LlenarTablas next, and that method
                // sets Terminado.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Examinacion Terminada");
            }
            finally
            {
                if (cn != null)
                    cn.Dispose();
            }
        }
        /// <summary>
        /// Server-side INSERT ... SELECT versions of the two GenerarArchivos queries, with the same
        /// filters and unions, so the rows never pass through a reader.
        /// </summary>
        public void LlenarTablas()
        {
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tablas...");
            // A new connection replaces the one in cnBD; as in BorrarTablas, it is handed to the
            // commands and not opened in this method.
            IDbConnection cn = cnBD = this.Motor.CrearConnection();
            try
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Maestra...");
                #region Tabla Maestra
                using (IDbCommand cmd = this.Motor.CrearCommand(cnBD))
                {
                    // Select columns map by position to the insert list: the constant 'N' fills
                    // procesado, 'Nomina '||codnomina fills descripcion and '1' fills
                    // numvinculacion. The union halves mirror the master file query, including
                    // zero sums for employees without rows in SumaIngresosEgresos_VICL.
                    cmd.CommandText =
                    " insert into MNOMINAV5(tipo_nomina,nit_funcionario,fecha_nomina,nom_funcionario,cta_corriente_f,cod_banco_f,total_devengado,total_descuentos,procesado,descripcion,numvinculacion,nit_banco,cambio) " +
                    " Select LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin FechaNomina, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, sum(SIE.SumaIngresos), sum(SIE.SumaEgresos), 'N','Nomina '||lba.codnomina, '1', Ban.BancoNit, Case when Emp.FechaCambio >= to_date(to_Char(LBa.FechaFin,'yyyymm')||'01','yyyymmdd') then 'S' else 'N' end Cambio " +
                    " From LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, Empleado_TPP Emp, empleado_vipp ev, SumaIngresosEgresos_VICL SIE, Banco_TH Ban " +
                    " Where VDe.NumVinculacion=LBa.NumVinculacion And " +
                    "       VDe.VinculacionDet=LBa.VinculacionDet And " +
                    "       Emp.CodEmpleado=VDe.CodEmpleado And " +
                    "       SIE.CodNomina=LBa.CodNomina And " +
                    "       SIE.NumVinculacion=LBa.NumVinculacion And " +
                    "       Ban.CodBanco(+)=LBa.CodBanco and " +
                    "       ev.codempleado=emp.codempleado And  " +
                    "       Exists ( " +
                    "               Select * " +
                    "               From Liquidacion_TCL Liq " +
                    "               Where Liq.CodNomina=LBa.CodNomina And " +
                    "                     Liq.NumVinculacion=LBa.NumVinculacion And " +
                    "                     Liq.TipoConcepto in ('I','D','A','P') And " +
                    "                     Liq.CodProcedencia=SIE.CodProcedencia) And " +
                    "       Exists ( " +
                    "               Select * " +
                    "               From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                    "               Where e.CodEsquema=VDe.CodEsquema And " +
                    "                     e.CodEsquemaGrupo=" + this.Motor.CrearParam(cmd, "Esquemas") + " And " +
                    "                     p.CodProcedencia=SIE.CodProcedencia And " +
                    "                     p.CodGrupoProcedencia=" + this.Motor.CrearParam(cmd, "Procedencias") + ") And " +
                    "                     Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=LBa.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + this.Motor.CrearParam(cmd, "Liquidacion") + ")  " +
                    "  group by LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, Ban.BancoNit, Case when Emp.FechaCambio >= to_date(to_Char(LBa.FechaFin,'yyyymm')||'01','yyyymmdd') then 'S' else 'N' end" +

                    " union " +

                    " select LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin FechaNomina, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, 0 SumaIngresos, 0 SumaEgresos, 'N','Nomina '||lba.codnomina, '1', Ban.BancoNit, Case when Emp.FechaCambio >= to_date(to_Char(LBa.FechaFin,'yyyymm')||'01','yyyymmdd') then 'S' else 'N' end Cambio " +
                    "				From LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, Empleado_TPP Emp, empleado_vipp ev, Banco_TH Ban" +
                    "				Where VDe.NumVinculacion=LBa.NumVinculacion And  " +
                    "					  VDe.VinculacionDet=LBa.VinculacionDet And  " +
                    "					  Emp.CodEmpleado=VDe.CodEmpleado And  " +
                    "					  Ban.CodBanco(+)=LBa.CodBanco And " +
                    "                     ev.codempleado=emp.codempleado And  " +
                    "					  not Exists (Select * From SumaIngresosEgresos_VICL SIE Where SIE.CodNomina=LBa.CodNomina And SIE.NumVinculacion=LBa.NumVinculacion)  And   " +
                    "					  Exists (  " +
                    "								Select *   " +
                    "								From Liquidacion_TCL Liq  " +
                    "								Where Liq.CodNomina=LBa.CodNomina And  " +
                    "									  Liq.NumVinculacion=LBa.NumVinculacion And  " +
                    "									  Liq.TipoConcepto in ('I','D','A','P') And  " +
                    "									  Exists  " +
                    "												(	  " +
                    "												Select *  " +
                    "												From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p  " +
                    "												Where e.CodEsquema=Liq.CodEsquema And  " +
                    "													  e.CodEsquemaGrupo=" + this.Motor.NombreParam("Esquemas") + " And  " +
                    "													  p.CodProcedencia=Liq.CodProcedencia And  " +
                    "													  p.CodGrupoProcedencia=" + this.Motor.NombreParam("Procedencias") + ")) And  " +
                    "					 Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=LBa.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + this.Motor.NombreParam("Liquidacion") + ")  " +
                    "				group by LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, Ban.BancoNit, Case when Emp.FechaCambio >= to_date(to_Char(LBa.FechaFin,'yyyymm')||'01','yyyymmdd') then 'S' else 'N' end";
                    // The values are bound after the text is built, because CrearParam above is
                    // what created the parameters; the index-to-name mapping matches
                    // GenerarArchivos.
                    Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(0));
                    Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(1));
                    Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2));
                    // If the payroll is not in Estado 'P', or no employee matches, the select is
                    // empty and nothing is inserted, without an error.
                    Motor.EjecutarNoQuery(cmd);
                }
                #endregion
                #region Tabla Detalle
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Detalle...");
                using (IDbCommand cmd = this.Motor.CrearCommand(cnBD))
                {
                    // This is the same debit/credit union as the detail file. Here the constant 0
                    // fills base_grv, '1' fills numvinculacion, and codPresupuestoTipo goes into
                    // cod_unidad. The four empty fields of the detail file have no matching
                    // columns.
                    cmd.CommandText =
                    " insert into DNOMINAV5(tipo_nomina ,nit_funcionario,tipo,valor,fecha,nit_tercero,nom_tercero,centro_costos,cod_cta,par_cta,db_cr, base_grv,numvinculacion,cod_unidad,cod_recurso,cod_gasto,codpresupuesto,ClaseConcepto) " +
                    " Select LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaDebito, Liq.CodConcepto, 'D' TipoCuenta, 0, '1', liq.codPresupuestoTipo, liq.codrecurso, liq.codgasto, SalidaPresupuestoTipo_FRCL(liq.codnomina,liq.numvinculacion), Liq.ClaseConcepto " +
                    " From Liquidacion_TCL Liq, LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, Terceros_TCL Ter " +
                    " Where LBa.CodNomina=Liq.CodNomina And " +
                    "       LBa.NumVinculacion=Liq.NumVinculacion And " +
                    "       VDe.NumVinculacion=LBa.NumVinculacion And " +
                    "       VDe.VinculacionDet=LBa.VinculacionDet And " +
                    "       Liq.TipoConcepto in ('I','D','A','P') And " +
                    "       Liq.CtaDebito is not null And " +
                    "       Ter.CodTercero(+) = Liq.CodTercero And " +
                    "       Exists ( " +
                    "               Select * " +
                    "               From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                    "               Where e.CodEsquema=VDe.CodEsquema And " +
                    "                     e.CodEsquemaGrupo=" + this.Motor.CrearParam(cmd, "Esquemas") + " And " +
                    "                     p.CodProcedencia=Liq.CodProcedencia And " +
                    "                     p.CodGrupoProcedencia=" + this.Motor.CrearParam(cmd, "Procedencias") + ") And " +
                    "       Exists (Select * from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + this.Motor.CrearParam(cmd, "Liquidacion") + ")  " +
                    " group by LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaDebito, Liq.CodConcepto, liq.codPresupuestoTipo, liq.codrecurso, liq.codgasto, SalidaPresupuestoTipo_FRCL(liq.codnomina,liq.numvinculacion), Liq.ClaseConcepto" +

                    " Union  " +

                    " Select LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaCredito, Liq.CodConcepto, 'C' TipoCuenta, 0, '1', liq.codPresupuestoTipo, liq.codrecurso, liq.codgasto, SalidaPresupuestoTipo_FRCL(liq.codnomina,liq.numvinculacion), Liq.ClaseConcepto " +
                    " From Liquidacion_TCL Liq, LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, Terceros_TCL Ter " +
                    " Where LBa.CodNomina=Liq.CodNomina And " +
                    "       LBa.NumVinculacion=Liq.NumVinculacion And " +
                    "       VDe.NumVinculacion=LBa.NumVinculacion And " +
                    "       VDe.VinculacionDet=LBa.VinculacionDet  And " +
                    "       Liq.TipoConcepto in ('I','D','A','P') And " +
                    "       Liq.CtaCredito is not null And " +
                    "       Ter.CodTercero(+) = Liq.CodTercero And " +
                    "       Exists ( " +
                    "               Select * " +
                    "               From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                    "               Where e.CodEsquema=VDe.CodEsquema And " +
                    "                     e.CodEsquemaGrupo=" + this.Motor.NombreParam("Esquemas") + " And " +
                    "                     p.CodProcedencia=Liq.CodProcedencia And " +
                    "                     p.CodGrupoProcedencia=" + this.Motor.NombreParam("Procedencias") + ") And " +
                    "       Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + this.Motor.NombreParam("Liquidacion") + ")  " +
                    " group by LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaCredito, Liq.CodConcepto, liq.codPresupuestoTipo, liq.codrecurso, liq.codgasto, SalidaPresupuestoTipo_FRCL(liq.codnomina,liq.numvinculacion), Liq.ClaseConcepto";
                    Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(0));
                    Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(1));
                    Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(cmd);
                }
                #endregion
                // Reached only after both inserts have returned; any exception skips it and
                // reaches Ejecutar's catch.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Insercion de Tablas Terminado");
            }
            finally
            {
                if (cn != null)
                    cn.Dispose();
            }
        }
        /// <summary>
        /// Copies a budget type from SalidaPresupuestoTipo_TCL onto the liquidation rows of the
        /// payroll code whose schema belongs to the schema group and whose procedencia belongs to
        /// the procedencia group.
        /// </summary>
        public void AplicarCodPresupuestoTipo()
        {
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Presupuesto Tipo x Configuracion...");
            // A new connection replaces the one in cnBD and is disposed in the finally block.
            IDbConnection cn = cnBD = this.Motor.CrearConnection();
            try
            {
                using (IDbCommand cmd = this.Motor.CrearCommand(cnBD))
                {
                    // A configuration row matches when its schema equals the row's schema or is
                    // null, and its cost centre equals the row's or is null, so a row with both
                    // null matches every liquidation row. The exists clause repeats the match, so
                    // rows with no configuration keep their current CodPresupuestoTipo instead of
                    // being set to null. If several configuration rows match one liquidation row,
                    // the scalar subquery returns more than one row and the statement fails. For
                    // example, rows (schema E1, null) and (null, null) both match a liquidation
                    // row with schema E1.
                    cmd.CommandText =
                          " Update Liquidacion_TCL L Set L.CodPresupuestoTipo=( Select SP.CodPresupuestoTipo " +
                          "From   SalidaPresupuestoTipo_TCL SP " +
                          "where  (SP.CodEsquema= L.CodEsquema or SP.CodEsquema is null) and " +
                          "    (SP.CodCentroCosto = L.CodCentroCosto or Sp.CodCentroCosto is null) ) " +
                          "where L.CodNomina=" + Motor.CrearParam(cmd, "Liquidacion") + " " +
                          " and exists( Select * " +
                          "From   SalidaPresupuestoTipo_TCL SP " +
                          "where  (SP.CodEsquema= L.CodEsquema or SP.CodEsquema is null) and " +
                          "    (SP.CodCentroCosto = L.CodCentroCosto or Sp.CodCentroCosto is null)) " +
                          "And Exists ( " +
                            "Select * " +
                            "From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                            "Where e.CodEsquema=L.CodEsquema And " +
                            "      e.CodEsquemaGrupo=" + Motor.CrearParam(cmd, "Esquemas") + " And " +
                            "      p.CodProcedencia=L.CodProcedencia And " +
                            "      p.CodGrupoProcedencia=" + Motor.CrearParam(cmd, "Procedencias") + ")";
                    // The parameters are bound after CrearParam created them in the text;
                    // Liquidacion limits the update to the payroll code in parameter 2.
                    Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(0));
                    Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(1));
                    Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(cmd);
                }
                // Left in Proceso state. When parameter 3 is neither 1 nor 2, no later step
                // changes it, so the request ends in this state.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, " Finalizando Presupuesto Tipo x Configuracion");
            }
            finally
            {
                if (cn != null)
                    cn.Dispose();
            }
        }
        #endregion
        /// <summary>
        /// Must run before Ejecutar. It stores the request XML and code that every later step
        /// reads, sets the two flags used by GenerarArchivos, replaces bdPeticion and marks the
        /// request as started.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(this.Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Returns the Valor of the iIndex-th Param under PeticionReporte/Params, as a DateTime
        /// when TipoDato is F and as a string otherwise. The XML is parsed again on every call.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValor;
            string sTipo;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);
            // Only the first PeticionReporte element is used. If there is none, the indexer
            // returns null and the next line throws a NullReferenceException.
            XmlNode xNodo = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            // An index beyond the number of Param nodes also yields null and fails on the
            // following line. The order of Param nodes fixes which value is the schema group (0),
            // the procedencia group (1), the payroll code (2) and the mode (3).
            XmlNode xNodoParam = xNodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal, or decimal.Parse throws and the whole step fails.
            iCod = decimal.Parse(xNodoParam.SelectSingleNode("Cod").InnerText);
            sTipo = xNodoParam.SelectSingleNode("TipoDato").InnerText.ToString();
            // F values must match yyyy/MM/dd exactly; with a null provider, the '/' in the format
            // is the current culture's date separator.
            if (sTipo == "F")
                oValor = DateTime.ParseExact(xNodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xNodoParam.SelectSingleNode("Valor").InnerText.ToString();
            // Callers convert the result as they need: Ejecutar parses it as an int, and the SQL
            // steps bind it directly as a parameter value.
            return oValor;
        }
    }
}
