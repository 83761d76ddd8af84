/*
 * Builds a payroll accounting interface for one payroll run, either as two comma-separated flat
 * files or as rows in the mnomina and dnomina tables. A caller first passes the parameter XML and
 * request code to Inicializar, then calls Ejecutar, which reads parameters 3 and 4 from that XML
 * to choose between GenerarArchivos and a BorrarTablas/LlenarTablas pass. Both paths use the same
 * selection: liquidation rows of the run given by parameter 2 whose process row has state 'P',
 * limited to the scheme group of parameter 0 and the provenance group of parameter 1. The master
 * output is summarised per employee and the detail output per concept and account side. Progress
 * and failures are recorded on the request through bdPeticion, and each database method creates
 * its own connection into the shared cnBD field.
 */
using System;
using System.Data;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;


namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// State set by Inicializar is kept in fields and read by later calls, so Inicializar and
    /// Ejecutar must be called on the same instance.
    /// </summary>
    public class InterfazContableV2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Writer for the master file; it receives one line per master row and is registered as
        /// DATO1/BASE1 when generation ends.
        /// </summary>
        HerramientasReportes prcHerramientas1;
        /// <summary>
        /// Writer for the detail file, used the same way as prcHerramientas1 but registered as
        /// DATO2/BASE2.
        /// </summary>
        HerramientasReportes prcHerramientas2;

        


        /// <summary>
        /// Records progress, completion and error states against CodPeticion; Inicializar replaces
        /// this instance with a new one.
        /// </summary>
        PeticionBD bdPeticion;//Objeto para acciones de los componentes
        /// <summary>
        /// Shared by all three database methods; each assigns a fresh connection here in its own
        /// using block, so calls must not overlap on one instance.
        /// </summary>
        IDbConnection cnBD;//Conexión de Base de datos
        UtilHG Funcion;//Utilidades HG
        UtilRptBD Util;//Utilidades para Componentes

        /*Parámetros*/
        long CodPeticion; //Numero de peticion
        /// <summary>
        /// Set from Inicializar; when true, GenerarArchivos passes every line through
        /// ReemplazarCaracteresEspeciales before writing it. The table path does not read it.
        /// </summary>
        bool bCterEspeciales = false;
        /// <summary>
        /// Set from Inicializar and passed to both writers when they start and again when their
        /// files are registered.
        /// </summary>
        bool bArchivoBase = false;

        /// <summary>
        /// Empty until Inicializar runs; ResultadoParametro parses it on every call, and
        /// XmlDocument.LoadXml throws on an empty string, so Ejecutar fails if called before
        /// Inicializar.
        /// </summary>
        string sParamXML = "";//Cadena con los parametro que vienen desde el reporte

        /// <summary>
        /// Only creates the helper objects over the Motor held by the base class; parameters and
        /// the request code come later from Inicializar.
        /// </summary>
        public InterfazContableV2(Motor MotorBD)//Constructor
            : base(MotorBD)
        {
            // Two separate writers keep master and detail output apart.
            prcHerramientas1 = new HerramientasReportes(Motor);
            prcHerramientas2 = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Metodo para invocar la ejecuccion de la aplicacion.
        /// </summary>
        /// <param name="o">Objeto generico</param>
        public void Ejecutar(Object o)
        {
            // The argument is ignored; the run is driven entirely by the parameters stored by
            // Inicializar.
            Ejecutar();
        }

        /// <summary>
        /// Metodo para invocar la ejecuccion de la aplicacion.
        /// </summary>
        public void Ejecutar()
        {
            // Parameter 3 selects the object type and parameter 4 the file action; both must hold
            // integer text, since int.Parse throws otherwise and, with no try here, the exception
            // reaches the caller. Parameter 4 is read even when the type is 1.
            int iTipoObjeto = int.Parse(ResultadoParametro(3).ToString()); //Obtengo el tipo de objeto
            int iAccionArchivo = int.Parse(ResultadoParametro(4).ToString()); //Obtengo el tipo de archivo (planos)

            // Type 1 writes the flat files and type 2 fills the tables; any other type does
            // nothing and leaves the request in the state Inicializar set.
            if (iTipoObjeto == 1) //Tipo de objeto 1: Reporte
                GenerarArchivos(); //Invoco el metodo de generación de archivos

            if (iTipoObjeto == 2) //Tipo de objeto 2: Proceso
            {
                // Action 1 clears the run's rows first so LlenarTablas rebuilds them; any other
                // action only adds employees not yet stored, because the inserts skip employees
                // already present for this run. BorrarTablas catches its own errors, so
                // LlenarTablas still runs after a failed delete.
                if (iAccionArchivo == 1) //Generar archivos planos
                {
                    BorrarTablas(); //Debe primero borrar las tablas MNOMINA y DNOMINA
                    LlenarTablas(); //Luego debe armar las tablas MNOMINA y DNOMINA
                }
                else //Generar reporte igual a la tabla
                    LlenarTablas();
            }
        }

        /// <summary>
        /// Generacion de Archivos.
        /// </summary>
        public void GenerarArchivos()
        {

            // Both writers are started with this same process name and file name; the DATO/BASE
            // codes passed at registration tell the two outputs apart.
            string sProceso = "InterfazContableV2";
            string sNomArchivo = "InterfazContableV2";
            string sSeparadorColumnas = ",";
            // Running count threaded through every EscribirLinea call of both writers: each call
            // returns the new value, which is passed to the next call.
            long iNumRegistrosTotales = 0;

            // Reused for every master row and cleared at the top of each loop pass; sbLinea1 plays
            // the same role for detail rows.
            System.Text.StringBuilder sbLinea = new System.Text.StringBuilder();

            // declaración de linea archivo detalle
            System.Text.StringBuilder sbLinea1 = new System.Text.StringBuilder();

            // Set before the try, so a failure in this call is not turned into an Error state by
            // this method.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Archivos...");
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    // Both readers run on this connection one after the other; the master reader
                    // is disposed before the detail command executes.
                    cnBD.Open();

                    // The code keeps the order start, write lines, finish, register for each
                    // writer.
                    prcHerramientas1.inicializarGeneracionArchivo(sProceso, sNomArchivo, bArchivoBase);
                    prcHerramientas2.inicializarGeneracionArchivo(sProceso, sNomArchivo, bArchivoBase);

                    // Shared by the master and detail loops and never reset, so detail rows
                    // continue the count. With 1,200 master rows, status updates fire at 1, 500
                    // and 1,000, and the first in-loop detail update comes at 1,500.
                    int iRegistro = 0;
                    //Nomina Maestra
                    using (IDbCommand oCmdMNomina = Motor.CrearCommand())
                    {
                        // One row per run, employee, end date, name, account, bank and link. The
                        // LEFT JOIN to SumaIngresosEgresos_VICL keeps only sums whose provenance
                        // is in the group of parameter 1, and the CASE turns missing sums into 0,
                        // so an employee with no matching sums still appears with 0 and 0. The
                        // last column is 'S' when the employee's FechaCambio is on or after the
                        // run's end date, else 'N'. CrearParam is called once per name; later uses
                        // of the same name go through NombreParam.
                        oCmdMNomina.CommandText =
                            " Select LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin FechaNomina, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, " +
                            "sum(CASE WHEN SIE.SumaIngresos IS NULL THEN 0 ELSE SIE.SumaIngresos END) sumaingresos, " +
                            "sum(CASE WHEN SIE.SumaEgresos IS NULL THEN 0 ELSE SIE.SumaEgresos END) sumaegresos, " +
                            "VDe.NumVinculacion, Ban.BancoNit, Case when Emp.FechaCambio >= LBa.FechaFin then 'S' else 'N' end " +
                            " From VinculacionDet_TPP VDe, Empleado_TPP Emp, empleado_vipp ev, LiquidacionBase_TCL LBa " +
                            "LEFT JOIN SumaIngresosEgresos_VICL SIE " +
                            " ON SIE.CodNomina=LBa.CodNomina " +
                            "  And SIE.NumVinculacion=LBa.NumVinculacion " +
                            "  And Exists ( " +
                            "\t Select 'X' From GrupoProcedenciaDet_TCL p" +
                            "\t Where p.CodProcedencia=SIE.CodProcedencia " +
                            "  And p.CodGrupoProcedencia= " + Motor.CrearParam(oCmdMNomina, "Procedencias") +
                            "   )" +
                            "\t LEFT JOIN Banco_TH Ban" +
                            "\tON Ban.CodBanco=LBa.CodBanco" +
                            " Where VDe.NumVinculacion=LBa.NumVinculacion" +
                            " And VDe.VinculacionDet=LBa.VinculacionDet" +
                            " And Emp.CodEmpleado=VDe.CodEmpleado and ev.codempleado=emp.codempleado" +
                            " And Exists (" +
                            " Select * From Liquidacion_TCL Liq" +
                            " Where Liq.CodNomina=LBa.CodNomina" +
                            " And Liq.NumVinculacion=LBa.NumVinculacion" +
                            " And Liq.TipoConcepto in ('I','D','A','P','F')" +
                            " And Exists (" +
                            "\tSelect 'X' From GrupoProcedenciaDet_TCL p" +
                            "\tWhere p.CodProcedencia=Liq.CodProcedencia " +
                            " And p.CodGrupoProcedencia=" + Motor.NombreParam("Procedencias") +
                            "\t))" +
                            " And Exists ( " +
                            " Select 'X' From EsquemaGrupoDet_TCL e " +
                            " Where e.CodEsquema= VDe.CodEsquema " +
                            " And e.CodEsquemaGrupo=" + Motor.CrearParam(oCmdMNomina, "Esquemas") +
                            "\t)" +
                            " And Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=LBa.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(oCmdMNomina, "Liquidacion") +
                            ")" +
                            " group by LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin, ev.empleado, LBa.NumCuenta, " +
                            "Ban.CodSuperBancaria, Ban.BancoNit, VDe.NumVinculacion, Case when Emp.FechaCambio >= LBa.FechaFin then 'S' else 'N' end ";


                        // Parámetros necesarios para la ejecución del comando

                        Motor.ValorParam(oCmdMNomina, "Esquemas", ResultadoParametro(0));
                        // Position 0 is the scheme group, 1 the provenance group and 2 the run
                        // code; every command in this class uses this mapping.
                        Motor.ValorParam(oCmdMNomina, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(oCmdMNomina, "Liquidacion", ResultadoParametro(2));

                        oCmdMNomina.Connection = cnBD;
                        // CommandTimeout is in seconds, so each file query may run up to 1,000
                        // seconds.
                        oCmdMNomina.CommandTimeout = 1000;

                        // Ejecución del comando

                        using (IDataReader rdMaestra = oCmdMNomina.ExecuteReader())
                        {
                            while (rdMaestra.Read())
                            {
                                iRegistro++;
                                // Updates the request on the first row and on every 500th row
                                // rather than on each row.
                                if (iRegistro == 1 || iRegistro % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Maestra...");
                                // Field order matches the mnomina insert column order used by
                                // LlenarTablas: eight query columns, the literal processed flag
                                // 'N', the description 'Nomina ' plus the run code (run 7 gives
                                // 'Nomina 7'), then link, bank tax code and change flag. Every
                                // field, the last included, ends with a comma, so a line holds 13
                                // fields and a trailing comma.
                                sbLinea.Clear();
                                sbLinea.Append(rdMaestra.GetValue(0) + sSeparadorColumnas);
                                sbLinea.Append(rdMaestra.GetValue(1) + sSeparadorColumnas);
                                // The end date is written as the value's default ToString text,
                                // with no explicit format.
                                sbLinea.Append(rdMaestra.GetValue(2) + sSeparadorColumnas);
                                sbLinea.Append(rdMaestra.GetValue(3) + sSeparadorColumnas);
                                sbLinea.Append(rdMaestra.GetValue(4) + sSeparadorColumnas);
                                // A missing bank from the LEFT JOIN comes back as DBNull, which
                                // concatenates as an empty string and leaves an empty field
                                // between commas.
                                sbLinea.Append(rdMaestra.GetValue(5) + sSeparadorColumnas);
                                // Income and deduction sums are written as returned, with no
                                // explicit formatting.
                                sbLinea.Append(rdMaestra.GetValue(6) + sSeparadorColumnas);
                                sbLinea.Append(rdMaestra.GetValue(7) + sSeparadorColumnas);
                                sbLinea.Append("N" + sSeparadorColumnas);
                                sbLinea.Append("Nomina " + rdMaestra.GetValue(0) + sSeparadorColumnas);
                                sbLinea.Append(rdMaestra.GetValue(8) + sSeparadorColumnas);
                                sbLinea.Append(rdMaestra.GetValue(9) + sSeparadorColumnas);
                                sbLinea.Append(rdMaestra.GetValue(10) + sSeparadorColumnas);

                                // ReemplazarCaracteresEspeciales returns the StringBuilder that
                                // replaces sbLinea for the write below.
                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas1.ReemplazarCaracteresEspeciales(sbLinea);

                                // GenerarNodoGuia is handed the reader while it is still on the
                                // current row.
                                prcHerramientas1.GenerarNodoGuia(rdMaestra);
                                // The same true and false arguments are passed for every line of
                                // both files.
                                iNumRegistrosTotales = prcHerramientas1.EscribirLinea(sbLinea, true, false, iNumRegistrosTotales);
                            }
                        }
                    }


                    //Nomina Detallada
                    using (IDbCommand oCmdDNomina = Motor.CrearCommand())
                    {
                        // UNION of a debit half (account from CtaDebito, side 'D') and a credit
                        // half (CtaCredito, side 'C'): a concept with both accounts yields two
                        // rows, one per side, and a concept with neither is left out. Values are
                        // summed per run, employee, concept type, date, third party, cost centre,
                        // account, concept, link, unit, resource, expense and the owner-qualified
                        // usopresupuestotipo_frcl result. The second half refers to the parameters
                        // with NombreParam because the first half created them.
                        oCmdDNomina.CommandText =
                            " Select LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, " +
                            "VDe.CodCentroCosto, Liq.CtaDebito, Liq.CodConcepto, 'D' TipoCuenta, VDe.NumVinculacion, liq.codunidad, liq.codrecurso, liq.codgasto," + Motor.Sql.Owner() + " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion)" +
                            " From Liquidacion_TCL Liq left join Terceros_TCL Ter on Ter.CodTercero = Liq.CodTercero, " +
                            "LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe" +
                            " Where LBa.CodNomina=Liq.CodNomina" +
                            " And LBa.NumVinculacion=Liq.NumVinculacion" +
                            " And VDe.NumVinculacion=LBa.NumVinculacion" +
                            " And VDe.VinculacionDet=LBa.VinculacionDet" +
                            " And Liq.TipoConcepto in ('I','D','A','P','F')" +
                            " And Liq.CtaDebito is not null" +
                            " And Exists (" +
                            " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p" +
                            " Where e.CodEsquema=VDe.CodEsquema" +
                            " And e.CodEsquemaGrupo=" + Motor.CrearParam(oCmdDNomina, "Esquemas") +
                            " And p.CodProcedencia=Liq.CodProcedencia" +
                            " And p.CodGrupoProcedencia=" + Motor.CrearParam(oCmdDNomina, "Procedencias") +
                            ") And Exists (Select * from ProcesoLiquidacion_TCL Lb " +
                            " where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(oCmdDNomina, "Liquidacion") +
                            ")" +
                            " group by LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, " +
                            "Liq.CtaDebito, Liq.CodConcepto, liq.codunidad, liq.codrecurso, liq.codgasto, VDe.NumVinculacion," + Motor.Sql.Owner() + " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion)" +
                            " Union" +
                            " Select LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, " +
                            "VDe.CodCentroCosto, Liq.CtaCredito, Liq.CodConcepto, 'C' TipoCuenta, VDe.NumVinculacion, liq.codunidad, liq.codrecurso, liq.codgasto," + Motor.Sql.Owner() + " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion)" +
                            " From Liquidacion_TCL Liq left join Terceros_TCL Ter on Ter.CodTercero = Liq.CodTercero, " +
                            "LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe" +
                            " Where LBa.CodNomina=Liq.CodNomina" +
                            " And LBa.NumVinculacion=Liq.NumVinculacion" +
                            " And VDe.NumVinculacion=LBa.NumVinculacion" +
                            " And VDe.VinculacionDet=LBa.VinculacionDet" +
                            " And Liq.TipoConcepto in ('I','D','A','P','F')" +
                            " And Liq.CtaCredito is not null" +
                            " And Exists (" +
                            " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p" +
                            " Where e.CodEsquema=VDe.CodEsquema" +
                            " And e.CodEsquemaGrupo=" + Motor.NombreParam("Esquemas") +
                            " And p.CodProcedencia=Liq.CodProcedencia" +
                            " And p.CodGrupoProcedencia=" + Motor.NombreParam("Procedencias") +
                            ") And Exists (Select * from ProcesoLiquidacion_TCL Lb " +
                            "where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' " +
                            "and Lb.CodNomina=" + Motor.NombreParam("Liquidacion") +
                            ")" +
                            " group by LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, " +
                            "Liq.CtaCredito, Liq.CodConcepto, liq.codunidad, liq.codrecurso, liq.codgasto, VDe.NumVinculacion," + Motor.Sql.Owner() + " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion)";


                        // Parámetros necesarios para la ejecución del comando

                        Motor.ValorParam(oCmdDNomina, "Esquemas", ResultadoParametro(0));
                        Motor.ValorParam(oCmdDNomina, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(oCmdDNomina, "Liquidacion", ResultadoParametro(2));

                        // Same 1,000-second timeout as the master query.
                        oCmdDNomina.Connection = cnBD;
                        oCmdDNomina.CommandTimeout = 1000;
                        // Ejecución del comando
                        using (IDataReader rdDetalle = oCmdDNomina.ExecuteReader())
                        {
                            // Set once before the loop so the phase change shows even when the
                            // shared count never reaches an update point during the detail rows.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Detalle...");
                            while (rdDetalle.Read())
                            {
                                iRegistro++;
                                if (iRegistro == 1 || iRegistro % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Detalle...");
                                // Detail line: the first 11 query columns, a literal 0, four empty
                                // fields, then the last five query columns, 21 comma-terminated
                                // fields in all. A row with no third party gives empty Nit and
                                // name fields, since DBNull concatenates as an empty string.
                                sbLinea1.Clear();
                                sbLinea1.Append(rdDetalle.GetValue(0) + sSeparadorColumnas);
                                sbLinea1.Append(rdDetalle.GetValue(1) + sSeparadorColumnas);
                                sbLinea1.Append(rdDetalle.GetValue(2) + sSeparadorColumnas);
                                sbLinea1.Append(rdDetalle.GetValue(3) + sSeparadorColumnas);
                                sbLinea1.Append(rdDetalle.GetValue(4) + sSeparadorColumnas);
                                sbLinea1.Append(rdDetalle.GetValue(5) + sSeparadorColumnas);
                                sbLinea1.Append(rdDetalle.GetValue(6) + sSeparadorColumnas);
                                sbLinea1.Append(rdDetalle.GetValue(7) + sSeparadorColumnas);
                                // GetValue(8) is the debit or credit account, depending on which
                                // half of the UNION produced the row, and GetValue(10) tells which
                                // ('D' or 'C').
                                sbLinea1.Append(rdDetalle.GetValue(8) + sSeparadorColumnas);
                                sbLinea1.Append(rdDetalle.GetValue(9) + sSeparadorColumnas);
                                sbLinea1.Append(rdDetalle.GetValue(10) + sSeparadorColumnas);
                                // '0' followed by five separators closes the 0 field and four
                                // empty ones.
                                sbLinea1.Append("0" + sSeparadorColumnas + sSeparadorColumnas + sSeparadorColumnas + sSeparadorColumnas + sSeparadorColumnas);
                                sbLinea1.Append(rdDetalle.GetValue(11) + sSeparadorColumnas);
                                sbLinea1.Append(rdDetalle.GetValue(12) + sSeparadorColumnas);
                                sbLinea1.Append(rdDetalle.GetValue(13) + sSeparadorColumnas);
                                sbLinea1.Append(rdDetalle.GetValue(14) + sSeparadorColumnas);
                                // GetValue(15) is the usopresupuestotipo_frcl result for the row's
                                // run and link.
                                sbLinea1.Append(rdDetalle.GetValue(15) + sSeparadorColumnas);
                                

                                // Same optional character replacement as the master loop, through
                                // the detail writer.
                                if (bCterEspeciales)
                                    sbLinea1 = prcHerramientas2.ReemplazarCaracteresEspeciales(sbLinea1);

                                prcHerramientas2.GenerarNodoGuia(rdDetalle);
                                // Continues the running count left by the master loop.
                                iNumRegistrosTotales = prcHerramientas2.EscribirLinea(sbLinea1, true, false, iNumRegistrosTotales);
                            }
                        }
                    }

                    // Both files are finished before either is registered; the codes DATO1/BASE1
                    // and DATO2/BASE2 keep the master and detail files apart under the same
                    // request.
                    prcHerramientas1.TerminarGeneracionArchivo();
                    prcHerramientas2.TerminarGeneracionArchivo();
                    prcHerramientas1.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "TXT", "DATO1", "BASE1");
                    prcHerramientas2.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "TXT", "DATO2", "BASE2");
                    // Reached only when both queries and all writes succeed; otherwise the request
                    // ends in Error with the full exception text.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Generacion de Archivos Terminado");
                }
            }
            catch (Exception ex)
            {
                // The catch covers the whole connection block, so a failure in the detail query
                // after master lines were written still ends in Error.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
        }

        /// <summary>
        /// Deletes every mnomina and dnomina row whose tipo_nomina equals parameter 2, the run
        /// code, in two separate commands on one connection, then marks the request Terminado.
        /// Errors are recorded on the request and not rethrown.
        /// </summary>
        public void BorrarTablas()
        {
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Examinando Datos...");
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    // Borrado Maestra

                    using (IDbCommand oCmdMNomina = Motor.CrearCommand(cnBD))
                    {
                        // Master rows for the run are deleted before detail rows.
                        oCmdMNomina.CommandText =
                            " delete from mnomina where tipo_nomina=" + Motor.CrearParam(oCmdMNomina, "Liquidacion")
                            ;
                        // Each command declares its own Liquidacion parameter, so the value is set
                        // on each.
                        Motor.ValorParam(oCmdMNomina, "Liquidacion", ResultadoParametro(2));
                        Motor.EjecutarNoQuery(oCmdMNomina);
                    }

                    // Borrado Detalle

                    using (IDbCommand oCmdDNomina = Motor.CrearCommand(cnBD))
                    {
                        oCmdDNomina.CommandText =
                            " delete from dnomina where tipo_nomina=" + Motor.CrearParam(oCmdDNomina, "Liquidacion");
                        Motor.ValorParam(oCmdDNomina, "Liquidacion", ResultadoParametro(2));
                        Motor.EjecutarNoQuery(oCmdDNomina);
                    }
                    // When called from Ejecutar with action 1, LlenarTablas sets the state back to
                    // Proceso right after this.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Examinacion Terminada");
                }

            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Runs on success and failure; closes the connection held in cnBD only when it
                // reports Open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }




        /// <summary>
        /// Llenado de las tablas MNOMINA y DNOMINA.
        /// </summary>
        public void LlenarTablas()
        {
            // Inserts the same master and detail selections that GenerarArchivos writes to files,
            // straight from SELECT into mnomina and dnomina, so no rows pass through this process.
            // Errors are recorded on the request and not rethrown.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tablas...");

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    // Inserción Maestra
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Maestra...");
                    // The master insert runs before the detail insert, on the same connection.
                    using (IDbCommand oCmdMNomina = Motor.CrearCommand(cnBD))
                    {
                        // Same selection as the master file query, with 'N' for procesado and the
                        // description built in SQL with the engine's concatenation operator from
                        // Motor.Sql.Concat(). The extra NOT EXISTS skips any employee who already
                        // has an mnomina row for this run, so repeating the call without
                        // BorrarTablas adds only employees missing so far. Example: if an employee
                        // already has a row for run 7, a second call inserts nothing for them even
                        // if their sums changed.
                        oCmdMNomina.CommandText =
                            " insert into mnomina(tipo_nomina,nit_funcionario,fecha_nomina,nom_funcionario,cta_corriente_f,cod_banco_f,total_devengado,total_descuentos,procesado,descripcion,numvinculacion,nit_banco,cambio)" +
                            " select LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin FechaNomina, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, " +
                            "sum(CASE WHEN SIE.SumaIngresos IS NULL THEN 0 ELSE SIE.SumaIngresos END) sumaingresos, sum(CASE WHEN SIE.SumaEgresos IS NULL THEN 0 ELSE SIE.SumaEgresos END) sumaegresos, 'N','Nomina ' " + Motor.Sql.Concat() + " lba.codnomina, VDe.NumVinculacion, Ban.BancoNit, Case when Emp.FechaCambio >= LBa.FechaFin then 'S' else 'N' end " +
                            " From VinculacionDet_TPP VDe, Empleado_TPP Emp, empleado_vipp ev, LiquidacionBase_TCL LBa " +
                            "LEFT JOIN SumaIngresosEgresos_VICL SIE " +
                            " ON SIE.CodNomina=LBa.CodNomina " +
                            "  And SIE.NumVinculacion=LBa.NumVinculacion " +
                            "  And Exists ( " +
                            "\t Select 'X' From GrupoProcedenciaDet_TCL p" +
                            "\t Where p.CodProcedencia=SIE.CodProcedencia " +

                            "  And p.CodGrupoProcedencia= " + Motor.CrearParam(oCmdMNomina, "Procedencias") +
                            "   )" +
                            "\t LEFT JOIN Banco_TH Ban" +
                            "\tON Ban.CodBanco=LBa.CodBanco" +
                            " Where VDe.NumVinculacion=LBa.NumVinculacion" +
                            " And VDe.VinculacionDet=LBa.VinculacionDet" +
                            " And Emp.CodEmpleado=VDe.CodEmpleado and ev.codempleado=emp.codempleado" +
                            " And Exists (" +
                            " Select * From Liquidacion_TCL Liq" +
                            " Where Liq.CodNomina=LBa.CodNomina" +
                            " And Liq.NumVinculacion=LBa.NumVinculacion" +
                            " And Liq.TipoConcepto in ('I','D','A','P','F')" +
                            " And Exists (" +
                            "\tSelect 'X' From GrupoProcedenciaDet_TCL p" +
                            "\tWhere p.CodProcedencia=Liq.CodProcedencia " +
                            " And p.CodGrupoProcedencia=" + Motor.NombreParam("Procedencias") +
                            "\t))" +
                            " And Exists ( " +
                            " Select 'X' From EsquemaGrupoDet_TCL e " +
                            " Where e.CodEsquema= VDe.CodEsquema " +
                            " And e.CodEsquemaGrupo=" + Motor.CrearParam(oCmdMNomina, "Esquemas") +
                            "\t)" +
                            " And Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=LBa.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(oCmdMNomina, "Liquidacion") +
                            ")" +
                            " And not Exists ( " +
                            " Select 'X' From mnomina mn " +
                            " Where mn.tipo_nomina =" + Motor.NombreParam("Liquidacion") +
                            "\tAND mn.nit_Funcionario = emp.codempleado" +
                            "\t)" +
                            " group by LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin, ev.empleado, LBa.NumCuenta, " +
                            "Ban.CodSuperBancaria, Ban.BancoNit, VDe.NumVinculacion, Case when Emp.FechaCambio >= LBa.FechaFin then 'S' else 'N' end ";


                        // Parámetros necesarios para la ejecución del comando

                        Motor.ValorParam(oCmdMNomina, "Esquemas", ResultadoParametro(0));
                        Motor.ValorParam(oCmdMNomina, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(oCmdMNomina, "Liquidacion", ResultadoParametro(2));

                        oCmdMNomina.Connection = cnBD;
                        // Timeout is 8,000 seconds here, against 1,000 for the file queries.
                        oCmdMNomina.CommandTimeout = 8000;

                        // Ejecución del comando
                        Motor.EjecutarNoQuery(oCmdMNomina);

                    }

                    // Detail insert: the same debit/credit UNION as the detail file, with the
                    // account in cod_cta, CodConcepto in par_cta and liq.CLASECONCEPTO added both
                    // to the output and to the grouping. The existence check is per employee, not
                    // per concept: once an employee has any dnomina row for the run, none of their
                    // detail rows are added.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Detalle...");

                    //Nomina Detallada
                    using (IDbCommand oCmdDNomina = Motor.CrearCommand(cnBD))
                    {
                        // tipo_nomina receives CodNomina, db_cr receives 'D' or 'C', and base_grv
                        // is always 0. Both halves skip employees who already have dnomina rows
                        // for this run.
                        oCmdDNomina.CommandText =
                            " insert into dnomina(tipo_nomina ,nit_funcionario,tipo,valor,fecha,nit_tercero,nom_tercero,centro_costos,cod_cta,par_cta,db_cr, base_grv,numvinculacion,cod_unidad,cod_recurso,cod_gasto,codpresupuesto,claseconcepto)" +
                            " select LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, " +
                            "VDe.CodCentroCosto, Liq.CtaDebito, Liq.CodConcepto, 'D' TipoCuenta, 0, VDe.NumVinculacion, liq.codunidad, liq.codrecurso, liq.codgasto," + Motor.Sql.Owner() + " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.CLASECONCEPTO" +
                            " From LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, " +
                            "Liquidacion_TCL Liq " +

                            "LEFT JOIN Terceros_TCL Ter " +
                            " ON Ter.CodTercero= Liq.CodTercero" +

                            " Where LBa.CodNomina=Liq.CodNomina" +
                            " And LBa.NumVinculacion=Liq.NumVinculacion" +
                            " And VDe.NumVinculacion=LBa.NumVinculacion" +
                            " And VDe.VinculacionDet=LBa.VinculacionDet" +
                            " And Liq.TipoConcepto in ('I','D','A','P','F')" +
                            " And Liq.CtaDebito is not null" +
                            " And Exists (" +
                            " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p" +
                            " Where e.CodEsquema=VDe.CodEsquema" +
                            " And e.CodEsquemaGrupo=" + Motor.CrearParam(oCmdDNomina, "Esquemas") +
                            " And p.CodProcedencia=Liq.CodProcedencia" +
                            " And p.CodGrupoProcedencia=" + Motor.CrearParam(oCmdDNomina, "Procedencias") +
                            ") And Exists (Select * from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(oCmdDNomina, "Liquidacion") +
                            ")" +
                            " And not Exists ( " +
                            " Select 'X' From dnomina dn " +
                            " Where dn.tipo_nomina =" + Motor.NombreParam("Liquidacion") +
                            "\tAND dn.nit_Funcionario = Vde.codempleado" +
                            "\t)" +
                            " group by LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, " +
                            "Liq.CtaDebito, Liq.CodConcepto, liq.codunidad, liq.codrecurso, liq.codgasto, VDe.NumVinculacion," + Motor.Sql.Owner() + " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.CLASECONCEPTO" +
                            " Union" +
                            " Select LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, " +
                            "VDe.CodCentroCosto, Liq.CtaCredito, Liq.CodConcepto, 'C' TipoCuenta, 0, VDe.NumVinculacion, liq.codunidad, liq.codrecurso, liq.codgasto," + Motor.Sql.Owner() + " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.CLASECONCEPTO" +
                            " From LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, " +
                            "Liquidacion_TCL Liq " +
                            "LEFT JOIN Terceros_TCL Ter " +
                            " ON Ter.CodTercero= Liq.CodTercero" +
                            " Where LBa.CodNomina=Liq.CodNomina" +
                            " And LBa.NumVinculacion=Liq.NumVinculacion" +
                            " And VDe.NumVinculacion=LBa.NumVinculacion" +
                            " And VDe.VinculacionDet=LBa.VinculacionDet " +
                            " And Liq.TipoConcepto in ('I','D','A','P','F')" +
                            " And Liq.CtaCredito is not null" +
                            " And Exists (" +
                            " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p" +
                            " Where e.CodEsquema=VDe.CodEsquema" +
                            " And e.CodEsquemaGrupo=" + Motor.NombreParam("Esquemas") +
                            " And p.CodProcedencia=Liq.CodProcedencia" +
                            " And p.CodGrupoProcedencia=" + Motor.NombreParam("Procedencias") +
                            ") And Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.NombreParam("Liquidacion") +
                            ")" +
                            " And not Exists ( " +
                            " Select 'X' From dnomina dn " +
                            " Where dn.tipo_nomina =" + Motor.NombreParam("Liquidacion") +
                            "\tAND dn.nit_Funcionario = Vde.codempleado" +
                            "\t)" +
                            " group by LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, " +
                            "Liq.CtaCredito, Liq.CodConcepto, liq.codunidad, liq.codrecurso, liq.codgasto, VDe.NumVinculacion," + Motor.Sql.Owner() + " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.CLASECONCEPTO";

                        // Parámetros necesarios para la ejecución del comando
                        Motor.ValorParam(oCmdDNomina, "Esquemas", ResultadoParametro(0));
                        Motor.ValorParam(oCmdDNomina, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(oCmdDNomina, "Liquidacion", ResultadoParametro(2));

                        oCmdDNomina.Connection = cnBD;
                        oCmdDNomina.CommandTimeout = 8000;
                        // Ejecución del comando
                        Motor.EjecutarNoQuery(oCmdDNomina);
                    }
                    // Marked Terminado only after both inserts return.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Insercion de Tablas Terminado");
                }
            }
            catch (Exception ex)
            {
                // As in the other methods, the error is logged and stored on the request; callers
                // such as Ejecutar see a normal return.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Same close-if-open check as in BorrarTablas.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Metodo para inicializar los datos necesarios para la ejecucion de la aplicacion.
        /// </summary>
        /// <param name="ParamXML">XML con los parametros pasados al reporte.</param>
        /// <param name="pCodPeticion">Codigo de la peticion.</param>
        /// <param name="CterEspeciales">Opcion maicara para saber si se deben reemplazar caracteres especiales</param>
        /// <param name="ArchivoBase">Opcion maicara para saber si se genera el archivo base</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Must run before Ejecutar: it stores the parameter XML that every ResultadoParametro
            // call parses and the request code that every status update uses.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            // GenerarArchivos reads these fields, copied from the arguments, not the parameters
            // themselves.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Instaciar al componente de Peticion en BD, para guardar estados
            bdPeticion = new PeticionBD(Motor);

            //Iniciando
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }



        /// <summary>
        /// Retorna el parámetro en la posición especificada
        /// </summary>
        /// <param name="iIndex">Índice del parámetro a evaluar</param>
        /// <returns>(Object) Devuelve genérico, debe evaluarse el valor retornado</returns>
        private Object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            Object resultado;
            string sTipoDato;

            /*Leer el XML de parametros*/
            XmlDocument doc = new XmlDocument();
            // The whole XML is parsed again on every call; a file run parses it eight times, for
            // parameters 3 and 4 in Ejecutar and 0, 1 and 2 for each of its two queries.
            doc.LoadXml(sParamXML);

            // Uses the first PeticionReporte element in the document; its Params child lists Param
            // nodes in positional order, and iIndex picks by position, not by Cod.
            XmlNode peticionNodo = doc.GetElementsByTagName("PeticionReporte")[0];
            // XmlNodeList's indexer returns null past the last node, so an index beyond the listed
            // parameters fails with a NullReferenceException on the next line.
            XmlNode nParametro = peticionNodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must be decimal text or decimal.Parse throws before Valor is read.
            iCod = decimal.Parse(nParametro.SelectSingleNode("Cod").InnerText);
            sTipoDato = nParametro.SelectSingleNode("TipoDato").InnerText.ToString();

            // 'F' marks a date: Valor is parsed with the yyyy/MM/dd pattern and a null provider,
            // meaning the current culture, where '/' stands for that culture's date separator. Any
            // other type code returns Valor as a string, so callers convert it themselves, as
            // Ejecutar does with int.Parse.
            if (sTipoDato == "F")
                resultado = DateTime.ParseExact(nParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                resultado = nParametro.SelectSingleNode("Valor").InnerText.ToString();

            // The result is a DateTime for 'F' and a string otherwise; the query methods pass it
            // to ValorParam as is.
            return resultado;
        }
    }
}
