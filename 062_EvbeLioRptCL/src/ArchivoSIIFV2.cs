/*
 * Builds a semicolon-separated plain-text payroll file for one report request, choosing one of
 * three layouts by the numeric value of request parameter 4. Inicializar must run first: it stores
 * the request's XML, request code and flags, which Ejecutar reads back through ResultadoParametro.
 * Layout 1 writes one line per employee and bank account and also refills EmpleadoSecuencia_TH
 * with each employee's line number. Layouts 2 and 3 join that table, so the sequence numbers they
 * print are whatever layout 1 last stored. Rows pass through HerramientasReportes to be written,
 * and the request state is updated from start to finish or error.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;

using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Plain-file generator run for one request; implements IArchivosPLanos and gets its database
    /// engine (Motor) from BaseBD.
    /// </summary>
    class ArchivoSIIFV2 : BaseBD, IArchivosPLanos
    {

        #region Propiedades

        /// <summary>
        /// Helper that owns the output file: start, write each line, finish and store it.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        /// <summary>
        /// Never read by the methods in this class.
        /// </summary>
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Built once in the constructor and reused for every inserted row; only its two parameter
        /// values change per row.
        /// </summary>
        private IDbCommand dcInsEmpleadoSecuencia;
        private IDbCommand dcDelEmpleadoSecuencia;

        /// <summary>
        /// Request state, set by Inicializar and read by Ejecutar and ResultadoParametro.
        /// </summary>
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        /// <summary>
        /// Parameter XML of the request; left empty, XmlDocument.LoadXml throws, so every
        /// ResultadoParametro call fails until Inicializar has run.
        /// </summary>
        private string sParamXML = "";

        #endregion Propiedades

        #region Constructores

        /// <summary>
        /// Creates the helpers and prepares the delete and insert commands for EmpleadoSecuencia_TH
        /// on a connection made here.
        /// </summary>
        public ArchivoSIIFV2(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
            cnBD = Motor.CrearConnection();
            dcInsEmpleadoSecuencia = Motor.CrearCommand(cnBD);
            dcDelEmpleadoSecuencia = Motor.CrearCommand(cnBD);
            // No WHERE clause: every row of the table is removed before layout 1 numbers employees
            // again.
            dcDelEmpleadoSecuencia.CommandText = "Delete From EmpleadoSecuencia_TH ";
            // Values go in table column order: employee code first, then sequence number.
            dcInsEmpleadoSecuencia.CommandText = "Insert Into EmpleadoSecuencia_TH values ("
                                               + Motor.CrearParam(dcInsEmpleadoSecuencia, "CodEmpleado") + ","
                                                + Motor.CrearParam(dcInsEmpleadoSecuencia, "Secuencia") + ")";
        }
        #endregion Constructores


        #region Interfaz IArchivosPlanos

        /// <summary>
        /// The argument is ignored; the call goes straight to the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole generation; any exception is caught below, so callers learn the outcome
        /// only from the request state.
        /// </summary>
        public void Ejecutar()
        {
            string sTipoArchivoSIIF = "ArchivoSIIF";
            string sNombreArchivo = "ArchivoSIIF";
            string sSeparador = ";";
            string sFileID = "";
            // Line counter handed to EscribirLinea and replaced by the value it returns, so
            // numbering carries across all written lines.
            long iNumeroLinea = 0;
            // Rows read so far; drives the progress messages.
            decimal Fila;
            Fila = 0;
            decimal TotlaIngreso;
            TotlaIngreso = 0;
            decimal TotlaDescuento;
            TotlaDescuento = 0;
            decimal TotlaNeto;
            TotlaNeto = 0;
            decimal Valor;
            Valor = 0;
            decimal Valor2;
            Valor2 = 0;
            int InformacionBanco = 0;
            // Line number given to each employee in layout 1, starting at 1.
            int iSecuencia = 0;
            StringBuilder sbArchivo = new StringBuilder();
            IDbCommand dcDetalle;
            IDataReader drDatos;

            IDbCommand dcDetalle1;
            IDataReader drDatos1;

            IDbCommand dcDetalle2;
            IDataReader drDatos2;
            try
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

                // Opens a new connection and stores it in the field; the detail commands below are
                // created on this connection and it is disposed when the block ends.
                using (this.cnBD = Motor.CrearConnection())
                {
                    #region Proceso

                    this.cnBD.Open();

                    // Must precede every EscribirLinea call, since it starts the file that each
                    // line is written to.
                    prcHerramientas.inicializarGeneracionArchivo(sTipoArchivoSIIF, sNombreArchivo, bArchivoBase);

                    // int.Parse throws on a non-numeric value, which sends the run to the catch
                    // block and marks the request as failed.
                    InformacionBanco = int.Parse(ResultadoParametro(4).ToString()); //4 es el parametro de informacion-tab

                    // Values 1, 2 and 3 select a layout; any other value runs no query, yet the
                    // steps after the layouts still finish and store a file with no lines.
                    if (InformacionBanco == 1)
                        // Empleados-Banco
                    {
                        // Cleared before the numbering starts so each employee gets exactly one
                        // sequence from this run.
                        Motor.EjecutarNoQuery(dcDelEmpleadoSecuencia);
                        using (dcDetalle = Motor.CrearCommand(cnBD))
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");


                            // Sums income, deductions and net per employee and bank account for
                            // the chosen payroll, filtered by cost-centre pattern (LIKE), scheme
                            // group, origin group and an inclusive area range; document and
                            // account types pass through AliasNumero_FRTH. Sorting by employee
                            // code fixes the order of the sequence numbers.
                            dcDetalle.CommandText = " SELECT  e.codempleado, "
                                                  + Motor.Sql.Owner() + "  AliasNumero_FRTH('SIIFTIPODOC',e.CodTipoDocumento) AS TipoDoc, "
                                                  + " e.numdocumento, "
                                                  + " 'AC' AS MedioPago  , "
                                                  + " '01' AS TipoEntidad, "
                                                  + " b.banconit, "
                                                  + Motor.Sql.Owner() + "  AliasNumero_FRTH('SIIFTIPOCUEN',lb.tipocuenta) AS TipoCuenta, "
                                                  + " lb.numcuenta, "
                                                  + " SUM(s.SUMaingresos) AS ingresos, "
                                                  + " SUM(s.SUMaegresos)  AS deducciones, "
                                                  + " SUM(s.SUMaingresos)-SUM(s.SUMaegresos) AS neto "
                                                  + " FROM "
                                                  + " empleado_tpp e, "
                                                  + " banco_th b, "
                                                  + " SUMIngresosEgresos_VICL s, "
                                                  + " liquidacionbase_tcl lb, "
                                                  + " vinculaciondet_tpp vd "
                                                  + " WHERE "
                                                  + "  lb.codbanco = b.codbanco "
                                                  + " AND s.numvinculacion = lb.numvinculacion "
                                                  + " AND s.codnomina = lb.codnomina "
                                                  + " AND " + Motor.CrearParam(dcDetalle, "Informacion") + " = 1"
                                                  + " AND lb.codnomina = " + Motor.CrearParam(dcDetalle, "Liquidacion")
                                                  + " AND vd.codempleado = e.codempleado "
                                                  + " AND vd.numvinculacion = lb.numvinculacion "
                                                  + " AND vd.vinculaciondet = lb.vinculaciondet "
                                                  + " AND vd.CodCentroCosto LIKE " + Motor.CrearParam(dcDetalle, "CentroCosto")
                                                  + " AND EXISTS( "
                                                  + " SELECT 'X' FROM EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp "
                                                  + " WHERE eg.CodEsquema = vd.CodEsquema "
                                                  + " AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcDetalle, "Esquemas") 
                                                  + " AND gp.CodGrupoProcedencia = " + Motor.CrearParam(dcDetalle, "Procedencias")
                                                  + " AND s.codprocedencia = gp.codprocedencia " 
                                                  + "  ) and vd.codarea Between " + Motor.CrearParam(dcDetalle, "AreaIni") + " And " + Motor.CrearParam(dcDetalle, "AreaFin")
                                                  + " GROUP BY "
                                                  + " e.codempleado, "
                                                  + Motor.Sql.Owner() + "  AliasNumero_FRTH('SIIFTIPODOC',e.CodTipoDocumento), "
                                                  + " e.numdocumento, "
                                                  + " b.banconit, "
                                                  + Motor.Sql.Owner() + "  AliasNumero_FRTH('SIIFTIPOCUEN',lb.tipocuenta), "
                                                  + " lb.numcuenta "
                                                  + " ORDER BY e.codempleado";

                            // CommandTimeout is in seconds, so the query may run for about sixteen
                            // minutes.
                            dcDetalle.CommandTimeout = 1000;

                            // Parameter index map shared by all three layouts: 0 payroll, 1 scheme
                            // group, 2 origin group, 3 cost centre, 4 layout, 6 and 7 area bounds;
                            // index 5 is read only by layout 2.
                            Motor.ValorParam(dcDetalle, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(dcDetalle, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(dcDetalle, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(dcDetalle, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(dcDetalle, "Informacion", ResultadoParametro(4));
                            Motor.ValorParam(dcDetalle, "AreaIni", ResultadoParametro(6));
                            Motor.ValorParam(dcDetalle, "AreaFin", ResultadoParametro(7));

                            dcDetalle.CommandTimeout = 1000;
                            using (drDatos = dcDetalle.ExecuteReader())
                            {
                                // Read once before the loop, so every line in this layout carries
                                // the same employer value.
                                String codigoEmpleador = Motor.LeerConfiguracion(6072, "11");
                                while (drDatos.Read())
                                {
                                    Fila++;

                                    // Progress is posted on the first row and every 500th, e.g.
                                    // rows 1, 500, 1000, to limit state updates.
                                    if (Fila == 1 || Fila % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Fila.ToString());

                                    // Decimal.Truncate drops the fraction without rounding:
                                    // 1234.99 becomes 1234 and -5.7 becomes -5; the text ",00"
                                    // added later then gives "1234,00".
                                    TotlaIngreso = decimal.Parse(drDatos.GetValue(8).ToString());
                                    TotlaIngreso = decimal.Truncate(TotlaIngreso);
                                    TotlaDescuento = decimal.Parse(drDatos.GetValue(9).ToString());
                                    TotlaDescuento = decimal.Truncate(TotlaDescuento);
                                    TotlaNeto = decimal.Parse(drDatos.GetValue(10).ToString());
                                    TotlaNeto = decimal.Truncate(TotlaNeto);

                                    // The builder is reused; clearing it stops the previous row's
                                    // text from leaking into this line.
                                    sbArchivo.Clear();
                                    if (InformacionBanco == 1)
                                    {
                                        // Line layout: sequence; document type; document number;
                                        // AC; 01; bank NIT; account type; account number;
                                        // employer; income,00; deductions,00; net,00.
                                        iSecuencia++;
                                        sbArchivo.Append(iSecuencia.ToString() + sSeparador);
                                        sbArchivo.Append(drDatos.GetValue(1).ToString() + sSeparador);
                                        sbArchivo.Append(drDatos.GetValue(2).ToString() + sSeparador);
                                        sbArchivo.Append(drDatos.GetValue(3).ToString() + sSeparador);
                                        sbArchivo.Append(drDatos.GetValue(4).ToString() + sSeparador);
                                        sbArchivo.Append(drDatos.GetValue(5).ToString() + sSeparador);
                                        sbArchivo.Append(drDatos.GetValue(6).ToString() + sSeparador);
                                        sbArchivo.Append(drDatos.GetValue(7).ToString() + sSeparador);
                                        sbArchivo.Append(codigoEmpleador + sSeparador);
                                        sbArchivo.Append(TotlaIngreso.ToString()+ ",00" + sSeparador);
                                        sbArchivo.Append(TotlaDescuento.ToString() + ",00"+ sSeparador);
                                        sbArchivo.Append(TotlaNeto.ToString()+ ",00");

                                        Valor = drDatos.GetDecimal(0);
                                        // Records which sequence number this employee got, so
                                        // layouts 2 and 3 can print the same number through their
                                        // join on EmpleadoSecuencia_TH.
                                        Motor.ValorParam(dcInsEmpleadoSecuencia, "CodEmpleado", drDatos.GetValue(0).ToString());
                                        Motor.ValorParam(dcInsEmpleadoSecuencia, "Secuencia", iSecuencia);

                                        Motor.EjecutarNoQuery(dcInsEmpleadoSecuencia);
                                    }

                                    // The builder is swapped for whatever the helper returns, so
                                    // use the returned instance from here on.
                                    if (bCterEspeciales)
                                        sbArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(sbArchivo);

                                    // The guide node is built from the reader's current row, so it
                                    // must be called before Read moves to the next row.
                                    prcHerramientas.GenerarNodoGuia(drDatos);
                                    iNumeroLinea = prcHerramientas.EscribirLinea(sbArchivo, true, false, iNumeroLinea);
                                }
                            }
                        }
                        //Constante 11 empleador

                    }
                    ////*******************************************************************//////
                    if (InformacionBanco == 2)
                        // Empleados
                    {
                        using (dcDetalle1 = Motor.CrearCommand(cnBD))
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");

                            // Sums income concepts (tipoconcepto 'I') with a budget account per
                            // employee and account, under the same filters as layout 1. The inner
                            // join on empleadosecuencia_th drops employees that are not in that
                            // table.
                            dcDetalle1.CommandText = " SELECT "
                                                   + " e.codempleado, "
                                                   + " c.codcuentapresupuestal AS conceptoorigen, "
                                                   + " SUM(l.valor) AS conceptovalor, "
                                                   + " s.secuencia "
                                                   + " FROM "
                                                   + " empleado_tpp e, liquidacionbase_tcl lb, cuentapresupuestal_tcl c, liquidacion_tcl l, vinculaciondet_tpp vd, empleadosecuencia_th s "
                                                   + " WHERE "
                                                   + " l.codnomina = lb.codnomina "
                                                   + " AND e.codempleado = l.codempleado "
                                                   + " AND lb.numvinculacion = l.numvinculacion "
                                                   + " AND c.codcuentapresupuestal = l.codgasto "
                                                   + " AND l.codgasto IS NOT NULL"
                                                   + " AND l.codnomina = " + Motor.CrearParam(dcDetalle1, "Liquidacion")
                                                   + " AND " + Motor.CrearParam(dcDetalle1, "Informacion") + " = 2"
                                                   + " AND vd.codempleado = e.codempleado "
                                                   + " AND vd.numvinculacion = l.numvinculacion"
                                                   + " AND vd.numvinculacion = lb.numvinculacion"
                                                   + " AND vd.vinculaciondet = l.vinculaciondet "
                                                   + " AND vd.CodCentroCosto LIKE " + Motor.CrearParam(dcDetalle1, "CentroCosto")
                                                   + " AND EXISTS( "
                                                   + " SELECT 'X' FROM EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp "
                                                   + " WHERE eg.CodEsquema = vd.CodEsquema "
                                                   + " AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcDetalle1, "Esquemas")
                                                   + " AND gp.CodGrupoProcedencia = " + Motor.CrearParam(dcDetalle1, "Procedencias")
                                                   + " AND l.codprocedencia = gp.codprocedencia " 
                                                   + " ) and s.codempleado = vd.codempleado and l.tipoconcepto= 'I' "
                                                   + " and vd.codarea Between " + Motor.CrearParam(dcDetalle1, "AreaIni") + " And " + Motor.CrearParam(dcDetalle1, "AreaFin")
                                                   + " GROUP BY e.codempleado, c.codcuentapresupuestal, e.numdocumento, s.secuencia ORDER BY e.codempleado";

                            dcDetalle1.CommandTimeout = 1000;

                            Motor.ValorParam(dcDetalle1, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(dcDetalle1, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(dcDetalle1, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(dcDetalle1, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(dcDetalle1, "Informacion", ResultadoParametro(4));
                            Motor.ValorParam(dcDetalle1, "AreaIni", ResultadoParametro(6));
                            Motor.ValorParam(dcDetalle1, "AreaFin", ResultadoParametro(7));
                            
                            dcDetalle1.CommandTimeout = 1000;
                            using (drDatos1 = dcDetalle1.ExecuteReader())
                            {
                                while (drDatos1.Read())
                                {
                                    Fila++;

                                    if (Fila == 1 || Fila % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Fila.ToString());

                                    // Truncated like layout 1: a total of 80000.75 is written as
                                    // "80000,00".
                                    Valor = decimal.Parse(drDatos1.GetValue(2).ToString());
                                    Valor = decimal.Truncate(Valor);
                                    // Index 5 is re-read from the XML on every row; each call
                                    // parses the whole XML again.
                                    sFileID = ResultadoParametro(5).ToString();

                                    sbArchivo.Clear();
                                    if (InformacionBanco == 2)
                                    {
                                        // Line layout: sequence; parameter 5 value; budget
                                        // account; value,00.
                                        sbArchivo.Append(drDatos1.GetValue(3).ToString() + sSeparador);
                                        sbArchivo.Append(sFileID + sSeparador);
                                        // Dots are stripped from the account code, e.g. "2.1.3"
                                        // becomes "213".
                                        sbArchivo.Append(drDatos1.GetValue(1).ToString().Replace(".","") + sSeparador);
                                        sbArchivo.Append(Valor.ToString()+ ",00");
                                    }

                                    if (bCterEspeciales)
                                        sbArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(sbArchivo);

                                    prcHerramientas.GenerarNodoGuia(drDatos1);
                                    iNumeroLinea = prcHerramientas.EscribirLinea(sbArchivo, true, false, iNumeroLinea);
                                }
                            }
                        }
                    }


                    ////*******************************************************************//////
                    if (InformacionBanco == 3)
                        // Deducciones
                    {
                        using (dcDetalle2 = Motor.CrearCommand(cnBD))
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                            // Sums deduction concepts (tipoconcepto 'D') per employee, deduction
                            // code and third party. The code comes from the public or private
                            // alias map depending on t.publica; with no matching third party (LEFT
                            // JOIN) the CASE takes the private map. Subquery L3 sums two
                            // configured concepts per contract line as BaseGravable and Tarifa,
                            // and Retencion is 1 when the row's concept equals another configured
                            // code. The outer filter refers to Liquidacion through NombreParam
                            // instead of creating it again, so the one value set below serves both
                            // places.
                            dcDetalle2.CommandText = @"
                            SELECT 
                            e.codempleado,
                            case when t.publica='S' then " + Motor.Sql.Owner()+ @" AliasNumero_FRTH('SIIFDEDUCPUB',l.codconcepto) else " + Motor.Sql.Owner() + @" AliasNumero_FRTH('SIIFDEDUCPRIV',l.codconcepto) end AS codigoDeduc,
                            SUM(CASE WHEN l.tipoconcepto = 'D' THEN L.VALOR ELSE 0 END) AS DEDUCVALOR,
                            '01' AS tipoTercero,
                            t.nit,
                            t.codtercero,
                            s.secuencia,
                            L3.BaseGravable,
                            L3.Tarifa,
                            CASE WHEN  l.CODCONCEPTO = '" + Motor.LeerConfiguracion(6071, "") + @"' THEN 1 ELSE 0 END AS Retencion 
                            FROM	empleado_tpp e
                            INNER JOIN vinculaciondet_tpp vd ON vd.codempleado = e.codempleado
                            INNER JOIN	liquidacion_tcl l ON e.codempleado = l.codempleado AND
								                             vd.numvinculacion = l.numvinculacion AND 
								                             vd.vinculaciondet = l.vinculaciondet
                            LEFT JOIN terceros_tcl t ON t.codtercero = l.codtercero 
                            INNER JOIN empleadosecuencia_th s ON s.CODEMPLEADO = e.CODEMPLEADO
                            INNER JOIN (SELECT  L2.NUMVINCULACION, L2.VINCULACIONDET, L2.CODNOMINA, 
                                                SUM(CASE WHEN  L2.CODCONCEPTO = '" + Motor.LeerConfiguracion(6069, "") + @"' THEN (L2.VALOR) ELSE 0 END) AS BaseGravable,
                                                SUM(CASE WHEN  L2.CODCONCEPTO = '" + Motor.LeerConfiguracion(6070, "") + @"' THEN (L2.VALOR) ELSE 0 END) AS Tarifa
                                        FROM LIQUIDACION_TCL L2
                                        WHERE L2.CODNOMINA = " + Motor.CrearParam(dcDetalle2, "Liquidacion") + @" 
                                        GROUP BY L2.NUMVINCULACION, L2.VINCULACIONDET, L2.CODNOMINA) L3 ON L3.NUMVINCULACION = L.NUMVINCULACION AND L3.VINCULACIONDET = L.VINCULACIONDET AND L3.CODNOMINA = L.CODNOMINA
                            WHERE  l.codnomina = " + Motor.NombreParam("Liquidacion") + @"
                            AND l.tipoconcepto IN ('D')
                            AND " + Motor.CrearParam(dcDetalle2, "Informacion") + @" = 3
                            AND vd.CodCentroCosto LIKE " + Motor.CrearParam(dcDetalle2, "CentroCosto") + @"
                            AND EXISTS(
                            SELECT 'X' FROM EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp
                            WHERE eg.CodEsquema = vd.CodEsquema
                            AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcDetalle2, "Esquemas") + @" 
                            AND gp.CodGrupoProcedencia = " + Motor.CrearParam(dcDetalle2, "Procedencias") + @" 
                            AND l.codprocedencia = gp.codprocedencia 
                            )
                            and s.codempleado = vd.codempleado
                            and vd.codarea Between " + Motor.CrearParam(dcDetalle2, "AreaIni") + " And " + Motor.CrearParam(dcDetalle2, "AreaFin") + @"
                            GROUP BY 
                            e.codempleado,
                            case when t.publica='S' then " + Motor.Sql.Owner() + @" AliasNumero_FRTH('SIIFDEDUCPUB',l.codconcepto) else " + Motor.Sql.Owner() + @" AliasNumero_FRTH('SIIFDEDUCPRIV',l.codconcepto) end,
                            t.nit,
                            t.codtercero,
                            e.numdocumento,
                            s.secuencia,
                            CASE WHEN  l.CODCONCEPTO = '" + Motor.LeerConfiguracion(6071, "") + @"' THEN 1 ELSE 0 END,
                            L3.BaseGravable,
                            L3.Tarifa
                            ORDER BY e.codempleado";

                            dcDetalle2.CommandTimeout = 1000;
                            
                            Motor.ValorParam(dcDetalle2, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(dcDetalle2, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(dcDetalle2, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(dcDetalle2, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(dcDetalle2, "Informacion", ResultadoParametro(4));
                            Motor.ValorParam(dcDetalle2, "AreaIni", ResultadoParametro(6));
                            Motor.ValorParam(dcDetalle2, "AreaFin", ResultadoParametro(7));
                            
                            dcDetalle2.CommandTimeout = 1000;

                            // A new builder here, unlike the other layouts, which reuse the one
                            // created at the top.
                            sbArchivo = new StringBuilder();
                            using (drDatos2 = dcDetalle2.ExecuteReader())
                            {
                                while (drDatos2.Read())
                                {
                                    // Rows with no deduction code are skipped before Fila is
                                    // increased, so they neither count toward progress nor produce
                                    // a line.
                                    if (drDatos2.GetValue(1) == DBNull.Value || drDatos2.GetValue(1) == null)
                                    {
                                        continue;
                                    }

                                    Fila++;

                                    if (Fila == 1 || Fila % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Fila.ToString());

                                    Valor2 = decimal.Parse(drDatos2.GetValue(2).ToString());
                                    Valor2 = decimal.Truncate(Valor2);

                                    sbArchivo.Clear();

                                    if (InformacionBanco == 3)
                                    {
                                        // Line layout: sequence; deduction code; taxable base;
                                        // rate; value,00; 01; NIT.
                                        sbArchivo.Append(drDatos2.GetValue(6).ToString() + sSeparador);
                                        sbArchivo.Append(drDatos2.GetValue(1).ToString() + sSeparador);
                                        // Base and rate are printed only on withholding rows; a
                                        // value whose text is exactly "0" is written as an empty
                                        // field, so a withholding row with base 0 gives "7;D1;;;".
                                        if (drDatos2.GetValue(9).ToString().Equals("1"))
                                        {
                                            if (drDatos2.GetValue(7).ToString().Equals("0"))
                                                sbArchivo.Append(sSeparador);
                                            else
                                                sbArchivo.Append(drDatos2.GetValue(7).ToString() + sSeparador);

                                            if (drDatos2.GetValue(8).ToString().Equals("0"))
                                                sbArchivo.Append(sSeparador);
                                            else
                                                sbArchivo.Append(drDatos2.GetValue(8).ToString() + sSeparador);
                                        }
                                        else
                                        {
                                            // Rows that are not withholding still get two empty
                                            // fields, so every line keeps the same number of
                                            // columns.
                                            sbArchivo.Append(sSeparador);
                                            sbArchivo.Append(sSeparador);
                                        }
                                        // Truncated and suffixed like the other layouts: 150000.40
                                        // becomes "150000,00".
                                        sbArchivo.Append(Valor2.ToString() + ",00" + sSeparador);
                                        sbArchivo.Append(drDatos2.GetValue(3).ToString() + sSeparador);
                                        sbArchivo.Append(drDatos2.GetValue(4).ToString());
                                    }
                                    if (bCterEspeciales)
                                        sbArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(sbArchivo);

                                    prcHerramientas.GenerarNodoGuia(drDatos2);
                                    iNumeroLinea = prcHerramientas.EscribirLinea(sbArchivo, true, false, iNumeroLinea);
                                }
                            }
                        }
                    }

                    // Order matters: the file is closed first, then stored against the request,
                    // and only then is the request marked finished.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                    #endregion Proceso
                }
            }
            catch (Exception ex)
            {
                // The full exception text is saved as the request's state message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Runs after success or failure; the using block has already disposed the
                // connection, so this mainly covers errors raised before or during its opening.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        #endregion Interfaz IArchivosPlanos

        #region Metodos Publicos

        /// <summary>
        /// Must be called before Ejecutar: it stores the parameter XML, request code and the
        /// special-character and base-file flags that Ejecutar reads.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the PeticionBD made in the constructor and posts the first "Iniciando..."
            // state at once.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion Metodos Publicos

        #region Metodos privados

        /// <summary>
        /// Returns the Valor of the Param element at position iIndex (0-based) under
        /// PeticionReporte/Params: a DateTime when TipoDato is "F", otherwise the raw text.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal Cod = 0;
            object ReturnValor = null;

            string TipoDato;

            System.Xml.XmlDocument xmlParams = new System.Xml.XmlDocument();
            // The XML is parsed again on every call, so repeated calls cost a full parse each
            // time.
            xmlParams.LoadXml(sParamXML);

            // Only the first PeticionReporte element is used; with none present, the next line
            // throws NullReferenceException.
            XmlNode xmlPeticion = xmlParams.GetElementsByTagName("PeticionReporte")[0];
            // An index past the last Param makes the XmlNodeList indexer return null, so the next
            // line throws.
            XmlNode xmlValorDevuelto = xmlPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal or FormatException is thrown, even though the value is
            // not returned.
            Cod = decimal.Parse(xmlValorDevuelto.SelectSingleNode("Cod").InnerText);
            TipoDato = xmlValorDevuelto.SelectSingleNode("TipoDato").InnerText.ToString();

            // Dates must match year/month/day with slashes, four-digit year first; any other form
            // throws FormatException.
            if (TipoDato == "F")
                ReturnValor = DateTime.ParseExact(xmlValorDevuelto.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                ReturnValor = xmlValorDevuelto.SelectSingleNode("Valor").InnerText.ToString();
            return ReturnValor;

        }

        #endregion Metodos privados
    }
}
