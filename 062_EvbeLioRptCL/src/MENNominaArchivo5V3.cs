/*
 * Builds a semicolon-separated flat file of grade promotions for one year and period, driven by a
 * report request. Inicializar must run first, because it stores the request code, the parameter
 * XML and the two output flags that Ejecutar reads. Ejecutar reads the year and period through
 * ResultadoParametro and writes one header line from the request row. It then writes one detail
 * line per row of a four-part UNION query, reporting progress on the request as it goes. After the
 * detail loop the row count is passed to SobreEscribir, and the file is finished and stored
 * against the request only when at least one detail row was written.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

//-----------------------------------------------------------------
// Proposito: Obtiene información de empleados que fueron ascendidos
//             REPORTES HUMANO
//
// Parametro:  Ano          Ano
// Parametro:  Periodo      Periodo
//-----------------------------------------------------------------
namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Ties the flat-file contract to two helpers: HerramientasReportes builds and stores the file,
    /// and PeticionBD records the request state; the database connection exists only for the length
    /// of one Ejecutar call.
    /// </summary>
    public class MENNominaArchivo5V3 : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Set only by Inicializar. It names the request whose state is updated and whose row feeds
        /// the header query, so Inicializar must run before Ejecutar.
        /// </summary>
        long CodPeticion;

        /// <summary>
        /// When true, each built line, header and detail alike, is passed through
        /// ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano, so the file is
        /// opened and stored with the same flag.
        /// </summary>
        bool bArchivoBase;
        /// <summary>
        /// Raw request XML kept as text; ResultadoParametro parses it again on every call.
        /// </summary>
        string sParamXML = "";

        public MENNominaArchivo5V3(Motor MotorBD)
            : base(MotorBD)
        {
            // The helpers are built once per instance against the same Motor; bdPeticion is
            // replaced again by Inicializar.
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        #region IArchivosPLanos Members

        /// <summary>
        /// The argument is ignored; this overload only forwards to the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string Programa = "MENNominaArchivo5";
            string Modelo = "MENNominaArchivo5";

            string Separador = ";";

            StringBuilder sb;

            int vAno, vPeriodo;
            DateTime vFecha, vFechaFinMes;

            decimal nCont = 0;

            try
            {
                // The connection is held in two places: the local, which the inner finally
                // disposes, and cnBD, which the outer finally closes if still open. It is
                // therefore released whether the work succeeds or throws.
                IDbConnection dbConnection = cnBD = Motor.CrearConnection();
                try
                {
                    cnBD.Open();
                    // Counter fed to and returned by EscribirLinea for the header line; the detail
                    // calls do not update it.
                    long nLinea = 0;

                    prcHerramientas.inicializarGeneracionArchivo(Programa, Modelo, bArchivoBase);

                    // Parameters 0 and 1 must come back as plain numeric text. A parameter with
                    // TipoDato "F" is returned as a DateTime, whose text int.Parse rejects, and
                    // that exception ends in the Error state.
                    vAno = int.Parse(ResultadoParametro(0).ToString());
                    vPeriodo = int.Parse(ResultadoParametro(1).ToString());
                    // Builds the first day of the period as day/month/year text, with the month
                    // zero-padded to two digits, so period 3 gives "01/03/" followed by the year.
                    // DateTime.Parse reads the text with the current culture, which decides
                    // whether the first number is taken as the day.
                    vFecha = DateTime.Parse("01/" + Funcion.LPad(vPeriodo.ToString(), 2, '0') + "/" + vAno.ToString());
                    vFechaFinMes = Fecha.UltimoDiaMes(vFecha);

                    // Configuration 5009 is copied as stored into the third field of every detail
                    // line. Configuration 5011 is pasted as text inside the IN (...) lists of the
                    // last three query branches, so it must be a valid comma-separated SQL list.
                    // Both values default to "0".
                    string dirigido = Motor.LeerConfiguracion(5009, "0");
                    string id = Motor.LeerConfiguracion(5011, "0");
                    
                    //Encabezado
                    using (IDbCommand cmd = Motor.CrearCommand())
                    {

                        string cFederacion = "10109";

                        sb = new StringBuilder();

                        // Header source: the name of company 1, the request code, and the request
                        // date formatted as DDMMYYYY, grouped by request code and date.
                        cmd.CommandText = " select (select emp.empresa from empresa_tpp emp where emp.codempresa = 1) entidad, " +
                                           " pet.codpeticion, " +
                                           " to_char(pet.fecha,'DDMMYYYY') " +
                                           " from peticion_th pet" +
                                           " where pet.codpeticion = "+ CodPeticion + "and rownum = 1 group by pet.codpeticion, pet.fecha";

                        cmd.Connection = cnBD;

                        using (IDataReader rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                // Clearing the builder first means each header row starts from an
                                // empty line if the query returns more than one row.
                                sb.Remove(0, sb.Length);
                                sb.Append(rd.GetValue(0)?.ToString() + Separador);
                                sb.Append(rd.GetValue(1)?.ToString() + Separador);
                                sb.Append(rd.GetValue(2)?.ToString() + Separador);
                                // The header ends with "|" padded to six characters with '|', the
                                // same width to which the row count is padded before it is passed
                                // to SobreEscribir after the detail loop.
                                sb.Append(Funcion.LPad("|", 6, '|'));

                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                // GenerarNodoGuia receives the current reader row just before its
                                // line is written; the detail loop follows the same order.
                                prcHerramientas.GenerarNodoGuia(rd);
                                // The header is written with both flags true, and the counter
                                // returned replaces nLinea.
                                nLinea = prcHerramientas.EscribirLinea(sb, true, true, nLinea);
                            }
                        }
                    }

                    //Detalle
                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {

                        // All four branches return the same fifteen columns and require company 1
                        // and a request in process state 9. Branches one and two read payroll
                        // liquidations with concept ASCEN, tiporeg 1 or 2 and a payroll code
                        // starting with the year and two-digit period ('Y03%' for year Y, period
                        // 3), and mark PagoNomina 'S'. Branches three and four take tiporeg 4
                        // without a liquidation join and mark 'N'. Branches one and three link the
                        // request through the result of the resolution number (types A, I, N);
                        // branches two and four link it by aspired and previous grade (type M).
                        cmd.CommandText = " SELECT" +
                                                 " ci.CodDepartamento," +
                                                 " ep.OrdenTerritorial," +
                                                 " e.CodTipoDocumento," +
                                                 " e.NumDocumento," +
                                                 " c.CodCargoTipo," +
                                                 " es.FechaRadicacion, " +
                                                 " es.NumRadicacion, "+ Motor.Sql.Owner()+ " aliasnumero_frth('R16606TIPOSOLICITUD',es.tiposolicitud) TipoSolicitud, 'S' PagoNomina, "+ Motor.Sql.Owner() + " aliasnumero_frth('MENAR5_HGRADO', eh.CodGradoAnterior) CodGradoAnterior, "+ Motor.Sql.Owner() +"aliasnumero_frth('MENAR5_HGRADO', eh.Grado) Grado,  eh.NumResolucion, " +
                                                 " eh.FechaResolucion FechaActoAdministrativo," +
                                                 " eh.fechaini FechaIni, " +
                                                 " ci.CodCiudad" +
                                                " FROM empleado_tpp e " +
                                                 " inner join Vinculacion_TPP v on e.codempleado = v.codempleado" +
                                                 " inner join VinculacionDet_TPP vd on vd.numvinculacion = v.numvinculacion " +
                                                 " inner join Liquidacion_Tcl lq on vd.numvinculacion = lq.numvinculacion and vd.vinculaciondet = lq.vinculaciondet" +
                                                 " inner join escalafonhistoria_tge eh on vd.codempleado = eh.codempleado and vd.grado = eh.grado" +
                                                 " inner join ESCALAFONRESULTADO_TGE er on er.actoadministrativonumero = eh.numresolucion" +
                                                 " inner join ESCALAFONSOLICITUD_TGE es on es.codescalafonresultado = er.codescalafonresultado and es.codempleado = lq.codempleado" +
                                                 " inner join CargoEmpresa_TPP ce on vd.CodCargoEmpresa = ce.CodCargoEmpresa" +
                                                 " inner join Cargo_TPP c on c.CodCargo = ce.CodCargo," +
                                                 " empresa_tpp  ep" +
                                                 " inner join Ciudad_TH ci on ci.CodCiudad = ep.CodCiudad" +
                                                " WHERE   ep.CodEmpresa = 1" +
                                                 " AND lq.codnomina LIKE '" + vAno.ToString()+Funcion.LPad(vPeriodo.ToString(), 2, '0') + "%' AND lq.codconcepto = 'ASCEN' " +
                                                 " and vd.tiporeg in (1,2) " +
                                                 " And es.tiposolicitud in ('A','I','N')" +
                                                 " and es.codestadoproceso = 9" +

                                                " union " +

                                                " SELECT" +
                                                 " ci.CodDepartamento," +
                                                 " ep.OrdenTerritorial," +
                                                 " e.CodTipoDocumento," +
                                                 " e.NumDocumento," +
                                                 " c.CodCargoTipo," +
                                                 " es.FechaRadicacion," +
                                                 " es.NumRadicacion, "+ Motor.Sql.Owner()+ " aliasnumero_frth('R16606TIPOSOLICITUD',es.tiposolicitud) TipoSolicitud, 'S' PagoNomina, "+ Motor.Sql.Owner() + " aliasnumero_frth('MENAR5_HGRADO', eh.CodGradoAnterior) CodGradoAnterior, " + Motor.Sql.Owner() +" aliasnumero_frth('MENAR5_HGRADO', eh.Grado) Grado,  eh.NumResolucion,"+
                                                 " eh.FechaResolucion FechaActoAdministrativo," +
                                                 " eh.fechaini FechaIni," +
                                                 " ci.CodCiudad" +
                                                " FROM empleado_tpp e " +
                                                 " inner join Vinculacion_TPP v on e.codempleado = v.codempleado" +
                                                 " inner join VinculacionDet_TPP vd on vd.numvinculacion = v.numvinculacion " +
                                                 " inner join Liquidacion_Tcl lq on vd.numvinculacion = lq.numvinculacion and vd.vinculaciondet = lq.vinculaciondet" +
                                                 " inner join escalafonhistoria_tge eh on vd.codempleado = eh.codempleado and vd.grado = eh.grado" +
                                                 " inner join ESCALAFONSOLICITUD_TGE es on es.gradoaspiracion = eh.grado and eh.codgradoanterior = es.grado and es.codempleado = e.codempleado" +
                                                 " inner join CargoEmpresa_TPP ce on vd.CodCargoEmpresa = ce.CodCargoEmpresa" +
                                                 " inner join Cargo_TPP c on c.CodCargo = ce.CodCargo," +
                                                 " empresa_tpp  ep" +
                                                 " inner join Ciudad_TH ci on ci.CodCiudad = ep.CodCiudad" +
                                                " WHERE   ep.CodEmpresa = 1" +
                                                 " AND lq.codnomina LIKE '" + vAno.ToString()+Funcion.LPad(vPeriodo.ToString(), 2, '0') + "%' AND lq.codconcepto = 'ASCEN' " +
                                                 " and vd.tiporeg in (1,2) " +
                                                 " And es.tiposolicitud in ('M')" +
                                                 " and es.codestadoproceso = 9" +
                                                 " and vd.CodVinculacionNovedad in ( "+ id + " ) Union " +


                                                 " SELECT" +
                                                 " ci.CodDepartamento," +
                                                 " ep.OrdenTerritorial," +
                                                 " e.CodTipoDocumento," +
                                                 " e.NumDocumento," +
                                                 " c.CodCargoTipo," +
                                                 " es.FechaRadicacion, " +
                                                 " es.NumRadicacion, "+ Motor.Sql.Owner() +" aliasnumero_frth('R16606TIPOSOLICITUD',es.tiposolicitud) TipoSolicitud,  'N' PagoNomina, "+ Motor.Sql.Owner() + " aliasnumero_frth('MENAR5_HGRADO', eh.CodGradoAnterior) CodGradoAnterior, " + Motor.Sql.Owner() +" aliasnumero_frth('MENAR5_HGRADO', eh.Grado) Grado,  eh.NumResolucion, " +
                                                 " eh.FechaResolucion FechaActoAdministrativo," +
                                                 " eh.fechaini FechaIni,"+
                                                 " ci.CodCiudad" +
                                                " FROM empleado_tpp e " +
                                                 " inner join Vinculacion_TPP v on e.codempleado = v.codempleado" +
                                                 " inner join VinculacionDet_TPP vd on vd.numvinculacion = v.numvinculacion "+
                                                 " inner join escalafonhistoria_tge eh on vd.codempleado = eh.codempleado and vd.grado = eh.grado" +
                                                 " inner join ESCALAFONRESULTADO_TGE er on er.actoadministrativonumero = eh.numresolucion" +
                                                 " inner join ESCALAFONSOLICITUD_TGE es on es.codescalafonresultado = er.codescalafonresultado and es.codempleado = e.codempleado" +
                                                 " inner join CargoEmpresa_TPP ce on vd.CodCargoEmpresa = ce.CodCargoEmpresa" +
                                                 " inner join Cargo_TPP c on c.CodCargo = ce.CodCargo," +
                                                 " empresa_tpp  ep" +
                                                 " inner join Ciudad_TH ci on ci.CodCiudad = ep.CodCiudad" +
                                                " WHERE   ep.CodEmpresa = 1" +
                                                 " and vd.tiporeg = 4 " +
                                                 " And es.tiposolicitud in ('A','I','N')" +
                                                 " and es.codestadoproceso = 9"+
													" and vd.CodVinculacionNovedad in ( "+ id + ") " +


                                                "Union " +

                                                 " SELECT" +
                                                 " ci.CodDepartamento," +
                                                 " ep.OrdenTerritorial," +
                                                 " e.CodTipoDocumento," +
                                                 " e.NumDocumento," +
                                                 " c.CodCargoTipo," +
                                                 " es.FechaRadicacion," +
                                                 " es.NumRadicacion, "+ Motor.Sql.Owner() +" aliasnumero_frth('R16606TIPOSOLICITUD',es.tiposolicitud) TipoSolicitud,  'N' PagoNomina, "+ Motor.Sql.Owner() + " aliasnumero_frth('MENAR5_HGRADO', eh.CodGradoAnterior) CodGradoAnterior, " + Motor.Sql.Owner() +" aliasnumero_frth('MENAR5_HGRADO', eh.Grado) Grado,  eh.NumResolucion, " +
                                                 " eh.FechaResolucion FechaActoAdministrativo," +
                                                 " eh.fechaini FechaIni, "+
                                                 " ci.CodCiudad" +
                                                " FROM empleado_tpp e " +
                                                 " inner join Vinculacion_TPP v on e.codempleado = v.codempleado" +
                                                 " inner join VinculacionDet_TPP vd on vd.numvinculacion = v.numvinculacion "+
                                                 " inner join escalafonhistoria_tge eh on vd.codempleado = eh.codempleado and vd.grado = eh.grado" +
                                                 " inner join ESCALAFONSOLICITUD_TGE es on es.gradoaspiracion = eh.grado and eh.codgradoanterior = es.grado and es.codempleado = e.codempleado" +
                                                 " inner join CargoEmpresa_TPP ce on vd.CodCargoEmpresa = ce.CodCargoEmpresa" +
                                                 " inner join Cargo_TPP c on c.CodCargo = ce.CodCargo," +
                                                 " empresa_tpp  ep" +
                                                 " inner join Ciudad_TH ci on ci.CodCiudad = ep.CodCiudad" +
                                                " WHERE   ep.CodEmpresa = 1" +
                                                 " and vd.tiporeg = 4 " +
                                                 " And es.tiposolicitud in ('M')" +
                                                 " and es.codestadoproceso = 9" +
                                                 " and vd.CodVinculacionNovedad in ( " + id + ") ";

                        // Because the branches are combined with UNION, a row produced identically
                        // by two branches reaches this reader only once. Branches two to four also
                        // require CodVinculacionNovedad to be in the configured list.
                        using (IDataReader rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {

                                // nCont counts detail rows. It drives the progress messages,
                                // supplies the count passed to SobreEscribir, and decides whether
                                // the file is stored.
                                nCont += 1;

                                // Progress is recorded on the first row and then on every 500th
                                // row (500, 1000, ...), so large results update the request only
                                // occasionally.
                                if (nCont == 1 || nCont % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + nCont.ToString());

                                sb = new StringBuilder();

                                // Each detail line has seventeen fields separated by ';', with no
                                // separator after the last. They are the year, the two-digit
                                // period, configuration 5009, the two-digit department and the
                                // territorial code. Next come the mapped document type and the
                                // remaining query columns in order, with the three dates formatted
                                // as dd/MM/yyyy.
                                sb.Append(vAno.ToString() + Separador);
                                sb.Append(Funcion.LPad(vPeriodo.ToString(), 2, '0') + Separador);
                                sb.Append(dirigido + Separador);
                                sb.Append(Funcion.LPad(rd["CodDepartamento"].ToString(),2,'0') + Separador);
                                // Arguments are given in SQL DECODE order: OrdenTerritorial as the
                                // value, "D" as the match with "000" as its result, and as the
                                // default the text Substr takes from CodCiudad with position -3.
                                sb.Append(Funcion.Decode(rd["OrdenTerritorial"].ToString(), "D", "000", Funcion.Substr(rd["CodCiudad"].ToString(), -3))?.ToString() + Separador);                         
                                // The document type code is mapped through the AliasNumero list
                                // "R16606TIPODOC", with an empty string as the third argument.
                                sb.Append(Util.AliasNumero("R16606TIPODOC", rd["CodTipoDocumento"].ToString(), "") + Separador);
                                sb.Append(rd["NumDocumento"]?.ToString() + Separador);
                                sb.Append(rd["CodCargoTipo"]?.ToString() + Separador);
                                // A null FechaRadicacion is replaced by the current date and time,
                                // so this field is never empty. The value goes through its text
                                // and DateTime.Parse before it is formatted as dd/MM/yyyy.
                                sb.Append(DateTime.Parse(rd["FechaRadicacion"] != DBNull.Value ? rd["FechaRadicacion"].ToString() : DateTime.Now.ToString()).ToString("dd/MM/yyyy") + Separador);
                                sb.Append(rd["NumRadicacion"]?.ToString() + Separador);
                                sb.Append(rd["TipoSolicitud"]?.ToString() + Separador);
                                sb.Append(rd["PagoNomina"]?.ToString() + Separador);
                                sb.Append(rd["CodGradoAnterior"]?.ToString() + Separador);  
                                sb.Append(rd["Grado"]?.ToString() + Separador);
                                sb.Append(rd["NumResolucion"]?.ToString() + Separador);
                                // Same rule as FechaRadicacion: a null resolution date becomes
                                // today.
                                sb.Append(DateTime.Parse(rd["FechaActoAdministrativo"] != DBNull.Value ? rd["FechaActoAdministrativo"].ToString() : DateTime.Now.ToString()).ToString("dd/MM/yyyy") + Separador);
                                // Last field, with no trailing separator; a null start date also
                                // becomes today.
                                sb.Append(DateTime.Parse(rd["FechaIni"] != DBNull.Value ? rd["FechaIni"].ToString() : DateTime.Now.ToString()).ToString("dd/MM/yyyy"));

                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas.GenerarNodoGuia(rd);
                                // Detail lines pass false and 0 and discard the returned counter,
                                // unlike the header call.
                                prcHerramientas.EscribirLinea(sb, true, false, 0);
                                    
                            }
                        }                  
                    }

                    // Runs even when no row was read. The count is zero-padded to six digits, so
                    // 42 rows give "000042" and zero rows give "000000".
                    prcHerramientas.SobreEscribir(1, Funcion.LPad(nCont.ToString(), 6, '0'));

                    // With no detail rows, the file is neither finished nor inserted, yet the
                    // request is still marked Terminado below.
                    if (nCont > 0)
                    {
                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    }

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }
                finally
                {
                    if (dbConnection != null) dbConnection.Dispose();
                }
            }
            catch (ApplicationException eApp)
            {
                // An ApplicationException stores only its message as the request's error text.
                UtilHG.EventoCatch(eApp);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, eApp.Message);
            }
            catch (Exception eReporteInfor)
            {
                // Any other exception stores its full ToString text, including the stack trace.
                UtilHG.EventoCatch(eReporteInfor);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, eReporteInfor.ToString());
            }
            finally
            {
                // The state check skips a connection that was never created or is no longer open
                // after the inner finally disposed it.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Stores the parameter XML, request code and flags that Ejecutar needs, replaces the
        /// PeticionBD built in the constructor, and marks the request as in process with
        /// "Iniciando..." straight away.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }


        /// <summary>
        /// Returns the value of the iIndex-th Param under Params in the first PeticionReporte
        /// element. Cod must parse as a decimal or the call throws. TipoDato "F" yields a DateTime
        /// parsed exactly as yyyy/MM/dd; any other type yields the Valor text. A missing element or
        /// an index past the last Param leaves a null node, and the next access on it throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal CodConcepto;
            object vValor;
            string vTipoDato;

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(sParamXML);

            XmlNode nPeticion = xDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nParams = nPeticion.SelectSingleNode("Params");
            XmlNode nLinea = nParams.SelectNodes("Param")[iIndex];
            XmlNode nCodigoConcepto = nLinea.SelectSingleNode("Cod");
            XmlNode nValor = nLinea.SelectSingleNode("Valor");

            CodConcepto = decimal.Parse(nCodigoConcepto.InnerText);
            vTipoDato = nLinea.SelectSingleNode("TipoDato").InnerText.ToString();

            if (vTipoDato == "F")
                vValor = DateTime.ParseExact(nValor.InnerText, "yyyy/MM/dd", null);
            else
                vValor = nValor.InnerText.ToString();

            return vValor;
        }
        #endregion
    }
}
