/*
 * Builds a semicolon-separated text file for one payroll month, with a 33-column header row and
 * then one row of payroll totals per group of employee, contract and risk group. Inicializar
 * stores the request XML, the request code and two flags, and Ejecutar reads all of them, so it
 * must run first. Ejecutar reads the month and its filters through ResultadoParametro and runs one
 * aggregate query over liquidation lines whose concepts belong to collections starting with
 * 'UGPP'. For each row it runs four more lookups (hire or exit, EPS fund, AFP fund, high-risk
 * flag), each on a connection of its own. Progress, completion and errors are recorded against the
 * request through PeticionBD.
 */
using System;
using System.Data.Common;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using System.Data;
using EVROLIN.HG.Comun;
using System.Text;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Instance fields carry state between Inicializar, Ejecutar and the private lookups, and some
    /// of them (sNovedades, sFondoEps, sFondoAFP) are overwritten on every detail row.
    /// </summary>
    class UgppArchivo : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Owns the output file: Ejecutar initialises it, writes the header and the rows,
        /// terminates it and then stores it, and that order must be kept.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can see the connection; the using
        /// statement also disposes it.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Created here and created again in Inicializar, so state changes always go through a
        /// PeticionBD built on the current Motor.
        /// </summary>
        PeticionBD bdPeticion;
        EVROLIN.HG.Comun.UtilHG Funcion;
        UtilRptBD Util;

        int iFila;  
        /// <summary>
        /// Holds the hire/exit text for the current row; ObtenerNovedadIngresoRetiro writes it
        /// directly and Ejecutar assigns its return value to it again.
        /// </summary>
        string sNovedades = "";
        string sColeccion = "";
        string sFondo = "";
        string sDescripcion = "";
        /// <summary>
        /// AFP fund name for the current row, replaced on each iteration before it is written to
        /// column 31.
        /// </summary>
        string sFondoAFP = "";
        /// <summary>
        /// EPS fund name for the current row, written to column 30.
        /// </summary>
        string sFondoEps = "";

        DateTime dtFechaIniLiq, dtFechaFinLiq;
        /// <summary>
        /// Raw request XML; ResultadoParametro parses it again on every call, so it must be set by
        /// Inicializar before Ejecutar runs.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Request code used for every state change, from "Iniciando..." through per-row progress
        /// to Terminado or Error.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each detail row, but not the header, goes through
        /// ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales = false;
        /// <summary>
        /// Passed both when the file is initialised and when it is inserted, so the two calls get
        /// the same flag.
        /// </summary>
        bool bArchivoBase = false;

        /// <summary>
        /// All helpers share the Motor passed to the base class; no request data is available until
        /// Inicializar is called.
        /// </summary>
        public UgppArchivo(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);

            iFila = 0;
        }

        #region "Metodos incializadores"

        /// <summary>
        /// The argument is ignored; this overload only runs the parameterless Ejecutar, so it fits
        /// where a one-object callback signature is needed.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }

        /// <summary>
        /// Expects Inicializar to have run. Parameter 0 is the period, and its first six characters
        /// are read as yyyyMM. Parameter 1 is the schema group, parameter 2 the origin group, and
        /// parameter 3 a cost-centre prefix, where "0" means no cost-centre filter.
        /// </summary>
        public void Ejecutar()
        {
            // Every field, including the last, is followed by this delimiter, so each line ends
            // with ";".
            string sDel = ";";

            string sAnioNom = "";
            string sMes = "";

            // Row counter used only in the progress message sent for each row.
            decimal decinum;

            decinum = 0;

            string sGrupoRiesgo = "";
            string sOtrosPagos = "";
            string sNoConstSal = "";
            string alto = "";

            // Parameter 0 "201403" gives year 2014 and month 03, so FechaInicial is 1 March 2014.
            // This parsing runs before the try block, so a period shorter than six characters or
            // one that is not numeric throws before any Error state is recorded.
            DateTime FechaInicial = new DateTime(Convert.ToInt32(ResultadoParametro(0).ToString().Substring(0, 4)), Convert.ToInt32(ResultadoParametro(0).ToString().Substring(4, 2)), 1);
            // FechaFinal is the upper bound, and FechaInicial the lower, for the hire/exit and
            // fund-affiliation lookups on every row.
            DateTime FechaFinal = Fecha.UltimoDiaMes(Convert.ToInt32(ResultadoParametro(0).ToString().Substring(0, 4)), Convert.ToInt32(ResultadoParametro(0).ToString().Substring(4, 2)));


            // Year and month are the same on every detail row (columns 6 and 7), taken from the
            // same first six characters as the dates.
            sAnioNom = ResultadoParametro(0).ToString().Substring(0, 4);
            sMes = ResultadoParametro(0).ToString().Substring(4, 2);

            try
            {

                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Must be called before the first EscribirLinea, which writes the header row.
                    prcHerramientas.inicializarGeneracionArchivo("UgppArchivo", "Ugpp", bArchivoBase);

                    // Configuration 1119, default "0", is bound later as one parameter inside
                    // IN(...), so it is compared as a single value.
                    sGrupoRiesgo = Motor.LeerConfiguracion(1119, "0");

                    string strCentroCosto = "";

                    // Used first for the header and then replaced by a new builder for each detail
                    // row.
                    StringBuilder stbLinea = new StringBuilder();

                    #region "Encabezado"
                    // The numbered comments give column positions; the detail row appends its
                    // values in the same order, so adding a column means changing both blocks.
                    stbLinea.Append("Tipo de Vinculación laboral" + sDel); //1
                    stbLinea.Append("Actividad de alto riesgo para AFP" + sDel); //2
                    stbLinea.Append("Tipo de Documento de identificación para el trabajador" + sDel); //3
                    stbLinea.Append("Documento de Identificación del trabajador" + sDel);//4
                    stbLinea.Append("Nombre del Trabajador" + sDel); //5
                    stbLinea.Append("Año Nomina" + sDel); //6
                    stbLinea.Append("Mes Nomina" + sDel); //7
                    stbLinea.Append("Salario Integral" + sDel); //8
                    stbLinea.Append("Salario Básico" + sDel); //9
                    stbLinea.Append("Número días trabajados" + sDel);//10
                    stbLinea.Append("Sueldo mes" + sDel); //11
                    stbLinea.Append("Valor horas extras mensuales" + sDel); //12
                    stbLinea.Append("Valor comisiones" + sDel); //13
                    stbLinea.Append("Valor víaticos permanentes" + sDel);//14
                    stbLinea.Append("Valor salario en especie" + sDel);//15
                    stbLinea.Append("Valor otros pagos constitutivos de salario" + sDel);//16
                    stbLinea.Append("Descripción otros pagos constitutivos de salario" + sDel);//17
                    stbLinea.Append("Valor Incapacidades" + sDel);//18
                    stbLinea.Append("Número días incapacidad" + sDel);//19
                    stbLinea.Append("Valor suspensiones, permisos o licencias, no remuneradas" + sDel);//20
                    stbLinea.Append("Número de días suspensión, permisos o licencias, no remuneradas" + sDel);  //21
                    stbLinea.Append("Valor permisos o licencias remuneradas" + sDel);  //22 
                    stbLinea.Append("Número días permiso o licencias remuneradas" + sDel); //23
                    stbLinea.Append("Valor vacaciones disfrutadas en tiempo" + sDel); //24
                    stbLinea.Append("Número días vacaciones disfrutadas" + sDel); //25
                    stbLinea.Append("Valor vacaciones compensadas en dinero " + sDel); //26
                    stbLinea.Append("Valor vacaciones pagadas en dinero " + sDel); //27
                    stbLinea.Append("Valor pagos no constitutivos de salario " + sDel); //28
                    stbLinea.Append("Descripción pagos no constitutivos de salario " + sDel); //29
                    stbLinea.Append("Nombre EPS " + sDel); //30
                    stbLinea.Append("Nombre AFP " + sDel); //31
                    stbLinea.Append("%ARP " + sDel); //32
                    stbLinea.Append("Novedades " + sDel); //33
                    #endregion

                    //Escribo el encabezado                    
                    prcHerramientas.EscribirLinea(stbLinea);



                    // Despite its name, dt is the command object; its parameters are created while
                    // the SQL text is built and filled in afterwards.
                    using (IDbCommand dt = Motor.CrearCommand(cnBD))
                    {
                        // The cost-centre parameter is created only on this condition, and the
                        // value is set further down on the same condition; the two checks must
                        // stay identical.
                        if (ResultadoParametro(3).ToString() != "0")
                            strCentroCosto = " AND Lq.CODCENTROCOSTO like " + Motor.CrearParam(dt, "CentroCosto");

                        
                        #region "Query"
                        // Each SUM(CASE ...) moves liquidation values into one column per
                        // collection code and multiplies them by signo, so concepts can add or
                        // subtract. For example, a concept in UGPPINGMES with value 100 and signo
                        // -1 lowers SueldoMes by 100. Rows are grouped by contract, employee,
                        // basic salary, contracting level and risk percentage. A contract whose
                        // detail rows differ in basic salary therefore yields one output row for
                        // each distinct salary. Joining liquidacionbase_tcl keeps only
                        // liquidations that have a base row for the same payroll and contract.
                        dt.CommandText = " SELECT " + this.Motor.Sql.Owner() + "AliasNumero_FRTH('UGPPNIVCON',vd.codnivelcontratacion)codnivelcontratacion," + this.Motor.Sql.Owner() + "AliasNumero_FRTH('UGPPTIPODOC', em.codtipodocumento)codtipodocumento, " +
                                        "    em.numdocumento, " +
                                        "    em.apellidos, " +
                                        "    em.nombres, " +
                                        "    SUM(CASE cc.codcoleccion WHEN 'UGPPSALIN' then lq.valor * cc.signo ELSE 0 end) SalarioIntegral, " +
                                        "    vd.basico, " +
                                        "    SUM(CASE cc.codcoleccion WHEN 'UGPPDIASL' then lq.valor * cc.signo ELSE 0 end) DiasTrabajados, " +
                                        "    SUM(CASE cc.codcoleccion WHEN 'UGPPINGMES' then lq.valor * cc.signo ELSE 0 end)SueldoMes, " +
                                        "    SUM(CASE cc.codcoleccion WHEN 'UGPPHORAEXTM' then lq.valor * cc.signo ELSE 0 end)HorasExtras, " +
                                        "    SUM(CASE cc.codcoleccion WHEN 'UGPPCOMIS' then lq.valor * cc.signo ELSE 0 end)ValorComisiones, " +
                                        "    SUM(CASE cc.codcoleccion WHEN 'UGPPVIATIC' then lq.valor * cc.signo ELSE 0 end)Viaticos, " +
                                        "    SUM(CASE cc.codcoleccion WHEN 'UGPPSALESPEC' then lq.valor * cc.signo ELSE 0 end)SalarioEspecie, " +
                                        "    SUM(CASE cc.codcoleccion WHEN 'UGPPOTRPAGOS' then lq.valor * cc.signo ELSE 0 end)OtrosPagos, " +
                                        "    SUM(CASE cc.codcoleccion WHEN 'UGPPINCAP' then lq.valor * cc.signo ELSE 0 end)ValorIncapacidades, " +
                                        " SUM(Case cc.codcoleccion WHEN 'UGPPDINCAP' then lq.valor *cc.signo else 0 end)DiasIncapacidad, " +
                                        "         SUM(CASE cc.codcoleccion WHEN 'UGPPLSSP' then lq.valor * cc.signo ELSE 0 end)LICNOREM, " +
                                        "         SUM(CASE cc.codcoleccion WHEN 'UGPPDLSSP' then lq.valor * cc.signo ELSE 0 end)DiasLICNOREM, " +
                                        "         SUM(CASE cc.codcoleccion WHEN 'UGPPREMLSSP' then lq.valor * cc.signo ELSE 0 end)LICREM, " +
                                        "         SUM(CASE cc.codcoleccion WHEN 'UGPPDREMLSSP' then lq.valor * cc.signo ELSE 0 end)DiasLICREM, " +
                                        "         SUM(CASE cc.codcoleccion WHEN 'UGPPVACTIEM' then lq.valor * cc.signo ELSE 0 end)VacTiempo, " +
                                        "         SUM(CASE cc.codcoleccion WHEN 'UGPPDVACTIEM' then lq.valor * cc.signo ELSE 0 end)DiasVacTiempo, " +
                                        "         SUM(CASE cc.codcoleccion WHEN 'UGPPVACDI' then lq.valor * cc.signo ELSE 0 end)VacDinero, " +
                                        "         SUM(CASE cc.codcoleccion WHEN 'UGPPLIQDEFVACDI' then lq.valor * cc.signo ELSE 0 end)Vacliqdef, " +
                                        "         SUM(CASE cc.codcoleccion WHEN 'UGPPNOCONSSAL' then lq.valor * cc.signo ELSE 0 end)PagosNoSal, " +
                                        "         gr.porcriesgo, " +
                                        "         lq.numvinculacion, " +
                                        "        em.codempleado " +
                                        "    from liquidacion_tcl lq, " +
                                        " vinculaciondet_tpp vd, " +
                                        " empleado_vipp em, " +
                                        " coleccion_th c, " +
                                        " coleccionconcepto_tcl cc, " +
                                        " liquidacionbase_tcl lb, " +
                                        "gruporiesgo_tpp gr " +
                                        "    WHERE vd.numvinculacion = lq.numvinculacion " +
                                        "     AND vd.vinculaciondet = lq.vinculaciondet " +
                                        "     AND lb.codnomina = lq.codnomina " +
                                        "     AND lb.numvinculacion = lq.numvinculacion " +
                                        "     AND lb.numvinculacion = vd.numvinculacion " +
                                        "     AND lq.codempleado = em.codempleado " +
                                        "     AND lq.CodConcepto = cc.CodConcepto " +
                                        "     AND c.codColeccion = cc.CodColeccion " +
                                        "     AND vd.codgruporiesgo = gr.codgruporiesgo " +
                                        "     AND lq.codnomina like " + Motor.CrearParam(dt, "Periodo") +
                                        "    AND c.codpadre like 'UGPP%' " +
                                        "    AND cc.codcoleccion like 'UGPP%' " +
                                        "   And Exists (Select * From EsquemaGrupoDet_TCL eg Where eg.CodEsquema = vd.CodEsquema And eg.CodEsquemaGrupo = " + Motor.CrearParam(dt, "Esquemas") + ") " +
                                        "   And Exists (Select * From GrupoProcedenciaDet_TCL p Where p.CodProcedencia = lq.CodProcedencia And p.CodGrupoProcedencia =" + Motor.CrearParam(dt, "Procedencias") + ")" +
                                        strCentroCosto + "    group by vd.codnivelcontratacion, " +
                                        "    em.codtipodocumento, " +
                                        "    em.numdocumento, " +
                                        "    em.apellidos, " +
                                        "    em.nombres, " +
                                        "    vd.basico, " +
                                        "    gr.porcriesgo, " +
                                        "    lq.numvinculacion, " +
                                        "    em.codempleado";
                        #endregion

                        // The trailing % makes this a prefix match, so "201403%" picks up every
                        // payroll code that starts with 201403.
                        Motor.ValorParam(dt, "Periodo", ResultadoParametro(0) + "%");
                        Motor.ValorParam(dt, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(dt, "Procedencias", ResultadoParametro(2));

                        // Same test as the one that added the LIKE clause; the % again makes the
                        // cost-centre code a prefix match.
                        if (ResultadoParametro(3).ToString() != "0")
                        {
                            Motor.ValorParam(dt, "CentroCosto", ResultadoParametro(3) + "%");
                        }




                        // CommandTimeout is in seconds, so the aggregate query may run for up to
                        // 1000 seconds.
                        dt.CommandTimeout = 1000;
                        // The two descriptions come from coleccion_th once per run and are
                        // repeated on every row, in columns 17 and 29.
                        sOtrosPagos = DescripcionPagos("UGPPDESOTRPAGOS");
                        sNoConstSal = DescripcionPagos("UGPPDESNOCONSSAL");
                        using (IDataReader dr = Motor.EjecutarReader(dt))
                        {
                            // For each grouped row, four extra queries run, each on its own new
                            // connection, before the line is written.
                            while (dr.Read())
                            {
                                decinum++;
                                // Progress is recorded for every row with its running count, e.g.
                                // "En Proceso Detalle - Fila: 3".
                                bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + decinum.ToString());                                

                                // The casts need numvinculacion and codempleado to come back as
                                // decimal; any other type throws InvalidCastException, which ends
                                // the run in the catch block.
                                sNovedades = ObtenerNovedadIngresoRetiro(((decimal)dr["numvinculacion"]), FechaInicial, FechaFinal);
                                // Fund type 1 fills the EPS column (30) and fund type 2 the AFP
                                // column (31); both are limited to affiliations that overlap the
                                // month.
                                sFondoEps = ObtenerDescFondo(((decimal)dr["codempleado"]), decimal.One, FechaInicial, FechaFinal);
                                sFondoAFP = ObtenerDescFondo(((decimal)dr["codempleado"]), new decimal(2),FechaInicial,FechaFinal);
                                // Gives "X" or the lookup's fallback for column 2, based on the
                                // configured risk group rather than this row's percentage.
                                alto = ObtenerAltoRiesgo(((decimal)dr["codempleado"]), sGrupoRiesgo);

                                stbLinea = new StringBuilder();
                              
                                stbLinea.Append(dr["codnivelcontratacion"] + sDel); //1             
                                stbLinea.Append(alto + sDel); //2
                                stbLinea.Append(dr["codtipodocumento"] + sDel); //3
                                stbLinea.Append(dr["numdocumento"] + sDel);  //4
                                // Column 5 joins surnames and given names with a single space.
                                stbLinea.Append(dr["apellidos"] + " " + dr["nombres"] + sDel); //5
                                stbLinea.Append(sAnioNom + sDel);   //6
                                stbLinea.Append( sMes + sDel);  //7
                                stbLinea.Append(dr["SalarioIntegral"] + sDel);  //8
                                stbLinea.Append(dr["Basico"] + sDel);  //9
                                stbLinea.Append(dr["DiasTrabajados"] + sDel);  //10
                                stbLinea.Append(dr["SueldoMes"] + sDel);  //11
                                stbLinea.Append(dr["HorasExtras"] + sDel); //12
                                stbLinea.Append(dr["ValorComisiones"] + sDel);  //13
                                stbLinea.Append(dr["Viaticos"] + sDel); //14
                                stbLinea.Append(dr["SalarioEspecie"] + sDel); //15
                                stbLinea.Append(dr["OtrosPagos"] + sDel); //16
                                // Column 17: the same description of other salary payments on
                                // every row.
                                stbLinea.Append(sOtrosPagos + sDel);
                                stbLinea.Append(dr["ValorIncapacidades"] + sDel);//18
                                stbLinea.Append(dr["DiasIncapacidad"] + sDel);//19
                                stbLinea.Append(dr["LICNOREM"] + sDel);//20
                                stbLinea.Append(dr["DiasLICNOREM"] + sDel);//21
                                stbLinea.Append(dr["LICREM"] + sDel);  //22
                                stbLinea.Append(dr["DiasLICREM"] + sDel);  //23
                                stbLinea.Append(dr["VacTiempo"] + sDel);//24
                                stbLinea.Append(dr["DiasVacTiempo"] + sDel);//25
                                stbLinea.Append(dr["VacDinero"] + sDel);//26
                                stbLinea.Append(dr["Vacliqdef"] + sDel);  //27
                                stbLinea.Append(dr["PagosNoSal"] + sDel);//28
                                stbLinea.Append(sNoConstSal + sDel);//29
                                stbLinea.Append(sFondoEps + sDel);//30
                                stbLinea.Append(sFondoAFP + sDel);//31
                                stbLinea.Append(dr["porcriesgo"] + sDel);//32
                                stbLinea.Append(sNovedades + sDel); //33 



                                // Replacement runs before GenerarNodoGuia and EscribirLinea, so
                                // the written line already has the substituted characters.
                                if (bCterEspeciales) stbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(stbLinea);
                                // Receives the reader while it is on the current row, before the
                                // line for that row is written.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(stbLinea);

                            } //Lectura Base de Datos

                        } //Using Reader                        


                    } //Using Command                    

                    // The file is terminated and inserted before the state becomes Terminado, so
                    // Terminado is only set once the file has been stored.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, this.CodPeticion, "TXT");

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    
                } //Using Connnection
            } //Try Principal
            catch (Exception exc)
            {
                // Any exception from the queries, the lookups or the file helpers is logged, and
                // the full exception text becomes the request's Error state; the file is not
                // terminated or inserted on this path.
                UtilHG.EventoCatch(exc);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, exc.ToString());

            } //Catch Principal
            finally
            {
                // Runs after the using block, which has already disposed the connection, so the
                // open-state check decides whether Close is called.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }

        }

        /// <summary>
        /// Must be called before Ejecutar: it stores the XML that ResultadoParametro parses and the
        /// flags used when the file is generated.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the PeticionBD from the constructor, then marks the request as in process
            // right away.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        #endregion

        /// <summary>
        /// Reads the display name of one collection from coleccion_th; the (string) cast requires
        /// the scalar result to be a string.
        /// </summary>
        private string DescripcionPagos(string CodColeccion)
        {
            string Descripcion = "";
            using (IDbConnection cnn = this.Motor.CrearConnection())
            {
                using (IDbCommand cmd = this.Motor.CrearCommand(cnn))
                {
                    cmd.CommandText = "SELECT  Coleccion FROM coleccion_th WHERE CodColeccion =" + this.Motor.CrearParam(cmd, "CodColeccion");

                    this.Motor.ValorParam(cmd, "CodColeccion", CodColeccion);

                    Descripcion = (string)this.Motor.LeerEscalar(cmd, " ");
                }
            }
            return Descripcion;
        }
        /// <summary>
        /// The first SELECT gives 'Retiro' when a confirmed exit was liquidated within the month.
        /// The second gives 'Ingreso' when the hire date falls within the month. LeerEscalar reads
        /// one value, so when both apply only one word is returned, and with no ORDER BY the query
        /// does not decide which. Result: e.g. hired 10 March with the month of March gives
        /// "Ingreso".
        /// </summary>
        private string ObtenerNovedadIngresoRetiro(object NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            using (IDbConnection cnn = this.Motor.CrearConnection())
            {
                using (IDbCommand cmd = this.Motor.CrearCommand(cnn))
                {
                    // The second SELECT refers to the parameters by name (NombreParam) instead of
                    // creating them again, so the three values bound below serve both halves of
                    // the UNION.
                    cmd.CommandText = "SELECT  'Retiro' as Novedad From Vinculacion_TPP  WHERE NumVinculacion =" + this.Motor.CrearParam(cmd, "NumVinculacion") +
                                      "  AND RetiroFechaLiq BETWEEN " + this.Motor.CrearParam(cmd, "FechaIni", DbType.Date, 0) + " AND " + this.Motor.CrearParam(cmd, "FechaFin", DbType.Date, 0) +
                                      "  AND RetiroConfirmado='S' " +
                                      "UNION " +
                                      "  SELECT  'Ingreso' as Novedad From Vinculacion_TPP " +
                                      "   WHERE NumVinculacion = " + this.Motor.NombreParam("NumVinculacion") +
                                      "  AND fechaingresoempresa BETWEEN " + this.Motor.NombreParam("FechaIni") + " AND " + this.Motor.NombreParam("FechaFin");

                    this.Motor.ValorParam(cmd, "NumVinculacion", NumVinculacion);
                    this.Motor.ValorParam(cmd, "FechaIni", FechaIni);
                    this.Motor.ValorParam(cmd, "FechaFin", FechaFin);

                    sNovedades = (string)this.Motor.LeerEscalar(cmd, " ");
                }
            }
            return sNovedades;
        }
        /// <summary>
        /// Finds the fund of the given type whose affiliation overlaps the month: affiliated on or
        /// before FechaFin and not left before FechaIni, or never left. For example, affiliated 10
        /// February and left 5 March matches March. If several funds overlap, only the single
        /// scalar value that LeerEscalar reads is returned.
        /// </summary>
        private string ObtenerDescFondo(decimal CodEmpleado, decimal CodFondoTipo, DateTime FechaIni, DateTime FechaFin)
        {
            string sTercero = "";
            using (IDbConnection cnn = this.Motor.CrearConnection())
            {
                using (IDbCommand cmd = this.Motor.CrearCommand(cnn))
                {
                    cmd.CommandText = "select t.tercero from   fondoxempleado_tpp fe , terceros_tcl t  " +
                                        "where fe.codfondo = t.codtercero  " +
                                        "and codfondotipo = " + this.Motor.CrearParam(cmd, "CodFondoTipo") +
                                        "  and codempleado = " + this.Motor.CrearParam(cmd, "CodEmpleado") +
                                        "  AND fechaafiliacion <= " + this.Motor.CrearParam(cmd, "FechaFin", DbType.Date, 0) +
                                        "  AND (fechadesafiliacion >= " + this.Motor.CrearParam(cmd, "FechaIni", DbType.Date, 0) + " OR fechadesafiliacion IS NULL) ";

                    this.Motor.ValorParam(cmd, "CodFondoTipo", CodFondoTipo);
                    this.Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado);
                    this.Motor.ValorParam(cmd, "FechaIni", FechaIni);
                    this.Motor.ValorParam(cmd, "FechaFin", FechaFin);

                    sTercero = (string)this.Motor.LeerEscalar(cmd, " ");
                }
            }
            return sTercero;
        }
        /// <summary>
        /// Checks every contract detail of the employee, not only the current contract or the
        /// month, for a risk group equal to the configured value, and returns 'X' on a match.
        /// </summary>
        private string ObtenerAltoRiesgo(decimal CodEmpleado, string GrupoRiesgo)
        {
            string sRiesgo = "";
            using (IDbConnection cnn = this.Motor.CrearConnection())
            {
                using (IDbCommand cmd = this.Motor.CrearCommand(cnn))
                {
                    cmd.CommandText = "Select 'X' from vinculaciondet_tpp where codgruporiesgo in(" + this.Motor.CrearParam(cmd, "GrupoRiesgo") + ") and codempleado = " + this.Motor.CrearParam(cmd, "CodEmpleado");
                    this.Motor.ValorParam(cmd, "GrupoRiesgo", GrupoRiesgo);
                    this.Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado);

                    sRiesgo = (string)this.Motor.LeerEscalar(cmd, " ");
                }
            }
            return sRiesgo;
        }

        /// <summary>
        /// The index is zero-based over the Param nodes of the first PeticionReporte element, so
        /// index 3 is the fourth Param. A missing element or child node throws
        /// NullReferenceException. Type "F" returns a DateTime parsed from yyyy/MM/dd, and any
        /// other type returns the raw text that callers convert with ToString.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal decCod;
            object oValor;
            string sTipoDato;

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(sParamXML);

            System.Xml.XmlNode xmlPeticionReporte = doc.GetElementsByTagName("PeticionReporte")[0];

            System.Xml.XmlNode xmlParam = xmlPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // A Cod value that is not numeric throws FormatException, so that Param cannot be read
            // even though Cod is not part of the returned value.
            decCod = decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();

            if (sTipoDato == "F") //FechaManual
                oValor = DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xmlParam.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }

    }
}
