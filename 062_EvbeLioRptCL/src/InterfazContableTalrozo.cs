/*
 * Builds a semicolon-separated accounting interface file from the payroll liquidation rows of one
 * payroll run, and reports progress and the final outcome on a request record. Inicializar must
 * run first: it stores the request's parameter XML, the request code and two output flags that
 * Ejecutar later reads. Ejecutar pulls its values out of that XML through ResultadoParametro,
 * opens a connection and writes a 17-column header. It then runs the queries for interface "140"
 * or "150" and turns each row into one or more 17-field lines written through
 * HerramientasReportes. Finally it stores the file and marks the request finished, or marks it as
 * failed with the exception text.
 */
using System;
using System.Xml;
using System.Text;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;


namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Plain-file generator used through IArchivosPLanos; it inherits the database engine (Motor)
    /// from BaseBD, and each instance holds the state of one request between Inicializar and
    /// Ejecutar.
    /// </summary>
    public class InterfazContableTalrozo : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {

        /// <summary>
        /// Owns the output file: it is opened by inicializarGeneracionArchivo, fed by EscribirLinea
        /// and GenerarNodoGuia, closed by TerminarGeneracionArchivo and stored by
        /// InsertarArchivoPlano.
        /// </summary>
        EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;
        IDbConnection cnBD;
        /// <summary>
        /// Writes status text for request CodPeticion; the constructor creates it, Inicializar
        /// replaces it with a new instance, and Ejecutar updates the status once per row read.
        /// </summary>
        EVROLIN.HG.BD.PeticionBD bdPeticion;

        /// <summary>
        /// Raw request XML set by Inicializar and parsed again on every ResultadoParametro call;
        /// while it is still empty, LoadXml throws, so Ejecutar before Inicializar ends in the
        /// error state.
        /// </summary>
        private string sParamXML = "";
        
        private long CodPeticion;

        /// <summary>
        /// When true, every line passes through ReemplazarCaracteresEspeciales just before it is
        /// written; bArchivoBase is passed unchanged to both inicializarGeneracionArchivo and
        /// InsertarArchivoPlano.
        /// </summary>
        bool bCterEspeciales;
        bool bArchivoBase;
        
        EVROLIN.HG.Comun.UtilHG Funcion;

        /// <summary>
        /// Only builds the helpers on the inherited Motor; no request data is known yet, so
        /// Inicializar has to follow before Ejecutar.
        /// </summary>
        public InterfazContableTalrozo(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }
        #region IProceso Members
        /// <summary>
        /// Entry point with a state argument; the argument is ignored and all input comes from what
        /// Inicializar stored.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole generation for the request set up in Inicializar: it reads the
        /// parameters, writes the header, runs the interface-specific queries and stores the file.
        /// Every failure is caught here and recorded on the request as an error instead of
        /// propagating.
        /// </summary>
        public void Ejecutar()
        {

            // The same name is passed as both the detail name and the main name to
            // inicializarGeneracionArchivo.
            string sNomArchivo = "InterfazContableTalrozo";
            string sNomArchivoDet = "InterfazContableTalrozo";
 
            long lTotalReg = 0;

            StringBuilder sLinea;
            string sSepar = ";";
            // Counts rows read, across both queries of interface 150 as well, and only feeds the
            // per-row status text.
            decimal iReg;

            iReg = 0;

            IDataReader dr;

            //PARAMETROS DEL REPORTE
            string sInterfaz = "";
            string sCodConcepto = "";
            string sFechaFin = "";
            string sCodIOCC = "";
            string sTipoCCOS = "";
            string sDescripDetalle = "";
            string sUsuario = "";
            string sCodTercero = "";
            // Sequence of data lines written; it increases once per line, including summary lines,
            // keeps counting across the two "150" queries, and fills the field that the header
            // labels INF_CON.
            int iConsDet = 0;

            decimal nDeb, nCre;
            string sCtaCre = "";
            string sCtaDeb = "";
            string Cadena ="";

            // In the "140" loop these hold the previous and the current row's column 0
            // (e.numDocumento); a change between them ends one person's group.
            string CuentaAnt = "";
            string CuentaAct = "";
            string TipoConcepto = "";
            // Running total for the current "140" group: rows of type "I" add their value and rows
            // of type "D" subtract it, each value first cut to an int by the cast; it is reset
            // after every summary line.
            int valorSuma = 0;


            try
            {
                // The connection is created outside the inner try so that both finally blocks can
                // reach it through the field.
                cnBD = Motor.CrearConnection();

                try
                {
                    // Parameter 0 serves twice: it is split into the codes below and is also bound
                    // as the Liquidacion value of every query.
                    Cadena = ResultadoParametro(0).ToString();
                    sFechaFin = ResultadoParametro(2).ToString();
                    // Parameter 2 goes through ToString and DateTime.Parse in the current culture
                    // and comes out as dd/MM/yyyy for the FCH_DOC field; a value that does not
                    // parse jumps to the error handling.
                    sFechaFin = System.DateTime.Parse(sFechaFin).ToString("dd/MM/yyyy");

                    // The two codes are the pieces that Funcion.Substr returns for (1, 4) and (5,
                    // 2) of parameter 0; they fill the first field and the field labeled PER_DOC
                    // on every data line.
                    sCodIOCC = Funcion.Substr(Cadena, 1, 4);
                    sTipoCCOS = Funcion.Substr(Cadena, 5, 2);

                    // Parameter 1 picks the branch; it is compared as text, so only exactly "140"
                    // or "150" produces detail lines.
                    sInterfaz = ResultadoParametro(1).ToString();

                    sUsuario = ResultadoParametro(3).ToString();

                    // Opened before any query runs; the commands below only attach this connection
                    // and never open it themselves.
                    cnBD.Open();

                    // Must come before the first EscribirLinea, because it prepares the file that
                    // every later line and guide node go into.
                    prcHerramientas.inicializarGeneracionArchivo(sNomArchivoDet, sNomArchivo, bArchivoBase);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");
                    
                    // The header has 17 columns, and every data line below appends its 17 fields
                    // in the same positional order, so changing one means changing the other and
                    // all the line builders.
                    sLinea = new StringBuilder();
                    sLinea.Append("ANO_DOC" + sSepar);
                    sLinea.Append("BASE" + sSepar);
                    sLinea.Append("CHEQUE" + sSepar);
                    sLinea.Append("COD_CCO" + sSepar);
                    sLinea.Append("COD_CTA" + sSepar);
                    sLinea.Append("COD_SUC" + sSepar);
                    sLinea.Append("COD_TER" + sSepar);
                    sLinea.Append("CRE_MOV" + sSepar);
                    sLinea.Append("DEB_MOV" + sSepar);
                    sLinea.Append("DES_MOV" + sSepar);
                    sLinea.Append("FCH_DOC" + sSepar);
                    sLinea.Append("IND_COS" + sSepar);
                    sLinea.Append("IND_TRA" + sSepar);
                    sLinea.Append("INF_CON" + sSepar);
                    sLinea.Append("NUM_DOC" + sSepar);
                    sLinea.Append("PER_DOC" + sSepar);
                    sLinea.Append("TIP_DOC");
                    
                    // EscribirLinea returns the updated total, so lTotalReg is passed in and
                    // reassigned on every call to keep the count running.
                    lTotalReg = prcHerramientas.EscribirLinea(sLinea, true, false, lTotalReg);

                    // Interface "140" writes, per person, one line per credit account and one per
                    // debit account of each row, plus a balancing summary line whenever the
                    // document number changes and once after the last row.
                    if (sInterfaz.Equals("140"))
                    {
                        using (IDbCommand cm = Motor.CrearCommand())
                        {                     
                            // The ORDER BY on l.codempleado keeps all rows of one employee
                            // together, and the change detection on numDocumento depends on that
                            // adjacency; AliasNumero_FRH keeps only concepts mapped to '140', and
                            // rows with neither account are dropped.
                            cm.CommandText = " Select e.numDocumento, tipoConcepto, CtaCredito, CtaDebito, Valor, l.CodTercero, t.Nit, " + Motor.Sql.SubStr() + "(pl.nomina,1,40) desc_mov " +
                                            " from liquidacion_tcl l LEFT JOIN terceros_tcl t ON  t.codtercero=l.codtercero, " +
                                            " empleado_tpp e, procesoliquidacion_tcl pl " +
                                            " where l.codnomina= " + Motor.CrearParam(cm, "Liquidacion") + " and pl.codnomina = l.codnomina " +
                                            " and l.codempleado = e.codempleado and " + Motor.Sql.Owner() + "AliasNumero_FRH('INTCO_TIPCO', l.TipoConcepto) =  '140' " +
                                            " and (l.CtaCredito is not null OR " +
                                            " 	l.CtaDebito  is not null) order by l.codempleado, tipoconcepto, l.codtercero, ctacredito, ctadebito ";

                            // Binds parameter 0 to the Liquidacion placeholder created through
                            // CrearParam in the command text.
                            Motor.ValorParam(cm, "Liquidacion", ResultadoParametro(0));
                           
                            cm.Connection = cnBD;
                            
                            using (dr = cm.ExecuteReader())
                            {

                                // Configuration value 701 is the account used on the summary
                                // lines.
                                sCodConcepto = Motor.LeerConfiguracion(701, "");

                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - (Final) " );
                                while (dr.Read())
                                {
                                    CuentaAnt = CuentaAct;
                                    CuentaAct = dr.GetString(0);
                                    sDescripDetalle = Funcion.Nvl(dr, 7, "").ToString();
                                    TipoConcepto = dr.GetValue(1).ToString();
                                    sCtaCre = Funcion.Nvl(dr, 2, "").ToString();
                                    sCtaDeb =  Funcion.Nvl(dr, 3, "").ToString();
                                    // A summary line is written only when the document number
                                    // changes and there is a previous one; on the first row
                                    // CuentaAnt is "", so nothing is emitted. Example: rows A, A,
                                    // B write A's summary on reaching the first B row.
                                    if(!CuentaAct.Equals(CuentaAnt) && !CuentaAnt.Equals(""))
                                    {
                                        // The summary belongs to the finished group, so its third
                                        // party is the previous document number while the
                                        // accumulated total goes into the eighth field.
                                        sCodTercero = CuentaAnt;
                                        nDeb = valorSuma;
                                        nCre = 0;
                                        iConsDet = iConsDet + 1;
                                        sLinea.Clear();
                                        sLinea.Append("" + sCodIOCC + sSepar);
                                        sLinea.Append("0" + sSepar);
                                        sLinea.Append(" " + sSepar);
                                        sLinea.Append("0" + sSepar);
                                        sLinea.Append("" + sCodConcepto + sSepar);
                                        sLinea.Append("0" + sSepar);
                                        sLinea.Append("" + sCodTercero + sSepar);
                                        // Amounts are truncated and given a literal ",00"; 1234.56
                                        // prints as "1234,00" and a total of -500 prints as
                                        // "-500,00".
                                        sLinea.Append("" + decimal.Truncate(nDeb) + ",00" + sSepar);
                                        sLinea.Append("" + decimal.Truncate(nCre) + ",00" + sSepar);
                                        // The reader has already moved to the first row of the new
                                        // group, so the description and the guide node on this
                                        // summary line come from that row.
                                        sLinea.Append("" + dr.GetValue(7) + sSepar);
                                        sLinea.Append("" + sFechaFin + sSepar);
                                        sLinea.Append(" " + sSepar);
                                        sLinea.Append(" " + sSepar);
                                        sLinea.Append("" + iConsDet + sSepar);
                                        sLinea.Append("" + sUsuario + sSepar);
                                        sLinea.Append("" + sTipoCCOS + sSepar);
                                        sLinea.Append("" + sInterfaz);

                                        if (bCterEspeciales)
                                            sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                        prcHerramientas.GenerarNodoGuia(dr);

                                        lTotalReg = prcHerramientas.EscribirLinea(sLinea, true, false, lTotalReg);
                                        // Resetting here starts the new group at zero before the
                                        // current row's value is added below.
                                        valorSuma = 0;
                 
                                    }
                                   
                                    // Types other than "I" and "D" leave the total unchanged.
                                    // Example: I 1000.75 then D 300 gives 1000 - 300 = 700 for the
                                    // group's summary line.
                                    if (TipoConcepto.Equals("I"))
                                    {
                                        valorSuma += (int)dr.GetDecimal(4);

                                    }
                                    if (TipoConcepto.Equals("D"))
                                    {
                                        valorSuma -= (int)dr.GetDecimal(4);
                                    }
                                    // Income rows use the person's document number as third party;
                                    // all other rows use the third party's Nit, or "" when the
                                    // left join found none.
                                    if (TipoConcepto.Equals("I"))
                                    {
                                        sCodTercero = CuentaAct;
                                    }
                                    else
                                    {
                                        sCodTercero = Funcion.Nvl(dr, 6, "").ToString();
                                    }
                                    // A credit account yields a line whose amount sits in the
                                    // eighth field, labeled CRE_MOV in the header, with 0,00 in
                                    // DEB_MOV.
                                    if (!sCtaCre.Equals(""))
                                    {
                                        sCodConcepto = sCtaCre;
                                        nDeb = dr.GetDecimal(4);
                                        nCre = 0;
                                        iConsDet = iConsDet + 1;
                                        sLinea.Clear();
                                        sLinea.Append("" + sCodIOCC + sSepar);
                                        sLinea.Append("0" + sSepar);
                                        sLinea.Append(" " + sSepar);
                                        sLinea.Append("0" + sSepar);
                                        sLinea.Append("" + sCodConcepto + sSepar);
                                        sLinea.Append("0" + sSepar);
                                        sLinea.Append("" + sCodTercero + sSepar);
                                        sLinea.Append("" + decimal.Truncate(nDeb) + ",00" + sSepar);
                                        sLinea.Append("" + decimal.Truncate(nCre) + ",00" + sSepar);
                                        sLinea.Append("" + dr.GetValue(7) + sSepar);
                                        sLinea.Append("" + sFechaFin + sSepar);
                                        sLinea.Append(" " + sSepar);
                                        sLinea.Append(" " + sSepar);
                                        sLinea.Append("" + iConsDet + sSepar);
                                        sLinea.Append("" + sUsuario + sSepar);
                                        sLinea.Append("" + sTipoCCOS + sSepar);
                                        sLinea.Append("" + sInterfaz);

                                        if (bCterEspeciales)
                                            sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                        prcHerramientas.GenerarNodoGuia(dr);

                                        lTotalReg = prcHerramientas.EscribirLinea(sLinea, true, false, lTotalReg);
                                   }
                                    // Independent of the credit check, so a row carrying both
                                    // accounts produces two lines with consecutive iConsDet
                                    // values.
                                    if (!sCtaDeb.Equals(""))
                                    {
                                        sCodConcepto = sCtaDeb;
                                        nDeb = 0;
                                        nCre = dr.GetDecimal(4);
                                        iConsDet = iConsDet + 1;
                                        sLinea.Clear();
                                        sLinea.Append("" + sCodIOCC + sSepar);
                                        sLinea.Append("0" + sSepar);
                                        sLinea.Append(" " + sSepar);
                                        sLinea.Append("0" + sSepar);
                                        sLinea.Append("" + sCodConcepto + sSepar);
                                        sLinea.Append("0" + sSepar);
                                        sLinea.Append("" + sCodTercero + sSepar);
                                        sLinea.Append("" + decimal.Truncate(nDeb) + ",00" + sSepar);
                                        sLinea.Append("" + decimal.Truncate(nCre) + ",00" + sSepar);
                                        sLinea.Append("" + dr.GetValue(7) + sSepar);
                                        sLinea.Append("" + sFechaFin + sSepar);
                                        sLinea.Append(" " + sSepar);
                                        sLinea.Append(" " + sSepar);
                                        sLinea.Append("" + iConsDet + sSepar);
                                        sLinea.Append("" + sUsuario + sSepar);
                                        sLinea.Append("" + sTipoCCOS + sSepar);
                                        sLinea.Append("" + sInterfaz);

                                        if (bCterEspeciales)
                                            sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                        prcHerramientas.GenerarNodoGuia(dr);

                                        lTotalReg = prcHerramientas.EscribirLinea(sLinea, true, false, lTotalReg);

                                    }
                                    iReg = iReg + 1;

                                    // The status is updated on every row, giving the request a
                                    // live progress counter at the cost of one status write per
                                    // row.
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iReg);


                                }
                                // Read again because the per-row lines overwrite sCodConcepto with
                                // row accounts, and the closing summary must use account 701.
                                sCodConcepto = Motor.LeerConfiguracion(701, "");
                               
                                // Closes the last group, which no change of document number will
                                // trigger; with zero rows it still writes one line with an empty
                                // third party and 0,00.
                                sCodTercero = CuentaAct;
                                nDeb = valorSuma;
                                nCre = 0;
                                iConsDet = iConsDet + 1;
                                sLinea.Clear();
                                sLinea.Append("" + sCodIOCC + sSepar);
                                sLinea.Append("0" + sSepar);
                                sLinea.Append(" " + sSepar);
                                sLinea.Append("0" + sSepar);
                                sLinea.Append("" + sCodConcepto + sSepar);
                                sLinea.Append("0" + sSepar);
                                sLinea.Append("" + sCodTercero + sSepar);
                                sLinea.Append("" + decimal.Truncate(nDeb) + ",00" + sSepar);
                                sLinea.Append("" + decimal.Truncate(nCre) + ",00" + sSepar);
                                // The reader is exhausted at this point, so the description is the
                                // one saved from the last row read instead of a reader column.
                                sLinea.Append("" + sDescripDetalle + sSepar);
                                sLinea.Append("" + sFechaFin + sSepar);
                                sLinea.Append(" " + sSepar);
                                sLinea.Append(" " + sSepar);
                                sLinea.Append("" + iConsDet + sSepar);
                                sLinea.Append("" + sUsuario + sSepar);
                                sLinea.Append("" + sTipoCCOS + sSepar);
                                sLinea.Append("" + sInterfaz);

                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                prcHerramientas.GenerarNodoGuia(dr);

                                lTotalReg = prcHerramientas.EscribirLinea(sLinea, true, false, lTotalReg);
                                valorSuma = 0;

                            }

                        }

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Terminar Generacion de Archivo");

                        // Closes the file only for this branch; the storing step further down runs
                        // for every interface value.
                        prcHerramientas.TerminarGeneracionArchivo();
                    }



                    // Interface "150" runs two queries into the same file: aggregated '150CON'
                    // totals first, then per-row '150DET' lines, with iConsDet and iReg carrying
                    // on from one to the next.
                    if (sInterfaz.Equals("150"))
                    {
                        using (IDbCommand cm = Motor.CrearCommand())
                        {
                            // The UNION ALL returns one row per credit account, Nit and payroll
                            // name with the summed value in cre_mov, followed by the same grouping
                            // for debit accounts in deb_mov; each half leaves the other amount as
                            // 0.
                            cm.CommandText = "  Select l.CtaCredito Cod_Cta, " +
                                            "	t.nit cod_ter, " +
                                            "	sum(l.valor) cre_mov, " +
                                            "	0 deb_mov, " + Motor.Sql.SubStr() + "(pl.NOMINA,1,40) desc_mov " +
                                            "	from liquidacion_tcl l LEFT JOIN terceros_tcl t ON  t.codtercero=l.codtercero, " +
                                            "	procesoliquidacion_tcl pl " +
                                            "	where l.codnomina= " + Motor.CrearParam(cm, "Liquidacion") + " " +
                                            "	and pl.codnomina = l.codnomina  " +
                                            "	and " + Motor.Sql.Owner() + "AliasNumero_FRH('INTCO_TIPCO', l.TipoConcepto) =  '150CON' " +
                                            "	and l.CtaCredito is not null " +
                                            "	group by " +
                                            "	l.CtaCredito,t.nit, nomina " +
                                            "	UNION ALL " +
                                            "	Select " +
                                            "	l.CtaDebito Cod_Cta, " +
                                            "	t.nit cod_ter, " +
                                            "	0 cre_mov, " +
                                            "	sum(l.valor) deb_mov, " + Motor.Sql.SubStr() + "(pl.NOMINA,1,40) desc_mov " +
                                            "	from liquidacion_tcl l LEFT JOIN terceros_tcl t ON  t.codtercero=l.codtercero, " +
                                            "	procesoliquidacion_tcl pl " +
                                            "	where l.codnomina= " + Motor.NombreParam("Liquidacion") + 
                                            "	and pl.codnomina = l.codnomina " +
                                            "	and " + Motor.Sql.Owner() + "AliasNumero_FRH('INTCO_TIPCO', l.TipoConcepto) =  '150CON' " +
                                            "	and l.CtaDebito is not null " +
                                            "	group by " +
                                            "	l.CtaDebito,t.nit, nomina";

                            // The first select creates the parameter through CrearParam while the
                            // second refers to it through NombreParam, so this one binding
                            // supplies both halves of the union.
                            Motor.ValorParam(cm, "Liquidacion", ResultadoParametro(0));

                            cm.Connection = cnBD;

                            using (dr = cm.ExecuteReader())
                            {
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - (Final) ");
                                while (dr.Read())
                                {

                                    // Each aggregated row becomes exactly one line whose account,
                                    // Nit, amounts and description come straight from query
                                    // columns 0 to 4.
                                    sLinea.Clear();
                                    iConsDet = iConsDet + 1;
                                    sLinea.Append("" + sCodIOCC + sSepar);
                                    sLinea.Append("0" + sSepar);
                                    sLinea.Append(" " + sSepar);
                                    sLinea.Append("0" + sSepar);
                                    sLinea.Append("" + dr.GetValue(0) + sSepar);
                                    sLinea.Append("0" + sSepar);
                                    sLinea.Append("" + dr.GetValue(1) + sSepar);
                                    // The summed amounts are read with GetDecimal, so a sum column
                                    // returned as another type makes GetDecimal fail and the
                                    // request goes to the error state.
                                    sLinea.Append("" + decimal.Truncate(dr.GetDecimal(2)) + ",00" + sSepar);
                                    sLinea.Append("" + decimal.Truncate(dr.GetDecimal(3)) + ",00" + sSepar);
                                    sLinea.Append("" + dr.GetValue(4) + sSepar);
                                    sLinea.Append("" + sFechaFin + sSepar);
                                    sLinea.Append(" " + sSepar);
                                    sLinea.Append(" " + sSepar);
                                    sLinea.Append("" + iConsDet + sSepar);
                                    sLinea.Append("" + sUsuario + sSepar);
                                    sLinea.Append("" + sTipoCCOS + sSepar);
                                    sLinea.Append("" + sInterfaz);

                                    if (bCterEspeciales)
                                        sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                    prcHerramientas.GenerarNodoGuia(dr);

                                    lTotalReg = prcHerramientas.EscribirLinea(sLinea, true, false, lTotalReg);

                                    iReg = iReg + 1;
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iReg);

                                }
                            }
                        }
                        // Same row query as the "140" branch but filtered to '150DET'; no
                        // balancing summary lines are written here.
                        using (IDbCommand cm = Motor.CrearCommand())
                        {
                            cm.CommandText = "  Select e.numDocumento, tipoConcepto, CtaCredito, CtaDebito, Valor, l.CodTercero, t.Nit, " + Motor.Sql.SubStr() + "(pl.nomina,1,40) desc_mov " +
                                            "  from liquidacion_tcl l LEFT JOIN terceros_tcl t ON  t.codtercero=l.codtercero, " +
                                            "  empleado_tpp e, procesoliquidacion_tcl pl " +
                                            "  where  l.codnomina = " + Motor.CrearParam(cm, "Liquidacion") + " and pl.codnomina = l.codnomina " +
                                            "  and l.codempleado = e.codempleado and " + Motor.Sql.Owner() + "AliasNumero_FRH('INTCO_TIPCO', l.TipoConcepto) =  '150DET' " +
                                            "  and (l.CtaCredito is not null OR " +
                                            " 	l.CtaDebito  is not null) order by l.codempleado, tipoconcepto, l.codtercero, ctacredito, ctadebito ";

                            Motor.ValorParam(cm, "Liquidacion", ResultadoParametro(0));

                            cm.Connection = cnBD;
                          
                            using (dr = cm.ExecuteReader())
                            {
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - (Final) ");
                                while (dr.Read())
                                {
                                    sCtaCre = Funcion.Nvl(dr, 2, "").ToString();
                                    sCtaDeb = Funcion.Nvl(dr, 3, "").ToString();
                                    // Unlike the "140" branch, every line here uses the employee's
                                    // document number as third party, whatever the concept type.
                                    sCodTercero = Funcion.Nvl(dr, 0, "").ToString();
                                    // As in the "140" loop, the credit account fills CRE_MOV and
                                    // the debit account fills DEB_MOV, and a row with both gives
                                    // two lines.
                                    if (!sCtaCre.Equals(""))
                                    {
                                        sCodConcepto = sCtaCre;
                                        nDeb = dr.GetDecimal(4);
                                        nCre = 0;
                                        iConsDet = iConsDet + 1;
                                        sLinea.Clear();
                                        sLinea.Append("" + sCodIOCC + sSepar);
                                        sLinea.Append("0" + sSepar);
                                        sLinea.Append(" " + sSepar);
                                        sLinea.Append("0" + sSepar);
                                        sLinea.Append("" + sCodConcepto + sSepar);
                                        sLinea.Append("0" + sSepar);
                                        sLinea.Append("" + sCodTercero + sSepar);
                                        sLinea.Append("" + decimal.Truncate(nDeb) + ",00" + sSepar);
                                        sLinea.Append("" + decimal.Truncate(nCre) + ",00" + sSepar);
                                        sLinea.Append("" + dr.GetValue(7) + sSepar);
                                        sLinea.Append("" + sFechaFin + sSepar);
                                        sLinea.Append(" " + sSepar);
                                        sLinea.Append(" " + sSepar);
                                        sLinea.Append("" + iConsDet + sSepar);
                                        sLinea.Append("" + sUsuario + sSepar);
                                        sLinea.Append("" + sTipoCCOS + sSepar);
                                        sLinea.Append("" + sInterfaz);

                                        if (bCterEspeciales)
                                            sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                        prcHerramientas.GenerarNodoGuia(dr);

                                        lTotalReg = prcHerramientas.EscribirLinea(sLinea, true, false, lTotalReg);
                                    }
                                    if (!sCtaDeb.Equals(""))
                                    {
                                        sCodConcepto = sCtaDeb;
                                        nDeb = 0;
                                        nCre = dr.GetDecimal(4);
                                        iConsDet = iConsDet + 1;
                                        sLinea.Clear();
                                        sLinea.Append("" + sCodIOCC + sSepar);
                                        sLinea.Append("0" + sSepar);
                                        sLinea.Append(" " + sSepar);
                                        sLinea.Append("0" + sSepar);
                                        sLinea.Append("" + sCodConcepto + sSepar);
                                        sLinea.Append("0" + sSepar);
                                        sLinea.Append("" + sCodTercero + sSepar);
                                        sLinea.Append("" + decimal.Truncate(nDeb) + ",00" + sSepar);
                                        sLinea.Append("" + decimal.Truncate(nCre) + ",00" + sSepar);
                                        sLinea.Append("" + dr.GetValue(7) + sSepar);
                                        sLinea.Append("" + sFechaFin + sSepar);
                                        sLinea.Append(" " + sSepar);
                                        sLinea.Append(" " + sSepar);
                                        sLinea.Append("" + iConsDet + sSepar);
                                        sLinea.Append("" + sUsuario + sSepar);
                                        sLinea.Append("" + sTipoCCOS + sSepar);
                                        sLinea.Append("" + sInterfaz);

                                        if (bCterEspeciales)
                                            sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                        prcHerramientas.GenerarNodoGuia(dr);

                                        lTotalReg = prcHerramientas.EscribirLinea(sLinea, true, false, lTotalReg);

                                    }
                                    iReg = iReg + 1;
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iReg);

                                }
                            }
                        }
                        // Marks the end of the "150" detail before the file is closed.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Terminar Generacion de Archivo");

                        prcHerramientas.TerminarGeneracionArchivo();
                    }

                  


                    // Reached for every interface value; with a value other than "140" or "150"
                    // only the header has been written and TerminarGeneracionArchivo was never
                    // called before storing.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertar Archivo");

                    // Stores the generated file against the request as type "TXT".
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    // Terminado is set only after storing succeeds; any exception before this
                    // leaves the request in Error through the catch below.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }
                finally
                {
                    // Disposes the connection whether or not generation succeeded; the outer
                    // finally then checks the state of this same object.
                    if (cnBD != null)
                        cnBD.Dispose();
                }
            }
            catch (Exception e)
            {
                // Any failure, from a missing XML parameter to a query or write error, is handed
                // to EventoCatch and recorded on the request with the full exception text, so
                // Ejecutar itself never throws.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes only if the connection still reports Open after the inner dispose.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }


        /// <summary>
        /// Must run before Ejecutar: it stores the XML, request code and output flags in the fields
        /// Ejecutar reads, then records the first status on the request.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            
            // Replaces the PeticionBD built in the constructor, so status writes from here on use
            // this new instance.
            bdPeticion = new EVROLIN.HG.BD.PeticionBD(Motor);
            
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the value of the Param element at position iIndex (zero-based) under
        /// PeticionReporte/Params, parsing the XML again on each call; a missing element yields a
        /// null node and a NullReferenceException that Ejecutar's catch records.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal lCod;
            object resultado;
            string sTipoDato;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);

            // Only the first PeticionReporte element is used; any further ones are ignored.
            XmlNode tmpNodoPeticionReporte = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode tmpNodoParametro = tmpNodoPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal, or the call throws even when only Valor is needed.
            lCod = decimal.Parse(tmpNodoParametro.SelectSingleNode("Cod").InnerText);

            sTipoDato = tmpNodoParametro.SelectSingleNode("TipoDato").InnerText.ToString();
            // Type "F" returns a DateTime read strictly as yyyy/MM/dd; every other type returns
            // Valor as a string, so callers that need text call ToString on either result.
            if (sTipoDato == "F")
                resultado = DateTime.ParseExact(tmpNodoParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                resultado = tmpNodoParametro.SelectSingleNode("Valor").InnerText.ToString();

            return resultado;
        }
        #endregion
    }
}
