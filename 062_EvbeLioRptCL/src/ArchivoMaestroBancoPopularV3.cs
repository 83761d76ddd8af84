/*
 * Builds a fixed-width payment text file from payroll liquidation data. It writes header records
 * of type "01" for the company debit account, then one detail record of type "02" per employee
 * account, whose amount is summed income minus summed expenses. Inicializar stores the parameter
 * XML, request code and flags. Ejecutar reads positional parameters through ResultadoParametro,
 * runs both queries on one connection, and writes lines through HerramientasReportes while
 * counting records and totalling truncated amounts. It then overwrites the two control fields,
 * stores the file and sets the request state. The service code goes into the header as given and
 * into each detail line after PropositoTransaccion translates it.
 */
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EVROLIN.HG.BD;
using SpreadsheetLight;
using EVROLIN.HG.Comun;
using System.Linq.Expressions;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using EvbeLio;
// using EvbeLio.HG.Modelo.Estructura; (no part declares this namespace)
using EvbeLio.Rpt;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Has no access modifier, so it is internal to its assembly. It is driven by calling
    /// Inicializar and then Ejecutar.
    /// </summary>
    class ArchivoMaestroBancoPopularV3 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Shared by every step of Ejecutar: output is started before the first EscribirLinea, and
        /// control fields are overwritten only after the last one.
        /// </summary>
        private HerramientasReportes prcHerramientas;

        /// <summary>
        /// A field so that the finally block in Ejecutar can close the connection after an
        /// exception.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Recreated in Inicializar; it records the Proceso, Terminado or Error state for
        /// CodPeticion.
        /// </summary>
        private PeticionBD bdPeticion;

        private UtilHG Funcion;

        /// <summary>
        /// Set only by Inicializar; before that CodPeticion is 0, sParamXML is empty and both flags
        /// are false.
        /// </summary>
        private long CodPeticion;
        private String sParamXML = "";
        bool bCterEspeciales;
        bool bArchivoBase;

        public ArchivoMaestroBancoPopularV3(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();            
        }

        /// <summary>
        /// Ignores its argument and runs the parameterless overload.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Parameter positions: 0 Liquidacion, 1 BancoGrupo, 2 Esquemas, 3 Procedencias, 4
        /// BancoDebito, 5 file date, 6 PersonaJuridica, 7 service code, 8 CentroCosto prefix.
        /// Exceptions end in the request's Error state and are not rethrown.
        /// </summary>
        public void Ejecutar()
        {
            string sNombreArchivo = "ArchivoMaestroBancoPopular";
            string sLiquidacionBasename = "0";
            string nomina = "0";
            string sNombreProceso = "ArchivoMaestroBancoPopular";

            StringBuilder sbCadena;
            Int64 iNumeroRegistro = 0;

            DateTime fecha;
            decimal valor = 0;
            decimal valorTotal = 0;
            decimal cantidadRegistros = 0;
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sNombreProceso, bArchivoBase);
                    #region Valor de parametros
                    string codigoServicio = ResultadoParametro(7).ToString();
                    // Uppercased before the lookup, so "nomina" and "NOMINA" both give "PAGOS".
                    string descripcion = PropositoTransaccion(codigoServicio.ToUpper());

                    // A TipoDato "F" value comes back as a DateTime and is turned into text, then
                    // parsed again with the current culture.
                    fecha = DateTime.Parse(ResultadoParametro(5).ToString());
                    #endregion

                    using (IDbCommand cmdCabecera = Motor.CrearCommand())
                    {
                        #region Armando Cabecera Archivo Maestro
                        // The prefix for 'C' and 'A' accounts is read from the CONFIGURACION_TH
                        // rows with codes 6481 and 6482; any other type gets '000'. Each prefix is
                        // concatenated with BEm.cuenta, and only CodEmpresa 1 rows for the chosen
                        // debit bank are read.
                        cmdCabecera.CommandText = " Select Emp.PersonaJuridica as Empresa," +
                                "(case BEm.tipocuenta " +
                                  "when 'C' then " +
                                  "  (select CONFIGURACION from CONFIGURACION_TH where CODCONFIGURACION=6481) " +
                                  "when 'A' then " +
                                  "  (select CONFIGURACION from CONFIGURACION_TH where CODCONFIGURACION=6482) " +
                                 "else '000' end " + Motor.Sql.Concat() + " BEm.cuenta) as CuentaE3, " +
                                "Emp.NitPersonaJuridica as Nit " +
                            " From  PersonaJuridica_TPP Emp, BancosEmpresa_TCL BEm " +
                            " Where BEm.CodEmpresa=1 and emp.codpersonajuridica=" + Motor.CrearParam(cmdCabecera, "PersonaJuridica") + " And BEm.CodBanco =" + Motor.CrearParam(cmdCabecera, "BancoDebito");

                        Motor.ValorParam(cmdCabecera, "BancoDebito", ResultadoParametro(4));
                        Motor.ValorParam(cmdCabecera, "PersonaJuridica", ResultadoParametro(6));
                        cmdCabecera.Connection = cnBD;

                        // Created once and reused by the detail loop, which clears it for each
                        // row.
                        sbCadena = new StringBuilder();

                        using (IDataReader drCabecera = cmdCabecera.ExecuteReader())
                        {
                            // One header line per returned row; when no row matches, the file has
                            // no "01" record.
                            while (drCabecera.Read())
                            {
                                sbCadena.Clear();
                                sbCadena.Append("01");
                                sbCadena.Append(fecha.ToString("yyyyMMdd"));
                                sbCadena.Append(Funcion.RPad(drCabecera.GetValue(0).ToString(), 16, ' '));
                                sbCadena.Append(Funcion.RPad(drCabecera.GetValue(1).ToString(), 12, ' '));
                                sbCadena.Append(Funcion.RPad(drCabecera.GetValue(2).ToString(), 10, ' '));
                                // Six pipes, the same width as the six-character count later
                                // passed to SobreEscribir(1, ...).
                                sbCadena.Append("|".PadLeft(6, '|'));
                                // A '0' followed by 17 pipes, matching the 17 characters (15
                                // digits plus "00") later passed to SobreEscribir(2, ...).
                                sbCadena.Append(("0") + "|".PadLeft(17, '|'));
                                sbCadena.Append(" ".PadLeft(12, ' '));
                                sbCadena.Append(Funcion.RPad(codigoServicio, 10, ' '));
                                sbCadena.Append(" ".PadLeft(71, ' '));
                                sbCadena.Append("V ");
                                sbCadena.Append(" ".PadLeft(40, ' '));
                                if (bCterEspeciales)
                                    sbCadena = prcHerramientas.ReemplazarCaracteresEspeciales(sbCadena);

                                prcHerramientas.GenerarNodoGuia(drCabecera);
                                // The third argument is true for the header; the result is carried
                                // in iNumeroRegistro into the next call.
                                iNumeroRegistro = prcHerramientas.EscribirLinea(sbCadena, true, true, iNumeroRegistro);
                            }
                        }
                        #endregion
                    }

                    using (IDbCommand cmdDetalle = Motor.CrearCommand())
                    {
                        #region Armando Detalle del Archivo Maestro
                        // Groups SumaIngresosEgresos_VICL by employee document and name, ACH code,
                        // and the liquidation's account type and number. Rows are limited to banks
                        // in the chosen BancoGrupo, the scheme and origin groups, and
                        // vinculaciondet cost centres that start with the CentroCosto value. The
                        // code below reads columns by index: 1 and 2 are the income and expense
                        // sums, 8 and 9 the account type and number, and 10 the paying entity's
                        // NIT.
                        cmdDetalle.CommandText = " Select Emp.NumDocumento As Documento, Sum(SIE.SumaIngresos), Sum(SIE.SumaEgresos), Emp.Apellido1, Emp.Apellido2, Emp.Nombre1, Emp.Nombre2, Ban.CodACH as BancoDestino, LBa.TipoCuenta as TipoCuentaE2, LBa.NumCuenta as NumCuentaE2, e.nitpersonajuridica , e.personajuridica" +
                            " From Empleado_TPP Emp, LiquidacionBase_TCL LBa,  SumaIngresosEgresos_VICL SIE, EsquemaGrupoDet_TCL EGD, GrupoProcedenciaDet_TCL GPD, BancoGrupoDet_TCL BGD, Banco_TH Ban, personajuridica_TPP e , vinculaciondet_tpp vd " +
                            " Where LBa.CodNomina = SIE.CodNomina And LBa.NumVinculacion = SIE.NumVinculacion " +
                            " and vd.numvinculacion = LBa.numvinculacion and vd.vinculaciondet = LBa.vinculaciondet " +
                            " And EGD.CodEsquema = SIE.CodEsquema And GPD.CodProcedencia = SIE.CodProcedencia And Emp.CodEmpleado = SIE.CodEmpleado And LBa.CodBanco = BGD.CodBanco And Ban.CodBanco = LBa.CodBanco And BGD.CodBancoGrupo =" + Motor.CrearParam(cmdDetalle, "BancoGrupo") + " And EGD.CodEsquemaGrupo =" + Motor.CrearParam(cmdDetalle, "Esquemas") + " And GPD.CodGrupoProcedencia =" + Motor.CrearParam(cmdDetalle, "Procedencias") + " And SIE.CodNomina =" + Motor.CrearParam(cmdDetalle, "Liquidacion") + " and e.codpersonajuridica=" + Motor.CrearParam(cmdDetalle, "PersonaJuridica") + " and vd.codcentrocosto like " + Motor.CrearParam(cmdDetalle, "CentroCosto") + Motor.Sql.Concat() + "'%'" +
                            " Group by LBa.TipoCuenta, LBa.NumCuenta, Emp.NumDocumento, Emp.Apellido1, Emp.Apellido2, Emp.Nombre1, Emp.Nombre2, Ban.CodACH, e.nitpersonajuridica, e.personajuridica";

                        Motor.ValorParam(cmdDetalle, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(cmdDetalle, "Procedencias", ResultadoParametro(3));
                        Motor.ValorParam(cmdDetalle, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdDetalle, "BancoGrupo", ResultadoParametro(1));
                        Motor.ValorParam(cmdDetalle, "PersonaJuridica", ResultadoParametro(6));
                        Motor.ValorParam(cmdDetalle, "CentroCosto", ResultadoParametro(8));
                        cmdDetalle.Connection = cnBD;

                        using (IDataReader drDetalle = cmdDetalle.ExecuteReader())
                        {
                            // Two configuration values, codes 6107 and 6106, joined by a space;
                            // they are read once and written on every detail line.
                            string SecuenciaInterna = Motor.LeerConfiguracion(6107, "") + " " + Motor.LeerConfiguracion(6106, "");

                            while (drDetalle.Read())
                            {
                                // Every returned row produces a line and adds to the count and the
                                // total.
                                sbCadena.Clear();

                                cantidadRegistros += 1;
                                sLiquidacionBasename = Funcion.Nvl(drDetalle, 8, " ").ToString();
                                nomina = Funcion.Nvl(drDetalle, 9, " ").ToString();
                                // Net amount, truncated. Income 2500000.75 and expenses 500000
                                // give 2000000.75, then 2000000, written as "200000000" and filled
                                // with '0' to width 18.
                                valor = decimal.Parse(drDetalle.GetValue(1).ToString()) - decimal.Parse(drDetalle.GetValue(2).ToString());
                                valor = decimal.Truncate(valor);
                                // The control total is the sum of these truncated nets.
                                valorTotal += valor;

                                sbCadena.Append("02");//ClaseRegistro
                                sbCadena.Append(Funcion.RPad(drDetalle.GetValue(0).ToString(), 15, ' '));//Nit
                                sbCadena.Append(Funcion.LPad(valor.ToString() + "00", 18, '0'));//ValorTotal
                                // Surnames first, then given names, each pair trimmed and joined
                                // by a space. "GOMEZ", "", "ANA", "MARIA" gives "GOMEZ ANA MARIA",
                                // set to width 22.
                                sbCadena.Append(Funcion.RPad((drDetalle.GetValue(3).ToString().Trim() + " " + drDetalle.GetValue(4).ToString().Trim()).Trim() + " " + (drDetalle.GetValue(5).ToString().Trim() + " " + drDetalle.GetValue(6).ToString().Trim()).Trim(), 22, ' '));//Nombre
                                // A fixed "00001" followed by the ACH code filled with '0' to four
                                // places, nine characters in all; a null code gives "000010000".
                                sbCadena.Append("00001" + Funcion.LPad(Funcion.Nvl(drDetalle, 7, "0").ToString(), 4, '0'));// CodigoBanco

                                // LBa.TipoCuenta is used as stored, so 'A' or '1' gives "32" and
                                // 'C' or '2' gives "22", with "32" as the trailing argument for
                                // any other value.
                                sbCadena.Append(Funcion.Decode(sLiquidacionBasename,
                                                                "A", "32",
                                                                "1", "32",
                                                                "C", "22",
                                                                "2", "22",
                                                                "32"));//TipoCuentaDestino

                                sbCadena.Append(Funcion.RPad(nomina, 17, ' '));//NumeroCuentaDestino
                                // The paying entity's NIT, filled to width 15 with '0' rather than
                                // a space.
                                sbCadena.Append(Funcion.RPad(drDetalle.GetValue(10).ToString(), 15, '0'));//CedulaPagador
                                sbCadena.Append("  ");
                                // The translated descripcion goes here, not the raw codigoServicio
                                // used in the header.
                                sbCadena.Append(Funcion.RPad(descripcion, 10, ' '));
                                sbCadena.Append(Funcion.RPad(SecuenciaInterna, 53, ' '));//SecuenciaInterna
                                sbCadena.Append("V "); //VigenciaRecibo, MotivoAnulacion
                                sbCadena.Append(" ".PadLeft(40, ' ')); //Filler

                                if (bCterEspeciales)
                                    sbCadena = prcHerramientas.ReemplazarCaracteresEspeciales(sbCadena);
                                prcHerramientas.GenerarNodoGuia(drDetalle);
                                // The third argument is false for detail lines.
                                iNumeroRegistro = prcHerramientas.EscribirLinea(sbCadena, true, false, iNumeroRegistro);
                            }
                        }
                        #endregion
                    }

                    //###########SOBREESCRIBE REGISTRO CONTROL 1 ############//
                    prcHerramientas.SobreEscribir(1, cantidadRegistros.ToString().PadLeft(6, '0').Substring(0, 6));

                    //#########SOBREESCRIBE REGISTRO CONTROL 2 ##############//
                    prcHerramientas.SobreEscribir(2, valorTotal.ToString().PadLeft(15, '0').Substring(0, 15) + "00");

                    // Runs after both control fields are overwritten, since the count and total
                    // are only known once the loop ends. For example, 42 records and 1700 give
                    // "000042" and "00000000000170000"; a count longer than six digits keeps only
                    // its first six.
                    prcHerramientas.TerminarGeneracionArchivo();

                    // Stores the finished file as TXT against CodPeticion, then marks the request
                    // Terminado.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Logs the exception and records its full text as the request's Error state;
                // nothing is rethrown.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // The using block has already disposed the connection on a normal exit; this
                // closes it only if it is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Ejecutar depends on this call. Without it sParamXML is empty, the first
        /// ResultadoParametro throws while loading the XML, and the run ends in Error for request
        /// 0.
        /// </summary>
        public void Inicializar(String ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parses the XML again on every call and picks the iIndex-th Param under the first
        /// PeticionReporte/Params, so parameters are known only by position. An index past the last
        /// Param gives null and a NullReferenceException; a non-decimal Cod also throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal cod;
            object variable;
            string tipoDato;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);
            XmlNode nodo = doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodoparametros = nodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            cod = decimal.Parse(nodoparametros.SelectSingleNode("Cod").InnerText);
            tipoDato = nodoparametros.SelectSingleNode("TipoDato").InnerText.ToString();

            // Date values must be in "yyyy/MM/dd" form; any other TipoDato returns the raw Valor
            // text.
            if (tipoDato == "F")
                variable = DateTime.ParseExact(nodoparametros.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                variable = nodoparametros.SelectSingleNode("Valor").InnerText.ToString();

            return variable;
        }

        /// <summary>
        /// Builds the map on each call. "NOMINA" maps to "PAGOS", and the other four keys map to
        /// themselves.
        /// </summary>
        private String PropositoTransaccion(string encabezado)
        {
            var mapeo = new Dictionary<string, string>
            {
                { "NOMINA", "PAGOS" },
                { "PAGOS", "PAGOS" },
                { "TRANSFER", "TRANSFER" },
                { "SUBSIDIOS", "SUBSIDIOS" },
                { "PRENOTIFIC", "PRENOTIFIC" }
            };

            return ObtenerPropositoTransaccion(encabezado, mapeo);
        }

        /// <summary>
        /// The lookup is case-sensitive, which is why the caller uppercases first. Any text that is
        /// not a key, including an empty service code, falls back to "PAGOS".
        /// </summary>
        private static string ObtenerPropositoTransaccion(string encabezado, Dictionary<string, string> mapeo)
        {
            if (mapeo.ContainsKey(encabezado))
            {
                return mapeo[encabezado];
            }
            else
            {
                // Si no hay coincidencia, asignar "PAGOS" por defecto
                return "PAGOS";
            }
        }
    }
}
