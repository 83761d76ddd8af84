/*
 * Builds a semicolon-separated text report for one benefit class. Each data line is an employment
 * contract with a benefit usage touching a date range, giving contract data and then a column
 * group per benefit. Inicializar must run first: it keeps the request's parameter XML, request
 * code and flags, which Ejecutar reads back by position through ResultadoParametro. Ejecutar loads
 * the benefit list and field layout once and writes a header from them. Then, for each contract
 * and benefit, it calls ObtenerSecDisfrute, BuscarValoresBeneficiosDisfrute and BuscarValoresCampo
 * to fill those same columns. Progress, completion and failures go to the request state through
 * PeticionBD.
 */
using System;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using System.Data;
using System.Text;
using System.Xml;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.Comun;
namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos through Inicializar and the two Ejecutar overloads; every helper
    /// and query method works through the Motor kept by BaseBD.
    /// </summary>
    public class ElegibilidadDisfrute : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Writes the output file: opened by inicializarGeneracionArchivo, fed one line per
        /// EscribirLinea, closed by TerminarGeneracionArchivo and then stored by
        /// InsertarArchivoPlano.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Connection for the main query, kept in a field so the finally block in Ejecutar can
        /// close it if an exception left it open.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Records state and progress messages for the request identified by CodPeticion;
        /// Inicializar replaces it with a new instance.
        /// </summary>
        PeticionBD bdPeticion;
        private UtilHG Funcion;

        private UtilRptBD Util;
        /// <summary>
        /// Count of data rows read so far; it is zeroed only in the constructor, so a second
        /// Ejecutar on the same instance keeps counting from where the first stopped.
        /// </summary>
        private int iFila;

        /// <summary>
        /// Parameter XML set by Inicializar; while it is still empty, the first ResultadoParametro
        /// call fails to load it and Ejecutar ends by marking the request as Error.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Request code that every state change refers to; it stays zero until Inicializar sets it.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, the header and every data line pass through ReemplazarCaracteresEspeciales
        /// before being written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        private bool bArchivoBase;
        public ElegibilidadDisfrute(Motor MotorBD)
            : base(MotorBD)
        {
            // All helpers get the same Motor passed to the base class, so queries and state
            // changes go through one database engine.
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
            iFila = 0;
        }


        #region IArchivosPLanos Members

        /// <summary>
        /// Takes one object so it fits where a delegate with a single object argument is expected,
        /// such as a thread start; the argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
           
            string sNombreProceso = "NovedadesPorDisfrute";
            string sNombreReporte = "NovedadesPorDisfrute";
            StringBuilder sbLinea = new StringBuilder();
            string SecDisfrute = "0";

            // Field separator for header and data lines; each value is followed by it, so every
            // line also ends with one.
            string sSep = ";";
            
            string sFiltroVincu = "";
            string sTipoArchivo = "TXT";
            DateTime dtFechaIni;
            DateTime dtFechaFin;
            // Output format for every date column: two-digit day and month, four-digit year,
            // separated by slashes.
            string sFecha = "dd/MM/yyyy";
            string Filtro_Estado = "";            
            IDbCommand cmdTransaccionFactory;
            IDbCommand cmd;
            IDbCommand cmdObtenerConfigBeneficios;
            IDataReader drDatosOrdenados;
            DataSet ds = new DataSet();
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                cnBD.Open();

                // Parameters are read by zero-based position: 0 and 1 bound the employee code
                // range, 2 is the contract type, 3 and 4 the period, 5 the contract state and 6
                // the benefit class.
                prcHerramientas.inicializarGeneracionArchivo(sNombreProceso, sNombreReporte, bArchivoBase);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");
                // Positions 3 and 4 must have TipoDato F, since only then does ResultadoParametro
                // return a DateTime for these casts.
                dtFechaIni = (DateTime)ResultadoParametro(3);
                dtFechaFin = (DateTime)ResultadoParametro(4);


                using (cmdTransaccionFactory = Motor.CrearCommand(cnBD))
                {

                    // A contract type of "%" means all types, so the filter is left out; any other
                    // value is bound as a parameter and appended to the WHERE clause.
                    if (ResultadoParametro(2).ToString() != "%")                    
                        sFiltroVincu = " and VD.CODVINCULACIONTIPO= " + Motor.CrearParam(cmdTransaccionFactory, "VINCULACIONTIPO", ResultadoParametro(2));


                    // A state of "9" means all states; any other value restricts
                    // V.CODVINCULACIONESTADO to it.
                    if (ResultadoParametro(5).ToString() != "9")
                        Filtro_Estado = " AND V.CODVINCULACIONESTADO = " + Motor.CrearParam(cmdTransaccionFactory, "Estado", ResultadoParametro(5));
                     

                    // Rows are contracts that had a usage of any benefit of the class touching the
                    // period: the occurrence date falls inside it, the period start or end falls
                    // inside a usage range, a usage range starts inside the period, or an
                    // open-ended usage starts on or before the period end. Only the latest
                    // contract detail row (highest FECHAINI) is joined, and the GROUP BY
                    // collapses a contract's many usages to one line.
                    cmdTransaccionFactory.CommandText = "SELECT DB.NUMVINCULACION, EV.CODEMPLEADO, EV.EMPLEADO, VD.CODVINCULACIONTIPO, VT.VINCULACIONTIPO, VD.CODNIVELCONTRATACION, NC.NIVELCONTRATACION, VD.CODCARGOEMPRESA, CE.CARGOEMPRESA, VD.GRADO, V.FECHAINGRESOEMPRESA  " +
                        "FROM DISFRUTENOVEDAD_VRBE DB, VINCULACION_TPP V, VINCULACIONDET_TPP VD, EMPLEADO_VIPP EV, VINCULACIONTIPO_TPP VT, NIVELCONTRATACION_TPP NC, CARGOEMPRESA_TPP ce, BENEFICIO_TBE B " +
                        "WHERE DB.NUMVINCULACION = V.NUMVINCULACION AND V.CODEMPLEADO = EV.CODEMPLEADO AND VD.NUMVINCULACION = V.NUMVINCULACION AND NC.CODNIVELCONTRATACION = VD.CODNIVELCONTRATACION AND VD.CODVINCULACIONTIPO = VT.CODVINCULACIONTIPO AND VD.CODCARGOEMPRESA = CE.CODCARGOEMPRESA AND DB.CODBENEFICIO=B.CODBENEFICIO " +
                        "AND VD.FECHAINI = (SELECT MAX(VD1.FECHAINI) FROM VINCULACIONDET_TPP VD1 WHERE NUMVINCULACION = V.NUMVINCULACION)  AND B.CODBENEFICIOCLASE =" + Motor.CrearParam(cmdTransaccionFactory, "BeneficioClase") +
                      "    AND ( " +
            "			(DB.FECHAOCURRENCIADISFRUTE between   " + Motor.CrearParam(cmdTransaccionFactory, "FECHAINI", DbType.DateTime, 0) + " AND   " + Motor.CrearParam(cmdTransaccionFactory, "FECHAFIN", DbType.DateTime, 0) + " ) " +
                    "			OR (  " + Motor.NombreParam("FECHAINI") + "   between DB.fechaIni AND DB.fechaFin ) " +
                    "			OR (  " + Motor.NombreParam("FECHAFIN") + "    between DB.fechaIni AND DB.fechaFin  ) " +
                    "			OR (  DB.fechaIni between " + Motor.NombreParam("FECHAINI") + " AND " + Motor.NombreParam("FECHAFIN") + " ) " +
                    "			OR (DB.fechaIni <=  " + Motor.NombreParam("FECHAFIN") + "    and  DB.fechaFin is null) " +
                    "		)  " +
                    "and EV.CODEMPLEADO between " + Motor.CrearParam(cmdTransaccionFactory, "EMPLEADOINI") + " AND " + Motor.CrearParam(cmdTransaccionFactory, "EMPLEADOFIN") + sFiltroVincu + Filtro_Estado +
                    " group by DB.NUMVINCULACION, EV.CODEMPLEADO, EV.EMPLEADO, VD.CODVINCULACIONTIPO, VT.VINCULACIONTIPO, VD.CODNIVELCONTRATACION, NC.NIVELCONTRATACION, VD.CODCARGOEMPRESA, CE.CARGOEMPRESA, VD.GRADO, V.FECHAINGRESOEMPRESA";

                    // FECHAINI and FECHAFIN get their values once here, although the SQL refers to
                    // each several times through NombreParam.
                    Motor.ValorParam(cmdTransaccionFactory, "FECHAINI", dtFechaIni);
                    Motor.ValorParam(cmdTransaccionFactory, "FECHAFIN", dtFechaFin);
                    Motor.ValorParam(cmdTransaccionFactory, "EMPLEADOINI", ResultadoParametro(0));
                    Motor.ValorParam(cmdTransaccionFactory, "EMPLEADOFIN", ResultadoParametro(1));
                    Motor.ValorParam(cmdTransaccionFactory, "BeneficioClase", ResultadoParametro(6));

                    // Loads the contract rows into a table; the reader opened further down runs
                    // the same command again and is what drives the output lines.
                    ds.Tables.Add("Empleados");

                    Motor.CargarDatos(ds.Tables["Empleados"], cmdTransaccionFactory, false);

                    cmd = Motor.CrearCommand(cnBD);
                    // Benefits of the class in report order, taken from codsalida of the
                    // BENEFICIO_ORDEN alias rows that map each benefit code. Column 0 is the code,
                    // 1 the name and 2 the usage type: P means start and end dates, any other
                    // value one occurrence date.
                    cmd.CommandText = "Select codbeneficio, beneficio, tiponovedad from beneficio_tbe, aliasnumerodet_th where codbeneficioclase =" + Motor.CrearParam(cmd, "BeneficioClase") + " and codaliasnumero = 'BENEFICIO_ORDEN' " +
                    " and codentrada = codbeneficio  order by codsalida ";                    
                    Motor.ValorParam(cmd, "BeneficioClase", ResultadoParametro(6));

                    ds.Tables.Add("Beneficios");
                    Motor.CargarDatos(ds.Tables["Beneficios"], cmd, false);

                    cmdObtenerConfigBeneficios = Motor.CrearCommand(cnBD);
                    // Every field together with its benefit, ordered by benefit and then by the
                    // field's ORDEN; because it is a LEFT JOIN from CAMPO_TBE, a field tied to no
                    // benefit still appears, with no benefit code.
                    cmdObtenerConfigBeneficios.CommandText = "SELECT BC.CODBENEFICIO, CM.CODCAMPO, CM.CAMPO FROM CAMPO_TBE CM LEFT JOIN BENEFICIOCAMPO_TBE BC ON BC.CODCAMPO= CM.CODCAMPO ORDER BY BC.CODBENEFICIO, CM.ORDEN";

                    ds.Tables.Add("CamposBeneficios");
                    Motor.CargarDatos(ds.Tables["CamposBeneficios"], cmdObtenerConfigBeneficios, false);

                    using (drDatosOrdenados = cmdTransaccionFactory.ExecuteReader())
                    {

                        sbLinea.Clear();

                        // Fixed columns, in the same order as the values each data line writes
                        // from the reader.
                        sbLinea.Append("Empleado" + sSep);
                        sbLinea.Append("NombreEmpleado" + sSep);
                        sbLinea.Append("CodTipoVinculacion" + sSep);
                        sbLinea.Append("TipoVinculacion" + sSep);
                        sbLinea.Append("CodNivelContratacion" + sSep);
                        sbLinea.Append("NivelContratacion" + sSep);
                        sbLinea.Append("FechaIngreso" + sSep);
                        sbLinea.Append("TiempoServicioDias" + sSep);
                        sbLinea.Append("CodCargo" + sSep);
                        sbLinea.Append("Cargo" + sSep);
                        sbLinea.Append("Grado" + sSep);
                        int iTiempoServicio = 0;

                        // Per benefit: its name heads the S/N flag and ValorUltDisf_ heads the
                        // value. Then come two date columns for type P or one otherwise, then one
                        // column per matching field. A type P benefit with code 7 and one field
                        // adds name;ValorUltDisf_7;FechaIni_7;FechaFin_7;fieldname;
                        foreach (DataRow drBene in ds.Tables["Beneficios"].Rows)
                        {
                            sbLinea.Append(drBene.ItemArray.GetValue(1).ToString() + sSep);
                            sbLinea.Append("ValorUltDisf_" + drBene.ItemArray.GetValue(0).ToString() + sSep);
                            if (drBene.ItemArray.GetValue(2).ToString() == "P")
                            {
                                sbLinea.Append("FechaIni_" + drBene.ItemArray.GetValue(0).ToString() + sSep);
                                sbLinea.Append("FechaFin_" + drBene.ItemArray.GetValue(0).ToString() + sSep);
                            }
                            else
                                sbLinea.Append("FechaOcur_" + drBene.ItemArray.GetValue(0).ToString() + sSep);

                            // Fields are matched to the benefit by comparing codes as strings; the
                            // data lines run the same loop over the same table, so header and
                            // lines get the same number of field columns.
                            foreach (DataRow drCampos in ds.Tables["CamposBeneficios"].Rows)
                            {
                                if (drBene.ItemArray.GetValue(0).ToString() == drCampos.ItemArray.GetValue(0).ToString())
                                    sbLinea.Append(drCampos.ItemArray.GetValue(2).ToString() + sSep);
                            }
                        }

                        if (bCterEspeciales)
                            sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                        prcHerramientas.GenerarNodoGuia(drDatosOrdenados);
                        prcHerramientas.EscribirLinea(sbLinea, true, false, 0);



                        while (drDatosOrdenados.Read())
                        {
                            iFila++;
                            // The request state is updated at rows 1, 500, 1000 and so on, not on
                            // every row.
                            if (iFila == 1 || iFila % 500 == 0)
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Fila: " + iFila.ToString());

                            // Days from the entry date in column 10 to today; an entry date 365
                            // days before today gives 365. That column must not be null, or
                            // GetDateTime throws and the whole report ends in Error.
                            iTiempoServicio = (DateTime.Today - (DateTime)drDatosOrdenados.GetDateTime(10)).Days;

                            sbLinea.Clear();

                            // Reader columns 1 to 6 are employee code and name, contract type code
                            // and name, hiring level code and name. After the two date columns, 7
                            // to 9 give position code, position name and grade, matching the
                            // header order.
                            sbLinea.Append(drDatosOrdenados.GetValue(1).ToString() + sSep);
                            sbLinea.Append(drDatosOrdenados.GetValue(2).ToString() + sSep);
                            sbLinea.Append(drDatosOrdenados.GetValue(3).ToString() + sSep);
                            sbLinea.Append(drDatosOrdenados.GetValue(4).ToString() + sSep);
                            sbLinea.Append(drDatosOrdenados.GetValue(5).ToString() + sSep);
                            sbLinea.Append(drDatosOrdenados.GetValue(6).ToString() + sSep);
                            sbLinea.Append(((DateTime)drDatosOrdenados.GetDateTime(10)).ToString(sFecha) + sSep);
                            sbLinea.Append(iTiempoServicio.ToString() + sSep);

                            sbLinea.Append(drDatosOrdenados.GetValue(7).ToString() + sSep);
                            sbLinea.Append(drDatosOrdenados.GetValue(8).ToString() + sSep);
                            sbLinea.Append(drDatosOrdenados.GetValue(9).ToString() + sSep);

                            foreach (DataRow drBene in ds.Tables["Beneficios"].Rows)
                            {
                                //primero secuencia disfrute
                                SecDisfrute = ObtenerSecDisfrute(dtFechaIni, dtFechaFin, int.Parse(drDatosOrdenados.GetValue(0).ToString()), drBene.ItemArray.GetValue(0).ToString());
                                DataTable dtValoresBeneficio = BuscarValoresBeneficiosDisfrute(drBene.ItemArray.GetValue(0).ToString(), int.Parse(drDatosOrdenados.GetValue(0).ToString()), SecDisfrute);

                                // Only the first returned row is read.
                                if (dtValoresBeneficio.Rows.Count > 0)
                                {
                                    // A stored value of "0" is written the same way as no usage:
                                    // N, 0 and blank date columns.
                                    if (dtValoresBeneficio.Rows[0]["VALOR"].ToString() != "0")
                                    {
                                        // S, then the value the query has already translated
                                        // through VALORGRUPO_TCL where a mapping exists.
                                        sbLinea.Append("S" + sSep);
                                        sbLinea.Append(dtValoresBeneficio.Rows[0]["VALOR"].ToString() + sSep);
                                        if (dtValoresBeneficio.Rows[0]["TIPONOVEDAD"].ToString() == "P")
                                        {
                                            // Dates are read as text and parsed back to DateTime
                                            // so they print in sFecha; an open-ended usage with a
                                            // null FECHAFIN gets an empty end column.
                                            sbLinea.Append(((DateTime)DateTime.Parse(dtValoresBeneficio.Rows[0]["FECHAINI"].ToString())).ToString(sFecha) + sSep);

                                            if (dtValoresBeneficio.Rows[0]["FECHAFIN"] != System.DBNull.Value)
                                                sbLinea.Append(((DateTime)DateTime.Parse(dtValoresBeneficio.Rows[0]["FECHAFIN"].ToString())).ToString(sFecha) + sSep);
                                            else
                                                sbLinea.Append("" + sSep);
                                        }
                                        else
                                        {
                                            // Single-date usages print FECHAOCURRENCIA.
                                            sbLinea.Append(((DateTime)DateTime.Parse(dtValoresBeneficio.Rows[0]["FECHAOCURRENCIA"].ToString())).ToString(sFecha) + sSep);
                                        }
                                    }
                                    else
                                    {
                                        sbLinea.Append("N" + sSep);
                                        sbLinea.Append("0" + sSep);

                                        if (dtValoresBeneficio.Rows[0]["TIPONOVEDAD"].ToString() == "P")
                                        {
                                            sbLinea.Append("" + sSep);
                                            sbLinea.Append("" + sSep);
                                        }
                                        else
                                            sbLinea.Append("" + sSep);
                                    }
                                }
                                else
                                {
                                    // No usage row at all: N, 0 and blank dates, with the number
                                    // of date columns taken from the benefit's type in the benefit
                                    // list.
                                    sbLinea.Append("N" + sSep);
                                    sbLinea.Append("0" + sSep);
                                    if (drBene.ItemArray.GetValue(2).ToString() == "P")
                                    {
                                        sbLinea.Append("" + sSep);
                                        sbLinea.Append("" + sSep);
                                    }
                                    else
                                        sbLinea.Append("" + sSep);
                                }



                                // Field values for this benefit are looked up with the same
                                // sequence found above.
                                foreach (DataRow drCampos in ds.Tables["CamposBeneficios"].Rows)
                                {
                                    if (drBene.ItemArray.GetValue(0).ToString() == drCampos.ItemArray.GetValue(0).ToString())
                                        sbLinea.Append(BuscarValoresCampo(SecDisfrute, int.Parse(drDatosOrdenados.GetValue(0).ToString()), drCampos.ItemArray.GetValue(1).ToString(), drCampos.ItemArray.GetValue(0).ToString()) + sSep);
                                }

                                SecDisfrute = "0";
                            }

                            // Same treatment as the header, so data lines and header are
                            // transformed alike.
                            if (bCterEspeciales)
                                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                            prcHerramientas.GenerarNodoGuia(drDatosOrdenados);
                            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                        }


                        // Closing order: state message, finish the file, state message, store the
                        // file as TXT under the request, then mark the request Terminado.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, sTipoArchivo, null);
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }


                cnBD.Close();
                }

            }
            catch (Exception ex)
            {
                // Any failure, such as bad parameter XML or an unparsable contract number, is
                // logged and the request is marked Error with the full exception text; nothing is
                // rethrown to the caller.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the field connection only if it is still open, which happens when an
                // exception skipped the normal close.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Returns usage rows for one contract, benefit and sequence. VALOR comes from the
        /// VALORGRUPO_TCL row whose group is the benefit's concept, whose element is the stored
        /// value and whose range holds the occurrence date; a null fechafin counts as open. With no
        /// such row the stored value is kept: a stored 2 mapped to 40 gives 40, an unmapped 2 stays
        /// 2.
        /// </summary>
        public DataTable BuscarValoresBeneficiosDisfrute(string sCodBeneficio, int iNumVinculacion, string sSecDisfrute)
        {
            try
            {
                IDbConnection cnConsultarValores = Motor.CrearConnection();
                IDbCommand cmdConsultarValores = Motor.CrearCommand(cnConsultarValores);
                DataTable dtValores = new DataTable();

                // The GROUP BY over every source column used collapses identical rows into one.
                cmdConsultarValores.CommandText = "select case when (select VG.VALOR from VALORGRUPO_TCL VG where VG.GRUPO=B.CODCONCEPTO and VG.ELEMENTO = DB.VALORDISFRUTE and DB.FECHAOCURRENCIADISFRUTE >= vg.fechaini and (DB.FECHAOCURRENCIADISFRUTE  <= vg.fechafin or vg.fechafin  is null)) IS NULL then DB.VALORDISFRUTE else (select VG.VALOR from VALORGRUPO_TCL VG where VG.GRUPO=B.CODCONCEPTO and VG.ELEMENTO = DB.VALORDISFRUTE and DB.FECHAOCURRENCIADISFRUTE >= vg.fechaini and (DB.FECHAOCURRENCIADISFRUTE  <= vg.fechafin or vg.fechafin  is null) ) end VALOR, DB.CODBENEFICIO, " +
                    " DB.TIPONOVEDAD, " +
                    " DB.SECBENEFICIODISFRUTE, " +
                    " DB.FECHAOCURRENCIA, " +
                    " DB.FECHAINI, " +
                    " DB.FECHAFIN " +
                    " from " +
                    " DISFRUTENOVEDAD_VRBE DB, BENEFICIO_TBE B " +
                    " where DB.CODBENEFICIO = B.CODBENEFICIO " +
                    " and DB.NUMVINCULACION = " + Motor.CrearParam(cmdConsultarValores, "NUMVINCULACION") +
                    " and DB.SECBENEFICIODISFRUTE = " + Motor.CrearParam(cmdConsultarValores, "SECBENEFICIO") +
                    " and DB.CODBENEFICIO = " + Motor.CrearParam(cmdConsultarValores, "CODBENFICIO") + " GROUP BY B.CODCONCEPTO, " +
                    " DB.VALORDISFRUTE, " +
                    " DB.CODBENEFICIO, " +
                    " DB.TIPONOVEDAD, " +
                    " DB.SECBENEFICIODISFRUTE, " +
                    " DB.FECHAOCURRENCIADISFRUTE, " +
                    " DB.FECHAOCURRENCIA, " +
                    " DB.FECHAINI, " +
                    " DB.FECHAFIN ";



                Motor.ValorParam(cmdConsultarValores, "NUMVINCULACION", iNumVinculacion);
                // The sequence is bound as the string ObtenerSecDisfrute returned.
                Motor.ValorParam(cmdConsultarValores, "SECBENEFICIO", sSecDisfrute);
                Motor.ValorParam(cmdConsultarValores, "CODBENFICIO", sCodBeneficio);

                Motor.CargarDatos(dtValores, cmdConsultarValores);
                return dtValores;

            }
            catch (Exception ex)
            { throw new Exception(ex.Message); }
        }

        /// <summary>
        /// Reads one value from BENEFICIODISFRUTE_TBE instead, translated through VALORGRUPO_TCL
        /// without any date check; the fourth argument is not read. The scalar is returned as a
        /// string, with "" passed to LeerEscalar as the fallback.
        /// </summary>
        public string BuscarValoresBeneficiosDisfrute(string sCodBeneficio, int iNumVinculacion, string sSecDisfrute, string BORRAR)
        {
            IDbConnection cnConsultarValores = Motor.CrearConnection();
            IDbCommand cmdConsultarValores = Motor.CrearCommand(cnConsultarValores);
            string sValor = "";

            try
            {
                cmdConsultarValores.CommandText = "select case when (select VG.VALOR from VALORGRUPO_TCL VG where VG.GRUPO=B.CODCONCEPTO and VG.ELEMENTO = DB.VALOR) IS NULL then DB.VALOR else (select VG.VALOR from VALORGRUPO_TCL VG where VG.GRUPO=B.CODCONCEPTO and VG.ELEMENTO = DB.VALOR) end VALOR " +
                    " from " +
                    " BENEFICIODISFRUTE_TBE DB, BENEFICIO_TBE B " +
                    " where DB.CODBENEFICIO = B.CODBENEFICIO " +
                    " and DB.NUMVINCULACION = " + Motor.CrearParam(cmdConsultarValores, "NUMVINCULACION") +
                    " and DB.SECBENEFICIODISFRUTE = " + Motor.CrearParam(cmdConsultarValores, "SECBENEFICIO") +
                    " and DB.CODBENEFICIO = " + Motor.CrearParam(cmdConsultarValores, "CODBENFICIO") + " GROUP BY B.CODCONCEPTO, " +
                    " DB.VALOR";

                Motor.ValorParam(cmdConsultarValores, "NUMVINCULACION", iNumVinculacion);
                Motor.ValorParam(cmdConsultarValores, "SECBENEFICIO", sSecDisfrute);
                Motor.ValorParam(cmdConsultarValores, "CODBENFICIO", sCodBeneficio);

                sValor = Motor.LeerEscalar(cmdConsultarValores, "").ToString();

            }
            catch (Exception ex)
            { throw new Exception(ex.Message); }

            return sValor;
        }

        /// <summary>
        /// Returns, as text, the highest SECBENEFICIODISFRUTE among usages of this benefit on this
        /// contract that touch the period, with "0" passed to LeerEscalar as the fallback. It opens
        /// its own connection and command, and both are disposed on leaving.
        /// </summary>
        public string ObtenerSecDisfrute(DateTime dtFechaIni, DateTime dtFechaFin, int iNumVinculacion, string sCodBeneficio)
        {
            IDbConnection cnConsultarValores;
            IDbCommand cmdConsultarValores;
            string sValor = "0";

            try
            {
                using (cnConsultarValores = Motor.CrearConnection())
                {
           

                    using (cmdConsultarValores = Motor.CrearCommand(cnConsultarValores))
                    {

                        // These five period conditions match the ones in the main query. If they
                        // drift apart, an employee can be listed but get no sequence here, and
                        // then prints as N for every benefit.
                        cmdConsultarValores.CommandText =
                            "select max(DB.SECBENEFICIODISFRUTE) " +
                            "from DISFRUTENOVEDAD_VRBE DB, BENEFICIO_TBE B " +
                            "where DB.CODBENEFICIO = B.CODBENEFICIO " +

                               "and ( " +
                    "	(DB.FECHAOCURRENCIADISFRUTE between  " + Motor.CrearParam(cmdConsultarValores, "FECHAINI", DbType.DateTime, 0) + " and " + Motor.CrearParam(cmdConsultarValores, "FECHAFIN", DbType.DateTime, 0) + ") " +
                    " OR ( " + Motor.NombreParam("FECHAINI") + " between DB.fechaIni AND DB.fechaFin ) " +
                    " OR ( " + Motor.NombreParam("FECHAFIN") + "  between DB.fechaIni AND DB.fechaFin ) " +
                    " OR ( DB.fechaIni between " + Motor.NombreParam("FECHAINI") + " AND " + Motor.NombreParam("FECHAFIN") + " ) " +
                    " OR (DB.fechaIni <= " + Motor.NombreParam("FECHAFIN") + " and  DB.fechaFin is null) " +
                    "	)" +

                            " and DB.NUMVINCULACION = " + Motor.CrearParam(cmdConsultarValores, "NUMVINCULACION") +
                            " and DB.CODBENEFICIO = " + Motor.CrearParam(cmdConsultarValores, "CODBENFICIO")
                            ;


                        Motor.ValorParam(cmdConsultarValores, "NUMVINCULACION", iNumVinculacion);
                        Motor.ValorParam(cmdConsultarValores, "FECHAINI", dtFechaIni);
                        Motor.ValorParam(cmdConsultarValores, "FECHAFIN", dtFechaFin);
                        Motor.ValorParam(cmdConsultarValores, "CODBENFICIO", sCodBeneficio);
                        sValor = Motor.LeerEscalar(cmdConsultarValores, "0").ToString();
                    }
                }
            }
            catch (Exception ex)
            { throw new Exception(ex.Message); }

            return sValor;
        }

    

        /// <summary>
        /// Reads one stored field value from BENEFICIODISFRUTECAMPO_TBE joined to
        /// BENEFICIODISFRUTE_TBE, selected by contract, sequence, field code and benefit, with ""
        /// passed to LeerEscalar as the fallback.
        /// </summary>
        public string BuscarValoresCampo(string sSecuenciaDisfrute, int iNumVinculacion, string sCodCampo, string sCodBeneficio)
        {
            IDbConnection cnConsultarValores;
            IDbCommand cmdConsultarValores;
            string sValor = "";

            try
            {
                using (cnConsultarValores = Motor.CrearConnection())
                {


                    using (cmdConsultarValores = Motor.CrearCommand(cnConsultarValores))
                    {

                        cmdConsultarValores.CommandText = "select DBC.VALOR " +
                                "from BENEFICIODISFRUTECAMPO_TBE DBC, BENEFICIODISFRUTE_TBE DB, BENEFICIO_TBE B " +
                                "where DBC.NUMVINCULACION= DB.NUMVINCULACION and DBC.SECBENEFICIODISFRUTE = DB.SECBENEFICIODISFRUTE and DB.CODBENEFICIO = B.CODBENEFICIO " +
                                "and DB.CODBENEFICIO = " + Motor.CrearParam(cmdConsultarValores, "CODBENEFICIO") + " " +
                                "and DBC.NUMVINCULACION= " + Motor.CrearParam(cmdConsultarValores, "NUMVINCULACION") +
                                " and DBC.SECBENEFICIODISFRUTE= " + Motor.CrearParam(cmdConsultarValores, "SECBENEFICIODISFRUTE") +
                                " and DBC.CODCAMPO = " + Motor.CrearParam(cmdConsultarValores, "CODCAMPO");



                        Motor.ValorParam(cmdConsultarValores, "NUMVINCULACION", iNumVinculacion);
                        Motor.ValorParam(cmdConsultarValores, "SECBENEFICIODISFRUTE", sSecuenciaDisfrute);
                        Motor.ValorParam(cmdConsultarValores, "CODCAMPO", sCodCampo);
                        Motor.ValorParam(cmdConsultarValores, "CODBENEFICIO", sCodBeneficio);
                        sValor = Motor.LeerEscalar(cmdConsultarValores, "").ToString();

                    }
                }
            }
            catch (Exception ex)
            { throw new Exception(ex.Message); }

            return sValor;
        }

        /// <summary>
        /// Must be called before Ejecutar: it stores the XML, request code and flags in fields and
        /// writes the first state message to the request.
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

        /// <summary>
        /// Reads the Param at zero-based position iIndex under Params in the first PeticionReporte
        /// element, reloading the XML on every call. TipoDato F parses the Valor text as a
        /// yyyy/MM/dd date and returns a DateTime; any other type returns the text. An index past
        /// the last Param or a missing element throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object sValor;
            string sTipoDato;

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(sParamXML);
            XmlNode rootNode = xDoc.GetElementsByTagName("PeticionReporte")[0];

            //se Obtienen los parámetros del XML
            XmlNode xmlParams = rootNode.SelectSingleNode("Params");
            XmlNode xmlParam = xmlParams.SelectNodes("Param")[iIndex];

            iCod = Decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();


            if (sTipoDato == "F")
                sValor = DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                sValor = xmlParam.SelectSingleNode("Valor").InnerText.ToString();

            return sValor;
        }

        #endregion



    }
}
