/*
 * Writes a fixed-width bank dispersal file made of header lines followed by detail lines, in one
 * of two modes chosen by the integer in parameter 5. Mode 1 writes a header per company row, then
 * one detail line per employee account with income minus deductions, paying into a guardian's
 * account when traerTutor finds one for the month. Mode 2 writes a header per scheme group, then
 * one detail line per third party with the sum of its liquidation values. In both modes the detail
 * amounts and line count are accumulated and passed to SobreEscribir after the detail loop; the
 * file is then finished and stored as TXT, and the request is marked finished. With any other mode
 * value neither branch runs and the file is not finished here.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Text;
using System.Xml;
using System.Data;
using System.Globalization;

namespace EvbeLio.Rpt.CL
{
    public class BancoBancafeArchivoDispersion : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Holds the file being generated. Header lines go through EscribirLinea(line, true, true,
        /// resto), detail lines through plain EscribirLinea, and SobreEscribir is called before
        /// TerminarGeneracionArchivo.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can close the connection if it is still
        /// open.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        /// <summary>
        /// Request code from Inicializar; every status change is recorded against it.
        /// </summary>
        long CodPeticion;
        UtilHG Funcion = new UtilHG();
        bool bCterEspeciales;
        bool bArchivoBase;
        /// <summary>
        /// Parameter XML from Inicializar. ResultadoParametro parses it again on every call, and
        /// mode 1 makes such a call for each detail row.
        /// </summary>
        String sParamXML = "";
        
        /// <summary>
        /// The helpers are built on the same Motor as the base class; Inicializar replaces
        /// bdPeticion again.
        /// </summary>
        public BancoBancafeArchivoDispersion(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);            
        }


        #region [IArchivosPLanos]
        /// <summary>
        /// The argument is ignored; the call just runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(Object o)
            {
                Ejecutar();
            }

        public void Ejecutar()
        {
            String vstrNombre = "BancoBancafeArchivoDispersion";
            // vstrNombre and vstrCTD differ here, and both go to inicializarGeneracionArchivo.
            String vstrCTD = "BancoBancafe";
            
            Decimal iFilas=0;
            // One builder is reused for every line and cleared with Remove before each line is
            // built.
            StringBuilder vstrLinea = new StringBuilder();

            //Variables Dobles
            long resto = 0;
            // suma totals the mode 1 net amounts after truncation, suman totals the mode 2 values
            // with their decimals, and neto holds the current mode 1 row's amount.
            decimal suma = 0;
            decimal suman = 0;
            decimal neto = 0;

            //Variables de Conteo
            int var_conteo = 0;
            // var_conteo counts mode 1 detail lines and var_conteo2 counts mode 2 detail lines;
            // whichever matches the mode becomes the count passed to SobreEscribir slot 2.
            int var_conteo2 = 0;

            //Para Traer Nomina tecno-humano
            int var_nom = 0;

            try
            {
                //Conexion con la bd
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    //Generacion de archivo
                    prcHerramientas.inicializarGeneracionArchivo(vstrNombre, vstrCTD, bArchivoBase);
                    // Parameter 5 picks the mode. It is read only after
                    // inicializarGeneracionArchivo, and text that isn't an integer makes int.Parse
                    // throw, so the request ends in Error.
                    var_nom = int.Parse(ResultadoParametro(5).ToString());

                    if (var_nom == 1)
                    {                    //Primer Registro - Cabecera
                        // The command is created without a connection; cnBD is attached just
                        // before it runs.
                        using (IDbCommand cmd1 = Motor.CrearCommand())
                        {
                            // Column 0 joins the NIT and the check digit with the engine's concat
                            // operator. Columns 1 and 2 are two cuentaempresa_frcl results for the
                            // same company, with arguments 51,1 and 51,2.
                            cmd1.CommandText = "Select nitempresa " + Motor.Sql.Concat() + " digitoverificacion,"
                                            + Motor.Sql.Owner() + " cuentaempresa_frcl(codempresa,51,1)," + Motor.Sql.Owner() + " cuentaempresa_frcl(codempresa,51,2)"
                                            + " From Empresa_TPP Emp";
                            cmd1.Connection = cnBD;
                            using (IDataReader dr1 = cmd1.ExecuteReader())
                            {
                                // One header line is written per row of Empresa_TPP, since this
                                // query has no filter.
                                while (dr1.Read())
                                {
                                    vstrLinea.Remove(0, vstrLinea.Length);
                                    vstrLinea.Append("RC");                                 //Clase Transaccion
                                    vstrLinea.Append(Funcion.LPad(dr1.GetValue(0).ToString(), 16, '0'));//Nit de la empresa
                                    vstrLinea.Append("NOMINOMI");     //Referencia1
                                    // Column 1 is the first cuentaempresa_frcl result; the check
                                    // digit is already part of column 0.
                                    vstrLinea.Append(Funcion.LPad(dr1.GetValue(1).ToString(), 16, '0'));//digito de verificacion
                                    // Column 2, the second cuentaempresa_frcl result, goes to
                                    // Funcion.Decode with the pairs C to CC and A to CA and with
                                    // CA as the last argument.
                                    vstrLinea.Append(Funcion.Decode(dr1.GetValue(2).ToString(), "C", "CC", "A", "CA", "CA"));//Tipo de cuenta
                                    vstrLinea.Append("000051");  //cuenta de la empresa
                                    vstrLinea.Append(Funcion.LPad("|", 16, '|') + "00"); //referencia 2, identificacion del tutor
                                    vstrLinea.Append(Funcion.LPad("|", 6, '|')); //Referencia 3, a donde va el regist
                                    // Date and time both come from parameter 4, turned to text and
                                    // parsed back in the current culture. "HH" is the 24-hour
                                    // clock, so 14:30:00 prints as 143000.
                                    vstrLinea.Append(DateTime.Parse(ResultadoParametro(4).ToString()).ToString("yyyyMMdd"));  //fecha
                                    vstrLinea.Append(DateTime.Parse(ResultadoParametro(4).ToString()).ToString("HHmmss"));  //hora
                                    vstrLinea.Append("000099990000000000000000");  //filler 24posiciones
                                    vstrLinea.Append("01");   //id del servicio
                                    vstrLinea.Append(Funcion.LPad("0", 56, '0'));  //filler
                                    if (bCterEspeciales)
                                        vstrLinea = prcHerramientas.ReemplazarCaracteresEspeciales(vstrLinea);
                                    prcHerramientas.GenerarNodoGuia(dr1);
                                    // resto goes into each header EscribirLinea call and takes its
                                    // return value, so each later header call starts from the
                                    // value left by the one before.
                                    resto = prcHerramientas.EscribirLinea(vstrLinea, true, true, resto); //totales
                                }
                            }
                        }
                    }

                    if (var_nom == 2)
                    {
                        using (IDbCommand cmd1 = Motor.CrearCommand())
                        {
                            // Grouped by company NIT, check digit and scheme group, with the
                            // company fixed at code 1, so one header is written per scheme group
                            // that has matching third-party liquidation rows. Column 2 is the
                            // PAGTERCUENTA alias of the group, and column 3 is the PAGTIPOCUENTA
                            // alias of that alias.
                            cmd1.CommandText = " SELECT  e.nitempresa,  e.digitoverificacion, "
                                            + Motor.Sql.Owner() + " AliasNumero_FRTH('PAGTERCUENTA', eS.CodEsquemaGrupo), "
                                            + Motor.Sql.Owner() + "AliasNumero_FRTH('PAGTIPOCUENTA'," + Motor.Sql.Owner() + " AliasNumero_FRTH('PAGTERCUENTA', eS.CodEsquemaGrupo))" 
                                            + " FROM " 
                                            + " liquidacion_tcl l," 
                                            + " terceros_tcl t," 
                                            + " empresa_tpp e,"
                                            + " EsquemaGrupoDet_TCL ES " 
                                            + " WHERE l.codnomina = " + Motor.CrearParam(cmd1, "Liquidacion")
                                            + " AND t.codtercero = l.codtercero "
                                            + " AND t.codtercero BETWEEN "+ Motor.CrearParam(cmd1, "TerceroIni") +" AND " + Motor.CrearParam(cmd1, "TerceroFin") + " AND t.esotro = 'S' "
                                            + " AND t.esjuzgado NOT IN ('S')  "
                                            + " AND t.esfondo NOT IN ('S') "
                                            + " AND eS.CodEsquemaGrupo = "+Motor.CrearParam(cmd1, "Esquemas")
                                            + " AND eS.CodEsquema = l.CodEsquema "
                                            + " AND EXISTS ( "
                                            + "   SELECT 'X'"
                                            + "   FROM GrupoProcedenciaDet_TCL p "
                                            + "   WHERE p.CodProcedencia = l.codprocedencia "
                                            + "   AND p.CodGrupoProcedencia = "+Motor.CrearParam(cmd1, "Procedencias")+" )"
                                            + " AND e.codempresa = 1"
                                            + " GROUP BY  e.nitempresa,  e.digitoverificacion,  eS.CodEsquemaGrupo";

                            Motor.ValorParam(cmd1, "Liquidacion", ResultadoParametro(0));
                            // Parameters 6 and 7 bound codtercero inclusively, as SQL BETWEEN
                            // does.
                            Motor.ValorParam(cmd1, "TerceroIni", ResultadoParametro(6));
                            Motor.ValorParam(cmd1, "TerceroFin", ResultadoParametro(7));
                            Motor.ValorParam(cmd1, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(cmd1, "Procedencias", ResultadoParametro(2));

                            cmd1.Connection = cnBD;
                            using (IDataReader dr1 = cmd1.ExecuteReader())
                            {
                                while (dr1.Read())
                                {
                                    vstrLinea.Remove(0, vstrLinea.Length);
                                    vstrLinea.Append("RC");                                 //Clase Transaccion
                                    // The NIT is trimmed before the check digit is appended, and
                                    // the joined text is then padded to 16 with zeros.
                                    vstrLinea.Append(Funcion.LPad(dr1.GetValue(0).ToString().Trim() + dr1.GetValue(1).ToString(), 16, '0'));//Nit de la empresa
                                    vstrLinea.Append("PROV");     //Referencia1
                                    // Writing "PROV" twice fills an eight-character field.
                                    vstrLinea.Append("PROV");     //Referencia1
                                    // Column 2 here is the PAGTERCUENTA alias of the scheme group,
                                    // not a check digit.
                                    vstrLinea.Append(Funcion.LPad(dr1.GetValue(2).ToString(), 16, '0'));//digito de verificacion
                                    vstrLinea.Append(Funcion.Decode(dr1.GetValue(3).ToString(), "C", "CC", "A", "CA", "CA"));//Tipo de cuenta
                                    vstrLinea.Append("000051");  //cuenta de la empresa
                                    vstrLinea.Append(Funcion.LPad("|", 16, '|') + "00"); //referencia 2, identificacion del tutor
                                    vstrLinea.Append(Funcion.LPad("|", 6, '|')); //Referencia 3, a donde va el regist
                                    vstrLinea.Append(DateTime.Parse(ResultadoParametro(4).ToString()).ToString("yyyyMMdd"));  //fecha
                                    vstrLinea.Append(DateTime.Parse(ResultadoParametro(4).ToString()).ToString("HHmmss"));  //hora
                                    // With Funcion.LPad padding "0" out to each given width, the
                                    // fillers from here to the 2-place one give 0000, 9999 and 16
                                    // zeros. That is the same 24 characters as the mode 1 header's
                                    // single filler literal.
                                    vstrLinea.Append(Funcion.LPad("0", 4, '0'));  //filler 4 posiciones
                                    vstrLinea.Append("9999");   //filler 4 posiciones
                                    vstrLinea.Append(Funcion.LPad("0", 8, '0'));  //filler 8 pos 
                                    vstrLinea.Append(Funcion.LPad("0", 6, '0'));  //filler 6 pos
                                    vstrLinea.Append(Funcion.LPad("0", 2, '0'));  //filler 2 posiciones
                                    vstrLinea.Append("01");   //id del servicio
                                    // These three fillers add 12, 4 and 40 places, matching the
                                    // 56-place filler of the mode 1 header.
                                    vstrLinea.Append(Funcion.LPad("0", 12, '0'));  //filler
                                    vstrLinea.Append(Funcion.LPad("0", 4, '0'));  //filler
                                    vstrLinea.Append(Funcion.LPad("0", 40, '0'));  //filler
                                    if (bCterEspeciales)
                                        vstrLinea = prcHerramientas.ReemplazarCaracteresEspeciales(vstrLinea);
                                    prcHerramientas.GenerarNodoGuia(dr1);
                                    resto = prcHerramientas.EscribirLinea(vstrLinea, true, true, resto); //totales
                                }
                            }
                        }
                    }
                    
                    // Mode 1 body: the detail lines, then the totals, finishing the file and the
                    // Terminado state, all inside this block.
                    if (var_nom == 1)
                    {
                        //Segundo Registro - Cuerpo Bancafe
                        using (IDbCommand cmd2 = Motor.CrearCommand())
                        {
                            //Filtro por nomina.
                            cmd2.CommandText = "Select numdocumento, numcuenta, tipocuenta, lb.codbanco, sum(sumaingresos-sumaegresos),"
                                                +Motor.Sql.Owner()+ " aliasnumero_frth('BANCAFETIPODOC2',codtipodocumento) from"
                                                + " empleado_tpp e, liquidacionbase_tcl lb, vinculacion_tpp v, vinculaciondet_tpp vd,"
                                                + " sumaingresosegresos_vicl s, bancogrupodet_tcl bg where s.codnomina = lb.codnomina"
                                                + " and s.numvinculacion = lb.numvinculacion and v.numvinculacion=lb.numvinculacion and"
                                                + " vd.numvinculacion=lb.numvinculacion and vd.vinculaciondet=lb.vinculaciondet"
                                                + " and e.codempleado = v.codempleado and bg.codbanco=lb.codbanco and exists"
                                                + "(select 'x' from esquemagrupodet_tcl e,grupoprocedenciadet_tcl p"
                                                + " where e.codesquema=vd.codesquema and e.codesquemagrupo="+Motor.CrearParam(cmd2, "Esquemas")
                                                + " and p.codprocedencia=s.codprocedencia and p.codgrupoprocedencia="+Motor.CrearParam(cmd2, "Procedencias")
                                             + " ) and vd.CodCentroCosto like "+Motor.CrearParam(cmd2, "CentroCosto")
                                             + " and lb.codnomina="+Motor.CrearParam(cmd2, "Liquidacion")+" and bg.codbancogrupo="+Motor.CrearParam(cmd2, "BancoGrupo")
                                                + " group by numdocumento, numcuenta, tipocuenta, lb.codbanco,"
                                                + Motor.Sql.Owner() + " aliasnumero_frth('BANCAFETIPODOC2',codtipodocumento)";

                            Motor.ValorParam(cmd2, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(cmd2, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(cmd2, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(cmd2, "BancoGrupo", ResultadoParametro(3));
                            // Parameter 8 is compared with LIKE, so a value holding SQL wildcards
                            // can match several cost centers.
                            Motor.ValorParam(cmd2, "CentroCosto", ResultadoParametro(8));

                            cmd2.Connection = cnBD;
                            // CommandTimeout is in seconds, so this query may run up to 1000
                            // seconds before it is abandoned.
                            cmd2.CommandTimeout = 1000;
                            using (IDataReader dr2 = cmd2.ExecuteReader())
                            {
                                while (dr2.Read())
                                {
                                    DateTime aux_date_ini;
                                    // The first six characters of parameter 0 plus "01" are read
                                    // as yyyyMMdd, giving the first day of a month when parameter
                                    // 0 starts with a year and month. On failure TryParseExact
                                    // leaves DateTime.MinValue. A parameter shorter than six
                                    // characters makes Substring throw instead.
                                    DateTime.TryParseExact(ResultadoParametro(0).ToString().Substring(0, 6) + "01", "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out aux_date_ini);

                                    //Traer del empleado de la base de datos tener en cuenta usar el empleado como interfaz de traer cuenta
                                    String empCodigo;
                                    // A separate connection is opened for each detail row to look
                                    // up the employee code by document number, while cnBD's reader
                                    // is still open.
                                    using (IDbConnection cnEmp = Motor.CrearConnection())
                                    using (IDbCommand cmdEmp = Motor.CrearCommand(cnEmp))
                                    {
                                        cmdEmp.CommandText = "select CODEMPLEADO from EMPLEADO_TPP where NUMDOCUMENTO = " + Motor.CrearParam(cmdEmp, "NumDocumento");
                                        Motor.ValorParam(cmdEmp, "NumDocumento", dr2["NUMDOCUMENTO"].ToString());
                                        cnEmp.Open();
                                        // Convert.ToString turns a missing row into an empty
                                        // string, and that empty string is what traerTutor then
                                        // receives.
                                        empCodigo = Convert.ToString(cmdEmp.ExecuteScalar());
                                    }
                                    // Of the six values returned, only the account, bank and
                                    // account type (Item1 to Item3) reach the line.
                                    Tuple <String, String, String, String, String, String> uno = traerTutor(empCodigo, aux_date_ini);
                                    String Traer_empTutorCuenta = uno.Item1;
                                    String Traer_empTutorBanco = uno.Item2;
                                    String Traer_empTutorTipoCuenta = uno.Item3;
                                    String Traer_empTutorDocNum = uno.Item4;
                                    String Traer_empTutorDocTip = uno.Item5;
                                    String Traer_empTutorName = uno.Item6;

                                    // neto drops the decimals, so 1234.99 goes on the line as
                                    // 1234. suma adds each row's truncated amount, as written on
                                    // the detail line.
                                    neto = decimal.Truncate(decimal.Parse(dr2.GetValue(4).ToString()));
                                    suma=suma + neto;
                                    var_conteo += 1;
                                    vstrLinea.Remove(0, vstrLinea.Length);
                                    vstrLinea.Append("TR");  //Clase de Transaccion
                                    vstrLinea.Append(Funcion.LPad(dr2.GetValue(0).ToString(), 16, '0')); //Nit del Empleado

                                    vstrLinea.Append("0000000000000000"); // Referencia 1 ->Se deja en 000000

                                    // The tutor's account decides all three fields. When it is
                                    // empty, account, type and bank come from the row's columns 1,
                                    // 2 and 3. Otherwise all three come from traerTutor, even if
                                    // the tutor's bank or type is empty.
                                    if (String.IsNullOrEmpty(Traer_empTutorCuenta))
                                        vstrLinea.Append(Funcion.LPad(dr2.GetValue(1).ToString(), 16, '0'));
                                    else
                                        vstrLinea.Append(Funcion.LPad(Traer_empTutorCuenta.ToString(), 16, '0'));

                                    //banco    Quemado 1 - como tipo de cuenta ahorros y 2 como tipo de cuenta corientes    
                                    if (String.IsNullOrEmpty(Traer_empTutorCuenta))
                                        vstrLinea.Append(Funcion.Decode(dr2.GetValue(2).ToString(), "A", "CA", "1",
                                           "CA", "C", "CC", "2", "CC", "OP"));
                                    else
                                        vstrLinea.Append(Funcion.Decode(Traer_empTutorTipoCuenta.ToString(), "A", "CA", "1",
                                           "CA", "C", "CC", "2", "CC", "OP"));

                                    //cuentades
                                    if (String.IsNullOrEmpty(Traer_empTutorCuenta))
                                        vstrLinea.Append(Funcion.LPad(dr2.GetValue(3).ToString(), 6, '0'));
                                    else
                                        vstrLinea.Append(Funcion.LPad(Traer_empTutorBanco.ToString(), 6, '0'));

                                    // Whole units are padded to 16 and followed by "00". A net of
                                    // 1234 is written as 0000000000001234 and then 00.
                                    vstrLinea.Append(Funcion.LPad(neto.ToString(), 16, '0') + "00");
                                    vstrLinea.Append("000000");
                                    // Column 5, the BANCAFETIPODOC2 alias of the document type,
                                    // goes through Funcion.Nvl with "0" as the fallback and is
                                    // padded to 2 places.
                                    vstrLinea.Append(Funcion.LPad((Funcion.Nvl(dr2, 5, "0")).ToString(), 2, '0'));
                                    vstrLinea.Append("1" + "9999" + Funcion.LPad("0", 81, '0'));
                                    if (bCterEspeciales)
                                        vstrLinea = prcHerramientas.ReemplazarCaracteresEspeciales(vstrLinea);
                                    prcHerramientas.GenerarNodoGuia(dr2);
                                    // Detail lines are written without the totals flags and resto
                                    // that the header calls use.
                                    prcHerramientas.EscribirLinea(vstrLinea);
                                }
                            }
                        }
                        // Called after the loop, when suma and var_conteo are final. For example,
                        // details of 1234 and 500 give 0000000000001734 in slot 1 and 000002 in
                        // slot 2.
                        prcHerramientas.SobreEscribir(1, Funcion.LPad((Math.Truncate(suma).ToString()), 16, '0'));
                        prcHerramientas.SobreEscribir(2, Funcion.LPad(var_conteo.ToString(), 6, '0'));

                        //Termino de la generacion de archivo
                        prcHerramientas.TerminarGeneracionArchivo();
                        //Insertar o terminar la generacion de un reporte plano..
                        String pCTD = "TXT";
                        // The file is stored against the request with content type TXT.
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, pCTD, null);
                        // Cambia la Petición a [Listo]
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }

                    // Mode 2 body: the third-party detail lines, then the totals, finishing the
                    // file and the Terminado state.
                    if (var_nom == 2)
                    {
                        using (IDbCommand cmd2 = Motor.CrearCommand())
                        {
                            // Sums l.valor per third party and orders the lines by third-party
                            // name. Columns 0 to 7 are NIT, check digit, code, name, account,
                            // PAGTERTIPOCUEN alias of the account type, bank and value. The text
                            // of configuration 1146 is pasted into the NOT IN list, so it must
                            // read as a comma-separated list of third-party codes.
                            cmd2.CommandText = " SELECT  t.nit,  t.dv,  t.codtercero,  t.tercero,  t.numcuenta, "+ Motor.Sql.Owner()+ "  AliasNumero_FRTH('PAGTERTIPOCUEN',t.cuentatipo) AS cuentatipo,  "
                                                + " t.codbanco,  SUM(l.valor) AS valor "
                                                + " FROM liquidacion_tcl l, "
                                                + " terceros_tcl t,  bancogrupodet_tcl bg, "
                                                + " liquidacionbase_tcl lb, vinculacion_tpp v, vinculaciondet_tpp vd "
                                                + " WHERE l.codnomina = "+ Motor.CrearParam(cmd2, "Liquidacion")
                                                + " AND vd.NumVinculacion = lb.NumVinculacion "
                                                + " AND vd.VinculacionDet = lb.VinculacionDet "
                                                + " AND t.codtercero BETWEEN "+ Motor.CrearParam(cmd2, "TerceroIni") +" AND "+Motor.CrearParam(cmd2, "TerceroFin")+" AND t.codtercero = l.codtercero "
                                                + " AND t.esotro = 'S'  AND t.esjuzgado NOT IN ('S')  "
                                                + " AND t.esfondo NOT IN ('S') "
                                                + " AND EXISTS ( "
                                                + "   SELECT 'X' FROM EsquemaGrupoDet_TCL e,GrupoProcedenciaDet_TCL p "
                                                + "   WHERE  " 
                                                + "e.CodEsquema = l.CodEsquema  "
                                                + "   AND p.CodProcedencia = l.CodProcedencia "
                                                + "   AND e.CodEsquemaGrupo = "+Motor.CrearParam(cmd2, "Esquemas")+" "
                                                + "   AND p.CodGrupoProcedencia = "+Motor.CrearParam(cmd2, "Procedencias")+" )" 
                                                + " AND bg.codbanco = t.codbanco "
                                                + " AND bg.codbancogrupo = "+Motor.CrearParam(cmd2, "BancoGrupo")+" "
                                                + " AND t.codtercero not in ("+ Motor.LeerConfiguracion(1146, "") +") "
                                                + " AND vd.CodCentroCosto like "+Motor.CrearParam(cmd2, "CentroCosto")
                                                + " GROUP BY  t.nit,  t.dv,  t.codtercero,  t.tercero,  t.numcuenta,  t.cuentatipo,  t.codbanco "
                                                + " ORDER BY t.tercero ";
                            
                            Motor.ValorParam(cmd2, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(cmd2, "TerceroIni", ResultadoParametro(6));
                            Motor.ValorParam(cmd2, "TerceroFin", ResultadoParametro(7));
                            Motor.ValorParam(cmd2, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(cmd2, "Procedencias", ResultadoParametro(2));
                            // Bank group comes from parameter 3 and cost center from parameter 8;
                            // the cost center is compared with LIKE.
                            Motor.ValorParam(cmd2, "BancoGrupo", ResultadoParametro(3));
                            Motor.ValorParam(cmd2, "CentroCosto", ResultadoParametro(8));
                            
                            cmd2.Connection = cnBD;
                            using (IDataReader dr2 = cmd2.ExecuteReader())
                            {
                                while (dr2.Read())
                                {
                                    // suman adds each full value with its decimals, and only the
                                    // SobreEscribir call truncates. For example, 100.50 and 200.75
                                    // give 301.25, and slot 1 gets 0000000000000301.
                                    suman = suman + decimal.Parse(dr2.GetValue(7).ToString());
                                    var_conteo2 += 1;
                                    vstrLinea.Remove(0, vstrLinea.Length);
                                    vstrLinea.Append("TR");  //Clase de Transaccion
                                    // The NIT is trimmed, the check digit appended, and the result
                                    // padded to 16 with zeros.
                                    vstrLinea.Append(Funcion.LPad(dr2.GetValue(0).ToString().Trim()+ dr2.GetValue(1).ToString(), 16, '0')); //Nit 

                                    vstrLinea.Append(Funcion.LPad("0", 16, '0')); // Tipo de cuenta
                                    vstrLinea.Append(Funcion.LPad(dr2.GetValue(4).ToString(), 16, '0'));  //numero cuenta
                                    // Unlike the left-padded fields, the account type alias is
                                    // padded on the right to 2 places.
                                    vstrLinea.Append(Funcion.RPad(dr2.GetValue(5).ToString(),2, '0'));  //tipo cuenta
                                    vstrLinea.Append(Funcion.LPad(dr2.GetValue(6).ToString(), 6, '0'));  //banco
                                    // The value's text is padded to 16 and followed by "00".
                                    vstrLinea.Append(Funcion.LPad(dr2.GetValue(7).ToString(), 16, '0') + "00");  //valor
                                    vstrLinea.Append(Funcion.LPad("0", 6, '0'));  //filler
                                    vstrLinea.Append("01");  //Forma de Pago
                                    vstrLinea.Append("1"); //tipo Documento de identidad (NIT) quemado
                                    vstrLinea.Append("9999");  //filler
                                    vstrLinea.Append(Funcion.LPad("0", 40, '0'));  //AP.FINANCIERA
                                    vstrLinea.Append(Funcion.LPad("0", 18, '0'));  // IBAN
                                    vstrLinea.Append(Funcion.LPad("0", 8, '0')); //FILLER
                                    vstrLinea.Append(Funcion.LPad("0", 4, '0'));  //SWIFT
                                    vstrLinea.Append(Funcion.LPad("0", 4, '0'));  //FILLER VAR.CR 
                                    vstrLinea.Append(Funcion.LPad("0", 7, '0'));// FILLER

                                    if (bCterEspeciales)
                                        vstrLinea = prcHerramientas.ReemplazarCaracteresEspeciales(vstrLinea);
                                    prcHerramientas.GenerarNodoGuia(dr2);
                                    prcHerramientas.EscribirLinea(vstrLinea);
                                }
                            }
                        }

                        // Runs after the loop, when suman and var_conteo2 are final; the sum is
                        // truncated to whole units before padding.
                        prcHerramientas.SobreEscribir(1, Funcion.LPad((Math.Truncate(suman).ToString()), 16, '0'));
                        prcHerramientas.SobreEscribir(2, Funcion.LPad(var_conteo2.ToString(), 6, '0'));

                        //Termino de la generacion de archivo
                        prcHerramientas.TerminarGeneracionArchivo();
                        //Insertar o terminar la generacion de un reporte plano..
                        String pCTD = "TXT";
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, pCTD, null);
                        // Cambia la Petición a [Listo]
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
            }
            catch (Exception e)
            {
                // EventoCatch runs first and the Error state is set second. The exception is not
                // rethrown, so callers learn of it only through the request's state.
                UtilHG.EventoCatch(e);
                // Cambia la Petición a [Error]
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closing here covers exits where the connection is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Stores what Ejecutar and ResultadoParametro need, creates a fresh PeticionBD and marks
        /// the request in process, so it must run before Ejecutar.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            // Cambia la Petición a [En Proceso]
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion

        /// <summary>
        /// Reparses sParamXML on each call and takes the zero-based iIndex-th Param under Params in
        /// the first PeticionReporte element. TipoDato "F" gives a DateTime read exactly as
        /// yyyy/MM/dd, and any other type gives the Valor text. An index past the last Param yields
        /// a null node and a NullReferenceException. A Cod that is not a decimal number makes
        /// decimal.Parse throw.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCodParametroR;
            object returnValue;
            string tipo;
            
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);

            XmlNode paramsR = xmlDoc.GetElementsByTagName("PeticionReporte").Item(0);
            XmlNode param = paramsR.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCodParametroR = decimal.Parse(param.SelectSingleNode("Cod").InnerText);

            tipo = param.SelectSingleNode("TipoDato").InnerText.ToString();
            if (tipo == "F")
                returnValue = DateTime.ParseExact(param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                returnValue = param.SelectSingleNode("Valor").InnerText.ToString();

            return returnValue;
        }

        /// <summary>
        /// Returns account, bank, account type, document, document type and name for the guardian
        /// record that covers fecha. A record covers fecha when it is open-ended and started on or
        /// before fecha, or when fecha falls between its start and end inclusive. If several
        /// records match, the last row read wins. With none, empty strings are returned; errors
        /// reach the caller.
        /// </summary>
        private Tuple<String, String, String, String, String, String> traerTutor(String codEmpleado, DateTime fecha)
        {
            IDbCommand cmd1;
            IDataReader dr1;
            
            String nCuenta = "";
            String nBanco = "";
            String nTipo = "";
            String nDocumento = "";
            String nTipoDocumento = "";
            String nNombre = "";

            // Uses its own connection, apart from the cnBD of Ejecutar, and the using blocks
            // dispose it and the command.
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                using (cmd1 = Motor.CrearCommand(cnBD))
                {
                    try
                    {
                        cnBD.Open();

                        // The date is written into the SQL text while the employee code is bound
                        // as a parameter. Oracle reads the date with TO_DATE and DD/MM/YYYY; other
                        // engines use CONVERT style 103, which reads dd/mm/yyyy.
                        if (Motor.Certificado.TipoBD == EnumTipoBD.Oracle)
                        {
                            // The "/" in the .NET format string stands for the current culture's
                            // date separator, so the text matches DD/MM/YYYY and style 103 only
                            // when that separator is a slash.
                            cmd1.CommandText = "SELECT NUMCUENTA,CODBANCO,CODCUENTATIPO,CEDULATUTOR,CODTIPODOCUMENTO, NOMBRE1, NOMBRE2, APELLIDO1, APELLIDO2 FROM INFORMACIONBANCARIATUTOR_TPP "
                                + "WHERE CODEMPLEADO=" + Motor.CrearParam(cmd1, "CodEmpleado") + " AND ( ( FECHAFIN is null AND TO_DATE('"+fecha.ToString("dd/MM/yyyy")+"','DD/MM/YYYY') >= FECHAINICIO) or (TO_DATE('" + fecha.ToString("dd/MM/yyyy") + "','DD/MM/YYYY') between FECHAINICIO AND FECHAFIN ) ) ";
                        }
                        else
                        {
                            cmd1.CommandText = "SELECT NUMCUENTA,CODBANCO,CODCUENTATIPO,CEDULATUTOR,CODTIPODOCUMENTO, NOMBRE1, NOMBRE2, APELLIDO1, APELLIDO2 FROM INFORMACIONBANCARIATUTOR_TPP "
                            + "WHERE CODEMPLEADO=" + Motor.CrearParam(cmd1, "CodEmpleado") + " AND ( ( FECHAFIN is null AND CONVERT(DATE, '" + fecha.ToString("dd/MM/yyyy")+ "', 103) >= FECHAINICIO ) or (CONVERT(DATE, '" + fecha.ToString("dd/MM/yyyy") + "', 103) BETWEEN FECHAINICIO AND FECHAFIN)  ) ";
                        }
                        Motor.ValorParam(cmd1, "CodEmpleado", codEmpleado);
                        dr1 = Motor.EjecutarReader(cmd1);
                        while (dr1.Read())
                        {
                            nCuenta = dr1["NUMCUENTA"].ToString();
                            nBanco = dr1["CODBANCO"].ToString();
                            nTipo = dr1["CODCUENTATIPO"].ToString();
                            nDocumento = dr1["CEDULATUTOR"].ToString();
                            nTipoDocumento = dr1["CODTIPODOCUMENTO"].ToString();
                            // The name is built surnames first, as APELLIDO1 APELLIDO2 NOMBRE1
                            // NOMBRE2 with single spaces, so an empty part leaves two spaces
                            // together.
                            nNombre = dr1["APELLIDO1"].ToString() + " " + dr1["APELLIDO2"].ToString() + " " + dr1["NOMBRE1"].ToString() + " " + dr1["NOMBRE2"].ToString();
                        }
                        
                        cnBD.Close();
                    }
                    catch (Exception)
                    {
                        // A bare throw passes the exception to Ejecutar with its stack trace kept,
                        // where it ends in the Error state.
                        throw;
                    }
                }
            }

            // The order here fixes Item1 to Item6 as account, bank, account type, document,
            // document type and name, the order the caller reads them in.
            return Tuple.Create(nCuenta, nBanco, nTipo, nDocumento, nTipoDocumento, nNombre);
        }

    }
}
