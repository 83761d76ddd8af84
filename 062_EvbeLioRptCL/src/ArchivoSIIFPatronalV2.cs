/*
 * Builds a semicolon-delimited text file of payroll amounts grouped by third party, driven by
 * report parameters held in an XML string. Inicializar stores that XML, the request code and two
 * flags, then Ejecutar reads parameter 4 to pick one of three line layouts: a payment line with
 * gross, deduction and net amounts; an amount per expense code; or a deduction line per deduction
 * code. Only layout 1 clears and renumbers TerceroSecuencia_TH. Layouts 2 and 3 join against that
 * table, so they use whatever sequence rows are already stored there. Every layout feeds its rows
 * through the same HerramientasReportes steps (initialize, write each line, terminate, store the
 * file) and reports progress on the request through PeticionBD. ResultadoParametro reloads and
 * searches the XML on every call.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Linq;
using System.Text;
using System.Data;
using EvbeLio.Rpt.CL;
using System.Xml;
using System.Xml.Linq;

namespace EvbeLio.Rpt.CL
{
    using HG = EVROLIN.HG;
    /// <summary>
    /// File generator that works on the engine held by BaseBD (Motor) and fits the IArchivosPLanos
    /// contract. Inicializar must run before Ejecutar, because every query parameter comes from the
    /// XML it stores.
    /// </summary>
    class ArchivoSIIFPatronalV2 : HG.BD.BaseBD, HG.Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Report helper that owns the output file. Ejecutar calls it to start the file, write each
        /// line, build a guide node for each row, swap special characters and store the finished
        /// file.
        /// </summary>
        HG.Proceso.HerramientasReportes prcHerramientas;
        /// <summary>
        /// Connection first created in the constructor, where both TerceroSecuencia_TH commands are
        /// bound to it. Ejecutar replaces it with the connection it opens, and the finally block
        /// closes whichever connection this field then holds.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// Insert into TerceroSecuencia_TH with two positional values, third party code then
        /// sequence, in the table's column order.
        /// </summary>
        IDbCommand dcInsTerceroSecuencia;
        /// <summary>
        /// Deletes every row of TerceroSecuencia_TH, with no WHERE clause.
        /// </summary>
        IDbCommand dcDelTerceroSecuencia;
        /// <summary>
        /// Raw parameter XML stored by Inicializar. Every ResultadoParametro call parses it again
        /// from scratch.
        /// </summary>
        string sParamXML = "";
        long CodPeticion;
        /// <summary>
        /// When true, each built line goes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        bool bCterEspeciales = false;
        /// <summary>
        /// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano, so the start
        /// and the storing of the file get the same flag.
        /// </summary>
        bool bArchivoBase = false;

        /// <summary>
        /// Creates the helpers and prepares both TerceroSecuencia_TH commands once. Only their
        /// parameter values change later, inside the layout 1 loop.
        /// </summary>
        public ArchivoSIIFPatronalV2(HG.BD.Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
            cnBD = Motor.CrearConnection();
            dcInsTerceroSecuencia = Motor.CrearCommand(cnBD);
            dcDelTerceroSecuencia = Motor.CrearCommand(cnBD);
            dcDelTerceroSecuencia.CommandText = "Delete From TerceroSecuencia_TH ";
            // The parameter names here must match the names used in the ValorParam calls inside
            // the sequence loop.
            dcInsTerceroSecuencia.CommandText = "Insert Into TerceroSecuencia_TH values (" + Motor.CrearParam(dcInsTerceroSecuencia, "CodTercero") + "," + Motor.CrearParam(dcInsTerceroSecuencia, "Secuencia") + ")";
        }

        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar. This lets the generator be
        /// passed where a callback taking one object is expected.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole generation in one pass. It sets the request to in process, opens a
        /// connection, starts the file, runs the branch chosen by parameter 4, then terminates and
        /// stores the file and marks the request finished. Any exception is caught and recorded as
        /// an error state on the request instead of being rethrown.
        /// </summary>
        public void Ejecutar()
        {

            // The same text is used both as the file name and as the report code given to
            // inicializarGeneracionArchivo.
            var bdArchivo = "ArchivoSIIFPatronal";
            var dbCodigoReporte = "ArchivoSIIFPatronal";

            var delimitador = ";";
            var Secuencia = "";
            // Running line counter. EscribirLinea receives it and returns the updated value, which
            // is fed back on the next write.
            var viFila = 0L;
            decimal CodTercero;
            CodTercero = 0;
            decimal vrltotal;
            vrltotal = 0;
            decimal vrldeduccion;
            vrldeduccion = 0;
            // Counts rows read, across whichever branch runs. It is only used for the progress
            // messages.
            decimal Total;
            Total = 0;
            decimal vrlapagar;
            vrlapagar =0;
            // Layout selector taken from parameter 4: 1 is payment detail, 2 is expense-code
            // detail, 3 is deduction detail.
            int iInformacion = 0;
            int viSecuencia = 0;
            
            try
            {
                //Poner estado en proceso
                bdPeticion.CambiarEstado(CodPeticion, HG.BD.enumPeticionEstado.Proceso, "Iniciando...");    
                

                // The new connection is stored in cnBD and is also the using variable, so it is
                // disposed when the block ends, including when an exception escapes it.
                using (var cn = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Must be called before any EscribirLinea call in the branches below.
                    prcHerramientas.inicializarGeneracionArchivo(bdArchivo, dbCodigoReporte, bArchivoBase);


                    // Parameter 4 comes back from ResultadoParametro as text. A non-numeric value
                    // makes int.Parse throw, and the catch records it as an error. Any number
                    // other than 1, 2 or 3 runs no branch, yet the file is still terminated,
                    // stored and marked finished with no lines in it.
                    iInformacion = int.Parse(ResultadoParametro(4).ToString());

                    if (iInformacion == 1)
                    {
                        // Empties the sequence table before it is refilled, so the numbers written
                        // below are the only ones present for this run.
                        Motor.EjecutarNoQuery(dcDelTerceroSecuencia);
                        using (IDbCommand dcBuscarTercero = Motor.CrearCommand(cnBD))
                        {
                            // Lists each qualifying third party once, in ascending code order. The
                            // filters are the same as those of the detail query that follows,
                            // except for the area range, so every third party found there already
                            // has a sequence row.
                            dcBuscarTercero.CommandText = " SELECT " +
                            " DISTINCT(l.codtercero) AS CodTercero " +
                            " FROM " +
                            " liquidacion_tcl l, " +
                            " coleccionconcepto_tcl c, " +
                            " terceros_tcl t " +
                            " WHERE " + Motor.CrearParam(dcBuscarTercero, "Informacion") + " = 1 " +
                            " AND l.codnomina = " + Motor.CrearParam(dcBuscarTercero, "Liquidacion") +
                            " AND l.codtercero IS NOT NULL " +
                            " AND l.codconcepto = c.codconcepto " +
                            " AND c.codcoleccion IN ('SIIFPATRONAL','PROCESAN') " +
                            " AND t.codtercero = l.codtercero " +
                            " AND l.CodCentroCosto LIKE  " + Motor.CrearParam(dcBuscarTercero, "CentroCosto") +
                            " AND EXISTS( " +
                            " SELECT 'X' FROM EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp " +
                            " WHERE eg.CodEsquema = l.CodEsquema " +
                            " AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcBuscarTercero, "Esquemas") +
                            " AND gp.CodGrupoProcedencia = " + Motor.CrearParam(dcBuscarTercero, "Procedencias") +
                            " AND l.codprocedencia = gp.codprocedencia " +
                            " ) " +
                            " ORDER BY l.codtercero ";
                            // Parameter indexes are zero-based positions of Param nodes in the
                            // XML: 0 payroll, 1 scheme group, 2 origin group, 3 cost center
                            // pattern, 4 layout selector.
                            Motor.ValorParam(dcBuscarTercero, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(dcBuscarTercero, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(dcBuscarTercero, "Procedencias", ResultadoParametro(2));
                            // The cost center value is used as a LIKE pattern, so SQL wildcards in
                            // parameter 3 widen the match.
                            Motor.ValorParam(dcBuscarTercero, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(dcBuscarTercero, "Informacion", ResultadoParametro(4));
                            using (var dr = dcBuscarTercero.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // Sequences start at 1 and follow the ORDER BY. For example,
                                    // third parties 100, 205 and 310 get 1, 2 and 3.
                                    viSecuencia += 1;
                                    CodTercero = dr.GetDecimal(0);
                                    // The code is passed as text, while viSecuencia is passed as
                                    // an integer.
                                    Motor.ValorParam(dcInsTerceroSecuencia, "CodTercero", dr.GetValue(0).ToString());
                                    Motor.ValorParam(dcInsTerceroSecuencia, "Secuencia", viSecuencia);
                                    Motor.EjecutarNoQuery(dcInsTerceroSecuencia);
                                }
                            }
                        }
 
                        using (IDbCommand dcBuscar = Motor.CrearCommand(cnBD))
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                            // One row per third party and payable-account alias, because
                            // TipoCuentaPorPagar is in the GROUP BY. The total sums both
                            // collections, while the deduction sum counts PROCESAN rows as 0. For
                            // example, SIIFPATRONAL 300 and PROCESAN 1200 give a total of 1500 and
                            // a deduction of 300, so the net later becomes 1200. The bank join is
                            // a LEFT JOIN, so a missing bank leaves the bank NIT field empty. The
                            // inner join on tercerosecuencia_th drops third parties that have no
                            // sequence row.
                            dcBuscar.CommandText = @" 
                                    SELECT 
                                    DISTINCT(l.codtercero) AS CodTercero, 
                                    t.tercero, 
                                    SUM(l.valor) AS vrltotal, 
                                    SUM(CASE WHEN c.codcoleccion = ('PROCESAN') AND l.codtercero IS NOT NULL THEN 0 ELSE l.valor END) AS vrldeduccion,  
                                    t.nit, 
                                    " + Motor.Sql.Owner() + "AliasNumero_FRTH('SIIFTIPOCUEN',t.cuentatipo) AS TipoCuenta, " +
                                    @"t.numcuenta, 
                                    s.secuencia, 
                                    b.banconit, " +
                                    Motor.Sql.Owner() + "AliasNumero_FRTH('SIIFTCUENTAXPAGAR',l.codconcepto) AS TipoCuentaPorPagar " +
                                    @"FROM  
                                    liquidacion_tcl l, 
                                    coleccionconcepto_tcl c, 
                                    terceros_tcl t left join banco_th b on t.codbanco = b.codbanco, 
                                    tercerosecuencia_th s, 
                                    vinculaciondet_tpp vd " +
                                    @"WHERE " + Motor.CrearParam(dcBuscar, "Informacion") + @" = 1 
                                    AND l.codnomina = " + Motor.CrearParam(dcBuscar, "Liquidacion") +
                                    @"
                                    AND l.codtercero IS NOT NULL 
                                    AND l.codconcepto = c.codconcepto 
                                    AND c.codcoleccion IN ('SIIFPATRONAL','PROCESAN') 
                                    AND t.codtercero = l.codtercero 
                                    AND l.CodCentroCosto LIKE  " + Motor.CrearParam(dcBuscar, "CentroCosto") +
                                    @"
                                    AND EXISTS( 
                                    SELECT 'X' FROM EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp 
                                    WHERE eg.CodEsquema = l.CodEsquema 
                                    AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcBuscar, "Esquemas") +
                                    @"
                                    AND gp.CodGrupoProcedencia = " + Motor.CrearParam(dcBuscar, "Procedencias") +
                                    @"
                                    AND l.codprocedencia = gp.codprocedencia 
                                    ) 
                                    AND s.CodTercero = l.CodTercero " +
                                    @"
                                    AND vd.numvinculacion = l.numvinculacion
                                    AND vd.vinculaciondet = l.vinculaciondet
                                    And vd.codarea Between " + Motor.CrearParam(dcBuscar, "AreaIni") + " And " + Motor.CrearParam(dcBuscar, "AreaFin") +
                                    @"
                                    GROUP BY l.codtercero,  
                                            t.tercero,  
                                            t.nit,   
                                            " + Motor.Sql.Owner() + "AliasNumero_FRTH('SIIFTIPOCUEN', t.cuentatipo),  " +
                                            @"t.numcuenta,  
                                            s.secuencia,  
                                            b.banconit,  
                                " + Motor.Sql.Owner() + @"AliasNumero_FRTH('SIIFTCUENTAXPAGAR', l.codconcepto)
                                    ORDER BY l.codtercero ";

                            Motor.ValorParam(dcBuscar, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(dcBuscar, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(dcBuscar, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(dcBuscar, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(dcBuscar, "Informacion", ResultadoParametro(4));
                            // Parameters 6 and 7 bound the vinculaciondet area with an inclusive
                            // BETWEEN.
                            Motor.ValorParam(dcBuscar, "AreaIni", ResultadoParametro(6));
                            Motor.ValorParam(dcBuscar, "AreaFin", ResultadoParametro(7));

                            // Allows up to 1000 seconds for the grouped query.
                            dcBuscar.CommandTimeout = 1000;
                            using (var dr = dcBuscar.ExecuteReader())
                            {
                                while (dr.Read())
                                {

                                    Total = Total + 1;

                                    //En la primera fila y cada 500 filas actualiza el estado de la peticion
                                    if (Total == 1 || Total % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Total.ToString());

                                    // Truncate drops the fraction toward zero rather than
                                    // rounding. For example, 1234.99 becomes 1234, and -5.7
                                    // becomes -5.
                                    vrltotal = decimal.Parse(dr.GetValue(2).ToString());
                                    vrltotal = decimal.Truncate(vrltotal);
                                    vrldeduccion = decimal.Parse(dr.GetValue(3).ToString());
                                    vrldeduccion = decimal.Truncate(vrldeduccion);
                                    // The net comes from the already truncated values, so it is
                                    // always a whole number. For example, 1500 minus 300 gives
                                    // 1200, which is written as 1200,00.
                                    vrlapagar = vrltotal - vrldeduccion;
                                    vrlapagar = decimal.Truncate(vrlapagar);
                                    // Twelve fields with no delimiter after the last one. The
                                    // amounts always end in ",00" because their fractions were
                                    // removed above.
                                    StringBuilder stb = new StringBuilder();
                                    stb.Append(dr.GetValue(7).ToString() + delimitador);     //SECUENCIA
                                    stb.Append("01" + delimitador);                          //CODIGO POR DEFECTO '01'
                                    stb.Append(dr.GetValue(4).ToString() + delimitador);     //NIT
                                    stb.Append("AC" + delimitador);                          //CODIGO   'AC'   
                                    stb.Append("01" + delimitador);                          //TIPO DE IDENTIFICACION '01'   
                                    stb.Append(dr.GetValue(8).ToString() + delimitador);     //NIT BANCO
                                    stb.Append(dr.GetValue(5).ToString() + delimitador);     //TIPO CUENTA
                                    stb.Append(dr.GetValue(6).ToString() + delimitador);     //NUMERO CUENTA
                                    stb.Append(dr.GetValue(9).ToString() + delimitador);     //TIPO CUENTA POR PAGAR
                                    stb.Append(vrltotal.ToString() + ",00" + delimitador);   //VALOR BRUTO 
                                    stb.Append(vrldeduccion.ToString() + ",00" + delimitador);   //DEDUCCIONES
                                    stb.Append(vrlapagar.ToString() + ",00");              //NETO
                                    // The replacement runs on the fully built line, including the
                                    // fixed codes.
                                    if (bCterEspeciales)
                                        stb = prcHerramientas.ReemplazarCaracteresEspeciales(stb);

                                    // The guide node is built from the current reader row before
                                    // the line is written, while the reader is still on that row.
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    viFila = prcHerramientas.EscribirLinea(stb, true, false, viFila);
                                }
                            }
                        }
                    }

                    // Expense-code layout: one line per third party and expense code. It reads the
                    // sequence table but does not rebuild it.
                    if (iInformacion == 2)
                    {
                        using (IDbCommand dcBuscar = Motor.CrearCommand(cnBD))
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                            // Grouping by codgasto splits a third party's total into one row for
                            // each expense code.
                            dcBuscar.CommandText = " SELECT " +
                            " DISTINCT(l.codtercero) AS CodTercero, " +
                            " t.tercero, " +
                            " SUM(l.valor) AS vrltotal, " +
                            " s.secuencia, " +
                            " l.codgasto " +
                            " FROM " +
                            " liquidacion_tcl l, " +
                            " coleccionconcepto_tcl c, " +
                            " terceros_tcl t, " +
                            " tercerosecuencia_th s, " +
                            " vinculaciondet_tpp vd " +
                            " WHERE " + Motor.CrearParam(dcBuscar, "Informacion") + " = 2 " +
                            " AND l.codnomina = " + Motor.CrearParam(dcBuscar, "Liquidacion") +
                            " AND l.codtercero IS NOT NULL " +
                            " AND l.codconcepto = c.codconcepto " +
                            " AND c.codcoleccion IN ('SIIFPATRONAL','PROCESAN') " +
                            " AND t.codtercero = l.codtercero " +
                            " AND l.CodCentroCosto LIKE  " + Motor.CrearParam(dcBuscar, "CentroCosto") +
                            " AND EXISTS( " +
                            " SELECT 'X' FROM EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp " +
                            " WHERE eg.CodEsquema = l.CodEsquema " +
                            " AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcBuscar, "Esquemas") +
                            " AND gp.CodGrupoProcedencia = " + Motor.CrearParam(dcBuscar, "Procedencias") +
                            " AND l.codprocedencia = gp.codprocedencia " +
                            " ) " +
                            " AND s.CodTercero = l.CodTercero " +
                            " AND vd.numvinculacion = l.numvinculacion " +
                            "AND vd.vinculaciondet = l.vinculaciondet " +
                            "And vd.codarea Between " + Motor.CrearParam(dcBuscar, "AreaIni") + " And " + Motor.CrearParam(dcBuscar, "AreaFin") +
                            " GROUP BY " +
                            " l.codtercero, " +
                            " t.tercero, " +
                            " s.secuencia, " +
                            " l.codgasto " +
                            " ORDER BY l.codtercero ";
                            Motor.ValorParam(dcBuscar, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(dcBuscar, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(dcBuscar, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(dcBuscar, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(dcBuscar, "Informacion", ResultadoParametro(4));
                            Motor.ValorParam(dcBuscar, "AreaIni", ResultadoParametro(6));
                            Motor.ValorParam(dcBuscar, "AreaFin", ResultadoParametro(7));
                            dcBuscar.CommandTimeout = 1000;
                            using (var dr = dcBuscar.ExecuteReader())
                            {
                                while (dr.Read())
                                {

                                    Total = Total + 1;

                                    //En la primera fila y cada 500 filas actualiza el estado de la peticion
                                    if (Total == 1 || Total % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Total.ToString());

                                    vrltotal = decimal.Parse(dr.GetValue(2).ToString());
                                    vrltotal = decimal.Truncate(vrltotal);
                                    // The same note number from parameter 5 goes on every line.
                                    // Because ResultadoParametro reparses the XML, this reparsing
                                    // happens once per row.
                                    Secuencia = ResultadoParametro(5).ToString();
                                    StringBuilder stb = new StringBuilder();
                                    // Four fields: sequence, note number, expense code and amount
                                    // with ",00".
                                    stb.Append(dr.GetValue(3).ToString() + delimitador);   //02  SECUENCIAL TERCE
                                    stb.Append(Secuencia + delimitador);                    //03  NUMERO NOTA 
                                    stb.Append(dr.GetValue(4).ToString() + delimitador);    //04  COD GASTO
                                    stb.Append(vrltotal.ToString() + ",00");                //06  VALOR
                                    if (bCterEspeciales)
                                        stb = prcHerramientas.ReemplazarCaracteresEspeciales(stb);

                                    prcHerramientas.GenerarNodoGuia(dr);
                                    viFila = prcHerramientas.EscribirLinea(stb, true, false, viFila);
                                }
                            }
                        }
                    }

                    // Deduction layout: it reads only the SIIFPATRONAL collection, so PROCESAN
                    // amounts never appear in this file.
                    if (iInformacion == 3)
                    {
                        using (IDbCommand dcBuscar = Motor.CrearCommand(cnBD))
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                            // Third parties whose publica flag is 'S' get their code from the
                            // SIIFDEDUCPUB alias list, and all others from SIIFDEDUCPRIV. The CASE
                            // is repeated in the GROUP BY, so there is one row per third party and
                            // deduction code.
                            dcBuscar.CommandText = " SELECT " +
                            " DISTINCT(l.codtercero) AS CodTercero, " +
                            " t.tercero, " +
                            " SUM(l.valor) AS vrltotal, " +
                            " t.nit, " +
                            " s.secuencia, " +
                            " case when t.publica = 'S' then " + Motor.Sql.Owner() + " AliasNumero_FRTH('SIIFDEDUCPUB',l.codconcepto) else " + Motor.Sql.Owner() + " AliasNumero_FRTH('SIIFDEDUCPRIV',l.codconcepto) end AS codigoDeduc " +
                            " FROM " +
                            " liquidacion_tcl l, " +
                            " coleccionconcepto_tcl c, " +
                            " terceros_tcl t, " +
                            " tercerosecuencia_th s, " +
                            " vinculaciondet_tpp vd " +
                            " WHERE " + Motor.CrearParam(dcBuscar, "Informacion") + " = 3 " +
                            " AND l.codnomina = " + Motor.CrearParam(dcBuscar, "Liquidacion") +
                            " AND l.codtercero IS NOT NULL " +
                            " AND l.codconcepto = c.codconcepto " +
                            " AND c.codcoleccion IN ('SIIFPATRONAL') " +
                            " AND t.codtercero = l.codtercero " +
                            " AND l.CodCentroCosto LIKE  " + Motor.CrearParam(dcBuscar, "CentroCosto") +
                            " AND EXISTS( " +
                            " SELECT 'X' FROM EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp " +
                            " WHERE eg.CodEsquema = l.CodEsquema " +
                            " AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcBuscar, "Esquemas") +
                            " AND gp.CodGrupoProcedencia = " + Motor.CrearParam(dcBuscar, "Procedencias") +
                            " AND l.codprocedencia = gp.codprocedencia " +
                            " ) " +
                            " AND s.CodTercero = l.CodTercero " +
                            " AND vd.numvinculacion = l.numvinculacion " +
                            "AND vd.vinculaciondet = l.vinculaciondet " +
                            "And vd.codarea Between " + Motor.CrearParam(dcBuscar, "AreaIni") + " And " + Motor.CrearParam(dcBuscar, "AreaFin") +
                            " GROUP BY " +
                            " l.codtercero, " +
                            " t.tercero, " +
                            " t.nit, " +
                            " s.secuencia, " +
                            "case when t.publica = 'S' then " + Motor.Sql.Owner() + " AliasNumero_FRTH('SIIFDEDUCPUB',l.codconcepto) else " + Motor.Sql.Owner() + " AliasNumero_FRTH('SIIFDEDUCPRIV',l.codconcepto) end " +
                            " ORDER BY l.codtercero ";

                            Motor.ValorParam(dcBuscar, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(dcBuscar, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(dcBuscar, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(dcBuscar, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(dcBuscar, "Informacion", ResultadoParametro(4));
                            Motor.ValorParam(dcBuscar, "AreaIni", ResultadoParametro(6));
                            Motor.ValorParam(dcBuscar, "AreaFin", ResultadoParametro(7));
                            dcBuscar.CommandTimeout = 1000;
                            using (var dr = dcBuscar.ExecuteReader())
                            {
                                while (dr.Read())
                                {

                                    Total = Total + 1;

                                    //En la primera fila y cada 500 filas actualiza el estado de la peticion
                                    if (Total == 1 || Total % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Total.ToString());

                                    // Column 2 is the summed amount, here written as the
                                    // deduction.
                                    vrldeduccion = decimal.Parse(dr.GetValue(2).ToString());
                                    vrldeduccion = decimal.Truncate(vrldeduccion);
                                    // Seven fields, where the third and fourth are left empty. For
                                    // example, a row gives "seq;code;;;4500,00;01;nit".
                                    StringBuilder stb = new StringBuilder();
                                    stb.Append(dr.GetValue(4).ToString() + delimitador); //01  SECUENCIAL TERCE
                                    stb.Append(dr.GetValue(5).ToString() + delimitador); //02  CODIGO DEDUC
                                    stb.Append(delimitador); //03  NO VA GLOSA
                                    stb.Append(delimitador); //04  VALOR BRUTO
                                    stb.Append(vrldeduccion.ToString() + ",00" + delimitador); // 05 DEDUCCION
                                    stb.Append("01" + delimitador); //06  TIPO IDENT. FIJO '01'
                                    stb.Append(dr.GetValue(3).ToString()); //07  NIT
                                    if (bCterEspeciales)
                                        stb = prcHerramientas.ReemplazarCaracteresEspeciales(stb);

                                    prcHerramientas.GenerarNodoGuia(dr);
                                    viFila = prcHerramientas.EscribirLinea(stb, true, false, viFila);
                                }
                            }
                        }
                    }

                    // The file is closed before it is stored against the request, and storing uses
                    // the same ArchivoBase flag that was passed when the file was started.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    // Reached only when nothing above threw an exception.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }
            }
            catch (Exception ex)
            {
                // The error is logged, and the full exception text, stack trace included, becomes
                // the request's status message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only if it is still open. The using block has normally
                // disposed it already.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Stores the parameter XML, the request code and both flags for Ejecutar. It replaces the
        /// PeticionBD created in the constructor and marks the request as in process, which
        /// Ejecutar does again when it starts.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        //RECUPERAR VALOR PARAMETRO
        private object ResultadoParametro(int iIndex)
        {
            // Returns the value of the iIndex-th Param under PeticionReporte/Params, where 0 is
            // the first. An index past the last Param gets a null node, so the next member access
            // throws.
            decimal dCodigo;
            object oResultado;
            string TipoDato;

            System.Xml.XmlNode NodoParam, NodoData;

            //inicializar xml
            XmlDocument pXmlDocument = new XmlDocument();
            // The XML is parsed again on every call, with no caching between calls.
            pXmlDocument.LoadXml(sParamXML);
            // referenciar el principal
            XmlNode nodoPadre = pXmlDocument.GetElementsByTagName("PeticionReporte")[0];


            //Cambia el apuntador del nodo al nodo hijo param
            NodoParam = nodoPadre.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Lee el codigo y el tipo de dato del parametro
            dCodigo = decimal.Parse(NodoParam.SelectSingleNode("Cod").InnerText);
            // Cod must parse as a decimal even though the value is not used afterwards. A
            // non-numeric Cod throws here.
            TipoDato = NodoParam.SelectSingleNode("TipoDato").InnerText.ToString();

            if (TipoDato == "F") //Si es fecha               
            {
                // With a null provider, the "/" in the format stands for the current culture's
                // date separator, so the stored text must use that separator.
                oResultado = DateTime.ParseExact(NodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            }
            else //Cualquier tipo de dato diferente a Fecha (Texto, Valor Entero, Valor Decimal, Lista, Boleano)            
            {
                // Every non-date type is returned as a string, which is why callers parse numbers
                // themselves, as Ejecutar does for parameter 4.
                oResultado = NodoParam.SelectSingleNode("Valor").InnerText.ToString();
            }

            return oResultado;
        }
    }
}
