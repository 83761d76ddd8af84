/*
 * Builds a semicolon-separated flat file of payroll settlement amounts per third party (tercero),
 * using one of three line layouts. The layout is chosen by the fourth request parameter. The
 * caller first runs Inicializar with the parameter XML, the request code and two flags, then runs
 * Ejecutar. Ejecutar reads each filter by position through ResultadoParametro, runs one query per
 * layout on its own connection, and sends every line to HerramientasReportes while PeticionBD
 * records progress. Only layout 1 rebuilds the TerceroSecuencia_TH numbering; layouts 2 and 3
 * inner-join that table, so they see only the sequence numbers left by the last layout-1 run.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD, whose Motor creates connections, commands and
    /// parameters and runs statements for every query here.
    /// </summary>
    public class ArchivoSIIFPatronal : BaseBD, IArchivosPLanos
    {

        /// <summary>
        /// File writer shared by the three layouts: it opens the output, writes lines, replaces
        /// special characters, closes the file and stores it.
        /// </summary>
        HerramientasReportes prcHerramientas;
        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Both TerceroSecuencia_TH commands are built once in the constructor, bound to the
        /// connection created there, and run through Motor.EjecutarNoQuery.
        /// </summary>
        IDbCommand dcInsTerceroSecuencia;
        IDbCommand dcDelTerceroSecuencia;
        /// <summary>
        /// Raw parameter XML kept by Inicializar; ResultadoParametro parses it again on every call,
        /// so Inicializar must run before Ejecutar.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Request code that every CambiarEstado and InsertarArchivoPlano call refers to.
        /// </summary>
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;

        /// <summary>
        /// Creates the helpers and prepares the sequence-table commands; the insert's two
        /// parameters follow the table's column order, CodTercero then Secuencia.
        /// </summary>
        public ArchivoSIIFPatronal(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);

            cnBD = Motor.CrearConnection();
            dcInsTerceroSecuencia = Motor.CrearCommand(cnBD);
            dcDelTerceroSecuencia = Motor.CrearCommand(cnBD);

            // No WHERE clause, so running it empties the whole sequence table.
            dcDelTerceroSecuencia.CommandText = "Delete From TerceroSecuencia_TH ";
            
            dcInsTerceroSecuencia.CommandText = "Insert Into TerceroSecuencia_TH values ("
                + Motor.CrearParam(dcInsTerceroSecuencia, "CodTercero") + ","
                + Motor.CrearParam(dcInsTerceroSecuencia, "Secuencia") + ")";

        }

        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Writes the whole file for the current request, recording states Proceso, then Terminado
        /// or Error, and closes the connection in the finally block.
        /// </summary>
        public void Ejecutar()
        {

            // Report and file names passed to inicializarGeneracionArchivo.
            string Reporte = "ArchivoSIIFPatronal";
            string ArchivoPlano = "ArchivoSIIFPatronal";
            string Separador = ";";
            string sParamConsecutivo = "";
            // Value returned by each EscribirLinea call and passed into the next one.
            long NodoGuia = 0;

            // Counts the rows of the layout that runs, used only for progress messages.
            decimal Progreso = 0;
            decimal vrlTotalTemp;
            decimal vrlDeduccionseneses;
            decimal vrlpagadaempl;
            decimal vrlnetaPag;
            decimal CodTerceroDec;

            int vlrInformacion = 0;
            int vlSecuencia = 0;

            StringBuilder sbLinea = new StringBuilder();

            try
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

                // Replaces the cnBD field with a new connection; the using block disposes it, and
                // the finally block closes it if an exception leaves it open.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Must run before any EscribirLinea call.
                    prcHerramientas.inicializarGeneracionArchivo(Reporte, ArchivoPlano, bArchivoBase);

                    // Parameter index 4 selects the layout. Text that is not an integer makes
                    // int.Parse throw, which ends in state Error. Any value other than 1, 2 or 3
                    // writes no lines, but the empty file is still closed, stored and marked
                    // Terminado.
                    vlrInformacion = int.Parse(ResultadoParametro(4).ToString());

                    // Layout 1: renumbers the terceros, then writes one payment line per tercero
                    // row with bank, account and amount fields.
                    if (vlrInformacion == 1)
                    {
                        // Clears the old numbering before renumbering, so each run starts again at
                        // 1.
                        Motor.EjecutarNoQuery(dcDelTerceroSecuencia);
                        
                        // Lists the distinct terceros with concepts in the SIIFPATRONAL or
                        // PROCESAN collections for the chosen settlement, cost-center pattern,
                        // schema group and origin group, in ascending code order. Unlike the
                        // detail queries, it has no area-range filter.
                        using (IDbCommand dcMaestroTercero = Motor.CrearCommand(cnBD))
                        {

                            //------------------------Tercero Secuencia---------------------------

                            dcMaestroTercero.CommandText =
                            " SELECT  DISTINCT(l.codtercero) AS CodTercero" +
                            " FROM   liquidacion_tcl l,  coleccionconcepto_tcl c,  terceros_tcl t  WHERE " + Motor.CrearParam(dcMaestroTercero, "Informacion") +
                            " = 1  AND l.codnomina = " + Motor.CrearParam(dcMaestroTercero, "Liquidacion") +
                            " AND l.codtercero IS NOT NULL" +
                            " AND l.codconcepto = c.codconcepto" +
                            " AND c.codcoleccion IN ('SIIFPATRONAL','PROCESAN')" +
                            " AND t.codtercero = l.codtercero" +
                            " AND l.CodCentroCosto LIKE " + Motor.CrearParam(dcMaestroTercero, "CentroCosto") +
                            " AND EXISTS(" +
                            " SELECT 'X' FROM EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp" +
                            " WHERE eg.CodEsquema = l.CodEsquema" +
                            " AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcMaestroTercero, "Esquemas") +
                            " AND gp.CodGrupoProcedencia = " + Motor.CrearParam(dcMaestroTercero, "Procedencias") +
                            " AND l.codprocedencia = gp.codprocedencia" +
                            " )" +
                            " ORDER BY l.codtercero ";

                            // Parameter positions used by every query: 0 settlement code, 1 schema
                            // group, 2 origin group, 3 cost-center LIKE pattern, 4 layout number;
                            // the detail queries also use 6 and 7 as the area range.
                            Motor.ValorParam(dcMaestroTercero, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(dcMaestroTercero, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(dcMaestroTercero, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(dcMaestroTercero, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(dcMaestroTercero, "Informacion", ResultadoParametro(4));

                            using (IDataReader drMaestroTercero = dcMaestroTercero.ExecuteReader())
                            {

                                while (drMaestroTercero.Read())
                                {
                                    // Incremented before the insert, so terceros read in code
                                    // order 100, 205 and 310 get the numbers 1, 2 and 3.
                                    vlSecuencia++;
                                    CodTerceroDec = drMaestroTercero.GetDecimal(0);

                                    // The tercero code is bound as its string form and the
                                    // sequence as an int.
                                    Motor.ValorParam(dcInsTerceroSecuencia, "CodTercero", drMaestroTercero.GetValue(0).ToString());
                                    Motor.ValorParam(dcInsTerceroSecuencia, "Secuencia", vlSecuencia);
                                    
                                    Motor.EjecutarNoQuery(dcInsTerceroSecuencia);
                                } // Fin While de Maestro
                            }
                        }

                        // Main layout-1 query. Because c.codcoleccion is in the GROUP BY, a
                        // tercero with both collections gives two rows. A PROCESAN row gets
                        // deduction 0, and a SIIFPATRONAL row gets its own sum as the deduction.
                        // DISTINCT applies to the whole selected row, not only to the
                        // parenthesised code.
                        using (IDbCommand dcMaestro = Motor.CrearCommand(cnBD))
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");

                            dcMaestro.CommandText =
                            " SELECT  DISTINCT(l.codtercero) AS CodTercero,  t.tercero,  SUM(l.valor) AS vrltotal," +
                            " CASE WHEN c.codcoleccion = ('PROCESAN') AND l.codtercero IS NOT NULL THEN 0 ELSE SUM(l.valor)  END AS vrldeduccion," +
                            " t.nit, " + Motor.Sql.Owner() + "  AliasNumero_FRTH('SIIFTIPOCUEN',t.cuentatipo) AS TipoCuenta," +
                            " t.numcuenta,  s.secuencia,  b.banconit  " +
                            " FROM   liquidacion_tcl l,  coleccionconcepto_tcl c,  terceros_tcl t left join banco_th b on t.codbanco = b.codbanco,  " +
                            " tercerosecuencia_th s,  vinculaciondet_tpp vd  WHERE " + Motor.CrearParam(dcMaestro, "Informacion") +
                            " = 1  AND l.codnomina = " + Motor.CrearParam(dcMaestro, "Liquidacion") +
                            " AND l.codtercero IS NOT NULL" +
                            " AND l.codconcepto = c.codconcepto" +
                            " AND c.codcoleccion IN ('SIIFPATRONAL','PROCESAN')" +
                            " AND t.codtercero = l.codtercero" +
                            " AND l.CodCentroCosto LIKE " + Motor.CrearParam(dcMaestro, "CentroCosto") +
                            " AND EXISTS(" +
                            " SELECT 'X' FROM EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp" +
                            " WHERE eg.CodEsquema = l.CodEsquema" +
                            " AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcMaestro, "Esquemas") +
                            " AND gp.CodGrupoProcedencia = " + Motor.CrearParam(dcMaestro, "Procedencias") +
                            " AND l.codprocedencia = gp.codprocedencia" +
                            " )" +
                            " AND s.CodTercero = l.CodTercero" +
                            " AND vd.numvinculacion = l.numvinculacion AND vd.vinculaciondet = l.vinculaciondet And vd.codarea Between " + Motor.CrearParam(dcMaestro, "AreaIni") + " And " + Motor.CrearParam(dcMaestro, "AreaFin") +
                            " GROUP BY  l.codtercero,  t.tercero,  t.nit,  t.cuentatipo,  t.numcuenta,  c.codcoleccion,  s.secuencia,  b.banconit  " +
                            " ORDER BY l.codtercero ";

                            // Same bindings as the numbering query, plus the area range from
                            // positions 6 and 7.
                            Motor.ValorParam(dcMaestro, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(dcMaestro, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(dcMaestro, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(dcMaestro, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(dcMaestro, "Informacion", ResultadoParametro(4));
                            Motor.ValorParam(dcMaestro, "AreaIni", ResultadoParametro(6));
                            Motor.ValorParam(dcMaestro, "AreaFin", ResultadoParametro(7));
                            // ADO.NET measures CommandTimeout in seconds, so this allows about 16
                            // minutes.
                            dcMaestro.CommandTimeout = 1000;

                            using (IDataReader drMaestro = dcMaestro.ExecuteReader())
                            {
                                while (drMaestro.Read())
                                {
                                    Progreso += 1;
                                    // Updates the request message on the first row and then on
                                    // every 500th row (500, 1000, …), which limits writes to the
                                    // request table.
                                    if (Progreso == 1 || Progreso % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                                            "En Proceso Detalle - Fila: " + Progreso.ToString());
                                    
                                    // The builder is reused for every row, so it is cleared first.
                                    sbLinea.Clear();

                                    // Each amount is parsed from its text form and truncated
                                    // toward zero before ",00" is appended. A total of 1500.75 and
                                    // a deduction of 200.40 become 1500 and 200, giving net 1300
                                    // and the fields 1500,00;200,00;1300,00. A negative -12.7
                                    // becomes -12.
                                    vrlTotalTemp = decimal.Parse(drMaestro.GetValue(2).ToString());
                                    vrlTotalTemp = decimal.Truncate(vrlTotalTemp);
                                    vrlDeduccionseneses = decimal.Parse(drMaestro.GetValue(3).ToString());
                                    vrlDeduccionseneses = decimal.Truncate(vrlDeduccionseneses);
                                    vrlpagadaempl = vrlTotalTemp - vrlDeduccionseneses;
                                    vrlpagadaempl = decimal.Truncate(vrlpagadaempl);

                                    // Field order: sequence (column 7), constant 01, NIT (4),
                                    // constant AC, constant 01, bank NIT (8), account type alias
                                    // (5), account number (6), total, deduction, net. Only the
                                    // last field has no trailing separator.
                                    sbLinea.Append(drMaestro.GetValue(7).ToString() + Separador);
                                    sbLinea.Append("01" + Separador);
                                    
                                    sbLinea.Append(drMaestro.GetValue(4).ToString() + Separador);

                                    sbLinea.Append("AC" + Separador); //Tipo de cuenta del Tercero EN DURO

                                    sbLinea.Append("01" + Separador);

                                    sbLinea.Append(drMaestro.GetValue(8).ToString() + Separador);

                                    sbLinea.Append(drMaestro.GetValue(5).ToString() + Separador);
                                    sbLinea.Append(drMaestro.GetValue(6).ToString() + Separador); //Número de cuenta
                                    sbLinea.Append(vrlTotalTemp.ToString() + ",00" + Separador);
                                    sbLinea.Append(vrlDeduccionseneses.ToString() + ",00" + Separador); //Valor Total Deducción
                                    sbLinea.Append(vrlpagadaempl.ToString() + ",00"); //Valor Neto

                                    // Replacement happens after the full line is built and its
                                    // result is assigned back to sbLinea, so it covers every
                                    // field.
                                    if (bCterEspeciales)
                                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                    // GenerarNodoGuia receives the current reader row before the
                                    // line is written.
                                    prcHerramientas.GenerarNodoGuia(drMaestro);
                                    NodoGuia = prcHerramientas.EscribirLinea(sbLinea, true, false, NodoGuia);
                                } // Fin While de Maestro

                            }
                        }
                    }

                    // Layout 2: one line per tercero and expense code (codgasto), made of
                    // sequence, the submitted consecutive, codgasto and the truncated total.
                    if (vlrInformacion == 2)
                    {
                        using (IDbCommand dcDetalleTpl = Motor.CrearCommand(cnBD))
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");

                            // Uses the same filters as layout 1 but groups by tercero, sequence
                            // and codgasto. A tercero whose concepts span two expense codes
                            // therefore gives two lines with the same sequence.
                            dcDetalleTpl.CommandText =
                            " SELECT  DISTINCT(l.codtercero) AS CodTercero,  t.tercero,  SUM(l.valor) AS vrltotal,  s.secuencia,  l.codgasto " +
                            " FROM   liquidacion_tcl l,  coleccionconcepto_tcl c,  terceros_tcl t,  tercerosecuencia_th s,  vinculaciondet_tpp vd" +
                            " WHERE " + Motor.CrearParam(dcDetalleTpl, "Informacion") + " = 2" +
                            " AND l.codnomina = " + Motor.CrearParam(dcDetalleTpl, "Liquidacion") +
                            " AND l.codtercero IS NOT NULL" +
                            " AND l.codconcepto = c.codconcepto" +
                            " AND c.codcoleccion IN ('SIIFPATRONAL','PROCESAN')" +
                            " AND t.codtercero = l.codtercero" +
                            " AND l.CodCentroCosto LIKE " + Motor.CrearParam(dcDetalleTpl, "CentroCosto") +
                            " AND EXISTS(" +
                            " SELECT 'X' FROM EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp" +
                            " WHERE eg.CodEsquema = l.CodEsquema" +
                            " AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcDetalleTpl, "Esquemas") +
                            " AND gp.CodGrupoProcedencia = " + Motor.CrearParam(dcDetalleTpl, "Procedencias") +
                            " AND l.codprocedencia = gp.codprocedencia" +
                            " )" +
                            " AND s.CodTercero = l.CodTercero" +
                            " AND vd.numvinculacion = l.numvinculacion AND vd.vinculaciondet = l.vinculaciondet And vd.codarea Between " + Motor.CrearParam(dcDetalleTpl, "AreaIni") + " And " + Motor.CrearParam(dcDetalleTpl, "AreaFin") +
                            " GROUP BY  l.codtercero,  t.tercero,  s.secuencia,  l.codgasto " +
                            " ORDER BY l.codtercero ";

                            Motor.ValorParam(dcDetalleTpl, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(dcDetalleTpl, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(dcDetalleTpl, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(dcDetalleTpl, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(dcDetalleTpl, "Informacion", ResultadoParametro(4));
                            Motor.ValorParam(dcDetalleTpl, "AreaIni", ResultadoParametro(6));
                            Motor.ValorParam(dcDetalleTpl, "AreaFin", ResultadoParametro(7));
                            dcDetalleTpl.CommandTimeout = 1000;
                            // Parameter index 5 is read once and written unchanged on every line.
                            sParamConsecutivo = ResultadoParametro(5).ToString();

                            using (IDataReader drDetalleTpl = dcDetalleTpl.ExecuteReader())
                            {
                                while (drDetalleTpl.Read())
                                {
                                    Progreso += 1;
                                    if (Progreso == 1 || Progreso % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                                            "En Proceso Detalle - Fila: " + Progreso.ToString());
                                    
                                    sbLinea.Clear();

                                    vrlTotalTemp = decimal.Parse(drDetalleTpl.GetValue(2).ToString());
                                    vrlTotalTemp = decimal.Truncate(vrlTotalTemp);

                                    // Field order: sequence (column 3), consecutive, codgasto (4),
                                    // total with ",00".
                                    sbLinea.Append(drDetalleTpl.GetValue(3).ToString() + Separador);
                                    sbLinea.Append(sParamConsecutivo + Separador); //Consecutivo Enviado
                                    sbLinea.Append(drDetalleTpl.GetValue(4).ToString() + Separador);
                                    sbLinea.Append(vrlTotalTemp.ToString() + ",00"); //Valor del Concepto

                                    if (bCterEspeciales)
                                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                    prcHerramientas.GenerarNodoGuia(drDetalleTpl);
                                    NodoGuia = prcHerramientas.EscribirLinea(sbLinea, true, false, NodoGuia);
                                } // Fin While de Detalle

                            }
                        }
                    }

                    // Layout 3: deduction lines built only from SIIFPATRONAL concepts, without
                    // PROCESAN.
                    if (vlrInformacion == 3)
                    {
                        using (IDbCommand dcDeduccion = Motor.CrearCommand(cnBD))
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");

                            // The deduction code comes from AliasNumero_FRTH with the SIIFDEDUCPUB
                            // list when t.publica is 'S' and the SIIFDEDUCPRIV list otherwise. The
                            // same CASE is repeated in the GROUP BY, so each tercero gets one line
                            // per distinct deduction code.
                            dcDeduccion.CommandText =
                            " SELECT  DISTINCT(l.codtercero) AS CodTercero,  t.tercero,  SUM(l.valor) AS vrltotal,  t.nit,  s.secuencia," +
                            " case when t.publica = 'S' then " + Motor.Sql.Owner() + " AliasNumero_FRTH('SIIFDEDUCPUB',l.codconcepto) else " + Motor.Sql.Owner() + " AliasNumero_FRTH('SIIFDEDUCPRIV',l.codconcepto) end AS codigoDeduc" +
                            " FROM   liquidacion_tcl l,  coleccionconcepto_tcl c,  terceros_tcl t,  tercerosecuencia_th s,  vinculaciondet_tpp vd" +
                            " WHERE " + Motor.CrearParam(dcDeduccion, "Informacion") + " = 3" +
                            " AND l.codnomina = " + Motor.CrearParam(dcDeduccion, "Liquidacion") +
                            " AND l.codtercero IS NOT NULL" +
                            " AND l.codconcepto = c.codconcepto" +
                            " AND c.codcoleccion IN ('SIIFPATRONAL')" +
                            " AND t.codtercero = l.codtercero" +
                            " AND l.CodCentroCosto LIKE " + Motor.CrearParam(dcDeduccion, "CentroCosto") +
                            " AND EXISTS(" +
                            " SELECT 'X' FROM EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp" +
                            " WHERE eg.CodEsquema = l.CodEsquema" +
                            " AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcDeduccion, "Esquemas") +
                            " AND gp.CodGrupoProcedencia = " + Motor.CrearParam(dcDeduccion, "Procedencias") +
                            " AND l.codprocedencia = gp.codprocedencia" +
                            " )" +
                            " AND s.CodTercero = l.CodTercero" +
                            " AND vd.numvinculacion = l.numvinculacion AND vd.vinculaciondet = l.vinculaciondet And vd.codarea Between " + Motor.CrearParam(dcDeduccion, "AreaIni") + " And " + Motor.CrearParam(dcDeduccion, "AreaFin") +
                            " GROUP BY  l.codtercero,  t.tercero,  t.nit,  s.secuencia," +
                            " case when t.publica = 'S' then " + Motor.Sql.Owner() + " AliasNumero_FRTH('SIIFDEDUCPUB',l.codconcepto) else " + Motor.Sql.Owner() + " AliasNumero_FRTH('SIIFDEDUCPRIV',l.codconcepto) end" +
                            " ORDER BY l.codtercero ";

                            Motor.ValorParam(dcDeduccion, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(dcDeduccion, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(dcDeduccion, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(dcDeduccion, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(dcDeduccion, "Informacion", ResultadoParametro(4));
                            Motor.ValorParam(dcDeduccion, "AreaIni", ResultadoParametro(6));
                            Motor.ValorParam(dcDeduccion, "AreaFin", ResultadoParametro(7));
                            dcDeduccion.CommandTimeout = 1000;

                            using (IDataReader drDeduccion = dcDeduccion.ExecuteReader())
                            {
                                while (drDeduccion.Read())
                                {
                                    Progreso += 1;
                                    if (Progreso == 1 || Progreso % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                                            "En Proceso Detalle - Fila: " + Progreso.ToString());

                                    sbLinea.Clear();

                                    vrlnetaPag = decimal.Parse(drDeduccion.GetValue(2).ToString());
                                    vrlnetaPag = decimal.Truncate(vrlnetaPag);

                                    // Field order: sequence (column 4), deduction code (5),
                                    // truncated total with ",00", constant 01, NIT (3).
                                    sbLinea.Append(drDeduccion.GetValue(4).ToString() + Separador);
                                    sbLinea.Append(drDeduccion.GetValue(5).ToString() + Separador);
                                    sbLinea.Append(vrlnetaPag.ToString() + ",00" + Separador);
                                    sbLinea.Append("01" + Separador);
                                    sbLinea.Append(drDeduccion.GetValue(3).ToString()); //Nit del Tercero

                                    if (bCterEspeciales)
                                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                    prcHerramientas.GenerarNodoGuia(drDeduccion);
                                    NodoGuia = prcHerramientas.EscribirLinea(sbLinea, true, false, NodoGuia);
                                } // Fin While de Deduccion

                            }
                        }
                    }
                    
                    // Order matters: the file is closed, then stored as TXT for the request, and
                    // only then marked Terminado. Any exception before this point skips all three
                    // steps.
                    prcHerramientas.TerminarGeneracionArchivo();

                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (Exception e)
            {
                // Logs the exception and saves its full text, stack trace included, as the Error
                // message of the request.
                UtilHG.EventoCatch(e);

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Con todo finalizado, cierra la conexion con BD
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }


        /// <summary>
        /// Inicializa la generación del archivo con los parámetros entrantes de la Interfaz de usuario 
        /// </summary>
        /// <param name="ParamXML">Cadena con el XML de Parámetros procedente de la Interfaz de Usuario</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Must run before Ejecutar, which reads the request code, flags and parameter XML
            // stored here.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            // The flags are copied into the fields that Ejecutar reads.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the PeticionBD made in the constructor and marks the request Proceso right
            // away; Ejecutar sets the same state again when it starts.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the parameter at a zero-based position from the parameter XML, as a DateTime
        /// when its type is F and as the raw Valor text otherwise.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            XmlDocument xmlPeticion = new XmlDocument();
            XmlNode xmlPeticionReporte;
            XmlNode xmlParam;

            decimal drCod;
            object registroRet = null;
            string TipoDato;

            // Parses the whole XML on every call; malformed XML throws XmlException, which reaches
            // Ejecutar's catch.
            xmlPeticion.LoadXml(sParamXML);
            // Uses the first PeticionReporte element, its Params child and the Param at iIndex.
            // For an index past the last Param, XmlNodeList returns null, so the next line throws
            // NullReferenceException.
            xmlPeticionReporte = xmlPeticion.GetElementsByTagName("PeticionReporte")[0];
            xmlParam = xmlPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must be numeric text, or decimal.Parse throws even though only Valor is
            // returned.
            drCod = decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText);

            TipoDato = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();
            // Type F values must match the exact year/month/day pattern with slashes; any other
            // form throws FormatException.
            if (TipoDato == "F")
                registroRet = DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                registroRet = xmlParam.SelectSingleNode("Valor").InnerText.ToString();

            return registroRet;
        }

        /// <summary>
        /// Shared connection field, reassigned in Ejecutar and checked in its finally block.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Request-state writer used throughout, created in the constructor and again in
        /// Inicializar.
        /// </summary>
        private PeticionBD bdPeticion;
    }
}
