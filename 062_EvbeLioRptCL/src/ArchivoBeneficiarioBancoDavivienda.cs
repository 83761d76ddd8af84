/*
 * Builds a fixed-width text file with one line per employee payroll account, each line prefixed
 * with the company's identifier and bank account from a first query. Ejecutar opens one connection
 * and starts the file through HerramientasReportes. It reads the company row, then runs the
 * employee query, filtered by cost center and, depending on the two date parameters, by the
 * account's start date, and writes one padded line per row. Progress and the final outcome are
 * recorded through PeticionBD under CodPeticion. Inicializar has to run before Ejecutar, because
 * it stores the parameter XML, request code and flags that Ejecutar and ResultadoParametro read.
 */
using System;
using System.Linq;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Used through IArchivosPLanos: Inicializar first, then Ejecutar once.
    /// </summary>
    public class ArchivoBeneficiarioBancoDavivienda : BaseBD, IArchivosPLanos
    {
        #region Atributos

        /// <summary>
        /// Drives the file lifecycle: inicializarGeneracionArchivo, then EscribirLinea per row,
        /// then TerminarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        HerramientasReportes prcHerramientas;

        /// <summary>
        /// Set inside Ejecutar's using so the finally block can still reach the connection and
        /// close it after an exception.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Created here and created again in Inicializar; every status change for the request goes
        /// through it.
        /// </summary>
        PeticionBD bdPeticion;
        UtilHG Funcion;

        /// <summary>
        /// Request code set by Inicializar; every CambiarEstado call and the stored file are keyed
        /// by it.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each built line goes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        bool bArchivoBase;
        /// <summary>
        /// Counts detail rows for progress messages; it starts at zero only when the object is
        /// created.
        /// </summary>
        Decimal dFila = 0;
        #endregion


        #region Constructores

        public ArchivoBeneficiarioBancoDavivienda(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(this.Motor);
            bdPeticion = new PeticionBD(this.Motor);
            Funcion = new UtilHG();
        }

        #endregion

        #region Metodos Interface

        /// <summary>
        /// Interface overload; the argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }

        public void Ejecutar()
        {
            string Reporte = "ArchivoBeneficiarioBancoDavivienda";
            string Archivo = "ArchivoBeneficiarioBancoDavivienda";
            StringBuilder sb = new StringBuilder();
            // Company values start at zero or empty, so if the company query returns no row the
            // detail lines still get an identifier of "0" and an account of zeros.
            decimal codpatronal;
            codpatronal = 0; 
            decimal NumeroCuentaEmpresa;
            NumeroCuentaEmpresa = 0;
            string TipoCuentaEmpresa = "";
            string RazonSocial = "";

            try
            {
                // The same connection object is held by the local and by the field, so the finally
                // block can close it whatever path is taken.
                using (IDbConnection cnBD = this.cnBD = this.Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Must come before any EscribirLinea call, and before the request is switched
                    // to the processing state.
                    prcHerramientas.inicializarGeneracionArchivo(Reporte, Archivo, this.bArchivoBase);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso");

                    using (IDbCommand cmd = this.Motor.CrearCommand(cnBD))
                    {

                        // Reads company 1 together with its bank account whose bank equals
                        // configuration entry 6121. Columns are: 0 the NIT concatenated with its
                        // check digit, 1 the aliased account type, 2 the account number, 3 a fixed
                        // bank code, and 4 the company name.
                        cmd.CommandText = "SELECT " +
                                                        "(P.NitPersonaJuridica " + Motor.Sql.Concat() + " P.DigitoVerificacion) IDORIGINADOR," +
                                                        "(CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6121)) THEN " + Motor.Sql.ConvChar(Motor.Sql.Owner() + "AliasNumero_FRTH('BANDAVTIPOCUENTA',BEm.Tipocuenta)") + " ELSE '0' END) AS TipoCuenta," +
                                                        "(CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6121)) THEN " + Motor.Sql.ConvChar("BEm.Cuenta") + " ELSE '0' END) AS NumeroCuenta," +
                                                        "(CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6121)) THEN 23 ELSE 0 END) CODIGOBANCO," +
                                                        "P.PersonaJuridica " +
                                                    "FROM " +
                                                        "PersonaJuridica_TPP P, " +
                                                        "BancosEmpresa_TCL BEm " +
                                                    "WHERE " +
                                                        "P.CodPersonaJuridica = 1 " +
                                                        "AND BEm.CodBanco = "+Motor.Sql.Owner()+"CONFIGURACION_FRH(6121)";

                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            // If several rows come back, the last one read supplies the values.
                            while (dr.Read())
                            {
                                // Spaces are stripped before decimal.Parse; any other non-numeric
                                // character throws, and the request is then marked Error in the
                                // catch block.
                                string icodpatronal = dr.GetValue(0).ToString().Replace(" ", "");                             
                                codpatronal = decimal.Parse(icodpatronal);
                                TipoCuentaEmpresa = dr.GetValue(1).ToString();
                                // Column 3 is not read; the company name comes from column 4.
                                NumeroCuentaEmpresa = decimal.Parse(dr.GetValue(2).ToString());                               
                                RazonSocial = dr.GetValue(4).ToString();
                            }
                        }



                        using (IDbCommand cmd1 = this.Motor.CrearCommand(cnBD))
                        {
                           
                                // Returns one row per employee whose payroll account has
                                // CUENTANOMINA = 1. Each row is joined to the active vinculación
                                // with the latest entry date and to its TIPOREG 2 detail. Indexes
                                // used later: 1 name, 2 document number, 3 aliased document type,
                                // 4 JUSTIFICACION, 5 account, 6 aliased account type, 8
                                // VALORMAXIMO, and 13 the account bank's CODSUPERBANCARIA.
                                cmd1.CommandText = "Select" +
                                                     " 2 TIPOREGISTRO," +
                                                     " EV.EMPLEADO NOMBRE," +
                                                     " EV.NumDocumento," +
                                                     Motor.Sql.Owner() + "AliasNumero_FRTH('BANDAVTIPODOC', " + Motor.Sql.ConvChar("e.CodTipoDocumento") + ") TIPOIDENTIFICACION," +
                                                     " (CASE WHEN(IB.NUMCUENTA != '' OR IB.NUMCUENTA IS NOT NULL) THEN(CASE WHEN IB.CODBANCO = " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6121) THEN '1' ELSE '2' END)  ELSE '0' END) AS JUSTIFICACION," +
                                                     " IB.NUMCUENTA," +
                                                     Motor.Sql.Owner() + "AliasNumero_FRTH('BANDAVTIPOCUENTA', IB.CODCUENTATIPO) TIPOCUENTA," +
                                                          "(SELECT CODSUPERBANCARIA  FROM  BANCO_TH   WHERE CODBANCO=" + Motor.Sql.Owner() + "CONFIGURACION_FRH(6121)) AS CODBANCO, " +
                                                    "(CASE WHEN (" + Motor.Sql.Owner() + "CONFIGURACION_FRH(1163) IS NOT NULL) THEN " + Motor.Sql.Owner() + "CONFIGURACION_FRH(1163) ELSE  '1000000000' END) VALORMAXIMO," +
                                                     "1 TIPOAVISO," +
                                                     //NO VA FAX, CIUDAD E INDICATIVO
                                                     "E.EMAIL EMAIL1," +
                                                     "E.MOVIL CELULAR1," +
                                                     "E.TELEFONO TELEFONO1," +
                                                     "BAT.CODSUPERBANCARIA" +

                                                     " From" +
                                                " Empleado_VIPP ev" +
                                                " INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = EV.CODEMPLEADO" +                                               
                                                " INNER JOIN INFORMACIONBANCARIA_TPP IB ON IB.CODEMPLEADO = EV.CODEMPLEADO AND IB.CUENTANOMINA = 1" +
                                                " INNER JOIN vinculacion_tpp v ON v.CODEMPLEADO=ib.CODEMPLEADO and v.CODVINCULACIONESTADO=1 AND V.FECHAINGRESOEMPRESA=(SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODEMPLEADO=E.CODEMPLEADO AND V2.CODVINCULACIONESTADO=1)" +
                                                " INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION AND VD.TIPOREG = 2" +
                                                 " INNER JOIN BANCO_TH BAT ON BAT.CODBANCO=IB.CODBANCO" +


                                                " Where" +
                                                " 	vd.CodCentroCosto like " + Motor.CrearParam(cmd1, "CentroCosto") + " " +
                                                Motor.Sql.Concat() + " '%'";

                            // Parameters 1 and 2 must have TipoDato "F"; otherwise
                            // ResultadoParametro returns a string and this cast throws.
                            DateTime fechaini = (DateTime)this.ResultadoParametro(1);
                            DateTime fechafin = (DateTime)this.ResultadoParametro(2);
                            // The start-date filter is added when neither month is January. For
                            // example, start month 3 and end month 4 filter on IB.FECHAINI. If
                            // either month is January, the filter is added only when both years
                            // are 2019 or later; otherwise every matching account is listed
                            // regardless of start date.
                            if (fechaini.Month != 1 && fechafin.Month != 1)
                            {
                                cmd1.CommandText += "AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmd1, "FechaIni") + " AND " + Motor.CrearParam(cmd1, "FechaFin");
                                Motor.ValorParam(cmd1, "FechaIni", this.ResultadoParametro(1));
                                Motor.ValorParam(cmd1, "FechaFin", this.ResultadoParametro(2));
                            }
                            else if (fechaini.Year >= 2019 && !(fechafin.Year < 2019))
                            {
                                cmd1.CommandText += "AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmd1, "FechaIni") + " AND " + Motor.CrearParam(cmd1, "FechaFin");
                                Motor.ValorParam(cmd1, "FechaIni", this.ResultadoParametro(1));
                                Motor.ValorParam(cmd1, "FechaFin", this.ResultadoParametro(2));
                            }



                            // Parameter 0 is the cost center prefix; the query appends '%' to it,
                            // so it matches codes that begin with it.
                            Motor.ValorParam(cmd1, "CentroCosto", this.ResultadoParametro(0));


                        using (IDataReader x = cmd1.ExecuteReader())
                        {
                            while (x.Read())
                            {
                                dFila++;
                                // A progress message is written on rows 1, 500, 1000 and so on.
                                if (dFila == 1 || dFila % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila.ToString());                                
                                    // Each field below is padded on the left with zeros unless
                                    // noted: company id (10, spaces), company account type (2),
                                    // company account (16), employee account type (2), and
                                    // employee account (16).
                                    sb.Clear();
                                    sb.Append(Funcion.LPad(codpatronal.ToString(), 10, ' '));
                                    sb.Append(Funcion.LPad(TipoCuentaEmpresa, 2, '0'));
                                    sb.Append(Funcion.LPad(NumeroCuentaEmpresa.ToString(), 16, '0'));
                                    sb.Append(Funcion.LPad(x.GetValue(6).ToString(), 2, '0'));
                                    // JUSTIFICACION must be numeric or decimal.Parse throws. The
                                    // values 0, 1 and 2 all write the same account field; any
                                    // other value writes no account field at all.
                                    switch (decimal.Parse(x.GetValue(4).ToString()))
                                    {
                                        case 0:
                                            sb.Append(Funcion.LPad(x.GetValue(5).ToString(), 16, '0'));
                                            break;
                                        case 1:
                                            sb.Append(Funcion.LPad(x.GetValue(5).ToString(), 16, '0'));
                                            break;
                                        case 2:
                                            sb.Append(Funcion.LPad(x.GetValue(5).ToString(), 16, '0'));
                                            break;
                                    }
                                    sb.Append(Funcion.LPad(x.GetValue(13).ToString(), 2, '0'));//codigo del banco al que esta afiliado
                                    // The name is padded on the right to 100 characters, then the
                                    // document type (2) and document number (10) follow.
                                    sb.Append(Funcion.RPad(x.GetValue(1).ToString(), 100, ' '));
                                    sb.Append(Funcion.LPad(x.GetValue(3).ToString(), 2, '0'));
                                    sb.Append(Funcion.LPad(x.GetValue(2).ToString(), 10, '0'));
                                    // "00" is appended before padding. For example, the default
                                    // 1000000000 becomes "100000000000", which pads to eighteen
                                    // characters with six leading zeros.
                                    sb.Append(Funcion.LPad((x.GetValue(8)).ToString() + "00", 18, '0'));

                                    if (this.bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                    // The guide node is built from the current row before the line
                                    // is written.
                                    prcHerramientas.GenerarNodoGuia(x);
                                    prcHerramientas.EscribirLinea(sb, true, false, 0);

                            }
                        }
                    }
                    }
                    // This point is reached only when every row has been written; the file is
                    // closed, stored as TXT, and only then is the request marked Terminado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, this.CodPeticion, "TXT");

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and its full text is saved as the request's Error state;
                // it is not rethrown.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (this.cnBD != null && this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }

        /// <summary>
        /// Stores what Ejecutar and ResultadoParametro need, then replaces bdPeticion and marks the
        /// request as starting.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(this.Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        #endregion

        #region Metodos Generados

        /// <summary>
        /// Raw parameter XML; ResultadoParametro parses it again on every call.
        /// </summary>
        String sParamXML = "";

        /// <summary>
        /// Takes the iIndex-th Param under the first PeticionReporte/Params element. A TipoDato of
        /// "F" is parsed exactly as yyyy/MM/dd into a DateTime; any other type is returned as the
        /// raw string. A missing node or an index out of range throws.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            XmlDocument XMLDoc = new XmlDocument();
            XMLDoc.LoadXml(this.sParamXML);
            XmlNode XMLPeticionReporte = XMLDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode XMLParametro = XMLPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod has to be numeric even though the value is not returned; a non-numeric Cod
            // throws here.
            Decimal dCodParam = decimal.Parse(XMLParametro.SelectSingleNode("Cod").InnerText);
            string sTipoDatoParam = XMLParametro.SelectSingleNode("TipoDato").InnerText.ToString();
            object valorParam;

            if (sTipoDatoParam == "F")
            {
                valorParam = DateTime.ParseExact(XMLParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            }
            else
            {
                valorParam = XMLParametro.SelectSingleNode("Valor").InnerText.ToString();
            }

            return valorParam;
        }
        #endregion
    }
}
