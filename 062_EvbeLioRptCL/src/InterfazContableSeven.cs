/*
 * Builds the Seven accounting interface export for one payroll. Inicializar stores the parameter
 * XML, request id and flags and marks the request in process; Ejecutar reads positional
 * parameters, runs one query, and writes one tab-separated line per grouped row through
 * HerramientasReportes. The query unites debit-account rows, carrying the amount in valor plus the
 * employee's hierarchy code and level length, with credit-account rows carrying it in valor2. It
 * then sums both per account, provider, cost centre and branch. Each line combines fixed values
 * from parameters 6 to 14, the payroll date split into parts, and row values, and the resulting
 * text file is inserted before the request ends as Terminado or Error.
 */
using System;
using System.Linq;
using System.Text;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using System.Xml;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Driven through IArchivosPLanos, so Inicializar must run before Ejecutar, which relies on the
    /// parameter XML, request id and flags it stores.
    /// </summary>
    class InterfazContableSeven : BaseBD, IArchivosPLanos
    {

        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block can close it even after an exception.
        /// </summary>
        System.Data.IDbConnection cnBD = null;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        int iFila = 0;

        public InterfazContableSeven(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(this.Motor);
            bdPeticion = new PeticionBD(this.Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(this.Motor);
            iFila = 0;
        }

        /// <summary>
        /// Overload that fits a one-argument object callback; the argument is ignored.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            // Fields are tab-separated, and the last field, the branch code, has no trailing tab.
            string tab = "\t";
            string Tercero = "";
            decimal int_Fila = 0;
            DateTime dtFechaNomina;
            StringBuilder cadena = new StringBuilder();

            try
            {
                using (System.Data.IDbConnection cn = cnBD = this.Motor.CrearConnection())
                {
                    cnBD.Open();
                    // The output file is opened before the query runs; it is finalized and
                    // inserted only after the reader loop ends.
                    prcHerramientas.inicializarGeneracionArchivo("UgppArchivoV2", "Ugpp", bArchivoBase);

                    string strSucursal = "";
                    // Parameter 0 is the payroll date. Converting it to text and parsing it back
                    // accepts either the DateTime returned for type "F" or a plain string, both
                    // read with the current culture.
                    dtFechaNomina = DateTime.Parse(ResultadoParametro(0).ToString());

                    using (var cm = this.Motor.CrearCommand(cnBD))
                    {

                        // A branch value of "0" means no branch filter. Otherwise this condition
                        // and its Sucursal parameter are added to both query halves, and the
                        // identical test below guards binding the value, so the two checks must
                        // stay in step.
                        if (ResultadoParametro(5).ToString() != "0")
                            strSucursal = " AND v.codsucursal =  " + this.Motor.CrearParam(cm, "Sucursal");

                        // Debit half: nonzero lines whose debit account is a 'D' account of the
                        // concept, within the payroll, origin group, scheme group and hierarchy
                        // prefix, with the hierarchy valid at the line's dates. The credit half
                        // mirrors it for 'C' accounts. Provider is the employee for 'I' concepts
                        // and the third party's nit otherwise, and cost centre is the alternate
                        // code for 'I' and '02216' otherwise. Branch is the detail branch for 'I',
                        // 'A' or SEVENCONCEPSUCURSAL concepts and '01' otherwise. The derived
                        // table gets alias F only on SQL Server, which requires one.
                        cm.CommandText = " SELECT\r\n" +
                                        "esquemagrupo, \r\n" +
                                        "grupoprocedencia,   \r\n" +
                                        "codnomina,  \r\n" +
                                        "codcuenta,  \r\n" +
                                        "Proveedor, \r\n" +
                                        "SUM(valor) as valor, \t \t \r\n" +
                                        "SUM(valor2) AS valor2,  \r\n" +
                                        "CodCentroCosto,\r\n" +
                                        "CodJerarquia,  \r\n" +
                                        "longitud,  \r\n" +
                                        "MAX(numvinculacion), \r\n" +
                                        "cuentatipo, \r\n" +
                                        "CodSucursal\r\n" +
                                        "FROM (\r\n" +
                                        "SELECT\r\n" +
                                        "esg.esquemagrupo, \r\n" +
                                        "pr.grupoprocedencia,   \r\n" +
                                        "l.codnomina,  \r\n" +
                                        "cc.codcuenta,  \r\n" +
                                        "case when( l.tipoconcepto = 'I' ) then l.codempleado else (ter.nit) end as Proveedor, \r\n" +
                                        "SUM( l.valor) as valor, \t \t \r\n" +
                                        "null as valor2,  \r\n" +
                                        "case when(l.tipoconcepto = 'I') then " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "CONVERT(VARCHAR, C.CODALTERNO)" : "TO_CHAR( C.CODALTERNO)") + " else  '02216' end as CodCentroCosto,\r\n" +
                                        "j.CodJerarquia,  \r\n" +
                                        "jf.longitud,  \r\n" +
                                        "l.numvinculacion, \r\n" +
                                        "cc.cuentatipo, \r\n" +
                                        "case when(l.tipoconcepto IN ('I','A') OR (l.codconcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE  CODCOLECCION='SEVENCONCEPSUCURSAL')) ) then " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "CONVERT(VARCHAR, vd.codsucursal)" : "TO_CHAR( vd.codsucursal)") + " else '01' end as CodSucursal         \r\n" +
                                        "FROM  liquidacion_tcl l\r\n" +
                                        "INNER JOIN  cuentaconcepto_tcl cc ON   l.codconcepto = cc.codconcepto  and l.ctadebito = cc.codcuenta \r\n" +
                                        "INNER JOIN esquemagrupodet_tcl es ON  l.codesquema = es.codesquema\r\n" +
                                        "INNER JOIN esquemagrupo_tcl esg ON esg.codesquemagrupo = es.codesquemagrupo\r\n" +
                                        "INNER JOIN grupoprocedenciadet_tcl prg ON prg.codprocedencia = l.codprocedencia   \r\n" +
                                        "INNER JOIN grupoprocedencia_tcl pr ON prg.codgrupoprocedencia = pr.codgrupoprocedencia  \r\n" +
                                        "INNER JOIN EmpleadoJerarquia_TPP EJ ON ej.codempleado = l.codempleado  and ej.fechaini <= l.fechaini " +
                                        "and (ej.fechafin >=  l.fechanomina or ej.fechafin is null)  \r\n" +
                                        "INNER JOIN jerarquia_th j  ON  j.codjerarquia = ej.codjerarquia  \r\n" +
                                        "INNER JOIN jerarquiaformatodet_th jf ON jf.codjerarquiaformato = j.codjerarquiaformato and jf.nivel = j.nivel  \r\n" +
                                        "INNER JOIN vinculaciondet_tpp vd ON vd.numvinculacion = l.numvinculacion and vd.vinculaciondet = l.vinculaciondet \r\n" +
                                        "LEFT  JOIN terceros_tcl ter on ter.codtercero = l.CodTercero\r\n" +
                                        "INNER JOIN CENTROCOSTO_TPP C ON C.CODCENTROCOSTO = l.CODCENTROCOSTO \r\n" +
                                        "WHERE  1=1\r\n" +
                                        "and l.valor <>0  \r\n" +
                                        "and cc.cuentatipo ='D' \r\n" +
                                        "and exists (select 'X' from vinculaciondet_tpp v where v.numvinculacion  = vd.numvinculacion and v.vinculaciondet = vd.vinculaciondet  " + strSucursal + ")\r\n" +
                                        "AND prg.codgrupoprocedencia  =   " + this.Motor.CrearParam(cm, "Procedencias") + "\r\n" +
                                        "AND j.codjerarquia like CONCAT(" + this.Motor.CrearParam(cm, "JerarquiaArea") + ", '%') \r\n" +
                                        "AND es.codesquemagrupo =    " + this.Motor.CrearParam(cm, "Esquemas") + "\r\n" +
                                        "AND l.codnomina =  " + this.Motor.CrearParam(cm, "Liquidacion") + "\r\n" +
                                        "group by\r\n" +
                                        "esg.esquemagrupo, \r\n" +
                                        "pr.grupoprocedencia,   \r\n" +
                                        "l.codnomina,  \r\n" +
                                        "cc.codcuenta, \r\n" +
                                        "l.tipoconcepto,\r\n" +
                                        "l.codempleado,\r\n" +
                                        "ter.nit,\r\n" +
                                        "C.CODALTERNO,  \r\n" +
                                        "j.CodJerarquia,  \r\n" +
                                        "jf.longitud,  \r\n" +
                                        "l.numvinculacion,  \r\n" +
                                        "cc.cuentatipo,\r\n" +
                                        "vd.codsucursal,\r\n" +
                                        "L.CODCONCEPTO\r\n" +
                                        "UNION ALL\r\n" +
                                        "SELECT  \t \r\n" +
                                        "esg.esquemagrupo, \r\n" +
                                        "pr.grupoprocedencia,   \r\n" +
                                        "l.codnomina,  \r\n" +
                                        "cc.codcuenta, \r\n" +
                                        "case when( l.tipoconcepto = 'I' ) then l.codempleado else (ter.nit) end as Proveedor, \r\n" +
                                        "null as valor, \r\n" +
                                        "SUM(l.valor) as valor2,  \r\n" +
                                        "case when(l.tipoconcepto = 'I') then " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "CONVERT(VARCHAR, C.CODALTERNO)" : "TO_CHAR( C.CODALTERNO)") + "  else  '02216' end as CodCentroCosto,\r\n" +
                                        "null,  \r\n" +
                                        "null,  \r\n" +
                                        "l.numvinculacion, \r\n" +
                                        "cc.cuentatipo, \r\n" +
                                        "case when(l.tipoconcepto IN ('I','A') OR (l.codconcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE  CODCOLECCION='SEVENCONCEPSUCURSAL')) ) then " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "CONVERT(VARCHAR, vd.codsucursal)" : "TO_CHAR( vd.codsucursal)") + " else '01' end as CodSucursal \r\n" +
                                        "FROM  liquidacion_tcl l\r\n" +
                                        "INNER JOIN cuentaconcepto_tcl cc ON  l.codconcepto = cc.codconcepto and l.ctacredito= cc.codcuenta  \r\n" +
                                        "INNER JOIN  esquemagrupodet_tcl es  ON  l.codesquema = es.codesquema  \r\n" +
                                        "INNER JOIN  esquemagrupo_tcl esg ON esg.codesquemagrupo = es.codesquemagrupo \r\n" +
                                        "INNER JOIN  grupoprocedenciadet_tcl prg ON  prg.codprocedencia = l.codprocedencia  \r\n" +
                                        "INNER JOIN  grupoprocedencia_tcl pr  ON prg.codgrupoprocedencia = pr.codgrupoprocedencia\r\n" +
                                        "INNER JOIN vinculaciondet_tpp vd ON vd.numvinculacion = l.numvinculacion and vd.vinculaciondet = l.vinculaciondet\r\n" +
                                        "LEFT   JOIN terceros_tcl ter on ter.codtercero = l.CodTercero\r\n" +
                                        "INNER JOIN CENTROCOSTO_TPP C ON C.CODCENTROCOSTO = l.CODCENTROCOSTO \r\n" +
                                        "WHERE  1=1\r\n" +
                                        "and l.valor <> 0  \r\n" +
                                        "and cc.cuentatipo = 'C'  \r\n" +
                                        "and exists (  select 'X' from vinculaciondet_tpp v  where v.numvinculacion  = vd.numvinculacion and v.vinculaciondet = vd.vinculaciondet " + strSucursal + ")  \r\n" +
                                        "AND l.codnomina =   " + this.Motor.NombreParam("Liquidacion") + "\r\n" +
                                        "and prg.codgrupoprocedencia  = " + this.Motor.NombreParam("Procedencias") + "\r\n" +
                                        "and es.codesquemagrupo =   " + this.Motor.NombreParam("Esquemas") + "\r\n" +
                                        "and exists (select 'X' from EmpleadoJerarquia_TPP ej where ej.codempleado = l.codempleado and ej.fechaini <= l.fechaini " +
                                        "and (ej.fechafin >=  l.fechanomina or ej.fechafin is null) " +
                                        "and ej.codjerarquia like CONCAT(" + this.Motor.NombreParam("JerarquiaArea") + ", '%')) \r\n" +
                                        "Group by\r\n" +
                                        "esg.esquemagrupo,  \r\n" +
                                        "pr.grupoprocedencia,   \r\n" +
                                        "l.codnomina,  \r\n" +
                                        "cc.codcuenta, \r\n" +
                                        "l.tipoconcepto,\r\n" +
                                        "l.codempleado,\r\n" +
                                        "ter.nit,\r\n" +
                                        "C.CODALTERNO,  \r\n" +
                                        "l.numvinculacion,  \r\n" +
                                        "cc.cuentatipo, \r\n" +
                                        "l.codconcepto,\r\n" +
                                        "vd.codsucursal)" + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? " F" : string.Empty) + "\r\n" +
                                        "Group By\r\n" +
                                        "esquemagrupo, \r\n" +
                                        "grupoprocedencia,   \r\n" +
                                        "codnomina,  \r\n" +
                                        "codcuenta,  \r\n" +
                                        "Proveedor, \r\n" +
                                        "CodCentroCosto,\r\n" +
                                        "CodJerarquia,  \r\n" +
                                        "longitud,  \r\n" +
                                        "cuentatipo, \r\n" +
                                        "CodSucursal";

                        // Values are bound after CommandText because the parameters are created by
                        // the CrearParam calls while the SQL is built. The credit half reuses
                        // Liquidacion, Procedencias, Esquemas and JerarquiaArea by name through NombreParam, so
                        // those calls depend on the debit half having created them.
                        this.Motor.ValorParam(cm, "Esquemas", ResultadoParametro(1));
                        this.Motor.ValorParam(cm, "Procedencias", ResultadoParametro(2));
                        this.Motor.ValorParam(cm, "JerarquiaArea", ResultadoParametro(3));
                        // Position 4 is the payroll code for the filter, while position 0 holds
                        // the payroll date used only for the date fields.
                        this.Motor.ValorParam(cm, "Liquidacion", ResultadoParametro(4));

                        if (ResultadoParametro(5).ToString() != "0")
                        {
                            this.Motor.ValorParam(cm, "Sucursal", ResultadoParametro(5));
                        }

                        // CommandTimeout is in seconds, so this query may run for 1000 seconds,
                        // about 16.7 minutes, before the provider stops it.
                        cm.CommandTimeout = 1000;
                        

                        // Positions 6 to 14 are read once, before the loop, and fill the same
                        // fixed columns on every line of the file.
                        string xctadebito = (ResultadoParametro(6) != null ? ResultadoParametro(6).ToString() : null);
                        string xctacredito = (ResultadoParametro(7) != null ? ResultadoParametro(7).ToString() : null);
                        string xctaCOneconprocedencia = (ResultadoParametro(8) != null ? ResultadoParametro(8).ToString() : null);
                        string xdescrecuentad = (ResultadoParametro(9) != null ? ResultadoParametro(9).ToString() : null);
                        string xdescrecuentac = (ResultadoParametro(10) != null ? ResultadoParametro(10).ToString() : null);
                        string xdescrenomina = (ResultadoParametro(11) != null ? ResultadoParametro(11).ToString() : null);
                        string xreservado1 = (ResultadoParametro(12) != null ? ResultadoParametro(12).ToString() : null);
                        string xccosto = (ResultadoParametro(13) != null ? ResultadoParametro(13).ToString() : null);
                        string xreservado2 = (ResultadoParametro(14) != null ? ResultadoParametro(14).ToString() : null);

                        // Reader columns by position: 0 scheme group, 1 origin group, 2 payroll, 3
                        // account, 4 provider, 5 debit sum, 6 credit sum, 7 cost centre, 8
                        // hierarchy code, 9 level length, 10 highest vinculation, 11 account type,
                        // 12 branch. Column 10 is never written.
                        using (System.Data.IDataReader dr = this.Motor.EjecutarReader(cm))
                        {
                            while (dr.Read())
                            {
                                int_Fila = int_Fila + 1;
                                // Status is written on row 1 and then on every multiple of 500,
                                // such as 500 and 1000.
                                if (int_Fila == 1 || int_Fila % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + int_Fila.ToString());
                                // Credit rows get "0". Debit rows get the hierarchy code after its
                                // first longitud characters, so code "0102030405" with longitud 6
                                // gives "0405". The conditional keeps credit rows, whose code and
                                // length are null, away from int.Parse. A longitud longer than the
                                // code makes Substring throw, and the request then ends in Error.
                                Tercero = (dr.GetValue(11).ToString() == "C") ? "0" : (dr.GetValue(8).ToString().Substring(int.Parse(dr.GetValue(9).ToString())));
                                // One builder is reused across rows, so clearing it keeps fields
                                // from the previous line out of this one.
                                cadena.Clear();
                                cadena.Append(xctadebito + tab);
                                cadena.Append(xctacredito + tab);
                                cadena.Append(xctaCOneconprocedencia + tab);
                                // The payroll date is written as separate day, month and
                                // four-digit year fields, identical on every line.
                                cadena.Append(dtFechaNomina.ToString("dd") + tab);
                                cadena.Append(dtFechaNomina.ToString("MM") + tab);
                                cadena.Append(dtFechaNomina.ToString("yyyy") + tab);//fechadocfuente
                                cadena.Append(xdescrecuentad + tab);
                                cadena.Append((xdescrecuentac == null ? ("Esquemas:" + dr.GetValue(0).ToString() + " - Procedencias:" + dr.GetValue(1).ToString()) : xdescrecuentac) + tab);
                                cadena.Append((xdescrenomina == null ? ("Nomina:" + dr.GetValue(2).ToString()) : xdescrenomina) + tab);

                                cadena.Append((dr.GetValue(3).ToString()) + tab);//cuenta 
                                // Empty provider, debit or credit values are written as "0", so a
                                // debit row shows 0 credit and a credit row 0 debit.
                                cadena.Append((dr.GetValue(4).ToString() == "" ? "0" : dr.GetValue(4).ToString()) + tab);//tercero
                                cadena.Append((dr.GetValue(5).ToString() == "" ? "0" : dr.GetValue(5).ToString()) + tab);//valor debito
                                cadena.Append((dr.GetValue(6).ToString() == "" ? "0" : dr.GetValue(6).ToString()) + tab);//valor credito
                                // The base column is always "0".
                                cadena.Append("0" + tab);//base
                                cadena.Append(xreservado1 + tab);//Reservado1
                                cadena.Append(dr.GetValue(7).ToString() + tab);//CodCentroCosto
                                cadena.Append(xccosto + tab);//CodCentroCosto2
                                // Parameter 14 takes precedence. Without it the column gets the
                                // derived Tercero, or "0" when that is empty, as happens when the
                                // code is exactly longitud characters long.
                                cadena.Append((xreservado2 != null ? xreservado2 : (Tercero == "" ? "0" : Tercero)) + tab);//[Reservado2]
                                cadena.Append(dr.GetValue(12).ToString()); // Codigo de sucursal
                                // When special-character replacement is on, the builder is swapped
                                // for the one returned before writing.
                                if (bCterEspeciales)
                                    cadena = prcHerramientas.ReemplazarCaracteresEspeciales(cadena);

                                prcHerramientas.GenerarNodoGuia(dr);
                                // The returned line count is not kept here.
                                prcHerramientas.EscribirLinea(cadena, true, false);

                            }
                        }
                    }

                    // The file must be finalized before insertion, which stores it with the txt
                    // extension.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, this.CodPeticion, "txt");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception Ex)
            {
                // Logs the exception and stores its full text as the request's Error status, so a
                // failure ends the request rather than propagating.
                UtilHG.EventoCatch(Ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, Ex.ToString());
            }
            finally
            {
                // Closes the connection only when it was created and is still open.
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open)
                    cnBD.Close();
            }
        }

        string sParamXML = "";

        /// <summary>
        /// Stores what Ejecutar later reads and marks the request in process. No request object is
        /// deserialized here; Ejecutar takes all of its inputs through ResultadoParametro.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML; this.CodPeticion = pCodPeticion; bCterEspeciales = CterEspeciales; this.bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        private long CodPeticion;

        /// <summary>
        /// Returns the Param element at a zero-based position under PeticionReporte/Params,
        /// reparsing sParamXML on every call, so each lookup depends on parameter order. A TipoDato
        /// of "F" yields a DateTime parsed exactly as yyyy/MM/dd with the current culture; any
        /// other type yields the Valor text as a string. A missing node or position makes the call
        /// throw, and inside Ejecutar that ends the request in Error.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal int_Codigo;
            object obj_Valor;
            String str_TipoDatos;

            XmlDocument xParam = new XmlDocument();
            xParam.LoadXml(sParamXML);

            XmlNode NodoPeticionReporte = xParam.GetElementsByTagName("PeticionReporte")[0];
            XmlNode NodosFiltros = NodoPeticionReporte.SelectSingleNode("Params");
            XmlNode NodoFiltro = NodosFiltros.SelectNodes("Param")[iIndex];

            //Leer las propiedades del Parametro
            int_Codigo = decimal.Parse(NodoFiltro.SelectSingleNode("Cod").InnerText);
            str_TipoDatos = NodoFiltro.SelectSingleNode("TipoDato").InnerText.ToString();
            if (str_TipoDatos == "F")
                obj_Valor = DateTime.ParseExact(NodoFiltro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                obj_Valor = NodoFiltro.SelectSingleNode("Valor").InnerText.ToString();

            return obj_Valor;
        }

        private bool bCterEspeciales;
        private bool bArchivoBase;
    }
}
