/*
 * Turns one payroll run into accounting output. The run is the CodNomina in parameter 2, and only
 * runs whose ProcesoLiquidacion row has Estado 'P' qualify. The output is either two
 * comma-separated flat files (one master line per employee and one debit/credit detail line per
 * concept) or the same data inserted into the mnomina and dnomina tables. A caller stores the
 * request XML and options with Inicializar and then calls Ejecutar, which reads the mode from the
 * XML and runs GenerarArchivos, or LlenarTablas optionally preceded by BorrarTablas. Every query
 * takes its schema group, origin group and payroll code through ResultadoParametro, which parses
 * the stored XML again on each call. The three work methods report progress through bdPeticion
 * against CodPeticion, and each catches its own exceptions and marks the request as Error instead
 * of rethrowing.
 */
using System;
using System.Data;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using System.Text;
using EvbeLio.CL.Modelo;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Gets connections, commands and named parameters from the Motor handed to BaseBD; every query
    /// below is built and run through it.
    /// </summary>
    public class InterfazContable : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        #region Variables

        /// <summary>
        /// Writer for the master output, one line per employee and payroll; its file is registered
        /// with the DATO1/BASE1 labels.
        /// </summary>
        HerramientasReportes prcHerramientas1;
        /// <summary>
        /// Writer for the detail output, one line per debit or credit account and concept; its file
        /// is registered with the DATO2/BASE2 labels.
        /// </summary>
        HerramientasReportes prcHerramientas2;
        /// <summary>
        /// Records state and message for request CodPeticion; created in the constructor and
        /// created again in Inicializar.
        /// </summary>
        PeticionBD bdPeticion;

        /// <summary>
        /// Shared field, but each work method assigns a new connection to it inside a using block,
        /// so the connection is disposed when that method leaves the block.
        /// </summary>
        IDbConnection cnBD;

        /// <summary>
        /// Request XML; ResultadoParametro picks values from its PeticionReporte/Params/Param list
        /// by position.
        /// </summary>
        String sParamXML = "";
        
        long CodPeticion;
        /// <summary>
        /// When true, each built line passes through its writer's ReemplazarCaracteresEspeciales
        /// before being written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Only passed through to the writers' initialisation and file-registration calls.
        /// </summary>
        bool bArchivoBase;
        #endregion
        #region Reporte TXT

        /// <summary>
        /// Both writers and the request updater are built on the same Motor as the base class.
        /// </summary>
        public InterfazContable(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas1 = new HerramientasReportes(Motor);
            prcHerramientas2 = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
        }

        /// <summary>
        /// Ignores its argument; the single-object signature fits delegates such as WaitCallback,
        /// so the work can be queued on another thread.
        /// </summary>
        public void Ejecutar(Object o) {
            Ejecutar();
        }

        public void Ejecutar()
        {
                // Parameter 3 picks the mode and parameter 4 the intermediate-table flag. Both are
                // parsed before any branch, so parameter 4 must hold an integer even in file mode.
                // A non-numeric value throws here, outside any of the catch blocks below.
                int lcTieneProceso    = int.Parse(ResultadoParametro(3).ToString());
                int lcTablasIntermedias     = int.Parse(ResultadoParametro(4).ToString());//Tablas intermedias       

                // Mode 1 writes the files. A mode other than 1 or 2 does nothing and leaves the
                // request in the state Inicializar set.
                if (lcTieneProceso == 1) { GenerarArchivos(); }
                // With the flag at 1, this payroll's rows are deleted first so the inserts rebuild
                // them. Otherwise the inserts' not-exists checks only add employees not yet
                // present in the tables.
                if (lcTieneProceso == 2) { if (lcTablasIntermedias == 1) { BorrarTablas(); LlenarTablas(); } else { LlenarTablas(); } }

        }
        /// <summary>
        /// Runs the master query and then the detail query on one connection, writing each row as a
        /// separator-joined line through its own writer. It then closes and registers both files
        /// and marks the request Terminado.
        /// </summary>
        public void GenerarArchivos()
        {
            string sProceso = "InterfazContable";
            string sArchivo = "InterfazContable";
            string sSeparador = ",";
            long lcTotal = 0;

            // Sets the message the request shows before the connection is opened, so a failure to
            // connect is still reported under a Proceso state first.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Archivos...");
            try
            {
                // The two readers below run one after the other on this connection, and the second
                // opens only after the first is disposed.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Both writers start with the same process and file names; the two outputs
                    // differ only by the DATO/BASE labels passed at registration.
                    prcHerramientas1.inicializarGeneracionArchivo(sProceso, sArchivo, bArchivoBase);
                    prcHerramientas2.inicializarGeneracionArchivo(sProceso, sArchivo, bArchivoBase);
                    StringBuilder lcLinea1;
                    StringBuilder lcLinea2;

                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        // Yields one row per payroll, employee, end date, name, account, bank,
                        // link number and change flag. Income and deductions are summed from a
                        // left join on the sums view limited to the origin group; the CASE turns a
                        // missing sum into 0, so an employee with no matching sums gets 0 and 0.
                        // The left join on Banco_TH keeps employees without a bank and leaves
                        // those columns empty. Cambio is 'S' when FechaCambio falls on or after
                        // day 1 of FechaFin's month, so a change on day 5 of that month gives 'S'
                        // and one in the previous month gives 'N'.
                        cmd.CommandText = " Select LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin FechaNomina, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, sum(CASE WHEN SIE.SumaIngresos IS NULL THEN 0 ELSE SIE.SumaIngresos END) sumaingresos, sum(CASE WHEN SIE.SumaEgresos IS NULL THEN 0 ELSE SIE.SumaEgresos END) sumaegresos, VDe.NumVinculacion, Ban.BancoNit, Case when Emp.FechaCambio >= to_date(to_Char(LBa.FechaFin,'yyyymm')||'01','yyyymmdd') then 'S' else 'N' end Cambio" +
                    " From VinculacionDet_TPP VDe, Empleado_TPP Emp, empleado_vipp ev, LiquidacionBase_TCL LBa" +
                    " LEFT JOIN SumaIngresosEgresos_VICL SIE" +
                    " ON SIE.CodNomina=LBa.CodNomina" +
                    "   And SIE.NumVinculacion=LBa.NumVinculacion" +
                    "   And Exists (" +
                    "\t Select 'X' From GrupoProcedenciaDet_TCL p" +
                    "\t Where p.CodProcedencia=SIE.CodProcedencia" +
                    "   And p.CodGrupoProcedencia= " + Motor.CrearParam(cmd, "Procedencias") +
                    "   )" +
                    "\t LEFT JOIN Banco_TH Ban" +
                    "\tON  Ban.CodBanco=LBa.CodBanco " +
                    " Where VDe.NumVinculacion=LBa.NumVinculacion" +
                    " And VDe.VinculacionDet=LBa.VinculacionDet" +
                    " And Emp.CodEmpleado=VDe.CodEmpleado and ev.codempleado=emp.codempleado" +
                    " And Exists (" +
                    " Select * From Liquidacion_TCL Liq Where Liq.CodNomina=LBa.CodNomina And Liq.NumVinculacion=LBa.NumVinculacion" +
                    " And Liq.TipoConcepto in ('I','D','A','P')" +
                    " And Exists (" +
                    "\tSelect 'X' From GrupoProcedenciaDet_TCL p" +
                    "\tWhere p.CodProcedencia=Liq.CodProcedencia" +
                    "  And p.CodGrupoProcedencia=" + Motor.NombreParam("Procedencias") +
                    "\t)" +
                    ") " +
                    " And Exists (" +
                    "  Select 'X' From EsquemaGrupoDet_TCL e" +
                    "  Where e.CodEsquema= VDe.CodEsquema" +
                    "  And e.CodEsquemaGrupo=" + Motor.CrearParam(cmd, "Esquemas") +
                    "\t)" +
                    " And Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=LBa.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(cmd, "Liquidacion") + ")" +
                    " group by LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, Ban.BancoNit, VDe.NumVinculacion, Case when Emp.FechaCambio >= to_date(to_Char(LBa.FechaFin,'yyyymm')||'01','yyyymmdd') then 'S' else 'N' end";
                        // Each name is created once with CrearParam and referenced again with
                        // NombreParam where it repeats. These calls set the values by name from
                        // positions 0, 1 and 2 of the request XML.
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2));
                        cmd.Connection = cnBD;
                        using (IDataReader reader = cmd.ExecuteReader())
                        {
                            // Set only after ExecuteReader returns, so the message changes once
                            // the query has started yielding rows.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Maestra...");
                            while (reader.Read())
                            {
                                // Thirteen fields, each followed by the separator, so every line
                                // ends with a trailing comma. GetValue returns DBNull for SQL
                                // nulls rather than null, and DBNull.ToString() is empty, so a
                                // null column becomes an empty field.
                                lcLinea1 = new StringBuilder();
                                lcLinea1.Append(reader.GetValue(0)?.ToString() + sSeparador);//nomina
                                lcLinea1.Append(reader.GetValue(1)?.ToString() + sSeparador);//funcionario
                                lcLinea1.Append(reader.GetValue(2)?.ToString() + sSeparador);//fecha
                                lcLinea1.Append(reader.GetValue(3)?.ToString() + sSeparador);//nombre funcionario
                                lcLinea1.Append(reader.GetValue(4)?.ToString() + sSeparador);//cuenta bancaria
                                lcLinea1.Append(reader.GetValue(5)?.ToString() + sSeparador);//banco
                                lcLinea1.Append(reader.GetValue(6)?.ToString() + sSeparador);//total devengado
                                lcLinea1.Append(reader.GetValue(7)?.ToString() + sSeparador);//total descuentos
                                // A fixed 'N' flag and a description such as "Nomina 45" for
                                // payroll code 45; LlenarTablas writes the same two values into
                                // mnomina's procesado and descripcion.
                                lcLinea1.Append("N" + sSeparador);
                                lcLinea1.Append("Nomina " + reader.GetValue(0)?.ToString() + sSeparador);
                                lcLinea1.Append(reader.GetValue(8)?.ToString() + sSeparador);//numvin
                                lcLinea1.Append(reader.GetValue(9)?.ToString() + sSeparador);//NIT Banco
                                lcLinea1.Append(reader.GetValue(10)?.ToString() + sSeparador);//Cambio de sucursal banco
                                // Replacement runs on the finished line, so it also covers the
                                // separators and the fixed text.
                                if (bCterEspeciales)
                                lcLinea1 = prcHerramientas1.ReemplazarCaracteresEspeciales(lcLinea1);
                                // Receives the reader still positioned on the current row, before
                                // the line is written.
                                prcHerramientas1.GenerarNodoGuia(reader);
                                // lcTotal is threaded through every EscribirLinea call of both
                                // writers, so the detail loop continues from the value the master
                                // loop left.
                                lcTotal = prcHerramientas1.EscribirLinea(lcLinea1, true, false, lcTotal);
                            }
                        }
                    }
                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        // Each group of liquidation rows yields a 'D' row with CtaDebito when that
                        // is not null and a 'C' row with CtaCredito when that is not null. A
                        // concept carrying both accounts therefore appears twice with the same
                        // summed value. Ter.CodTercero(+) is Oracle's outer join marker, keeping
                        // liquidations without a third party and leaving their NIT and name empty.
                        // UNION drops no rows here, because the literal D/C column separates the
                        // branches and GROUP BY already makes each branch's rows distinct.
                        cmd.CommandText =
                        " Select LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaDebito, Liq.CodConcepto, 'D' TipoCuenta, VDe.NumVinculacion, liq.codunidad, liq.codrecurso, liq.codgasto, " +
                        "usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion) " +                       
                        "From Liquidacion_TCL Liq, LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, Terceros_TCL Ter " +
                        "Where LBa.CodNomina=Liq.CodNomina And LBa.NumVinculacion=Liq.NumVinculacion And VDe.NumVinculacion=LBa.NumVinculacion " +
                        "And VDe.VinculacionDet=LBa.VinculacionDet And Liq.TipoConcepto in ('I','D','A','P') " +
                        "And Liq.CtaDebito is not null And Ter.CodTercero(+) = Liq.CodTercero " +
                        "And Exists ( Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p Where e.CodEsquema=VDe.CodEsquema And e.CodEsquemaGrupo=" + Motor.CrearParam(cmd, "Esquemas") + " " +
                        "And p.CodProcedencia=Liq.CodProcedencia And p.CodGrupoProcedencia=" + Motor.CrearParam(cmd, "Procedencias") + ") And Exists (Select * from ProcesoLiquidacion_TCL Lb " +
                        " where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(cmd, "Liquidacion") + ") " +

                        "group by LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaDebito, Liq.CodConcepto, liq.codunidad, liq.codrecurso, liq.codgasto, VDe.NumVinculacion, usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion) " +

                        "Union " +
                        "Select LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaCredito, Liq.CodConcepto, 'C' TipoCuenta, VDe.NumVinculacion, liq.codunidad, liq.codrecurso, liq.codgasto, " +
                        "usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion) " +
                        "From Liquidacion_TCL Liq, LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, Terceros_TCL Ter " +
                        "Where LBa.CodNomina=Liq.CodNomina And LBa.NumVinculacion=Liq.NumVinculacion And VDe.NumVinculacion=LBa.NumVinculacion " +
                        "And VDe.VinculacionDet=LBa.VinculacionDet And Liq.TipoConcepto in ('I','D','A','P') " +
                        "And Liq.CtaCredito is not null And Ter.CodTercero(+) = Liq.CodTercero " +
                        "And Exists ( Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p Where e.CodEsquema=VDe.CodEsquema And e.CodEsquemaGrupo=" + Motor.NombreParam("Esquemas") + " " +
                        "And p.CodProcedencia=Liq.CodProcedencia And p.CodGrupoProcedencia=" + Motor.NombreParam("Procedencias") + ") And Exists (Select * from ProcesoLiquidacion_TCL " + 
                        "Lb where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.NombreParam("Liquidacion") + ") " +

                        "group by LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaCredito, Liq.CodConcepto, liq.codunidad, liq.codrecurso, liq.codgasto, VDe.NumVinculacion, usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion)";
                        // The first branch creates the three parameters and the second refers to
                        // them with NombreParam, so one value each serves both branches.
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2));
                        cmd.Connection = cnBD;
                        using (IDataReader reader = cmd.ExecuteReader())
                        {
                            // Marks the switch from master to detail output in the request
                            // message.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Detalle...");
                            while (reader.Read())
                            {
                                // Eleven fields, then a 0 and four empty fields, then five more,
                                // for 21 fields in all with a trailing comma.
                                lcLinea2 = new StringBuilder();
                                lcLinea2.Append(reader.GetValue(0)?.ToString() + sSeparador);//nomina
                                lcLinea2.Append(reader.GetValue(1)?.ToString() + sSeparador);//funcionario
                                lcLinea2.Append(reader.GetValue(2)?.ToString() + sSeparador);//tipo
                                lcLinea2.Append(reader.GetValue(3)?.ToString() + sSeparador);//valor
                                lcLinea2.Append(reader.GetValue(4)?.ToString() + sSeparador);//fecha
                                lcLinea2.Append(reader.GetValue(5)?.ToString() + sSeparador);//nit
                                lcLinea2.Append(reader.GetValue(6)?.ToString() + sSeparador);//nombre tercero
                                lcLinea2.Append(reader.GetValue(7)?.ToString() + sSeparador);//ccosto
                                lcLinea2.Append(reader.GetValue(8)?.ToString() + sSeparador);//cuenta
                                lcLinea2.Append(reader.GetValue(9)?.ToString() + sSeparador);//codconcepto
                                lcLinea2.Append(reader.GetValue(10)?.ToString() + sSeparador);//Tipo Cuenta
                                // "0" followed by five separators writes the 0 and four empty
                                // fields before numvin.
                                lcLinea2.Append("0" + sSeparador + sSeparador + sSeparador + sSeparador + sSeparador);
                                lcLinea2.Append(reader.GetValue(11)?.ToString() + sSeparador);//numvin
                                lcLinea2.Append(reader.GetValue(12)?.ToString() + sSeparador);//cod_unidad
                                lcLinea2.Append(reader.GetValue(13)?.ToString() + sSeparador);//cod_recurso
                                lcLinea2.Append(reader.GetValue(14)?.ToString() + sSeparador);//cod_gasto
                                lcLinea2.Append(reader.GetValue(15)?.ToString() + sSeparador);//codpresupuesto
                                // Same optional replacement as the master line, but through the
                                // detail writer.
                                if (bCterEspeciales)
                                    lcLinea2 = prcHerramientas2.ReemplazarCaracteresEspeciales(lcLinea2);
                                prcHerramientas2.GenerarNodoGuia(reader);
                                // The running total is handed on from row to row, exactly as in
                                // the master loop.
                                lcTotal = prcHerramientas2.EscribirLinea(lcLinea2, true, false, lcTotal);
                            }
                        }
                    }
                    // Both files are closed only after both readers finish; when an exception is
                    // raised earlier, control jumps to the catch and neither file is terminated or
                    // registered.
                    prcHerramientas1.TerminarGeneracionArchivo();
                    prcHerramientas2.TerminarGeneracionArchivo();
                    // Registers each file under the request as type TXT with its DATO and BASE
                    // labels, using the same bArchivoBase given at initialisation.
                    prcHerramientas1.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "TXT", "DATO1", "BASE1");
                    prcHerramientas2.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "TXT", "DATO2", "BASE2");
                    // Reached only when both queries and both registrations succeed.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Generacion de Archivos Terminado");
                }
            }
            catch (Exception e)
            {
                // Logs the exception and stores its full text, stack trace included, as the
                // request message. Nothing is rethrown, so a caller of Ejecutar sees no failure.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
        }
        /// <summary>
        /// Deletes every mnomina and dnomina row whose tipo_nomina equals the payroll code in
        /// parameter 2. The following LlenarTablas then finds no existing rows for this payroll, so
        /// its not-exists checks let every employee through.
        /// </summary>
        public void BorrarTablas()
        {
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Examinando Datos...");
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        // Each delete has its own command, so the Liquidacion parameter is created
                        // and valued separately for each one.
                        cmd.CommandText = " delete from mnomina where tipo_nomina=" + Motor.CrearParam(cmd, "Liquidacion");
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2));
                        Motor.EjecutarNoQuery(cmd);
                    }

                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        cmd.CommandText = " delete from dnomina where tipo_nomina=" + Motor.CrearParam(cmd, "Liquidacion");
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2));
                        Motor.EjecutarNoQuery(cmd);
                    }
                    // Marks the request Terminado, but Ejecutar calls LlenarTablas straight after,
                    // which sets it back to Proceso.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Examinacion Terminada");
                }
            }
            catch (Exception e)
            {
                // Same handling as in the other work methods: the error is logged and stored as
                // the request message, and LlenarTablas still runs after it.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
        }
        /// <summary>
        /// Inserts the master rows into mnomina and then the detail rows into dnomina for the
        /// payroll in parameter 2. It uses the same filters as the file queries and updates the
        /// request message before each insert.
        /// </summary>
        public void LlenarTablas()
        {
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tablas...");
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    // The message is set before the insert, so if the insert fails the request
                    // shows which table was being filled.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Maestra...");
                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                         // Selects the same rows as the master file query, with 'N' and 'Nomina
                         // '||code built in SQL. The not-exists check sits inside the
                         // ProcesoLiquidacion subquery and drops any employee who already has an
                         // mnomina row for this payroll, so a second run without BorrarTablas
                         // inserts nothing for such employees.
                         cmd.CommandText =
                         " insert into mnomina(tipo_nomina,nit_funcionario,fecha_nomina,nom_funcionario,cta_corriente_f,cod_banco_f,total_devengado,total_descuentos,procesado,descripcion,numvinculacion,nit_banco,cambio)" +
                         " Select LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin FechaNomina, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, sum(CASE WHEN SIE.SumaIngresos IS NULL THEN 0 ELSE SIE.SumaIngresos END) sumaingresos, sum(CASE WHEN SIE.SumaEgresos IS NULL THEN 0 ELSE SIE.SumaEgresos END) sumaegresos, 'N','Nomina '||lba.codnomina, VDe.NumVinculacion, Ban.BancoNit, Case when Emp.FechaCambio >= to_date(to_Char(LBa.FechaFin,'yyyymm')||'01','yyyymmdd') then 'S' else 'N' end Cambio" +
                         " From VinculacionDet_TPP VDe, Empleado_TPP Emp, empleado_vipp ev, LiquidacionBase_TCL LBa" +
                         " LEFT JOIN SumaIngresosEgresos_VICL SIE" +
                         " ON SIE.CodNomina=LBa.CodNomina" +
                         "   And SIE.NumVinculacion=LBa.NumVinculacion" +
                         "   And Exists (" +
                         "\t Select 'X' From GrupoProcedenciaDet_TCL p" +
                         "\t Where p.CodProcedencia=SIE.CodProcedencia" +
                         "   And p.CodGrupoProcedencia= " + Motor.CrearParam(cmd, "Procedencias") +
                         "   )" +
                         "\t LEFT JOIN Banco_TH Ban" +
                         "\tON  Ban.CodBanco=LBa.CodBanco " +
                         " Where VDe.NumVinculacion=LBa.NumVinculacion" +
                         " And VDe.VinculacionDet=LBa.VinculacionDet" +
                         " And Emp.CodEmpleado=VDe.CodEmpleado and ev.codempleado=emp.codempleado" +
                         " And Exists (" +
                         " Select * From Liquidacion_TCL Liq Where Liq.CodNomina=LBa.CodNomina And Liq.NumVinculacion=LBa.NumVinculacion" +
                         " And Liq.TipoConcepto in ('I','D','A','P')" +
                         " And Exists (" +
                         "\tSelect 'X' From GrupoProcedenciaDet_TCL p" +
                         "\tWhere p.CodProcedencia=Liq.CodProcedencia" +
                         "  And p.CodGrupoProcedencia=" + Motor.NombreParam("Procedencias") +
                         "\t)" +
                         ") " +
                         " And Exists (" +
                         "  Select 'X' From EsquemaGrupoDet_TCL e" +
                         "  Where e.CodEsquema= VDe.CodEsquema" +
                         "  And e.CodEsquemaGrupo=" + Motor.CrearParam(cmd, "Esquemas") +
                         "\t)" +
                         " And Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=LBa.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(cmd, "Liquidacion") +
                         " And not Exists (" +
                         "  Select 'X' From mnomina mn" +
                         "  Where mn.tipo_nomina =" + Motor.NombreParam("Liquidacion") +
                         "\tAND mn.nit_Funcionario = emp.codempleado" +
                         "\t))" +
                         " group by LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, Ban.BancoNit, VDe.NumVinculacion, Case when Emp.FechaCambio >= to_date(to_Char(LBa.FechaFin,'yyyymm')||'01','yyyymmdd') then 'S' else 'N' end";
                         // The same three positions of the request XML feed the same parameter
                         // names as in the file queries.
                         Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(0));
                         Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(1));
                         Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2));
                         // Runs on the connection given to CrearCommand.
                         Motor.EjecutarNoQuery(cmd);
                    } 

                    // Reached only after the master insert has run, so master rows exist before
                    // detail rows are added.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Detalle...");
                    // Unlike the file query, this one joins third parties with an ANSI LEFT JOIN
                    // and inserts a fixed 0 into base_grv. The not-exists check works per employee
                    // and payroll, so an employee with any dnomina row for this payroll gets no
                    // new detail rows at all.
                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                         // Grouping here also includes CLASECONCEPTO, so this insert can produce
                         // more rows than the detail file for the same data. Both branches take
                         // the third party's Nit. Both branches hold a not-exists check;
                         // under Oracle's statement-level read consistency each sees dnomina as of
                         // the statement's start, so debit rows inserted by this same statement do
                         // not suppress the credit rows.
                         cmd.CommandText =
                         " insert into dnomina(tipo_nomina ,nit_funcionario,tipo,valor,fecha,nit_tercero,nom_tercero,centro_costos,cod_cta,par_cta,db_cr, base_grv,numvinculacion,cod_unidad,cod_recurso,cod_gasto,codpresupuesto,claseconcepto)" +
                         " Select LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaDebito, Liq.CodConcepto, 'D' TipoCuenta, 0, VDe.NumVinculacion, liq.codunidad, liq.codrecurso, liq.codgasto, usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.CLASECONCEPTO" +
                         " From LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, Liquidacion_TCL Liq" +
                         " LEFT JOIN Terceros_TCL Ter " +
                         " ON Ter.CodTercero= Liq.CodTercero" +
                         " Where LBa.CodNomina=Liq.CodNomina And LBa.NumVinculacion=Liq.NumVinculacion And VDe.NumVinculacion=LBa.NumVinculacion " +
                         " And VDe.VinculacionDet=LBa.VinculacionDet And Liq.TipoConcepto in ('I','D','A','P') " +
                         " And Liq.CtaDebito is not null " + 
                         " And Exists ( Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p Where e.CodEsquema=VDe.CodEsquema And e.CodEsquemaGrupo=" + Motor.CrearParam(cmd, "Esquemas") +
                         " And p.CodProcedencia=Liq.CodProcedencia And p.CodGrupoProcedencia=" + Motor.CrearParam(cmd, "Procedencias") + ") And Exists (Select * from ProcesoLiquidacion_TCL Lb " +
                         " where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(cmd, "Liquidacion") +
                         " And not Exists (" +
                         "  Select 'X' From dnomina dn" +
                         "  Where dn.tipo_nomina =" + Motor.NombreParam("Liquidacion") +
                         "\tAND dn.nit_Funcionario = Vde.codempleado" +
                         "\t)) " +
                         
                         " group by LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaDebito, Liq.CodConcepto, liq.codunidad, liq.codrecurso, liq.codgasto, VDe.NumVinculacion, usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.CLASECONCEPTO" +

                         " Union" +
                         " Select LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaCredito, Liq.CodConcepto, 'C' TipoCuenta, 0, VDe.NumVinculacion, liq.codunidad, liq.codrecurso, liq.codgasto, usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.CLASECONCEPTO" +
                         " From LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, Liquidacion_TCL Liq" +
                         " LEFT JOIN Terceros_TCL Ter " +
                         " ON Ter.CodTercero= Liq.CodTercero" +
                         " Where LBa.CodNomina=Liq.CodNomina And LBa.NumVinculacion=Liq.NumVinculacion And VDe.NumVinculacion=LBa.NumVinculacion " +
                         " And VDe.VinculacionDet=LBa.VinculacionDet " +
                         " And Liq.TipoConcepto in ('I','D','A','P') " +
                         " And Liq.CtaCredito is not null " +
                         " And Exists ( Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p Where e.CodEsquema=VDe.CodEsquema And e.CodEsquemaGrupo=" + Motor.NombreParam("Esquemas") +
                         " And p.CodProcedencia=Liq.CodProcedencia And p.CodGrupoProcedencia=" + Motor.NombreParam("Procedencias") + ") And Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.NombreParam("Liquidacion") +
                         " And not Exists (" +
                         "  Select 'X' From dnomina dn" +
                         "  Where dn.tipo_nomina =" + Motor.NombreParam("Liquidacion") +
                         "\tAND dn.nit_Funcionario = Vde.codempleado" +
                         "\t))" +
                         " group by LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaCredito, Liq.CodConcepto, liq.codunidad, liq.codrecurso, liq.codgasto, VDe.NumVinculacion, usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.CLASECONCEPTO";
                        // As in the master insert, each name is valued once for all its
                        // occurrences in both branches.
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2));
                        Motor.EjecutarNoQuery(cmd);
                    }

                    // Reached only when both inserts succeed; any exception skips it and goes to
                    // the catch.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Insercion de Tablas Terminado");
                }
            }
            catch (Exception e)
            {
                // A failed detail insert leaves the rows from the master insert in mnomina, with
                // the request marked Error.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
        }
        /// <summary>
        /// Must run before Ejecutar. It stores the request XML used by every parameter read, the
        /// request id for status updates, and the two flags. It then recreates bdPeticion and sets
        /// the request to Proceso with "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Returns the iIndex-th Param, counted from 0, under the first PeticionReporte's Params
        /// node. The XML is parsed again on every call, so a file-mode run parses it eight times:
        /// twice in Ejecutar and six times in GenerarArchivos.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            decimal lcCod;
            Object lcValor;
            string TipoDato;
            XmlDocument prmXml = new XmlDocument();
            prmXml.LoadXml(sParamXML);
            XmlNode ldNode = prmXml.GetElementsByTagName("PeticionReporte")[0];
            // XmlNodeList returns null for an index past the end, so a missing Param shows up as a
            // NullReferenceException on the following reads rather than an index error.
            XmlNode ldParam = ldNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            //Obtener valores
            lcCod = decimal.Parse(ldParam.SelectSingleNode("Cod").InnerText);
            // TipoDato "F" marks a date. Its Valor must match yyyy/MM/dd exactly or ParseExact
            // throws, and with a null provider the current culture decides which separator '/'
            // matches. Any other type returns the raw text, which is what the SQL parameters and
            // int.Parse receive.
            TipoDato = ldParam.SelectSingleNode("TipoDato").InnerText.ToString();
            //Formatear
            if (TipoDato == "F")
                lcValor = DateTime.ParseExact(ldParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                lcValor = ldParam.SelectSingleNode("Valor").InnerText.ToString();
            // Returned as object, so callers get either a DateTime or a string and must convert it
            // themselves, as Ejecutar does with ToString and int.Parse.
            return lcValor;
       }
        #endregion
    }
}
