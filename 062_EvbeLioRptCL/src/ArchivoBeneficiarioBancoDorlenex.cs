/*
 * Builds a fixed-width beneficiary file for one bank in three record types: a type 1 header from
 * the company's own identity and bank account, one type 2 line per active employee with a payroll
 * account, and a type 9 control line carrying the detail count. Inicializar must run first,
 * because it stores the request XML and request code that Ejecutar reads through
 * ResultadoParametro and uses to report progress. Ejecutar opens one connection and writes each
 * line through HerramientasReportes between inicializarGeneracionArchivo and
 * TerminarGeneracionArchivo. It then stores the finished file with InsertarArchivoPlano and
 * records each stage, or any exception, as the request's state.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    public class ArchivoBeneficiarioBancoDorlenex : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// prcHerramientas owns the output file being built, cnBD is assigned by Ejecutar's using
        /// block and checked again in its finally, and bdPeticion records the request's state.
        /// </summary>
        HerramientasReportes prcHerramientas; IDbConnection cnBD; PeticionBD bdPeticion;
        UtilHG Funcion;
        /// <summary>
        /// Request XML stored by Inicializar. ResultadoParametro parses it on every call, so
        /// calling Ejecutar before Inicializar makes the first parameter read throw, and the catch
        /// records that as an error.
        /// </summary>
        private string sParamXML = "";
        private long CodPeticion;
        /// <summary>
        /// When true, every line goes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to inicializarGeneracionArchivo and to InsertarArchivoPlano.
        /// </summary>
        private bool bArchivoBase;
        UtilRptBD Util;

        public ArchivoBeneficiarioBancoDorlenex(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// The argument is ignored; this overload only forwards to Ejecutar().
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            String Area = "BancoDorlenexArchivoBeneficiario";
            String sDriver = "BancoDorlenex";
            StringBuilder Linea = new StringBuilder();
            // Total starts at 1 and is increased before each detail row is handled, so after n
            // detail rows it holds n + 1, and the control record writes Total - 1. With 3
            // employees Total ends at 4 and the count written is 00000000000003.
            Decimal Total = 1;

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    // The state is set before the connection is opened, so a failing Open is still
                    // reported against a request already marked as in process.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En proceso Encabezado...");
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(Area, sDriver, bArchivoBase);

                    using (IDbCommand cmdConsulta = Motor.CrearCommand())
                    {
                        // Header query: the legal person with code 1 joined to its third-party
                        // row, crossed with the company bank accounts of the bank in parameter 0,
                        // so one header line is written for each matching account row.
                        cmdConsulta.CommandText = " SELECT \r\n                                                        1 AS TipoRegistro,\r\n                                                        'N' AS DocumentoEmpresa,\r\n                                                        P.NitPersonaJuridica," + Motor.Sql.Owner() + "  AliasNumero_FRTH('BANBOGTIPOCUEN', BEm.Tipocuenta) AS TipoCuenta, \r\n                                                        BEm.Cuenta AS NumeroCuenta,\r\n                                                        P.DigitoVerificacion\r\n                                                        FROM\r\n                                                        PersonaJuridica_TPP P INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = P.CODTERCERO , \r\n                                                        BancosEmpresa_TCL BEm\r\n                                                        WHERE\r\n                                                        P.CodPersonaJuridica = 1\r\n                                                        AND BEm.CodBanco = " + Motor.CrearParam(cmdConsulta, "Banco");
                        Motor.ValorParam(cmdConsulta, "Banco", ResultadoParametro(0));
                        cmdConsulta.Connection = cnBD;
                        using (IDataReader dr = cmdConsulta.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                Linea.Clear();
                                Linea.Append(dr.GetValue(0).ToString());
                                Linea.Append(dr.GetValue(1).ToString());
                                // Columns 2 and 5, the NIT and its check digit, are joined before
                                // padding, so NIT 900123456 with digit 7 becomes 09001234567 in
                                // the 11-character field.
                                Linea.Append(Funcion.LPad(dr.GetValue(2).ToString() + dr.GetValue(5).ToString(), 11, '0'));
                                Linea.Append(Funcion.LPad(dr.GetValue(3).ToString(), 2, '0'));
                                Linea.Append(Funcion.LPad(dr.GetValue(4).ToString(), 23, '0'));
                                // The generation date comes from the clock when the line is
                                // written, not from a request parameter.
                                Linea.Append(DateTime.Now.ToString("yyyyMMdd"));
                                Linea.Append("F");
                                if (bCterEspeciales)
                                    Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                                // GenerarNodoGuia receives the current row before its line is
                                // written; every line built from a reader follows this same pair
                                // of calls.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(Linea, true);
                            }
                        }
                    }
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En proceso Detalle...");

                    using (IDbCommand cmdDetalle = Motor.CrearCommand())
                    {
                        // Detail query: one row per employee whose active linkage is the one with
                        // the latest company entry date, whose linkage detail has TIPOREG 2, and
                        // who has a payroll bank account. The cost center in parameter 1 is
                        // matched as a prefix by concatenating '%', so 01 also matches 0105.
                        cmdDetalle.CommandText = "SELECT\r\n                                                     2 TIPOREGISTRO,\r\n                                                     " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANBOGTIPODOC', TO_CHAR(e.CodTipoDocumento)) TIPOIDENTIFICACION,\r\n                                                     EV.NumDocumento,\r\n                                                     IB.CODBANCO,\r\n                                                     " + Motor.Sql.Owner() + "AliasNumero_FRTH('BANBOGTIPOCUEN', IB.CODCUENTATIPO) TIPOCUENTA,\r\n                                                     IB.NUMCUENTA,\r\n                                                     '1' CODIGOPRODUCTO,\r\n                                                     '1' CODIGOSUBPRODUCTO,\r\n                                                     EV.EMPLEADO,\r\n                                                     B.CODSUPERBANCARIA\r\n                                                     From\r\n                                                     Empleado_VIPP ev\r\n                                                     INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = EV.CODEMPLEADO\r\n                                                     INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = EV.CODEMPLEADO AND V.CODVINCULACIONESTADO = 1 AND V.FECHAINGRESOEMPRESA = (SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODEMPLEADO=E.CODEMPLEADO AND V2.CODVINCULACIONESTADO = 1)\r\n                                                     INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION AND VD.TIPOREG = 2\r\n                                                     INNER JOIN INFORMACIONBANCARIA_TPP IB ON IB.CODEMPLEADO = EV.CODEMPLEADO AND IB.CUENTANOMINA = 1\r\n                                                     INNER JOIN BANCO_TH B ON B.CODBANCO=IB.CODBANCO\r\n                                                     Where\r\n                                                     vd.CodCentroCosto like " + Motor.CrearParam(cmdDetalle, "CentroCosto") + " " + Motor.Sql.Concat() + " '%'";
                        // Parameters 2 and 3 must be of type F; any other type comes back as a
                        // string, and these casts throw.
                        DateTime pFechaTraslado = ((DateTime)ResultadoParametro(2));
                        DateTime pFechaFinTraslado = ((DateTime)ResultadoParametro(3));
                        // The date window from parameters 2 and 3 filters on the bank information
                        // start date when neither date falls in January. When one does, the filter
                        // applies only if both years are 2019 or later. For example, 2018/01/01 to
                        // 2018/01/31 gets no date filter, while 2020/01/01 to 2020/01/31 is
                        // filtered.
                        if (pFechaTraslado.Month != 1 && pFechaFinTraslado.Month != 1)
                        {
                            // The FechaIni and FechaFin placeholders exist only in this appended
                            // text, so their values are bound inside the same branch. The BETWEEN
                            // includes both ends.
                            cmdDetalle.CommandText += "AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmdDetalle, "FechaIni") + " AND " + Motor.CrearParam(cmdDetalle, "FechaFin");
                            Motor.ValorParam(cmdDetalle, "FechaIni", ResultadoParametro(2));
                            Motor.ValorParam(cmdDetalle, "FechaFin", ResultadoParametro(3));
                        }
                        else if (pFechaTraslado.Year >= 2019 && pFechaFinTraslado.Year >= 2019)
                        {
                            cmdDetalle.CommandText += "AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmdDetalle, "FechaIni") + " AND " + Motor.CrearParam(cmdDetalle, "FechaFin");
                            Motor.ValorParam(cmdDetalle, "FechaIni", ResultadoParametro(2));
                            Motor.ValorParam(cmdDetalle, "FechaFin", ResultadoParametro(3));
                        }
                        Motor.ValorParam(cmdDetalle, "CentroCosto", ResultadoParametro(1));
                        cmdDetalle.Connection = cnBD;

                        using (IDataReader dr = cmdDetalle.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Progress is written when Total is a multiple of 500. Since Total
                                // is already 2 on the first row, the first message appears on the
                                // 499th detail row.
                                Total++;
                                if (Total == 1 || Total % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Total.ToString());

                                Linea.Clear();
                                Linea.Append(dr.GetValue(0).ToString());
                                // The identification type is right-padded to 1 character, the
                                // document number is trimmed and zero-padded to 11, and the bank
                                // code written is B.CODSUPERBANCARIA from column 9, padded to 3.
                                Linea.Append(Funcion.RPad(dr.GetValue(1).ToString(), 1, ' '));
                                Linea.Append(Funcion.LPad(dr.GetValue(2).ToString().Trim(), 11, '0'));
                                Linea.Append(Funcion.LPad(dr.GetValue(9).ToString().Trim(), 3, '0'));
                                Linea.Append(Funcion.LPad(dr.GetValue(4).ToString(), 2, '0'));
                                // The account number is padded with spaces, unlike the zero-padded
                                // account field of the header.
                                Linea.Append(Funcion.LPad(dr.GetValue(5).ToString(), 23, ' '));
                                Linea.Append(Funcion.LPad(dr.GetValue(6).ToString(), 3, '0'));
                                Linea.Append(Funcion.LPad(dr.GetValue(7).ToString(), 3, '0'));
                                Linea.Append(Funcion.LPad("0", 8, '0'));
                                // The employee name is right-padded with spaces to 40 characters.
                                Linea.Append(Funcion.RPad(dr.GetValue(8).ToString(), 40, ' '));
                                Linea.Append("A");
                                if (bCterEspeciales)
                                    Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(Linea, true);
                            }
                        }
                    }
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En proceso Registro Control...");

                    Linea.Clear();
                    // Control record: type 9, two space-filled fields of 15 and 20 characters,
                    // then the detail count zero-padded to 14.
                    Linea.Append("9");
                    Linea.Append(Funcion.LPad(" ", 15, ' '));
                    Linea.Append(Funcion.LPad(" ", 20, ' '));
                    Linea.Append(Funcion.LPad((Total - 1).ToString(), 14, '0'));
                    prcHerramientas.EscribirLinea(Linea, true);

                    // The file is finished before it is stored, and Terminado is set only after
                    // InsertarArchivoPlano returns.
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and its full text becomes the request's Error state. It
                // is not rethrown, so the caller returns normally.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // cnBD is a field that is null until the using block assigns it, hence the null
                // check.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Stores the request data that Ejecutar needs and marks the request as started. The
        /// PeticionBD built here replaces the one from the constructor.
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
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
        /// Returns the value of the Param at a zero-based position inside Params of the first
        /// PeticionReporte element, parsing the XML afresh on every call. Type F values are parsed
        /// with the pattern yyyy/MM/dd and returned as DateTime; every other type returns the raw
        /// text. A position past the last Param, a missing child node or a non-numeric Cod ends in
        /// an exception.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            Decimal Cod;
            XmlDocument doc = new XmlDocument();
            XmlNode Nodo;
            XmlNode NodoParam;
            doc.LoadXml(sParamXML);

            Nodo = doc.GetElementsByTagName("PeticionReporte")[0];
            NodoParam = Nodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            Cod = Decimal.Parse(NodoParam.SelectSingleNode("Cod").InnerText);
            Object Valor;
            String TipoDato;
            TipoDato = NodoParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (TipoDato == "F")
                Valor = DateTime.ParseExact(NodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Valor = NodoParam.SelectSingleNode("Valor").InnerText.ToString();
            return Valor;
        }


    }
}
