/*
 * Turns one payroll run, named by the CodNomina parameter in the request XML, into a
 * semicolon-separated flat file and stores it against the request. Inicializar must run first: it
 * fills the request, the parsed parameters and the file tools that Ejecutar uses. Ejecutar
 * prepares the query, starts the file and writes the header, then reads rows ordered by
 * CodEmpleado. Each row becomes one detail line, and a net-pay line from ObtenerValorNeto follows
 * each employee's last row. Progress, completion and failure are all reported as request state
 * changes through bdPeticion.
 */
using System;
using System.Text;
using System.Data;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;


namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Builds the accounting journal file for one payroll run, with one line per posted account
    /// amount and a net-pay line after each employee.
    /// </summary>
    public class InterfazContableDynamicPorCentroCosto : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// sNombreClase names the generated file, and with sEspacioNombres and sModulo it
        /// identifies this class in error reports.
        /// </summary>
        string sNombreClase, sModulo, sEspacioNombres;
        private string sParamXML = "";
        /// <summary>
        /// CodPeticion and both flags stay at their defaults until Inicializar sets them from its
        /// arguments.
        /// </summary>
        long CodPeticion;
        bool bCterEspeciales, bArchivoBase;

        /// <summary>
        /// All three are null until Inicializar creates them, so Ejecutar must not run before it.
        /// </summary>
        PeticionBD bdPeticion;
        PeticionReporte oPeticionReporte;
        HerramientasReportes prcHerramientas;

        public InterfazContableDynamicPorCentroCosto(Motor MotorBD)
            : base(MotorBD)
        {
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            // Takes the last two characters of the namespace as the module code, so
            // "EvbeLio.Rpt.CL" gives "CL".
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
        }

        /// <summary>
        /// This is the employee key that the look-ahead in Ejecutar compares between consecutive
        /// rows; a DBNull value gives an empty string.
        /// </summary>
        private string DatosRegActual(IDataReader drDatos)
        {
            // The grouping key is CodEmpleado, the key of the net line's amount.
            return (drDatos["CodEmpleado"].ToString());
        }

        /// <summary>
        /// The argument is ignored.
        /// </summary>
        public void Ejecutar(object o) { Ejecutar(); }

        public void Ejecutar()
        {
            string sSeparador = ";";
            StringBuilder sb = new StringBuilder();
            IDbCommand dcSel;
            IDataReader drSel;
            IDbConnection dbConn;
            string sRegKeyAux, sRegKey;
            decimal dNumVincAux = 0;

            using (dbConn = Motor.CrearConnection())
            using (dcSel = Motor.CrearCommand(dbConn))
            {
                bool bFinDatos;

                try
                {
                    //------ Obtiene valores ------//
                    ObtenerDatosContables(dcSel);

                    //### Solicita el archivo o registro de manejo de archivo plano ###//
                    prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);

                    // ------ Iniciando con 0.1 Registro Encabezado  HerramientasASCII ------//
                    sb = new StringBuilder("LEDGERJOURNALACTYPE" + sSeparador +
                        "ACCOUNTNUM" + sSeparador +
                        "DESCRIPTION" + sSeparador +
                        "AMOUNTDEBIT" + sSeparador +
                        "AMOUNTCREDIT" + sSeparador +
                        "CURRENCYCODE" + sSeparador +
                        "DEPARTMENTDIM" + sSeparador +
                        "DATAAREAID" + sSeparador +
                        "RECVERSION" + sSeparador +
                        "RECID" + sSeparador +
                        "CENTERCOSTDIM" + sSeparador +
                        "TRANSDATE" + sSeparador +
                        "PURPOSE" + sSeparador +
                        "DIMENSION" + sSeparador +
                        "LINEANEGOCIO" + sSeparador +
                        "CODEMPLEADO");
                    // The header goes out before the connection opens or any row is read, so a run
                    // with no rows still gives a header-only file.
                    prcHerramientas.EscribirLinea(sb, true, false);
                    // ------ FIN Registro Encabezado  HerramientasASCII ------//

                    dbConn.Open();

                    drSel = Motor.EjecutarReader(dcSel);
                    int NumViculacion = 0;
                    if (drSel.Read())
                    {
                        sRegKeyAux = "";
                        sRegKey = DatosRegActual(drSel);
                        bFinDatos = false;
                        while (!bFinDatos)
                        {
                            NumViculacion++;
                            // Reports progress on the first line and on each multiple of 500,
                            // showing the current row's CodEmpleado. When a net line takes a
                            // multiple of 500, no update is sent for it.
                            if( NumViculacion == 1 || NumViculacion % 500 == 0)
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, string.Format("Procesando registro. NumVinculacion={0} ", drSel["CodEmpleado"]));

                            // The one builder is reused for every line, so it is emptied first.
                            sb.Clear();
                            //--- Secuencia
                            sb.Append((drSel["Secuencia"] != DBNull.Value ? drSel["Secuencia"].ToString() : "") + sSeparador);
                            //--- NumeroCuenta
                            string NumeroCuenta = "";
                            // Secuencia 0 takes the ledger account CodCuenta, and Secuencia 2
                            // takes the query's NumeroCuenta, which is the employee code or the
                            // third party's Nit. The query only returns Secuencia 0 and 2.
                            if (drSel["Secuencia"] != DBNull.Value)
                            {
                                if (drSel["Secuencia"].ToString().Equals("0"))
                                    NumeroCuenta = (drSel["CodCuenta"] != DBNull.Value ? drSel["CodCuenta"].ToString() : "");
                                else if (drSel["Secuencia"].ToString().Equals("2"))
                                    NumeroCuenta = (drSel["NumeroCuenta"] != DBNull.Value ? drSel["NumeroCuenta"].ToString() : "");
                            }                                
                            sb.Append(NumeroCuenta + sSeparador);
                            //--- Concepto
                            sb.Append((drSel["Concepto"] != DBNull.Value ? drSel["Concepto"].ToString() : "") + sSeparador);
                            //--- Saldo Debito
                            if( drSel["CuentaTipo"].ToString().ToUpper() == "D" )
                            {
                                // N0 rounds to a whole number and adds the current culture's group
                                // separator, so 1234567.4 becomes "1,234,567" under en-US.
                                sb.Append((drSel["Valor"] != DBNull.Value ? $"{drSel["Valor"]:N0}" : "") + sSeparador);
                                sb.Append("" + sSeparador);
                            }
                            else if (drSel["CuentaTipo"].ToString().ToUpper() == "C")
                            { 
                                sb.Append("" + sSeparador);
                                sb.Append((drSel["Valor"] != DBNull.Value ? $"{drSel["Valor"]:N0}" : "") + sSeparador);
                            }
                            //--- Moneda
                            sb.Append("COP" + sSeparador);
                            //--- CodDepartamento
                            string CodDepartamento = (drSel["CodDepartamento"] != DBNull.Value ? drSel["CodDepartamento"].ToString() : "");
                            sb.Append(CodDepartamento + sSeparador);
                            //--- DATAAREAID
                            string DataAreaId = (drSel["Empresa"] != DBNull.Value ? drSel["Empresa"].ToString() : "");
                            // DATAAREAID is the company name from Empresa_TPP; the query fixes
                            // CodEmpresa to 1.
                            sb.Append(DataAreaId + sSeparador);
                            //--- Nro Nomina
                            string NroNom = (drSel["CodNomina"] != DBNull.Value ? drSel["CodNomina"].ToString() : "");
                            // CodNomina is written under the RECVERSION header column.
                            sb.Append(NroNom + sSeparador);
                            //--- RecID
                            sb.Append(NumViculacion.ToString() + sSeparador);
                            //--- CentroCosto
                            string CentroCosto = (drSel["CentroCosto"] != DBNull.Value ? drSel["CentroCosto"].ToString() : "");
                            sb.Append(CentroCosto + sSeparador);
                            //--- Fecha
                            DateTime FechaInicial = DateTime.Now;
                            DateTime FechaFinal = DateTime.Now;
                            if (drSel["Fecha"] != DBNull.Value)
                            {
                                // Moves the date to the last day of its month by going to the
                                // first of the next month and stepping back one day. February of a
                                // leap year gives the 29th, and April gives the 30th.
                                FechaInicial = DateTime.Parse(drSel["Fecha"].ToString());
                                DateTime FecIni = new DateTime(FechaInicial.Year, FechaInicial.Month, 1);
                                FecIni = FecIni.AddMonths(1);
                                FechaFinal = FecIni.AddDays(-1);
                                // In a custom format the "/" is the culture's date separator. The
                                // net line uses ToShortDateString instead, so the two date formats
                                // can differ.
                                sb.Append(string.Format("{0:dd/MM/yyyy}", FechaFinal) + sSeparador);
                            }
                                
                            else
                                sb.Append("" + sSeparador);
                            //--- PROPOSITO
                            string Proposito = (drSel["Proposito"] != DBNull.Value ? drSel["Proposito"].ToString() : "");
                            sb.Append(Proposito + sSeparador);
                            //--- DIMENSION
                            string LineaNegocioD = (drSel["LineaNegocioD"] != DBNull.Value ? drSel["LineaNegocioD"].ToString() : "");
                            sb.Append(LineaNegocioD + sSeparador);
                            //--- LINEANEGOCIO
                            string LineaNegocioL = (drSel["LineaNegocioL"] != DBNull.Value ? drSel["LineaNegocioL"].ToString() : "");
                            sb.Append(LineaNegocioL + sSeparador);
                            //--- CODEMPLEADO
                            string CodEmpleado = (drSel["CodEmpleado"] != DBNull.Value ? drSel["CodEmpleado"].ToString() : "");
                            sb.Append(CodEmpleado);

                            // Replacement runs on the finished line, separators included, and may
                            // hand back a different builder, which is why sb is reassigned.
                            if (bCterEspeciales)
                                sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                            prcHerramientas.EscribirLinea(sb, true, false);

                            // The unboxing cast only works if the provider returns NumVinculacion
                            // as decimal. Any other type throws InvalidCastException, and the
                            // general catch turns that into an Error state.
                            dNumVincAux = (decimal)drSel["NumVinculacion"];
                            // Reads one row ahead. When the next row's CodEmpleado differs from
                            // the current one, or there are no rows left, a net line closes the
                            // employee, so rows of one CodEmpleado must arrive together.
                            sRegKeyAux = sRegKey;
                            if (drSel.Read())
                                sRegKey = DatosRegActual(drSel);
                            else
                            {
                                // An empty key forces a net line after the final row, unless the
                                // final row's own key is also empty.
                                sRegKey = "";
                                bFinDatos = true;
                            }
                            
                            // AHora crea el saldo neto
                            if (sRegKey != sRegKeyAux)
                            {
                                // The net line takes the next RECID and puts CodEmpleado under
                                // ACCOUNTNUM, with the debit column left empty.
                                NumViculacion++;
                                sb.Clear();
                                // The net line reuses the department, company, payroll, cost
                                // centre, purpose, dimension and employee of the employee's last
                                // detail row. Its amount goes in the credit column without N0
                                // grouping.
                                sb.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}{15}",
                                       "2" + sSeparador,
                                       CodEmpleado + sSeparador,
                                       "Neto de Liquidacion" + sSeparador,                                       
                                       "" + sSeparador,
                                       ObtenerValorNeto(NroNom, CodEmpleado).ToString() + sSeparador,
                                       "COP" + sSeparador,
                                       CodDepartamento + sSeparador,
                                       DataAreaId + sSeparador,                                       
                                       NroNom + sSeparador,
                                       NumViculacion.ToString() + sSeparador,
                                       CentroCosto + sSeparador,
                                       FechaFinal.ToShortDateString() + sSeparador,
                                       Proposito + sSeparador,
                                       LineaNegocioD + sSeparador,
                                       LineaNegocioL + sSeparador,
                                       CodEmpleado
                                       );

                                // Net lines get the same special-character replacement as detail
                                // lines.
                                if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                                // Y lo escribe
                                prcHerramientas.EscribirLinea(sb, true, false);
                            }
                        }
                    }

                    // Al termino de los datos
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // The file must be finished before it is inserted as a txt file for the
                    // request. The Terminado state is only reached when every step before it
                    // succeeded.
                    prcHerramientas.TerminarGeneracionArchivo();

                    //-- Inserta Archivo --//
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt");

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                catch (ApplicationException ex)
                {
                    // Both handlers do the same thing: UtilHGPrc.EventoCatch builds the message
                    // from the module and the full class name, and the request is marked Error.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, ex, sModulo, sEspacioNombres + "." + sNombreClase));
                }
                catch (Exception ex)
                {
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, ex, sModulo, sEspacioNombres + "." + sNombreClase));
                }
                finally
                {
                    // Closes the connection on both success and failure; the using blocks dispose
                    // the connection and the command afterwards.
                    if (dbConn.State == ConnectionState.Open)
                        dbConn.Close();
                }

            }

        }

        /// <summary>
        /// Recibe la peticion
        /// </summary>
        /// <param name="ParamXML"> Estructura XML p_CodNomina: Codigo de la nomina, 'ANT'=Constante Anticipos</param>
        /// <param name="pCodPeticion"></param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Stores the flags that Ejecutar reads: bCterEspeciales turns on character replacement
            // per line, and bArchivoBase is passed to file start and insertion.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // The request moves to Proceso as soon as it is received, before the XML is parsed.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, ("Iniciando..."));

            // ResultadoParametro(0) of this object later supplies the CodNomina parameter.
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);

            prcHerramientas = new HerramientasReportes(Motor);

        }

        // Cuentas Contables
        private void ObtenerDatosContables(IDbCommand dcSel)
        {
            //Obtener Datos base
            dcSel.CommandText = " Select CC.Secuencia, CC.CodCuenta, " +
                                        $@"(Case When C.CodConcepto = (Select CodConcepto From ColeccionConcepto_TCL Where CodColeccion = 'DYNAMICCUENTA' And CodConcepto = C.CodConcepto) Then L.CodEmpleado Else T.Nit End) NumeroCuenta,
                                        C.Concepto, L.CtaDebito, L.CtaCredito, sum(L.Valor) Valor, {Motor.Sql.Owner()}AliasNumero_FRTH('DEPAR_DYNAMIC',VD.CodCiudadUbicacionLaboral) CodDepartamento, Emp.Empresa, LB.CodNomina, CCos.CentroCosto, L.Fecha,
                                        (Case When C.CodConcepto = (Select CodConcepto From ColeccionConcepto_TCL Where CodColeccion = 'DYNAMICPROPOSITO' And CodConcepto = C.CodConcepto) Then T.Nit Else L.CodEmpleado End) Proposito,
                                        IAD.Valor LineaNegocioD, IAL.Valor LineaNegocioL, L.CodEmpleado, VD.NumVinculacion, CC.CuentaTipo
                                    From Liquidacion_TCL L
                                        Inner Join LiquidacionBase_TCL LB On L.CodNomina = LB.CodNomina And L.NumVinculacion = LB.NumVinculacion
                                        Inner Join Concepto_TCL C On L.CodConcepto = C.CodConcepto
                                        Inner Join CuentaConcepto_TCL CC On C.CodConcepto = CC.CodConcepto and L.TipoConcepto = CC.TipoConcepto
                                        Inner Join VinculacionDet_TPP VD On VD.NumVinculacion = LB.Numvinculacion And VD.VinculacionDet = LB.VinculacionDet And CC.CodArea=VD.CodArea
                                        Inner Join CentroCosto_TPP CCos On CCos.CodCentroCosto = L.CodCentroCosto
                                        Left Join Terceros_TCL T On L.CodTercero = T.CodTercero
                                        Left Join InfoAdicional_TPP IAD On IAD.CodEmpleado = L.CodEmpleado and IAD.CodInfoAdicionalTipo ='DIMEN'
                                        Left Join InfoAdicional_TPP IAL On IAL.CodEmpleado = L.CodEmpleado and IAL.CodInfoAdicionalTipo ='LINEA',
                                        Empresa_TPP Emp 
                                    Where CC.Secuencia in (0,2) 
                                        And L.TipoConcepto in ('I','D','A','P') 
                                        And (L.CtaDebito Is Not Null Or L.CtaCredito Is Not Null)
                                        And Emp.CodEmpresa = 1
                                        And LB.CodNomina = {Motor.CrearParam(dcSel, "CodNomina")} " +
                                    @"Group By CC.Secuencia, CC.CodCuenta, C.CodConcepto, L.CodEmpleado, T.Nit, C.Concepto, L.CtaDebito, L.CtaCredito, VD.CodCiudadUbicacionLaboral, 
                                      Emp.Empresa, LB.CodNomina, CCos.CentroCosto, L.Fecha, IAD.Valor, IAL.Valor, VD.NumVinculacion, CC.CuentaTipo
                                    Order By L.CodEmpleado, L.CtaDebito,L.CtaCredito ";

            // The query sums Valor per concept, account, employee, date and dimension values. It
            // keeps only Secuencia 0 or 2, concept types I, D, A and P, and rows with at least one
            // account. NumeroCuenta is the employee code for concepts in DYNAMICCUENTA and the
            // third-party Nit otherwise; Proposito is the reverse, using DYNAMICPROPOSITO.
            // Ordering by CodEmpleado keeps each employee's rows together, which the net-line
            // grouping in Ejecutar depends on.
            Motor.ValorParam(dcSel, "CodNomina", oPeticionReporte.ResultadoParametro(0));
            // CommandTimeout is in seconds.
            dcSel.CommandTimeout = 1000;
        }

        /// <summary>
        /// Sums the concepts in collection DYNAMICNETO for one payroll and employee. It opens its
        /// own connection, so it runs one query per employee.
        /// </summary>
        private int ObtenerValorNeto(string codNomina,string codEmpleado)
        {
            decimal iResultado = 0;
            // Opens its own connection because the caller's connection is still busy with the open
            // reader.
            using(IDbConnection dbConn = Motor.CrearConnection())
            using (IDbCommand dcSel = Motor.CrearCommand(dbConn))
            {
                // Only concepts in collection DYNAMICNETO count, for this one payroll and
                // employee.
                dcSel.CommandText = @" Select Sum(L.Valor) Valor
                                            From Liquidacion_TCL L
                                            Inner Join ColeccionConcepto_TCL CC On CC.CodConcepto = L.CodConcepto 
                                            Where CC.CodColeccion = 'DYNAMICNETO' 
                                            And L.CodNomina = " + Motor.CrearParam(dcSel, "CodNomina") +
                                   " And L.CodEmpleado = " + Motor.CrearParam(dcSel, "CodEmpleado");

                Motor.ValorParam(dcSel, "CodNomina", codNomina);
                Motor.ValorParam(dcSel, "CodEmpleado", codEmpleado);
                dcSel.CommandTimeout = 1000;

                // The scalar is turned into text and parsed back under the current culture.
                iResultado =  Decimal.Parse(Motor.LeerEscalar(dcSel,0).ToString());

                dcSel.Dispose();
                dbConn.Close();
            }            
            // The result is truncated toward zero, so 1234.99 gives 1234, while detail amounts
            // under N0 round 1234.99 to 1,235. A sum outside the int range throws
            // OverflowException, which reaches the catch in Ejecutar.
            return decimal.ToInt32(iResultado);
        }
    }
}
