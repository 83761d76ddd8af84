/*
 * Builds a fixed-width payroll payment text file for one bank: a company header line read from the
 * company's bank account, then one detail line per employee account, with net pay taken as summed
 * income minus summed deductions. Inicializar must run first, because it stores the XML parameters
 * and request code that Ejecutar and ResultadoParametro read. Ejecutar opens one connection and
 * runs the two queries in order. It then overwrites the header's placeholder counters with the
 * detail count and total, registers the file, and marks the request finished. Any exception marks
 * the request as failed instead.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;


namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Generates the flat file through HerramientasReportes and records progress on the request
    /// through PeticionBD; both objects are built from the same Motor passed to the base class.
    /// </summary>
    public class ArchivoMaestroBancoDorlenex : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Raw request XML; stays empty until Inicializar runs, and LoadXml throws on an empty
        /// string, so Ejecutar fails into its catch if called first.
        /// </summary>
        private string sParamXML = "";
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field as well as the using variable so the finally block can still close the
        /// connection after an exception.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        /// <summary>
        /// Request code used for every state change and for registering the generated file;
        /// defaults to 0 until Inicializar sets it.
        /// </summary>
        private long CodPeticion;
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both when the file is started and when it is registered with
        /// InsertarArchivoPlano, so both calls receive the same value.
        /// </summary>
        private bool bArchivoBase;
        private UtilRptBD Util;

        public ArchivoMaestroBancoDorlenex(Motor MotorBD): base(MotorBD)
        {

            // All helpers share the base class's Motor, so they work against the same database
            // engine and SQL dialect.
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion      = new PeticionBD(Motor);
            Funcion         = new UtilHG();
            Util            = new UtilRptBD(Motor);
            
            
        }

        /// <summary>
        /// Ignores its argument and runs the parameterless overload, giving the generator an entry
        /// point that accepts one object.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }

        /// <summary>
        /// Parameter positions read below: 0 payroll, 1 bank group, 2 bank, 3 account, 4 scheme
        /// group, 5 origin group, 6 settlement period, 7 application date, 8 legal entity, 9 cost
        /// centre prefix.
        /// </summary>
        public void Ejecutar()
        {
            String NombreArchivo = "BancoDorlenexArchivoV2";
            String tipo = "BancoDorlenex";
            StringBuilder sb = new StringBuilder();
            Int64 nLineas = 0;

            int nsuperbancaria;
            DateTime oPeriodoLiquid, oFechaAplicacion;
            string  sComplementario, sNombreCompleto;
            string sFiller4 = "0";
            decimal nIngresosEgresos;
            nIngresosEgresos = 0;
            // Running count and sum of the detail lines, written into the header once the details
            // are done.
            Int64 nTotalRegistros = 0;
            decimal nValorTotal = 0;

            try
            {

                // ResultadoParametro returns a DateTime for "F" parameters and a string otherwise;
                // going through ToString and Parse accepts either, using the current culture.
                oPeriodoLiquid =    DateTime.Parse( this.ResultadoParametro(6).ToString());
                oFechaAplicacion =  DateTime.Parse( this.ResultadoParametro(7).ToString());


                // The same open connection serves both queries; the second command is created on
                // cn, and cnBD is assigned to it again before it runs.
                using (IDbConnection cn = this.cnBD = this.Motor.CrearConnection())
                {
                    this.cnBD.Open();
                    // Must run before any EscribirLinea call, since it starts the output named by
                    // NombreArchivo and tipo.
                    this.prcHerramientas.inicializarGeneracionArchivo(NombreArchivo, tipo, bArchivoBase);

                    // PRIMERO SE LEEN LOS DATOS DE LA CUENTA DE LA EMPRESA
                    using (IDbCommand cmdTP = this.Motor.CrearCommand(this.cnBD))
                    {
                        String SQLTP = "";
                        SQLTP = "SELECT 1 AS TipoRegistro, ";
                        // Motor.Sql.Owner() prefixes the schema owner for the engine in use before
                        // the alias-lookup function maps the account type to the bank's code.
                        SQLTP += "" + Motor.Sql.Owner() + "  AliasNumero_FRTH('BANBOGTIPOCUEN',BEm.Tipocuenta) AS TipoCuenta, ";
                        SQLTP += "BEm.Cuenta AS NumeroCuenta, ";
                        SQLTP += " P.PersonaJuridica, ";
                        SQLTP += " P.NitPersonaJuridica, ";
                        SQLTP += " P.DigitoVerificacion, ";
                        SQLTP += "" + Motor.Sql.Owner() + "  AliasNumero_FRTH('BANBOGCIUDAD',BEm.Codciudad) AS Ciudad, ";
                        SQLTP += "BEm.Cuenta AS CodigoOficina, ";
                        SQLTP += "'N' AS DocumentoEmpresa, ";
                        SQLTP += "'001' AS Tipo, ";
                        SQLTP += "BEm.CodBanco ";
                        SQLTP += "FROM ";
                        SQLTP += "PersonaJuridica_TPP P, ";
                        SQLTP += "BancosEmpresa_TCL BEm ";
                        SQLTP += "WHERE ";
                        SQLTP += "P.CodPersonaJuridica = " + Motor.CrearParam(cmdTP, "PersonaJuridica") + " AND ";
                        SQLTP += "BEm.CodBanco = " + Motor.CrearParam(cmdTP, "Banco") + " AND ";
                        SQLTP += "BEm.Cuenta = " + Motor.CrearParam(cmdTP, "Cuenta") + "  ";

                        // All three values are bound as parameters; the text holds only the
                        // placeholders that CrearParam produces.
                        cmdTP.CommandText = SQLTP;

                        Motor.ValorParam(cmdTP, "Banco", ResultadoParametro(2));
                        Motor.ValorParam(cmdTP, "Cuenta", ResultadoParametro(3));
                        Motor.ValorParam(cmdTP, "PersonaJuridica", ResultadoParametro(8));

                        using (IDataReader dr = cmdTP.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                sb.Clear();
                                // Takes the first three characters of column 7, the company
                                // account. For example, "0123456789" gives "012", which becomes 12
                                // and is padded back to "012" later. A value shorter than three
                                // characters or not numeric throws, and the request ends in Error.
                                nsuperbancaria = int.Parse(dr.GetValue(7).ToString().Substring(0, 3));

                                sb.Append(dr.GetValue(0).ToString());   // Tipo de Registro
                                sb.Append(oFechaAplicacion.ToString("yyyyMMdd")); //Fecha de Aplicacion del archivo
                                // Pipe placeholders. The final SobreEscribir call writes a 5-digit
                                // count and a 16-digit total, matching the widths of this run and
                                // the next.
                                sb.Append(this.Funcion.LPad("|", 5, '|'));

                                // The trailing "00" is not overwritten, so the header total always
                                // ends in two zeros, matching the detail amounts.
                                sb.Append(this.Funcion.LPad("|", 16, '|') + "00"); // Total de Registro del Archivo

                                sb.Append(this.Funcion.LPad(dr.GetValue(1).ToString(), 2, '0'));    //Tipo Cuenta Origen

                                sb.Append(this.Funcion.LPad(dr.GetValue(2).ToString(), 17, '0'));//Numero de la Cuenta de Origen

                                sb.Append(this.Funcion.RPad(dr.GetValue(3).ToString(), 40, ' '));    //Nombre del Cliente Origen

                                // The tax id and check digit are joined before padding. For
                                // example, "900123456" plus "7" gives "9001234567", padded to 11
                                // characters.
                                sb.Append(this.Funcion.LPad(dr.GetValue(4).ToString().Trim() + dr.GetValue(5).ToString(), 11, '0'));          //Documento de la Empresa

                                sb.Append(this.Funcion.RPad(dr.GetValue(9).ToString(), 3, ' '));   //Clase de Aplicación de Referencia

                                sb.Append(this.Funcion.RPad(dr.GetValue(6).ToString(), 4, ' '));            //Referencia

                                sb.Append(oPeriodoLiquid.ToString("yyyyMMdd")); //Periodo de la Liquidación

                                sb.Append(this.Funcion.LPad(nsuperbancaria.ToString(), 3, '0'));     //Código Entidad Bancaria Superbancaria Origen

                                sb.Append(dr.GetValue(8).ToString());   //Código Oficina Bancaria

                                sb.Append(" ".PadLeft(29, ' '));             //Espacios en blaco

                                sb.Append(this.Funcion.LPad(" ", 18, ' '));             //FIller

                                sb.Append(" ".PadLeft(82, ' '));             //Espacios en blaco

                                // ReemplazarCaracteresEspeciales returns the builder to keep
                                // using, so its result replaces sb before the line is written.
                                if (bCterEspeciales)
                                    sb = this.prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                this.prcHerramientas.GenerarNodoGuia(dr);

                                // The header is the only call whose line counter is kept; detail
                                // lines pass false and 0 and ignore the return value.
                                nLineas = this.prcHerramientas.EscribirLinea(sb, true, true, nLineas);



                            }
                        }
                    }

                    // SEGUNDO SE LEEN LOS DETALLES

                    using (IDbCommand cmd = this.Motor.CrearCommand(cn))
                    {
                        // Sums income and deductions per employee, document, account, bank and
                        // city, so an employee with two payroll accounts yields two detail lines.
                        // Only InformacionBancaria rows flagged CuentaNomina = 1 take part.
                        cmd.CommandText = " SELECT " +
                                         " 2 AS TipoRegistro, " +
                                         " " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANBOGTIPODOC',Emp.CodTipoDocumento) AS TipoDocumento, " +
                                         " Emp.NUMDOCUMENTO, " +
                                         " Emp.Apellido1, " +
                                         " Emp.Apellido2, " +
                                         " Emp.Nombre1, " +
                                         " Emp.Nombre2, " +
                                         " '0' AS Filler1, " +
                                         " " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANBOGTIPOCUEN',LBa.Tipocuenta) AS TipoCuenta, " +
                                         " LBa.NumCuenta, " +
                                         " Sum(SIE.SumaIngresos)," +
                                         " Sum(SIE.SumaEgresos), " +
                                         " 'A' AS Filler2, " +
                                         "  '000' AS Filler3,  " +
                                         "  Ban.CODSUPERBANCARIA, " +
                                         " " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANBOGCIUDAD',i.Codciudad) AS Ciudad, " +
                                         "  'N' AS Fax, " +
                                         "  'N' AS ArcAdicional " +
                                         " FROM " +
                                         " Empleado_TPP Emp, " +
                                         " LiquidacionBase_TCL LBa INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION=LBa.NUMVINCULACION AND VD.VINCULACIONDET = LBa.VINCULACIONDET, " +
                                         " Banco_TH Ban, " +
                                         " SumaIngresosEgresos_VICL SIE, " +
                                         " EsquemaGrupoDet_TCL EGD, " +
                                         " GrupoProcedenciaDet_TCL GPD, " +
                                         " BANCOGRUPODET_TCL BGD, " +
                                         " InformacionBancaria_TPP i " +
                                         " WHERE BGD.CodBanco  = Ban.CodBanco " +
                                         " AND LBa.CodNomina = SIE.CodNomina " +
                                         " AND LBa.NumVinculacion = SIE.NumVinculacion " +
                                         " AND Emp.CodEmpleado = SIE.CodEmpleado  " +
                                         " AND Ban.CodBanco = LBa.CodBanco  " +
                                         " AND EGD.CodEsquema = SIE.CodEsquema  " +
                                         " AND GPD.CodProcedencia = SIE.CodProcedencia  " +
                                         " AND i.CodEmpleado = Emp.CodEmpleado  " +
                                         " AND i.CuentaNomina = 1  " +

                                         " And EGD.CodEsquemaGrupo =" + Motor.CrearParam(cmd, "Esquemas") +
                                         " And GPD.CodGrupoProcedencia =" + Motor.CrearParam(cmd, "Procedencias") +
                                         " And SIE.CodNomina =" + Motor.CrearParam(cmd, "Liquidacion") +
                                         " AND BGD.CodBancoGrupo =" + Motor.CrearParam(cmd, "GrupoBanco");

                        // condiciones del centro de costos
                        cmd.CommandText = cmd.CommandText + " And vd.CodCentroCosto like CONCAT(" + Motor.CrearParam(cmd, "CentroCosto") + ",'%')";
              
                        // Every non-aggregated column is grouped except the constants and the
                        // alias lookups built from grouped columns, so the SUMs are per account
                        // line.
                        cmd.CommandText = cmd.CommandText + " GROUP BY " +
                                                            " Emp.CodTipoDocumento, " +
                                                            " Emp.NUMDOCUMENTO,  " +
                                                            " Emp.Apellido1,  " +
                                                            " Emp.Apellido2,  " +
                                                            " Emp.Nombre1,  " +
                                                            " Emp.Nombre2,  " +
                                                            " LBa.Tipocuenta,  " +
                                                            " LBa.NumCuenta,  " +
                                                            " Ban.CODSUPERBANCARIA, " +
                                                            " i.Codciudad ";

                        Motor.ValorParam(cmd, "Esquemas", this.ResultadoParametro(4));
                        Motor.ValorParam(cmd, "Procedencias", this.ResultadoParametro(5));
                        Motor.ValorParam(cmd, "Liquidacion", this.ResultadoParametro(0));
                        Motor.ValorParam(cmd, "GrupoBanco", this.ResultadoParametro(1));
                        Motor.ValorParam(cmd, "CentroCosto", this.ResultadoParametro(9));
                        // Reassigned to the field; it is the same connection the command was
                        // created on.
                        cmd.Connection = cnBD;

                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                sb.Clear();

                                // Joins surnames then given names. The outer Trim removes only the
                                // ends, so an empty middle part leaves a double space, for example
                                // "PEREZ  ANA".
                                sNombreCompleto = (dr.GetValue(3).ToString().Trim() + " " + dr.GetValue(4).ToString().Trim() + " " + dr.GetValue(5).ToString().Trim() + " " + dr.GetValue(6).ToString().Trim()).Trim(); //Concateno los nombres y apelldios
                                sFiller4        = Funcion.Nvl(dr,8," ").ToString();
                                sComplementario = Funcion.Nvl(dr, 9, " ").ToString();
                                // Column 10 is summed income and column 11 summed deductions. A
                                // NULL sum turns into an empty string, which decimal.Parse
                                // rejects, ending the request in Error.
                                nIngresosEgresos = decimal.Parse(dr.GetValue(10).ToString()) - decimal.Parse(dr.GetValue(11).ToString());
                                // Drops the cents toward zero, so 1234.56 becomes 1234 and -5.70
                                // becomes -5; the amount field then appends a fixed "00".
                                nIngresosEgresos = decimal.Truncate(nIngresosEgresos);

                                nTotalRegistros++;
                                // Accumulates the truncated amounts. For example, 1000 + 2500 +
                                // 500 gives 4000, matching the sum of the written amounts.
                                nValorTotal += nIngresosEgresos;

                                sb.Append(dr.GetValue(0).ToString());   // Tipo de Registro
                                sb.Append(dr.GetValue(1).ToString());  //Tipo Documento

                                sb.Append(this.Funcion.LPad(dr.GetValue(2).ToString().Trim(), 11, '0'));   //Documento

                                sb.Append(this.Funcion.RPad(sNombreCompleto, 40, ' ')); //Nombres

                                sb.Append(this.Funcion.LPad(dr.GetValue(8).ToString(), 2 ,'0'));//Tipo Cuenta Destino

                                sb.Append(this.Funcion.RPad(sComplementario, 17, ' '));//Numero de Cuenta destino

                                // For a net of 1234, this writes "0000000000001234" followed by
                                // "00". A negative net keeps its minus sign inside the padded
                                // text.
                                sb.Append(this.Funcion.LPad(nIngresosEgresos.ToString(), 16, '0') + "00");          //Valor Transaccion

                                sb.Append(dr.GetValue(12).ToString());      //Filler 2

                                sb.Append(dr.GetValue(13).ToString()); //Filler 3

                                // A NULL bank code becomes "0", which then pads to "000".
                                sb.Append(this.Funcion.LPad(Funcion.Nvl(dr,14,"0").ToString(), 3, '0'));          //Codigo Banco Destino Superfinanciera

                                sb.Append(this.Funcion.LPad(dr.GetValue(15).ToString(), 4, ' '));          //Ciudad

                                // Read from configuration on every row, with "0" when the setting
                                // is absent; the same value goes into every detail line.
                                sb.Append(this.Funcion.LPad(Motor.LeerConfiguracion(6107, "0"), 4, '0')); //Cod Remplazo Referencia Giro 1

                                sb.Append(this.Funcion.LPad(Motor.LeerConfiguracion(6106, "0"), 13, '0'));         //Valor Remplazo Referencia Giro 1

                                sb.Append(this.Funcion.RPad("", 63, ' '));                                   //Espacios en Blanco

                                sb.Append("0");                                                             //Tipo Domicilio Transaccion

                                sb.Append(this.Funcion.LPad("0", 10, '0'));                                 //Numero Domicilio Transaccion

                                sb.Append(dr.GetValue(16).ToString());       //Fax

                                sb.Append(this.Funcion.LPad(" ", 8, ' '));                                  //Espacios en Blanco

                                sb.Append(this.Funcion.LPad(" ", 18, ' '));                                  //Espacios en Blanco

                                sb.Append(this.Funcion.LPad(" ", 11, ' '));                                  //Espacios en Blanco

                                sb.Append(this.Funcion.LPad(" ", 11, ' '));                                  //Espacios en Blanco

                                sb.Append(dr.GetValue(17).ToString());                                  //Archivo Adicional

                                sb.Append(this.Funcion.LPad(" ", 8, ' '));                                  //Espacios en Blanco

                                if (bCterEspeciales)
                                    sb = this.prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                this.prcHerramientas.GenerarNodoGuia(dr);

                                // Detail lines are written in query order, straight after the
                                // header.
                                this.prcHerramientas.EscribirLinea(sb, true, false, 0);

                            }

                        }//using de query principal.
                    }

                    this.prcHerramientas.SobreEscribir(1, this.Funcion.LPad(nTotalRegistros.ToString(), 5, '0') + this.Funcion.LPad(System.Math.Truncate(nValorTotal).ToString(), 16, '0'));

                    this.prcHerramientas.TerminarGeneracionArchivo();
                    // Registers the finished file as TXT for this request only after
                    // TerminarGeneracionArchivo has closed the output.
                    this.prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, this.CodPeticion, "TXT", null);
                    this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }


            }
            catch (Exception e)
            {
                UtilHG.EventoCatch(e);
                // Records the full exception text, stack included, as the request's error message.
                this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // The using block has already disposed cn on exit; this only closes a connection
                // that is still open.
                if (this.cnBD != null && this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }

        }

        /// <summary>
        /// Asigna las variables miembros basicas para iniciar la generacion del Archivo.
        /// </summary>
        /// <param name="ParamXML">Parametros del Trabajo XML</param>
        /// <param name="CodPeticion">Codigo de la Peticion</param>
        /// <param name="CterEspeciales">Limpia caracteres especiales</param>
        /// <example>Las variables son las usadas al llamar al proceso.ejecucion() Ej: Nomina="1",Ano="2006".</example>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            this.bdPeticion = new PeticionBD(this.Motor);
            this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Reparses the whole XML on every call. It takes the first PeticionReporte element and the
        /// Param at the given zero-based position under Params. Type "F" values are read as exact
        /// "yyyy/MM/dd" dates; all other values are returned as text. An index past the last Param
        /// gives null, so the next access throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal nmiCodigo;
            object resultado;
            string sTipoDato;

            XmlDocument resultadoXML = new XmlDocument();
            resultadoXML.LoadXml(this.sParamXML);

            XmlNode oPeticionReporte = resultadoXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode oParam = oPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            nmiCodigo = decimal.Parse(oParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = oParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                resultado = DateTime.ParseExact(oParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                resultado = oParam.SelectSingleNode("Valor").InnerText.ToString();
            // Returns a DateTime or a string, so callers convert with ToString or Parse as needed.
            return resultado;

        }
    }

}
